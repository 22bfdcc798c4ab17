/*
 * Fills two lists with the same eleven fixed strings, toggles a row's checkbox when that row's
 * layout is tapped, and swaps the single-select panel for the multi-select panel when the more
 * button is clicked. Appearing and disappearing report page start and end through a dependency
 * service, keyed by this page's type name.
 */
using System;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Voice.ViewModels;
using Xamarin.Forms;

namespace Voice.Views
{
    public partial class FriendSelectorPage : ContentPage
    {
        public string[] datas = { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11" };
        public FriendSelectorPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);

            // Both lists get the same array instance.
            friends.ItemsSource = datas;

            friendsMore.ItemsSource = datas;
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        void Friends_ItemTapped(System.Object sender, System.EventArgs e)
        {
            // Expects the sender to be a StackLayout whose first child is a CheckBox; otherwise a
            // cast throws InvalidCastException.
            var vs = ((StackLayout)sender).Children;
            if ((((CheckBox)vs[0]).IsChecked))
            {
                (((CheckBox)vs[0]).IsChecked) = false;
            }
            else
            {
                (((CheckBox)vs[0]).IsChecked) = true;
            }
        }
        void MoreClicked(System.Object sender, System.EventArgs e)
        {
            // Nothing here switches back, so a second click just repeats the same settings.
            oneSelect.IsVisible = false;
            moreSelet.IsVisible = true;
            moreButton.Text = "确定";
            TopBarTitle.Text = "选择多个好友";
        }
        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Uses the same type-name key as OnAppearing, so start and end calls pair up.
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }
    }
}
