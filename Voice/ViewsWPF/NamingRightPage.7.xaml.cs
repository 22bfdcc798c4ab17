/*
 * Builds in code the visual tree for one naming-right entry: a rounded card holding an avatar, a
 * name line with VIP badge and lead-user tag, an ID line, an end-time line and a conditional
 * action button. Every dynamic value comes from a binding on the item's properties; the built
 * controls never read the item themselves. Styling that depends on status, type or VIP level is
 * done by data triggers built through CreateTrigger rather than by converters. Taps on the row and
 * on the button are passed to handlers on root, each with the whole bound item as its parameter.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NamingRightPage : ContentPage
    {
        private sealed partial class NamingItemTemplate
        {
            /// <summary>
            /// Creates a new, independent control tree on every call and returns it as object;
            /// nothing is cached, so each item gets its own controls and triggers.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Outer card with a rounded, clipped border; its width of 616 is the budget the
                // inner widths add up against.
                var card = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(0),
                    Margin = new Thickness(14, 8),
                    CornerRadius = 10,
                    BorderColor = Color.FromHex("#e7eaf0"),
                    BackgroundColor = Color.White,
                    HeightRequest = 160,
                    WidthRequest = 616
                };
                // Status 0 sets the same border colour the card already has, so it only matters
                // for restoring the colour after a change away from status 1; a DataTrigger
                // removes its setter's value when the bound value stops matching.
                card.Triggers.Add(CreateTrigger(typeof(Frame), "naming_status", "0", Frame.BorderColorProperty, Color.FromHex("#e7eaf0")));
                // Status 1 highlights the border; any status other than 0 or 1 leaves the default
                // colour.
                card.Triggers.Add(CreateTrigger(typeof(Frame), "naming_status", "1", Frame.BorderColorProperty, Color.FromHex("#BB8FFF")));

                var row = new StackLayout
                {
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.Start,
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 160,
                    WidthRequest = 616
                };
                // Binding the parameter to "." hands the handler the entire item behind this card
                // rather than one of its fields.
                var rowTap = new TapGestureRecognizer();
                rowTap.Tapped += root.TapGestureRecognizer_Tapped;
                rowTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                row.GestureRecognizers.Add(rowTap);

                // Horizontal space check: the left margin of 24, the width of 80 and the right
                // margin of 16 take 120, and the info column's 476 brings the total to 596 of the
                // card's 616.
                var avatarFrame = new Frame
                {
                    HasShadow = false,
                    Margin = new Thickness(24, 16, 16, 12),
                    IsClippedToBounds = true,
                    Padding = new Thickness(0),
                    VerticalOptions = LayoutOptions.Start,
                    HeightRequest = 80,
                    WidthRequest = 80,
                    CornerRadius = 40
                };
                AbsoluteLayout.SetLayoutBounds(avatarFrame, new Rectangle(0, 0, 80, 80));
                AbsoluteLayout.SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.None);
                // The avatar is kept at the frame's 80 by 80 size, so the frame's corner radius of
                // 40 (half of 80) clips it to a circle.
                var avatar = new CachedImage
                {
                    HeightRequest = 80,
                    WidthRequest = 80,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFit
                };
                avatar.SetBinding(CachedImage.SourceProperty, new Binding("avatar_url"));
                avatarFrame.Content = avatar;
                row.Children.Add(avatarFrame);

                // Info column whose width of 476 is repeated on the name row below, so both share
                // the space left beside the avatar.
                var info = new StackLayout
                {
                    Spacing = 0,
                    Margin = new Thickness(0, 16, 0, 0),
                    WidthRequest = 476,
                    VerticalOptions = LayoutOptions.Start
                };

                var nameRow = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 20,
                    WidthRequest = 476
                };
                var nickName = new Label
                {
                    TextColor = Color.FromHex("#141418"),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 16,
                    VerticalOptions = LayoutOptions.Center
                };
                nickName.SetBinding(Label.TextProperty, new Binding("naming_nick_name"));
                nameRow.Children.Add(nickName);

                // VIP badge whose image and visibility come entirely from the vip_level triggers
                // added below; it has no source of its own.
                var vipImage = new Image
                {
                    HeightRequest = 17,
                    WidthRequest = 33,
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(4, 0, 0, 0)
                };
                // Level 0 hides the badge; a level outside 0 to 19 matches no trigger, so the
                // badge stays visible with no source set.
                vipImage.Triggers.Add(CreateTrigger(typeof(Image), "vip_level", "0", VisualElement.IsVisibleProperty, false));
                // Adds one trigger per level from 1 to 19, each pointing at its own asset; for
                // example level 7 loads Assets/V7.png.
                for (int level = 1; level <= 19; level++)
                {
                    // Each trigger compares the bound value with the string form of the loop
                    // number, so the value must match that text.
                    vipImage.Triggers.Add(CreateTrigger(typeof(Image), "vip_level", level.ToString(), Image.SourceProperty, ImageSource.FromFile($"Assets/V{level}.png")));
                }
                nameRow.Children.Add(vipImage);

                // Relative layout that stacks the lead-user tag and the type icon in the same
                // spot.
                var leadLayout = new RelativeLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 22,
                    Margin = new Thickness(10, 0, 0, 0)
                };
                var leadFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(6, 0),
                    Margin = new Thickness(4, 0, 0, 0),
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = 8,
                    HeightRequest = 16
                };
                // Naming types 1 to 4 each give the tag its own background colour; any other type
                // leaves the frame without a trigger colour.
                leadFrame.Triggers.Add(CreateTrigger(typeof(Frame), "naming_type", "1", VisualElement.BackgroundColorProperty, Color.FromHex("#5BAAFA"), BindingMode.TwoWay));
                leadFrame.Triggers.Add(CreateTrigger(typeof(Frame), "naming_type", "2", VisualElement.BackgroundColorProperty, Color.FromHex("#F98FD9"), BindingMode.TwoWay));
                leadFrame.Triggers.Add(CreateTrigger(typeof(Frame), "naming_type", "3", VisualElement.BackgroundColorProperty, Color.FromHex("#A791F9"), BindingMode.TwoWay));
                leadFrame.Triggers.Add(CreateTrigger(typeof(Frame), "naming_type", "4", VisualElement.BackgroundColorProperty, Color.FromHex("#F8C835"), BindingMode.TwoWay));
                // The left margin of 26 keeps the text clear of the 20-wide type icon that shares
                // the layout's origin.
                var leadName = new Label
                {
                    Margin = new Thickness(26, 0, 0, 0),
                    FontSize = 10,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                leadName.SetBinding(Label.TextProperty, new Binding("lead_user_nick_name"));
                leadFrame.Content = leadName;
                // Both constraints multiply by zero, so they always give 0 and pin the tag frame
                // to the layout's top-left corner whatever the parent's position is.
                leadLayout.Children.Add(leadFrame,
                    Constraint.RelativeToParent(parent => parent.X * 0),
                    Constraint.RelativeToParent(parent => parent.Y * 0));

                var typeImage = new Image
                {
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 20,
                    WidthRequest = 20,
                    Aspect = Aspect.AspectFit
                };
                // Types 1 to 4 pick one icon each, matching the background colours set on the tag
                // frame; other types show no icon.
                typeImage.Triggers.Add(CreateTrigger(typeof(Image), "naming_type", "1", Image.SourceProperty, ImageSource.FromFile("Assets/Naming_Day02.png"), BindingMode.TwoWay));
                typeImage.Triggers.Add(CreateTrigger(typeof(Image), "naming_type", "2", Image.SourceProperty, ImageSource.FromFile("Assets/Naming_Week02.png"), BindingMode.TwoWay));
                typeImage.Triggers.Add(CreateTrigger(typeof(Image), "naming_type", "3", Image.SourceProperty, ImageSource.FromFile("Assets/Naming_Month02.png"), BindingMode.TwoWay));
                typeImage.Triggers.Add(CreateTrigger(typeof(Image), "naming_type", "4", Image.SourceProperty, ImageSource.FromFile("Assets/Naming_Year02.png"), BindingMode.TwoWay));
                leadLayout.Children.Add(typeImage);
                nameRow.Children.Add(leadLayout);
                info.Children.Add(nameRow);

                // ID row: a fixed label followed by the bound user id, with no spacing between
                // them.
                var idRow = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0, 6, 0, 0)
                };
                idRow.Children.Add(new Label
                {
                    Text = "ID:",
                    TextColor = Color.FromHex("#5F5F6B"),
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                });
                var userId = new Label
                {
                    TextColor = Color.FromHex("#5F5F6B"),
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                userId.SetBinding(Label.TextProperty, new Binding("naming_user_id"));
                idRow.Children.Add(userId);
                info.Children.Add(idRow);

                // Bottom row puts the end-time text on the left and pushes the button group to the
                // right end.
                var bottomRow = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal
                };
                var endTimeRow = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0, 6, 0, 0)
                };
                endTimeRow.Children.Add(new Label
                {
                    Text = "上次冠名结束时间：",
                    TextColor = Color.FromHex("#333333"),
                    FontSize = 14,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                });
                // Shows the bound end_time_value text unchanged; no formatting is applied here.
                var endTime = new Label
                {
                    Margin = new Thickness(6, 0, 0, 0),
                    TextColor = Color.FromHex("#E2442B"),
                    FontSize = 14,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                endTime.SetBinding(Label.TextProperty, new Binding("end_time_value"));
                endTimeRow.Children.Add(endTime);
                bottomRow.Children.Add(endTimeRow);

                // EndAndExpand lets this group take the remaining width of the bottom row and sit
                // at its right end.
                var buttonRow = new StackLayout
                {
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    HeightRequest = 30,
                    Orientation = StackOrientation.Horizontal
                };
                // Action button that starts hidden and only appears through the status trigger
                // below.
                var namingButton = new Frame
                {
                    HasShadow = false,
                    HeightRequest = 30,
                    WidthRequest = 80,
                    CornerRadius = 15,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Margin = new Thickness(16, 0, 0, 0),
                    BackgroundColor = Color.White,
                    Padding = new Thickness(0),
                    IsClippedToBounds = true,
                    IsVisible = false
                };
                // Like the row tap, this passes the whole bound item, but to the separate
                // NamingSelect_Tapped handler.
                var namingTap = new TapGestureRecognizer();
                namingTap.Tapped += root.NamingSelect_Tapped;
                namingTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                namingButton.GestureRecognizers.Add(namingTap);
                // Only naming_status 1 makes the button visible; when the status changes away from
                // 1 the setter is removed and the button is hidden again.
                namingButton.Triggers.Add(CreateTrigger(typeof(Frame), "naming_status", "1", VisualElement.IsVisibleProperty, true, BindingMode.TwoWay));

                var buttonLayout = new AbsoluteLayout
                {
                    HeightRequest = 30,
                    WidthRequest = 80
                };
                // Background image drawn at the full 80 by 30 button size, with AspectFill
                // covering the area even if the picture's proportions differ.
                var buttonImage = new Image
                {
                    Source = ImageSource.FromFile("Assets/Naming_btn.png"),
                    HeightRequest = 30,
                    WidthRequest = 80,
                    Aspect = Aspect.AspectFill
                };
                AbsoluteLayout.SetLayoutFlags(buttonImage, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds(buttonImage, new Rectangle(0, 0, 80, 30));
                buttonLayout.Children.Add(buttonImage);
                var buttonText = new Label
                {
                    Text = "我要冠名",
                    FontSize = 14,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // With all flags proportional, bounds of 0.5, 0.5, 1, 1 mean the label fills the
                // whole button layout and is centred inside it.
                AbsoluteLayout.SetLayoutBounds(buttonText, new Rectangle(0.5, 0.5, 1, 1));
                AbsoluteLayout.SetLayoutFlags(buttonText, AbsoluteLayoutFlags.All);
                buttonLayout.Children.Add(buttonText);
                namingButton.Content = buttonLayout;
                buttonRow.Children.Add(namingButton);
                bottomRow.Children.Add(buttonRow);
                info.Children.Add(bottomRow);

                row.Children.Add(info);
                card.Content = row;
                return card;
            }

            /// <summary>
            /// Builds one DataTrigger for targetType that watches path with the given binding mode
            /// and, when the bound value equals value, applies setterValue to property. Value is
            /// always passed as a string, so callers give numeric states as text. Each call returns
            /// a new trigger, so none are shared between controls.
            /// </summary>
            private static DataTrigger CreateTrigger(Type targetType, string path, string value, BindableProperty property, object setterValue, BindingMode mode = BindingMode.Default)
            {
                var trigger = new DataTrigger(targetType)
                {
                    Binding = new Binding(path, mode),
                    Value = value
                };
                // A single setter per trigger; several states for one property are handled by
                // adding several triggers, as the callers above do.
                trigger.Setters.Add(new Setter { Property = property, Value = setterValue });
                return trigger;
            }
        }
    }
}
