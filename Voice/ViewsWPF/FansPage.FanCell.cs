/*
 * Builds, in code, the list row that shows one fan: a rounded avatar, a nickname with an optional
 * title badge, a gender and age pill, a VIP level image, the user id and a follow button.
 * CreateFanCell assembles the view tree and returns it in a ViewCell. Every dynamic part is a
 * binding or a DataTrigger against the row's binding context, so the same cell can be reused for
 * any item whose properties have these names. CreateAvatarTap and CreateTrigger are small
 * factories that CreateFanCell calls repeatedly.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class FansPage : ContentPage
    {
        /// <summary>
        /// Returns a fresh cell on each call; nothing is shared between cells except the page's
        /// event handlers, which every cell's taps and button clicks route to.
        /// </summary>
        private ViewCell CreateFanCell()
        {
            var cellLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 6, 0, 4),
                BackgroundColor = Color.White
            };
            // The whole row gets its own tap recognizer, separate from the avatar's, because
            // CreateAvatarTap builds a new instance on each call; both raise Avatar_Tapped with
            // the row's user_id.
            cellLayout.GestureRecognizers.Add(CreateAvatarTap());

            var avatar = new CachedImage
            {
                DownsampleToViewSize = true,
                Aspect = Aspect.AspectFill,
                HeightRequest = 60,
                WidthRequest = 60,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            // DownsampleToViewSize decodes the picture at the 60 by 60 request rather than at full
            // size, and the corners transformation below rounds all four corners by 8.
            avatar.SetBinding(CachedImage.SourceProperty, "avatar_url");
            avatar.GestureRecognizers.Add(CreateAvatarTap());
            avatar.Transformations.Add(new CornersTransformation
            {
                CornersTransformType = CornerTransformType.AllRounded,
                BottomLeftCornerSize = 8,
                BottomRightCornerSize = 8,
                TopLeftCornerSize = 8,
                TopRightCornerSize = 8
            });
            cellLayout.Children.Add(avatar);

            var details = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };

            var nameRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var nickName = new Label
            {
                TextColor = Color.FromHex("#141418"),
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center
            };
            nickName.SetBinding(Label.TextProperty, "nick_name");
            nameRow.Children.Add(nickName);

            var naming = new RelativeLayout
            {
                Margin = new Thickness(4, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20
            };
            // Hides the whole title badge when the bound naming text equals the empty string; for
            // any other value the layout keeps its default visibility.
            naming.Triggers.Add(CreateTrigger(typeof(RelativeLayout), "naming", BindingMode.TwoWay, "", VisualElement.IsVisibleProperty, false));

            var namingFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(6, 0),
                Margin = new Thickness(4, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 8,
                HeightRequest = 16
            };
            // Multiplying by zero makes both constraints evaluate to 0, pinning the frame to the
            // RelativeLayout's top-left corner. The icon added later has no constraints, so it
            // also sits there and is drawn over the frame's left edge.
            RelativeLayout.SetYConstraint(namingFrame, Constraint.RelativeToParent(parent => parent.Y * 0));
            RelativeLayout.SetXConstraint(namingFrame, Constraint.RelativeToParent(parent => parent.X * 0));
            // The four triggers pick the badge colour by naming_type "1" to "4". Any other value
            // matches none of them, so the frame keeps its default background.
            namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), "naming_type", BindingMode.TwoWay, "1", VisualElement.BackgroundColorProperty, Color.FromHex("#5BAAFA")));
            namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), "naming_type", BindingMode.TwoWay, "2", VisualElement.BackgroundColorProperty, Color.FromHex("#F98FD9")));
            namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), "naming_type", BindingMode.TwoWay, "3", VisualElement.BackgroundColorProperty, Color.FromHex("#A791F9")));
            namingFrame.Triggers.Add(CreateTrigger(typeof(Frame), "naming_type", BindingMode.TwoWay, "4", VisualElement.BackgroundColorProperty, Color.FromHex("#F8C835")));

            // The 12 left margin, added to the frame's margin of 4 and padding of 6, starts the
            // text 22 units in, just clear of the 20-wide icon that overlaps the frame.
            var namingText = new Label
            {
                Margin = new Thickness(12, 0, 0, 0),
                FontSize = 10,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            namingText.SetBinding(Label.TextProperty, "naming");
            namingFrame.Content = namingText;
            ((ICollection<View>)naming.Children).Add(namingFrame);

            var namingIcon = new Image
            {
                BackgroundColor = Color.Transparent,
                HeightRequest = 20,
                WidthRequest = 20,
                Aspect = Aspect.AspectFit
            };
            // The same naming_type values "1" to "4" choose the icon image. With no match, Source
            // stays unset and the icon area is empty.
            namingIcon.Triggers.Add(CreateTrigger(typeof(Image), "naming_type", BindingMode.TwoWay, "1", Image.SourceProperty, ImageSource.FromFile("Assets/Naming_Day02.png")));
            namingIcon.Triggers.Add(CreateTrigger(typeof(Image), "naming_type", BindingMode.TwoWay, "2", Image.SourceProperty, ImageSource.FromFile("Assets/Naming_Week02.png")));
            namingIcon.Triggers.Add(CreateTrigger(typeof(Image), "naming_type", BindingMode.TwoWay, "3", Image.SourceProperty, ImageSource.FromFile("Assets/Naming_Month02.png")));
            namingIcon.Triggers.Add(CreateTrigger(typeof(Image), "naming_type", BindingMode.TwoWay, "4", Image.SourceProperty, ImageSource.FromFile("Assets/Naming_Year02.png")));
            ((ICollection<View>)naming.Children).Add(namingIcon);
            nameRow.Children.Add(naming);

            nameRow.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand
            });
            details.Children.Add(nameRow);

            var infoRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            var infoColumn = new StackLayout();

            var badges = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center
            };

            var sexFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(6, 0),
                Margin = new Thickness(0, 0, 4, 0),
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 8,
                HeightRequest = 16
            };
            // sexuality "0" and "1" each select a pill colour here and an icon below. Because the
            // triggers use the Default binding mode, they only read the value.
            sexFrame.Triggers.Add(CreateTrigger(typeof(Frame), "sexuality", BindingMode.Default, "0", VisualElement.BackgroundColorProperty, Color.FromHex("#FF78CB")));
            sexFrame.Triggers.Add(CreateTrigger(typeof(Frame), "sexuality", BindingMode.Default, "1", VisualElement.BackgroundColorProperty, Color.FromHex("#68CFFF")));

            var sexContent = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };

            // Source is preset to the same image that the "0" trigger sets, so a sexuality value
            // matching neither trigger still shows an icon.
            var sexIcon = new Image
            {
                BackgroundColor = Color.Transparent,
                Source = ImageSource.FromFile("Assets/sexWIcon.png"),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 11,
                HeightRequest = 11,
                Aspect = Aspect.AspectFit
            };
            sexIcon.Triggers.Add(CreateTrigger(typeof(Image), "sexuality", BindingMode.Default, "0", Image.SourceProperty, ImageSource.FromFile("Assets/sexWIcon.png")));
            sexIcon.Triggers.Add(CreateTrigger(typeof(Image), "sexuality", BindingMode.Default, "1", Image.SourceProperty, ImageSource.FromFile("Assets/sexMIcon.png")));
            sexContent.Children.Add(sexIcon);

            var age = new Label
            {
                FontSize = 11,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            age.SetBinding(Label.TextProperty, "age");
            sexContent.Children.Add(age);

            sexFrame.Content = sexContent;
            badges.Children.Add(sexFrame);

            var vipIcon = new Image
            {
                HeightRequest = 17,
                WidthRequest = 33,
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center
            };
            // vip "0" hides the image. The loop adds one trigger for each value "1" through "19",
            // and each one loads Assets/V<n>.png; for example, vip "7" loads Assets/V7.png. Any
            // other value leaves the image visible with no source.
            vipIcon.Triggers.Add(CreateTrigger(typeof(Image), "vip", BindingMode.Default, "0", VisualElement.IsVisibleProperty, false));
            for (int level = 1; level <= 19; level++)
            {
                vipIcon.Triggers.Add(CreateTrigger(typeof(Image), "vip", BindingMode.Default, level.ToString(), Image.SourceProperty, ImageSource.FromFile("Assets/V" + level + ".png")));
            }
            badges.Children.Add(vipIcon);
            infoColumn.Children.Add(badges);

            var idOuter = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            var idRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };

            // The "ID:" prefix is a separate fixed label, and Spacing 0 on the row keeps it
            // directly against the bound user_id text.
            idRow.Children.Add(new Label
            {
                Text = "ID:",
                TextColor = Color.FromHex("#5F5F6B"),
                FontSize = 10,
                VerticalTextAlignment = TextAlignment.Center
            });

            var userId = new Label
            {
                TextColor = Color.FromHex("#5F5F6B"),
                FontSize = 10,
                VerticalTextAlignment = TextAlignment.Center
            };
            userId.SetBinding(Label.TextProperty, "user_id");
            idRow.Children.Add(userId);

            idOuter.Children.Add(idRow);
            infoColumn.Children.Add(idOuter);
            infoRow.Children.Add(infoColumn);

            // EndAndExpand takes the leftover width in infoRow, which pushes the follow button to
            // the row's right edge.
            var followArea = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            var followButton = new Button
            {
                Text = "+关注",
                HeightRequest = 26,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 60,
                TextColor = Color.White,
                Padding = new Thickness(0),
                BackgroundColor = Color.FromHex("#2C9EFF")
            };
            // Only the Clicked handler is attached and no Command is set. Binding CommandParameter
            // to user_id puts the row's id on the button itself, so Button_Clicked can tell which
            // fan was clicked from the sender.
            followButton.Clicked += Button_Clicked;
            followButton.SetBinding(Button.CommandParameterProperty, "user_id");
            followArea.Children.Add(followButton);

            infoRow.Children.Add(followArea);
            details.Children.Add(infoRow);
            cellLayout.Children.Add(details);

            // All bindings above resolve against this cell's BindingContext, which the list sets
            // to the item being shown.
            return new ViewCell { View = cellLayout };
        }

        /// <summary>
        /// Builds a new recognizer on each call, so each view gets its own instance. It raises
        /// Avatar_Tapped and carries the row's user_id as its CommandParameter, so the handler can
        /// tell which fan was tapped.
        /// </summary>
        private TapGestureRecognizer CreateAvatarTap()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += Avatar_Tapped;
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "user_id");
            return tap;
        }

        /// <summary>
        /// Makes a DataTrigger that sets property to setterValue while the value at path equals
        /// value. When the bound value stops matching, the setter is withdrawn and the property
        /// goes back to its earlier value. Because of that reversal, several triggers on one
        /// property, each with a different value, act like a lookup table.
        /// </summary>
        private static DataTrigger CreateTrigger(Type targetType, string path, BindingMode mode, string value, BindableProperty property, object setterValue)
        {
            var trigger = new DataTrigger(targetType)
            {
                Binding = new Binding(path, mode),
                Value = value
            };
            // Each trigger carries exactly one setter, so a trigger changes a single property.
            trigger.Setters.Add(new Setter { Property = property, Value = setterValue });
            return trigger;
        }
    }
}
