/*
 * Loads its XAML-defined content, then shows the navigation bar, and returns to the previous page
 * when the top-bar back handler fires.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using NavigationPage = Xamarin.Forms.NavigationPage;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportPage : ContentPage
    {
        public ReportPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            // The pop is not awaited, so the handler returns before the navigation finishes.
            Navigation.PopAsync();
        }
    }
}
