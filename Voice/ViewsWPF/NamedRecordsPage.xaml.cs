/*
 * Xamarin.Forms page bound to a NamingRightViewModel, which runs the view model's load command
 * each time the page appears and pops itself off the navigation stack from the back handler.
 */
using System;
using Voice.ViewModels;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using Voice.Views;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NamedRecordsPage : ContentPage
    {
        NamingRightViewModel viewModel;
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The constructor has already set viewModel by the time the page appears.
            viewModel.LoadMyNammingHistoryCommand.Execute(null);
        }
        public NamedRecordsPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            // One instance serves as both binding context and field, so data the load command
            // fills reaches the bound controls.
            BindingContext = viewModel = new NamingRightViewModel();
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();

        }

    }
}
