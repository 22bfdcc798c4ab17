/*
 * Order-center page that loads bills through OrderCenterViewModel and lets the user filter them
 * with a row of seven status tabs. The public fields b_status, b_type, b_duration and b_ppltype
 * hold the query state. OnAppearing, four of the tab handlers and the last-row handler of lwBills
 * each copy these fields into a new dictionary with the keys status, type, duration and ppltype,
 * then run LoadBossBillsTypeCommand with it. Each tab handler highlights its own tab, greys the
 * other six and shows only the matching Detal panel. ALL, NullPay, NullConfirm and Confirm also
 * set b_status and reload the list, while Going, NullComment and Cancel only switch the visuals.
 * Row buttons change one bill through UpdateBillStateCommand or expand a row in place, and the
 * window buttons go through the IWPF dependency service.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Voice.Controls;
using Voice.Views;
using Xam.Plugin.TabView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCenterCSPage : ContentPage
    {
        Dictionary<string, int> BossDictionary = new Dictionary<string, int>();//存储Boss订单view的列表
        Dictionary<string, int> GodDictionary = new Dictionary<string, int>();//存储God订单view的列表
        ViewModels.OrderCenterViewModel viewModel;
        /// <summary>
        /// Starts at "0", but OnAppearing sets it to "-1" before the first load. After that, only
        /// the ALL, NullPay, NullConfirm and Confirm tabs change it, so a later reload or next page
        /// reuses the last of those choices.
        /// </summary>
        public string b_status = "0";//订单状态查询
        /// <summary>
        /// Sent as the "type" key on every list load. No shown code changes it, so every list load
        /// here queries boss bills.
        /// </summary>
        public string b_type = "boss";//查询类型
        public string b_duration = "month";//回话时长查询
        public string b_ppltype ="3";//回话类型查询
        /// <summary>
        /// Set to false at the end of the first OnAppearing. Later appearances therefore reload
        /// with the current filters instead of resetting to the "all" tab.
        /// </summary>
        private bool firstAppearing = true;
        public OrderCenterCSPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetBackButtonTitle(this, "BK");
            // The same instance serves as the XAML binding source and as the target of the
            // commands run here, so data a command loads is what the bound lists display.
            BindingContext = viewModel = new ViewModels.OrderCenterViewModel();
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            // Returns to the previous page on the navigation stack. The task is not awaited, so
            // the handler returns before the pop finishes.
            Navigation.PopAsync();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The page opens on the "all" tab, so the status filter is set to -1 on the first
            // appearance; later appearances keep whatever tab was last chosen.
            if (firstAppearing)
                b_status = "-1";//订单状态查询
            // Every load builds a fresh dictionary from the current fields, so the view model
            // always receives the latest filter values. The four keys are fixed and distinct, so
            // Add cannot hit a duplicate key.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("status", b_status);
            dic.Add("type", b_type);
            dic.Add("duration", b_duration);
            dic.Add("ppltype", b_ppltype);
            // Runs on every appearance, not only the first, so returning to this page from a
            // pushed page reloads the list with the remembered filters.
            viewModel.LoadBossBillsTypeCommand.Execute(dic);
         
            // Only the "all" panel is shown on the first appearance; the other tabs' detail panels
            // keep whatever visibility they had before.
            if (firstAppearing)
            {
                allDetal.IsVisible = true;
                firstAppearing = false;
            }
        }

        private void WaitButton_Clicked(object sender, EventArgs e)
        {

        }

        private void TabViewControl_PositionChanged(object sender, Xam.Plugin.TabView.PositionChangedEventArgs e)
        {
            var position = e.NewPosition;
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

       

        /// <summary>
        /// Expands one list row to show its hidden second section. The sender must be a Frame
        /// nested exactly five parents below a StackLayout whose parent is the ViewCell, and e must
        /// be a TappedEventArgs. Any other XAML shape or a non-tap event fails the casts.
        /// </summary>
        private void BtnBossAppraise_Clicked(object sender, EventArgs e)
        {
            var stack = (StackLayout)((Frame)sender).Parent.Parent.Parent.Parent.Parent;
            var viewCell = (ViewCell)stack.Parent;
            // Setting Height alone does not resize an already rendered row. ForceUpdateSize asks
            // the ListView to measure the cell again at the new height.
            viewCell.Height = 314;
            viewCell.ForceUpdateSize();
            ((Frame)stack.Children[1]).IsVisible = true;
            // Sets the same 314 on the StackLayout, so the row's content and the cell stay the
            // same height.
            stack.HeightRequest = 314;

            // The order id comes from the gesture recognizer's CommandParameter, which reaches the
            // handler as TappedEventArgs.Parameter.
            var orderid = ((TappedEventArgs)e).Parameter;
        }

        private void BtnRoom_Clicked(object sender, EventArgs e)
        {

        }

        private void BtnComplete_Clicked(object sender, EventArgs e)
        {
            // The sender must be a Button whose CommandParameter holds the order id. A null
            // CommandParameter makes ToString fail before any request is built.
            var button = (Button)sender;
            string id = button.CommandParameter.ToString();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("order_id", id);
            // Type and operation are fixed here. Marking a bill as PayComplete ignores b_type and
            // b_status, and only ppltype comes from the page state.
            dic.Add("type", "boss");
            dic.Add("operation", "PayComplete");
            dic.Add("ppltype", b_ppltype);//回话类型   3贵族4国王
            // Sends only the state change. This handler does not reload the list, so any refresh
            // after the update depends on the view model.
            viewModel.UpdateBillStateCommand.Execute(dic);
        }
        
        /// <summary>
        /// The sender must be the tab's StackLayout: child 0 is an AbsoluteLayout whose first child
        /// is the tab Label, and child 1 is the indicator Image. The other six tabs are reached by
        /// their x:Name, which is why each tab handler lists every tab except its own.
        /// </summary>
        private void ALL_Tapped(object sender, EventArgs e)
        {
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            // Child 1 of each tab StackLayout is its indicator. Hiding the other six leaves only
            // the tapped tab marked.
            nullpay.Children[1].IsVisible = false;
            nullconfirm.Children[1].IsVisible = false;
            confirm.Children[1].IsVisible = false;
            going.Children[1].IsVisible = false;
            nullcomment.Children[1].IsVisible = false;
            cancel.Children[1].IsVisible = false;
            // #97979f marks an inactive tab label and #141418 the active one. A new tab must use
            // the same two colours to match.
            nullpaytext.TextColor = Color.FromHex("#97979f");
            nullconfirmtext.TextColor = Color.FromHex("#97979f");
            confirmtext.TextColor = Color.FromHex("#97979f");
            goingtext.TextColor = Color.FromHex("#97979f");
            nullcommenttext.TextColor = Color.FromHex("#97979f");
            canceltext.TextColor = Color.FromHex("#97979f");
            // Only one Detal panel is visible at a time. Every tab handler sets all seven panels
            // explicitly, so the result does not depend on which tab was shown before.
            allDetal.IsVisible = true;
            nullpayDetal.IsVisible = false;
            nullconfirmDetal.IsVisible = false;
            confirmDetal.IsVisible = false;
            goingDetal.IsVisible = false;
            nullcommentDetal.IsVisible = false;
            cancelDetal.IsVisible = false;
            // "-1" is the same value OnAppearing uses on the first load, so tapping ALL reproduces
            // the opening query.
            b_status = "-1";//订单状态查询
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("status", b_status);
            dic.Add("type", b_type);
            dic.Add("duration", b_duration);
            dic.Add("ppltype", b_ppltype);
            viewModel.LoadBossBillsTypeCommand.Execute(dic);
        }
        /// <summary>
        /// Same pattern as ALL_Tapped, but it marks the nullpay tab and queries status "0".
        /// </summary>
        private void NullPay_Tapped(object sender, EventArgs e) 
        {
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            all.Children[1].IsVisible = false;
            nullconfirm.Children[1].IsVisible = false;
            confirm.Children[1].IsVisible = false;
            going.Children[1].IsVisible = false;
            nullcomment.Children[1].IsVisible = false;
            cancel.Children[1].IsVisible = false;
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
            b_status = "0";//订单状态查询
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("status", b_status);
            dic.Add("type", b_type);
            dic.Add("duration", b_duration);
            dic.Add("ppltype", b_ppltype);
            viewModel.LoadBossBillsTypeCommand.Execute(dic);
        }
        /// <summary>
        /// Same pattern, marking the nullconfirm tab and querying status "1".
        /// </summary>
        private void NullConfirm_Tapped(object sender, EventArgs e) 
        {
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            all.Children[1].IsVisible = false;
            nullpay.Children[1].IsVisible = false;
            confirm.Children[1].IsVisible = false;
            going.Children[1].IsVisible = false;
            nullcomment.Children[1].IsVisible = false;
            cancel.Children[1].IsVisible = false;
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
            b_status = "1";//订单状态查询
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("status", b_status);
            dic.Add("type", b_type);
            dic.Add("duration", b_duration);
            dic.Add("ppltype", b_ppltype);
            viewModel.LoadBossBillsTypeCommand.Execute(dic);
        }
        /// <summary>
        /// Same pattern, marking the confirm tab and querying status "2".
        /// </summary>
        private void Confirm_Tapped(object sender, EventArgs e) 
        {
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            all.Children[1].IsVisible = false;
            nullpay.Children[1].IsVisible = false;
            nullconfirm.Children[1].IsVisible = false;
            going.Children[1].IsVisible = false;
            nullcomment.Children[1].IsVisible = false;
            cancel.Children[1].IsVisible = false;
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
            b_status = "2";//订单状态查询
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("status", b_status);
            dic.Add("type", b_type);
            dic.Add("duration", b_duration);
            dic.Add("ppltype", b_ppltype);
            viewModel.LoadBossBillsTypeCommand.Execute(dic);
        }
        /// <summary>
        /// Switches only the tab visuals and the panel, to goingDetal. b_status keeps its previous
        /// value and no load runs, so a later last-row reload in lwBills uses the last status set
        /// by another tab.
        /// </summary>
        private void Going_Tapped(object sender, EventArgs e) {
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            all.Children[1].IsVisible = false;
            nullpay.Children[1].IsVisible = false;
            nullconfirm.Children[1].IsVisible = false;
            confirm.Children[1].IsVisible = false;
            nullcomment.Children[1].IsVisible = false;
            cancel.Children[1].IsVisible = false;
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
        /// Like Going_Tapped, this shows nullcommentDetal without changing b_status or loading
        /// bills.
        /// </summary>
        private void NullComment_Tapped(object sender, EventArgs e) 
        {
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            all.Children[1].IsVisible = false;
            nullpay.Children[1].IsVisible = false;
            nullconfirm.Children[1].IsVisible = false;
            confirm.Children[1].IsVisible = false;
            going.Children[1].IsVisible = false;
            cancel.Children[1].IsVisible = false;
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
        /// Like Going_Tapped, this shows cancelDetal without changing b_status or loading bills.
        /// </summary>
        private void Cancel_Tapped(object sender, EventArgs e) {
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            all.Children[1].IsVisible = false;
            nullpay.Children[1].IsVisible = false;
            nullconfirm.Children[1].IsVisible = false;
            confirm.Children[1].IsVisible = false;
            going.Children[1].IsVisible = false;
            nullcomment.Children[1].IsVisible = false;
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
        /// <summary>
        /// Closing is delegated to the platform IWPF implementation with this page as the target.
        /// An IWPF implementation must be registered with DependencyService for this call to work.
        /// </summary>
        private void BtnClose(object sender, EventArgs e)
        {
            // 使用wpf执行关闭操作
            DependencyService.Get<IWPF>().Close("我的设置", this, true, false);
        }

        /// <summary>
        /// Uses the same title and flag arguments as BtnClose, but calls Mini on the registered
        /// IWPF implementation.
        /// </summary>
        private void BtnMin(object sender, EventArgs e)
        {

            // 使用wpf执行最小化操作
            DependencyService.Get<IWPF>().Mini("我的设置", this, true, false);
        }

        /// <summary>
        /// Loads the next part of the list when the last row appears. For example, with 20 items in
        /// ItemsSource, the row at index 19 triggers a load with the current filters. ItemsSource
        /// must implement IList, because the count is read through that cast.
        /// </summary>
        private void lwBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {

            IList items = lwBills.ItemsSource as IList;
            if (e.ItemIndex == items.Count - 1)
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("status", b_status);
                dic.Add("type", b_type);
                dic.Add("duration", b_duration);
                dic.Add("ppltype", b_ppltype);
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
            // Opens a modal AlertPopPage with the key OFF_CONFIRM and a confirmation message. This
            // handler does not close anything itself.
            Navigation.PushModalAsync(new AlertPopPage("OFF_CONFIRM", "", "您确定要关闭小鲸歌吗？"));
        }
    }
}
