/*
 * Builds, in code, one repeatable view for a ranked user entry: a circular avatar with a rank
 * badge, a nickname line and a score row. Every value comes from bindings on the item's binding
 * context (user_id, avatar_url, rank_no, nick_name, score), so the same built tree works for any
 * item. Rank icons are swapped by data triggers, and colours come from resources looked up on root
 * first and then on the application. Avatar taps are routed to root's Avatar_Tapped handler.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Voice.Views
{
    public partial class TopNPage : ContentPage
    {
        private sealed partial class aai
        {
            /// <summary>
            /// Builds a fresh view tree on each call and returns it as object; no item data is read
            /// here, only bindings are attached.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var textColor = Color.FromRgb(20, 20, 24);

                var item = new StackLayout
                {
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };

                var avatarArea = new AbsoluteLayout
                {
                    WidthRequest = 60,
                    HeightRequest = 60,
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.Center
                };

                var avatarFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(0),
                    BorderColor = Color.FromRgb(249, 213, 69),
                    HeightRequest = 50,
                    WidthRequest = 50,
                    CornerRadius = 25
                };
                // Only X is proportional, so 0.5 centres the 50-wide frame in the 60-wide area at
                // x = (60 − 50) × 0.5 = 5, while y = 10 stays absolute and the frame fills the
                // lower 50 of the 60 height.
                AbsoluteLayout.SetLayoutBounds(avatarFrame, new Rectangle(0.5, 10, 50, 50));
                AbsoluteLayout.SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.XProportional);

                var avatarTap = new TapGestureRecognizer();
                avatarTap.Tapped += root.Avatar_Tapped;
                // The tap parameter is bound to user_id, so the handler can read the tapped user's
                // id from the tap event arguments' Parameter.
                avatarTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "user_id");
                avatarFrame.GestureRecognizers.Add(avatarTap);

                var avatarImage = new CachedImage
                {
                    HeightRequest = 50,
                    WidthRequest = 50,
                    Aspect = Aspect.AspectFill,
                    HorizontalOptions = LayoutOptions.Center
                };
                // The image fills the frame, and the 25 corner radius on a 50 × 50 frame with
                // clipping makes the avatar a circle.
                avatarImage.SetBinding(CachedImage.SourceProperty, "avatar_url");
                avatarFrame.Content = avatarImage;
                avatarArea.Children.Add(avatarFrame);

                var rankBadge = new ImageButton
                {
                    Source = "oneIcon.png",
                    Padding = new Thickness(0),
                    BackgroundColor = Color.Transparent,
                    CornerRadius = 12
                };
                // With position proportional, x = 1 pins the 24 × 24 badge to the right edge at
                // (60 − 24) × 1 = 36, and y = 0 to the top, so it overlaps the avatar's top-right
                // corner.
                AbsoluteLayout.SetLayoutBounds(rankBadge, new Rectangle(1, 0, 24, 24));
                AbsoluteLayout.SetLayoutFlags(rankBadge, AbsoluteLayoutFlags.PositionProportional);
                // oneIcon.png is also the Source when rank_no matches none of the three triggers.
                rankBadge.Triggers.Add(RankTrigger("1", "oneIcon.png"));
                rankBadge.Triggers.Add(RankTrigger("2", "TwoIcon.png"));
                rankBadge.Triggers.Add(RankTrigger("3", "ThreeIcon.png"));
                avatarArea.Children.Add(rankBadge);

                var rankLabel = new Label
                {
                    FontSize = 14,
                    TextColor = textColor,
                    VerticalTextAlignment = TextAlignment.Center,
                    WidthRequest = 14,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                rankLabel.SetBinding(Label.TextProperty, "rank_no");
                // The label uses the badge's bounds, and y = 0 is the same whether absolute or
                // proportional. Because it is added after the badge, it sits on top of it.
                AbsoluteLayout.SetLayoutBounds(rankLabel, new Rectangle(1, 0, 24, 24));
                AbsoluteLayout.SetLayoutFlags(rankLabel, AbsoluteLayoutFlags.XProportional);
                avatarArea.Children.Add(rankLabel);

                item.Children.Add(avatarArea);

                var nickNameLabel = new Label
                {
                    MaxLines = 1,
                    Margin = new Thickness(0, 6, 0, 0),
                    FontSize = 14,
                    TextColor = textColor,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                nickNameLabel.SetBinding(Label.TextProperty, "nick_name");
                item.Children.Add(nickNameLabel);

                var scoreRow = new StackLayout
                {
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.Center,
                    Orientation = StackOrientation.Horizontal
                };

                // The caption text is fixed, and only the following label is bound to score.
                var scoreCaption = new Label
                {
                    Text = "魅力值:",
                    MaxLines = 1,
                    Margin = new Thickness(0, 4, 0, 0),
                    FontSize = 12,
                    TextColor = ResourceColor("MainColor"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                scoreRow.Children.Add(scoreCaption);

                var scoreLabel = new Label
                {
                    MaxLines = 1,
                    Margin = new Thickness(0, 4, 0, 0),
                    FontSize = 12,
                    TextColor = ResourceColor("MainColor"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                scoreLabel.SetBinding(Label.TextProperty, "score");
                scoreRow.Children.Add(scoreLabel);

                item.Children.Add(scoreRow);
                return item;
            }

            /// <summary>
            /// Creates a trigger that sets the button's Source to the given icon while the bound
            /// rank_no equals the given rank string. It returns to the default Source once the
            /// value no longer matches.
            /// </summary>
            private static DataTrigger RankTrigger(string rank, string icon)
            {
                var trigger = new DataTrigger(typeof(ImageButton))
                {
                    Binding = new Binding("rank_no"),
                    Value = rank
                };
                trigger.Setters.Add(new Setter
                {
                    Property = ImageButton.SourceProperty,
                    Value = ImageSource.FromFile(icon)
                });
                return trigger;
            }

            /// <summary>
            /// Looks up the key in root's resources first and falls back to the application's
            /// resources. If the key is missing from both, the indexer throws, and a non-Color
            /// value makes the cast throw.
            /// </summary>
            private Color ResourceColor(string key)
            {
                if (root.Resources.TryGetValue(key, out var value))
                    return (Color)value;
                return (Color)Application.Current.Resources[key];
            }
        }
    }
}
