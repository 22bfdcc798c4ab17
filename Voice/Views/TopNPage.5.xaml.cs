/*
 * Builds, in code, the view for one row of a ranking list and binds its parts to fields of the
 * row's data item: rank, avatar, nickname, a sex and age badge, a VIP image, an online label, ID
 * and score. LoadTopNItemTemplate nests horizontal and vertical stack layouts. CreateDataTrigger
 * supplies the triggers that switch colors, image sources and visibility when a bound field
 * matches a given string. GetMainColor supplies the accent color for the score text. Bindings name
 * no source, so they resolve against whatever BindingContext the returned view is given.
 */
using System;
using FFImageLoading.Forms;
using Xamarin.Forms;


namespace Voice.Views
{
    public partial class TopNPage : ContentPage
    {
        /// <summary>
        /// 排行条目模板
        /// </summary>
        private View LoadTopNItemTemplate()
        {
            // Shared by the rank label and the ID label.
            var grayColor = Color.FromRgb(95, 95, 107);

            // Lays out rank, avatar and the info column from left to right.
            var root = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 6, 0, 6)
            };

            // 排名
            var rankLabel = new Label
            {
                WidthRequest = 20,
                FontSize = 16,
                TextColor = grayColor,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(6, 0)
            };
            rankLabel.SetBinding(Label.TextProperty, "rank_no");
            root.Children.Add(rankLabel);

            // 头像
            var avatarFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                HeightRequest = 50,
                WidthRequest = 50,
                CornerRadius = 25
            };
            // The recognizer sits on the frame, and its CommandParameter is bound to user_id, so
            // the Tapped handler can tell which row's avatar was tapped.
            var avatarTap = new TapGestureRecognizer();
            avatarTap.Tapped += Avatar_Tapped;
            avatarTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "user_id");
            avatarFrame.GestureRecognizers.Add(avatarTap);
            // The 50x50 frame with CornerRadius 25 and clipping gives a circle, and AspectFill
            // fills it, cropping images that are not square.
            var avatarImage = new CachedImage
            {
                HeightRequest = 50,
                WidthRequest = 50,
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.Center
            };
            avatarImage.SetBinding(CachedImage.SourceProperty, "avatar_url");
            avatarFrame.Content = avatarImage;
            root.Children.Add(avatarFrame);

            // FillAndExpand lets the info column take the width left over after the rank and the
            // avatar.
            var infoLayout = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };

            var nameLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // The nickname, the sex badge and the VIP image sit side by side with no spacing, so
            // the right margins set the gaps.
            var nickLabel = new Label
            {
                TextColor = Color.FromRgb(20, 20, 24),
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 6, 0)
            };
            nickLabel.SetBinding(Label.TextProperty, "nick_name");
            nameLayout.Children.Add(nickLabel);

            // 性别和年龄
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
            // Sexuality "0" gives a pink badge and "1" a blue one. Any other value matches no
            // trigger and leaves the frame's default background.
            sexFrame.Triggers.Add(CreateDataTrigger(typeof(Frame), "sexuality", "0", VisualElement.BackgroundColorProperty, Color.FromHex("#FF78CB")));
            sexFrame.Triggers.Add(CreateDataTrigger(typeof(Frame), "sexuality", "1", VisualElement.BackgroundColorProperty, Color.FromHex("#68CFFF")));

            var sexLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };
            // The default source equals the "0" icon, so the female icon shows unless sexuality is
            // "1".
            var sexImage = new Image
            {
                BackgroundColor = Color.Transparent,
                Source = ImageSource.FromFile("sexWIcon.png"),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 10,
                HeightRequest = 10,
                Aspect = Aspect.AspectFit
            };
            sexImage.Triggers.Add(CreateDataTrigger(typeof(Image), "sexuality", "0", Image.SourceProperty, ImageSource.FromFile("sexWIcon.png")));
            sexImage.Triggers.Add(CreateDataTrigger(typeof(Image), "sexuality", "1", Image.SourceProperty, ImageSource.FromFile("sexMIcon.png")));
            sexLayout.Children.Add(sexImage);

            var ageLabel = new Label
            {
                FontSize = 11,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            ageLabel.SetBinding(Label.TextProperty, "age");
            sexLayout.Children.Add(ageLabel);
            sexFrame.Content = sexLayout;
            nameLayout.Children.Add(sexFrame);

            // VIP等级
            var vipImage = new Image
            {
                HeightRequest = 17,
                WidthRequest = 33,
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 4, 0)
            };
            // Level "0" hides the image, and levels 1 to 19 each get their own file; for example,
            // vip_level 7 selects "V7.png". A value outside 0 to 19 matches no trigger, so the
            // image stays visible with no source.
            vipImage.Triggers.Add(CreateDataTrigger(typeof(Image), "vip_level", "0", VisualElement.IsVisibleProperty, false));
            for (int level = 1; level <= 19; level++)
            {
                vipImage.Triggers.Add(CreateDataTrigger(typeof(Image), "vip_level", level.ToString(), Image.SourceProperty, ImageSource.FromFile("V" + level + ".png")));
            }
            nameLayout.Children.Add(vipImage);

            // The text is fixed, not bound, so every row shows it. EndAndExpand pushes it to the
            // right edge.
            var onlineLabel = new Label
            {
                Text = "在线",
                TextColor = Color.FromRgb(53, 165, 249),
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            nameLayout.Children.Add(onlineLabel);
            infoLayout.Children.Add(nameLayout);

            // ID和贡献值
            var scoreLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            var idLabel = new Label
            {
                TextColor = grayColor,
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center
            };
            // For a user_id of 1024 the label reads "ID: 1024".
            idLabel.SetBinding(Label.TextProperty, "user_id", stringFormat: "ID: {0}");
            scoreLayout.Children.Add(idLabel);

            // EndAndExpand pushes the score title and the score value to the right, which keeps
            // the ID on the left.
            var scoreTitleLabel = new Label
            {
                Text = "贡献值：",
                TextColor = GetMainColor(),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            scoreLayout.Children.Add(scoreTitleLabel);

            var scoreLabel = new Label
            {
                TextColor = GetMainColor(),
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center
            };
            scoreLabel.SetBinding(Label.TextProperty, "score");
            scoreLayout.Children.Add(scoreLabel);
            infoLayout.Children.Add(scoreLayout);

            root.Children.Add(infoLayout);
            return root;
        }

        /// <summary>
        /// Returns a trigger with a single setter. It applies that setter while the value at the
        /// bound path equals the given string and reverts it when the value no longer matches.
        /// </summary>
        private static DataTrigger CreateDataTrigger(Type targetType, string path, string value, BindableProperty property, object setterValue)
        {
            var trigger = new DataTrigger(targetType)
            {
                Binding = new Binding(path),
                Value = value
            };
            trigger.Setters.Add(new Setter { Property = property, Value = setterValue });
            return trigger;
        }

        /// <summary>
        /// Page resources are checked first, then application resources. If the application has no
        /// "MainColor" entry, or the entry is not a Color, the indexer or the cast throws.
        /// </summary>
        private Color GetMainColor()
        {
            if (Resources != null && Resources.TryGetValue("MainColor", out object color))
                return (Color)color;
            return (Color)Application.Current.Resources["MainColor"];
        }
    }
}
