/*
 * Builds, in code, the list cell for one order row: a white order card over a comment card that
 * starts hidden. LoadDataTemplate puts together the controls and binds them to the row's
 * properties, such as product_icon, to_user_avatar_url, pay_time, amount, order_id and
 * status_name. Static helpers build the repeated parts, which are round image frames, small gray
 * labels, status triggers and status-gated buttons. Taps on the avatar, the three action buttons
 * and the submit label go to handlers reached through root, with to_user_id or order_id as the
 * command parameter. The comment card is registered under the name frameComment in the cell's own
 * name scope, so it can be looked up by that name.
 */
using System;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class OrderCenterAcceptPage : ContentPage
    {
        private sealed partial class aql
        {
            /// <summary>
            /// Returns the ViewCell as object, the shape a template loader expects, and each call
            /// builds a new control tree. Order card heights add up: top row 88 plus a 1-high
            /// divider plus a bottom row of 40 gives 129 inside the 130 card.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // These local colors are shared by many controls and handed to the helpers, so a
                // change here affects every label, border and button that uses them.
                Color darkText = Color.FromHex("#141418");
                Color grayText = Color.FromHex("#97979F");
                Color lineColor = Color.FromHex("#E7EAF0");
                Color cyan = Color.FromHex("#30DAFF");
                Color blue = Color.FromHex("#2C9EFF");
                Color orange = Color.FromHex("#F9A342");
                Color green = Color.FromHex("#53CE09");
                Color lightGray = Color.FromHex("#C9C9CE");

                // The ViewCell gets cellLayout as its View only at the end, after the name scope
                // for this cell is set up.
                var viewCell = new ViewCell();
                // MinimumHeightRequest 320 leaves room for both the 130 order card and the 184
                // comment card when the comment card is shown.
                var cellLayout = new StackLayout
                {
                    Spacing = 0,
                    MinimumHeightRequest = 320,
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                // The top margin of 16 spaces cards apart in the list; the width of 616 is
                // repeated on the inner layout, the divider and the comment card so they line up.
                var orderFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0, 16, 0, 0),
                    HeightRequest = 130,
                    CornerRadius = 4,
                    BorderColor = lineColor,
                    BackgroundColor = Color.White,
                    WidthRequest = 616
                };
                var orderLayout = new StackLayout { Spacing = 0, WidthRequest = 616, HeightRequest = 130 };

                // Fixed widths across this row add up to 614 of the 616 card width: image area 90
                // plus 14 and 10 margins (114), product info 200, pay time 130, price 80 and
                // status 90. Widening one column means shrinking another.
                var topRow = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal, HeightRequest = 88 };

                // The 90 by 60 area holds two 60 by 60 circles set at x 30 and x 0, so they
                // overlap by 30 points.
                var imageLayout = new AbsoluteLayout { WidthRequest = 90, HeightRequest = 60, Margin = new Thickness(14, 16, 10, 12) };

                // The product icon circle sits at x 30, covering 30 to 90, the right part of the
                // image area.
                var productIconFrame = CreateRoundFrame(30);
                var productIcon = new CachedImage
                {
                    HeightRequest = 60,
                    WidthRequest = 60,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFill
                };
                // CachedImage takes its source from the bound product_icon, while the avatar below
                // uses a plain Image bound to to_user_avatar_url.
                productIcon.SetBinding(CachedImage.SourceProperty, "product_icon");
                productIconFrame.Content = productIcon;
                imageLayout.Children.Add(productIconFrame);

                // The avatar circle sits at x 0 and is added after the product icon, so it is
                // drawn on top where the two overlap (30 to 60).
                var avatarFrame = CreateRoundFrame(0);
                var avatarTap = new TapGestureRecognizer();
                // The handler is attached directly to the Tapped event, not to a Command, so
                // CommandParameter only carries data to the handler through the recognizer.
                avatarTap.Tapped += root.Avatar_Tapped;
                // Binding to_user_id as the parameter lets the shared handler tell which row's
                // user was tapped.
                avatarTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "to_user_id");
                avatarFrame.GestureRecognizers.Add(avatarTap);
                var avatarImage = new Image
                {
                    HeightRequest = 60,
                    WidthRequest = 60,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFill
                };
                avatarImage.SetBinding(Image.SourceProperty, "to_user_avatar_url");
                avatarFrame.Content = avatarImage;
                imageLayout.Children.Add(avatarFrame);
                topRow.Children.Add(imageLayout);

                // The top margin of 24 matches the pay time, price and status columns, so their
                // first lines line up.
                var productInfo = new StackLayout { Spacing = 0, WidthRequest = 200, Margin = new Thickness(0, 24, 0, 0) };

                var nameRow = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
                var nickNameLabel = new Label { TextColor = darkText, FontSize = 14, VerticalOptions = LayoutOptions.Center };
                nickNameLabel.SetBinding(Label.TextProperty, "to_user_nick_name");
                nameRow.Children.Add(nickNameLabel);
                // The dash is a fixed label between the bound nickname and product name; an empty
                // value on either side still leaves the dash shown.
                nameRow.Children.Add(new Label { Text = "-", TextColor = darkText, FontSize = 14, VerticalOptions = LayoutOptions.Center });
                var productNameLabel = new Label { TextColor = darkText, FontSize = 14, VerticalOptions = LayoutOptions.Center };
                productNameLabel.SetBinding(Label.TextProperty, "product_name");
                nameRow.Children.Add(productNameLabel);
                productInfo.Children.Add(nameRow);

                var countRow = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
                var countLabel = CreateSmallLabel(grayText, new Thickness(0, 12, 0, 0));
                countLabel.SetBinding(Label.TextProperty, "product_count");
                countRow.Children.Add(countLabel);
                var unitLabel = CreateSmallLabel(grayText, new Thickness(0, 12, 0, 0));
                // The unit text is a fixed literal shown after the bound product_count.
                unitLabel.Text = "局";
                countRow.Children.Add(unitLabel);
                productInfo.Children.Add(countRow);
                topRow.Children.Add(productInfo);

                // pay_time is bound here and again in the bottom row, so both show the same value.
                var payTimeLabel = new Label
                {
                    TextColor = darkText,
                    FontSize = 14,
                    WidthRequest = 130,
                    Margin = new Thickness(0, 24, 0, 0)
                };
                payTimeLabel.SetBinding(Label.TextProperty, "pay_time");
                topRow.Children.Add(payTimeLabel);

                // The 80 wide price column stacks the bound amount over a struck-through label
                // that is always hidden.
                var priceLayout = new StackLayout { Spacing = 0, WidthRequest = 80, Margin = new Thickness(0, 24, 0, 0) };
                var amountLabel = new Label { TextColor = darkText, FontSize = 14, VerticalOptions = LayoutOptions.Center };
                // stringFormat puts the amount in front of the suffix, so an amount of 25 shows as
                // "25币".
                amountLabel.SetBinding(Label.TextProperty, new Binding("amount", stringFormat: "{0}币"));
                priceLayout.Children.Add(amountLabel);
                // The text and the strikethrough are set, but IsVisible is false and no trigger
                // changes it, so this label never appears.
                var originalPriceLabel = CreateSmallLabel(grayText, new Thickness(0, 12, 0, 0));
                originalPriceLabel.Text = "30币";
                originalPriceLabel.IsVisible = false;
                originalPriceLabel.TextDecorations = TextDecorations.Strikethrough;
                priceLayout.Children.Add(originalPriceLabel);
                topRow.Children.Add(priceLayout);

                var statusLayout = new StackLayout { Spacing = 0, WidthRequest = 90 };
                // The default text and cyan color apply only while status_name matches none of the
                // trigger values below; a matching trigger overrides both.
                var statusLabel = new Label
                {
                    Text = (string)Translate("PayComplete"),
                    Margin = new Thickness(0, 24, 0, 0),
                    FontSize = 14,
                    TextColor = cyan
                };
                // Each trigger compares status_name with its key and, when they are equal, shows
                // the translated key in the given color. For example, status_name "PayOngoing"
                // shows Translate("PayOngoing") in orange.
                statusLabel.Triggers.Add(CreateStatusTrigger("PayNoPay", cyan));
                statusLabel.Triggers.Add(CreateStatusTrigger("PayComplete", cyan));
                // Several statuses share a color, such as orange for ongoing and service done, and
                // blue for confirm, refunding, refunded and lock. Only the text tells them apart.
                statusLabel.Triggers.Add(CreateStatusTrigger("PayOngoing", orange));
                statusLabel.Triggers.Add(CreateStatusTrigger("PayWaitConfirm", green));
                statusLabel.Triggers.Add(CreateStatusTrigger("PayCancle", grayText));
                statusLabel.Triggers.Add(CreateStatusTrigger("PayConfirm", blue));
                statusLabel.Triggers.Add(CreateStatusTrigger("PayRefunding", blue));
                statusLabel.Triggers.Add(CreateStatusTrigger("PayRefunded", blue));
                statusLabel.Triggers.Add(CreateStatusTrigger("PayLock", blue));
                statusLabel.Triggers.Add(CreateStatusTrigger("PayServiceDone", orange));
                statusLayout.Children.Add(statusLabel);
                topRow.Children.Add(statusLayout);
                orderLayout.Children.Add(topRow);

                // A 1 high BoxView in lineColor serves as the divider between the top and bottom
                // rows.
                orderLayout.Children.Add(new BoxView { HeightRequest = 1, WidthRequest = 616, BackgroundColor = lineColor });

                // The height of 40 plus the top row's 88 and the divider's 1 fit inside the card's
                // HeightRequest of 130.
                var bottomRow = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 40,
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.White
                };
                // Horizontal margins of 10 on both sides keep the time off the card edge and away
                // from the order number caption.
                var bottomPayTimeLabel = CreateSmallLabel(grayText, new Thickness(10, 0, 10, 0));
                bottomPayTimeLabel.SetBinding(Label.TextProperty, "pay_time");
                bottomRow.Children.Add(bottomPayTimeLabel);
                var orderNumberCaption = CreateSmallLabel(grayText, new Thickness(0, 0, 6, 0));
                orderNumberCaption.Text = "订单号:";
                bottomRow.Children.Add(orderNumberCaption);
                var orderNumberLabel = CreateSmallLabel(grayText, new Thickness(0, 0, 0, 0));
                orderNumberLabel.SetBinding(Label.TextProperty, "order_id_show");
                bottomRow.Children.Add(orderNumberLabel);

                // EndAndExpand takes the leftover width in the bottom row and pushes the buttons
                // to the right edge.
                var buttonLayout = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                // The reject and accept buttons both show only when status_name is
                // "PayWaitConfirm", so they appear and disappear together.
                buttonLayout.Children.Add(CreateActionButton("拒绝接单", lightGray, root.BtnGodCancel_Clicked, "PayWaitConfirm"));
                // The complete button has two trigger values, so it shows for "PayConfirm" or
                // "PayOngoing", never at the same time as the accept and reject pair.
                buttonLayout.Children.Add(CreateActionButton("服务完成", cyan, root.BtnComplete_Clicked, "PayConfirm", "PayOngoing"));
                buttonLayout.Children.Add(CreateActionButton("立即接单", blue, root.BtnConfirm_Clicked, "PayWaitConfirm"));
                bottomRow.Children.Add(buttonLayout);
                orderLayout.Children.Add(bottomRow);

                orderFrame.Content = orderLayout;
                cellLayout.Children.Add(orderFrame);

                // The comment card starts with IsVisible false, and nothing here shows it; it
                // stays hidden until some code finds it by the name registered below.
                var commentFrame = new Frame
                {
                    HasShadow = false,
                    IsVisible = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(0),
                    CornerRadius = 4,
                    HeightRequest = 184,
                    WidthRequest = 616,
                    BackgroundColor = Color.White,
                    BorderColor = lineColor
                };
                var commentLayout = new StackLayout { Spacing = 0, HeightRequest = 184 };

                // An AbsoluteLayout lets the character counter sit on top of the entry's lower
                // right area, not below it.
                var inputLayout = new AbsoluteLayout
                {
                    HeightRequest = 90,
                    WidthRequest = 568,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(24, 24, 24, 0)
                };
                // MaxLength 30 matches the fixed "30" on the counter's right side.
                var commentEntry = new Entry
                {
                    VerticalTextAlignment = TextAlignment.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    HeightRequest = 90,
                    WidthRequest = 568,
                    Placeholder = "请输入文字",
                    FontSize = 14,
                    TextColor = grayText,
                    PlaceholderColor = grayText,
                    MaxLength = 30
                };
                AbsoluteLayout.SetLayoutFlags(commentEntry, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds(commentEntry, new Rectangle(0, 0, 568, 90));
                inputLayout.Children.Add(commentEntry);

                // Bounds (526, 58, 80, 20) put the counter 58 down in the 90 high input area, so
                // it ends at 78 and stays inside the entry's height.
                var counterLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0, HeightRequest = 20 };
                AbsoluteLayout.SetLayoutFlags(counterLayout, AbsoluteLayoutFlags.None);
                AbsoluteLayout.SetLayoutBounds(counterLayout, new Rectangle(526, 58, 80, 20));
                var typedCountLabel = CreateSmallLabel(grayText, new Thickness(0));
                typedCountLabel.Text = "0";
                counterLayout.Children.Add(typedCountLabel);
                var separatorLabel = CreateSmallLabel(grayText, new Thickness(0));
                separatorLabel.Text = "/";
                counterLayout.Children.Add(separatorLabel);
                var maxCountLabel = CreateSmallLabel(grayText, new Thickness(0));
                maxCountLabel.Text = "30";
                counterLayout.Children.Add(maxCountLabel);
                inputLayout.Children.Add(counterLayout);
                commentLayout.Children.Add(inputLayout);

                // Margins of 14 above and 24 below plus the 30 height take 68 points. With the
                // input's 90 plus its top margin of 24, the total is 182 of the 184 card height.
                var submitFrame = new Frame
                {
                    HeightRequest = 30,
                    WidthRequest = 80,
                    Padding = new Thickness(0),
                    Margin = new Thickness(0, 14, 28, 24),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    CornerRadius = 4,
                    BackgroundColor = blue,
                    IsClippedToBounds = true,
                    HasShadow = false
                };
                var submitLabel = new Label
                {
                    Text = "提交",
                    FontSize = 12,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // The tap is on the label, not on submitFrame, so only the label's own area
                // triggers the submit.
                var submitTap = new TapGestureRecognizer();
                submitTap.Tapped += root.BtnSubmit_Clicked;
                // The submit handler gets order_id as the parameter, the same key the action
                // buttons pass.
                submitTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "order_id");
                submitLabel.GestureRecognizers.Add(submitTap);
                submitFrame.Content = submitLabel;
                commentLayout.Children.Add(submitFrame);

                commentFrame.Content = commentLayout;
                cellLayout.Children.Add(commentFrame);

                // Each cell gets its own NameScope, so every row can register "frameComment"
                // without a name clash between rows.
                var nameScope = new NameScope();
                NameScope.SetNameScope(viewCell, nameScope);
                ((INameScope)nameScope).RegisterName("frameComment", commentFrame);
                // StyleId is set to the registered name only when it is empty, so a StyleId set
                // earlier is kept.
                if (commentFrame.StyleId == null)
                {
                    commentFrame.StyleId = "frameComment";
                }

                // Assigning View last hands over the finished tree, with its name scope already on
                // the cell.
                viewCell.View = cellLayout;
                return viewCell;
            }

            /// <summary>
            /// Makes one TranslateExtension per key and returns ProvideValue with a null service
            /// provider; callers cast the result to string or use it as a Setter value.
            /// </summary>
            private static object Translate(string key)
            {
                return ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
            }

            /// <summary>
            /// Makes a 60 by 60 frame with CornerRadius 30 (half the side), which clips its content
            /// to a circle. x is the only changing part of its absolute bounds.
            /// </summary>
            private static Frame CreateRoundFrame(double x)
            {
                var frame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(0),
                    HeightRequest = 60,
                    WidthRequest = 60,
                    CornerRadius = 30
                };
                // AbsoluteLayoutFlags.None makes all four bound values plain units, so x 30 means
                // 30 points from the left and not a share of the parent.
                AbsoluteLayout.SetLayoutBounds(frame, new Rectangle(x, 0, 60, 60));
                AbsoluteLayout.SetLayoutFlags(frame, AbsoluteLayoutFlags.None);
                return frame;
            }

            /// <summary>
            /// All small labels share size 12 and vertical centering, and only the color and margin
            /// change between callers.
            /// </summary>
            private static Label CreateSmallLabel(Color textColor, Thickness margin)
            {
                return new Label
                {
                    Margin = margin,
                    TextColor = textColor,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
            }

            /// <summary>
            /// The trigger's Value is the status key and the text it sets is the translated form of
            /// that same key, so one string drives both the match and what is shown.
            /// </summary>
            private static DataTrigger CreateStatusTrigger(string status, Color textColor)
            {
                var trigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("status_name", BindingMode.TwoWay),
                    Value = status
                };
                // The translation is worked out once when the trigger is built, not each time the
                // trigger fires.
                trigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = Translate(status) });
                trigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = textColor });
                return trigger;
            }

            /// <summary>
            /// The button frame starts hidden and becomes visible only while status_name equals one
            /// of visibleStatuses; with no statuses given it stays hidden.
            /// </summary>
            private static Frame CreateActionButton(string text, Color color, EventHandler tapped, params string[] visibleStatuses)
            {
                // The same color goes to the border and the label text, and the white background
                // gives an outlined pill shape: CornerRadius 12 on a height of 24.
                var frame = new Frame
                {
                    HasShadow = false,
                    IsVisible = false,
                    Padding = new Thickness(0),
                    HeightRequest = 24,
                    WidthRequest = 80,
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = 12,
                    BorderColor = color,
                    Margin = new Thickness(0, 0, 12, 0),
                    BackgroundColor = Color.White
                };

                var tap = new TapGestureRecognizer();
                tap.Tapped += tapped;
                // Every action button passes order_id as its command parameter, so handlers tell
                // rows apart by that value alone.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "order_id");
                frame.GestureRecognizers.Add(tap);

                // There is one DataTrigger per status. Any matching trigger sets IsVisible to
                // true, and when none match the frame goes back to its hidden default.
                foreach (string status in visibleStatuses)
                {
                    var trigger = new DataTrigger(typeof(Frame))
                    {
                        Binding = new Binding("status_name", BindingMode.TwoWay),
                        Value = status
                    };
                    // The setter only turns visibility on; hiding depends on the default IsVisible
                    // false set on the frame.
                    trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                    frame.Triggers.Add(trigger);
                }

                // The label is centered inside the 80 by 24 frame and is not tappable itself, so
                // taps land on the frame's recognizer.
                frame.Content = new Label
                {
                    Text = text,
                    TextColor = color,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                return frame;
            }
        }
    }
}
