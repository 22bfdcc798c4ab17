/*
 * Builds, entirely in code, the view for one order row: a bordered card followed by a comment
 * panel that starts hidden. The card has three parts. The top row shows the buyer's avatar
 * overlapping the product picture, then the names, pay time, prices and status. Below a divider, a
 * footer holds the order number and the action buttons. Text and pictures that vary per order are
 * bound by property name (product_icon, to_user_avatar_url, to_user_nick_name, product_name,
 * pay_time, status, order_id_show) against the cell's BindingContext, while quantity, prices,
 * footer time and counter are fixed literals. The comment panel is registered under the name
 * "comments" in a name scope owned by the cell, and only the review button is wired to a tap
 * handler.
 */
using FFImageLoading.Forms;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCenterCSPage : ContentPage
    {
        /// <summary>
        /// Shared by every cell this page builds; being static readonly, each hex string is parsed
        /// once per type rather than once per cell.
        /// </summary>
        private static readonly Color DarkTextColor = Color.FromHex("#141418");
        private static readonly Color GrayTextColor = Color.FromHex("#97979F");
        private static readonly Color LineColor = Color.FromHex("#E7EAF0");
        private static readonly Color ButtonBorderColor = Color.FromHex("#C9C9CE");
        private static readonly Color AccentColor = Color.FromHex("#2C9EFF");

        /// <summary>
        /// Each call builds a new view tree, so no view instance is shared between cells. The
        /// bindings below only show data once the returned cell's BindingContext is set to an order
        /// item.
        /// </summary>
        private ViewCell CreateOrderCell()
        {
            var cell = new ViewCell();

            // Product picture, overlapped by the buyer's avatar
            var productImage = new CachedImage
            {
                HeightRequest = 60,
                WidthRequest = 60,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFill
            };
            // CachedImage comes from FFImageLoading, which caches loaded images; its source is
            // read from the item's product_icon property.
            productImage.SetBinding(CachedImage.SourceProperty, "product_icon");

            // A corner radius of 30, half the 60-point size, together with clipping and zero
            // padding, crops the square picture into a circle of the full 60 points.
            var productFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                HeightRequest = 60,
                WidthRequest = 60,
                CornerRadius = 30,
                Content = productImage
            };
            // Placed at x = 30 while the avatar sits at x = 0, both 60 wide, so the two circles
            // overlap by 30 points and together fill the 90-point-wide container.
            AbsoluteLayout.SetLayoutBounds(productFrame, new Rectangle(30, 0, 60, 60));
            // With no flags the rectangle is read in absolute device-independent units, not as
            // proportions of the parent.
            AbsoluteLayout.SetLayoutFlags(productFrame, AbsoluteLayoutFlags.None);

            var avatarImage = new Image
            {
                HeightRequest = 60,
                WidthRequest = 60,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFill
            };
            // The avatar uses a plain Image, so unlike the product picture it gets no
            // FFImageLoading caching.
            avatarImage.SetBinding(Image.SourceProperty, "to_user_avatar_url");

            // Same circular crop as the product frame: radius 30 on a 60-point square with
            // clipping on.
            var avatarFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                HeightRequest = 60,
                WidthRequest = 60,
                CornerRadius = 30,
                Content = avatarImage
            };
            AbsoluteLayout.SetLayoutBounds(avatarFrame, new Rectangle(0, 0, 60, 60));
            AbsoluteLayout.SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.None);

            // The 90-point width equals the avatar's 60 plus the 30-point offset of the product
            // picture. Vertical margins 16 + 60 + 12 give 88, which matches the summary row
            // height.
            var pictures = new AbsoluteLayout
            {
                WidthRequest = 90,
                HeightRequest = 60,
                Margin = new Thickness(14, 16, 10, 12)
            };
            pictures.Children.Add(productFrame);
            // Added after the product frame, so the avatar is drawn on top where the two circles
            // overlap.
            pictures.Children.Add(avatarFrame);

            // Buyer and product names
            var nickNameLabel = new Label
            {
                TextColor = DarkTextColor,
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center
            };
            nickNameLabel.SetBinding(Label.TextProperty, "to_user_nick_name");

            // Fixed dash between the bound nickname and product name; the three labels sit with
            // zero spacing so they read as one line.
            var separatorLabel = new Label
            {
                Text = "-",
                TextColor = DarkTextColor,
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center
            };

            var productNameLabel = new Label
            {
                TextColor = DarkTextColor,
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center
            };
            productNameLabel.SetBinding(Label.TextProperty, "product_name");

            var namesRow = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };
            namesRow.Children.Add(nickNameLabel);
            namesRow.Children.Add(separatorLabel);
            namesRow.Children.Add(productNameLabel);

            // Fixed text, not bound, so every row shows the same quantity.
            var quantityLabel = new Label
            {
                Text = "1局*10",
                Margin = new Thickness(0, 12, 0, 0),
                TextColor = GrayTextColor,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };

            // Fixed width keeps the columns aligned from row to row. The 24-point top margin
            // matches the pay time, price and status columns.
            var nameColumn = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 200,
                Margin = new Thickness(0, 24, 0, 0)
            };
            nameColumn.Children.Add(namesRow);
            nameColumn.Children.Add(quantityLabel);

            // Payment time
            var payTimeLabel = new Label
            {
                TextColor = DarkTextColor,
                FontSize = 14,
                WidthRequest = 130,
                Margin = new Thickness(0, 24, 0, 0)
            };
            // Shows whatever text the item's pay_time converts to; the 130-point width makes it
            // another fixed column.
            payTimeLabel.SetBinding(Label.TextProperty, "pay_time");

            // Prices
            var priceLabel = new Label
            {
                Text = "25币",
                TextColor = DarkTextColor,
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center
            };

            // Fixed strikethrough price under the fixed current price; neither is bound to the
            // item.
            var originalPriceLabel = new Label
            {
                Text = "30币",
                TextDecorations = TextDecorations.Strikethrough,
                Margin = new Thickness(0, 12, 0, 0),
                TextColor = GrayTextColor,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };

            var priceColumn = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 80,
                Margin = new Thickness(0, 24, 0, 0)
            };
            priceColumn.Children.Add(priceLabel);
            priceColumn.Children.Add(originalPriceLabel);

            // Status
            var statusLabel = new Label
            {
                Margin = new Thickness(0, 24, 0, 0),
                TextColor = GrayTextColor,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            // Bound to the item's status. EndAndExpand pushes the text to the right edge of its
            // 90-point column.
            statusLabel.SetBinding(Label.TextProperty, "status");

            var statusColumn = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 90
            };
            statusColumn.Children.Add(statusLabel);

            // Column widths add up to the card: pictures 14 + 90 + 10 = 114, then names 200, pay
            // time 130, price 80 and status 90, for 614 of 616. The row's 88-point height plus the
            // 1-point divider and the 40-point footer gives 129, inside the card's 130.
            var summaryRow = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 88
            };
            summaryRow.Children.Add(pictures);
            summaryRow.Children.Add(nameColumn);
            summaryRow.Children.Add(payTimeLabel);
            summaryRow.Children.Add(priceColumn);
            summaryRow.Children.Add(statusColumn);

            // 616 points wide, matching the card, so the line spans the full row under the
            // summary.
            var divider = new BoxView
            {
                HeightRequest = 1,
                WidthRequest = 616,
                BackgroundColor = LineColor
            };

            // Footer with order number and actions
            var timeLabel = new Label
            {
                Text = "2020-10-10 10:10:10",
                Margin = new Thickness(10, 0, 10, 0),
                TextColor = GrayTextColor,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };

            var orderNumberCaption = new Label
            {
                Text = "订单号:",
                Margin = new Thickness(0, 0, 6, 0),
                TextColor = GrayTextColor,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };

            var orderNumberLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 0),
                TextColor = GrayTextColor,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // Bound to the item's order_id_show, shown right after the fixed caption.
            orderNumberLabel.SetBinding(Label.TextProperty, "order_id_show");

            // A Frame styled as a button: a radius of 12 on a 24-point height gives a pill shape,
            // drawn with a gray border and gray label.
            var reviewButton = new Frame
            {
                HasShadow = false,
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(0),
                HeightRequest = 24,
                WidthRequest = 80,
                CornerRadius = 12,
                BorderColor = ButtonBorderColor,
                Margin = new Thickness(0, 0, 12, 0),
                Content = new Label
                {
                    Text = "评价",
                    TextColor = ButtonBorderColor,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                }
            };
            // Frame has no click event, so a tap recognizer supplies one. The handler's sender is
            // this Frame, whose BindingContext is inherited from the cell's order item.
            var reviewTap = new TapGestureRecognizer();
            reviewTap.Tapped += TapGestureRecognizer_Tapped;
            reviewButton.GestureRecognizers.Add(reviewTap);

            // Same pill style as the review button, but no gesture recognizer is attached here.
            var finishButton = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 24,
                WidthRequest = 80,
                CornerRadius = 12,
                BorderColor = ButtonBorderColor,
                Margin = new Thickness(0, 0, 12, 0),
                Content = new Label
                {
                    Text = "立即完成",
                    TextColor = ButtonBorderColor,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                }
            };

            // Uses the accent color for border and text, unlike the gray buttons; no tap
            // recognizer is attached.
            var enterChannelButton = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 24,
                WidthRequest = 80,
                CornerRadius = 12,
                BorderColor = AccentColor,
                Margin = new Thickness(0, 0, 12, 0),
                Content = new Label
                {
                    Text = "进入频道",
                    TextColor = AccentColor,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                }
            };

            // Starts hidden, and an invisible child takes no space in the StackLayout, so the row
            // ends at the channel button.
            var deleteImage = new Image
            {
                Source = ImageSource.FromFile("Assets/order_del.png"),
                IsVisible = false,
                HeightRequest = 24,
                WidthRequest = 24,
                Margin = new Thickness(0, 0, 12, 0),
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center
            };

            // EndAndExpand takes the footer's leftover width and packs the buttons at its right
            // end, after the time and order number.
            var actionsRow = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = Color.Transparent,
                HeightRequest = 40
            };
            actionsRow.Children.Add(reviewButton);
            actionsRow.Children.Add(finishButton);
            actionsRow.Children.Add(enterChannelButton);
            actionsRow.Children.Add(deleteImage);

            var footerRow = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White
            };
            footerRow.Children.Add(timeLabel);
            footerRow.Children.Add(orderNumberCaption);
            footerRow.Children.Add(orderNumberLabel);
            footerRow.Children.Add(actionsRow);

            // Summary, divider and footer stack with no gaps; height and width match the enclosing
            // frame's 130 by 616.
            var orderStack = new StackLayout
            {
                Spacing = 0,
                HeightRequest = 130,
                WidthRequest = 616
            };
            orderStack.Children.Add(summaryRow);
            orderStack.Children.Add(divider);
            orderStack.Children.Add(footerRow);

            // The 16-point top margin separates consecutive cards. Clipping with a 4-point radius
            // rounds the corners of the white content.
            var orderFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 16, 0, 0),
                CornerRadius = 4,
                BorderColor = LineColor,
                BackgroundColor = Color.White,
                HeightRequest = 130,
                WidthRequest = 616,
                Content = orderStack
            };

            // Comment box
            var commentEntry = new Entry
            {
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                HeightRequest = 90,
                WidthRequest = 568,
                Placeholder = "请输入文字",
                FontSize = 14,
                TextColor = GrayTextColor,
                PlaceholderColor = GrayTextColor,
                MaxLength = 30
            };
            // Absolute bounds put the entry at the top-left of the 568 by 90 input area, filling
            // it. MaxLength 30 matches the "30" shown in the counter.
            AbsoluteLayout.SetLayoutFlags(commentEntry, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(commentEntry, new Rectangle(0, 0, 568, 90));

            var counterRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                HeightRequest = 20
            };
            AbsoluteLayout.SetLayoutFlags(counterRow, AbsoluteLayoutFlags.None);
            // The counter starts at y = 58 and is 20 high, so its bottom edge is at 78, inside the
            // 90-point box and drawn over the entry's lower part.
            AbsoluteLayout.SetLayoutBounds(counterRow, new Rectangle(526, 58, 80, 20));
            // Fixed "0"; nothing in this method updates it as text is typed.
            counterRow.Children.Add(new Label
            {
                Text = "0",
                TextColor = GrayTextColor,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            });
            counterRow.Children.Add(new Label
            {
                Text = "/",
                TextColor = GrayTextColor,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            });
            counterRow.Children.Add(new Label
            {
                Text = "30",
                TextColor = GrayTextColor,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            });

            // Side margins of 24 + 568 + 24 add up to the 616-point panel width.
            var commentInput = new AbsoluteLayout
            {
                HeightRequest = 90,
                WidthRequest = 568,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(24, 24, 24, 0)
            };
            commentInput.Children.Add(commentEntry);
            commentInput.Children.Add(counterRow);

            // Blue accent button with white text under the input; no tap recognizer is attached in
            // this method.
            var submitButton = new Frame
            {
                HeightRequest = 30,
                WidthRequest = 80,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 14, 28, 24),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                CornerRadius = 4,
                BackgroundColor = AccentColor,
                IsClippedToBounds = true,
                HasShadow = false,
                Content = new Label
                {
                    Text = "提交",
                    FontSize = 12,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                }
            };

            var commentStack = new StackLayout
            {
                Spacing = 0
            };
            commentStack.Children.Add(commentInput);
            commentStack.Children.Add(submitButton);

            // Hidden on creation, so each row at first shows only the order card. Its 184-point
            // height holds the input (24 + 90) and the button (14 + 30 + 24), 182 in all.
            var commentsFrame = new Frame
            {
                HasShadow = false,
                IsVisible = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                CornerRadius = 4,
                HeightRequest = 184,
                WidthRequest = 616,
                BackgroundColor = Color.White,
                BorderColor = LineColor,
                Content = commentStack
            };

            // A new scope per cell keeps the name "comments" unique within that cell. Registering
            // the same name twice in one scope throws, so a shared scope would fail on the second
            // cell.
            var nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);
            nameScope.RegisterName("comments", commentsFrame);
            // The StyleId is set only when it is still unset, so the panel also carries the name
            // as its StyleId without overwriting an existing one.
            if (commentsFrame.StyleId == null)
            {
                commentsFrame.StyleId = "comments";
            }

            // The card sits above the comment panel; while the panel is hidden, only the card
            // takes space.
            var rootStack = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.Transparent
            };
            rootStack.Children.Add(orderFrame);
            rootStack.Children.Add(commentsFrame);

            // The view tree is attached only after it is fully built and the name scope is
            // registered on the cell.
            cell.View = rootStack;
            return cell;
        }
    }
}
