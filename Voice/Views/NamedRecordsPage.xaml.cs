/*
 * A Xamarin.Forms page that loads naming history into its view model once, reports page start and
 * end to a platform analytics service, and opens a bid page for the tapped record.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.ViewModels;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NamedRecordsPage : ContentPage
    {
        NamingRightViewModel viewModel;

        public NamedRecordsPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new NamingRightViewModel();
            // Runs only at construction, so returning to this page does not reload the history.
            viewModel.LoadMyNammingHistoryCommand.Execute(0);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Paired with the end call in OnDisappearing, both keyed by the page's runtime type
            // name.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            // A parameter that is not a NamingDataItem yields null and the click is ignored.
            var data =((Button)sender).CommandParameter as Models.NamingDataItem ;
            if (data!=null)
            {
                // int.Parse throws if naming_user_id is not a plain integer.
                Navigation.PushAsync(new NamingBidPage(int.Parse(data.naming_user_id), 1));
            }
        }
    }
}
