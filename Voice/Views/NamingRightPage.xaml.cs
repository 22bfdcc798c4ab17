/*
 * Shows a Xamarin.Forms page with two tabs of naming records, bound to a NamingRightViewModel, and
 * sends taps on records to the record, history and bid pages. The constructor loads the user's own
 * namings once. Each time the page appears, it reloads user info and the received list, and it
 * reports page start and end through ICommonTools. Tab taps swap the text styling and the
 * visibility of each tab's header marker and panel. BtnNaming_Clicked needs UserInfo to have
 * loaded.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Models;
using Voice.Views;
using Acr.UserDialogs;
using Voice.ViewModels;
using Plugin.Settings;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NamingRightPage : ContentPage
    {
        /// <summary>
        /// Created in the constructor and set as BindingContext; every handler reads and drives
        /// this same instance.
        /// </summary>
        NamingRightViewModel viewModel;
        public NamingRightPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new NamingRightViewModel();
            // Runs once per page instance, while the loads in OnAppearing repeat every time the
            // page shows again.
            viewModel.LoadMyNamingsCommand.Execute(null);
        }

        /// <summary>
        /// Pops this page off the navigation stack, returning to the page that pushed it.
        /// </summary>
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.LoadUserInfoCommand.Execute(null);
            viewModel.LoadBeNamingCommand.Execute(null);
            // Paired with UmengOnPageEnd in OnDisappearing, which uses the same type-name string
            // so the start and end calls match.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        private void Naming_Tapped(object sender, System.EventArgs e)
        {
            // The chosen tab gets dark, bold, 16pt text and shows its header's second child and
            // its panel; the other tab goes back to grey, 14pt, plain text with both hidden.
            // Receive_Tapped does the reverse.
            NamingDel.IsVisible = true;
            NamingText.TextColor = Color.FromHex("#141418");
            NamingText.FontSize = 16;
            NamingText.FontAttributes = FontAttributes.Bold;
            Naming.Children[1].IsVisible = true;

            ReceiveText.TextColor = Color.FromHex("#97979f");
            ReceiveText.FontSize = 14;
            ReceiveText.FontAttributes = FontAttributes.None;
            Receive.Children[1].IsVisible = false;
            ReceiveDel.IsVisible = false;

        }

        private void Receive_Tapped(object sender, System.EventArgs e)
        {
            ReceiveDel.IsVisible = true;
            ReceiveText.TextColor = Color.FromHex("#141418");
            ReceiveText.FontSize = 16;
            ReceiveText.FontAttributes = FontAttributes.Bold;
            Receive.Children[1].IsVisible = true;

            NamingText.TextColor = Color.FromHex("#97979f");
            NamingText.FontSize = 14;
            NamingText.FontAttributes = FontAttributes.None;
            Naming.Children[1].IsVisible = false;
            NamingDel.IsVisible = false;

            // Sets the counter to 0 before the history load, so choosing this tab starts the load
            // over from zero each time.
            viewModel.Page_Num_Be = 0;
            viewModel.LoadBeNamingHistoryCommand.Execute(null);
        }

        void Namings(System.Object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new NamedRecordsPage());
        }

        private void ForRecord_Tapped(object sender, EventArgs e)
        {
            //取值
            int namingid = (int)(((TappedEventArgs)e).Parameter);
            // The tap's parameter must be a boxed int, or the cast throws.
            Navigation.PushAsync(new NamingRecordPage(namingid));
        }

        private void BtnNaming_Clicked(object sender, EventArgs e)
        {
            // The button's CommandParameter must hold a NamingDataItem.
            NamingDataItem item = (NamingDataItem)((Button)sender).CommandParameter;
            // The tapped record's initiator opens its history; anyone else bids on it. This
            // needs UserInfo; taps before it has loaded are ignored.
            if (viewModel.UserInfo == null)
                return;
            // The role comes from comparing lead_user_id to the current user_id. The else branch
            // parses naming_user_id, which throws on text that isn't a number, and passes a fixed
            // 1 to NamingBidPage.
            if (item.lead_user_id == viewModel.UserInfo.user_id)
            {
                //发起人
                Navigation.PushAsync(new NamingRecordPage(item.naming_id));
            }
            else
            {
                //接受人
                Navigation.PushAsync(new NamingBidPage(int.Parse(item.naming_user_id), 1));
            }
        }

    }
}
