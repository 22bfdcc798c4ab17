/*
 * Code-behind for an order center page with four tabs. The constructor localizes the empty-list
 * labels, colors the tab indicators, stores the instance in a static field and, when a user id
 * exists, opens the first tab. Each tab handler recolors the indicators and calls that tab's
 * loader with 0. Cancel and delete helpers call the business layer and update the list only after
 * a non-null reply. CheckSign returns a status string, and CreateBossOrderCell builds a list cell
 * in code whose action buttons appear through data triggers on the bound order's status fields.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using ALBETIA.Bll;
using FFImageLoading.Forms;
using Voice.Common;
using Voice.Model.BLL.Business;
using Voice.Model.BLL.User;
using Voice.Model.Entity.Request;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCenterCSPage : ContentPage
    {
        /// <summary>
        /// Order matters here: InitializeComponent must run first, because every named control
        /// below is null until the XAML has been loaded.
        /// </summary>
        public OrderCenterCSPage()
        {
            InitializeComponent();
            Title = I18n.CurrentI18n["orderCenterTitle"];
            // All eight empty-list labels get the same localized text, "noContractOrder", whatever
            // their tab.
            PaymentRecordNotFindLabel.Text = I18n.CurrentI18n["noContractOrder"];
            PaymentRecordNotFindLabel2.Text = I18n.CurrentI18n["noContractOrder"];
            PurchaseNotFindLabel.Text = I18n.CurrentI18n["noContractOrder"];
            PurchaseNotFindLabel2.Text = I18n.CurrentI18n["noContractOrder"];
            BossBusinessNotFindLabel.Text = I18n.CurrentI18n["noContractOrder"];
            BossBusinessNotFindLabel2.Text = I18n.CurrentI18n["noContractOrder"];
            UserBusinessNotFindLabel.Text = I18n.CurrentI18n["noContractOrder"];
            UserBusinessNotFindLabel2.Text = I18n.CurrentI18n["noContractOrder"];
            BackgroundColor = (Color)Application.Current.Resources["GraySpaceColor"];

            // The static field keeps only the most recently constructed page, since each new
            // instance overwrites it.
            susan = this;
            // With the page as its own BindingContext, XAML bindings without a source resolve
            // against this page's properties.
            BindingContext = this;

            // Chained assignment: each toolbar tint and its tab indicator get the same color in
            // one statement.
            ntLeft.TintColor = btnIncome_T.Color = Color.FromHex("#AAAAAA");
            ntCenter.TintColor = btnSpend_T.Color = Color.FromHex("#80000000");
            ntRight.TintColor = btnRecommend_T.Color = Color.FromHex("#c45cff");
            btnDefault_T.Color = (Color)Application.Current.Resources["PrimaryColor"];

            // A null or empty user id returns before any list is loaded, so the page opens with
            // nothing fetched.
            if (string.IsNullOrEmpty(UserManager.UserId())) return;
            // Opens the first tab through its click handler, which reads neither argument, so
            // passing nulls is harmless.
            BtnIncome_Clicked(null, null);
        }

        /// <summary>
        /// Static, so the value is shared by every instance of the page rather than held per page.
        /// </summary>
        public static bool IsBossPaied { get; set; }
        public static bool IsUserPaied { get; set; }
        static OrderCenterCSPage susan;

        /// <summary>
        /// The income tab's indicator turns #AAAAAA and the spend indicator #80000000. The
        /// recommend indicator stays #C45CFF and the default one takes the gray background color,
        /// so no other tab looks selected.
        /// </summary>
        private void BtnIncome_Clicked(object sender, EventArgs e)
        {
            btnIncome_T.Color = Color.FromHex("#AAAAAA");
            btnSpend_T.Color = Color.FromHex("#80000000");
            btnRecommend_T.Color = Color.FromHex("#C45CFF");
            btnDefault_T.Color = (Color)Application.Current.Resources["GraySpaceColor"];
            // The 0 passed to each loader is the same in all four tab handlers.
            _PaymentOrder(0);
        }

        /// <summary>
        /// Mirrors the income handler, with spend as the #AAAAAA indicator.
        /// </summary>
        private void BtnSpend_Clicked(object sender, EventArgs e)
        {
            btnIncome_T.Color = Color.FromHex("#80000000");
            btnSpend_T.Color = Color.FromHex("#AAAAAA");
            btnRecommend_T.Color = Color.FromHex("#C45CFF");
            btnDefault_T.Color = (Color)Application.Current.Resources["GraySpaceColor"];
            _PurchaseOrder(0);
        }

        /// <summary>
        /// Here the recommend indicator, not its usual #C45CFF, takes #AAAAAA to mark the
        /// boss-business tab.
        /// </summary>
        private void BtnRecommend_Clicked(object sender, EventArgs e)
        {
            btnIncome_T.Color = Color.FromHex("#80000000");
            btnSpend_T.Color = Color.FromHex("#80000000");
            btnRecommend_T.Color = Color.FromHex("#AAAAAA");
            btnDefault_T.Color = (Color)Application.Current.Resources["GraySpaceColor"];
            _BossOrder_Business(0);
        }

        /// <summary>
        /// The default tab is marked by the PrimaryColor resource instead of #AAAAAA, matching its
        /// color at construction.
        /// </summary>
        private void BtnDefault_Clicked(object sender, EventArgs e)
        {
            btnIncome_T.Color = Color.FromHex("#80000000");
            btnSpend_T.Color = Color.FromHex("#80000000");
            btnRecommend_T.Color = Color.FromHex("#C45CFF");
            btnDefault_T.Color = (Color)Application.Current.Resources["PrimaryColor"];
            _UserOrder_Business(0);
        }

        private void ViewCell_Tapped(object sender, ItemTappedEventArgs e)
        {
        }

        /// <summary>
        /// Static: only item.flow_id is read. It returns true when BL204.Cancle yields any non-null
        /// value and false on null, and exceptions from the call reach the caller.
        /// </summary>
        public static async Task<bool> UpdateOrderFlow(OrderFlowInfoEntity item, int a, ViewCell cell)
        {
            var id = item.flow_id;
            var result = await BL204.Cancle(id);
            bool b = result == null ? false : true;
            return b;
        }

        /// <summary>
        /// The int id becomes a string by concatenation, for example 42 gives "42".
        /// </summary>
        public async Task DeletePaymentOrder(int id, ViewCell cell, int a)
        {
            try
            {
                var result = await BLOrder.DeleteOrder(id + "");
                // A null reply shows an alert and returns before the list is touched, so the row
                // stays visible.
                if (result == null)
                {
                    await DisplayAlert(I18n.CurrentI18n["errorMessage"], I18n.CurrentI18n["noServerDataMessage"], "OK");
                    return;
                }
                // The row's entity comes from the cell's BindingContext through an 'as' cast, so a
                // context of another type passes null to Remove.
                CSList_PaymentOrder.Remove(cell.BindingContext as PaymentOrderEntity);
            }
            catch (Exception e)
            {
                // Any exception from the call or the removal ends here with a retry toast instead
                // of reaching the caller.
                Toast.MakeText("请重新尝试").Show();
            }

        }

        /// <summary>
        /// Nothing here is awaited. The refresh handler runs with null arguments, then the
        /// selection is cleared so the row loses its highlight and the same item can be tapped
        /// again.
        /// </summary>
        public async void OnBossContractSelected(object sender, ItemTappedEventArgs e)
        {
            BtnBossRefresh_Clicked(null, null);
            if (e.Item != null)
                ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// While the boss list is refreshing it returns at once. Otherwise it only shows an error
        /// alert with a fixed message and never contacts the server.
        /// </summary>
        public async Task DeleteOrder(int id, ViewCell cell, int a)
        {
            if (CSList_BossOrderBusiness.IsRefreshing) return;
            await DisplayAlert(I18n.CurrentI18n["errorMessage"], "暂未开通", "OK");
            return;
        }

        /// <summary>
        /// Returns "Success", "Failed", an empty string when an input is rejected, or the non-null
        /// string from ALBETIA_GetBlendString. Callers must tell "" apart from "Failed".
        /// </summary>
        private string CheckSign(string order_id, int pay_way, int fair, string out_trade_no)
        {
            // The two branches differ: a Google Play release skips the input checks, passes a null
            // sign and never consults ALBETIA_GetBlendString.
            if (AppStatic.IsGooglePlayRelease)
            {
                // fair + "" turns the amount into text, for example 6 gives "6".
                var result = AppStatic.FairCheckFunc(fair + "", null, out_trade_no);
                // Any check result other than 1 counts as a failure.
                if (result != 1)
                {

                    return "Failed";
                }

            }
            else
            {
                // Each rejected input returns "" before any signing. pay_way must be 1, 2 or 3,
                // and fair may be negative but not 0.
                if (string.IsNullOrEmpty(order_id)) return "";
                if (pay_way != 1 && pay_way != 2 && pay_way != 3) return "";
                if (fair == 0) return "";
                if (string.IsNullOrEmpty(out_trade_no)) return "";
                // The amount is scaled by 100 before signing, for example fair 6 gives 600. In the
                // default unchecked context, a fair above int.MaxValue / 100 wraps around.
                var base64jiami = AppStatic.StaticGenerateOrderSign(order_id, pay_way, fair * 100, out_trade_no);
                // The generated sign goes to the check together with the unscaled amount text and
                // the trade number.
                var result = AppStatic.FairCheckFunc(fair + "", base64jiami, out_trade_no);
                if (result != 1)
                {

                    return "Failed";
                }
                // A non-null return here replaces "Success" as the method's result.
                var errID = AppStatic.ALBETIA_GetBlendString(order_id);
                if (errID != null)
                {
                    return errID;
                }
            }
            return "Success";
        }

        /// <summary>
        /// Builds one order row entirely in code. Every binding path names a property of the item
        /// the ListView sets as the cell's BindingContext, which the nested views inherit.
        /// </summary>
        private ViewCell CreateBossOrderCell()
        {
            var darkText = Color.FromHex("#141418");
            var grayText = Color.FromHex("#97979F");
            var lineColor = Color.FromHex("#E7EAF0");
            var paleColor = Color.FromHex("#C9C9CE");
            var blueColor = Color.FromHex("#2C9EFF");
            var redColor = Color.FromHex("#E2442B");

            // Each action starts hidden, and this trigger shows
            // it only while the bound property equals value. Once the value no longer matches, the
            // trigger's setter is undone and IsVisible goes back to what the control was built
            // with. The comparison is against the string form, so "0" matches a numeric 0 as well.
            DataTrigger VisibleWhen(Type targetType, string path, string value)
            {
                // The path is resolved against the target element's inherited BindingContext,
                // meaning the order item of the row.
                var trigger = new DataTrigger(targetType) { Binding = new Binding(path, BindingMode.TwoWay), Value = value };
                trigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                return trigger;
            }

            // The tap's CommandParameter is bound to order_id, so the handler can read that row's
            // id from the Parameter of the tap event args.
            TapGestureRecognizer OrderTap(EventHandler handler)
            {
                var tap = new TapGestureRecognizer();
                tap.Tapped += handler;
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "order_id");
                return tap;
            }

            // A 60x60 image inside a frame with corner radius 30, half its size, and clipping on,
            // so the image shows as a circle.
            Frame RoundImage(string path, double x)
            {
                var image = new CachedImage { HeightRequest = 60, WidthRequest = 60, Aspect = Aspect.AspectFit };
                image.SetBinding(CachedImage.SourceProperty, path);
                var frame = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = 0,
                    HeightRequest = 60,
                    WidthRequest = 60,
                    CornerRadius = 30,
                    Content = image
                };
                // Flags None means x and the 60x60 size are absolute units, not proportions of the
                // layout.
                AbsoluteLayout.SetLayoutBounds(frame, new Rectangle(x, 0, 60, 60));
                AbsoluteLayout.SetLayoutFlags(frame, AbsoluteLayoutFlags.None);
                return frame;
            }

            // An 80x24 pill with corner radius 12, half its height, whose border and text share
            // one color.
            Frame ActionFrame(string text, Color color, bool visible)
            {
                return new Frame
                {
                    HasShadow = false,
                    IsVisible = visible,
                    Padding = 0,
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

            // The 90-wide layout overlaps two 60-wide circles: the icon sits at x 30 to 90 and the
            // avatar at 0 to 60, and the avatar is added second, so it draws on top.
            var avatars = new AbsoluteLayout { WidthRequest = 90, HeightRequest = 60, Margin = new Thickness(14, 16, 10, 12) };
            avatars.Children.Add(RoundImage("product_icon", 30));
            avatars.Children.Add(RoundImage("to_user_avatar_url", 0));

            var nickLabel = new Label { TextColor = darkText, FontSize = 14, VerticalOptions = LayoutOptions.Center };
            nickLabel.SetBinding(Label.TextProperty, "to_user_nick_name");
            var productLabel = new Label { TextColor = darkText, FontSize = 14, VerticalOptions = LayoutOptions.Center };
            productLabel.SetBinding(Label.TextProperty, "product_name");
            // Shows "nickname-product" as three labels with no spacing between them.
            var nameRow = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
            nameRow.Children.Add(nickLabel);
            nameRow.Children.Add(new Label { Text = "-", TextColor = darkText, FontSize = 14, VerticalOptions = LayoutOptions.Center });
            nameRow.Children.Add(productLabel);

            var countLabel = new Label { Margin = new Thickness(0, 12, 0, 0), TextColor = grayText, FontSize = 12, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center };
            countLabel.SetBinding(Label.TextProperty, "product_count");
            var countRow = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
            countRow.Children.Add(countLabel);
            // The bound count is followed by a fixed suffix label.
            countRow.Children.Add(new Label { Text = "局", Margin = new Thickness(0, 12, 0, 0), TextColor = grayText, FontSize = 12, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center });

            var productColumn = new StackLayout { Spacing = 0, WidthRequest = 200, Margin = new Thickness(0, 24, 0, 0) };
            productColumn.Children.Add(nameRow);
            productColumn.Children.Add(countRow);

            var payTimeLabel = new Label { TextColor = darkText, FontSize = 14, WidthRequest = 130, Margin = new Thickness(0, 24, 0, 0) };
            payTimeLabel.SetBinding(Label.TextProperty, "pay_time");

            var amountLabel = new Label { TextColor = darkText, FontSize = 14, VerticalOptions = LayoutOptions.Center };
            amountLabel.SetBinding(Label.TextProperty, "amount");
            var amountColumn = new StackLayout { Spacing = 0, WidthRequest = 80, Margin = new Thickness(0, 24, 0, 0) };
            amountColumn.Children.Add(amountLabel);
            // A fixed struck-through price is shown under the bound amount, whatever the amount
            // is.
            amountColumn.Children.Add(new Label { Text = "30币", TextDecorations = TextDecorations.Strikethrough, Margin = new Thickness(0, 12, 0, 0), TextColor = grayText, FontSize = 12, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center });

            var statusLabel = new Label { Margin = new Thickness(0, 24, 0, 0), TextColor = grayText, FontSize = 14, HorizontalOptions = LayoutOptions.EndAndExpand };
            statusLabel.SetBinding(Label.TextProperty, "status_name");
            var statusColumn = new StackLayout { Spacing = 0, WidthRequest = 90 };
            statusColumn.Children.Add(statusLabel);

            // The widths add up to 114 (90 plus 14 and 10 margins) plus 200, 130, 80 and 90, which
            // is 614, just inside the 616-wide body.
            var topRow = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal, HeightRequest = 80 };
            topRow.Children.Add(avatars);
            topRow.Children.Add(productColumn);
            topRow.Children.Add(payTimeLabel);
            topRow.Children.Add(amountColumn);
            topRow.Children.Add(statusColumn);

            // Visible only while status_name is "PayComplete".
            var appraiseFrame = ActionFrame("已评价", paleColor, false);
            appraiseFrame.GestureRecognizers.Add(OrderTap(BtnBossAppraise_Clicked));
            appraiseFrame.Triggers.Add(VisibleWhen(typeof(Frame), "status_name", "PayComplete"));
            var commentTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("status_comment", BindingMode.TwoWay), Value = "0" };
            // While status_comment matches, the label shows another text. When it stops matching,
            // the setter is undone and the built text returns.
            commentTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "待评价" });
            ((Label)appraiseFrame.Content).Triggers.Add(commentTrigger);

            // Visible only while status_name is "PayConfirm".
            var completeFrame = ActionFrame("立即完成", paleColor, false);
            completeFrame.GestureRecognizers.Add(OrderTap(BtnComplete_Clicked));
            completeFrame.Triggers.Add(VisibleWhen(typeof(Frame), "status_name", "PayConfirm"));

            // Built hidden like the other actions, so it shows only while the trigger matches.
            var channelFrame = ActionFrame("进入频道", blueColor, false);
            channelFrame.GestureRecognizers.Add(OrderTap(BtnRoom_Clicked));
            channelFrame.Triggers.Add(VisibleWhen(typeof(Frame), "status_name", "PayOngoing"));

            var payFrame = ActionFrame("立即支付", redColor, false);
            // EndAndExpand pushes this frame to the right within the actions row.
            payFrame.HorizontalOptions = LayoutOptions.EndAndExpand;
            // This one is keyed on the status field, not status_name, so it can show alongside a
            // status_name-driven action.
            payFrame.Triggers.Add(VisibleWhen(typeof(Frame), "status", "0"));

            var cancelFrame = ActionFrame("取消订单", paleColor, false);
            // Two triggers, each setting IsVisible only while its own value matches, so either
            // status shows the frame. status_name holds one value at a time, so the setters never
            // conflict.
            cancelFrame.Triggers.Add(VisibleWhen(typeof(Frame), "status_name", "PayNoPay"));
            cancelFrame.Triggers.Add(VisibleWhen(typeof(Frame), "status_name", "PayWaitConfirm"));

            var deleteImage = new Image
            {
                StyleId = "btnBossDelete",
                Source = "Assets/order_del.png",
                IsVisible = false,
                HeightRequest = 24,
                WidthRequest = 24,
                Margin = new Thickness(0, 8, 12, 0),
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Center
            };
            // The tap passes the row's order_id, not order_id_show, to the delete handler.
            deleteImage.GestureRecognizers.Add(OrderTap(BtnBossDelete_Clicked));
            // The delete icon is built hidden, so these triggers show it only for completed or
            // cancelled orders.
            deleteImage.Triggers.Add(VisibleWhen(typeof(Image), "status_name", "PayComplete"));
            deleteImage.Triggers.Add(VisibleWhen(typeof(Image), "status_name", "PayCancle"));

            // EndAndExpand pushes the whole action group to the right end of the bottom row, after
            // the time and order id.
            var actions = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.EndAndExpand };
            actions.Children.Add(appraiseFrame);
            actions.Children.Add(completeFrame);
            actions.Children.Add(channelFrame);
            actions.Children.Add(payFrame);
            actions.Children.Add(cancelFrame);
            actions.Children.Add(deleteImage);

            var footerTimeLabel = new Label { Margin = new Thickness(0, 12, 10, 0), TextColor = grayText, FontSize = 12, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center };
            // The footer repeats pay_time from the top row, while the id shown is order_id_show.
            footerTimeLabel.SetBinding(Label.TextProperty, "pay_time");
            var orderIdLabel = new Label { Margin = new Thickness(0, 12, 0, 0), TextColor = grayText, FontSize = 12, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center };
            orderIdLabel.SetBinding(Label.TextProperty, "order_id_show");

            var bottomRow = new StackLayout
            {
                Spacing = 0,
                Margin = new Thickness(14, 0, 0, 0),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                HeightRequest = 30
            };
            bottomRow.Children.Add(footerTimeLabel);
            bottomRow.Children.Add(new Label { Text = "订单号:", Margin = new Thickness(0, 12, 6, 0), TextColor = grayText, FontSize = 12, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center });
            bottomRow.Children.Add(orderIdLabel);
            bottomRow.Children.Add(actions);

            // 616 matches the divider and the outer frame, so all three line up.
            var body = new StackLayout { Spacing = 0, WidthRequest = 616 };
            body.Children.Add(topRow);
            body.Children.Add(new BoxView { HeightRequest = 1, WidthRequest = 616, BackgroundColor = lineColor });
            body.Children.Add(bottomRow);

            // The outer frame clips the content to its 4-radius corners, and its vertical margin
            // of 8 spaces consecutive rows apart.
            return new ViewCell
            {
                View = new Frame
                {
                    HasShadow = false,
                    IsClippedToBounds = true,
                    Padding = 0,
                    Margin = new Thickness(0, 8),
                    CornerRadius = 4,
                    BorderColor = lineColor,
                    BackgroundColor = Color.White,
                    WidthRequest = 616,
                    Content = body
                }
            };
        }
    }
}
