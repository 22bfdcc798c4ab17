/*
 * Shows a lobby's top page, binding its XAML to a view model that holds the lobby ID passed in.
 * Each time the page appears it reloads the charge and harvest bills and starts analytics timing
 * under the page's type name; disappearing ends that timing. Two tap handlers switch the visible
 * tab between contribution and charm.
 */
using System;
using Voice.Helpers;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyTopPage : ContentPage
    {
        public LobbyTopViewModel viewModel;
        public LobbyTopPage(int Lobby_ID)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            // The same instance is both the binding context and the field, so the commands run in
            // OnAppearing act on what the XAML shows.
            BindingContext = viewModel = new LobbyTopViewModel();
            // Set in the constructor, so it is in place before the first OnAppearing runs the load
            // commands.
            viewModel.Lobby_ID = Lobby_ID;
        }

        private void TopBarBack(object sender, EventArgs e)
        {
            this.Navigation.PopAsync(false);
        }

        private void BtnRule_Clicked(object sender, EventArgs e)
        {

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so returning to this page refetches both lists.
            viewModel.LoadChargeBillsCommand.Execute(null);
            viewModel.LoadHarvestBillsCommand.Execute(null);
            // Uses the same key as the end call in OnDisappearing, so the pair brackets the time
            // the page is visible.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        private void Contribution_Tapped(object sender, EventArgs e)
        {
            // Mirrors Charm_Tapped. The chosen tab gets full opacity with its second child and Del
            // element shown, and the other tab is dimmed to 0.6 with both hidden.
            contributionDel.IsVisible = true;
            contributionText.TextColor = Color.FromHex("#ffffff");
            contribution.Children[1].IsVisible = true;
            charmText.Opacity = 0.6;
            contributionText.Opacity = 1;
            charm.Children[1].IsVisible = false;
            charmDel.IsVisible = false;
        }

        private void Charm_Tapped(object sender, EventArgs e)
        {
            charmDel.IsVisible = true;
            charmText.TextColor = Color.FromHex("#ffffff");
            charm.Children[1].IsVisible = true;
            contributionText.Opacity = 0.6;
            charmText.Opacity = 1;
            contribution.Children[1].IsVisible = false;
            contributionDel.IsVisible = false;
        }
        
    }
}
