/*
 * Shows the link passed to the constructor in the wvShow view with the navigation bar visible, and
 * pops this page when the top-bar back handler runs.
 */
using System;
using Xamarin.Forms;
using Voice.Models;
using Voice.Controls;
using System.Net.Http;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PosterPage : ContentPage
    {
        public string pglink = "";
        public string pagetitle = "";
        public PosterPage(string plink)
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);

            // Must follow InitializeComponent, because wvShow exists only once the XAML has
            // loaded.
            wvShow.Uri = plink;


        }
        //顶部返回按钮
        public void TopBarBack(object sender, EventArgs e)
        {
            // Not awaited, so the handler returns before the page is removed.
            Navigation.PopAsync();
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();

            this.wvShow.Navigated += WvShow_Navigated;
        }

        private void WvShow_Navigated(object sender, WebNavigatedEventArgs e)
        {
        }
    }
}
