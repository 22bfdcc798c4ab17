/*
 * Popup page whose tap handlers find views by fixed child positions in the XAML tree, toggling a
 * marker pair or highlighting one chosen time option.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyPKListPage : PopupPage
    {
        public LobbyPKListPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closes every popup on the stack, not only this one, without awaiting.
        /// </summary>
        void TopBarBack(object sender, System.EventArgs e)
        {
            Navigation.PopAllPopupAsync();
        }

        void Selected_Tapped(object sender, System.EventArgs e)
        {
            // Needs a RelativeLayout first in the tapped StackLayout, with the BoxView at index 0
            // and CachedImage at index 2; another shape throws.
            var bRed = (BoxView)((RelativeLayout)((StackLayout)sender).Children[0]).Children[0];
            var cI = (FFImageLoading.Forms.CachedImage)((RelativeLayout)((StackLayout)sender).Children[0]).Children[2];

            // Hides both only when both show; if just one is visible, the tap shows both.
            if (bRed.IsVisible && cI.IsVisible)
            {
                bRed.IsVisible = false;
                cI.IsVisible = false;

                return;
            }
            bRed.IsVisible = true;
            cI.IsVisible = true;
        }

        /// <summary>
        /// Same toggle as Selected_Tapped.
        /// </summary>
        void Selected_Tapped_1(object sender, System.EventArgs e)
        {
            var bRed = (BoxView)((RelativeLayout)((StackLayout)sender).Children[0]).Children[0];
            var cI = (FFImageLoading.Forms.CachedImage)((RelativeLayout)((StackLayout)sender).Children[0]).Children[2];

            if (bRed.IsVisible && cI.IsVisible)
            {
                bRed.IsVisible = false;
                cI.IsVisible = false;

                return;
            }
            bRed.IsVisible = true;
            cI.IsVisible = true;
        }

        void STime_Tapped(object sender, System.EventArgs e)
        {
            
            // Resets each sibling Frame first so only the sender stays highlighted; a non-Frame
            // sibling throws.
            foreach (var item in ((FlexLayout)((Frame)sender).Parent).Children)
            {
                ((Frame)item).BackgroundColor = Color.FromHex("#E7EAF0");
                ((Label)((Frame)item).Children[0]).TextColor = Color.FromHex("#97979F");
            }

            ((Frame)sender).BackgroundColor = Color.FromHex("#2C9EFF");
            ((Label)((Frame)sender).Children[0]).TextColor = Color.FromHex("#ffffff");
        }
    }
}
