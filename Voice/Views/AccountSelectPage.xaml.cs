/*
 * Code-behind for a page where tapping the bank item shows a selection icon and tapping the pay
 * item hides it; Next pushes IDAuthPage and the back handler pops this page. Appearing and
 * disappearing pass the page's full type name to the ICommonTools service, so the start and end
 * calls share one key.
 */
using System;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AccountSelectPage : ContentPage
	{
		public AccountSelectPage ()
		{
			InitializeComponent ();
			NavigationPage.SetHasNavigationBar(this, true);
		}

        public void TopBarBack(object sender,EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void Bank_Tapped(object sender, EventArgs e)
        {
            // The icon's visibility is the only record of which item is chosen.
            BankSelectIcon.IsVisible = true;
        }

        private void Pay_Tapped(object sender, EventArgs e)
        {
            BankSelectIcon.IsVisible = false;
        }

        void Next_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new IDAuthPage());
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }
    }
}
