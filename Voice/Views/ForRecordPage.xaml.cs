/*
 * Shows a list loaded through its view model for the naming id given at construction, and reloads
 * it each time the page appears; the back handler pops the page off the navigation stack.
 */
using System;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForRecordPage : ContentPage
    {
        ForRecordViewModel viewModel;
        int Naming_ID;
        public ForRecordPage(int naming_id = 0)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            Naming_ID = naming_id;
            BindingContext = viewModel = new ForRecordViewModel();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, including a return from a pushed page, so the list is
            // refreshed with the stored id (0 when none was passed).
            viewModel.LoadMyNammingListCommand.Execute(Naming_ID);
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
    }
}
