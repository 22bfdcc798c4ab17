/*
 * Xamarin.Forms page with a visible navigation bar; its back handler pops it off the navigation
 * stack, and its tap handler pushes a newly created details page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Acr.UserDialogs;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServiceOrdersReceivingPage : ContentPage
    {
        public ServiceOrdersReceivingPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);

        }

        public void TopBarBack(System.Object sender, System.EventArgs e)
        {
            // The returned task is discarded, so the pop starts without being awaited.
            _ = Navigation.PopAsync();
        }

        void order_Tapped(object sender, System.EventArgs e)
        {
            // A new details page is built on each tap.
            _ = Navigation.PushAsync(new ServiceOrdersDetailsPage());
        }

        private void LwMyGodBills_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
        }
    }
}
