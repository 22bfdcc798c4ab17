/*
 * A Xamarin.Forms page that switches between two lists, fans and followed users, both backed by
 * one FansViewModel. The public fanspage field, set before the page appears, picks what
 * OnAppearing loads: 1 restyles the headers to the fans tab and loads fans, and any other value
 * loads the followed list. Tapping a tab header restyles both headers and runs the matching
 * view-model command. Scrolling to the last row of either list runs the same command again while
 * that list's "have more" flag is true.
 */
using Voice.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FansPage : ContentPage
    {
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Only the value 1 changes the header styling; otherwise the headers keep their XAML
            // state and only the followed list is fetched.
            if (fanspage == 1)
            {
                fansDel.IsVisible = true;
                FansText.TextColor = Color.FromHex("#141418");
                fans.Children[1].IsVisible = true;

                TopBarTitle.Text = "粉丝";
                followerText.TextColor = Color.FromHex("#97979f");
                follower.Children[1].IsVisible = false;
                followerDel.IsVisible = false;


                _viewModel.GetFansCommand.Execute(null);
            }
            else
            {
                _viewModel.GetFocusCommand.Execute(null);
            }


            // Unsubscribing first keeps repeated appearances from stacking duplicate "setresult"
            // handlers on this page.
            MessagingCenter.Unsubscribe<FansPage, string>(this, "setresult");
            MessagingCenter.Subscribe<FansPage, string>(this, "setresult", (sender, arg) =>
            {
                if (arg == "success")
                {
                }
            });
        }


        FansViewModel _viewModel;

        public int fanspage;


        public FansPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);

            // The same instance is kept in _viewModel so event handlers can run its commands
            // directly.
            BindingContext = _viewModel = new FansViewModel();
        }


        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void Follower_Tapped(object sender, EventArgs e)
        {
            followerDel.IsVisible = true;
            followerText.TextColor = Color.FromHex("#141418");
            // Children[1] of each header layout is shown only on the active tab, and the other
            // header's is hidden.
            follower.Children[1].IsVisible = true;

            TopBarTitle.Text = "关注";
            FansText.TextColor = Color.FromHex("#97979f");
            fans.Children[1].IsVisible = false;
            fansDel.IsVisible = false;

            _viewModel.GetFocusCommand.Execute(null);
        }

        private void Fans_Tapped(object sender, EventArgs e)
        {
            fansDel.IsVisible = true;
            FansText.TextColor = Color.FromHex("#141418");
            fans.Children[1].IsVisible = true;

            TopBarTitle.Text = "粉丝";
            followerText.TextColor = Color.FromHex("#97979f");
            follower.Children[1].IsVisible = false;
            followerDel.IsVisible = false;

            _viewModel.GetFansCommand.Execute(null);
        }
        private void Search_SearchButtonPressed(object sender, EventArgs e)
        {
        }

        public bool HaveMoreList { get; set; } = true;

        private void lwFocus_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var listSource = lwFocus.ItemsSource as IList;
            // This fires only for the last row shown; for example, with 20 items it fires at
            // ItemIndex 19, so the command is asked for more.
            if (HaveMoreList && e.ItemIndex == listSource.Count - 1)
            {
                _viewModel.GetFocusCommand.Execute(null);
            }
        }

        public bool HaveMoreFansList { get; set; } = true;

        private void lwFans_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var listSource = lwFans.ItemsSource as IList;
            if (HaveMoreFansList && e.ItemIndex == listSource.Count - 1)
            {
                _viewModel.GetFansCommand.Execute(null);
            }
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            // CommandParameter carries the target user's id, which is stored on the view model
            // first because SetFocusCommand is run with no argument.
            int user_id = Convert.ToInt32(((Button)sender).CommandParameter);
            _viewModel.user_id = user_id;
            _viewModel.SetFocusCommand.Execute(null);
        }

        private void Avatar_Tapped(object sender, EventArgs e)
        {
            // The tap gesture's Parameter carries the id of the user whose AboutMePage is opened.
            int userid = Convert.ToInt32(((TappedEventArgs)e).Parameter);

            Navigation.PushAsync(new AboutMePage(userid));
        }
    }
}
