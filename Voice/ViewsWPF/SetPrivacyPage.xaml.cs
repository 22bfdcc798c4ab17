/*
 * A Xamarin.Forms page that builds its layout from compiled XAML, keeps the navigation bar
 * visible, and returns to the previous page when its back handler runs.
 */
using System;
using Plugins.Toast;
using Refractored.XamForms.PullToRefresh;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Plugin.Calendars;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks.Sources;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetPrivacyPage : ContentPage
    {
        
        public SetPrivacyPage()
        {
            InitializeComponent();
            // Showing the bar here means it stays visible even if an earlier page hid it.
            NavigationPage.SetHasNavigationBar(this, true);
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            // Pops this page off the current navigation stack.
            Navigation.PopAsync();
        }
    }
}
