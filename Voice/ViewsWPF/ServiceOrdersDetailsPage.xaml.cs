/*
 * A Xamarin.Forms page for service order details that keeps the navigation bar shown and leaves by
 * popping itself off the navigation stack.
 */
using System;

using Xamarin.Forms;
using Voice.Helpers;
using Voice.Services;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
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
            // Not awaited, so the handler returns before the pop finishes.
            Navigation.PopAsync();
        }

    }
}
