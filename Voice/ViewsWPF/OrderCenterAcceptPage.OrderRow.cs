/*
 * Builds in code the list cell for one accepted order and returns it as a ViewCell. The top row
 * shows the overlapping avatar and product icon, names, round count, pay time, price and status. A
 * footer shows the order number and action buttons, and a hidden comment box sits below. Every
 * binding is a property path on the cell's BindingContext, so the same tree fits any order item.
 * Data triggers on status_name change the status label's text and color and decide which action
 * buttons appear. Taps go to the page's handlers, with to_user_id or order_id as the gesture's
 * CommandParameter.
 */
using System;
using FFImageLoading.Forms;
using Voice.Controls;
using Voice.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class OrderCenterAcceptPage : ContentPage
    {
        /// <summary>
        /// Shared palette for the label and frame factories below, so text and border colors stay
        /// the same across every part of the cell.
        /// </summary>
        private static readonly Color DarkTextColor = Color.FromHex("#141418");
        private static readonly Color GrayTextColor = Color.FromHex("#97979F");
        private static readonly Color BorderGrayColor = Color.FromHex("#E7EAF0");
        private static readonly Color AccentBlueColor = Color.FromHex("#2C9EFF");

        /// <summary>
        /// Each call builds a new tree of views and caches nothing, so every cell gets its own
        /// controls, triggers and gesture recognizers, bound to that cell's item.
        /// </summary>
        private object CreateOrderItemCell()
        {
            // Avatars: product icon and the customer's avatar
            var productIcon = new CachedImage
            {
                HeightRequest = 60,
                WidthRequest = 60,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFill
            };
            // Path is resolved against the row's item, so the icon changes whenever the cell is
            // reused for another order.
            productIcon.SetBinding(CachedImage.SourceProperty, "product_icon");

            // Wrapping the 60x60 image in a frame with corner radius 30 and clipping turns it into
            // a circle.
            var productIconFrame = CreateRoundFrame(productIcon);
            // The product icon starts at x=30 while the avatar starts at x=0, so the two 60-wide
            // circles overlap by 30 and fill the layout's 90-unit width.
            AbsoluteLayout.SetLayoutBounds(productIconFrame, new Rectangle(30, 0, 60, 60));
            // With no flags the bounds are plain units, not proportions of the parent's size.
            AbsoluteLayout.SetLayoutFlags(productIconFrame, AbsoluteLayoutFlags.None);

            var avatarImage = new Image
            {
                HeightRequest = 60,
                WidthRequest = 60,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFill
            };
            avatarImage.SetBinding(Image.SourceProperty, "to_user_avatar_url");

            var avatarFrame = CreateRoundFrame(avatarImage);
            AbsoluteLayout.SetLayoutBounds(avatarFrame, new Rectangle(0, 0, 60, 60));
            AbsoluteLayout.SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.None);
            // Avatar_Tapped receives the bound to_user_id through the tapped event's Parameter,
            // not through a command.
            var avatarTap = new TapGestureRecognizer();
            avatarTap.Tapped += Avatar_Tapped;
            avatarTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "to_user_id");
            avatarFrame.GestureRecognizers.Add(avatarTap);

            // 14 + 90 + 10 = 114 units of row width go to this block, including its left and right
            // margins.
            var avatarLayout = new AbsoluteLayout
            {
                WidthRequest = 90,
                HeightRequest = 60,
                Margin = new Thickness(14, 16, 10, 12)
            };
            // The avatar frame is added after the icon, so it is drawn on top where they overlap.
            avatarLayout.Children.Add(productIconFrame);
            avatarLayout.Children.Add(avatarFrame);

            // Customer and product
            var nickNameLabel = CreateDarkLabel();
            nickNameLabel.SetBinding(Label.TextProperty, "to_user_nick_name");
            nickNameLabel.VerticalOptions = LayoutOptions.Center;

            // A literal separator between the customer nickname and the product name, both of
            // which are bound.
            var dashLabel = CreateDarkLabel();
            dashLabel.Text = "-";
            dashLabel.VerticalOptions = LayoutOptions.Center;

            var productNameLabel = CreateDarkLabel();
            productNameLabel.SetBinding(Label.TextProperty, "product_name");
            productNameLabel.VerticalOptions = LayoutOptions.Center;

            var nameRow = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
            nameRow.Children.Add(nickNameLabel);
            nameRow.Children.Add(dashLabel);
            nameRow.Children.Add(productNameLabel);

            var productCountLabel = CreateGrayLabel(new Thickness(0, 12, 0, 0));
            productCountLabel.SetBinding(Label.TextProperty, "product_count");

            var roundsLabel = CreateGrayLabel(new Thickness(0, 12, 0, 0));
            // Fixed suffix shown after the bound count; it uses the same 12-unit top margin so the
            // two labels line up.
            roundsLabel.Text = "局";

            var countRow = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
            countRow.Children.Add(productCountLabel);
            countRow.Children.Add(roundsLabel);

            var infoLayout = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 200,
                Margin = new Thickness(0, 24, 0, 0)
            };
            infoLayout.Children.Add(nameRow);
            infoLayout.Children.Add(countRow);

            // Payment time
            var payTimeLabel = CreateDarkLabel();
            payTimeLabel.SetBinding(Label.TextProperty, "pay_time");
            payTimeLabel.WidthRequest = 130;
            payTimeLabel.Margin = new Thickness(0, 24, 0, 0);

            // Price
            var amountLabel = CreateDarkLabel();
            // StringFormat appends the currency suffix to the bound amount, so an amount of 25
            // shows as "25币".
            amountLabel.SetBinding(Label.TextProperty, new Binding("amount", stringFormat: "{0}币"));
            amountLabel.VerticalOptions = LayoutOptions.Center;

            // Has fixed text, starts hidden and carries no binding, so its look is set only here.
            var originalAmountLabel = CreateGrayLabel(new Thickness(0, 12, 0, 0));
            originalAmountLabel.Text = "30币";
            originalAmountLabel.IsVisible = false;
            originalAmountLabel.TextDecorations = TextDecorations.Strikethrough;

            var amountLayout = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 80,
                Margin = new Thickness(0, 24, 0, 0)
            };
            amountLayout.Children.Add(amountLabel);
            amountLayout.Children.Add(originalAmountLabel);

            // Order status
            var statusLabel = new Label
            {
                Text = Translate("PayComplete"),
                Margin = new Thickness(0, 24, 0, 0),
                FontSize = 14,
                TextColor = Color.FromHex("#30DAFF")
            };
            // Each trigger compares status_name with its key. On a match it sets the translated
            // key as text and the given color. For example, "PayOngoing" gives the translated text
            // in #f9a342. A status with no trigger keeps the defaults above.
            statusLabel.Triggers.Add(CreateStatusTextTrigger("PayNoPay", "#30daff"));
            statusLabel.Triggers.Add(CreateStatusTextTrigger("PayComplete", "#30daff"));
            statusLabel.Triggers.Add(CreateStatusTextTrigger("PayOngoing", "#f9a342"));
            statusLabel.Triggers.Add(CreateStatusTextTrigger("PayWaitConfirm", "#53ce09"));
            statusLabel.Triggers.Add(CreateStatusTextTrigger("PayCancle", "#97979f"));
            statusLabel.Triggers.Add(CreateStatusTextTrigger("PayConfirm", "#2C9EFF"));
            statusLabel.Triggers.Add(CreateStatusTextTrigger("PayRefunding", "#2C9EFF"));
            statusLabel.Triggers.Add(CreateStatusTextTrigger("PayRefunded", "#2C9EFF"));
            statusLabel.Triggers.Add(CreateStatusTextTrigger("PayLock", "#2C9EFF"));
            statusLabel.Triggers.Add(CreateStatusTextTrigger("PayServiceDone", "#f9a342"));

            var statusLayout = new StackLayout { Spacing = 0, WidthRequest = 90 };
            statusLayout.Children.Add(statusLabel);

            // The children's widths add up to 114 + 200 + 130 + 80 + 90 = 614, inside the frame's
            // 616.
            var orderRow = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 88
            };
            orderRow.Children.Add(avatarLayout);
            orderRow.Children.Add(infoLayout);
            orderRow.Children.Add(payTimeLabel);
            orderRow.Children.Add(amountLayout);
            orderRow.Children.Add(statusLayout);

            // A one-unit line across the full 616 width between the top row and the footer.
            var separator = new BoxView
            {
                HeightRequest = 1,
                WidthRequest = 616,
                BackgroundColor = BorderGrayColor
            };

            // Footer: time, order number and actions
            var footerTimeLabel = CreateGrayLabel(new Thickness(10, 0, 10, 0));
            footerTimeLabel.SetBinding(Label.TextProperty, "pay_time");

            var orderNumberTitleLabel = CreateGrayLabel(new Thickness(0, 0, 6, 0));
            orderNumberTitleLabel.Text = "订单号:";

            var orderNumberLabel = CreateGrayLabel(new Thickness(0));
            orderNumberLabel.SetBinding(Label.TextProperty, "order_id_show");

            // The action frames start hidden and only their triggers show them. PayWaitConfirm
            // shows refuse and confirm, while PayConfirm or PayOngoing shows complete. Any other
            // status shows none.
            var refuseFrame = CreateActionFrame("拒绝接单", BtnGodCancel_Clicked,
                CreateStatusVisibleTrigger("PayWaitConfirm"));
            var completeFrame = CreateActionFrame("服务完成", BtnComplete_Clicked,
                CreateStatusVisibleTrigger("PayConfirm"),
                CreateStatusVisibleTrigger("PayOngoing"));
            var confirmFrame = CreateActionFrame("立即接单", BtnConfirm_Clicked,
                CreateStatusVisibleTrigger("PayWaitConfirm"));

            // EndAndExpand takes the leftover footer width and pushes the buttons to the right
            // edge.
            var actionLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            actionLayout.Children.Add(refuseFrame);
            actionLayout.Children.Add(completeFrame);
            actionLayout.Children.Add(confirmFrame);

            var footerRow = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White
            };
            footerRow.Children.Add(footerTimeLabel);
            footerRow.Children.Add(orderNumberTitleLabel);
            footerRow.Children.Add(orderNumberLabel);
            footerRow.Children.Add(actionLayout);

            // 88 for the row, 1 for the separator and 40 for the footer fill 129 of the 130-unit
            // height.
            var orderContent = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 616,
                HeightRequest = 130
            };
            orderContent.Children.Add(orderRow);
            orderContent.Children.Add(separator);
            orderContent.Children.Add(footerRow);

            // IsClippedToBounds keeps the content inside the rounded 4-unit corners.
            var orderFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = 0,
                Margin = new Thickness(0, 16, 0, 0),
                HeightRequest = 130,
                CornerRadius = 4,
                BorderColor = BorderGrayColor,
                BackgroundColor = Color.White,
                WidthRequest = 616,
                Content = orderContent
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
            AbsoluteLayout.SetLayoutFlags(commentEntry, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(commentEntry, new Rectangle(0, 0, 568, 90));

            var lengthLabel = CreateGrayLabel(new Thickness(0));
            // Starts at "0"; nothing in this method updates it as text is typed.
            lengthLabel.Text = "0";
            var lengthSeparatorLabel = CreateGrayLabel(new Thickness(0));
            lengthSeparatorLabel.Text = "/";
            var maxLengthLabel = CreateGrayLabel(new Thickness(0));
            maxLengthLabel.Text = "30";

            var lengthLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                HeightRequest = 20
            };
            AbsoluteLayout.SetLayoutFlags(lengthLayout, AbsoluteLayoutFlags.None);
            // Positioned over the entry's lower part (58 + 20 = 78 of its 90 height). It is added
            // after the entry, so it is drawn above it.
            AbsoluteLayout.SetLayoutBounds(lengthLayout, new Rectangle(526, 58, 80, 20));
            lengthLayout.Children.Add(lengthLabel);
            lengthLayout.Children.Add(lengthSeparatorLabel);
            lengthLayout.Children.Add(maxLengthLabel);

            var commentInputLayout = new AbsoluteLayout
            {
                HeightRequest = 90,
                WidthRequest = 568,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(24, 24, 24, 0)
            };
            commentInputLayout.Children.Add(commentEntry);
            commentInputLayout.Children.Add(lengthLayout);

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
            // BtnSubmit_Clicked gets the row's order_id as the tapped event's Parameter.
            var submitTap = new TapGestureRecognizer();
            submitTap.Tapped += BtnSubmit_Clicked;
            submitTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "order_id");
            submitLabel.GestureRecognizers.Add(submitTap);

            // EndAndExpand on both axes pushes the submit button to the lower right of the comment
            // content.
            var submitFrame = new Frame
            {
                HeightRequest = 30,
                WidthRequest = 80,
                Padding = 0,
                Margin = new Thickness(0, 14, 28, 24),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                CornerRadius = 4,
                BackgroundColor = AccentBlueColor,
                IsClippedToBounds = true,
                HasShadow = false,
                Content = submitLabel
            };

            var commentContent = new StackLayout { Spacing = 0, HeightRequest = 184 };
            commentContent.Children.Add(commentInputLayout);
            commentContent.Children.Add(submitFrame);

            // Starts hidden. The StyleId and the name registered below use the same "frameComment"
            // string, which gives two ways to find this frame.
            var frameComment = new Frame
            {
                StyleId = "frameComment",
                HasShadow = false,
                IsVisible = false,
                IsClippedToBounds = true,
                Padding = 0,
                CornerRadius = 4,
                HeightRequest = 184,
                WidthRequest = 616,
                BackgroundColor = Color.White,
                BorderColor = BorderGrayColor,
                Content = commentContent
            };

            // The minimum height leaves room for the 130-unit order frame, its 16 top margin and
            // the 184-unit comment frame.
            var rootLayout = new StackLayout
            {
                Spacing = 0,
                MinimumHeightRequest = 320,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            rootLayout.Children.Add(orderFrame);
            rootLayout.Children.Add(frameComment);

            var cell = new ViewCell { View = rootLayout };
            // Each cell gets its own name scope. RegisterName rejects a name already present in a
            // scope, so sharing one scope across cells would fail on the second "frameComment".
            var nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);
            ((INameScope)nameScope).RegisterName("frameComment", frameComment);
            return cell;
        }

        /// <summary>
        /// Corner radius is half of the 60-unit size, so clipping makes the content a circle; the
        /// size is fixed, whatever the content.
        /// </summary>
        private static Frame CreateRoundFrame(View content)
        {
            return new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = 0,
                HeightRequest = 60,
                WidthRequest = 60,
                CornerRadius = 30,
                Content = content
            };
        }

        /// <summary>
        /// 14-unit dark text used for primary values such as names, pay time and price.
        /// </summary>
        private static Label CreateDarkLabel()
        {
            return new Label
            {
                TextColor = DarkTextColor,
                FontSize = 14
            };
        }

        /// <summary>
        /// 12-unit gray text, centered vertically; the margin is the only thing callers choose.
        /// </summary>
        private static Label CreateGrayLabel(Thickness margin)
        {
            return new Label
            {
                Margin = margin,
                TextColor = GrayTextColor,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
        }

        /// <summary>
        /// Builds a pill-shaped button (24 high, radius 12) that stays hidden unless one of the
        /// given triggers sets IsVisible.
        /// </summary>
        private Frame CreateActionFrame(string text, EventHandler tapped, params DataTrigger[] triggers)
        {
            var label = new Label
            {
                Text = text,
                TextColor = AccentBlueColor,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };

            var frame = new Frame
            {
                HasShadow = false,
                IsVisible = false,
                Padding = 0,
                HeightRequest = 24,
                WidthRequest = 80,
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 12,
                BorderColor = AccentBlueColor,
                Margin = new Thickness(0, 0, 12, 0),
                BackgroundColor = Color.White,
                Content = label
            };

            var tap = new TapGestureRecognizer();
            // The caller's handler is attached directly and receives order_id through the tapped
            // event's Parameter.
            tap.Tapped += tapped;
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "order_id");
            frame.GestureRecognizers.Add(tap);

            // With no triggers passed, the frame would never become visible.
            foreach (var trigger in triggers)
            {
                frame.Triggers.Add(trigger);
            }
            return frame;
        }

        private static DataTrigger CreateStatusTextTrigger(string status, string color)
        {
            // Each call makes a new trigger, because a trigger instance is attached to one
            // element's Triggers collection.
            var trigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("status_name", BindingMode.TwoWay),
                Value = status
            };
            // The translation is looked up once, when the trigger is built, and the resulting
            // string is stored in the setter.
            trigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = Translate(status) });
            trigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.FromHex(color) });
            return trigger;
        }

        private static DataTrigger CreateStatusVisibleTrigger(string status)
        {
            // Shows a Frame when status_name equals the key. Several such triggers on one frame
            // act as an OR, because any match sets IsVisible to true.
            var trigger = new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("status_name", BindingMode.TwoWay),
                Value = status
            };
            // When status_name moves away from the key, the trigger undoes its setter and the
            // frame's IsVisible = false applies again.
            trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            return trigger;
        }

        private static string Translate(string key)
        {
            // Uses the XAML translate extension from code by creating a new instance, setting its
            // key and calling ProvideValue with no service provider. The result is cast straight
            // to string.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }
    }
}
