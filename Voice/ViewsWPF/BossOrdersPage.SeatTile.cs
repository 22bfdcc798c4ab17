/*
 * Builds in code the per-seat list item for the page: a centred avatar with an overlaid head frame
 * and a numbered badge, then a row holding a mute or talking icon beside the nickname. Each visual
 * binds to paths on the item's `user` object or to `index`, and data triggers switch visibility
 * and colours when those values change. The talking icon gets its state from the page's own
 * `BindingContext.Speakers` through a converter. The converter is looked up by resource key, and
 * the hidden user-id label is passed to it as the converter parameter. `CreateTrigger` is the
 * shared factory for every single-setter data trigger used here.
 */
using System;
using System.Web;
using FFImageLoading.Forms;
using Plugins.Toast;
using Refractored.XamForms.PullToRefresh;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Voice.Controls.Touch;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;

namespace Voice.ViewsWPF
{
    /// <summary>
    /// 我要贡献订单
    /// </summary>
    public partial class BossOrdersPage : ContentPage
    {
        /// <summary>
        /// 麦位列表项模板
        /// </summary>
        private DataTemplate CreateSpeakerItemTemplate()
        {
            // The lambda runs once for each item the list builds, so every seat gets its own
            // layout tree, recognizer and triggers.
            return new DataTemplate(() =>
            {
                var itemLayout = new StackLayout
                {
                    Spacing = 0,
                    WidthRequest = 110,
                    Margin = new Thickness(10, 0, 0, 2),
                    BackgroundColor = Color.Transparent
                };

                // `CommandParameter` is bound to the seat's user id, so the shared `Tapped`
                // handler can tell seats apart through `TappedEventArgs.Parameter`.
                var tap = new TapGestureRecognizer();
                tap.Tapped += TapGestureRecognizer_Tapped;
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "user.user_id");
                itemLayout.GestureRecognizers.Add(tap);

                // Invisible carrier for the seat's user id; it is handed to the speaking converter
                // so that converter can compare against the page-level data.
                var labUserIDGodSite = new Label
                {
                    StyleId = "labUserIDGodSite",
                    IsVisible = false
                };
                labUserIDGodSite.SetBinding(Label.TextProperty, "user.user_id");
                itemLayout.Children.Add(labUserIDGodSite);

                // 头像区域
                var avatarLayout = new AbsoluteLayout
                {
                    HeightRequest = 80,
                    WidthRequest = 80,
                    HorizontalOptions = LayoutOptions.Center
                };

                var avatarFrame = new Frame
                {
                    HasShadow = false,
                    HeightRequest = 60,
                    WidthRequest = 60,
                    CornerRadius = 30,
                    Padding = new Thickness(0),
                    IsClippedToBounds = true
                };
                // With proportional position and an absolute size, X = (80 - 60) * 0.5 = 10 inside
                // the 80x80 area, so the 60x60 avatar is centred.
                AbsoluteLayout.SetLayoutBounds(avatarFrame, new Rectangle(0.5, 0.5, 60, 60));
                AbsoluteLayout.SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.PositionProportional);

                var avatarImage = new CachedImage
                {
                    DownsampleToViewSize = true,
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 60,
                    WidthRequest = 60
                };
                avatarImage.SetBinding(CachedImage.SourceProperty, "user.avatar_url");
                avatarFrame.Content = avatarImage;
                avatarLayout.Children.Add(avatarFrame);

                // Added after the avatar so it draws on top; at 74x74 it sits at (80 - 74) * 0.5 =
                // 3 and leaves a 7-unit rim around the avatar.
                var headFrameImage = new CachedImage
                {
                    BackgroundColor = Color.Transparent,
                    DownsampleToViewSize = true,
                    Aspect = Aspect.AspectFit
                };
                AbsoluteLayout.SetLayoutBounds(headFrameImage, new Rectangle(0.5, 0.5, 74, 74));
                AbsoluteLayout.SetLayoutFlags(headFrameImage, AbsoluteLayoutFlags.PositionProportional);
                // The trigger below binds to the image itself rather than the item and hides the
                // frame when `Source.Length` evaluates to 0.
                headFrameImage.SetBinding(CachedImage.SourceProperty, new Binding("user.head_frame", BindingMode.TwoWay));
                headFrameImage.Triggers.Add(CreateTrigger(typeof(CachedImage),
                    new Binding("Source.Length", source: RelativeBindingSource.Self),
                    "0", VisualElement.IsVisibleProperty, false));
                avatarLayout.Children.Add(headFrameImage);

                // 麦位序号
                var indexFrame = new Frame
                {
                    HasShadow = false,
                    HorizontalOptions = LayoutOptions.Center,
                    WidthRequest = 20,
                    HeightRequest = 20,
                    CornerRadius = 9,
                    Padding = new Thickness(0),
                    VerticalOptions = LayoutOptions.Center,
                    IsClippedToBounds = true
                };
                // Only X is proportional: X = (80 - 20) * 0.5 = 30, while Y stays an absolute 60.
                // The badge therefore spans 60–80 vertically and overlaps the avatar's bottom
                // edge, which ends at 70.
                AbsoluteLayout.SetLayoutBounds(indexFrame, new Rectangle(0.5, 60, 20, 20));
                AbsoluteLayout.SetLayoutFlags(indexFrame, AbsoluteLayoutFlags.XProportional);
                // Background colour is chosen by `user.sexuality`: "0" and "1" each set one
                // colour. Any other value leaves the frame's default background.
                indexFrame.Triggers.Add(CreateTrigger(typeof(Frame), new Binding("user.sexuality"),
                    "0", VisualElement.BackgroundColorProperty, Color.FromHex("#FF78CB")));
                indexFrame.Triggers.Add(CreateTrigger(typeof(Frame), new Binding("user.sexuality"),
                    "1", VisualElement.BackgroundColorProperty, Color.FromHex("#68CFFF")));

                var indexLabel = new Label
                {
                    TextColor = Color.White,
                    FontSize = 10,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                indexLabel.SetBinding(Label.TextProperty, "index");
                indexFrame.Content = indexLabel;
                avatarLayout.Children.Add(indexFrame);

                itemLayout.Children.Add(avatarLayout);

                // 状态与昵称
                var infoGrid = new Grid
                {
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 6, 0, 0),
                    BackgroundColor = Color.Transparent,
                    WidthRequest = 108,
                    Padding = new Thickness(0)
                };
                infoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                // The three fixed columns add up to 14 + 86 + 12 = 112.
                infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(14) });
                infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(86) });
                infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12) });

                // Visible by default, so it shows unless one of the triggers below sets it hidden.
                var muteIcon = new Image
                {
                    StyleId = "muteIcon",
                    Source = "Assets/lobby_jingyin.png",
                    Aspect = Aspect.AspectFit,
                    IsVisible = true,
                    HeightRequest = 12,
                    WidthRequest = 12,
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0, 2, 0, 0)
                };
                Grid.SetRow(muteIcon, 0);
                Grid.SetColumn(muteIcon, 0);
                // `audiomute_globa` "0" hides the icon and "1" shows it. A `user_id` of "0" also
                // hides it, whatever the mute value is.
                muteIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("user.audiomute_globa"),
                    "0", VisualElement.IsVisibleProperty, false));
                muteIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("user.audiomute_globa"),
                    "1", VisualElement.IsVisibleProperty, true));
                muteIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("user.user_id"),
                    "0", VisualElement.IsVisibleProperty, false));
                infoGrid.Children.Add(muteIcon);

                // Shares row 0 and column 0 with `muteIcon`, so the two icons overlap in the same
                // 14-wide slot.
                var talkingIcon = new CachedImage
                {
                    Source = "Assets/lobby_talking.png",
                    Aspect = Aspect.AspectFit,
                    IsVisible = false,
                    HeightRequest = 14,
                    WidthRequest = 14,
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0, 2, 0, 0)
                };
                Grid.SetRow(talkingIcon, 0);
                Grid.SetColumn(talkingIcon, 0);
                // Two separate binding instances are created, one per trigger. Both resolve the
                // same way, and the icon only appears when the converter yields "Yes".
                talkingIcon.Triggers.Add(CreateTrigger(typeof(CachedImage),
                    CreateSpeakingBinding(labUserIDGodSite),
                    "Yes", VisualElement.IsVisibleProperty, true));
                talkingIcon.Triggers.Add(CreateTrigger(typeof(CachedImage),
                    CreateSpeakingBinding(labUserIDGodSite),
                    "No", VisualElement.IsVisibleProperty, false));
                infoGrid.Children.Add(talkingIcon);

                var nickNameLabel = new Label
                {
                    TextColor = Color.FromHex("#AFAFAF"),
                    FontSize = 12,
                    WidthRequest = 86,
                    BackgroundColor = Color.Transparent,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Start
                };
                // Placed in the 86-wide middle column, matching its own `WidthRequest` of 86.
                nickNameLabel.SetBinding(Label.TextProperty, "user.nick_name");
                Grid.SetRow(nickNameLabel, 0);
                Grid.SetColumn(nickNameLabel, 1);
                infoGrid.Children.Add(nickNameLabel);

                itemLayout.Children.Add(infoGrid);

                return itemLayout;
            });
        }

        /// <summary>
        /// Binds to `BindingContext.Speakers` on `thisPage` rather than on the list item. A change
        /// to the page's `Speakers` therefore re-runs the converter for every seat, with that
        /// seat's id label as the parameter. `TargetNullValue` makes a null value read as "No",
        /// which matches the trigger that hides the icon.
        /// </summary>
        private Binding CreateSpeakingBinding(Label userIdLabel)
        {
            return new Binding("BindingContext.Speakers",
                converter: FindConverter("stringToBool"),
                converterParameter: userIdLabel,
                source: thisPage)
            {
                TargetNullValue = "No"
            };
        }

        /// <summary>
        /// Page resources take priority. If `Resources` is null or lacks the key, the application
        /// dictionary is used, and its indexer throws when the key is absent there too. Either cast
        /// throws if the stored object is not an `IValueConverter`.
        /// </summary>
        private IValueConverter FindConverter(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (IValueConverter)value;
            }
            return (IValueConverter)Application.Current.Resources[key];
        }

        /// <summary>
        /// Wraps one condition and one setter. While the binding's value equals `value`, `property`
        /// takes `setterValue`, and it reverts when the condition stops matching.
        /// </summary>
        private static DataTrigger CreateTrigger(Type targetType, BindingBase binding, object value, BindableProperty property, object setterValue)
        {
            var trigger = new DataTrigger(targetType)
            {
                Binding = binding,
                Value = value
            };
            trigger.Setters.Add(new Setter { Property = property, Value = setterValue });
            return trigger;
        }
    }
}
