/*
 * Builds, in code, the list-cell layout for one gift notification. It shows a green pill with the
 * sender's avatar, the sender's name and a "打赏" line followed by the recipient's name. Beside it
 * sits a strip with the gift image, a fixed multiplier image and up to four digit images that
 * spell out the count. Every dynamic value comes from bindings on the cell's BindingContext. Digit
 * images are switched on and off by data triggers, not by code.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Voice.Views
{
    public partial class LobbyPage : ContentPage
    {
        /// <summary>
        /// 礼物通知列表项模板
        /// </summary>
        private sealed class GiftTemplate
        {
            /// <summary>
            /// Each call builds a new view tree and returns it as a ViewCell, so every row gets its
            /// own controls. The bindings resolve once the list assigns the row's item as the
            /// BindingContext.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Fixed 300x100 canvas. The sender pill and the gift strip below are placed in it
                // by absolute bounds and may overlap.
                var giftsframe = new AbsoluteLayout
                {
                    StyleId = "giftsframe",
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    HeightRequest = 100d,
                    WidthRequest = 300d,
                    BackgroundColor = Color.Transparent
                };

                //送礼人信息
                var senderFrame = new Frame
                {
                    HasShadow = true,
                    BackgroundColor = Color.FromRgb(32, 203, 151),
                    IsClippedToBounds = true,
                    CornerRadius = 20f,
                    Padding = new Thickness(0d),
                    HeightRequest = 40d,
                    WidthRequest = 200d
                };
                // Only the position is proportional, while width and height stay absolute. With
                // the 200x40 pill on the 300x100 canvas, x = 0.1*(300-200) = 10 and y =
                // 0.5*(100-40) = 30, so the pill spans 10..210 horizontally.
                AbsoluteLayout.SetLayoutFlags(senderFrame, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(senderFrame, new Rectangle(0.1, 0.5, 200d, 40d));

                // Horizontal row inside the pill: the avatar on the left, then the two stacked
                // name lines.
                var senderLayout = new StackLayout
                {
                    Spacing = 0d,
                    HeightRequest = 40d,
                    WidthRequest = 160d,
                    Orientation = StackOrientation.Horizontal
                };

                //头像
                var avatarFrame = new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness(0d),
                    CornerRadius = 18f,
                    BackgroundColor = Color.Transparent,
                    Margin = new Thickness(2d),
                    HeightRequest = 36d,
                    WidthRequest = 36d,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    IsClippedToBounds = true
                };

                var avatar = new CachedImage
                {
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    HeightRequest = 36d,
                    WidthRequest = 36d
                };
                // The image source comes from the item's User_avatar_url. The 18 corner radius on
                // the 36x36 frame clips it to a circle.
                avatar.SetBinding(CachedImage.SourceProperty, "User_avatar_url");

                avatarFrame.Content = avatar;
                senderLayout.Children.Add(avatarFrame);

                var nameLayout = new StackLayout
                {
                    Spacing = 0d,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(6d, 0d)
                };

                //送礼人昵称
                var userName = new Label
                {
                    TextColor = Color.White,
                    FontSize = 12d,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                userName.SetBinding(Label.TextProperty, "User_name");
                nameLayout.Children.Add(userName);

                //收礼人昵称
                var toUserName = new Label
                {
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 12d,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start
                };

                // The recipient line mixes a fixed, orange-coloured span with a bound span, so it
                // needs a FormattedString rather than a plain bound Text.
                var formatted = new FormattedString();
                formatted.Spans.Add(new Span
                {
                    Text = "打赏",
                    TextColor = Color.FromRgb(249, 118, 31)
                });
                var toUserSpan = new Span();
                // A Span can carry its own binding, so only the recipient's name changes per row
                // while "打赏" stays constant.
                toUserSpan.SetBinding(Span.TextProperty, "To_user_name");
                formatted.Spans.Add(toUserSpan);
                toUserName.FormattedText = formatted;

                nameLayout.Children.Add(toUserName);
                senderLayout.Children.Add(nameLayout);
                senderFrame.Content = senderLayout;
                giftsframe.Children.Add(senderFrame);

                //礼物及数量
                var giftLayout = new StackLayout
                {
                    Spacing = 0d,
                    Orientation = StackOrientation.Horizontal,
                    BackgroundColor = Color.Transparent
                };
                // Only Y is proportional here, so x = 160 is in device units. With height 50 on
                // the 100-high canvas, y = 0.5*(100-50) = 25. The strip starts at x = 160, which
                // is inside the pill's 10..210 span, so the two overlap.
                AbsoluteLayout.SetLayoutFlags(giftLayout, AbsoluteLayoutFlags.YProportional);
                AbsoluteLayout.SetLayoutBounds(giftLayout, new Rectangle(160d, 0.5, 100d, 50d));

                var giftImage = new CachedImage
                {
                    Aspect = Aspect.AspectFill,
                    HeightRequest = 50d,
                    WidthRequest = 50d,
                    VerticalOptions = LayoutOptions.Center
                };
                // A nested path: the gift image is read from the Link member of the item's
                // Content.
                giftImage.SetBinding(CachedImage.SourceProperty, "Content.Link");
                giftLayout.Children.Add(giftImage);

                // Static multiplier image placed between the gift and the count digits. It is not
                // bound to anything.
                var times = new CachedImage
                {
                    Aspect = Aspect.AspectFit,
                    Source = ImageSource.FromFile("nx.png"),
                    HeightRequest = 24d,
                    WidthRequest = 16d,
                    VerticalOptions = LayoutOptions.Center
                };
                giftLayout.Children.Add(times);

                //千位、百位、十位、个位
                giftLayout.Children.Add(CreateDigitImage("CountB.Length", "CountQ"));
                giftLayout.Children.Add(CreateDigitImage("CountB.Length", "CountB"));
                giftLayout.Children.Add(CreateDigitImage("CountS.Length", "CountS"));
                giftLayout.Children.Add(CreateDigitImage("CountG.Length", "CountG"));

                giftsframe.Children.Add(giftLayout);

                // The fixed-size canvas sits inside a Grid, which becomes the cell's root view.
                var grid = new Grid();
                grid.Children.Add(giftsframe);

                return new ViewCell { View = grid };
            }

            /// <summary>
            /// 数字图片
            /// </summary>
            private static CachedImage CreateDigitImage(string visiblePath, string digitPath)
            {
                // Starts hidden, so the slot takes no visible space unless its visibility trigger
                // fires.
                var image = new CachedImage
                {
                    Aspect = Aspect.AspectFit,
                    IsVisible = false,
                    HeightRequest = 24d,
                    WidthRequest = 16d,
                    VerticalOptions = LayoutOptions.Center
                };

                // Shows the image while the value at visiblePath matches "1". When it stops
                // matching, the trigger's setter is undone and the image goes back to hidden.
                var visibleTrigger = new DataTrigger(typeof(CachedImage))
                {
                    Binding = new Binding(visiblePath),
                    Value = "1"
                };
                visibleTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                image.Triggers.Add(visibleTrigger);

                // Ten triggers, one per decimal digit, all watching the same digitPath. Only the
                // one whose Value matches applies. For example, a bound value "7" sets the source
                // to n7.png. A value matching none of them leaves the source unset.
                foreach (var digit in new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 0 })
                {
                    var trigger = new DataTrigger(typeof(CachedImage))
                    {
                        Binding = new Binding(digitPath),
                        Value = digit.ToString()
                    };
                    // Each setter holds its own ImageSource for the digit file n0.png through
                    // n9.png.
                    trigger.Setters.Add(new Setter
                    {
                        Property = CachedImage.SourceProperty,
                        Value = ImageSource.FromFile($"n{digit}.png")
                    });
                    image.Triggers.Add(trigger);
                }

                return image;
            }
        }
    }
}
