/*
 * Builds, in code, one list row: a circular avatar under an overlay image, a nickname, sex/age and
 * VIP badges, an end time, and a title icon and label at the right edge. LoadDataTemplate
 * assembles a new view tree on each call and returns it wrapped in a ViewCell. Every binding gives
 * only a path, so each one resolves against whatever BindingContext the cell receives. Values that
 * depend on the data, such as badge colours, icons and the title text, come from DataTriggers
 * built by CreateTrigger. Each trigger compares a bound value with a string and applies its
 * setters while they match.
 */
using System;
using FFImageLoading.Forms;
using Voice.Models;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class NamingRightPage : ContentPage
	{
        private sealed partial class NamingItemTemplate
        {
            /// <summary>
            /// Each call creates fresh views, so rows never share controls. Nothing here sets a
            /// BindingContext; the returned cell's context flows down to every child.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // The horizontal row holds three columns in order: the avatar block, the text
                // block and the title block.
                var row = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    Margin = new Thickness(0, 10)
                };

                // Avatar with its decorative frame on top
                var avatarLayout = new AbsoluteLayout { WidthRequest = 80, HeightRequest = 80 };

                // Fills the 60x60 circular frame below; AspectFit keeps the whole picture visible
                // inside that frame.
                var avatarImage = new CachedImage
                {
                    HeightRequest = 80,
                    WidthRequest = 80,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFit
                };
                avatarImage.SetBinding(CachedImage.SourceProperty, "avatar_url");

                // CornerRadius 30 is half of the 60 width and height, which with IsClippedToBounds
                // clips the avatar to a circle.
                var avatarFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(0),
                    VerticalOptions = LayoutOptions.Start,
                    HeightRequest = 60,
                    WidthRequest = 60,
                    CornerRadius = 30f,
                    Content = avatarImage
                };
                // PositionProportional with x and y of 0.5 centres the 60x60 frame in the 80x80
                // layout: the offset is (80 - 60) * 0.5 = 10 on each axis.
                AbsoluteLayout.SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(avatarFrame, new Rectangle(0.5, 0.5, 60, 60));
                avatarLayout.Children.Add(avatarFrame);

                // Added to the layout after the avatar frame, so it draws on top of it and covers
                // the full 80x80 area around the circle.
                var headFrame = new CachedImage
                {
                    WidthRequest = 80,
                    HeightRequest = 80,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.Transparent,
                    DownsampleToViewSize = true,
                    Aspect = Aspect.AspectFill
                };
                AbsoluteLayout.SetLayoutBounds(headFrame, new Rectangle(0.5, 0.5, 80, 80));
                AbsoluteLayout.SetLayoutFlags(headFrame, AbsoluteLayoutFlags.PositionProportional);
                headFrame.SetBinding(CachedImage.SourceProperty, "head_frame");
                // Binds to the image's own Source through the Self relative source and hides the
                // overlay while Source.Length matches "0".
                headFrame.Triggers.Add(CreateTrigger(typeof(CachedImage),
                    new Binding("Source.Length", source: RelativeBindingSource.Self), "0",
                    new Setter { Property = VisualElement.IsVisibleProperty, Value = false }));
                avatarLayout.Children.Add(headFrame);

                row.Children.Add(avatarLayout);

                // Nickname, badges and end time
                var infoLayout = new StackLayout { Spacing = 0, Margin = new Thickness(6, 0, 0, 0) };

                var nickNameLabel = new Label
                {
                    TextColor = Color.FromHex("#141418"),
                    FontSize = 16,
                    HeightRequest = 20,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                nickNameLabel.SetBinding(Label.TextProperty, "user_nick_name");
                infoLayout.Children.Add(nickNameLabel);

                var badgeLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 20,
                    Spacing = 0
                };

                // Pill-shaped badge: a height of 16 with a corner radius of 8 rounds both ends
                // fully.
                var sexFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(6, 0),
                    Margin = new Thickness(0, 0, 4, 0),
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = 8f,
                    HeightRequest = 16
                };
                // sexuality 0 and 1 each pick a background colour; any other value leaves the
                // frame with no background set here.
                sexFrame.Triggers.Add(CreateTrigger(typeof(Frame), new Binding("sexuality"), "0",
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#FF78CB") }));
                sexFrame.Triggers.Add(CreateTrigger(typeof(Frame), new Binding("sexuality"), "1",
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#68CFFF") }));

                var sexLayout = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };

                // The file source set here stays in place whenever sexuality matches neither
                // trigger, because a trigger restores the original value once its condition stops
                // matching.
                var sexIcon = new Image
                {
                    BackgroundColor = Color.Transparent,
                    Source = ImageSource.FromFile("sexWIcon.png"),
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 10,
                    HeightRequest = 10,
                    Aspect = Aspect.AspectFit
                };
                sexIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("sexuality"), "0",
                    new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("Assets/sexWIcon.png") }));
                sexIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("sexuality"), "1",
                    new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("Assets/sexMIcon.png") }));
                sexLayout.Children.Add(sexIcon);

                var ageLabel = new Label
                {
                    FontSize = 11,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                ageLabel.SetBinding(Label.TextProperty, "age");
                sexLayout.Children.Add(ageLabel);

                sexFrame.Content = sexLayout;
                badgeLayout.Children.Add(sexFrame);

                // Has no initial Source, so the image shows nothing until a vip_level trigger
                // matches.
                var vipIcon = new Image
                {
                    HeightRequest = 17,
                    WidthRequest = 33,
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 0, 4, 0)
                };
                // vip_level 0 hides the badge entirely instead of showing an empty slot.
                vipIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("vip_level"), "0",
                    new Setter { Property = VisualElement.IsVisibleProperty, Value = false }));
                // Adds one trigger per level from 1 to 9. For example, vip_level 3 sets the source
                // to "Assets/V3.png". A value above 9 keeps the badge visible but with no source.
                for (int level = 1; level <= 9; level++)
                {
                    vipIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("vip_level"), level.ToString(),
                        new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("Assets/V" + level + ".png") }));
                }
                badgeLayout.Children.Add(vipIcon);

                infoLayout.Children.Add(badgeLayout);

                // The end time is shown as the bound text, with no formatting applied in this
                // code.
                var endTimeLabel = new Label
                {
                    HeightRequest = 20,
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = Color.FromHex("#5F5F6B"),
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center
                };
                endTimeLabel.SetBinding(Label.TextProperty, "end_time_value");
                infoLayout.Children.Add(endTimeLabel);

                row.Children.Add(infoLayout);

                // Title icon and name
                var namingLayout = new StackLayout
                {
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 0, 20, 0)
                };

                // Values 1 to 4 of naming_type each choose one icon file. Any other value leaves
                // the icon without a source.
                var namingIcon = new Image { WidthRequest = 30, Aspect = Aspect.AspectFit };
                namingIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("naming_type", BindingMode.TwoWay), "1",
                    new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("Assets/Naming_Day02.png") }));
                namingIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("naming_type", BindingMode.TwoWay), "2",
                    new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("Assets/Naming_Week02.png") }));
                namingIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("naming_type", BindingMode.TwoWay), "3",
                    new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("Assets/Naming_Month02.png") }));
                namingIcon.Triggers.Add(CreateTrigger(typeof(Image), new Binding("naming_type", BindingMode.TwoWay), "4",
                    new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("Assets/Naming_Year02.png") }));
                namingLayout.Children.Add(namingIcon);

                var namingLabel = new Label
                {
                    FontSize = 14,
                    Margin = new Thickness(0, 4, 0, 0),
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // The label uses the same four naming_type values as the icon, so each value sets
                // a text and a colour that pair with its icon. Any other value leaves the label
                // empty.
                namingLabel.Triggers.Add(CreateTrigger(typeof(Label), new Binding("naming_type", BindingMode.TwoWay), "1",
                    new Setter { Property = Label.TextProperty, Value = "日冠" },
                    new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#5BAAFA") }));
                namingLabel.Triggers.Add(CreateTrigger(typeof(Label), new Binding("naming_type", BindingMode.TwoWay), "2",
                    new Setter { Property = Label.TextProperty, Value = "周冠" },
                    new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#F98FD9") }));
                namingLabel.Triggers.Add(CreateTrigger(typeof(Label), new Binding("naming_type", BindingMode.TwoWay), "3",
                    new Setter { Property = Label.TextProperty, Value = "月冠" },
                    new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#A791F9") }));
                namingLabel.Triggers.Add(CreateTrigger(typeof(Label), new Binding("naming_type", BindingMode.TwoWay), "4",
                    new Setter { Property = Label.TextProperty, Value = "年冠" },
                    new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#F8C835") }));
                namingLayout.Children.Add(namingLabel);

                row.Children.Add(namingLayout);

                // Wraps the row in a ViewCell so it can serve as a list cell. The cell's
                // BindingContext is what all the paths above read from.
                var cell = new ViewCell { View = row };
                return cell;
            }

            /// <summary>
            /// Builds a DataTrigger for targetType that fires while the binding's value matches
            /// value. The params array lets one call attach several setters, as the title label
            /// does with text and colour. Every setter is added in the order given, and passing
            /// none returns a trigger that changes nothing.
            /// </summary>
            private static DataTrigger CreateTrigger(Type targetType, BindingBase binding, string value, params Setter[] setters)
            {
                var trigger = new DataTrigger(targetType) { Binding = binding, Value = value };
                foreach (var setter in setters)
                {
                    trigger.Setters.Add(setter);
                }
                return trigger;
            }
        }
	}
}
