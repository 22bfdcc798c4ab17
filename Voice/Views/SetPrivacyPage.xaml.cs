/*
 * Code-behind for a page that builds its XAML layout, shows the navigation bar and goes back to
 * the previous page when the back handler runs.
 */
using System;
using System.Net.Http;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice;
using Plugins.Toast;
using Xamarin.Essentials;
using Voice.Models;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetPrivacyPage : ContentPage
    {
        public SetPrivacyPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
        }

        public void TopBarBack(System.Object sender, System.EventArgs e)
        {
            // The pop is not awaited, so this handler returns before navigation finishes.
            Navigation.PopAsync();
        }
    }
}
