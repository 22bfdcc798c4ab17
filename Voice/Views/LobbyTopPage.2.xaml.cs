/*
 * Switches the page between two states, charm and contribution, by showing one indicator element,
 * hiding the other and restyling the two labels to match. The back action restores the navigation
 * bar and closes this modal page. The constructor attaches selection handlers to the two list
 * views.
 */
using System;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyTopPage : ContentPage
    {
        public LobbyTopPage()
        {
            // This must run first because it creates lwCharge and lwHarvest, which the next lines
            // subscribe to.
            InitializeComponent();
            lwCharge.ItemSelected += LwCharge_ItemSelected;
            lwHarvest.ItemSelected += LwHarvest_ItemSelected;
        }

        async void Charm_Tapped(object sender, EventArgs e)
        {
            charmDel.IsVisible = true;
            contributionDel.IsVisible = false;
            // The selected label gets the MainPrimaryColor app resource and size 16, while the
            // other goes back to white and size 14.
            charmText.TextColor = (Color)Application.Current.Resources["MainPrimaryColor"];
            contributionText.TextColor = Color.White;
            contributionText.FontSize = 14;
            charmText.FontSize = 16;
        }

        async void Contribution_Tapped(object sender, EventArgs e)
        {
            contributionDel.IsVisible = true;
            charmDel.IsVisible = false;
            contributionText.TextColor = (Color)Application.Current.Resources["MainPrimaryColor"];
            charmText.TextColor = Color.White;
            charmText.FontSize = 14;
            contributionText.FontSize = 16;
        }

        private void LwCharge_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }

        private void LwHarvest_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            // The bar is turned back on before the modal page is popped.
            NavigationPage.SetHasNavigationBar(this, true);
            Navigation.PopModalAsync(true);
        }
    }
}
