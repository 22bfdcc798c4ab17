/*
 * Shows a lobby page that builds its view model, hands it the lobby ID, and reloads its charge and
 * harvest bill lists each time the page appears. Back pops the navigation stack, minimize and
 * close go through the IWPF dependency service, and two mirrored tap handlers switch which of two
 * label groups is highlighted.
 */
using FFImageLoading.Forms;
using System;
using Voice.Controls;
using Voice.Helpers;
using Voice.ViewModels;
using Voice.ViewsWPF;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyTopPage : ContentPage
    {
        public LobbyTopViewModel viewModel;
        public LobbyTopPage(int Lobby_ID)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            // The view model is stored in the field as well as bound, so OnAppearing can run its
            // commands on the same instance.
            BindingContext = viewModel = new LobbyTopViewModel();
            viewModel.Lobby_ID = Lobby_ID;
        }

        private void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void BtnRule_Clicked(object sender, EventArgs e)
        {

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, including returning from a pushed page, so the lists
            // refresh each time.
            viewModel.LoadChargeBillsCommand.Execute(null);
            viewModel.LoadHarvestBillsCommand.Execute(null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        private void TapGestureRecognizer_Min(object sender, EventArgs e)
        {
            // The tap is ignored when IsFastClick(400) returns true.
            if (Helper.IsFastClick(400))
                return;
            DependencyService.Get<IWPF>().Mini(Title, this, true, false);
        }
        private void TapGestureRecognizer_Close(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
                return;
            DependencyService.Get<IWPF>().Close(Title, this, true, false);
        }

        /// <summary>
        /// Colors gxText #ff7700, shows gxdel and gx's second child, greys mlText to #afafaf and
        /// hides ml's counterparts; meili_Tapped mirrors this. Both gx and ml need at least two
        /// children.
        /// </summary>
        private void gongxian_Tapped(object sender, EventArgs e)
        {
            gxdel.IsVisible = true;
            gxText.TextColor = Color.FromHex("#ff7700");
            gx.Children[1].IsVisible = true;
            mlText.TextColor = Color.FromHex("#afafaf");
            ml.Children[1].IsVisible = false;
            mldel.IsVisible = false;
        }

        private void meili_Tapped(object sender, EventArgs e)
        {
            mldel.IsVisible = true;
            mlText.TextColor =Color.FromHex("#ff7700");
            ml.Children[1].IsVisible = true;
            gxText.TextColor = Color.FromHex("#afafaf");
            gx.Children[1].IsVisible = false;
            gxdel.IsVisible = false;
        }
    }
}
