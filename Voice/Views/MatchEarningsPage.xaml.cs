/*
 * Shows earnings records under four tabs (all, in, out, withdraw) that all load through one view
 * model command. Tapping a tab header shows that tab's marker and detail panel, hides the other
 * three, sets CurrentSearchType to the tab's value and runs GetMatchEarningInfoCommand with 0.
 * When a list's last item scrolls into view, its handler sets the same tab value and runs the
 * command with -99. Every handler sets CurrentSearchType just before calling Execute, so the
 * command always sees the filter of the tab or list that triggered it.
 */
using System;
using System.Collections.Generic;
using Voice.Helpers;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    /// <summary>
    /// 收入流水记录
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MatchEarningsPage : ContentPage
    {
        /// <summary>
        /// Created in the constructor and used by every handler, so it is set before any event can
        /// fire.
        /// </summary>
        private MatchEarningsViewModel viewModel;
        public MatchEarningsPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            // The same instance is both the XAML binding context and the object the handlers
            // drive.
            BindingContext = viewModel = new MatchEarningsViewModel(this);
        }

        protected override void OnAppearing()
        {
            // Runs each time the page appears, including on return from another page, with the All
            // tab's filter value of -100 and an argument of 0.
            viewModel.CurrentSearchType = -100;
            viewModel.GetMatchEarningInfoCommand.Execute(0);
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        #region 私有事件
        void All_Tapped(object sender, EventArgs e)
        {
            // If Helper.IsFastClick(400) returns true the tap is dropped, so a quick double tap
            // does not run the command twice.
            if (Helper.IsFastClick(400))
                return;
            // Each header's second child is its selection marker. After this block only the All
            // marker and All detail panel are visible.
            MatchAll.Children[1].IsVisible = true;
            MatchallDetail.IsVisible = true;
            MatchIn.Children[1].IsVisible = false;
            MatchINDetail.IsVisible = false;
            MatchOut.Children[1].IsVisible = false;
            MatchOutDetail.IsVisible = false;
            MatchWithdraw.Children[1].IsVisible = false;
            MatchWithdrawDetail.IsVisible = false;
            // -100 is the All tab's value, the same one OnAppearing uses.
            viewModel.CurrentSearchType = -100;
            viewModel.GetMatchEarningInfoCommand.Execute(0);
        }


        void MatchIn_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
                return;
            MatchAll.Children[1].IsVisible = false;
            MatchallDetail.IsVisible = false;
            MatchIn.Children[1].IsVisible = true;
            MatchINDetail.IsVisible = true;
            MatchOut.Children[1].IsVisible = false;
            MatchOutDetail.IsVisible = false;
            MatchWithdraw.Children[1].IsVisible = false;
            MatchWithdrawDetail.IsVisible = false;
            // The In tab uses -1, Out uses 1 and Withdraw uses 2.
            viewModel.CurrentSearchType = -1;
            viewModel.GetMatchEarningInfoCommand.Execute(0);
        }


        void MatchOut_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
                return; 
            MatchAll.Children[1].IsVisible = false;
            MatchallDetail.IsVisible = false;
            MatchIn.Children[1].IsVisible = false;
            MatchINDetail.IsVisible = false;
            MatchOut.Children[1].IsVisible = true;
            MatchOutDetail.IsVisible = true;
            MatchWithdraw.Children[1].IsVisible = false;
            MatchWithdrawDetail.IsVisible = false;
            viewModel.CurrentSearchType = 1;
            viewModel.GetMatchEarningInfoCommand.Execute(0);
        }

        void MatchWithdraw_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
                return;
            MatchAll.Children[1].IsVisible = false;
            MatchallDetail.IsVisible = false;
            MatchIn.Children[1].IsVisible = false;
            MatchINDetail.IsVisible = false;
            MatchOut.Children[1].IsVisible = false;
            MatchOutDetail.IsVisible = false;
            MatchWithdraw.Children[1].IsVisible = true;
            MatchWithdrawDetail.IsVisible = true;
            viewModel.CurrentSearchType = 2;
            viewModel.GetMatchEarningInfoCommand.Execute(0);
        }


        void MatchAllList_ItemAppearing(System.Object sender, Xamarin.Forms.ItemVisibilityEventArgs e)
        {
            // Fires as each row appears. Only the last row matters: with 20 items, ItemIndex 19
            // triggers the request and indexes 0 to 18 do nothing.
            var Items = ((ListView)sender).ItemsSource as System.Collections.IList;
            if (e.ItemIndex == Items.Count - 1)
            {
                viewModel.CurrentSearchType = -100;
                // Passes -99 here, whereas tab taps and OnAppearing pass 0.
                viewModel.GetMatchEarningInfoCommand.Execute(-99);
            }
        }

        void MatchINList_ItemAppearing(System.Object sender, Xamarin.Forms.ItemVisibilityEventArgs e)
        {
            var Items = ((ListView)sender).ItemsSource as System.Collections.IList;
            if (e.ItemIndex == Items.Count - 1)
            {
                // Reasserts this list's filter, since the last tab tapped may have set a different
                // one.
                viewModel.CurrentSearchType = -1;
                viewModel.GetMatchEarningInfoCommand.Execute(-99);
            }
        }
        void MatchOUTList_ItemAppearing(System.Object sender, Xamarin.Forms.ItemVisibilityEventArgs e)
        {
            var Items = ((ListView)sender).ItemsSource as System.Collections.IList;
            if (e.ItemIndex == Items.Count - 1)
            {
                // Out list, value 1, matching MatchOut_Tapped.
                viewModel.CurrentSearchType = 1;
                viewModel.GetMatchEarningInfoCommand.Execute(-99);
            }
        }
        void MatchWithdrawList_ItemAppearing(System.Object sender, Xamarin.Forms.ItemVisibilityEventArgs e)
        {
            var Items = ((ListView)sender).ItemsSource as System.Collections.IList;
            if (e.ItemIndex == Items.Count - 1)
            {
                // Withdraw list, value 2, matching MatchWithdraw_Tapped.
                viewModel.CurrentSearchType = 2;
                viewModel.GetMatchEarningInfoCommand.Execute(-99);
            }
        }
        private void TopBarBack(object sender, EventArgs e)
        {
            // Pops this page off the navigation stack and returns to the previous page.
            Navigation.PopAsync();
        }
        #endregion
    }
}
