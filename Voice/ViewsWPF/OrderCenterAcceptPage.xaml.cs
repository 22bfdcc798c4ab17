/*
 * Shows a boss's orders in a list filtered by status tab and time span, and keeps the current
 * filter in string fields that every load reads. Each tab tap handler highlights its own tab,
 * greys the other tabs, shows one detail panel and stores the tab's status code in both curPage
 * and b_status. It then builds a status/type/duration/ppltype dictionary and runs the view model's
 * LoadBossBillsTypeCommand with it. OnAppearing resets the duration pickers to one week and
 * reloads with the status remembered in curPage. Every click and tap handler first calls
 * Helpers.Helper.IsFastClick(400) and returns without doing anything when that reports true.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCenterAcceptPage : ContentPage
    {
        Dictionary<string, int> BossDictionary = new Dictionary<string, int>();
        Dictionary<string, int> GodDictionary = new Dictionary<string, int>();
        /// <summary>
        /// The same instance becomes the BindingContext in the constructor, so the XAML bindings
        /// and the load commands run here work on one shared view model.
        /// </summary>
        ViewModels.OrderCenterViewModel viewModel;

        public OrderCenterAcceptPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);
            // Per Xamarin.Forms, this sets the back-button text shown on a page pushed on top of
            // this one, not on this page's own bar.
            NavigationPage.SetBackButtonTitle(this, "BK");
            // The chained assignment makes the binding target and the field refer to the same view
            // model object.
            BindingContext = viewModel = new ViewModels.OrderCenterViewModel();
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            if (Helpers.Helper.IsFastClick(400))
            {
                return;
            }
            // PopAsync is not awaited, so the handler returns before the pop animation finishes.
            Navigation.PopAsync();
        }

        /// <summary>
        /// Holds the status code of the selected tab: "-1" all, "0" nullpay, "1" nullconfirm, "2"
        /// confirm and going, "3" nullcomment. It starts at "-1", so the first OnAppearing loads
        /// the all tab.
        /// </summary>
        public string curPage = "-1";
        /// <summary>
        /// OnAppearing copies curPage into this field before its load, and every tap handler writes
        /// it before loading, so the initial "0" is never sent by a load in this file.
        /// </summary>
        public string b_status = "0";
        /// <summary>
        /// b_type and b_ppltype are not changed anywhere in this file, so every load here sends
        /// "god" and "2".
        /// </summary>
        public string b_type = "god";
        /// <summary>
        /// The initial "month" never reaches a load in this file, because OnAppearing replaces it
        /// with "week" before it loads.
        /// </summary>
        public string b_duration = "month";
        public string b_ppltype = "2";
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The pickers and b_duration are reset every time the page appears, so returning from
            // another page always shows and loads the week filter again.
            b_duration = "week";
            durationPicker.SelectedIndex = 0;
            durationPicker.SelectedItem = "近一周订单";
            lwCommentBills_CustomPicker.SelectedItem = "近一周订单";
            lwConfirmBills_CustomPicker.SelectedItem = "近一周订单";
            lwBills_CustomPicker.SelectedItem = "近一周订单";
            lwUnconfirmBills_CustomPicker.SelectedItem = "近一周订单";
            lwServiceDoneBills_CustomPicker.SelectedItem = "近一周订单";
            // On each appearance the list reloads with the status of the tab selected before.
            b_status = curPage;
            // A new dictionary is built for each load, because Dictionary.Add throws
            // ArgumentException when the same key is added twice to one instance.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("status", b_status);
            dic.Add("type", b_type);
            dic.Add("duration", b_duration);
            dic.Add("ppltype", b_ppltype);
            // The filter dictionary is passed as the command parameter. The view model receives
            // the same four keys from every handler in this file.
            viewModel.LoadBossBillsTypeCommand.Execute(dic);
            // Only the all panel's visibility is set here. The other panels keep whatever state
            // the last tap gave them. For example, after a Confirm tap curPage is "2", allDetal is
            // hidden and confirmDetal stays visible.
            allDetal.IsVisible = b_status == "-1";
            // The page is handed to the view model only after the load command has been executed.
            viewModel.orderCenterAcceptPage = this;
        }
        private void WaitButton_Clicked(object sender, EventArgs e)
        {
            if (Helpers.Helper.IsFastClick(400))
            {
                return;
            }
        }

        bool MoreList_LwBills = true;
        bool MoreList_LwAllBills = true;
        bool MoreList_LwCancelBills = true;
        bool MoreList_LwCommentBills = true;
        bool MoreList_LwUnconfirmBills = true;
        bool MoreList_LwConfirmBills = true;
        bool MoreList_LwServiceDoneBills = true;
        private void TabViewControl_PositionChanged(object sender, Xam.Plugin.TabView.PositionChangedEventArgs e)
        {
            var index = e.NewPosition;
        }

        void Button_Clicked(object sender, System.EventArgs e)
        {
            if (Helpers.Helper.IsFastClick(400))
            {
                return;
            }
        }
        private void BtnBossDelete_Clicked(object sender, EventArgs e)
        {
            if (Helpers.Helper.IsFastClick(400))
            {
                return;
            }
        }
        private void BtnBossAppraise_Clicked(object sender, EventArgs e)
        {
            if (Helpers.Helper.IsFastClick(400))
            {
                return;
            }
            // Walks five Parent steps up from the tapped Frame to the order card. The cast throws
            // InvalidCastException if the card template nests the button at any other depth.
            var card = (StackLayout)((Frame)sender).Parent.Parent.Parent.Parent.Parent;

            // The card's parent must be the list's ViewCell. Its Height is set and ForceUpdateSize
            // is called so the list measures the row again at 314 instead of keeping the old row
            // height.
            var viewcell = (ViewCell)card.Parent;
            viewcell.Height = 314;
            viewcell.ForceUpdateSize();

            ((Frame)card.Children[1]).IsVisible = true;
            // The card's HeightRequest matches the row height of 314, so the card fills the
            // enlarged cell.
            card.HeightRequest = 314;
            // The cast requires TappedEventArgs, so this handler must be raised by a tap gesture
            // recognizer on the Frame and not by a Button click.
            var parameter = ((TappedEventArgs)e).Parameter;
        }
        private void BtnRoom_Clicked(object sender, EventArgs e)
        {
            if (Helpers.Helper.IsFastClick(400))
            {
                return;
            }
        }
        private void ALL_Tapped(object sender, EventArgs e)
        {
            if (Helpers.Helper.IsFastClick(400))
            {
                return;
            }
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            // Each tab is a StackLayout whose Children[1] is its selection marker. Hiding the
            // others leaves only the tapped tab marked.
            nullpay.Children[1].IsVisible = false;
            nullconfirm.Children[1].IsVisible = false;
            confirm.Children[1].IsVisible = false;
            nullcomment.Children[1].IsVisible = false;
            cancel.Children[1].IsVisible = false;

            // "#97979f" is the grey used for unselected tab text, and "#141418" marks the selected
            // tab.
            nullpaytext.TextColor = Color.FromHex("#97979f");
            nullconfirmtext.TextColor = Color.FromHex("#97979f");
            confirmtext.TextColor = Color.FromHex("#97979f");
            nullcommenttext.TextColor = Color.FromHex("#97979f");
            canceltext.TextColor = Color.FromHex("#97979f");

            // Exactly one detail panel is left visible: all.
            allDetal.IsVisible = true;
            nullpayDetal.IsVisible = false;
            nullconfirmDetal.IsVisible = false;
            confirmDetal.IsVisible = false;
            nullcommentDetal.IsVisible = false;
            cancelDetal.IsVisible = false;
            servicedone.Children[1].IsVisible = false;
            servicedonetext.TextColor = Color.FromHex("#97979f");
            serviceDoneDetal.IsVisible = false;
            // curPage is written along with b_status, so coming back to this page through
            // OnAppearing reloads the all tab ("-1").
            curPage = b_status = "-1";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("status", b_status);
            dic.Add("type", b_type);
            dic.Add("duration", b_duration);
            dic.Add("ppltype", b_ppltype);
            viewModel.LoadBossBillsTypeCommand.Execute(dic);
        }
        private void NullPay_Tapped(object sender, EventArgs e)
        {
            if (Helpers.Helper.IsFastClick(400))
            {
                return;
            }

            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            // Here the all tab is cleared instead of nullpay, which is the tab being selected.
            all.Children[1].IsVisible = false;
            nullconfirm.Children[1].IsVisible = false;
            confirm.Children[1].IsVisible = false;
            nullcomment.Children[1].IsVisible = false;
            cancel.Children[1].IsVisible = false;
            alltext.TextColor = Color.FromHex("#97979f");
            nullconfirmtext.TextColor = Color.FromHex("#97979f");
            confirmtext.TextColor = Color.FromHex("#97979f");
            nullcommenttext.TextColor = Color.FromHex("#97979f");
            canceltext.TextColor = Color.FromHex("#97979f");

            allDetal.IsVisible = false;
            // Only the nullpay panel stays visible.
            nullpayDetal.IsVisible = true;
            nullconfirmDetal.IsVisible = false;
            confirmDetal.IsVisible = false;
            nullcommentDetal.IsVisible = false;
            cancelDetal.IsVisible = false;
            servicedone.Children[1].IsVisible = false;
            servicedonetext.TextColor = Color.FromHex("#97979f");
            serviceDoneDetal.IsVisible = false;

            // Status "0" selects the nullpay orders. It is also the value OnAppearing restores if
            // the page reappears after this tap.
            curPage = b_status = "0";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("status", b_status);
            dic.Add("type", b_type);
            dic.Add("duration", b_duration);
            dic.Add("ppltype", b_ppltype);
            viewModel.LoadBossBillsTypeCommand.Execute(dic);
        }
        private void NullConfirm_Tapped(object sender, EventArgs e)
        {
            if (Helpers.Helper.IsFastClick(400))
            {
                return;
            }

            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            // Every tab marker except nullconfirm is hidden.
            all.Children[1].IsVisible = false;
            nullpay.Children[1].IsVisible = false;
            confirm.Children[1].IsVisible = false;
            nullcomment.Children[1].IsVisible = false;
            cancel.Children[1].IsVisible = false;
            alltext.TextColor = Color.FromHex("#97979f");
            nullpaytext.TextColor = Color.FromHex("#97979f");
            confirmtext.TextColor = Color.FromHex("#97979f");
            nullcommenttext.TextColor = Color.FromHex("#97979f");
            canceltext.TextColor = Color.FromHex("#97979f");

            allDetal.IsVisible = false;
            nullpayDetal.IsVisible = false;
            // Only the nullconfirm panel stays visible.
            nullconfirmDetal.IsVisible = true;
            confirmDetal.IsVisible = false;
            nullcommentDetal.IsVisible = false;
            cancelDetal.IsVisible = false;
            servicedone.Children[1].IsVisible = false;
            servicedonetext.TextColor = Color.FromHex("#97979f");
            serviceDoneDetal.IsVisible = false;
            // Status "1" is sent for this tab and kept in curPage for the next OnAppearing.
            curPage = b_status = "1";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("status", b_status);
            dic.Add("type", b_type);
            dic.Add("duration", b_duration);
            dic.Add("ppltype", b_ppltype);
            viewModel.LoadBossBillsTypeCommand.Execute(dic);
        }
        private void Confirm_Tapped(object sender, EventArgs e)
        {
            if (Helpers.Helper.IsFastClick(400))
            {
                return;
            }
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            // The confirm tab keeps its marker, and all the others are cleared.
            all.Children[1].IsVisible = false;
            nullpay.Children[1].IsVisible = false;
            nullconfirm.Children[1].IsVisible = false;
            nullcomment.Children[1].IsVisible = false;
            cancel.Children[1].IsVisible = false;
            alltext.TextColor = Color.FromHex("#97979f");
            nullpaytext.TextColor = Color.FromHex("#97979f");
            nullconfirmtext.TextColor = Color.FromHex("#97979f");
            nullcommenttext.TextColor = Color.FromHex("#97979f");
            canceltext.TextColor = Color.FromHex("#97979f");

            allDetal.IsVisible = false;
            nullpayDetal.IsVisible = false;
            nullconfirmDetal.IsVisible = false;
            // Only the confirmed panel stays visible.
            confirmDetal.IsVisible = true;
            nullcommentDetal.IsVisible = false;
            cancelDetal.IsVisible = false;
            servicedone.Children[1].IsVisible = false;
            servicedonetext.TextColor = Color.FromHex("#97979f");
            serviceDoneDetal.IsVisible = false;
            // Status "2" is sent, the same code that the Going tab sends.
            curPage = b_status = "2";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("status", b_status);
            dic.Add("type", b_type);
            dic.Add("duration", b_duration);
            dic.Add("ppltype", b_ppltype);
            viewModel.LoadBossBillsTypeCommand.Execute(dic);
        }
        private void Going_Tapped(object sender, EventArgs e)
        {
            if (Helpers.Helper.IsFastClick(400))
            {
                return;
            }
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            // All six named tab markers are hidden here, including confirm, so only the tapped
            // sender keeps its marker.
            all.Children[1].IsVisible = false;
            nullpay.Children[1].IsVisible = false;
            nullconfirm.Children[1].IsVisible = false;
            confirm.Children[1].IsVisible = false;
            nullcomment.Children[1].IsVisible = false;
            cancel.Children[1].IsVisible = false;
            // This handler greys every other tab label and shows the confirmed panel.
            alltext.TextColor = Color.FromHex("#97979f");
            nullpaytext.TextColor = Color.FromHex("#97979f");
            nullconfirmtext.TextColor = Color.FromHex("#97979f");
            confirmtext.TextColor = Color.FromHex("#97979f");
            nullcommenttext.TextColor = Color.FromHex("#97979f");
            canceltext.TextColor = Color.FromHex("#97979f");

            allDetal.IsVisible = false;
            nullpayDetal.IsVisible = false;
            nullconfirmDetal.IsVisible = false;
            // confirmDetal is reused as this tab's panel, because no separate panel is switched on
            // here.
            confirmDetal.IsVisible = true;
            nullcommentDetal.IsVisible = false;
            cancelDetal.IsVisible = false;
            servicedone.Children[1].IsVisible = false;
            servicedonetext.TextColor = Color.FromHex("#97979f");
            serviceDoneDetal.IsVisible = false;
            // Going sends status "2", the same value as Confirm, so both tabs load the same
            // orders, and the confirmed panel, whose list they fill, is shown.
            curPage = b_status = "2";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("status", b_status);
            dic.Add("type", b_type);
            dic.Add("duration", b_duration);
            dic.Add("ppltype", b_ppltype);
            viewModel.LoadBossBillsTypeCommand.Execute(dic);
        }
        /// <summary>
        /// Shows orders with status "3", using the same select, grey, show-panel and load sequence
        /// as the other tab handlers.
        /// </summary>
        private void NullComment_Tapped(object sender, EventArgs e)
        {
            if (Helpers.Helper.IsFastClick(400))
            {
                return;
            }

            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Label)((AbsoluteLayout)((StackLayout)sender).Children[0]).Children[0]).TextColor = Color.FromHex("#141418");
            // Every tab marker except nullcomment is hidden.
            all.Children[1].IsVisible = false;
            nullpay.Children[1].IsVisible = false;
            nullconfirm.Children[1].IsVisible = false;
            confirm.Children[1].IsVisible = false;
            cancel.Children[1].IsVisible = false;
            alltext.TextColor = Color.FromHex("#97979f");
            nullpaytext.TextColor = Color.FromHex("#97979f");
            nullconfirmtext.TextColor = Color.FromHex("#97979f");
            confirmtext.TextColor = Color.FromHex("#97979f");
            canceltext.TextColor = Color.FromHex("#97979f");

            allDetal.IsVisible = false;
            nullpayDetal.IsVisible = false;
            nullconfirmDetal.IsVisible = false;
            confirmDetal.IsVisible = false;
            // Only the nullcomment panel stays visible.
            nullcommentDetal.IsVisible = true;
            cancelDetal.IsVisible = false;
            servicedone.Children[1].IsVisible = false;
            servicedonetext.TextColor = Color.FromHex("#97979f");
            serviceDoneDetal.IsVisible = false;
            // Status "3" is sent and stored in curPage, so a later OnAppearing reloads this tab.
            curPage = b_status = "3";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("status", b_status);
            dic.Add("type", b_type);
            dic.Add("duration", b_duration);
            dic.Add("ppltype", b_ppltype);
            // The duration is whatever OnAppearing last set, "week", because this file has no
            // picker handler that changes b_duration.
            viewModel.LoadBossBillsTypeCommand.Execute(dic);
        }
    }
}
