/*
 * Builds, entirely in code, the list cell used to show one order and its comment box, binding
 * every variable piece to properties of the cell's binding context by their snake_case names.
 * LoadDataTemplate assembles an order card (product and user icons, title, count, pay time,
 * amount, status, order number and action buttons) above a hidden comment panel, and the static
 * helpers below supply the shared frames, labels and triggers. Status colour, status text and
 * which action buttons show all follow status_name through DataTriggers, so nothing has to be
 * updated by hand when that value changes. Taps are routed to handlers on root, with the order_id
 * or to_user_id carried as the gesture recognizer's CommandParameter.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using PanCardView;
using PanCardView.EventArgs;
using Acr.UserDialogs;
using Voice.Models;
using Voice.services;
using Xam.Plugin.TabView;

namespace Voice.ViewsWPF
{
    public partial class OrderCenterAcceptPage : ContentPage
    {
        private sealed partial class OrderCellTemplate
        {
            /// <summary>
            /// Palette shared by every cell this template creates; the colours are parsed once per
            /// type, not once per cell.
            /// </summary>
            private static readonly Color LineColor = Color.FromHex("#E7EAF0");
            private static readonly Color DarkTextColor = Color.FromHex("#141418");
            private static readonly Color GreyTextColor = Color.FromHex("#97979F");
            private static readonly Color CyanColor = Color.FromHex("#30DAFF");
            private static readonly Color BlueColor = Color.FromHex("#2C9EFF");
            private static readonly Color OrangeColor = Color.FromHex("#F9A342");
            private static readonly Color GreenColor = Color.FromHex("#53CE09");

            /// <summary>
            /// Returns a new ViewCell each call, so each row gets its own controls and its own name
            /// scope; the object return type matches what a DataTemplate factory expects.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();
                var nameScope = new NameScope();
                // The cell owns a private name scope so the comment frame registered below can be
                // found by name within this cell without clashing with the same name in other
                // rows.
                NameScope.SetNameScope(cell, nameScope);

                // Order card
                var productImage = new CachedImage
                {
                    HeightRequest = 60,
                    WidthRequest = 60,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFill
                };
                // The product icon uses the cached image control, while the avatar below uses a
                // plain Image, so only the product icon goes through the image cache.
                productImage.SetBinding(CachedImage.SourceProperty, "product_icon");
                // The product circle starts at x = 30 and the avatar at x = 0, both 60 wide, so
                // they overlap by 30 and together span the 90-unit icon layout.
                var productFrame = CreateRoundFrame(new Rectangle(30, 0, 60, 60));
                productFrame.Content = productImage;

                var avatarImage = new Image
                {
                    HeightRequest = 60,
                    WidthRequest = 60,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Aspect = Aspect.AspectFill
                };
                avatarImage.SetBinding(Image.SourceProperty, "to_user_avatar_url");
                var avatarFrame = CreateRoundFrame(new Rectangle(0, 0, 60, 60));
                var avatarTap = new TapGestureRecognizer();
                // Tapping the avatar hands root.Avatar_Tapped the recognizer, whose
                // CommandParameter carries this row's to_user_id.
                avatarTap.Tapped += root.Avatar_Tapped;
                avatarTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "to_user_id");
                avatarFrame.GestureRecognizers.Add(avatarTap);
                avatarFrame.Content = avatarImage;

                var iconLayout = new AbsoluteLayout
                {
                    WidthRequest = 90,
                    HeightRequest = 60,
                    Margin = new Thickness(14, 16, 10, 12)
                };
                iconLayout.Children.Add(productFrame);
                // The avatar is added after the product frame, so it is drawn on top where the two
                // circles overlap.
                iconLayout.Children.Add(avatarFrame);

                var nickNameLabel = CreateDarkLabel();
                nickNameLabel.SetBinding(Label.TextProperty, "to_user_nick_name");
                var dashLabel = CreateDarkLabel();
                // The fixed dash sits between the nickname and the product name, making the title
                // read "nickname-product".
                dashLabel.Text = "-";
                var productNameLabel = CreateDarkLabel();
                productNameLabel.SetBinding(Label.TextProperty, "product_name");
                var titleRow = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
                titleRow.Children.Add(nickNameLabel);
                titleRow.Children.Add(dashLabel);
                titleRow.Children.Add(productNameLabel);

                var countLabel = CreateGreyLabel();
                countLabel.Margin = new Thickness(0, 12, 0, 0);
                countLabel.SetBinding(Label.TextProperty, "product_count");
                var roundLabel = CreateGreyLabel();
                // The fixed suffix follows the bound product_count; the top margin of 12 is set on
                // both labels so they stay aligned on one baseline.
                roundLabel.Text = "局";
                roundLabel.Margin = new Thickness(0, 12, 0, 0);
                var countRow = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
                countRow.Children.Add(countLabel);
                countRow.Children.Add(roundLabel);

                var productColumn = new StackLayout
                {
                    Spacing = 0,
                    WidthRequest = 200,
                    Margin = new Thickness(0, 24, 0, 0)
                };
                productColumn.Children.Add(titleRow);
                productColumn.Children.Add(countRow);

                var payTimeLabel = new Label
                {
                    TextColor = DarkTextColor,
                    FontSize = 14,
                    WidthRequest = 130,
                    Margin = new Thickness(0, 24, 0, 0)
                };
                payTimeLabel.SetBinding(Label.TextProperty, "pay_time");

                var amountLabel = CreateDarkLabel();
                // stringFormat appends the currency suffix to the bound amount; an amount of 25 is
                // shown as "25币".
                amountLabel.SetBinding(Label.TextProperty, new Binding("amount", stringFormat: "{0}币"));
                var oldAmountLabel = CreateGreyLabel();
                // This struck-through price has fixed text and starts hidden; nothing in this
                // template binds or shows it.
                oldAmountLabel.Text = "30币";
                oldAmountLabel.IsVisible = false;
                oldAmountLabel.TextDecorations = TextDecorations.Strikethrough;
                oldAmountLabel.Margin = new Thickness(0, 12, 0, 0);
                var amountColumn = new StackLayout
                {
                    Spacing = 0,
                    WidthRequest = 80,
                    Margin = new Thickness(0, 24, 0, 0)
                };
                amountColumn.Children.Add(amountLabel);
                amountColumn.Children.Add(oldAmountLabel);

                var statusLabel = new Label
                {
                    Text = (string)Translate("PayComplete"),
                    Margin = new Thickness(0, 24, 0, 0),
                    FontSize = 14,
                    TextColor = CyanColor
                };
                // Each trigger compares status_name with its key and, on a match, sets the label
                // to that key's translation and the given colour; an unlisted status keeps the
                // defaults above.
                statusLabel.Triggers.Add(CreateStatusTrigger("PayNoPay", CyanColor));
                statusLabel.Triggers.Add(CreateStatusTrigger("PayComplete", CyanColor));
                statusLabel.Triggers.Add(CreateStatusTrigger("PayOngoing", OrangeColor));
                statusLabel.Triggers.Add(CreateStatusTrigger("PayWaitConfirm", GreenColor));
                statusLabel.Triggers.Add(CreateStatusTrigger("PayCancle", GreyTextColor));
                statusLabel.Triggers.Add(CreateStatusTrigger("PayConfirm", BlueColor));
                statusLabel.Triggers.Add(CreateStatusTrigger("PayRefunding", BlueColor));
                statusLabel.Triggers.Add(CreateStatusTrigger("PayRefunded", BlueColor));
                statusLabel.Triggers.Add(CreateStatusTrigger("PayLock", BlueColor));
                var statusColumn = new StackLayout { Spacing = 0, WidthRequest = 90 };
                statusColumn.Children.Add(statusLabel);

                var infoRow = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 88
                };
                infoRow.Children.Add(iconLayout);
                infoRow.Children.Add(productColumn);
                infoRow.Children.Add(payTimeLabel);
                infoRow.Children.Add(amountColumn);
                // Column widths add up to 614 (icon block 14 + 90 + 10, then 200, 130, 80 and 90),
                // which fits the 616-wide card.
                infoRow.Children.Add(statusColumn);

                var separator = new BoxView
                {
                    HeightRequest = 1,
                    WidthRequest = 616,
                    BackgroundColor = LineColor
                };

                var footerTimeLabel = CreateGreyLabel();
                footerTimeLabel.Margin = new Thickness(10, 0, 10, 0);
                // The footer repeats pay_time in the smaller grey style next to the order number.
                footerTimeLabel.SetBinding(Label.TextProperty, "pay_time");
                var orderCaptionLabel = CreateGreyLabel();
                orderCaptionLabel.Text = "订单号:";
                orderCaptionLabel.Margin = new Thickness(0, 0, 6, 0);
                var orderIdLabel = CreateGreyLabel();
                orderIdLabel.Margin = new Thickness(0);
                orderIdLabel.SetBinding(Label.TextProperty, "order_id_show");

                var actionRow = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                // Action buttons start hidden and each becomes visible only while status_name
                // matches one of its listed statuses: the first and third show together for
                // PayWaitConfirm, the middle one for PayConfirm or PayOngoing.
                actionRow.Children.Add(CreateActionFrame("拒绝接单", root.BtnGodCancel_Clicked, "PayWaitConfirm"));
                actionRow.Children.Add(CreateActionFrame("服务完成", root.BtnComplete_Clicked, "PayConfirm", "PayOngoing"));
                actionRow.Children.Add(CreateActionFrame("立即接单", root.BtnConfirm_Clicked, "PayWaitConfirm"));

                var footerRow = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Horizontal,
                    HeightRequest = 40,
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.White
                };
                footerRow.Children.Add(footerTimeLabel);
                footerRow.Children.Add(orderCaptionLabel);
                footerRow.Children.Add(orderIdLabel);
                footerRow.Children.Add(actionRow);

                // The info row (88), separator (1) and footer (40) total 129, inside the 130
                // requested for the card.
                var cardLayout = new StackLayout
                {
                    Spacing = 0,
                    WidthRequest = 616,
                    HeightRequest = 130
                };
                cardLayout.Children.Add(infoRow);
                cardLayout.Children.Add(separator);
                cardLayout.Children.Add(footerRow);

                var cardFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = 0,
                    Margin = new Thickness(0, 16, 0, 0),
                    HeightRequest = 130,
                    CornerRadius = 4,
                    BorderColor = LineColor,
                    BackgroundColor = Color.White,
                    WidthRequest = 616,
                    Content = cardLayout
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
                    TextColor = GreyTextColor,
                    PlaceholderColor = GreyTextColor,
                    MaxLength = 30
                };
                AbsoluteLayout.SetLayoutFlags(commentEntry, AbsoluteLayoutFlags.None);
                // AbsoluteLayoutFlags.None makes these bounds absolute units, so the entry fills
                // the whole 568 by 90 input area.
                AbsoluteLayout.SetLayoutBounds(commentEntry, new Rectangle(0, 0, 568, 90));

                var typedCountLabel = CreateGreyLabel();
                typedCountLabel.Text = "0";
                var slashLabel = CreateGreyLabel();
                slashLabel.Text = "/";
                var maxCountLabel = CreateGreyLabel();
                maxCountLabel.Text = "30";
                var counterRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    HeightRequest = 20
                };
                AbsoluteLayout.SetLayoutFlags(counterRow, AbsoluteLayoutFlags.None);
                // The counter starts at y = 58 and is 20 high, ending at 78 inside the 90-high
                // entry, so it overlays the entry's lower right area.
                AbsoluteLayout.SetLayoutBounds(counterRow, new Rectangle(526, 58, 80, 20));
                counterRow.Children.Add(typedCountLabel);
                counterRow.Children.Add(slashLabel);
                counterRow.Children.Add(maxCountLabel);

                var inputLayout = new AbsoluteLayout
                {
                    HeightRequest = 90,
                    WidthRequest = 568,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(24, 24, 24, 0)
                };
                inputLayout.Children.Add(commentEntry);
                inputLayout.Children.Add(counterRow);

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
                var submitTap = new TapGestureRecognizer();
                submitTap.Tapped += root.BtnSubmit_Clicked;
                // The submit tap carries this row's order_id to root.BtnSubmit_Clicked, the same
                // parameter the card's action buttons use.
                submitTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "order_id");
                submitLabel.GestureRecognizers.Add(submitTap);

                var submitFrame = new Frame
                {
                    HeightRequest = 30,
                    WidthRequest = 80,
                    Padding = 0,
                    Margin = new Thickness(0, 14, 28, 24),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    CornerRadius = 4,
                    BackgroundColor = BlueColor,
                    IsClippedToBounds = true,
                    HasShadow = false,
                    Content = submitLabel
                };

                // The input block (24 top margin + 90) and submit button (14 + 30 + 24) take 182
                // of the 184 requested height.
                var commentLayout = new StackLayout { Spacing = 0, HeightRequest = 184 };
                commentLayout.Children.Add(inputLayout);
                commentLayout.Children.Add(submitFrame);

                var commentFrame = new Frame
                {
                    HasShadow = false,
                    IsVisible = false,
                    IsClippedToBounds = true,
                    Padding = 0,
                    CornerRadius = 4,
                    HeightRequest = 184,
                    WidthRequest = 616,
                    BackgroundColor = Color.White,
                    BorderColor = LineColor,
                    Content = commentLayout
                };
                // Registering the name lets code look up this row's frame by "frameComment" within
                // the cell's own scope.
                nameScope.RegisterName("frameComment", commentFrame);
                // StyleId is set to the same name only when none is already set, so an existing id
                // is kept.
                if (commentFrame.StyleId == null)
                {
                    commentFrame.StyleId = "frameComment";
                }

                var rootLayout = new StackLayout
                {
                    Spacing = 0,
                    MinimumHeightRequest = 320,
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                rootLayout.Children.Add(cardFrame);
                rootLayout.Children.Add(commentFrame);

                cell.View = rootLayout;
                return cell;
            }

            /// <summary>
            /// Resolves a resource key through TranslateExtension outside XAML by calling
            /// ProvideValue with no service provider; callers use or cast the returned object
            /// directly.
            /// </summary>
            private static object Translate(string key)
            {
                return ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
            }

            /// <summary>
            /// A CornerRadius of 30 on a 60 by 60 frame, clipped to bounds, turns the square
            /// content into a circle.
            /// </summary>
            private static Frame CreateRoundFrame(Rectangle bounds)
            {
                var frame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = 0,
                    HeightRequest = 60,
                    WidthRequest = 60,
                    CornerRadius = 30
                };
                AbsoluteLayout.SetLayoutBounds(frame, bounds);
                // Flags are None so the given rectangle is read as absolute position and size
                // within the parent AbsoluteLayout.
                AbsoluteLayout.SetLayoutFlags(frame, AbsoluteLayoutFlags.None);
                return frame;
            }

            /// <summary>
            /// Larger dark label style, used for the title pieces and the amount.
            /// </summary>
            private static Label CreateDarkLabel()
            {
                return new Label
                {
                    TextColor = DarkTextColor,
                    FontSize = 14,
                    VerticalOptions = LayoutOptions.Center
                };
            }

            /// <summary>
            /// Smaller grey label style, used for secondary text such as counts, the order number
            /// and the character counter.
            /// </summary>
            private static Label CreateGreyLabel()
            {
                return new Label
                {
                    TextColor = GreyTextColor,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
            }

            /// <summary>
            /// The setter value is translated once, when the trigger is built, not each time the
            /// trigger fires.
            /// </summary>
            private static DataTrigger CreateStatusTrigger(string status, Color color)
            {
                var trigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("status_name", BindingMode.TwoWay),
                    Value = status
                };
                trigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = Translate(status) });
                trigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = color });
                return trigger;
            }

            /// <summary>
            /// Builds one hidden, pill-shaped button (CornerRadius 12 on a height of 24) whose tap
            /// goes to the given handler with the row's order_id; visibleStatuses lists the
            /// status_name values that reveal it, and with none listed it never shows.
            /// </summary>
            private static Frame CreateActionFrame(string text, EventHandler tapped, params string[] visibleStatuses)
            {
                var frame = new Frame
                {
                    HasShadow = false,
                    IsVisible = false,
                    Padding = 0,
                    HeightRequest = 24,
                    WidthRequest = 80,
                    VerticalOptions = LayoutOptions.Center,
                    CornerRadius = 12,
                    BorderColor = BlueColor,
                    Margin = new Thickness(0, 0, 12, 0),
                    BackgroundColor = Color.White
                };

                var tap = new TapGestureRecognizer();
                tap.Tapped += tapped;
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "order_id");
                frame.GestureRecognizers.Add(tap);

                // One trigger per status, so a match on any listed status sets IsVisible to true;
                // when none match the frame falls back to its hidden default.
                foreach (var status in visibleStatuses)
                {
                    var trigger = new DataTrigger(typeof(Frame))
                    {
                        Binding = new Binding("status_name", BindingMode.TwoWay),
                        Value = status
                    };
                    trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                    frame.Triggers.Add(trigger);
                }

                // The label content reuses the border colour so the button text and outline match.
                frame.Content = new Label
                {
                    Text = text,
                    TextColor = BlueColor,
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
