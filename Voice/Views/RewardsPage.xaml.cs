/*
 * Shows a page bound to a BackpacklViewModel that it creates itself, runs that view model's
 * GetRewardBillsCommand each time the page appears, and brackets visible time with paired start
 * and end calls to the ICommonTools dependency service.
 */
using Voice.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RewardsPage : ContentPage
	{
        BackpacklViewModel viewModel;

		public RewardsPage ()
		{
			InitializeComponent ();
            NavigationPage.SetHasNavigationBar(this, true);
            // The field and BindingContext share one instance, so OnAppearing's command updates
            // the bound view.
            BindingContext = viewModel = new BackpacklViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            viewModel.GetRewardBillsCommand.Execute(null);
            // The type-name key must match the UmengOnPageEnd call in OnDisappearing.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }
    }
}
