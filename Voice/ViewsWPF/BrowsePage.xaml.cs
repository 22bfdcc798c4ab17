/*
 * Shows a preview image above a set of image buttons: tapping a button copies its picture into the
 * preview and moves the two-pixel blue highlight onto it. The back handler pops this page off the
 * navigation stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Plugin.Media;
using Plugin.Media.Abstractions;
namespace Voice.ViewsWPF
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BrowsePage : ContentPage
	{
        
        public BrowsePage ()
		{
			InitializeComponent ();
        }

        void TopBarBack(System.Object sender, System.EventArgs e)
        {
            Navigation.PopAsync();
        }

        void ImageButton_Clicked(System.Object sender, System.EventArgs e)
        {
            ImageButton image = (ImageButton)sender;
            ImgBro.Source = image.Source;
            var num = broImg.Children;
            for (var i = 0; i < num.Count; i++)
            {
                // Every child of broImg must be an ImageButton for this cast; only borders of
                // width 2 are cleared.
                if (((ImageButton)num[i]).BorderWidth == 2)
                {
                    ((ImageButton)num[i]).BorderWidth = 0;
                }
            }
            image.BorderWidth = 2;
            image.BorderColor = Color.FromHex("#009cff");
        }
    }
}
