/*
 * Page that, on every appearance, has its view model load a list for the naming id passed to the
 * constructor, and on an item tap pushes AboutMePage with that item's parsed user_id.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.ViewModels;
using Voice.Models;

namespace Voice.ViewsWPF
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NamingRecordPage : ContentPage
	{
		private NamingRecordViewModel viewModel;
		private int Naming_ID = 0;

		public NamingRecordPage(int naming_id = 0)
		{
			InitializeComponent();
			Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true);
			Naming_ID = naming_id;
			BindingContext = viewModel = new NamingRecordViewModel();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			viewModel.LoadMyNammingListCommand.Execute(Naming_ID);
		}

		public void TopBarBack(object sender, EventArgs e)
		{
			this.Navigation.PopAsync();
		}


		private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{

			// The cast throws unless the tap parameter is a NamingDataItem; int.Parse below throws
			// on a non-numeric user_id.
			NamingDataItem item = (NamingDataItem)((TappedEventArgs)e).Parameter;
			if (item != null)
			{
				this.Navigation.PushAsync(new AboutMePage(int.Parse(item.user_id)));
			}
		}
	}
}
