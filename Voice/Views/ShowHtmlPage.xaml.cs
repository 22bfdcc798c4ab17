/*
 * Shows a URL in the browser control under a custom top bar and reports page start and end to an
 * analytics hook, keyed by the page's type name.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Controls;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShowHtmlPage : ContentPage
    {
        public ShowHtmlPage(string gift_url, string title="")
        {
            InitializeComponent();
            browser.Uri = gift_url;
            // Sets both the custom bar's label and the page Title.
            TopBarTitle.Text= Title = title;
            // The stock navigation bar is hidden, so TopBarBack provides the back action.
            NavigationPage.SetHasNavigationBar(this, false);
        }

        private void TopBarBack(object sender, EventArgs e)
        {
            // PopAsync is not awaited, so the handler returns before the pop finishes.
            Navigation.PopAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Uses the same type-name key as OnAppearing so start and end calls pair up.
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }
    }
}
