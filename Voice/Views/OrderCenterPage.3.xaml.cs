/*
 * Builds in code the list-cell template for an order list, on a page whose layout comes from
 * compiled XAML loaded by the constructor. CreateOrderItemTemplate returns a DataTemplate whose
 * factory assembles one card per cell. The card holds a status line, an avatar with name and pay
 * time, product and order rows with the amount, a divider, and a row of action controls. How each
 * order looks is set by DataTriggers on bound fields, chiefly status_name, built by the static
 * helpers at the end. Tappable and clickable controls carry to_user_id or order_id as a command
 * parameter, so their handlers can tell which item was touched.
 */
using System;
using FFImageLoading.Forms;
using Voice.Cells;
using Voice.Models;
using Voice.Network.API;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCenterPage : ContentPage
    {
        /// <summary>
        /// Colours shared by all cells: AccentColor for action buttons and their comment triggers,
        /// SecondaryTextColor for the smaller detail text, AmountColor for the amount and the
        /// countdown.
        /// </summary>
        private static readonly Color AccentColor = Color.FromHex("#2C9EFF");
        private static readonly Color SecondaryTextColor = Color.FromHex("#5F5F6B");
        private static readonly Color AmountColor = Color.FromHex("#E2442B");

        public OrderCenterPage()
        {
            // Loads the page's compiled XAML; it must run before any XAML-named element is used.
            InitializeComponent();
        }

        /// <summary>
        /// Returns a template rather than a ready view because a list needs to build a fresh cell
        /// for each visible item; the bindings below resolve against each cell's item.
        /// </summary>
        private DataTemplate CreateOrderItemTemplate()
        {
            // The factory runs once per cell the list creates, so each cell gets its own controls,
            // triggers and handler subscriptions; only the static colours and the handler methods
            // are shared.
            return new DataTemplate(() =>
            {
                // The outer grid paints the background behind the card; its 10-unit bottom padding
                // separates one card from the next.
                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.FromHex("#F5F6FA"),
                    Padding = new Thickness(10, 0, 10, 10)
                };
                // One star column and one auto row, so the card fills the width and the row's
                // height follows the card's content.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // Zero padding with clipping and a radius of 6 makes the white content's corners
                // round; the inner StackLayout supplies the real spacing.
                var card = new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness(0),
                    IsClippedToBounds = true,
                    CornerRadius = 6,
                    BackgroundColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetColumn(card, 0);
                Grid.SetRow(card, 0);

                var content = new StackLayout
                {
                    Padding = new Thickness(10, 6, 10, 0),
                    BackgroundColor = Color.White,
                    Margin = new Thickness(0, 0, 0, 6),
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.Center
                };

                // The starting colour matches the PayNoPay and PayComplete triggers; if
                // status_name matches none of the ten keys below, the label keeps this colour and
                // shows no text.
                var statusLabel = new Label
                {
                    FontSize = 16,
                    TextColor = Color.FromHex("#30daff"),
                    BackgroundColor = Color.Transparent
                };
                // Each call adds one trigger on status_name, e.g. "PayOngoing" sets the text to
                // the translation of that key and the colour to #f9a342. The ten keys are
                // distinct, so at most one of these triggers is active at a time.
                AddStatusTextTrigger(statusLabel, "PayNoPay", "#30daff");
                AddStatusTextTrigger(statusLabel, "PayComplete", "#30daff");
                AddStatusTextTrigger(statusLabel, "PayOngoing", "#f9a342");
                AddStatusTextTrigger(statusLabel, "PayWaitConfirm", "#53ce09");
                AddStatusTextTrigger(statusLabel, "PayCancle", "#97979f");
                AddStatusTextTrigger(statusLabel, "PayConfirm", "#2C9EFF");
                AddStatusTextTrigger(statusLabel, "PayRefunding", "#2C9EFF");
                AddStatusTextTrigger(statusLabel, "PayRefunded", "#2C9EFF");
                AddStatusTextTrigger(statusLabel, "PayLock", "#2C9EFF");
                AddStatusTextTrigger(statusLabel, "PayServiceDone", "#f9a342");
                content.Children.Add(statusLabel);

                var body = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0, 6, 0, 10),
                    Spacing = 0,
                    BackgroundColor = Color.Transparent
                };

                var avatarFrame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = new Thickness(0),
                    WidthRequest = 56,
                    HeightRequest = 56,
                    Margin = new Thickness(0, 0, 6, 0),
                    CornerRadius = 6,
                    VerticalOptions = LayoutOptions.Center
                };
                // The tap's CommandParameter is bound to to_user_id, so Avatar_Tapped can read the
                // tapped user from the event's parameter instead of looking up the cell.
                var avatarTap = new TapGestureRecognizer();
                avatarTap.Tapped += Avatar_Tapped;
                avatarTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "to_user_id");
                avatarFrame.GestureRecognizers.Add(avatarTap);

                var avatarImage = new CachedImage
                {
                    WidthRequest = 56,
                    HeightRequest = 56,
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                // The avatar URI comes from to_user_avatar_url with a ten-day cache window, and
                // the FFImageLoading CachedImage displays it clipped by the 56x56 rounded frame.
                var avatarSource = new UriImageSource
                {
                    CacheValidity = TimeSpan.FromDays(10),
                    CachingEnabled = true
                };
                avatarSource.SetBinding(UriImageSource.UriProperty, "to_user_avatar_url");
                avatarImage.Source = avatarSource;
                avatarFrame.Content = avatarImage;
                body.Children.Add(avatarFrame);

                var info = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    Margin = new Thickness(4, 0, 0, 0)
                };

                // The fixed 20-unit height keeps rows aligned across cells; payTimeLabel's
                // EndAndExpand pushes the pay time to the right edge, away from the name.
                var nameRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HeightRequest = 20
                };
                var nameLabel = new Label
                {
                    TextColor = Color.FromHex("#141418"),
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold,
                    VerticalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.Start
                };
                nameLabel.SetBinding(Label.TextProperty, "to_user_nick_name");
                nameRow.Children.Add(nameLabel);

                var payTimeLabel = new Label
                {
                    FontSize = 12,
                    TextColor = SecondaryTextColor,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                payTimeLabel.SetBinding(Label.TextProperty, "pay_time");
                nameRow.Children.Add(payTimeLabel);
                info.Children.Add(nameRow);

                var productRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Spacing = 0,
                    HeightRequest = 20
                };
                // A 16x16 frame with a corner radius of 8, half its side, clips the product icon
                // to a circle.
                var iconFrame = new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness(0),
                    WidthRequest = 16,
                    HeightRequest = 16,
                    Margin = new Thickness(0, 0, 4, 0),
                    CornerRadius = 8,
                    IsClippedToBounds = true,
                    VerticalOptions = LayoutOptions.Center
                };
                var productIcon = new Image
                {
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 16,
                    WidthRequest = 16,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                productIcon.SetBinding(Image.SourceProperty, "product_icon");
                iconFrame.Content = productIcon;
                productRow.Children.Add(iconFrame);

                var productNameLabel = new Label
                {
                    TextColor = SecondaryTextColor,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center
                };
                productNameLabel.SetBinding(Label.TextProperty, "product_name");
                productRow.Children.Add(productNameLabel);

                // The count label has a 6-unit left gap from the product name, while the unit
                // label sits flush after the count because the row's spacing is zero.
                var productCountLabel = new Label
                {
                    TextColor = SecondaryTextColor,
                    FontSize = 12,
                    Margin = new Thickness(6, 0, 0, 0),
                    VerticalTextAlignment = TextAlignment.Center
                };
                productCountLabel.SetBinding(Label.TextProperty, "product_count");
                productRow.Children.Add(productCountLabel);

                var productUnitLabel = new Label
                {
                    TextColor = SecondaryTextColor,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center
                };
                productUnitLabel.SetBinding(Label.TextProperty, "product_unit");
                productRow.Children.Add(productUnitLabel);
                info.Children.Add(productRow);

                // Order id on the left, and the unpaid marker with the amount pushed to the right
                // by amountRow's EndAndExpand.
                var orderRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HeightRequest = 16
                };
                var orderIdRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.EndAndExpand
                };
                orderIdRow.Children.Add(new Label
                {
                    Text = "订单号:",
                    TextColor = SecondaryTextColor,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center
                });
                var orderIdLabel = new Label
                {
                    TextColor = SecondaryTextColor,
                    FontSize = 11,
                    VerticalTextAlignment = TextAlignment.Center
                };
                orderIdLabel.SetBinding(Label.TextProperty, "order_id_show");
                orderIdRow.Children.Add(orderIdLabel);
                orderRow.Children.Add(orderIdRow);

                var amountRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.EndAndExpand
                };
                // Hidden by default and shown only by the trigger below; that trigger watches the
                // "status" field, not status_name as the other triggers do.
                var unpaidLabel = new Label
                {
                    Text = "未支付",
                    TextColor = SecondaryTextColor,
                    FontSize = 12,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center,
                    IsVisible = false
                };
                // When status stops equalling "0", the trigger deactivates and IsVisible returns
                // to false.
                var unpaidTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("status"),
                    Value = "0"
                };
                unpaidTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                unpaidLabel.Triggers.Add(unpaidTrigger);
                amountRow.Children.Add(unpaidLabel);

                var amountLabel = new Label
                {
                    Margin = new Thickness(6, 0, 0, 0),
                    TextColor = AmountColor,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 14,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                amountLabel.SetBinding(Label.TextProperty, "amount");
                amountRow.Children.Add(amountLabel);
                orderRow.Children.Add(amountRow);
                info.Children.Add(orderRow);

                body.Children.Add(info);
                content.Children.Add(body);

                // A 1-unit divider between the order details and the action row.
                content.Children.Add(new BoxView
                {
                    HeightRequest = 1,
                    BackgroundColor = Color.FromHex("#E7EAF0")
                });

                // The action row is right-aligned and every control in it starts hidden. Tracing
                // the triggers: PayNoPay shows the countdown and pay button, PayWaitConfirm shows
                // cancel and complete, PayComplete shows the kanyikan image, delete and appraise,
                // and PayRefunding or PayLock show nothing.
                var actions = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0, 6),
                    Spacing = 0,
                    HeightRequest = 30,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };

                var countDownLabel = new Label
                {
                    IsVisible = false,
                    TextColor = AmountColor,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 14,
                    VerticalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // The dotted path binds to CountDownTitle on the item's count_down object; the
                // label shows only while status_name is PayNoPay.
                countDownLabel.SetBinding(Label.TextProperty, "count_down.CountDownTitle");
                countDownLabel.Triggers.Add(CreateVisibleTrigger(typeof(Label), "PayNoPay"));
                actions.Children.Add(countDownLabel);

                // Shown only for PayComplete; tapping passes the item's order_id to
                // Kanyikan_Tapped through the recogniser's CommandParameter.
                var kanyikanImage = new CachedImage
                {
                    Source = "kyk.png",
                    HeightRequest = 24,
                    WidthRequest = 24,
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(10, 0, 0, 0),
                    IsVisible = false,
                    StyleId = "imgkanyikan"
                };
                var kanyikanTap = new TapGestureRecognizer();
                kanyikanTap.Tapped += Kanyikan_Tapped;
                kanyikanTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "order_id");
                kanyikanImage.GestureRecognizers.Add(kanyikanTap);
                kanyikanImage.Triggers.Add(CreateVisibleTrigger(typeof(CachedImage), "PayComplete"));
                actions.Children.Add(kanyikanImage);

                // Three visibility triggers on one button; since status_name holds one value, at
                // most one is active, and the button hides again when none match.
                var deleteButton = CreateActionButton("删除订单", "btnBossDelete", BtnBossDelete_Clicked);
                deleteButton.Triggers.Add(CreateVisibleTrigger(typeof(Button), "PayComplete"));
                deleteButton.Triggers.Add(CreateVisibleTrigger(typeof(Button), "PayCancle"));
                deleteButton.Triggers.Add(CreateVisibleTrigger(typeof(Button), "PayRefunded"));
                actions.Children.Add(deleteButton);

                var cancelButton = CreateActionButton("取消订单", "btnBossCancel", btnBossCancel_Clicked);
                cancelButton.Triggers.Add(CreateVisibleTrigger(typeof(Button), "PayWaitConfirm"));
                actions.Children.Add(cancelButton);

                var payButton = CreateActionButton("立即支付", "btnBossPay", btnBossPay_Clicked);
                payButton.Triggers.Add(CreateVisibleTrigger(typeof(Button), "PayNoPay"));
                actions.Children.Add(payButton);

                // The complete button is the only control shown for PayOngoing, PayConfirm and
                // PayServiceDone, and it shares PayWaitConfirm with the cancel button.
                var completeButton = CreateActionButton("立即完成", "btnBossComplete", btnBossComplete_Clicked);
                completeButton.Triggers.Add(CreateVisibleTrigger(typeof(Button), "PayOngoing"));
                completeButton.Triggers.Add(CreateVisibleTrigger(typeof(Button), "PayConfirm"));
                completeButton.Triggers.Add(CreateVisibleTrigger(typeof(Button), "PayWaitConfirm"));
                completeButton.Triggers.Add(CreateVisibleTrigger(typeof(Button), "PayServiceDone"));
                actions.Children.Add(completeButton);

                // Visible only for PayComplete. Its text follows status_comment: "0" gives "待评价"
                // and "1" gives "已评价". The default text already equals the "1" text, so any other
                // value looks the same as "1".
                var appraiseButton = CreateActionButton("已评价", "btnBossAppraise", BtnBossAppraise_Clicked);
                appraiseButton.Triggers.Add(CreateVisibleTrigger(typeof(Button), "PayComplete"));
                appraiseButton.Triggers.Add(CreateCommentTrigger("0", "待评价"));
                appraiseButton.Triggers.Add(CreateCommentTrigger("1", "已评价"));
                actions.Children.Add(appraiseButton);

                content.Children.Add(actions);
                card.Content = content;
                grid.Children.Add(card);

                return new ViewCell { View = grid };
            });
        }

        /// <summary>
        /// Adds to the label a trigger that, while status_name equals status, shows that status
        /// key's translation in the given colour.
        /// </summary>
        private static void AddStatusTextTrigger(Label label, string status, string color)
        {
            var trigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("status_name", BindingMode.TwoWay),
                Value = status
            };
            // ProvideValue runs once, when this trigger is built for each cell, and the setter
            // keeps the value returned then.
            trigger.Setters.Add(new Setter
            {
                Property = Label.TextProperty,
                Value = new TranslateExtension { Text = status }.ProvideValue(null)
            });
            trigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.FromHex(color) });
            label.Triggers.Add(trigger);
        }

        /// <summary>
        /// Builds a trigger that sets IsVisible true while status_name equals status; it relies on
        /// its target starting hidden, because deactivation only restores the earlier value.
        /// </summary>
        private static DataTrigger CreateVisibleTrigger(Type targetType, string status)
        {
            var trigger = new DataTrigger(targetType)
            {
                Binding = new Binding("status_name", BindingMode.TwoWay),
                Value = status
            };
            trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            return trigger;
        }

        /// <summary>
        /// Builds a Button trigger keyed on status_comment that sets the text and reapplies
        /// AccentColor to the text and border, matching the colours CreateActionButton already
        /// gives.
        /// </summary>
        private static DataTrigger CreateCommentTrigger(string statusComment, string text)
        {
            var trigger = new DataTrigger(typeof(Button))
            {
                Binding = new Binding("status_comment", BindingMode.TwoWay),
                Value = statusComment
            };
            trigger.Setters.Add(new Setter { Property = Button.TextProperty, Value = text });
            trigger.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = AccentColor });
            trigger.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = AccentColor });
            return trigger;
        }

        /// <summary>
        /// Creates a hidden, outlined action button: height 26 with corner radius 13, half the
        /// height, gives it fully rounded ends.
        /// </summary>
        private static Button CreateActionButton(string text, string styleId, EventHandler clicked)
        {
            var button = new Button
            {
                HeightRequest = 26,
                FontSize = 12,
                WidthRequest = 64,
                Text = text,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(10, 0, 0, 0),
                IsVisible = false,
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent,
                CornerRadius = 13,
                BorderWidth = 1,
                TextColor = AccentColor,
                BorderColor = AccentColor,
                StyleId = styleId
            };
            // Subscribed once per built cell; Clicked passes no item data, so the handler has to
            // read the order_id bound to the sender's CommandParameter below.
            button.Clicked += clicked;
            button.SetBinding(Button.CommandParameterProperty, "order_id");
            return button;
        }
    }
}
