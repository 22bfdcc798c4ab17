/*
 * Builds the row template for the lobby popup's user list: each row shows a circular avatar, an
 * optional badge, the nickname, up to three action buttons and a time label, all bound by property
 * name to the row's item. Which buttons appear is decided by data triggers, not code: two of them
 * watch the Text of the page's entry element, and one passes the row's user_id through the
 * stringToBool converter with entryUserID as the parameter. Clicks go to handlers on this page,
 * with the row item or its user_id carried in the button's CommandParameter.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Plugins.Toast;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyPopPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public LobbyPopPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The factory lambda runs once for each row the list creates, so every row gets its own
        /// controls and triggers, and the page's entry and entryUserID are read at that moment.
        /// </summary>
        private DataTemplate CreateLobbyUserTemplate()
        {
            return new DataTemplate(() =>
            {
                // The accent color is shared by the badge and by the text and borders of all three
                // buttons; textColor is used for the nickname and time labels.
                var accentColor = Color.FromHex("#2C9EFF");
                var textColor = Color.FromHex("#333333");

                var row = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0, 6)
                };

                var avatar = new CachedImage
                {
                    IsVisible = true,
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.Center,
                    DownsampleToViewSize = true,
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 36,
                    WidthRequest = 36,
                    VerticalOptions = LayoutOptions.Center
                };
                // CircleTransformation crops the decoded image to a circle, and
                // DownsampleToViewSize decodes it near the 36x36 request rather than at full size.
                avatar.SetBinding(CachedImage.SourceProperty, "avatar_url");
                avatar.Transformations.Add(new CircleTransformation());
                row.Children.Add(avatar);

                var nameLayout = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(10, 0, 0, 0)
                };

                // The badge starts hidden. A CornerRadius of 8 on a 16x16 frame makes it a circle,
                // and clipping keeps the label inside it.
                var godBadge = new Frame
                {
                    HasShadow = false,
                    IsVisible = false,
                    Padding = new Thickness(0),
                    IsClippedToBounds = true,
                    Margin = new Thickness(0, 0, 4, 0),
                    HeightRequest = 16,
                    WidthRequest = 16,
                    CornerRadius = 8,
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = accentColor
                };
                // The badge shows while is_lobby_god matches "1". When the value stops matching,
                // the trigger undoes its setter and the badge hides again.
                var godTrigger = new DataTrigger(typeof(Frame))
                {
                    Binding = new Binding("is_lobby_god"),
                    Value = "1"
                };
                godTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                godBadge.Triggers.Add(godTrigger);
                godBadge.Content = new Label
                {
                    Text = "厅",
                    TextColor = Color.White,
                    FontSize = 10,
                    HeightRequest = 12,
                    WidthRequest = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                nameLayout.Children.Add(godBadge);

                var nickName = new Label
                {
                    HeightRequest = 36,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 14,
                    Margin = new Thickness(0, 0, 10, 0),
                    TextColor = textColor
                };
                nickName.SetBinding(Label.TextProperty, "nick_name");
                nameLayout.Children.Add(nickName);
                row.Children.Add(nameLayout);

                // The button starts hidden, disabled, with no caption and no border. The trigger
                // below supplies all four only while the condition holds, so outside that state
                // the slot shows nothing.
                var btnGodUpMic = new Button
                {
                    StyleId = "btnGodUpMic",
                    HeightRequest = 28,
                    IsVisible = false,
                    IsEnabled = false,
                    Text = "",
                    TextColor = accentColor,
                    BackgroundColor = Color.Transparent,
                    WidthRequest = 60,
                    BorderColor = accentColor,
                    BorderWidth = 0,
                    VerticalOptions = LayoutOptions.Center,
                    Padding = new Thickness(2, 0),
                    CornerRadius = 15
                };
                // The path "." passes the whole row item, while the other two buttons pass only
                // user_id.
                btnGodUpMic.SetBinding(Button.CommandParameterProperty, ".");
                btnGodUpMic.Clicked += btnGodUpMic_Clicked;
                // The binding source is the page's entry element, not the row item. So every row's
                // button switches together when that Text becomes or stops being "3".
                var upMicTrigger = new DataTrigger(typeof(Button))
                {
                    Binding = new Binding("Text", source: entry),
                    Value = "3"
                };
                upMicTrigger.Setters.Add(new Setter { Property = VisualElement.IsEnabledProperty, Value = true });
                upMicTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                upMicTrigger.Setters.Add(new Setter { Property = Button.TextProperty, Value = "上麦" });
                upMicTrigger.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 1d });
                btnGodUpMic.Triggers.Add(upMicTrigger);
                row.Children.Add(btnGodUpMic);

                // Its defaults already match the trigger's IsEnabled, Text and BorderWidth
                // setters, so in effect the trigger only makes the button visible.
                var btnBossOut = new Button
                {
                    StyleId = "btnBossOut",
                    HeightRequest = 28,
                    IsVisible = false,
                    IsEnabled = true,
                    Text = "离开",
                    TextColor = accentColor,
                    BackgroundColor = Color.Transparent,
                    WidthRequest = 60,
                    BorderColor = accentColor,
                    BorderWidth = 1,
                    VerticalOptions = LayoutOptions.Center,
                    Padding = new Thickness(2, 0),
                    CornerRadius = 15
                };
                btnBossOut.SetBinding(Button.CommandParameterProperty, "user_id");
                btnBossOut.Clicked += btnOutWait_Clicked;
                // The page's own resources are tried first, then the application-wide dictionary.
                // The fallback indexer throws if neither defines stringToBool, and the cast throws
                // if the entry is not an IValueConverter.
                IValueConverter stringToBool = Resources.TryGetValue("stringToBool", out object localConverter)
                    ? (IValueConverter)localConverter
                    : (IValueConverter)Application.Current.Resources["stringToBool"];
                // The converter receives user_id with entryUserID as its parameter, and the button
                // shows only when the result is "Yes". TargetNullValue turns a null result into
                // "No", which never matches, so such rows keep the button hidden.
                var bossOutTrigger = new DataTrigger(typeof(Button))
                {
                    Binding = new Binding("user_id", converter: stringToBool, converterParameter: entryUserID)
                    {
                        TargetNullValue = "No"
                    },
                    Value = "Yes"
                };
                bossOutTrigger.Setters.Add(new Setter { Property = VisualElement.IsEnabledProperty, Value = true });
                bossOutTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                bossOutTrigger.Setters.Add(new Setter { Property = Button.TextProperty, Value = "离开" });
                bossOutTrigger.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 1d });
                btnBossOut.Triggers.Add(bossOutTrigger);
                row.Children.Add(btnBossOut);

                // The trigger switches only IsVisible here. IsEnabled keeps its default, and
                // BorderWidth stays 0, so this button has no outline when shown, unlike the other
                // two.
                var btnGodKick = new Button
                {
                    StyleId = "btnGodKick",
                    HeightRequest = 28,
                    IsVisible = false,
                    Text = "踢出",
                    TextColor = accentColor,
                    BackgroundColor = Color.Transparent,
                    WidthRequest = 60,
                    BorderColor = accentColor,
                    BorderWidth = 0,
                    VerticalOptions = LayoutOptions.Center,
                    Padding = new Thickness(2, 0),
                    CornerRadius = 15
                };
                btnGodKick.SetBinding(Button.CommandParameterProperty, "user_id");
                btnGodKick.Clicked += btnOut_Clicked;
                // It watches the same entry Text value "3" as the up-mic button, so kick and
                // up-mic appear and disappear together on every row.
                var kickTrigger = new DataTrigger(typeof(Button))
                {
                    Binding = new Binding("Text", source: entry),
                    Value = "3"
                };
                kickTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                btnGodKick.Triggers.Add(kickTrigger);
                row.Children.Add(btnGodKick);

                // EndAndExpand claims the leftover width of the horizontal row, which pushes the
                // difftime text to the right edge after the buttons.
                var diffTime = new Label
                {
                    HeightRequest = 36,
                    Margin = new Thickness(10, 0, 0, 0),
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    FontSize = 14,
                    TextColor = textColor
                };
                diffTime.SetBinding(Label.TextProperty, "difftime");
                row.Children.Add(diffTime);

                // The horizontal StackLayout itself is the root view the template produces for
                // each item.
                return row;
            });
        }
    }
}
