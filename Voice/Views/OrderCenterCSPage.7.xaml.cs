/*
 * Builds, in code, the template cell for one order in the order list: a bordered card whose labels
 * and images bind to fields of the order object that becomes the cell's binding context.
 * CreateOrderItemCell lays out an upper row of avatars, names, round count, pay time, price and
 * status, then a divider and a lower row with the order number and action buttons. The static
 * helpers supply the repeated pieces: circular image frames, small grey labels, pill-shaped
 * buttons, tap recognizers that carry the order id, and triggers that show a button only when a
 * bound field holds a given value.
 */
using FFImageLoading.Forms;
using System;
using System.Net.Http;
using Newtonsoft.Json;
using Voice.Agoras;
using Voice.Controls;
using Ext;
using Voice.Helpers;
using Voice.Models;
using Voice.Utils;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugins.Toast;
using Rg.Plugins.Popup.Extensions;
using Voice.Resources;
using Voice.ChromeTabs;
using Rg.Plugins.Popup.Pages;
using FFImageLoading.Transformations;
using Devices.Agoras;
using ImageButton = Voice.Controls.ImageButton;
using Newtonsoft.Json.Linq;

using Xamarin.Forms;

namespace Voice.Views
{
    public partial class OrderCenterCSPage
    {
        /// <summary>
        /// Produces a fresh ViewCell on each call, so every cell owns its own views and bindings.
        /// All data comes from binding paths resolved against the cell's binding context. A path
        /// missing from that object leaves the target at its default value.
        /// </summary>
        private ViewCell CreateOrderItemCell()
        {
            var darkText = Color.FromHex("#141418");
            var greyText = Color.FromHex("#97979F");
            var lineColor = Color.FromHex("#E7EAF0");
            var mutedColor = Color.FromHex("#C9C9CE");
            var blueColor = Color.FromHex("#2C9EFF");
            var redColor = Color.FromHex("#E2442B");

            // The outer stack wraps the card so the card's vertical margin of 8 spaces the cells
            // apart.
            var root = new StackLayout { Spacing = 0 };

            // The card is fixed at 616 wide. The upper row's children add up to 114 (90 wide
            // avatars plus margins of 14 and 10), 200, 130, 80 and 90, which is 614, so they fit
            // inside it.
            var card = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 8),
                CornerRadius = 4,
                BorderColor = lineColor,
                BackgroundColor = Color.White,
                WidthRequest = 616
            };

            var body = new StackLayout { Spacing = 0, WidthRequest = 616 };

            // upper row: pictures, names, time, price and status
            var topRow = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 80
            };

            // Absolute layout lets the two 60×60 circles overlap: the product picture sits at x =
            // 30 and the user avatar at x = 0, so they share 30 pixels within the 90-wide box.
            var avatars = new AbsoluteLayout
            {
                WidthRequest = 90,
                HeightRequest = 60,
                Margin = new Thickness(14, 16, 10, 12)
            };

            var productIcon = new CachedImage { HeightRequest = 60, WidthRequest = 60, Aspect = Aspect.AspectFit };
            productIcon.SetBinding(CachedImage.SourceProperty, "product_icon");
            var productFrame = CreateRoundFrame(productIcon);
            AbsoluteLayout.SetLayoutBounds(productFrame, new Rectangle(30, 0, 60, 60));
            AbsoluteLayout.SetLayoutFlags(productFrame, AbsoluteLayoutFlags.None);
            avatars.Children.Add(productFrame);

            var userAvatar = new CachedImage { HeightRequest = 60, WidthRequest = 60, Aspect = Aspect.AspectFit };
            userAvatar.SetBinding(CachedImage.SourceProperty, "to_user_avatar_url");
            var userFrame = CreateRoundFrame(userAvatar);
            // The user frame is added after the product frame, so it is drawn on top where the two
            // circles overlap.
            AbsoluteLayout.SetLayoutBounds(userFrame, new Rectangle(0, 0, 60, 60));
            AbsoluteLayout.SetLayoutFlags(userFrame, AbsoluteLayoutFlags.None);
            avatars.Children.Add(userFrame);

            topRow.Children.Add(avatars);

            // The 24 top margin here, and on the pay time, price and status columns, aligns the
            // first text line of each column.
            var nameColumn = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 200,
                Margin = new Thickness(0, 24, 0, 0)
            };

            var nameRow = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };

            var nickLabel = new Label { TextColor = darkText, FontSize = 14, VerticalOptions = LayoutOptions.Center };
            nickLabel.SetBinding(Label.TextProperty, "to_user_nick_name");
            nameRow.Children.Add(nickLabel);

            // The fixed "-" separates the nickname from the product name on a single line.
            nameRow.Children.Add(new Label { Text = "-", TextColor = darkText, FontSize = 14, VerticalOptions = LayoutOptions.Center });

            var productLabel = new Label { TextColor = darkText, FontSize = 14, VerticalOptions = LayoutOptions.Center };
            productLabel.SetBinding(Label.TextProperty, "product_name");
            nameRow.Children.Add(productLabel);

            nameColumn.Children.Add(nameRow);

            var countRow = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };

            var countLabel = new Label
            {
                Margin = new Thickness(0, 12, 0, 0),
                TextColor = greyText,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // The bound count and the constant "局" label beside it read as one text, kept in a
            // horizontal stack with the same margin and font.
            countLabel.SetBinding(Label.TextProperty, "product_count");
            countRow.Children.Add(countLabel);

            countRow.Children.Add(new Label
            {
                Text = "局",
                Margin = new Thickness(0, 12, 0, 0),
                TextColor = greyText,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            });

            nameColumn.Children.Add(countRow);
            topRow.Children.Add(nameColumn);

            // The fixed 130 width keeps the price and status columns at the same x in every cell,
            // whatever the length of the time text.
            var payTimeLabel = new Label
            {
                TextColor = darkText,
                FontSize = 14,
                WidthRequest = 130,
                Margin = new Thickness(0, 24, 0, 0)
            };
            payTimeLabel.SetBinding(Label.TextProperty, "pay_time");
            topRow.Children.Add(payTimeLabel);

            var priceColumn = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 80,
                Margin = new Thickness(0, 24, 0, 0)
            };

            var amountLabel = new Label { TextColor = darkText, FontSize = 14, VerticalOptions = LayoutOptions.Center };
            amountLabel.SetBinding(Label.TextProperty, "amount");
            priceColumn.Children.Add(amountLabel);

            // This second line under the amount is constant text with a strikethrough. It is the
            // same in every cell and does not follow the bound data.
            priceColumn.Children.Add(new Label
            {
                Text = "30币",
                TextDecorations = TextDecorations.Strikethrough,
                Margin = new Thickness(0, 12, 0, 0),
                TextColor = greyText,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            });

            topRow.Children.Add(priceColumn);

            // The status label uses EndAndExpand so its text sits at the right edge of this
            // 90-wide column.
            var statusColumn = new StackLayout { Spacing = 0, WidthRequest = 90 };

            var statusLabel = new Label
            {
                Margin = new Thickness(0, 24, 0, 0),
                TextColor = greyText,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            statusLabel.SetBinding(Label.TextProperty, "status_name");
            statusColumn.Children.Add(statusLabel);

            topRow.Children.Add(statusColumn);
            body.Children.Add(topRow);

            // The one-pixel BoxView draws the divider between the two rows, matching the card's
            // width and border color.
            body.Children.Add(new BoxView { HeightRequest = 1, WidthRequest = 616, BackgroundColor = lineColor });

            // lower row: order number and actions
            var bottomRow = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(14, 0, 0, 0),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                HeightRequest = 30
            };

            // The lower row shows pay_time again, bound to the same field as the label in the
            // upper row.
            var bottomTimeLabel = CreateSmallLabel(greyText, new Thickness(0, 12, 10, 0));
            bottomTimeLabel.SetBinding(Label.TextProperty, "pay_time");
            bottomRow.Children.Add(bottomTimeLabel);

            var orderCaption = CreateSmallLabel(greyText, new Thickness(0, 12, 6, 0));
            orderCaption.Text = "订单号:";
            bottomRow.Children.Add(orderCaption);

            var orderIdLabel = CreateSmallLabel(greyText, new Thickness(0, 12, 0, 0));
            orderIdLabel.SetBinding(Label.TextProperty, "order_id_show");
            bottomRow.Children.Add(orderIdLabel);

            // EndAndExpand pushes the whole group of buttons to the right end of the lower row,
            // after the order number.
            var actions = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };

            // Each action frame starts hidden. Its trigger shows it only while the bound field
            // equals the given value. When the value changes away, the trigger's setter is undone
            // and the frame hides again.
            var appraiseFrame = CreateActionFrame("已评价", mutedColor, false);
            appraiseFrame.GestureRecognizers.Add(CreateOrderTap(BtnBossAppraise_Clicked));
            appraiseFrame.Triggers.Add(CreateVisibleTrigger(typeof(Frame), "status_name", "PayComplete"));
            // This trigger targets the label inside the frame, not the frame. When status_comment
            // is "0" it replaces the text "已评价" with "待评价". The frame's visibility still depends
            // only on status_name.
            var appraiseTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("status_comment", BindingMode.TwoWay),
                Value = "0"
            };
            appraiseTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "待评价" });
            // The trigger goes on the frame's Content, which CreateActionFrame always sets to a
            // Label, so the Label target type matches.
            appraiseFrame.Content.Triggers.Add(appraiseTrigger);
            actions.Children.Add(appraiseFrame);

            var completeFrame = CreateActionFrame("立即完成", mutedColor, false);
            completeFrame.GestureRecognizers.Add(CreateOrderTap(BtnComplete_Clicked));
            completeFrame.Triggers.Add(CreateVisibleTrigger(typeof(Frame), "status_name", "PayConfirm"));
            actions.Children.Add(completeFrame);

            var channelFrame = CreateActionFrame("进入频道", blueColor, false);
            channelFrame.GestureRecognizers.Add(CreateOrderTap(BtnRoom_Clicked));
            channelFrame.Triggers.Add(CreateVisibleTrigger(typeof(Frame), "status_name", "PayOngoing"));
            actions.Children.Add(channelFrame);

            // The pay button keys on the raw status field, not on status_name like the other
            // buttons.
            var payFrame = CreateActionFrame("立即支付", redColor, false);
            payFrame.HorizontalOptions = LayoutOptions.EndAndExpand;
            payFrame.Triggers.Add(CreateVisibleTrigger(typeof(Frame), "status", "0"));
            actions.Children.Add(payFrame);

            var cancelFrame = CreateActionFrame("取消订单", mutedColor, false);
            // Two triggers on one frame make it visible when status_name equals either value. Each
            // trigger applies its setter separately.
            cancelFrame.Triggers.Add(CreateVisibleTrigger(typeof(Frame), "status_name", "PayNoPay"));
            cancelFrame.Triggers.Add(CreateVisibleTrigger(typeof(Frame), "status_name", "PayWaitConfirm"));
            actions.Children.Add(cancelFrame);

            // Unlike the buttons, the delete image starts visible, with StyleId "btnBossDelete".
            var deleteImage = new Image
            {
                StyleId = "btnBossDelete",
                Source = "Assets/order_del.png",
                IsVisible = true,
                HeightRequest = 24,
                WidthRequest = 24,
                Margin = new Thickness(0, 8, 12, 0),
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center
            };
            deleteImage.GestureRecognizers.Add(CreateOrderTap(BtnBossDelete_Clicked));
            deleteImage.Triggers.Add(CreateVisibleTrigger(typeof(Image), "status_name", "PayComplete"));
            deleteImage.Triggers.Add(CreateVisibleTrigger(typeof(Image), "status_name", "PayCancle"));
            actions.Children.Add(deleteImage);

            bottomRow.Children.Add(actions);
            body.Children.Add(bottomRow);

            // The body stack becomes the card's single content, and the card then goes into the
            // outer stack.
            card.Content = body;
            root.Children.Add(card);

            // The outer stack is the cell's view. Its binding context is passed down to every
            // child view and gesture recognizer built above.
            return new ViewCell { View = root };
        }

        /// <summary>
        /// A corner radius of 30, half of the 60-pixel size, makes the frame a circle.
        /// IsClippedToBounds trims the square image to that circle, and zero padding lets the image
        /// fill it.
        /// </summary>
        private static Frame CreateRoundFrame(View content)
        {
            return new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                HeightRequest = 60,
                WidthRequest = 60,
                CornerRadius = 30,
                Content = content
            };
        }

        /// <summary>
        /// Shared settings for the 12-point labels in the lower row. Callers set only the color and
        /// margin, then bind or set the text.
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
        /// A corner radius of 12, half of the 24 height, gives the frame a pill shape. The same
        /// color is used for the border and the label text, so one argument sets both. Every call
        /// in this class passes false for isVisible, leaving the visibility to triggers.
        /// </summary>
        private static Frame CreateActionFrame(string text, Color color, bool isVisible)
        {
            return new Frame
            {
                HasShadow = false,
                IsVisible = isVisible,
                Padding = new Thickness(0),
                HeightRequest = 24,
                WidthRequest = 80,
                CornerRadius = 12,
                BorderColor = color,
                Margin = new Thickness(0, 8, 12, 0),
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
        /// The handler is attached directly to Tapped, so it runs on each tap of the view that owns
        /// this recognizer.
        /// </summary>
        private static TapGestureRecognizer CreateOrderTap(EventHandler handler)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += handler;
            // CommandParameter is bound to order_id from the inherited binding context, so the
            // handler can read the tapped row's order id from the event's
            // TappedEventArgs.Parameter.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "order_id");
            return tap;
        }

        /// <summary>
        /// Builds a trigger that compares the value at path against a fixed string. Callers pass
        /// the type of the element that receives it, because a trigger's target type must match
        /// that element.
        /// </summary>
        private static DataTrigger CreateVisibleTrigger(Type targetType, string path, string value)
        {
            var trigger = new DataTrigger(targetType)
            {
                Binding = new Binding(path, BindingMode.TwoWay),
                Value = value
            };
            // The trigger sets only IsVisible to true. Hiding depends on the element's own
            // IsVisible value, which is used again once the condition stops matching.
            trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            return trigger;
        }
    }
}
