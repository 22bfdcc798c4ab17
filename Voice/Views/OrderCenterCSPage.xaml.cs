/*
 * Code-behind for an order list page with seven status tabs: all, nullpay, nullconfirm, confirm,
 * going, nullcomment and cancel. Tapping a tab shows that tab's Detal panel, shows its indicator
 * image and dark label, and greys the other six; the all, nullpay, nullconfirm and confirm taps
 * also ask OrderCenterViewModel to load bills. The filter sent to the view model lives in the
 * public b_status, b_type, b_duration and b_ppltype fields, and lwBills_ItemAppearing reuses them
 * to load more rows when the last row scrolls into view. Row buttons find their own row by walking
 * up the visual tree from the sender.
 */
using System;
using System.Collections.Generic;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCenterCSPage : ContentPage
    {
        Dictionary<string, int> BossDictionary = new Dictionary<string, int>();
        Dictionary<string, int> GodDictionary = new Dictionary<string, int>();
        OrderCenterViewModel viewModel;
        /// <summary>
        /// Status filter as a string code. It defaults to "0", the same code NullPay_Tapped sets,
        /// and only the NullPay, NullConfirm and Confirm taps overwrite it; lwBills_ItemAppearing
        /// sends whatever value it currently holds.
        /// </summary>
        public string b_status = "0";
        /// <summary>
        /// Nothing on this page reassigns b_type, b_duration or b_ppltype, so every request built
        /// here sends "boss", "month" and "3".
        /// </summary>
        public string b_type = "boss";
        public string b_duration = "month";
        public string b_ppltype = "3";
        /// <summary>
        /// The page creates its own view model rather than receiving one, so each new instance
        /// starts with fresh bill data.
        /// </summary>
        public OrderCenterCSPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetBackButtonTitle(this, "BK");

            // BindingContext and the viewModel field hold the same instance, so XAML bindings and
            // the commands run from code-behind work on the same collections.
            BindingContext = viewModel = new OrderCenterViewModel();
        }

        public void TopBarBack(Object sender, EventArgs e)
        {
            // The PopAsync task is not awaited, so the handler returns before the pop animation
            // finishes.
            Navigation.PopAsync();
        }



        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The list is reloaded every time the page appears, so returning from another page
            // shows current orders.
            // The "all" tab is selected on appear, so its panel, indicator and label colour match
            // the reloaded list.
            ALL_Tapped(all, EventArgs.Empty);

            // Reports the start of the page with its full type name; OnDisappearing reports the
            // end with the same string, so the two calls pair up.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Uses GetType().ToString(), matching the name passed in OnAppearing.
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }

        private void WaitButton_Clicked(object sender, EventArgs e)
        {

        }

        private void TabViewControl_PositionChanged(object sender, Xam.Plugin.TabView.PositionChangedEventArgs e)
        {
            var newPosition = e.NewPosition;
        }

        private void LwMyBossBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {

        }

        private void LwMyGodBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {

        }

        private void Button_Clicked(object sender, EventArgs e)
        {
        }

        private void BtnBossDelete_Clicked(object sender, EventArgs e)
        {
        }

        private void BtnBossAppraise_Clicked(object sender, EventArgs e)
        {
            // Walks up from the tapped Frame: two Parent steps to an Element, then three more to
            // the row's outer StackLayout. The cast throws if the item template's nesting depth
            // changes.
            StackLayout overallPanel = (StackLayout)(((Element)((Frame)sender).Parent.Parent).Parent.Parent.Parent);
            ViewCell cell = (ViewCell)overallPanel.Parent;
            // ForceUpdateSize makes the ListView re-measure the row, so the new 314 height takes
            // effect instead of the cached row size.
            cell.Height = 314;
            cell.ForceUpdateSize();
            //打开边框
            ((Frame)overallPanel.Children[1]).IsVisible = true;
            //打开评价界面，增加  代码块高度

            overallPanel.HeightRequest = 314;

            // The cast requires e to be TappedEventArgs, so this handler must be raised by a
            // TapGestureRecognizer rather than a Button Clicked event.
            var parameter = ((TappedEventArgs)e).Parameter;
        }

        private void BtnRoom_Clicked(object sender, EventArgs e)
        {
        }

        private void BtnComplete_Clicked(object sender, EventArgs e)
        {
            // The button's CommandParameter must carry the order id; ToString is called on it
            // directly, so it has to be set in the item template.
            string order_id = ((Button)sender).CommandParameter.ToString();
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("order_id", order_id);
            param.Add("type", "boss");
            param.Add("operation", "PayComplete");
            param.Add("ppltype", b_ppltype);
            // The dictionary is passed as the command parameter, and the view model reads the
            // order_id, type, operation and ppltype keys from it.
            viewModel.UpdateBillStateCommand.Execute(param);
        }

        /// <summary>
        /// Every tab handler relies on the same layout: each tab is a StackLayout whose Children[0]
        /// is an AbsoluteLayout with the label as its first child, and whose Children[1] is the
        /// indicator Image. The tapped tab is reached through sender and the others through their
        /// x:Name fields. OnAppearing passes `all` as sender, so `all` must have this shape too.
        /// </summary>
        private void ALL_Tapped(object sender, EventArgs e)
        {
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            ((Image)nullpay.Children[1]).IsVisible = false;
            ((Image)nullconfirm.Children[1]).IsVisible = false;
            ((Image)confirm.Children[1]).IsVisible = false;
            ((Image)going.Children[1]).IsVisible = false;
            ((Image)nullcomment.Children[1]).IsVisible = false;
            ((Image)cancel.Children[1]).IsVisible = false;
            // Unselected labels use #97979f and the selected label uses #141418; each handler
            // greys exactly the six labels it did not highlight.
            nullpaytext.TextColor = Color.FromHex("#97979f");
            nullconfirmtext.TextColor = Color.FromHex("#97979f");
            confirmtext.TextColor = Color.FromHex("#97979f");
            goingtext.TextColor = Color.FromHex("#97979f");
            nullcommenttext.TextColor = Color.FromHex("#97979f");
            canceltext.TextColor = Color.FromHex("#97979f");
            // Exactly one of the seven Detal panels is visible after any tab handler runs.
            allDetal.IsVisible = true;
            nullpayDetal.IsVisible = false;
            nullconfirmDetal.IsVisible = false;
            confirmDetal.IsVisible = false;
            goingDetal.IsVisible = false;
            nullcommentDetal.IsVisible = false;
            cancelDetal.IsVisible = false;
            // Runs with no filter dictionary and leaves b_status unchanged. On a fresh page,
            // scrolling lwBills to the end after this tab sends status "0".
            viewModel.LoadBossBillsCommand.Execute(null);
        }

        private void NullPay_Tapped(object sender, EventArgs e)
        {
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            ((Image)all.Children[1]).IsVisible = false;
            ((Image)nullconfirm.Children[1]).IsVisible = false;
            ((Image)confirm.Children[1]).IsVisible = false;
            ((Image)going.Children[1]).IsVisible = false;
            ((Image)nullcomment.Children[1]).IsVisible = false;
            ((Image)cancel.Children[1]).IsVisible = false;
            alltext.TextColor = Color.FromHex("#97979f");
            nullconfirmtext.TextColor = Color.FromHex("#97979f");
            confirmtext.TextColor = Color.FromHex("#97979f");
            goingtext.TextColor = Color.FromHex("#97979f");
            nullcommenttext.TextColor = Color.FromHex("#97979f");
            canceltext.TextColor = Color.FromHex("#97979f");
            allDetal.IsVisible = false;
            nullpayDetal.IsVisible = true;
            nullconfirmDetal.IsVisible = false;
            confirmDetal.IsVisible = false;
            goingDetal.IsVisible = false;
            nullcommentDetal.IsVisible = false;
            cancelDetal.IsVisible = false;
            // Setting the field before building the request means later paging in
            // lwBills_ItemAppearing continues with this status.
            b_status = "0";
            // This request carries three keys, status, type and duration, without ppltype, while
            // the NullConfirm and Confirm requests carry four.
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("status", b_status);
            param.Add("type", b_type);
            param.Add("duration", b_duration);
            viewModel.LoadBossBillsTypeCommand.Execute(param);
        }

        private void NullConfirm_Tapped(object sender, EventArgs e)
        {
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            ((Image)all.Children[1]).IsVisible = false;
            ((Image)nullpay.Children[1]).IsVisible = false;
            ((Image)confirm.Children[1]).IsVisible = false;
            ((Image)going.Children[1]).IsVisible = false;
            ((Image)nullcomment.Children[1]).IsVisible = false;
            ((Image)cancel.Children[1]).IsVisible = false;
            alltext.TextColor = Color.FromHex("#97979f");
            nullpaytext.TextColor = Color.FromHex("#97979f");
            confirmtext.TextColor = Color.FromHex("#97979f");
            goingtext.TextColor = Color.FromHex("#97979f");
            nullcommenttext.TextColor = Color.FromHex("#97979f");
            canceltext.TextColor = Color.FromHex("#97979f");
            allDetal.IsVisible = false;
            nullpayDetal.IsVisible = false;
            nullconfirmDetal.IsVisible = true;
            confirmDetal.IsVisible = false;
            goingDetal.IsVisible = false;
            nullcommentDetal.IsVisible = false;
            cancelDetal.IsVisible = false;

            // For example, this tap sends {status:"1", type:"boss", duration:"month", ppltype:"3"}
            // and leaves b_status at "1" for paging.
            b_status = "1";
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("status", b_status);
            param.Add("type", b_type);
            param.Add("duration", b_duration);
            param.Add("ppltype", b_ppltype);
            viewModel.LoadBossBillsTypeCommand.Execute(param);
        }

        private void Confirm_Tapped(object sender, EventArgs e)
        {
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            ((Image)all.Children[1]).IsVisible = false;
            ((Image)nullpay.Children[1]).IsVisible = false;
            ((Image)nullconfirm.Children[1]).IsVisible = false;
            ((Image)going.Children[1]).IsVisible = false;
            ((Image)nullcomment.Children[1]).IsVisible = false;
            ((Image)cancel.Children[1]).IsVisible = false;
            alltext.TextColor = Color.FromHex("#97979f");
            nullpaytext.TextColor = Color.FromHex("#97979f");
            nullconfirmtext.TextColor = Color.FromHex("#97979f");
            goingtext.TextColor = Color.FromHex("#97979f");
            nullcommenttext.TextColor = Color.FromHex("#97979f");
            canceltext.TextColor = Color.FromHex("#97979f");
            allDetal.IsVisible = false;
            nullpayDetal.IsVisible = false;
            nullconfirmDetal.IsVisible = false;
            confirmDetal.IsVisible = true;
            goingDetal.IsVisible = false;
            nullcommentDetal.IsVisible = false;
            cancelDetal.IsVisible = false;

            // Status "2" goes into the field and the request, so the confirm tab and its later
            // paging ask for the same status.
            b_status = "2";
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("status", b_status);
            param.Add("type", b_type);
            param.Add("duration", b_duration);
            param.Add("ppltype", b_ppltype);
            viewModel.LoadBossBillsTypeCommand.Execute(param);
        }

        /// <summary>
        /// This handler changes only the tab visuals and panel visibility; b_status keeps its
        /// previous value, and lwBills_ItemAppearing reuses that value.
        /// </summary>
        private void Going_Tapped(object sender, EventArgs e)
        {
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            ((Image)all.Children[1]).IsVisible = false;
            ((Image)nullpay.Children[1]).IsVisible = false;
            ((Image)nullconfirm.Children[1]).IsVisible = false;
            ((Image)confirm.Children[1]).IsVisible = false;
            ((Image)nullcomment.Children[1]).IsVisible = false;
            ((Image)cancel.Children[1]).IsVisible = false;
            alltext.TextColor = Color.FromHex("#97979f");
            nullpaytext.TextColor = Color.FromHex("#97979f");
            nullconfirmtext.TextColor = Color.FromHex("#97979f");
            confirmtext.TextColor = Color.FromHex("#97979f");
            nullcommenttext.TextColor = Color.FromHex("#97979f");
            canceltext.TextColor = Color.FromHex("#97979f");
            allDetal.IsVisible = false;
            nullpayDetal.IsVisible = false;
            nullconfirmDetal.IsVisible = false;
            confirmDetal.IsVisible = false;
            goingDetal.IsVisible = true;
            nullcommentDetal.IsVisible = false;
            cancelDetal.IsVisible = false;
        }

        /// <summary>
        /// This handler changes only the visuals and panels, with no load request and no change to
        /// b_status.
        /// </summary>
        private void NullComment_Tapped(object sender, EventArgs e)
        {
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            ((Image)all.Children[1]).IsVisible = false;
            ((Image)nullpay.Children[1]).IsVisible = false;
            ((Image)nullconfirm.Children[1]).IsVisible = false;
            ((Image)confirm.Children[1]).IsVisible = false;
            ((Image)going.Children[1]).IsVisible = false;
            ((Image)cancel.Children[1]).IsVisible = false;
            alltext.TextColor = Color.FromHex("#97979f");
            nullpaytext.TextColor = Color.FromHex("#97979f");
            nullconfirmtext.TextColor = Color.FromHex("#97979f");
            confirmtext.TextColor = Color.FromHex("#97979f");
            goingtext.TextColor = Color.FromHex("#97979f");
            canceltext.TextColor = Color.FromHex("#97979f");
            allDetal.IsVisible = false;
            nullpayDetal.IsVisible = false;
            nullconfirmDetal.IsVisible = false;
            confirmDetal.IsVisible = false;
            goingDetal.IsVisible = false;
            nullcommentDetal.IsVisible = true;
            cancelDetal.IsVisible = false;
        }

        /// <summary>
        /// This handler changes only the visuals and panels; the cancel panel shows whatever its
        /// bindings already hold.
        /// </summary>
        private void Cancel_Tapped(object sender, EventArgs e)
        {
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            ((Image)all.Children[1]).IsVisible = false;
            ((Image)nullpay.Children[1]).IsVisible = false;
            ((Image)nullconfirm.Children[1]).IsVisible = false;
            ((Image)confirm.Children[1]).IsVisible = false;
            ((Image)going.Children[1]).IsVisible = false;
            ((Image)nullcomment.Children[1]).IsVisible = false;
            alltext.TextColor = Color.FromHex("#97979f");
            nullpaytext.TextColor = Color.FromHex("#97979f");
            nullconfirmtext.TextColor = Color.FromHex("#97979f");
            confirmtext.TextColor = Color.FromHex("#97979f");
            goingtext.TextColor = Color.FromHex("#97979f");
            nullcommenttext.TextColor = Color.FromHex("#97979f");
            allDetal.IsVisible = false;
            nullpayDetal.IsVisible = false;
            nullconfirmDetal.IsVisible = false;
            confirmDetal.IsVisible = false;
            goingDetal.IsVisible = false;
            nullcommentDetal.IsVisible = false;
            cancelDetal.IsVisible = true;
        }

        private void BtnClose(object sender, EventArgs e)
        {
            // Passes the page and a fixed title string to the platform IWPF service, with the same
            // title and flags that BtnMin uses.
            DependencyService.Get<IWPF>().Close("我的设置", this, true, false);
        }

        private void BtnMin(object sender, EventArgs e)
        {
            // Uses the same arguments as BtnClose but calls Mini on the IWPF service instead of
            // Close.
            DependencyService.Get<IWPF>().Mini("我的设置", this, true, false);
        }

        private void lwBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // The code reads Count without checking for null, so ItemsSource must be set and must
            // implement IList before any item appears.
            var MyBills = lwBills.ItemsSource as System.Collections.IList;

            // The load runs only when the last row appears. With 20 rows, only ItemIndex 19
            // triggers it, and a row scrolled back into view triggers it again.
            if (e.ItemIndex == (MyBills.Count - 1))
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("status", b_status);
                dic.Add("type", b_type);
                dic.Add("duration", b_duration);
                dic.Add("ppltype", b_ppltype);
                // The request is built from the current fields, so it follows whichever status
                // filter the last tap set.
                viewModel.LoadBossBillsTypeCommand.Execute(dic);
            }
        }

        private void lwAllBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {

        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {

        }

        private void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            // Walks from the tapped Label up two parents to a StackLayout, then into its first
            // child, an AbsoluteLayout, whose first child is the Entry; the Entry's text is read
            // as the order id.
            string order_id = ((Entry)((AbsoluteLayout)((StackLayout)((Label)sender).Parent.Parent).Children[0]).Children[0]).Text;
        }
    }
}
