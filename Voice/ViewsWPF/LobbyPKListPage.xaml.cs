/*
 * Code-behind for a lobby list page: a close button hands the page to the platform IWPF service,
 * two tap handlers toggle a pair of overlay views in a tapped item, and a time tap marks one Frame
 * as selected.
 */
using System;
using Xamarin.Forms;

namespace Voice.ViewsWPF
{
    public partial class LobbyPKListPage : ContentPage
    {
        public LobbyPKListPage()
        {
            InitializeComponent();
            
        }
		/// <summary>
		/// Passes the page's Title and the page itself to the IWPF implementation resolved from
		/// DependencyService.
		/// </summary>
		private void BtnClose(object sender, EventArgs e)
		{
			DependencyService.Get<IWPF>().Close(Title, this, true, false);

        }

        
        /// <summary>
        /// Hides children 0 and 2 of the item's RelativeLayout only when both are visible;
        /// otherwise it shows both, so a half-visible pair becomes fully visible.
        /// </summary>
        void Selected_Tapped(object sender, System.EventArgs e)
        {
            var BoxView = (BoxView)((RelativeLayout)((StackLayout)sender).Children[0]).Children[0];
            var BoxView2= (FFImageLoading.Forms.CachedImage)((RelativeLayout)((StackLayout)sender).Children[0]).Children[2];
            if (BoxView.IsVisible==true && BoxView2.IsVisible==true)
            {
                BoxView.IsVisible=false;
                BoxView2.IsVisible=false;
            }
            else
            {
                BoxView.IsVisible = true;
                BoxView2.IsVisible=true;
            }

        }

        void Selected_Tapped_1(object sender, System.EventArgs e)
        {
            var BoxView = (BoxView)((RelativeLayout)((StackLayout)sender).Children[0]).Children[0];
            var BoxView2 = (FFImageLoading.Forms.CachedImage)((RelativeLayout)((StackLayout)sender).Children[0]).Children[2];
            if (BoxView.IsVisible == true && BoxView2.IsVisible == true)
            {
                BoxView.IsVisible = false;
                BoxView2.IsVisible = false;
            }
            else
            {
                BoxView.IsVisible = true;
                BoxView2.IsVisible = true;
            }

        }

        /// <summary>
        /// Resets every Frame in the parent FlexLayout to grey before highlighting the tapped one,
        /// so only one stays selected; a non-Frame sibling makes the foreach cast throw.
        /// </summary>
        void STime_Tapped(object sender, EventArgs e)
        {
            var fxLayout = (FlexLayout)((Frame)sender).Parent;

            foreach (Frame view in fxLayout.Children)
            {
                view.BackgroundColor = Color.FromHex("#E7EAF0");
                ((Label)view.Children[0]).TextColor = Color.FromHex("#97979F");
            }

            Frame f1 = (Frame)sender;
            f1.BackgroundColor= Color.FromHex("#2C9EFF");
            ((Label)f1.Children[0]).TextColor = Color.FromHex("#ffffff");

        }


    }
}
