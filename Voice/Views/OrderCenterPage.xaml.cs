/*
 * Shows two order lists side by side: boss bills under the "up" tab and god bills under the "in"
 * tab. Each list is loaded through the view model the first time its tab is shown, pages further
 * when its last row appears, and starts over on pull-to-refresh. Most order buttons build an
 * order_id/type/operation dictionary and pass it to UpdateBillStateCommand, some only after a
 * confirmation dialog. While the page is visible, it turns "billchangestatus" messages from
 * BillService into toasts.
 */
using System;
using System.Collections.Generic;
using Plugins.Toast;
using Voice.Helpers;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PositionChangedEventArgs = Xam.Plugin.TabView.PositionChangedEventArgs;
using Grid = Xamarin.Forms.Grid;
using Point = Xamarin.Forms.Point;
using Rg.Plugins.Popup.Extensions;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCenterPage : ContentPage
    {
       
        private Dictionary<string, int> BossDictionary = new Dictionary<string, int>();
        private Dictionary<string, int> GodDictionary = new Dictionary<string, int>();
        OrderCenterViewModel viewModel;
        public string curPage = "order";
        int NavID = 1;
        /// <summary>
        /// navID 1 opens on the up tab and loads boss bills, and 2 switches to the in tab. Any
        /// other value leaves the default up tab showing with nothing loaded. InitializeComponent
        /// must run before the caption texts are touched, and the view model must be assigned
        /// before LoadPage, which executes its commands.
        /// </summary>
        public OrderCenterPage(int navID = 1)
        {
            this.NavID = navID;
            InitializeComponent();
            // When VerStatus is false, both tab captions are replaced with gift-order wording.
            if (Settings.VerStatus==false)
            {
                this.myuporderText.Text = "送礼订单";
                this.myinorderText.Text = "收礼订单";
            }
            NavigationPage.SetHasNavigationBar(this, true);
            this.BindingContext = viewModel = new OrderCenterViewModel();
            LoadPage();
        }

        
        public void TopBarBack(Object sender, EventArgs e)
        {
            this.Navigation.PopAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Unsubscribing first means a page that appears again holds a single subscription, so
            // each message raises one toast, not one per appearance.
            MessagingCenter.Unsubscribe<BillService, string>(this, "billchangestatus");
            MessagingCenter.Subscribe<BillService, string>(this, "billchangestatus", (sender, arg) =>
            {
                CrossToastPopUp.Current.ShowToastMessage("订单" + arg + "状态已被变更", Plugins.Toast.Abstractions.ToastLength.Short);
            });

            // This page-start call is paired with the page-end call in OnDisappearing, and both
            // use the same type-name string.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Dropping the subscription here stops toasts while another page covers this one;
            // OnAppearing adds it back.
            MessagingCenter.Unsubscribe<BillService, string>(this, "billchangestatus");

            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        private void LoadPage()
        {
            // Puts the page into the up-tab state, the same visual state MyUpOrder_Tapped sets,
            // but without assigning lwMyBossBills.ItemsSource.
            myuporderDetail.IsVisible = true; //默认显示上级订单
            myuporderText.TextColor = Color.FromHex("#141418");//上订单颜色
            myuporder.Children[1].IsVisible = true;//上订单颜色条
            myinorderText.TextColor = Color.FromHex("#97979f");//下订单颜色
            myinorder.Children[1].IsVisible = false;//下订单颜色条
            myinorderDetail.IsVisible = false;//默认显示上级订单

            if (this.NavID==1)
            {
                // The XAML binds lwMyBossBills.ItemsSource to MyBossBills, so MyUpOrder_Tapped and
                // the tab handler see a non-null source and do not run the load again.
                viewModel.LoadBossBillsCommand.Execute(null);
            }
            if (this.NavID==2)
            {
                // Reuses the tab handler to switch to the in tab and lazily load god bills; null
                // arguments are fine because the handler reads neither.
                MyInOrder_Tapped(null, null);
            }
            
            // The view model receives this back-reference only after the initial load command
            // above has been executed.
            viewModel.orderCenterPage = this;
            this.curPage = "order";
        }

        private void WaitButton_Clicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Position 1 shows the god list and any other position shows the boss list. A null
        /// ItemsSource marks a list that was never loaded: the command runs once, and the bound
        /// collection is assigned so later switches skip loading. For example, switching 0→1→0→1
        /// loads god bills a single time.
        /// </summary>
        private void TabViewControl_PositionChanged(object sender, PositionChangedEventArgs e)
        {
            if (e.NewPosition == 1)
            {
                this.lwMyGodBills.IsVisible = true;
                this.lwMyBossBills.IsVisible = false;
                if (this.lwMyGodBills.ItemsSource == null)
                {
                    viewModel.LoadGodBillsCommand.Execute(null);
                    this.lwMyGodBills.ItemsSource = viewModel.MyGodBills;
                }
            }
            else
            {
                this.lwMyGodBills.IsVisible = false;
                this.lwMyBossBills.IsVisible = true;
                if (this.lwMyBossBills.ItemsSource == null)
                {
                    viewModel.LoadBossBillsCommand.Execute(null);
                    this.lwMyBossBills.ItemsSource = viewModel.MyBossBills;
                }
            }
        }
        /// <summary>
        /// These flags start true and are cleared only by the matching EndLoading methods further
        /// down.
        /// </summary>
        private bool MoreList_LwBills = true;
        private bool MoreList_LwAllBills = true;
        private bool MoreList_LwCancelBills = true;
        private bool MoreList_LwCommentBills = true;
        private bool MoreList_LwUnconfirmBills = true;
        private bool MoreList_LwConfirmBills = true;

        private void LwMyBossBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Paging trigger: when the appearing row is the same object as the last entry in the
            // source, the next page is requested. The ItemIndex > 0 check keeps a one-row list
            // from paging; with 20 rows, only row 19 appearing fires the load.
            var datasource = lwMyBossBills.ItemsSource as System.Collections.IList;
            if (datasource != null)
                if (e.Item == datasource[datasource.Count - 1])
                {
                    if (e.ItemIndex > 0)
                    {
                        viewModel.LoadBossBillsCommand.Execute(null);
                    }
                }
        }

        private void LwMyGodBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Same last-row paging rule as the boss list, applied to the god list and its load
            // command.
            var datasource = lwMyGodBills.ItemsSource as System.Collections.IList;
            if (datasource != null)
                if (e.Item == datasource[datasource.Count - 1])
                {
                    if (e.ItemIndex > 0)
                    {
                        viewModel.LoadGodBillsCommand.Execute(null);
                    }
                }
        }



        private void Button_Clicked(object sender, EventArgs e)
        {
        }

        private void BtnBossAppraise_Clicked(object sender, EventArgs e)
        {
        }

        private void BtnRoom_Clicked(object sender, EventArgs e)
        {
        }

        private void BtnComplete_Clicked(object sender, EventArgs e)
        {
            // CommandParameter carries the order id. This sends boss/PayComplete immediately,
            // unlike btnBossComplete_Clicked, which asks first.
            string order_id = (((Button)sender).CommandParameter).ToString();
            Dictionary<string, string> keys = new Dictionary<string, string>();
            keys.Add("order_id", order_id);
            keys.Add("type", "boss");
            keys.Add("operation", "PayComplete");
            viewModel.UpdateBillStateCommand.Execute(keys);
        }

        /// <summary>
        /// Switches to the up tab by swapping text colours and the Children[1] underline bars of
        /// the two headers. It loads boss bills only if the list has no source yet.
        /// </summary>
        private void MyUpOrder_Tapped(object sender, EventArgs e)
        {
            myuporderDetail.IsVisible = true;
            myuporderText.TextColor = Color.FromHex("#141418");
            myuporder.Children[1].IsVisible = true;
            myinorderText.TextColor = Color.FromHex("#97979f");
            myinorder.Children[1].IsVisible = false;
            myinorderDetail.IsVisible = false;

            if (this.lwMyBossBills.ItemsSource == null)
            {
                viewModel.LoadBossBillsCommand.Execute(null);
                lwMyBossBills.ItemsSource = viewModel.MyBossBills;
            }
        }

        /// <summary>
        /// Mirror of MyUpOrder_Tapped for the in tab and the god list.
        /// </summary>
        private void MyInOrder_Tapped(object sender, EventArgs e)
        {
            myinorderDetail.IsVisible = true;
            myinorderText.TextColor = Color.FromHex("#141418");
            myinorder.Children[1].IsVisible = true;

            myuporderText.TextColor = Color.FromHex("#97979f");
            myuporder.Children[1].IsVisible = false;
            myuporderDetail.IsVisible = false;

            if (lwMyGodBills.ItemsSource == null)
            {
                viewModel.LoadGodBillsCommand.Execute(null);
                lwMyGodBills.ItemsSource = viewModel.MyGodBills;
            }
        }

        private void btnConfirm_Clicked(object sender, EventArgs e)
        {
            // Sends god/PayConfirm for the order with no confirmation dialog.
            string order_id = (((Button)sender).CommandParameter).ToString();
            Dictionary<string, string> keys = new Dictionary<string, string>();
            keys.Add("order_id", order_id);
            keys.Add("type", "god");
            keys.Add("operation", "PayConfirm");
            viewModel.UpdateBillStateCommand.Execute(keys);
        }

        private void btnDelete_Clicked(object sender, EventArgs e)
        {
        }

        private async void btnCancel_Clicked(object sender, EventArgs e)
        {
        }

        private void btnComment_Clicked(object sender, EventArgs e)
        {
        }


        private async void BtnBossDelete_Clicked(object sender, EventArgs e)
        {
            string order_id = (((Button)sender).CommandParameter).ToString();
            // DisplayAlert returns true only for the first button; choosing the second does
            // nothing, so no update command is issued.
            var result = await DisplayAlert("", "您确定要删除该订单吗？", "确定", "取消");
            if(result == true)
            {            
                Dictionary<string, string> keys = new Dictionary<string, string>();
                keys.Add("order_id", order_id);
                keys.Add("type", "boss");
                keys.Add("operation", "Delete");
                viewModel.UpdateBillStateCommand.Execute(keys);
            }
        }

        private async void btnBossCancel_Clicked(object sender, EventArgs e)
        {
            string order_id = (((Button)sender).CommandParameter).ToString();
            var result = await DisplayAlert("", "您确定要取消该订单吗？", "确定", "取消");
            if (result == true)
            {
                Dictionary<string, string> keys = new Dictionary<string, string>();
                keys.Add("order_id", order_id);
                keys.Add("type", "boss");
                // The operation string "PayCancle" is sent exactly as written, and the god cancel
                // handler uses the same string.
                keys.Add("operation", "PayCancle");
                viewModel.UpdateBillStateCommand.Execute(keys);
            }
        }

        private async void btnBossComplete_Clicked(object sender, EventArgs e)
        {
            string order_id = (((Button)sender).CommandParameter).ToString();
            // Warns that completing pays the other party, then sends the same boss/PayComplete
            // dictionary as BtnComplete_Clicked.
            var result = await DisplayAlert("", "确认完成后，将付款给对方，您确定要完成该订单吗？", "确定", "取消");
            if (result == true)
            {
                Dictionary<string, string> keys = new Dictionary<string, string>();
                keys.Add("order_id", order_id);
                keys.Add("type", "boss");
                keys.Add("operation", "PayComplete");
                viewModel.UpdateBillStateCommand.Execute(keys);
            }
        }

        private void btnBossPay_Clicked(object sender, EventArgs e)
        {
            string order_id = (((Button)sender).CommandParameter).ToString();
            // The pay popup opens only for a non-empty order id, with the remaining constructor
            // arguments fixed as shown.
            if (!string.IsNullOrEmpty(order_id))
            {
                var payPage = new PayPage(null, DateTime.Now.ToString(), 1, 1, "", order_id,0);
                Navigation.PushPopupAsync(payPage);
            }
        }

        private async void btnGodCancel_Clicked(object sender, EventArgs e)
        {
            string order_id = (((Button)sender).CommandParameter).ToString();
            var result = await DisplayAlert("", "您确定要取消该订单吗？", "确定", "取消");
            if (result == true)
            {
                Dictionary<string, string> keys = new Dictionary<string, string>();
                keys.Add("order_id", order_id);
                keys.Add("type", "god");
                keys.Add("operation", "PayCancle");
                viewModel.UpdateBillStateCommand.Execute(keys);
            }
        }

        private async void btnGodDelete_Clicked(object sender, EventArgs e)
        {
            string order_id = (((Button)sender).CommandParameter).ToString();
            var result = await DisplayAlert("", "您确定要删除该订单吗？", "确定", "取消");
            if (result == true)
            {
                Dictionary<string, string> keys = new Dictionary<string, string>();
                keys.Add("order_id", order_id);
                keys.Add("type", "god");
                keys.Add("operation", "Delete");
                viewModel.UpdateBillStateCommand.Execute(keys);
            }
        }

        private async void btnGodComplete_Clicked(object sender, EventArgs e)
        {
            string order_id = (((Button)sender).CommandParameter).ToString();
            // Completing on the god side sends PayServiceDone rather than the boss side's
            // PayComplete.
            var result = await DisplayAlert("", "您确定要完成服务吗？", "确定", "取消");
            if (result == true)
            {
                Dictionary<string, string> keys = new Dictionary<string, string>();
                keys.Add("order_id", order_id);
                keys.Add("type", "god");
                keys.Add("operation", "PayServiceDone");
                viewModel.UpdateBillStateCommand.Execute(keys);
            }
        }

        private void btnCheckComment_Clicked(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Each EndLoading method clears one MoreList flag and has no other effect.
        /// </summary>
        public void EndLoadingLwBillsAsync()
        {
            MoreList_LwBills = false;
        }

        public void EndLoadingLwAllBillsAsync()
        {
            MoreList_LwAllBills = false;
        }

        public void EndLoadingLwCancelBillsAsync()
        {
            MoreList_LwCancelBills = false;
        }

        public void EndLoadingLwCommentBillsAsync()
        {
            MoreList_LwCommentBills = false;
        }

        public void EndLoadingLwUnconfirmBillsAsync()
        {
            MoreList_LwUnconfirmBills = false;
        }

        public void EndLoadingLwConfirmBillsAsync()
        {
            MoreList_LwConfirmBills = false;
        }

        private void Avatar_Tapped(object sender, EventArgs e)
        {
            // The tap parameter becomes the user id. Convert.ToInt32 returns 0 for null and throws
            // FormatException for non-numeric text.
            int uid = Convert.ToInt32(((TappedEventArgs)e).Parameter);
            Navigation.PushAsync(new AboutMePage(uid));
        }

        private void lwMyBossBills_Refreshing(object sender, EventArgs e)
        {

            // Clearing the list and resetting PageIndex_BOOS to 0 makes the next load start from
            // the first page. isFreshing is true only while Execute runs and is set back to false
            // as soon as it returns.
            viewModel.MyBossBills.Clear();
            viewModel.PageIndex_BOOS = 0;
            viewModel.isFreshing = true;
            viewModel.LoadBossBillsCommand.Execute(null);
            viewModel.isFreshing = false;

        }

        private void lwMyGodBills_Refreshing(object sender, EventArgs e)
        {

            // Same reset for the god list through PageIndex_GOD, but unlike the boss refresh, it
            // leaves isFreshing untouched.
            viewModel.MyGodBills.Clear();
            viewModel.PageIndex_GOD = 0;
            viewModel.LoadGodBillsCommand.Execute(null);

        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

        }

        private void Kanyikan_Tapped(object sender, EventArgs e)
        {
            // The tap parameter's string form is passed unchanged to BargainPage.
            var simple = ((TappedEventArgs)e).Parameter.ToString();
            Navigation.PushAsync(new BargainPage(simple));
        }
    }
}
