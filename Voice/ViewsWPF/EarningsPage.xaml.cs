/*
 * Shows the earnings history in four sections (all earnings, order income, gift income and
 * withdrawals), each with its own detail panel and list bound to one shared EarningsViewModel.
 * Tapping a section label or changing the tab view shows that section's panel, highlights its
 * label, and runs the matching view-model command. Before GetPayTypeCommand runs, the page writes
 * the view model's type field. Lists ask for more rows in two ways: when the last item appears,
 * gated by page-level HaveMoreList flags, and when scrolling nears an estimated end, gated by the
 * view model's isMore flags.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.ViewModels;
using System.Collections;

namespace Voice.ViewsWPF
{
    /// <summary>
    /// 收益明细
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EarningsPage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor; every handler below executes commands on this same
        /// instance.
        /// </summary>
        private EarningsViewModel _viewModel;

        public EarningsPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            // The view model is set as BindingContext and kept in the field in one expression, so
            // bindings and handlers share one instance. Data is first requested here, before the
            // page appears.
            this.BindingContext = _viewModel = new EarningsViewModel();
            //获取明细
            _viewModel.GetPayCommand.Execute(null);
        }
        /// <summary>
        /// Runs each time the page becomes visible, including on return from the withdrawal page.
        /// It resets the view to the all-earnings panel but requests no new data.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.allEarningsDetail.IsVisible = true;
            this.orderEarningsDetail.IsVisible = false;
            this.giftEarningsDetail.IsVisible = false;
            this.withdrawListDetail.IsVisible = false;
            // Blue marks the selected section label and grey marks the rest; the four tap handlers
            // use the same two colours and must stay in step with this.
            this.allEarnings.TextColor = Color.FromHex("#2C9EFF");
            this.orderEarnings.TextColor = Color.FromHex("#696767");
            this.giftEarnings.TextColor = Color.FromHex("#696767");
            this.withdrawText.TextColor = Color.FromHex("#696767");
        }
        /// <summary>
        /// The navigation task is not awaited, so the handler returns before the pop finishes.
        /// </summary>
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        /// <summary>
        /// 改变分页的事件
        /// </summary>
        void TabViewControl_PositionChanged(object sender, Xam.Plugin.TabView.PositionChangedEventArgs e)
        {
            // Position 0 is not handled and loads nothing. Positions 1 and 2 set type before
            // GetPayTypeCommand. Position 3 runs GetMoneyCommand and leaves type as it was.
            if (e.NewPosition == 1)
            {
                _viewModel.type = 1;
                //下单收入
                _viewModel.GetPayTypeCommand.Execute(null);
            }
            else if (e.NewPosition == 2)
            {
                _viewModel.type = 2;
                //礼物收入
                _viewModel.GetPayTypeCommand.Execute(null);
            }
            else if (e.NewPosition == 3)
            {
                //提现明细
                _viewModel.GetMoneyCommand.Execute(null);
            }

        }

        /// <summary>
        /// 点击跳转到提现界面
        /// </summary>
        private void WithdrawDeposit_Tapped(object sender, EventArgs e)
        {
            // Coming back from this page triggers OnAppearing, which returns the view to the
            // all-earnings panel.
            Navigation.PushAsync(new WithdrawDepositPage());

        }

        /// <summary>
        /// 是否加载更多
        /// </summary>
        public bool HaveMoreList_lwBills { get; set; } = true;

        /// <summary>
        /// 全部收益显示加载中
        /// </summary>
        void lwBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // ItemsSource must implement IList for this cast. A null source makes the Count access
            // throw.
            var listView = ((IList)this.lwBills.ItemsSource);
            // Fires only for the final row. With 20 items, that is the appearance of index 19. The
            // HaveMoreList flags start true and are not changed in this file.
            if (HaveMoreList_lwBills && e.ItemIndex == listView.Count - 1)
            {
                _viewModel.type = 0;
                //加载更多
                _viewModel.GetPayCommand.Execute(null);
            }
        }

        /// <summary>
        /// 是否加载更多
        /// </summary>
        public bool HaveMoreList_lwPayBills { get; set; } = true;


        /// <summary>
        /// 下单收入显示加载中
        /// </summary>
        void lwPayBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var listView = ((IList)this.lwPayBills.ItemsSource);
            if (HaveMoreList_lwPayBills && e.ItemIndex == listView.Count - 1)
            {
                // This list sets type 2 here, while OrderEarnings_Tapped sets 1 before the same
                // command.
                _viewModel.type = 2;
                //加载更多
                _viewModel.GetPayTypeCommand.Execute(null);
            }
        }

        /// <summary>
        /// 是否加载更多
        /// </summary>
        public bool HaveMoreList_allmoney { get; set; } = true;


        /// <summary>
        /// 提现明细显示加载中
        /// </summary>
        void allMoneys_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Withdrawal paging runs GetMoneyCommand without setting type.
            var listView = ((IList)this.allMoneys.ItemsSource);
            if (HaveMoreList_allmoney && e.ItemIndex == listView.Count - 1)
            {
                //加载更多
                _viewModel.GetMoneyCommand.Execute(null);
            }
        }

        /// <summary>
        /// 是否加载更多
        /// </summary>
        public bool HaveMoreList_lwTopupBills { get; set; } = true;

        /// <summary>
        /// 礼物收入显示加载中
        /// </summary>
        void lwTopupBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var listView = ((IList)this.lwTopupBills.ItemsSource);
            if (HaveMoreList_lwTopupBills && e.ItemIndex == listView.Count - 1)
            {
                // Sets type 1 before the shared GetPayTypeCommand.
                _viewModel.type = 1;
                //加载更多
                _viewModel.GetPayTypeCommand.Execute(null);
            }
        }
        /// <summary>
        /// 点击全部收益显示
        /// </summary>
        private void AllEarnings_Tapped(object sender, EventArgs e)
        {
            // Type is not set here, so GetPayCommand runs with whatever type was written last.
            this.allEarningsDetail.IsVisible = true;
            this.orderEarningsDetail.IsVisible = false;
            this.giftEarningsDetail.IsVisible = false;
            this.withdrawListDetail.IsVisible = false;
            this.allEarnings.TextColor = Color.FromHex("#2C9EFF");
            this.orderEarnings.TextColor = Color.FromHex("#696767");
            this.giftEarnings.TextColor = Color.FromHex("#696767");
            this.withdrawText.TextColor = Color.FromHex("#696767");
            _viewModel.GetPayCommand.Execute(null);
        }
        /// <summary>
        /// 点击点击订单收入显示
        /// </summary>
        private void OrderEarnings_Tapped(object sender, EventArgs e)
        {
            this.allEarningsDetail.IsVisible = false;
            this.orderEarningsDetail.IsVisible = true;
            this.giftEarningsDetail.IsVisible = false;
            this.withdrawListDetail.IsVisible = false;
            this.allEarnings.TextColor = Color.FromHex("#696767");
            this.orderEarnings.TextColor = Color.FromHex("#2C9EFF");
            this.giftEarnings.TextColor = Color.FromHex("#696767");
            this.withdrawText.TextColor = Color.FromHex("#696767");
            // Type must be assigned before the command executes, because this command is shared by
            // the order and gift sections.
            _viewModel.type = 1;
            _viewModel.GetPayTypeCommand.Execute(null);
        }

        /// <summary>
        /// 点击点击礼物收入显示
        /// </summary>
        private void GiftEarnings_Tapped(object sender, EventArgs e)
        {
            this.allEarningsDetail.IsVisible = false;
            this.orderEarningsDetail.IsVisible = false;
            this.giftEarningsDetail.IsVisible = true;
            this.withdrawListDetail.IsVisible = false;
            this.allEarnings.TextColor = Color.FromHex("#696767");
            this.orderEarnings.TextColor = Color.FromHex("#696767");
            this.giftEarnings.TextColor = Color.FromHex("#2C9EFF");
            this.withdrawText.TextColor = Color.FromHex("#696767");
            // Same command as the order tab, told apart only by the type value written just
            // before.
            _viewModel.type = 2;
            _viewModel.GetPayTypeCommand.Execute(null);
        }

        /// <summary>
        /// 点击点击提现明细显示
        /// </summary>
        private void WithdrawDetail_Tapped(object sender, EventArgs e)
        {
            this.allEarningsDetail.IsVisible = false;
            this.orderEarningsDetail.IsVisible = false;
            this.giftEarningsDetail.IsVisible = false;
            this.withdrawListDetail.IsVisible = true;
            this.allEarnings.TextColor = Color.FromHex("#696767");
            this.orderEarnings.TextColor = Color.FromHex("#696767");
            this.giftEarnings.TextColor = Color.FromHex("#696767");
            this.withdrawText.TextColor = Color.FromHex("#2C9EFF");
            // Shows the withdrawal panel and requests withdrawal records without touching type.
            _viewModel.GetMoneyCommand.Execute(null);
        }
       


        /// <summary>
        /// The content height is estimated as item count times RowHeight, then 400 is taken off as
        /// a lead margin. For example, 30 rows of height 60 give 1800 − 400 = 1400, so any ScrollY
        /// above 1400 loads more while isMoreLwBill is true. Every scroll event past that point
        /// runs the command again.
        /// </summary>
        private void lwBills_Scrolled(object sender, ScrolledEventArgs e)
        {
            ScrolledEventArgs scrollY = e;
            var tempListView = (ListView)sender;
            var count = 0;
            // ItemsSource is only enumerated here, not cast, so any IEnumerable source can be
            // counted. It is walked fully on each scroll event.
            foreach (var item in tempListView.ItemsSource)
            {
                count++;
            }
            // This handler does not set type before GetPayCommand, unlike AlllwBills_Scrolled,
            // which sets 0 first.
            if (scrollY.ScrollY > (count * tempListView.RowHeight) - 400 && _viewModel.isMoreLwBill)
            {
                //加载更多
                _viewModel.GetPayCommand.Execute(null);
            }
            else
            {

                // Below the threshold the handler only writes the scroll offset to the console.
                Console.WriteLine(scrollY.ScrollY);
            }
        }

        /// <summary>
        /// Same end-of-list estimate as lwBills_Scrolled, gated by isMoreLwTopupBills, and sets
        /// type 1 before paging.
        /// </summary>
        private void lwTopupBills_Scrolled(object sender, ScrolledEventArgs e)
        {
            ScrolledEventArgs scrollY = e;
            var tempListView = (ListView)sender;
            var count = 0;
            foreach (var item in tempListView.ItemsSource)
            {
                count++;
            }
            if (scrollY.ScrollY > (count * tempListView.RowHeight) - 400 && _viewModel.isMoreLwTopupBills)
            {
                _viewModel.type = 1;
                //加载更多
                _viewModel.GetPayTypeCommand.Execute(null);
            }
            else
            {

                Console.WriteLine(scrollY.ScrollY);
            }
        }

        /// <summary>
        /// Same estimate, gated by isMoreLwPayBills, and sets type 2 before paging.
        /// </summary>
        private void lwPayBills_Scrolled(object sender, ScrolledEventArgs e)
        {
            ScrolledEventArgs scrollY = e;
            var tempListView = (ListView)sender;
            var count = 0;
            foreach (var item in tempListView.ItemsSource)
            {
                count++;
            }
            if (scrollY.ScrollY > (count * tempListView.RowHeight) - 400 && _viewModel.isMoreLwPayBills)
            {
                _viewModel.type = 2;
                //加载更多
                _viewModel.GetPayTypeCommand.Execute(null);
            }
            else
            {

                Console.WriteLine(scrollY.ScrollY);
            }
        }

        /// <summary>
        /// Requests the next all-earnings page on a tap, with no more-data flag check and no change
        /// to type.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            //加载下一个
            _viewModel.GetPayCommand.Execute(null);
        }

        /// <summary>
        /// Requests more withdrawal records on a tap, with no flag check.
        /// </summary>
        private void TapGestureAllMoneys_Tapped(object sender, EventArgs e)
        {
            _viewModel.GetMoneyCommand.Execute(null);
        }

        /// <summary>
        /// Same end-of-list estimate as lwBills_Scrolled, with type reset to 0 before
        /// GetPayCommand.
        /// </summary>
        private void AlllwBills_Scrolled(object sender, ScrolledEventArgs e)
        {
            ScrolledEventArgs scrollY = e;
            var tempListView = (ListView)sender;
            var count = 0;
            foreach (var item in tempListView.ItemsSource)
            {
                count++;
            }
            if (scrollY.ScrollY > (count * tempListView.RowHeight) - 400 && _viewModel.isMoreLwBill)
            {
                _viewModel.type = 0;
                //加载更多
                _viewModel.GetPayCommand.Execute(null);
            }
            else
            {

                Console.WriteLine(scrollY.ScrollY);
            }
        }

        /// <summary>
        /// Same estimate, gated by isMoreAllMoney. This is the only withdrawal path that writes
        /// type (1) before GetMoneyCommand.
        /// </summary>
        private void allMoneys_Scrolled(object sender, ScrolledEventArgs e)
        {
            ScrolledEventArgs scrollY = e;
            var tempListView = (ListView)sender;
            var count = 0;
            foreach (var item in tempListView.ItemsSource)
            {
                count++;
            }
            if (scrollY.ScrollY > (count * tempListView.RowHeight) - 400 && _viewModel.isMoreAllMoney)
            {
                _viewModel.type = 1;
                //加载更多
                _viewModel.GetMoneyCommand.Execute(null);
            }
            else
            {

                Console.WriteLine(scrollY.ScrollY);
            }
        }
    }
}
