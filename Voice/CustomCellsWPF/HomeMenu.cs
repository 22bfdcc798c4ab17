/*
 * A list cell for a home menu whose tap handlers either open pages in separate windows through the
 * platform service registered for IWPF, or show and hide two overlays inside the cell,
 * popupLoginView and mypai.
 */
using System;
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;
using Xamarin.Forms.Xaml.Internals;
using FFImageLoading.Forms;
namespace Voice.CustomCellsWPF
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomeMenu : ViewCell
	{
		public HomeMenu ()
		{
			InitializeComponent ();
		}

		void More_Tapped (object sender, System.EventArgs e)
		{
            popupLoginView.IsVisible = true;
        }

        void Order_Tapped(object sender, EventArgs e)
        {
			// Each tap creates a new page instance and resolves the service again, and the three
			// page handlers pass the same trailing arguments.
			DependencyService.Get<IWPF>().OpenWindows(new Voice.ViewsWPF.OrderCenterPage(), 1002, 682, 0, 1, 0);
        }
        void MyWallet_Tapped(object sender, System.EventArgs e)
        {
            DependencyService.Get<IWPF>().OpenWindows(new Voice.ViewsWPF.MyWalletPage(), 1002, 682, 0, 1, 0);
        }

        void NamingBid_Tapped(object sender, System.EventArgs e)
        {
			DependencyService.Get<IWPF>().OpenWindows(new Voice.ViewsWPF.NamingBidPage(0,1), 1002, 682, 0, 1, 0);
        }
        void MyPai_Tapped(object sender, System.EventArgs e)
        {
            // Repeated taps alternate between showing and hiding mypai.
            if (mypai.IsVisible)
            {
                mypai.IsVisible = false;
            }
            else
            {
                mypai.IsVisible = true;
            }
        }
        void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            // Hides both overlays at once, whether More_Tapped or MyPai_Tapped opened them.
            popupLoginView.IsVisible = false;
			mypai.IsVisible = false;
        }
    }
}
