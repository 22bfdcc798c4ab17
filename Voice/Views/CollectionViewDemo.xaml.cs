/*
 * Page bound to a CollectionViewModel that reloads its items whenever it appears and sends swipe
 * deletions to the view model, then shows an alert.
 */
using System;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CollectionViewDemo : ContentPage
	{
		CollectionViewModel viewModel;

		public CollectionViewDemo()
		{
			InitializeComponent();
			BindingContext = viewModel = new CollectionViewModel();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Runs on every appearance, so returning to the page reloads the list.
			viewModel.LoadItemsCommand.Execute(null);
		}

		void OnCollectionViewRemainingItemsThresholdReached(object sender, EventArgs e)
		{
		}

		void SwipeItem_Clicked(object sender, EventArgs e)
		{
		}

		async void SwipeItem_Invoked(object sender, EventArgs e)
		{
			// The swiped item's CommandParameter identifies what to delete.
			viewModel.DeleteCommand.Execute(((MenuItem)sender).CommandParameter);
			await DisplayAlert("SwipeView", "Delete invoked.", "OK");
		}
	}
}
