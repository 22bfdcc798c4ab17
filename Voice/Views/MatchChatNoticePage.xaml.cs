/*
 * Displays a full-screen page bound to the supplied MatchChatViewModel, with the navigation bar
 * hidden and the iOS safe area honored, and pops itself from the navigation stack when the top-bar
 * back handler fires.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.ViewModels;
using Voice.Helpers;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MatchChatNoticePage : ContentPage
    {
        public MatchChatNoticePage (MatchChatViewModel _viewModel)
        {
            NavigationPage.SetHasNavigationBar (this, false);
            InitializeComponent ();
            BindingContext = _viewModel;

            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea (On<Xamarin.Forms.PlatformConfiguration.iOS> (), true);
        }

        void TopBarBack (object sender, System.EventArgs e)
        {
            // Skips the pop when Helper.IsFastClick(400) reports a rapid repeat tap.
            if (Helper.IsFastClick (400))
                return;
            Navigation.PopAsync ();
        }
    }
}
