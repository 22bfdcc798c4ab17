/*
 * Shows a page without a navigation bar whose view model reloads a naming list for the given id
 * each time the page appears.
 */
using System;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForRecordPage : ContentPage
    {
        ForRecordViewModel viewModel;
        int Naming_ID = 0;
        public ForRecordPage(int naming_id = 0)
        {
            this.InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            this.Naming_ID = naming_id;
            BindingContext = viewModel = new ForRecordViewModel();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so coming back to this page refreshes the list; the id is
            // 0 unless the constructor received one.
            viewModel.LoadMyNammingListCommand.Execute(Naming_ID);
        }
        public void TopBarBack(Object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
    }
}
