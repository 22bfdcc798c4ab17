/*
 * Builds, in code, the item template for a list of reviews. Each item shows an avatar, a header
 * with user and time, a row of stars, the review text and two tag buttons. Only the user, time and
 * text labels take values from the item, through binding paths that are resolved against each
 * item's BindingContext. The avatar, stars and tags are fixed literals, so they look the same on
 * every item. The two static helpers supply the star images and the tag buttons.
 */
using Plugins.Toast;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class SkillsSpecificationsPage : ContentPage
    {
        /// <summary>
        /// The factory lambda passed to DataTemplate runs each time an item is realized, so every
        /// item gets its own new control tree. The binding paths are plain strings, so the bound
        /// item must expose user_id, create_time and content; a missing property leaves its label
        /// empty rather than throwing.
        /// </summary>
        private static DataTemplate CreateReviewTemplate()
        {
            return new DataTemplate(() =>
            {
                var avatar = new ImageButton
                {
                    WidthRequest = 50,
                    HeightRequest = 50,
                    BackgroundColor = Color.Transparent,
                    CornerRadius = 8,
                    Source = "Assets/touxiang.png",
                    Aspect = Aspect.AspectFit
                };

                var userLabel = new Label
                {
                    TextColor = Color.FromHex("#141418"),
                    FontSize = 16
                };
                userLabel.SetBinding(Label.TextProperty, "user_id");

                // EndAndExpand lets the time label take the remaining header width and pushes its
                // text to the right edge, opposite the user name.
                var timeLabel = new Label
                {
                    FontSize = 14,
                    TextColor = Color.FromHex("#97979F"),
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                timeLabel.SetBinding(Label.TextProperty, "create_time");

                var headerRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0
                };
                headerRow.Children.Add(userLabel);
                headerRow.Children.Add(timeLabel);

                var starRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.EndAndExpand
                };
                // This star row is the same for every item: four images of one asset followed by
                // one of another, with no binding to item data.
                starRow.Children.Add(CreateStarImage("Assets/xingIcon.png"));
                starRow.Children.Add(CreateStarImage("Assets/xingIcon.png"));
                starRow.Children.Add(CreateStarImage("Assets/xingIcon.png"));
                starRow.Children.Add(CreateStarImage("Assets/xingIcon.png"));
                starRow.Children.Add(CreateStarImage("Assets/star.png"));

                var infoColumn = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                infoColumn.Children.Add(headerRow);
                infoColumn.Children.Add(starRow);

                var topRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };
                topRow.Children.Add(avatar);
                topRow.Children.Add(infoColumn);

                // The left margin of 56 equals the 50-wide avatar plus the StackLayout default
                // spacing of 6. This lines the text up under the info column instead of under the
                // avatar.
                var contentLabel = new Label
                {
                    FontSize = 16,
                    Margin = new Thickness(56, 6, 0, 0),
                    TextColor = Color.FromHex("#141418")
                };
                contentLabel.SetBinding(Label.TextProperty, "content");

                var tagRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(56, 6, 0, 0)
                };
                // Each tag button uses its one color for both the text and the border.
                tagRow.Children.Add(CreateTagButton("你好牛逼", Color.FromHex("#FF07DF")));
                tagRow.Children.Add(CreateTagButton("大神啊", Color.FromHex("#2C9EFF")));

                // The vertical margins of 10 on each item add up to a 20-unit gap between
                // neighbouring items.
                var root = new StackLayout
                {
                    Margin = new Thickness(0, 10, 0, 10)
                };
                root.Children.Add(topRow);
                root.Children.Add(contentLabel);
                root.Children.Add(tagRow);
                return root;
            });
        }

        /// <summary>
        /// The image is sized as a 14 by 14 box, and AspectFit scales the picture to fit inside it
        /// without distortion.
        /// </summary>
        private static Image CreateStarImage(string source)
        {
            return new Image
            {
                Source = source,
                Aspect = Aspect.AspectFit,
                HeightRequest = 14,
                WidthRequest = 14
            };
        }

        /// <summary>
        /// A CornerRadius of 12 on a height of 26 rounds each end almost fully. Zero padding gives
        /// the text the full 80-unit width.
        /// </summary>
        private static Button CreateTagButton(string text, Color color)
        {
            return new Button
            {
                Text = text,
                TextColor = color,
                BackgroundColor = Color.Transparent,
                HeightRequest = 26,
                WidthRequest = 80,
                Padding = new Thickness(0),
                BorderWidth = 1,
                BorderColor = color,
                CornerRadius = 12
            };
        }
    }
}
