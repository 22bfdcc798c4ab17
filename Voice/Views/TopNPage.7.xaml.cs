/*
 * Builds in code the row view for each entry of this page's ranking list and exposes it as a
 * DataTemplate whose factory is CreateRankItemView. Each row's controls bind by property name
 * (rank_no, user_id, avatar_url, nick_name, sexuality, age, vip_level, score) to the list item
 * that becomes the row's binding context. Data triggers on sexuality and vip_level swap colors,
 * icons and visibility without any code-behind per item. Tapping the avatar raises Avatar_Tapped
 * with the item's user_id bound as the recognizer's command parameter.
 */
using System.Xml.Serialization;
using FFImageLoading.Forms;
using Voice.API;
using Voice.ApplicationBase;
using Voice.Models.Entity;
using Voice.Utils;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TopNPage : ContentPage
    {
        #region Property

        /// <summary>
        /// Each read returns a new DataTemplate. The template calls CreateRankItemView once for
        /// every row the list creates, so no two rows share controls, bindings or triggers.
        /// </summary>
        private DataTemplate RankItemTemplate => new DataTemplate(CreateRankItemView);

        #endregion

        #region Methods

        /// <summary>
        /// Lays a row out left to right: the rank number, a round avatar, and an info column that
        /// fills the rest of the width. The info column holds a name line (nickname, gender/age
        /// badge, VIP badge, fixed text) above an ID/score line.
        /// </summary>
        private View CreateRankItemView()
        {
            var row = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 6, 0, 6)
            };

            // Rank number
            var rankLabel = new Label
            {
                WidthRequest = 20,
                FontSize = 14 + 2,
                TextColor = Color.FromHex("#5F5F6B"),
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(6, 0)
            };
            // The rank label is 20 wide and uses font size 14 + 2 = 16, larger than the 14 used
            // for the other text in the row.
            rankLabel.SetBinding(Label.TextProperty, "rank_no");
            row.Children.Add(rankLabel);

            // Avatar
            var avatarFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                HeightRequest = 50,
                WidthRequest = 50,
                CornerRadius = 25
            };
            // The 50x50 frame with CornerRadius 25 and clipping draws the avatar as a circle. The
            // recognizer sits on the frame, so the whole circle is tappable, and its
            // CommandParameter carries the row's user_id to the handler.
            var avatarTap = new TapGestureRecognizer();
            avatarTap.Tapped += Avatar_Tapped;
            avatarTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "user_id");
            avatarFrame.GestureRecognizers.Add(avatarTap);

            var avatarImage = new CachedImage
            {
                HeightRequest = 50,
                WidthRequest = 50,
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.Center
            };
            // AspectFill crops the loaded image to cover the full 50x50 area instead of
            // letterboxing it.
            avatarImage.SetBinding(CachedImage.SourceProperty, "avatar_url");
            avatarFrame.Content = avatarImage;
            row.Children.Add(avatarFrame);

            var infoLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var nameLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var nickNameLabel = new Label
            {
                TextColor = Color.FromHex("#141418"),
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 6, 0)
            };
            nickNameLabel.SetBinding(Label.TextProperty, "nick_name");
            nameLayout.Children.Add(nickNameLabel);

            // Gender and age badge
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
            // A sexuality of "0" colors the badge pink and "1" colors it blue. Any other value
            // matches neither trigger and keeps the frame's default background. CornerRadius 8 on
            // a 16-high frame gives the badge rounded ends.
            var femaleFrameTrigger = new DataTrigger(typeof(Frame)) { Binding = new Binding("sexuality"), Value = "0" };
            femaleFrameTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#FF78CB") });
            sexFrame.Triggers.Add(femaleFrameTrigger);
            var maleFrameTrigger = new DataTrigger(typeof(Frame)) { Binding = new Binding("sexuality"), Value = "1" };
            maleFrameTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#68CFFF") });
            sexFrame.Triggers.Add(maleFrameTrigger);

            var sexLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };

            var sexIcon = new Image
            {
                BackgroundColor = Color.Transparent,
                Source = "sexWIcon.png",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 10,
                HeightRequest = 10,
                Aspect = Aspect.AspectFit
            };
            // The initializer already sets sexWIcon.png, so a sexuality matching neither trigger
            // still shows that icon. A value of "1" replaces it with sexMIcon.png.
            var femaleIconTrigger = new DataTrigger(typeof(Image)) { Binding = new Binding("sexuality"), Value = "0" };
            femaleIconTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("sexWIcon.png") });
            sexIcon.Triggers.Add(femaleIconTrigger);
            var maleIconTrigger = new DataTrigger(typeof(Image)) { Binding = new Binding("sexuality"), Value = "1" };
            maleIconTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("sexMIcon.png") });
            sexIcon.Triggers.Add(maleIconTrigger);
            sexLayout.Children.Add(sexIcon);

            var ageLabel = new Label
            {
                FontSize = 11,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The age is drawn in white so it reads against the pink or blue badge background.
            ageLabel.SetBinding(Label.TextProperty, "age");
            sexLayout.Children.Add(ageLabel);
            sexFrame.Content = sexLayout;
            nameLayout.Children.Add(sexFrame);

            // VIP level badge
            var vipImage = new Image
            {
                HeightRequest = 17,
                WidthRequest = 33,
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 4, 0)
            };
            // A vip_level of "0" hides the badge, so it takes no space in the name line.
            var noVipTrigger = new DataTrigger(typeof(Image)) { Binding = new Binding("vip_level"), Value = "0" };
            noVipTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            vipImage.Triggers.Add(noVipTrigger);
            // Adds one trigger per level from 1 to 19, each mapping its level to a file name. For
            // example, a vip_level of 7 matches the trigger whose Value is "7" and shows V7.png.
            // Any other value keeps the image visible but with no source.
            for (int level = 1; level <= 19; level++)
            {
                var vipTrigger = new DataTrigger(typeof(Image)) { Binding = new Binding("vip_level"), Value = level.ToString() };
                vipTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("V" + level + ".png") });
                vipImage.Triggers.Add(vipTrigger);
            }
            nameLayout.Children.Add(vipImage);

            // Unlike the other labels, this text is fixed rather than bound, so it appears on
            // every row. EndAndExpand pushes it to the right end of the name line.
            var onlineLabel = new Label
            {
                Text = "在线",
                TextColor = Color.FromHex("#35A5F9"),
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            nameLayout.Children.Add(onlineLabel);
            infoLayout.Children.Add(nameLayout);

            // Vertical EndAndExpand places this line at the bottom of the info column, below the
            // name line.
            var scoreLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            var idLabel = new Label
            {
                TextColor = Color.FromHex("#5F5F6B"),
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The string format prefixes the bound value. For example, a user_id of 1024 displays
            // as "ID: 1024".
            idLabel.SetBinding(Label.TextProperty, "user_id", stringFormat: "ID: {0}");
            scoreLayout.Children.Add(idLabel);

            var scoreTitleLabel = new Label
            {
                Text = "贡献值：",
                FontSize = 14,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The dynamic resource looks up MainColor in the resource dictionaries and follows
            // later changes to it. EndAndExpand on this title pushes it and the score after it to
            // the right end of the line.
            scoreTitleLabel.SetDynamicResource(Label.TextColorProperty, "MainColor");
            scoreLayout.Children.Add(scoreTitleLabel);

            var scoreLabel = new Label
            {
                FontSize = 14,
                VerticalTextAlignment = TextAlignment.Center
            };
            scoreLabel.SetBinding(Label.TextProperty, "score");
            scoreLabel.SetDynamicResource(Label.TextColorProperty, "MainColor");
            scoreLayout.Children.Add(scoreLabel);
            infoLayout.Children.Add(scoreLayout);

            // The info column is added last; its FillAndExpand option lets it take the width left
            // after the 20-wide rank label and the 50-wide avatar.
            row.Children.Add(infoLayout);
            return row;
        }

        #endregion

        #region Event Handler
        #endregion

    }
}
