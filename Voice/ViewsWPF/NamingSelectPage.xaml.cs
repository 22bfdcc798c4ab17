/*
 * Lets the user pick a naming option for a target user and then moves to a bid page for that
 * choice. Each time the page appears, its view model reloads the target user's info and the money
 * list. Tapping an option highlights it, stores its product_owntype as Naming_Type and enables the
 * OK button. Next passes the user id and that type to NamingBidPage.
 */
using System;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.ViewModels;
using Voice.Models;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NamingSelectPage : ContentPage
    {
        private ViewModels.NamingSelectViewModel viewModel;
        public int Naming_User_Id;
        public int Naming_Type;

        public NamingSelectPage(int naming_user_id = 0)
        {
            // Defaults to 1, so Next passes 1 when no option has been tapped.
            Naming_Type = 1;
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new ViewModels.NamingSelectViewModel();
            Naming_User_Id = naming_user_id;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including the return from NamingBidPage, so the data is
            // reloaded each time.
            viewModel.LoadUserInfoCommand.Execute(Naming_User_Id);
            viewModel.LoadMoneyListCommand.Execute(null);
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void Next_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new NamingBidPage(Naming_User_Id,Naming_Type));
        }

        private void ITitle_SelectionChanged(object sender, EventArgs e)
        {
            // Hides every option's marker button first, so only the tapped option's marker stays
            // visible.
            foreach (var btn in ITitle.Children)
            {
                (((AbsoluteLayout)btn).Children[0] as Button).IsVisible = false;
            }
            (((AbsoluteLayout)sender).Children[0] as Button).IsVisible = true;
            Naming_Type = (((TappedEventArgs)e).Parameter as ProductData).product_owntype;
            btnOK.IsEnabled = true;
        }

        private void btnClose(object sender, EventArgs e)
        {
            // Closing goes through the IWPF platform service, which receives the page title and
            // the page itself.
            DependencyService.Get<IWPF>().Close(Title, this, true, false);
        }
    }
}
