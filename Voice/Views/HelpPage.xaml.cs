/*
 * Help menu page whose tap handlers push the suggestion, user help, agreement and privacy pages
 * onto the navigation stack, and whose appearing and disappearing overrides report page start and
 * end through the platform's ICommonTools service.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpPage : ContentPage
    {
        public HelpPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this,true);
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            // Pops only this page, returning to whichever page pushed it.
            Navigation.PopAsync();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The full type name serves as the page key, so the end call in OnDisappearing must
            // pass the same string to pair with this one.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }
        private void TextSuggest_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Voice.ViewsWPF.TextSuggestPage());
        }
        private void UserHelp_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new UserHelpPage());
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            UserAgreementPage page = new UserAgreementPage(false);
            Navigation.PushAsync(page);
        }

        private void UserPrivacyPage(object sender, EventArgs e)
        {
            UserPrivacyPage page = new UserPrivacyPage(false);
            Navigation.PushAsync(page);
        }
    }
}
