/*
 * Builds the interaction page without a navigation bar, and asks the platform's status bar service
 * to set its text color each time the page appears.
 */
using Plugin.InputKit.Shared.Controls;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InteractPage : ContentPage
    {
        public InteractPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);

        }
        protected override void OnAppearing()
        {
            // This runs on every appearance, so returning to this page sets the color again.
            DependencyService.Get<IStatusBar>().SetTextColor(0);
        }

    }
}
