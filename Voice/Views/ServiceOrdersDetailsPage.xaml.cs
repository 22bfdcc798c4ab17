/*
 * Code-behind for a compiled-XAML Xamarin.Forms page; the constructor builds its UI and shows the
 * navigation bar, and TopBarBack returns to the previous page.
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
    public partial class ServiceOrdersDetailsPage : ContentPage
    {
        public ServiceOrdersDetailsPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            // Not awaited, so the handler returns before the pop completes.
            Navigation.PopAsync();
        }
    }
}
