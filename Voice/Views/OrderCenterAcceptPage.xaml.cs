/*
 * Code-behind for an order-center page that switches between order-status tabs and asks an
 * OrderCenterViewModel, set as its binding context, to load or update boss bills. Each tab handler
 * highlights its own header, greys and hides the indicators of the other headers, shows only its
 * own detail panel and, for some tabs, sends a status/type/duration/ppltype dictionary to
 * LoadBossBillsTypeCommand. The b_ fields are shared filter state: tab and scroll handlers
 * overwrite b_status before each request, while the other three keep their defaults here. Three
 * lists request more rows when their last item appears, until the matching EndLoading method turns
 * that list's flag off. Card handlers find controls by walking fixed parent and child positions of
 * the item templates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Xam.Plugin.TabView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.ViewModels;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCenterAcceptPage : ContentPage
    {
        private Dictionary<string, int> BossDictionary = new Dictionary<string, int>();
        private Dictionary<string, int> GodDictionary = new Dictionary<string, int>();
        /// <summary>
        /// Same instance as the BindingContext; every load and update made from this page goes
        /// through its commands.
        /// </summary>
        OrderCenterViewModel viewModel;
        public OrderCenterAcceptPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            // Sets the back-button text shown on pages pushed on top of this one.
            NavigationPage.SetBackButtonTitle(this, "BK");
            BindingContext = viewModel = new OrderCenterViewModel();
            // Gives the view model a reference to this page, through which the public EndLoading
            // methods below can be reached.
            viewModel.orderCenterAcceptPage = this;
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        /// <summary>
        /// Filter values sent with each typed load request. The tab and scroll handlers rewrite
        /// b_status just before building a request, so it holds whatever the last of them wrote;
        /// b_type, b_duration and b_ppltype are never changed in this page, and b_ppltype also goes
        /// into the complete request.
        /// </summary>
        public string b_status = "0";
        public string b_type = "god";
        public string b_duration = "month";
        public string b_ppltype = "2";
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // All orders are reloaded every time the page appears, including when returning from a
            // pushed page, and the all tab is selected again, with its highlight and its list only.
            ALL_Tapped(all, EventArgs.Empty);
            // Page-start tracking keyed by the runtime type name; OnDisappearing makes the
            // matching page-end call with the same key.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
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
        private void BtnBossAppraise_Clicked(object sender, EventArgs e)
        {
            // Five Parent steps up from the tapped Frame must reach the card StackLayout, and that
            // card's Parent must be the ViewCell; any change to the nesting in the item template
            // makes these casts throw InvalidCastException.
            var card = (StackLayout)((Frame)sender).Parent.Parent.Parent.Parent.Parent;
            var vc = (ViewCell)card.Parent;
            //高度不够无法生成第二个frame
            vc.Height = 314;
            // Makes the list re-measure the row after its Height changed, so the enlarged cell can
            // hold the second Frame that becomes visible next.
            vc.ForceUpdateSize();
            ((Frame)card.Children[1]).IsVisible = true;
            // Card height is kept equal to the new row height of 314 so the card fills the
            // enlarged cell.
            card.HeightRequest = 314;

            // Casting to TappedEventArgs means this handler must be attached to a
            // TapGestureRecognizer on the Frame, which passes its CommandParameter as Parameter.
            var orderId = ((TappedEventArgs)e).Parameter;
        }
        private void BtnRoom_Clicked(object sender, EventArgs e)
        {
        }
        private void BtnComplete_Clicked(object sender, EventArgs e)
        {
            // The button must carry a CommandParameter; a null one makes ToString throw before any
            // request is built.
            var orderId = ((Button)sender).CommandParameter.ToString();
            // Request for UpdateBillStateCommand: the order id, type fixed to "boss", operation
            // "PayComplete" and the current b_ppltype, which is "2" unless changed elsewhere.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("order_id", orderId);
            dictionary.Add("type", "boss");
            dictionary.Add("operation", "PayComplete");
            dictionary.Add("ppltype", b_ppltype);
            this.viewModel.UpdateBillStateCommand.Execute(dictionary);
        }
        /// <summary>
        /// Each tab header is a StackLayout whose child 0 is an AbsoluteLayout holding the caption
        /// Label and whose child 1 is the indicator Image; the casts below rely on that shape, and
        /// OnAppearing passes the all header to this handler directly.
        /// </summary>
        private void ALL_Tapped(object sender, EventArgs e)
        {
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            (nullpay.Children)[1].IsVisible = false;
            (nullconfirm.Children)[1].IsVisible = false;
            (confirm.Children)[1].IsVisible = false;
            (nullcomment.Children)[1].IsVisible = false;
            (cancel.Children)[1].IsVisible = false;
            // Other captions turn grey, so only the tapped header keeps the dark colour set above.
            nullpaytext.TextColor = Color.FromHex("#97979f");
            nullconfirmtext.TextColor = Color.FromHex("#97979f");
            confirmtext.TextColor = Color.FromHex("#97979f");
            nullcommenttext.TextColor = Color.FromHex("#97979f");
            canceltext.TextColor = Color.FromHex("#97979f");
            // Exactly one detail panel is left visible; here the all panel.
            allDetal.IsVisible = true;
            nullpayDetal.IsVisible = false;
            nullconfirmDetal.IsVisible = false;
            confirmDetal.IsVisible = false;
            nullcommentDetal.IsVisible = false;
            cancelDetal.IsVisible = false;
            // Loads through the parameterless LoadBossBillsCommand, so b_status is left as it was
            // and no filter dictionary is sent.
            this.viewModel.LoadBossBillsCommand.Execute(null);
        }
        /// <summary>
        /// Same header and panel switching as ALL_Tapped, for the nullpay tab, followed by a typed
        /// load request.
        /// </summary>
        private void NullPay_Tapped(object sender, EventArgs e)
        {
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            (all.Children)[1].IsVisible = false;
            (nullconfirm.Children)[1].IsVisible = false;
            (confirm.Children)[1].IsVisible = false;
            (nullcomment.Children)[1].IsVisible = false;
            (cancel.Children)[1].IsVisible = false;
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

            // Written to the shared field, not only into the request, so later requests reuse "0"
            // until another handler changes it. Example: after this tap the parameters are status
            // "0", type "god", duration "month", ppltype "2".
            b_status = "0";
            Dictionary<string, string> parameter = new Dictionary<string, string>();
            parameter.Add("status", b_status);
            parameter.Add("type", b_type);
            parameter.Add("duration", b_duration);
            parameter.Add("ppltype", b_ppltype);
            this.viewModel.LoadBossBillsTypeCommand.Execute(parameter);
        }
        /// <summary>
        /// Same switching for the nullconfirm tab; the request differs only in status "1".
        /// </summary>
        private void NullConfirm_Tapped(object sender, EventArgs e)
        {
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            (all.Children)[1].IsVisible = false;
            (nullpay.Children)[1].IsVisible = false;
            (confirm.Children)[1].IsVisible = false;
            (nullcomment.Children)[1].IsVisible = false;
            (cancel.Children)[1].IsVisible = false;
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

            // Stored in the shared field as well, so a later request built from b_status also
            // sends "1".
            b_status = "1";
            Dictionary<string, string> parameter = new Dictionary<string, string>();
            parameter.Add("status", b_status);
            parameter.Add("type", b_type);
            parameter.Add("duration", b_duration);
            parameter.Add("ppltype", b_ppltype);
            this.viewModel.LoadBossBillsTypeCommand.Execute(parameter);
        }
        /// <summary>
        /// Same switching for the confirm tab; the request differs only in status "2".
        /// </summary>
        private void Confirm_Tapped(object sender, EventArgs e)
        {
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            (all.Children)[1].IsVisible = false;
            (nullpay.Children)[1].IsVisible = false;
            (nullconfirm.Children)[1].IsVisible = false;
            (nullcomment.Children)[1].IsVisible = false;
            (cancel.Children)[1].IsVisible = false;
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

            // Stored in the shared field as well, so a later request built from b_status also
            // sends "2".
            b_status = "2";
            Dictionary<string, string> parameter = new Dictionary<string, string>();
            parameter.Add("status", b_status);
            parameter.Add("type", b_type);
            parameter.Add("duration", b_duration);
            parameter.Add("ppltype", b_ppltype);
            this.viewModel.LoadBossBillsTypeCommand.Execute(parameter);
        }
        /// <summary>
        /// Highlights its own header, then hides every other indicator and every detail panel, the
        /// all panel included; no detail panel is made visible and no load is requested.
        /// </summary>
        private void Going_Tapped(object sender, EventArgs e)
        {
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            (all.Children)[1].IsVisible = false;
            (nullpay.Children)[1].IsVisible = false;
            (nullconfirm.Children)[1].IsVisible = false;
            (confirm.Children)[1].IsVisible = false;
            (nullcomment.Children)[1].IsVisible = false;
            (cancel.Children)[1].IsVisible = false;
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
            nullcommentDetal.IsVisible = false;
            cancelDetal.IsVisible = false;
        }
        /// <summary>
        /// Switches headers and shows only the nullcomment panel; no load is requested from this
        /// handler.
        /// </summary>
        private void NullComment_Tapped(object sender, EventArgs e)
        {
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            (all.Children)[1].IsVisible = false;
            (nullpay.Children)[1].IsVisible = false;
            (nullconfirm.Children)[1].IsVisible = false;
            (confirm.Children)[1].IsVisible = false;
            (cancel.Children)[1].IsVisible = false;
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
        }
        /// <summary>
        /// Switches headers and shows only the cancel panel; no load is requested here, and the
        /// cancel list asks for more rows only through lwCancelBills_ItemAppearing with status "4".
        /// </summary>
        private void Cancel_Tapped(object sender, EventArgs e)
        {
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            (all.Children)[1].IsVisible = false;
            (nullpay.Children)[1].IsVisible = false;
            (nullconfirm.Children)[1].IsVisible = false;
            (confirm.Children)[1].IsVisible = false;
            (nullcomment.Children)[1].IsVisible = false;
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
        }
        private void BtnClose(object sender, EventArgs e)
        {
            // Closes the host window through the IWPF platform service, passing this page with the
            // given title and flags.
            DependencyService.Get<IWPF>().Close("我的设置", this, true, false);
        }
        private void BtnMin(object sender, EventArgs e)
        {
            // Minimises the host window through the same service, with the same arguments as
            // BtnClose.
            DependencyService.Get<IWPF>().Mini("我的设置", this, true, false);
        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
        }
        private void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            // The tapped Label sits two levels below the content StackLayout, whose child 0 is an
            // AbsoluteLayout holding the Entry whose text is read next.
            var BossContent = (StackLayout)((Label)sender).Parent.Parent;
            var BossWorkContent = ((Entry)((AbsoluteLayout)BossContent.Children[0]).Children[0]).Text;
        }
        public  void EndLoadingLwBillsAsync()
        {
            // Stops paging for lwBills; nothing in this page sets the flag back to true, so after
            // this call the scroll handler sends no more requests while the page instance lives.
            MoreList_LwBills = false;
        }
        private bool MoreList_LwBills = true;
        private void lwBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            IList list = lwBills.ItemsSource as IList;
            // Requests more only when the last item comes into view. Example: with 10 items,
            // ItemIndex 9 triggers and 8 does not; the ItemIndex > 0 test means a one-item list
            // never triggers.
            if (MoreList_LwBills && e.ItemIndex == list.Count - 1 && e.ItemIndex > 0)
            {
                // Overwrites the shared b_status with "0", so this list's requests use that status
                // whichever tab was tapped last.
                b_status = "0";
                Dictionary<string, string> parameter = new Dictionary<string, string>();
                parameter.Add("status", b_status);
                parameter.Add("type", b_type);
                parameter.Add("duration", b_duration);
                parameter.Add("ppltype", b_ppltype);
                this.viewModel.LoadBossBillsTypeCommand.Execute(parameter);
            }
        }
        public  void EndLoadingLwAllBillsAsync()
        {
            // Stops paging for lwAllBills in the same one-way manner as EndLoadingLwBillsAsync.
            MoreList_LwAllBills = false;
        }
        private bool MoreList_LwAllBills = true;
        private void lwAllBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            IList list = lwAllBills.ItemsSource as IList;
            // Same last-item rule as lwBills: only the final item of a list with two or more
            // entries starts a request.
            if (MoreList_LwAllBills && e.ItemIndex == list.Count - 1 && e.ItemIndex > 0)
            {
                // This list asks for status "-1", also written to the shared field that later
                // typed requests reuse.
                b_status = "-1";
                Dictionary<string, string> parameter = new Dictionary<string, string>();
                parameter.Add("status", b_status);
                parameter.Add("type", b_type);
                parameter.Add("duration", b_duration);
                parameter.Add("ppltype", b_ppltype);
                this.viewModel.LoadBossBillsTypeCommand.Execute(parameter);
            }
        }
        public  void EndLoadingLwCancelBillsAsync()
        {
            // Stops paging for lwCancelBills; the flag is never reset in this page.
            MoreList_LwCancelBills = false;
        }
        private bool MoreList_LwCancelBills = true;
        private void lwCancelBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            IList list = lwCancelBills.ItemsSource as IList;
            // Same last-item rule; a list with a single cancelled order never requests more.
            if (MoreList_LwCancelBills && e.ItemIndex == list.Count - 1 && e.ItemIndex > 0)
            {
                // This list asks for status "4", overwriting the shared field before the request
                // is built.
                b_status = "4";
                Dictionary<string, string> parameter = new Dictionary<string, string>();
                parameter.Add("status", b_status);
                parameter.Add("type", b_type);
                parameter.Add("duration", b_duration);
                parameter.Add("ppltype", b_ppltype);
                this.viewModel.LoadBossBillsTypeCommand.Execute(parameter);
            }
        }
        private bool MoreList_LwCommentBills = true;
        private bool MoreList_LwUnconfirmBills = true;
        private bool MoreList_LwConfirmBills = true;
        private bool MoreList_LwServiceDoneBills = true;

        private async void BtnBossRoom2_Clicked(object sender, EventArgs e)
        {
            var orderId = ((Button)sender).CommandParameter.ToString();
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("order_id", orderId);
            dictionary.Add("type", "member");
            dictionary.Add("ppltype", b_ppltype);
        }

        private void lwAllBills_ItemTapped(object sender, ItemTappedEventArgs e)
        {

        }
    }
}
