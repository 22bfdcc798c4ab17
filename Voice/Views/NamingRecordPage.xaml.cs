/*
 * Code-behind for a page that shows a naming list for one ID: each appearance reloads that list
 * through the view model and calls the ICommonTools page-start hook, disappearing calls the
 * page-end hook, and tapping an item opens that item's user page.
 */
using System;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NamingRecordPage : ContentPage
    {
        private NamingRecordViewModel viewModel;
        int Naming_ID;
        public NamingRecordPage(int naming_id = 0)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            // Stays 0 when the page is created without an ID; the value is handed to the load
            // command on every appearance.
            Naming_ID = naming_id;
            BindingContext = viewModel = new NamingRecordViewModel();            
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on each appearance, so the list also reloads after returning from a pushed
            // page.
            viewModel.LoadMyNammingListCommand.Execute(Naming_ID);
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var tabGes = (TappedEventArgs)e;
            var parameter = (NamingDataItem)tabGes.Parameter;
            if (parameter != null)
            {
                // int.Parse throws if user_id is not a whole number.
                Navigation.PushAsync(new AboutMePage(int.Parse(parameter.user_id)));
            }
        }
    }
}
