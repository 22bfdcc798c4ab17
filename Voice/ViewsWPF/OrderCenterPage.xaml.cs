/*
 * Drives an order list page with six status tabs and a further Going handler. Each tap handler
 * highlights its tab's indicator image and label, shows one detail panel, stores a status code in
 * b_status and curPage, and asks the shared OrderCenterViewModel to load orders with a dictionary
 * of status, type, duration and ppltype. OnAppearing resets the duration pickers, selects the all
 * tab through ALL_Tapped, hands the page to the view model and subscribes to the
 * "billchangestatus" message, and OnDisappearing removes that subscription again. A separate tap
 * handler expands a list row in place to reveal a hidden frame.
 */
using System;
using System.Collections.Generic;
using Voice.Models;
using Voice.ViewModels;
using Voice.Views;
using Voice.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Services;
using FFImageLoading.Forms;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCenterPage : ContentPage
    {
        Dictionary<string, int> BossDictionary = new Dictionary<string, int>();

        Dictionary<string, int> GodDictionary = new Dictionary<string, int>();


        /// <summary>
        /// Created once in the constructor and used both as BindingContext and as the target of
        /// every LoadBossBillsTypeCommand call, so the bound lists and the loads share one
        /// instance.
        /// </summary>
        OrderCenterViewModel viewModel;

        /// <summary>
        /// Set together with b_status by each tap handler, so it holds the status code of the last
        /// selected tab: -1, 0, 1, 2, 3 or 4. The Going handler also stores 2.
        /// </summary>
        public string curPage = "-1";

        /// <summary>
        /// Sent as "status" with every load. The initial "0" is replaced by "-1" when OnAppearing
        /// selects the all tab.
        /// </summary>
        public string b_status = "0";

        /// <summary>
        /// Sent as "type" with every load, and no shown code changes it.
        /// </summary>
        public string b_type = "boss";

        /// <summary>
        /// Sent as "duration" with every load. OnAppearing resets it to "week" with the pickers.
        /// </summary>
        public string b_duration = "month";

        /// <summary>
        /// Sent as "ppltype" with every load, and no shown code changes it.
        /// </summary>
        public string b_ppltype = "1";
        bool MoreList_LwBills = true;
        bool MoreList_LwAllBills = true;
        bool MoreList_LwCancelBills = true;
        bool MoreList_LwCommentBills = true;
        bool MoreList_LwUnconfirmBills = true;
        bool MoreList_LwConfirmBills = true;

        public OrderCenterPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);

            NavigationPage.SetBackButtonTitle(this, "BK");

            // Assigning the same object to viewModel and BindingContext lets the XAML bindings
            // read from the instance that the tap handlers ask to load.
            BindingContext = viewModel = new OrderCenterViewModel();




        }


        /// <summary>
        /// Pops this page off the navigation stack without awaiting the returned task.
        /// </summary>
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }



        /// <summary>
        /// Runs every time the page becomes visible, not only once, so each return to the page
        /// reloads the all list with the week duration.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Resets the duration pickers and b_duration to their first choice on every appearance,
            // so a choice made earlier does not carry over and the list loads what the pickers show.
            b_duration = "week";
            // SelectedItem is matched against each picker's items, so this text must equal one of
            // their entries for the selection to apply.
            durationPicker_allDetal.SelectedIndex = 0;
            durationPicker_allDetal.SelectedItem = "近一周订单";
            durationPicker_cancelDetal.SelectedItem = "近一周订单";
            durationPicker_confirmDetal.SelectedItem = "近一周订单";
            durationPicker_nullcommentDetal.SelectedItem = "近一周订单";
            durationPicker_nullconfirmDetal.SelectedItem = "近一周订单";
            durationPicker_nullpayDetal.SelectedItem = "近一周订单";
            // Each appearance selects the "all" tab and loads its list (-1), as a tap on it does.
            ALL_Tapped(all, null);
            // Gives the view model a reference back to this page. On the first appearance this
            // happens only after ALL_Tapped has already executed the load command.
            viewModel.orderCenterPage = this;
            // Removing any earlier subscription first keeps one handler for this page. OnAppearing
            // may run many times, and MessagingCenter would otherwise call every added handler and
            // show the popup more than once.
            MessagingCenter.Unsubscribe<BillService, string>(this, "billchangestatus");
            MessagingCenter.Subscribe<BillService, string>(this, "billchangestatus", (sender, arg) =>
            {
                // Pushes a modal popup whose message embeds the string sent with the message.
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "订单 " + arg + " 状态已被变更"));
            });

        }
        
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Dropping the subscription here means status-change popups are raised only while this
            // page is on screen.
            MessagingCenter.Unsubscribe<BillService, string>(this, "billchangestatus");
        }

        void WaitButton_Clicked(System.Object sender, System.EventArgs e)
        {
        }

        private void TabViewControl_PositionChanged(object sender, Xam.Plugin.TabView.PositionChangedEventArgs e)
        {
            var pos = e.NewPosition;
        }


        void LwMyBossBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
        }

        void LwMyGodBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
        }

        void Button_Clicked(System.Object sender, System.EventArgs e)
        {
        }
        /// <summary>
        /// Expands a list row to reveal its second frame. The sender must be the tapped Frame,
        /// nested exactly five parents below the StackLayout that is the ViewCell's root view, and
        /// e must be TappedEventArgs. If the XAML nesting changes, the casts yield null and the
        /// next member access throws.
        /// </summary>
        void BtnBossAppraise_Clicked(object sender, EventArgs e)
        {
            var parent = ((sender as Frame).Parent.Parent.Parent.Parent.Parent as StackLayout);
            var parentViewCell = (parent.Parent as ViewCell);
            // Both the cell height and the layout's HeightRequest become 314. ForceUpdateSize
            // makes the list re-measure the row; without it the cell can keep its old height and
            // clip the revealed frame.
            parentViewCell.Height = 314;
            parentViewCell.ForceUpdateSize();
            (parent.Children[1] as Frame).IsVisible = true;
            parent.HeightRequest = 314;
            var param = ((e as TappedEventArgs).Parameter);
        }

        void BtnRoom_Clicked(System.Object sender, System.EventArgs e)
        {
        }
        /// <summary>
        /// Each tab is a StackLayout whose Children[0] is an AbsoluteLayout with the label first,
        /// and whose Children[1] is the indicator image. The handler highlights the sender through
        /// those indexes and clears the other tabs by name. OnAppearing passes the all layout as
        /// sender, so the handler works with a null event argument.
        /// </summary>
        void ALL_Tapped(object sender, EventArgs e)
        {
            ((sender as StackLayout).Children[1] as Image).IsVisible = true;
            ((((sender as StackLayout).Children[0] as AbsoluteLayout).Children as IList<View>)[0] as Label).TextColor = Color.FromHex("#141418");
            (nullpay.Children[1] as Image).IsVisible = false;
            (nullconfirm.Children[1] as Image).IsVisible = false;
            (confirm.Children[1] as Image).IsVisible = false;
            (nullcomment.Children[1] as Image).IsVisible = false;
            (cancel.Children[1] as Image).IsVisible = false;

            // The five other tab labels go back to the shared inactive color. The sender's label
            // was set above through its layout rather than by name.
            nullpaytext.TextColor = Color.FromHex("#97979f");
            nullconfirmtext.TextColor = Color.FromHex("#97979f");
            confirmtext.TextColor = Color.FromHex("#97979f");
            nullcommenttext.TextColor = Color.FromHex("#97979f");
            canceltext.TextColor = Color.FromHex("#97979f");

            // Exactly one of the six detail panels stays visible, the one that matches the tab.
            allDetal.IsVisible = true;
            nullpayDetal.IsVisible = false;
            nullconfirmDetal.IsVisible = false;
            confirmDetal.IsVisible = false;
            nullcommentDetal.IsVisible = false;
            cancelDetal.IsVisible = false;
            // The chained assignment keeps curPage and b_status equal; -1 is the all-orders code.
            curPage = b_status = "-1";
            // A new dictionary is built on each call, so Add never meets an existing key. After
            // OnAppearing the values sent are status -1, type boss, duration week and ppltype 1.
            var param = new Dictionary<string, string>();
            param.Add("status", b_status);
            param.Add("type", b_type);
            param.Add("duration", b_duration);
            param.Add("ppltype", b_ppltype);

            // Every tab handler ends with this same command call; only the dictionary contents
            // differ between tabs.
            viewModel.LoadBossBillsTypeCommand.Execute(param);
        }
        /// <summary>
        /// Follows the ALL_Tapped pattern for the nullpay tab. The all tab is cleared by name here
        /// because it is not the sender.
        /// </summary>
        void NullPay_Tapped(object sender, EventArgs e)
        {

            ((sender as StackLayout).Children[1] as Image).IsVisible = true;
            ((((sender as StackLayout).Children[0] as AbsoluteLayout).Children as IList<View>)[0] as Label).TextColor = Color.FromHex("#141418");
            (all.Children[1] as Image).IsVisible = false;
            (nullconfirm.Children[1] as Image).IsVisible = false;
            (confirm.Children[1] as Image).IsVisible = false;
            (nullcomment.Children[1] as Image).IsVisible = false;
            (cancel.Children[1] as Image).IsVisible = false;

            alltext.TextColor = Color.FromHex("#97979f");
            nullconfirmtext.TextColor = Color.FromHex("#97979f");
            confirmtext.TextColor = Color.FromHex("#97979f");
            nullcommenttext.TextColor = Color.FromHex("#97979f");
            canceltext.TextColor = Color.FromHex("#97979f");

            allDetal.IsVisible = false;
            nullpayDetal.IsVisible = true;
            nullconfirmDetal.IsVisible = false;
            confirmDetal.IsVisible = false;
            nullcommentDetal.IsVisible = false;
            cancelDetal.IsVisible = false;


            // Status 0 is sent for this tab, with whatever duration b_duration holds at the time
            // of the tap.
            curPage = b_status = "0";
            var param = new Dictionary<string, string>();
            param.Add("status", b_status);
            param.Add("type", b_type);
            param.Add("duration", b_duration);
            param.Add("ppltype", b_ppltype);

            viewModel.LoadBossBillsTypeCommand.Execute(param);
        }
        /// <summary>
        /// Follows the ALL_Tapped pattern for the nullconfirm tab, storing status 1.
        /// </summary>
        void NullConfirm_Tapped(object sender, EventArgs e)
        {

            ((sender as StackLayout).Children[1] as Image).IsVisible = true;
            ((((sender as StackLayout).Children[0] as AbsoluteLayout).Children as IList<View>)[0] as Label).TextColor = Color.FromHex("#141418");
            (all.Children[1] as Image).IsVisible = false;
            (nullpay.Children[1] as Image).IsVisible = false;
            (confirm.Children[1] as Image).IsVisible = false;
            (nullcomment.Children[1] as Image).IsVisible = false;
            (cancel.Children[1] as Image).IsVisible = false;

            alltext.TextColor = Color.FromHex("#97979f");
            nullpaytext.TextColor = Color.FromHex("#97979f");
            confirmtext.TextColor = Color.FromHex("#97979f");
            nullcommenttext.TextColor = Color.FromHex("#97979f");
            canceltext.TextColor = Color.FromHex("#97979f");

            allDetal.IsVisible = false;
            nullpayDetal.IsVisible = false;
            nullconfirmDetal.IsVisible = true;
            confirmDetal.IsVisible = false;
            nullcommentDetal.IsVisible = false;
            cancelDetal.IsVisible = false;


            curPage = b_status = "1";
            var param = new Dictionary<string, string>();
            param.Add("status", b_status);
            param.Add("type", b_type);
            param.Add("duration", b_duration);
            param.Add("ppltype", b_ppltype);

            viewModel.LoadBossBillsTypeCommand.Execute(param);
        }
        /// <summary>
        /// Follows the ALL_Tapped pattern for the confirm tab, storing status 2.
        /// </summary>
        void Confirm_Tapped(object sender, EventArgs e)
        {

            ((sender as StackLayout).Children[1] as Image).IsVisible = true;
            ((((sender as StackLayout).Children[0] as AbsoluteLayout).Children as IList<View>)[0] as Label).TextColor = Color.FromHex("#141418");
            (all.Children[1] as Image).IsVisible = false;
            (nullpay.Children[1] as Image).IsVisible = false;
            (nullconfirm.Children[1] as Image).IsVisible = false;
            (nullcomment.Children[1] as Image).IsVisible = false;
            (cancel.Children[1] as Image).IsVisible = false;

            alltext.TextColor = Color.FromHex("#97979f");
            nullpaytext.TextColor = Color.FromHex("#97979f");
            nullconfirmtext.TextColor = Color.FromHex("#97979f");
            nullcommenttext.TextColor = Color.FromHex("#97979f");
            canceltext.TextColor = Color.FromHex("#97979f");

            allDetal.IsVisible = false;
            nullpayDetal.IsVisible = false;
            nullconfirmDetal.IsVisible = false;
            confirmDetal.IsVisible = true;
            nullcommentDetal.IsVisible = false;
            cancelDetal.IsVisible = false;

            curPage = b_status = "2";
            var param = new Dictionary<string, string>();
            param.Add("status", b_status);
            param.Add("type", b_type);
            param.Add("duration", b_duration);
            param.Add("ppltype", b_ppltype);

            viewModel.LoadBossBillsTypeCommand.Execute(param);
        }
        /// <summary>
        /// Unlike the other tab handlers, this one clears all six named tabs, confirm included,
        /// after highlighting the sender. The sender's indicator therefore stays visible only when
        /// the sender is a layout other than those six, with the same child structure.
        /// </summary>
        void Going_Tapped(object sender, EventArgs e)
        {

            ((sender as StackLayout).Children[1] as Image).IsVisible = true;
            ((((sender as StackLayout).Children[0] as AbsoluteLayout).Children as IList<View>)[0] as Label).TextColor = Color.FromHex("#141418");
            (all.Children[1] as Image).IsVisible = false;
            (nullpay.Children[1] as Image).IsVisible = false;
            (nullconfirm.Children[1] as Image).IsVisible = false;
            (confirm.Children[1] as Image).IsVisible = false;
            (nullcomment.Children[1] as Image).IsVisible = false;
            (cancel.Children[1] as Image).IsVisible = false;

            alltext.TextColor = Color.FromHex("#97979f");
            nullpaytext.TextColor = Color.FromHex("#97979f");
            nullconfirmtext.TextColor = Color.FromHex("#97979f");
            confirmtext.TextColor = Color.FromHex("#97979f");
            nullcommenttext.TextColor = Color.FromHex("#97979f");
            canceltext.TextColor = Color.FromHex("#97979f");

            // Only the confirmed panel is shown here, since this list shares status "2" with it.
            allDetal.IsVisible = false;
            nullpayDetal.IsVisible = false;
            nullconfirmDetal.IsVisible = false;
            confirmDetal.IsVisible = true;
            nullcommentDetal.IsVisible = false;
            cancelDetal.IsVisible = false;

            // Shares status 2 with Confirm_Tapped; the extra "going" entry added below is the only
            // difference in what this tab loads.
            curPage = b_status = "2";
            var param = new Dictionary<string, string>();
            param.Add("status", b_status);
            param.Add("type", b_type);
            param.Add("duration", b_duration);
            param.Add("ppltype", b_ppltype);
            param.Add("going","1");//取出进行中的订单
            viewModel.LoadBossBillsTypeCommand.Execute(param);
        }
        /// <summary>
        /// Follows the ALL_Tapped pattern for the nullcomment tab, storing status 3.
        /// </summary>
        void NullComment_Tapped(object sender, EventArgs e)
        {

            ((sender as StackLayout).Children[1] as Image).IsVisible = true;
            ((((sender as StackLayout).Children[0] as AbsoluteLayout).Children as IList<View>)[0] as Label).TextColor = Color.FromHex("#141418");
            (all.Children[1] as Image).IsVisible = false;
            (nullpay.Children[1] as Image).IsVisible = false;
            (nullconfirm.Children[1] as Image).IsVisible = false;
            (confirm.Children[1] as Image).IsVisible = false;
            (cancel.Children[1] as Image).IsVisible = false;

            alltext.TextColor = Color.FromHex("#97979f");
            nullpaytext.TextColor = Color.FromHex("#97979f");
            nullconfirmtext.TextColor = Color.FromHex("#97979f");
            confirmtext.TextColor = Color.FromHex("#97979f");
            canceltext.TextColor = Color.FromHex("#97979f");

            allDetal.IsVisible = false;
            nullpayDetal.IsVisible = false;
            nullconfirmDetal.IsVisible = false;
            confirmDetal.IsVisible = false;
            nullcommentDetal.IsVisible = true;
            cancelDetal.IsVisible = false;

            curPage = b_status = "3";
            var param = new Dictionary<string, string>();
            param.Add("status", b_status);
            param.Add("type", b_type);
            param.Add("duration", b_duration);
            param.Add("ppltype", b_ppltype);

            viewModel.LoadBossBillsTypeCommand.Execute(param);
        }
        /// <summary>
        /// Follows the ALL_Tapped pattern for the cancel tab, storing status 4.
        /// </summary>
        void Cancel_Tapped(object sender, EventArgs e)
        {

            ((sender as StackLayout).Children[1] as Image).IsVisible = true;
            ((((sender as StackLayout).Children[0] as AbsoluteLayout).Children as IList<View>)[0] as Label).TextColor = Color.FromHex("#141418");
            (all.Children[1] as Image).IsVisible = false;
            (nullpay.Children[1] as Image).IsVisible = false;
            (nullconfirm.Children[1] as Image).IsVisible = false;
            (confirm.Children[1] as Image).IsVisible = false;
            (nullcomment.Children[1] as Image).IsVisible = false;

            alltext.TextColor = Color.FromHex("#97979f");
            nullpaytext.TextColor = Color.FromHex("#97979f");
            nullconfirmtext.TextColor = Color.FromHex("#97979f");
            confirmtext.TextColor = Color.FromHex("#97979f");
            nullcommenttext.TextColor = Color.FromHex("#97979f");

            allDetal.IsVisible = false;
            nullpayDetal.IsVisible = false;
            nullconfirmDetal.IsVisible = false;
            confirmDetal.IsVisible = false;
            nullcommentDetal.IsVisible = false;
            cancelDetal.IsVisible = true;

            // Status 4 is the highest code that any handler stores.
            curPage = b_status = "4";
            var param = new Dictionary<string, string>();
            param.Add("status", b_status);
            param.Add("type", b_type);
            param.Add("duration", b_duration);
            param.Add("ppltype", b_ppltype);

            viewModel.LoadBossBillsTypeCommand.Execute(param);
        }
    }
}
