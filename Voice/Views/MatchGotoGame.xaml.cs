/*
 * Shows the page at the given URL in the hybrid web view and sets a platform-specific status bar
 * look. The status bar change is queued to the main thread, so it can run after the constructor
 * returns. The navigation bar is turned on.
 */
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Voice.Controls;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MatchGotoGame : ContentPage
    {
        private Voice.ViewModels.MatchViewModel viewModel;
        private Voice.Models.MatchProduct matchProduct;

        public MatchGotoGame(string url)
        {
            InitializeComponent();



            if (Device.RuntimePlatform == "Android")
            {

                // Android gets the dark status bar theme. The MainPage lookup here is not used.
                Device.BeginInvokeOnMainThread(() =>
                {
                    var nav = (Application.Current.MainPage);


                    var statusService = DependencyService.Get<IStatusBarStyleManager>();
                    statusService.SetDarkTheme();

                });

            }

            if (Device.RuntimePlatform == "iOS")
            {

                Device.BeginInvokeOnMainThread(() =>
                {

                    // The iOS branch needs MainPage to be a NavigationPage, or nav is null when
                    // the bar colour is set.
                    var nav = (Application.Current.MainPage as NavigationPage);

                    var statusService = DependencyService.Get<IStatusBarStyleManager>();

                    nav.BarBackgroundColor = Color.White;
                    statusService.SetLightTheme();

                });

            }

            NavigationPage.SetHasNavigationBar(this, true);
            // hybridWebView exists only after InitializeComponent has run, so the source is
            // assigned last.
            hybridWebView.Source = url;
        }
    }
}
