/*
 * Code-behind for a XAML-compiled Xamarin.Forms page that shows the navigation bar and returns to
 * the previous page when its back handler fires.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountManagementPage : ContentPage
    {
        public AccountManagementPage()
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true);
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            // The returned task is not awaited, so the handler returns before the pop completes.
            Navigation.PopAsync();
        }
    }
}
