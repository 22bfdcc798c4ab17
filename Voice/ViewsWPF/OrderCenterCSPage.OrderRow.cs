/*
 * Builds in code the view cell for one row of the customer-service order list. CreateOrderItemCell
 * stacks two parts. The first is a bordered order card whose labels and images are bound to the
 * row's binding context. The second is a hidden comment panel, registered by name in the cell's
 * own name scope. The two static helpers build the pill-shaped action buttons and the
 * character-counter labels, so those elements share one style. The static colours below are shared
 * by every cell and helper, so changing one recolours all rows.
 */
using FFImageLoading.Forms;
using Plugin.Settings;
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    /// <summary>
    /// 客服-订单中心（APP入口）
    /// </summary>
    public partial class OrderCenterCSPage : ContentPage
    {
        /// <summary>
        /// Shared palette. BorderLineColor draws the card and comment-panel borders and the
        /// divider. The gray tones are used for secondary text and inactive buttons. AccentColor
        /// marks the channel button and the submit button.
        /// </summary>
        private static readonly Color BorderLineColor = Color.FromHex("#E7EAF0");
        private static readonly Color DarkTextColor = Color.FromHex("#141418");
        private static readonly Color GrayTextColor = Color.FromHex("#97979F");
        private static readonly Color ButtonGrayColor = Color.FromHex("#C9C9CE");
        private static readonly Color AccentColor = Color.FromHex("#2C9EFF");

        /// <summary>
        /// 订单列表项模板
        /// </summary>
        private ViewCell CreateOrderItemCell()
        {
            // Each call returns a new cell with its own view tree. No view is shared between rows.
            var cell = new ViewCell();
            // Each cell gets a new NameScope. This keeps the "comments" name registered further
            // down unique per row. Registering the same name twice in one scope would fail.
            var nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);

            // Outer column holding the order card and, below it, the comment panel. Zero spacing
            // means the gap between rows comes only from the card's top margin of 16.
            var cellLayout = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.Transparent
            };

            // The card's 130 height matches orderBody. The body's rows add up to 88 (summary) + 1
            // (divider) + 40 (footer) = 129, so everything fits inside.
            var orderFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 16, 0, 0),
                CornerRadius = 4,
                BorderColor = BorderLineColor,
                BackgroundColor = Color.White,
                HeightRequest = 130,
                WidthRequest = 616
            };
            var orderBody = new StackLayout
            {
                Spacing = 0,
                HeightRequest = 130,
                WidthRequest = 616
            };

            // Widths across this row are 90+14+10 for the avatars with margins, then 200 info, 130
            // pay time, 80 price and 90 status. That totals 614, just inside the 616 card width.
            var summaryRow = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 88
            };

            // Two 60x60 circles overlap inside a 90-wide absolute layout. The user circle sits at
            // x=0 and the product circle at x=30, so they share 30 pixels.
            var avatars = new AbsoluteLayout
            {
                WidthRequest = 90,
                HeightRequest = 60,
                Margin = new Thickness(14, 16, 10, 12)
            };

            // A CornerRadius of half the 60 size makes the frame a circle. IsClippedToBounds crops
            // the image to that circle.
            var productFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                HeightRequest = 60,
                WidthRequest = 60,
                CornerRadius = 30
            };
            // Absolute, unscaled bounds, because the flags are None. This places the product
            // circle 30 pixels to the right of the user circle.
            AbsoluteLayout.SetLayoutBounds(productFrame, new Rectangle(30, 0, 60, 60));
            AbsoluteLayout.SetLayoutFlags(productFrame, AbsoluteLayoutFlags.None);
            // The product icon uses FFImageLoading's CachedImage, while the user avatar below uses
            // the plain Forms Image. Both fill their circle with AspectFill.
            var productIcon = new CachedImage
            {
                HeightRequest = 60,
                WidthRequest = 60,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFill
            };
            // Bound by path against the cell's BindingContext. Each row shows the product_icon
            // value of its own item.
            productIcon.SetBinding(CachedImage.SourceProperty, "product_icon");
            productFrame.Content = productIcon;
            avatars.Children.Add(productFrame);

            // The user frame is added to the absolute layout after the product frame. Later
            // children are drawn on top, so the user avatar covers the left half of the product
            // icon.
            var userFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                HeightRequest = 60,
                WidthRequest = 60,
                CornerRadius = 30
            };
            AbsoluteLayout.SetLayoutBounds(userFrame, new Rectangle(0, 0, 60, 60));
            AbsoluteLayout.SetLayoutFlags(userFrame, AbsoluteLayoutFlags.None);
            var userAvatar = new Image
            {
                HeightRequest = 60,
                WidthRequest = 60,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFill
            };
            userAvatar.SetBinding(Image.SourceProperty, "to_user_avatar_url");
            userFrame.Content = userAvatar;
            avatars.Children.Add(userFrame);
            summaryRow.Children.Add(avatars);

            // Top margin 24 lines this column up with the pay time, price and status columns,
            // which all use the same top offset.
            var infoColumn = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 200,
                Margin = new Thickness(0, 24, 0, 0)
            };
            // The title reads as nickname, a literal "-" separator, then product name, laid out
            // horizontally with no spacing.
            var titleRow = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };
            var nickLabel = new Label
            {
                TextColor = DarkTextColor,
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center
            };
            nickLabel.SetBinding(Label.TextProperty, "to_user_nick_name");
            titleRow.Children.Add(nickLabel);
            titleRow.Children.Add(new Label
            {
                Text = "-",
                TextColor = DarkTextColor,
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center
            });
            var productNameLabel = new Label
            {
                TextColor = DarkTextColor,
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center
            };
            productNameLabel.SetBinding(Label.TextProperty, "product_name");
            titleRow.Children.Add(productNameLabel);
            infoColumn.Children.Add(titleRow);
            // This second info line is fixed text, not a binding, so it shows the same value for
            // every row.
            infoColumn.Children.Add(new Label
            {
                Text = "1局*10",
                Margin = new Thickness(0, 12, 0, 0),
                TextColor = GrayTextColor,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            });
            summaryRow.Children.Add(infoColumn);

            // Only the pay time in this row is bound to data, through the pay_time path.
            var payTimeLabel = new Label
            {
                TextColor = DarkTextColor,
                FontSize = 14,
                WidthRequest = 130,
                Margin = new Thickness(0, 24, 0, 0)
            };
            payTimeLabel.SetBinding(Label.TextProperty, "pay_time");
            summaryRow.Children.Add(payTimeLabel);

            // The current and struck-through prices are literal text. They are the same in every
            // row, unlike the bound fields around them.
            var priceColumn = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 80,
                Margin = new Thickness(0, 24, 0, 0)
            };
            priceColumn.Children.Add(new Label
            {
                Text = "25币",
                TextColor = DarkTextColor,
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center
            });
            priceColumn.Children.Add(new Label
            {
                Text = "30币",
                TextDecorations = TextDecorations.Strikethrough,
                Margin = new Thickness(0, 12, 0, 0),
                TextColor = GrayTextColor,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            });
            summaryRow.Children.Add(priceColumn);

            var statusColumn = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 90
            };
            // EndAndExpand inside the 90-wide status column pushes the bound status text to the
            // column's right edge.
            var statusLabel = new Label
            {
                Margin = new Thickness(0, 24, 0, 0),
                TextColor = GrayTextColor,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            statusLabel.SetBinding(Label.TextProperty, "status");
            statusColumn.Children.Add(statusLabel);
            summaryRow.Children.Add(statusColumn);
            orderBody.Children.Add(summaryRow);

            // One-pixel divider between the summary and the footer, drawn in the border colour.
            orderBody.Children.Add(new BoxView
            {
                HeightRequest = 1,
                WidthRequest = 616,
                BackgroundColor = BorderLineColor
            });

            // Footer of 40 height. It holds, in order, a time label with fixed text, the "订单号:"
            // caption, the bound order_id_show value and the action buttons.
            var footerRow = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White
            };
            footerRow.Children.Add(new Label
            {
                Text = "2020-10-10 10:10:10",
                Margin = new Thickness(10, 0, 10, 0),
                TextColor = GrayTextColor,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            });
            footerRow.Children.Add(new Label
            {
                Text = "订单号:",
                Margin = new Thickness(0, 0, 6, 0),
                TextColor = GrayTextColor,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            });
            var orderIdLabel = new Label
            {
                Margin = new Thickness(0),
                TextColor = GrayTextColor,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            orderIdLabel.SetBinding(Label.TextProperty, "order_id_show");
            footerRow.Children.Add(orderIdLabel);

            // EndAndExpand makes this group take the remaining footer width and pack the buttons
            // against the right edge.
            var actions = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = Color.Transparent,
                HeightRequest = 40
            };

            // Only the evaluate button gets a tap recognizer in this method. Its taps go to this
            // page's TapGestureRecognizer_Tapped handler.
            var commentButton = CreateActionButton("评价", ButtonGrayColor);
            var commentTap = new TapGestureRecognizer();
            commentTap.Tapped += TapGestureRecognizer_Tapped;
            commentButton.GestureRecognizers.Add(commentTap);
            actions.Children.Add(commentButton);
            // These two buttons are created without gesture recognizers here. The channel button
            // uses the accent colour instead of gray.
            actions.Children.Add(CreateActionButton("立即完成", ButtonGrayColor));
            actions.Children.Add(CreateActionButton("进入频道", AccentColor));
            // Delete icon loaded from a file path. It starts hidden and takes up no layout space
            // until something sets IsVisible.
            actions.Children.Add(new Image
            {
                Source = ImageSource.FromFile("Assets/order_del.png"),
                IsVisible = false,
                HeightRequest = 24,
                WidthRequest = 24,
                Margin = new Thickness(0, 0, 12, 0),
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center
            });
            footerRow.Children.Add(actions);
            orderBody.Children.Add(footerRow);

            orderFrame.Content = orderBody;
            cellLayout.Children.Add(orderFrame);

            // The comment panel starts hidden. The name "comments", set both as StyleId and
            // registered in this cell's name scope, lets code find this row's panel and show it.
            // The requested 184 height covers 24+90 for the input area plus 14+30+24 for the
            // submit button, which is 182.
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
                BorderColor = BorderLineColor,
                StyleId = "comments"
            };
            ((INameScope)nameScope).RegisterName("comments", commentsFrame);

            var commentsBody = new StackLayout { Spacing = 0 };
            // An absolute layout so the counter can be placed over the lower right of the entry
            // rather than below it.
            var inputArea = new AbsoluteLayout
            {
                HeightRequest = 90,
                WidthRequest = 568,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(24, 24, 24, 0)
            };
            // MaxLength 30 limits input to 30 characters, the same number shown as the counter's
            // limit.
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
            AbsoluteLayout.SetLayoutFlags(commentEntry, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(commentEntry, new Rectangle(0, 0, 568, 90));
            inputArea.Children.Add(commentEntry);

            var counter = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                HeightRequest = 20
            };
            AbsoluteLayout.SetLayoutFlags(counter, AbsoluteLayoutFlags.None);
            // Fixed bounds put the counter 58 pixels down, near the bottom of the 90-high entry.
            AbsoluteLayout.SetLayoutBounds(counter, new Rectangle(526, 58, 80, 20));
            // The counter is three static labels: "0", "/" and "30". Nothing in this method
            // changes the first one as text is typed.
            counter.Children.Add(CreateCounterLabel("0"));
            counter.Children.Add(CreateCounterLabel("/"));
            counter.Children.Add(CreateCounterLabel("30"));
            inputArea.Children.Add(counter);
            commentsBody.Children.Add(inputArea);

            // The submit button is a frame styled as a filled accent-coloured button, pinned to
            // the bottom right by EndAndExpand and its margins.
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
                HasShadow = false
            };
            submitButton.Content = new Label
            {
                Text = "提交",
                FontSize = 12,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            commentsBody.Children.Add(submitButton);

            commentsFrame.Content = commentsBody;
            cellLayout.Children.Add(commentsFrame);

            // The cell's view is set only after the whole tree, including the hidden panel, is
            // built.
            cell.View = cellLayout;
            return cell;
        }

        /// <summary>
        /// Builds a pill-shaped outline button. Height 24 with CornerRadius 12 rounds the ends
        /// fully. The given colour is used for both the border and the text. The right margin of 12
        /// spaces consecutive buttons apart.
        /// </summary>
        private static Frame CreateActionButton(string text, Color color)
        {
            return new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 24,
                WidthRequest = 80,
                CornerRadius = 12,
                BorderColor = color,
                Margin = new Thickness(0, 0, 12, 0),
                Content = new Label
                {
                    Text = text,
                    TextColor = color,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                }
            };
        }

        /// <summary>
        /// Shared style for the counter pieces, so all three labels keep the same gray 12-point
        /// text and vertical centring.
        /// </summary>
        private static Label CreateCounterLabel(string text)
        {
            return new Label
            {
                Text = text,
                TextColor = GrayTextColor,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
        }
    }
}
