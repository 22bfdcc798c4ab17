/*
 * Help page built from compiled XAML that keeps the navigation bar visible and pops itself off the
 * navigation stack when its back handler runs.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserHelpPage : ContentPage
    {
        public UserHelpPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            // The pop task is not awaited, so this handler returns before the page is removed.
            Navigation.PopAsync();
        }
    }
}
