/*
 * Code-behind for a bill page that loads and pages through four lists: all bills, top-ups,
 * expenses and money records. Tab taps and tab-position changes set the view model's shared `type`
 * field (0 all, 1 top-up, 2 expense) and then run GetPayCommand or GetPayTypeCommand, so `type`
 * must be set before each command runs. Each list's ItemAppearing handler asks for the next batch
 * when its last row comes into view, while that list's own more-data flag is still true.
 * Withdrawal rows open a detail page for the tapped order id.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using Voice.Helpers;
using Voice.ViewModels;
using Xam.Plugin.TabView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BillAllPage : ContentPage
    {
        /// <summary>
        /// The one view model instance serves as BindingContext and as the command source for every
        /// list on the page.
        /// </summary>
        private BillAllViewModel _viewModel;
        public BillAllPage()
        {
            InitializeComponent();
            // The bill rows show UserBillData's own fields (the XAML rows bind names it lacks).
            lwBills.ItemTemplate = lwTopupBills.ItemTemplate = lwPayBills.ItemTemplate = CreateBillItemTemplate();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = _viewModel = new BillAllViewModel();
            // Gives the view model a back-reference to this page.
            _viewModel.billallpage = this;
            if(_viewModel.User != null)
            {
                var status = Settings.VerStatus;
            }
  
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        protected override void OnAppearing()
        {

            base.OnAppearing();
            // Runs the all-bills load on every appearance without resetting `type`, so the value
            // left by the last tab action stays in place.
            _viewModel.GetPayCommand.Execute(null);
            // Page start and end tracking are paired by the full type name, for example
            // "Voice.Views.BillAllPage".
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }

        /// <summary>
        /// Position 0 triggers nothing here, and only positions 1 (top-ups) and 2 (expenses) reload
        /// through GetPayTypeCommand.
        /// </summary>
        private void TabViewControl_PositionChanged(object sender, Xam.Plugin.TabView.PositionChangedEventArgs e)
        {
            if (e.NewPosition == 1)
            {
                _viewModel.type = 1;
                _viewModel.GetPayTypeCommand.Execute(null);
            }
            else if(e.NewPosition == 2)
            {
                _viewModel.type = 2;
                _viewModel.GetPayTypeCommand.Execute(null);
            }
        }
        /// <summary>
        /// Only EndLoadingAsync clears this flag, and once it is false, reaching the end of the
        /// all-bills list no longer loads more.
        /// </summary>
        public bool HaveMoreList { get; set; } = true;
        private void lwBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            IList li = lwBills.ItemsSource as IList;
            // The next page loads only when the last row appears. With 20 rows, the appearance of
            // index 19 fires the load.
            if (HaveMoreList)
                if (e.ItemIndex == li.Count - 1)
                {
                    _viewModel.type = 0;
                    _viewModel.GetPayCommand.Execute(null);
                }
        }

        /// <summary>
        /// Runs synchronously and stops further loads for the all-bills list only. The other three
        /// flags keep their values.
        /// </summary>
        public void EndLoadingAsync()
        {
            HaveMoreList = false;
        }

        /// <summary>
        /// Nothing in this file sets this flag to false.
        /// </summary>
        public bool HaveMoreList_lwPayBills { get; set; } = true;
        private void lwPayBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            IList li = lwPayBills.ItemsSource as IList;
            if (HaveMoreList_lwPayBills)
                if (e.ItemIndex == li.Count - 1)
                {
                    _viewModel.type = 2;
                    _viewModel.GetPayTypeCommand.Execute(null);
                }
        }


        public bool HaveMoreList_TopupBills { get; set; } = true;
        private void TopupBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            IList li = lwTopupBills.ItemsSource as IList;
            if (HaveMoreList_TopupBills)
                if (e.ItemIndex == li.Count - 1)
                {
                    _viewModel.type = 1;
                    _viewModel.GetPayTypeCommand.Execute(null);
                }
        }


        /// <summary>
        /// Each tap handler leaves exactly one of the four underline views visible. It also toggles
        /// Children[1] of the all, topups and expenses containers to match.
        /// </summary>
        private void All_Tapped(object sender, EventArgs e)
        {
            allDel.IsVisible = true;
            topupsDel.IsVisible = false;
            expensesDel.IsVisible = false;
            refundDel.IsVisible = false;

            all.Children[1].IsVisible = true;
            topups.Children[1].IsVisible = false;
            expenses.Children[1].IsVisible = false;
            _viewModel.type = 0;
            _viewModel.GetPayCommand.Execute(null);
        }

        private void Topups_Tapped(object sender, EventArgs e)
        {
            allDel.IsVisible = false;
            topupsDel.IsVisible = true;
            expensesDel.IsVisible = false;
            refundDel.IsVisible = false;

            all.Children[1].IsVisible = false;
            topups.Children[1].IsVisible = true;
            expenses.Children[1].IsVisible = false;

            _viewModel.type = 1;
            _viewModel.GetPayTypeCommand.Execute(null);
        }

        private void Expenses_Tapped(object sender, EventArgs e)
        {
            allDel.IsVisible = false;
            topupsDel.IsVisible = false;
            expensesDel.IsVisible = true;
            refundDel.IsVisible = false;

            all.Children[1].IsVisible = false;
            topups.Children[1].IsVisible = false;
            expenses.Children[1].IsVisible = true;

            _viewModel.type = 2;
            _viewModel.GetPayTypeCommand.Execute(null);
        }

        private void Refund_Tapped(object sender, EventArgs e)
        {
            allDel.IsVisible = false;
            topupsDel.IsVisible = false;
            expensesDel.IsVisible = false;
            refundDel.IsVisible = true;
            all.Children[1].IsVisible = false;
            topups.Children[1].IsVisible = false;
            // The refund tab has no Children[1] marker of its own, so all three are hidden.
            expenses.Children[1].IsVisible = false;

            // Refund data comes from GetMoneyCommand, which this handler calls without changing
            // `type`.
            _viewModel.GetMoneyCommand.Execute(null);
        }

        public bool HaveMoreList_allmoney { get; set; } = true;
        private void allMoneys_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            IList li = allMoneys.ItemsSource as IList;
            if (HaveMoreList_allmoney)
                if (e.ItemIndex == li.Count - 1)
                {
                    _viewModel.GetMoneyCommand.Execute(null);
                }
        }

        private void WithdrawDeposit_Tapped(object sender, EventArgs e)
        {
            var tap = e as TappedEventArgs;
            // The tap gesture's parameter carries the order id, which is converted to a string for
            // the detail page.
            var orderid = tap.Parameter.ToString();
            WithdrawDepositSliderPage _WithdrawDepositSliderPage = new WithdrawDepositSliderPage();
            _WithdrawDepositSliderPage.orderId = orderid;
            // The push is not awaited, so the handler returns before navigation completes.
            this.Navigation.PushAsync(_WithdrawDepositSliderPage);
        }
    }
}
