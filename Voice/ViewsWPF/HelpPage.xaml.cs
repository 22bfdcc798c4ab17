/*
 * Page code-behind that shows the navigation bar and, when tapped, pushes a text-suggestion or
 * user-help page onto the navigation stack, or pops itself off.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpPage : ContentPage
    {
        public HelpPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            // The PopAsync task is not awaited, so this handler returns before the page is
            // removed.
            Navigation.PopAsync();
        }

        private void TextSuggest_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new TextSuggestPage());
        }

        private void UserHelp_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new UserHelpPage());
        }
    }
}
