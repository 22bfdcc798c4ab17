/*
 * Code-behind for a page with two tabs: one lists the user's fans and one lists the accounts being
 * followed. The public `fanspage` field decides which tab `OnAppearing` opens. Tab taps and the
 * arrival of the last list row run the matching `FansViewModel` command. Follow results come back
 * as messages on "setresult" and are shown as toasts. On every show and hide, the page also tints
 * the status bar for the platform and reports page start and end through `ICommonTools`.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FansPage : ContentPage
    {
        FansViewModel _viewModel;
        /// <summary>
        /// Set by the caller before the page appears. A value of 1 opens the fans tab, and any
        /// other value, including the default 0, opens the follow tab.
        /// </summary>
        public int fanspage;
        public FansPage()
        {
            InitializeComponent();
            // Each lambda is queued to the main thread, so the theme is applied after the
            // constructor returns. Android gets the dark style. iOS also turns the navigation bar
            // white and uses the light style.
            if (Device.RuntimePlatform == Device.Android)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    ContentPage page = Application.Current.MainPage as ContentPage;
                    IStatusBarStyleManager currentStyle = DependencyService.Get<IStatusBarStyleManager>();
                    currentStyle.SetDarkTheme();
                });
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    NavigationPage page = Application.Current.MainPage as NavigationPage;
                    IStatusBarStyleManager currentStyle = DependencyService.Get<IStatusBarStyleManager>();

                    page.BarBackgroundColor = Color.White;
                    currentStyle.SetLightTheme();
                });
            }
            NavigationPage.SetHasNavigationBar(this, true);
            // `_viewModel` is kept as well as set as `BindingContext`, because the tap and scroll
            // handlers run its commands directly.
            BindingContext = _viewModel = new FansViewModel();
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        protected override void OnAppearing()
        {
            // The status-bar styling from the constructor is repeated here so it comes back each
            // time this page is shown again after another page changed it.
            if (Device.RuntimePlatform == Device.Android)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    ContentPage page = Application.Current.MainPage as ContentPage;
                    IStatusBarStyleManager currentStyle = DependencyService.Get<IStatusBarStyleManager>();
                    currentStyle.SetDarkTheme();
                });
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    NavigationPage page = Application.Current.MainPage as NavigationPage;
                    IStatusBarStyleManager currentStyle = DependencyService.Get<IStatusBarStyleManager>();

                    page.BarBackgroundColor = Color.White;
                    currentStyle.SetLightTheme();
                });
            }
            base.OnAppearing();
            // Same view changes as `Fans_Tapped` and `Follower_Tapped`. The chosen tab gets the
            // dark text color and its child at index 1 is shown, the other tab gets the gray color
            // with that child hidden, and then the matching list is loaded.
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
                followerDel.IsVisible = true;
                followerText.TextColor = Color.FromHex("#141418");
                follower.Children[1].IsVisible = true;
                TopBarTitle.Text = "关注";
                FansText.TextColor = Color.FromHex("#97979f");
                fans.Children[1].IsVisible = false;
                fansDel.IsVisible = false;
                _viewModel.GetFocusCommand.Execute(null);
            }
            // `OnAppearing` runs on every show, so the old subscription is removed first.
            // Otherwise handlers would pile up and one result would show several toasts.
            MessagingCenter.Unsubscribe<FansViewModel, string>(this, "setresult");
            MessagingCenter.Subscribe<FansViewModel, string>(this, "setresult", (sender, arg) =>
            {
                // "success" and "cancelsuccess" each get their own message. Any other string,
                // including an unexpected one, gets the failure toast.
                if (arg == "success")
                {
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("加关注成功", Plugins.Toast.Abstractions.ToastLength.Short);
                }
                else if (arg == "cancelsuccess")
                {
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("取消关注成功", Plugins.Toast.Abstractions.ToastLength.Short);
                }
                else
                {
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("关注失败", Plugins.Toast.Abstractions.ToastLength.Short);
                }


            });
            // Paired with the end call in `OnDisappearing`, using the runtime type name as the
            // page key.
            ICommonTools commonTools = DependencyService.Get<ICommonTools>();
            commonTools.UmengOnPageStart(GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ICommonTools commonTools = DependencyService.Get<ICommonTools>();
            commonTools.UmengOnPageEnd(GetType().ToString());
        }

        private void Follower_Tapped(object sender, EventArgs e)
        {
            followerDel.IsVisible = true;
            followerText.TextColor = Color.FromHex("#141418");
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
            var items = lwFocus.ItemsSource as IList;
            // Fires the command again when the row at index Count-1 comes into view. With 20 rows,
            // index 19 triggers the next load while `HaveMoreList` is true.
            if (HaveMoreList && e.ItemIndex == items.Count - 1)
            {
                _viewModel.GetFocusCommand.Execute(null);
            }
        }

        public bool HaveMoreFansList { get; set; } = true;
        private void lwFans_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = lwFans.ItemsSource as IList;
            // Same rule for the fans list, controlled by `HaveMoreFansList`.
            if (HaveMoreFansList && e.ItemIndex == items.Count - 1)
            {
                _viewModel.GetFansCommand.Execute(null);
            }
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            Button button = sender as Button;
            // The button's `CommandParameter` must be a `UserVisitData`, or the cast throws. Its
            // id is stored on the view model first, so it is already there when `SetFocusCommand`
            // runs.
            UserVisitData info = (UserVisitData)button.CommandParameter;
            _viewModel.user_id = info.user_id;

            _viewModel.SetFocusCommand.Execute(null);
        }

        private void Avatar_Tapped(object sender, EventArgs e)
        {
            // The tap parameter goes through `Convert.ToInt32`. A non-numeric string throws, and
            // null becomes 0, which is then passed to `AboutMePage`.
            int id = Convert.ToInt32(((TappedEventArgs)e).Parameter);
            Navigation.PushAsync(new AboutMePage(id));
        }
    }
}
