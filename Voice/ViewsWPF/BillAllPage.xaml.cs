/*
 * Code-behind for a bill list page with three tabs (all, pay and expenditure). Each tab has its
 * own list view, and all three share one BillAllViewModel. Tapping a tab sets the view model's
 * type to 0, 1 or 2, runs a load command and shows only that tab's list. Scrolling near the end of
 * a list loads more of the same type while the view model's matching "more" flag is true. Type 0
 * loads through GetPayCommand, and types 1 and 2 load through GetPayTypeCommand.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.ViewModels;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BillAllPage : ContentPage
    {

        private BillAllViewModel _viewModel;
        private int listcount;
        public BillAllPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            // The binding context is set before the first command runs, so whatever the command
            // fills is already bound to the page.
            BindingContext = _viewModel = new BillAllViewModel();
            // Loads the all-bills list at construction, before the page appears.
            _viewModel.GetPayCommand.Execute(null);
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// EndLoadingAsync clears only this first flag; the two per-list flags below are set
        /// nowhere else in this page.
        /// </summary>
        public bool HaveMoreList { get; set; } = true;
        private void lwBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
        }

        //加载完成
        public void EndLoadingAsync()
        {
            HaveMoreList = false;
        }

        public bool HaveMoreList_TopupBills { get; set; } = true;

        private void TopupBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {

        }


        public bool HaveMoreList_lwPayBills { get; set; } = true;

        private void lwPayBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
        }

        

        private void AllDetail_Tapped(object sender, EventArgs e)
        {
            // Every handler here assigns type immediately before executing a command, and the two
            // always go together in that order.
            _viewModel.type = 0;
            _viewModel.GetPayCommand.Execute(null);

            allListDetail.IsVisible = true;
            payListDetail.IsVisible = false;
            expenditureListDetail.IsVisible = false;
            // The tapped tab's label takes one color and the other two labels share a second
            // color; the same pair is used in each tab handler.
            allText.TextColor = Color.FromHex("#2C9EFF");
            payText.TextColor = Color.FromHex("#696767");
            expenditureText.TextColor = Color.FromHex("#696767");
        }

        private void AllDetailLoad_Tapped(object sender, EventArgs e)
        {
            // Reloads without touching type, so it reuses whatever type the last tap or scroll
            // left behind.
            _viewModel.GetPayCommand.Execute(null);
        }

        private void PayDetail_Tapped(object sender, EventArgs e)
        {
            _viewModel.type = 1;
            _viewModel.GetPayTypeCommand.Execute(null);

            allListDetail.IsVisible = false;
            payListDetail.IsVisible = true;
            expenditureListDetail.IsVisible = false;
            allText.TextColor = Color.FromHex("#696767");
            payText.TextColor = Color.FromHex("#2C9EFF");
            expenditureText.TextColor = Color.FromHex("#696767");
        }

        private void ExpenditureDetail_Tapped(object sender, EventArgs e)
        {
            _viewModel.type = 2;
            _viewModel.GetPayTypeCommand.Execute(null);

            allListDetail.IsVisible = false;
            payListDetail.IsVisible = false;
            expenditureListDetail.IsVisible = true;
            allText.TextColor = Color.FromHex("#696767");
            payText.TextColor = Color.FromHex("#696767");
            expenditureText.TextColor = Color.FromHex("#2C9EFF");
        }

        private void DetailOff_Tapped(object sender, EventArgs e)
        {
        }

        private void lwBills_Scrolled(object sender, ScrolledEventArgs e)
        {
            ListView list = (ListView)sender;
            int num = 0;
            // ItemsSource is only an IEnumerable with no count, so the rows are counted by walking
            // it.
            foreach (var item in list.ItemsSource)
            {
                num++;
            }

            // Loads more once the scroll offset is within 400 units of the estimated content
            // height. For example, 20 rows of height 60 give 1200 - 400 = 800, so any ScrollY
            // above 800 triggers a load. It fires again on each scroll event past that point for
            // as long as isMoreAllBills stays true.
            if (e.ScrollY > (num * list.RowHeight - 400)
                && _viewModel.isMoreAllBills)
            {
                _viewModel.type = 0;
                _viewModel.GetPayCommand.Execute(null);
            }

            else
            {
                Console.WriteLine(e.ScrollY);
            }
        }

        private void lwTopupBills_Scrolled(object sender, ScrolledEventArgs e)
        {

            ListView list = (ListView)sender;
            int num = 0;
            foreach (var item in list.ItemsSource)
            {
                num++;
            }

            // Uses the same threshold as the all list, but is gated by isMoreTopupBill and loads
            // type 1, the pay tab's type.
            if (e.ScrollY > (num * list.RowHeight - 400)
                && _viewModel.isMoreTopupBill)
            {
                _viewModel.type = 1;
                _viewModel.GetPayTypeCommand.Execute(null);
            }
            else
            {
                Console.WriteLine(e.ScrollY);
            }
        }

        private void lwPayBills_Scrolled(object sender, ScrolledEventArgs e)
        {
            ListView list = (ListView)sender;
            int num = 0;
            foreach (var item in list.ItemsSource)
            {
                num++;
            }

            // Uses the same threshold, but is gated by isMorePayBill and loads type 2, the
            // expenditure tab's type.
            if (e.ScrollY > (num * list.RowHeight - 400)
                && _viewModel.isMorePayBill)
            {
                _viewModel.type = 2;
                _viewModel.GetPayTypeCommand.Execute(null);
            }

            else
            {
                Console.WriteLine(e.ScrollY);
            }
        }

        private void lwPayBills_Tapped(object sender, EventArgs e)
        {
            // Repeats the expenditure tab's load without changing which list is visible.
            _viewModel.type = 2;
            _viewModel.GetPayTypeCommand.Execute(null);
        }
    }
}
