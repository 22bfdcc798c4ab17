/*
 * Code-behind for a page that loads its XAML, then on the main thread sets the app navigation bar
 * background to white.
 */
using FFImageLoading.Forms;
using Plugin.Badge.Abstractions;
using Plugins.Toast;
using Voice.Core;
using Voice.Core.Model;
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SystemOrdersPage : ContentPage
    {
        public SystemOrdersPage()
        {
            InitializeComponent();
            Device.InvokeOnMainThreadAsync(() =>
            {
                NavigationPage bar = Application.Current.MainPage as NavigationPage;
                IStatusBarStyleManager set = DependencyService.Get<IStatusBarStyleManager>();
                bar.BarBackgroundColor = Color.White;
                // It also asks the platform service for the dark status-bar theme, where NavBar
                // asks for the light one.
                set.SetDarkTheme();
            });
        }
    }
}
