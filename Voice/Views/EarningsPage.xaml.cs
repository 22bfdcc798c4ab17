/*
 * Shows an earnings screen with four tabs (all, order, gifts, withdraw), each of which switches
 * which list markers are visible and asks EarningsViewModel for data. Each tab handler toggles the
 * markers, then runs a view-model command. The order and gifts paths set the view model's type to
 * 1 or 2 just before GetPayTypeCommand runs. Four ItemAppearing handlers load more rows when the
 * last row of a list shows, gated by public HaveMore flags. On each appearance the page hands
 * itself to the view model, and Umeng start and end calls bracket its visible time.
 */
using Voice.ViewModels;
using Voice.Models;
using Voice.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EarningsPage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and kept across appearances, so its state carries over
        /// when the page is shown again.
        /// </summary>
        EarningsViewModel _viewModel;
        public EarningsPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);

            // The same instance is both the binding context and the target of every command the
            // handlers execute.
            BindingContext = _viewModel = new EarningsViewModel();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Assigned on every appearance, before the all tab's load below runs.
            _viewModel.page = this;
            // Shows the all tab and loads its bills on every appearance, as a tap on it does.
            All_Tapped(this, System.EventArgs.Empty);
            // The withdraw tab is shown only when a user is present and its isgod flag equals 1;
            // the null check keeps a missing user from throwing.
            if (_viewModel.User!=null && _viewModel.User.isgod == 1)
            {
                withdraw.IsVisible = true;
            }
            // Paired with the end call in OnDisappearing, both keyed by the same full type name.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }

        /// <summary>
        /// 返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TopBarBack(object sender, System.EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void WithdrawDeposit_Tapped(object sender, System.EventArgs e)
        {
            WithdrawDepositSliderPage page = new WithdrawDepositSliderPage();
            // The tap gesture's parameter is turned into a string and set as the order id before
            // the new page is pushed.
            page.orderId = ((TappedEventArgs)e).Parameter.ToString();
            Navigation.PushAsync(page);
        }

        /// <summary>
        /// Starts true, and while it is true, reaching the last row asks for more. With 20 rows
        /// loaded, the load fires when ItemIndex 19 appears.
        /// </summary>
        public bool HaveMoreList_lwBills { get; set; } = true;
        private void lwBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var datas = lwBills.ItemsSource as System.Collections.IList;
            if (HaveMoreList_lwBills && e.ItemIndex == datas.Count - 1)
            {
                _viewModel.GetPayCommand.Execute(null);
            }
        }

        public bool HaveMoreList_lwTopupBills { get; set; } = true;
        private void lwTopupBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var datas = lwTopupBills.ItemsSource as System.Collections.IList;
            if (HaveMoreList_lwTopupBills && e.ItemIndex == datas.Count - 1)
            {
                // Type 1 matches Order_Tapped, so scrolling this list fetches more rows of the
                // kind that tab loads.
                _viewModel.type = 1;
                _viewModel.GetPayTypeCommand.Execute(null);
            }
        }

        public bool HaveMoreList_lwPayBills { get; set; } = true;
        private void lwPayBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var datas = lwPayBills.ItemsSource as System.Collections.IList;
            if (HaveMoreList_lwPayBills && e.ItemIndex == datas.Count - 1)
            {
                // Type 2 matches Gifts_Tapped, and it must be set before the command executes.
                _viewModel.type = 2;
                _viewModel.GetPayTypeCommand.Execute(null);
            }

        }

        /// <summary>
        /// Uses GetMoneyCommand, the same command the withdraw tab runs.
        /// </summary>
        public bool HaveMoreList_allmoney { get; set; } = true;
        private void allMoneys_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var datas = allMoneys.ItemsSource as System.Collections.IList;
            if (HaveMoreList_allmoney && e.ItemIndex == datas.Count - 1)
            {
                _viewModel.GetMoneyCommand.Execute(null);
            }
        }

        /// <summary>
        /// Each tab handler shows only its own marker and the second child of its own header, hides
        /// the other three, and then loads that tab's data.
        /// </summary>
        private void All_Tapped(object sender, System.EventArgs e)
        {
            allDel.IsVisible = true;
            orderDel.IsVisible = false;
            giftsDel.IsVisible = false;
            withdrawDel.IsVisible = false;
            all.Children[1].IsVisible = true;
            order.Children[1].IsVisible = false;
            gifts.Children[1].IsVisible = false;
            withdraw.Children[1].IsVisible = false;
            _viewModel.GetPayCommand.Execute(null);
        }

        private void Order_Tapped(object sender, System.EventArgs e)
        {
            allDel.IsVisible = false;
            orderDel.IsVisible = true;
            giftsDel.IsVisible = false;
            withdrawDel.IsVisible = false;
            all.Children[1].IsVisible = false;
            order.Children[1].IsVisible = true;
            gifts.Children[1].IsVisible = false;
            withdraw.Children[1].IsVisible = false;
            // Set before the command executes so that the load runs with the order type.
            _viewModel.type = 1;
            _viewModel.GetPayTypeCommand.Execute(null);
        }

        private void Gifts_Tapped(object sender, System.EventArgs e)
        {
            allDel.IsVisible = false;
            orderDel.IsVisible = false;
            giftsDel.IsVisible = true;
            withdrawDel.IsVisible = false;
            all.Children[1].IsVisible = false;
            order.Children[1].IsVisible = false;
            gifts.Children[1].IsVisible = true;
            withdraw.Children[1].IsVisible = false;
            _viewModel.type = 2;
            _viewModel.GetPayTypeCommand.Execute(null);
        }

        private void Withdraw_Tapped(object sender, System.EventArgs e)
        {
            allDel.IsVisible = false;
            orderDel.IsVisible = false;
            giftsDel.IsVisible = false;
            withdrawDel.IsVisible = true;
            all.Children[1].IsVisible = false;
            order.Children[1].IsVisible = false;
            gifts.Children[1].IsVisible = false;
            withdraw.Children[1].IsVisible = true;
            // Withdraw data comes from GetMoneyCommand rather than from the pay commands the other
            // tabs use.
            _viewModel.GetMoneyCommand.Execute(null);
        }
    }
}
