/*
 * Lets a user pick a naming product type, then opens a bid page for the given user id. Each
 * appearance reloads user info and the money list and starts page analytics, which disappearing
 * ends. Tapping an option records its type, and Next passes id and type onward.
 */
using System;
using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;

namespace Voice.Views
{
    public partial class NamingSelectPage : ContentPage
    {
        NamingSelectViewModel viewModel;

        public int Naming_User_Id = 0;
        /// <summary>
        /// Starts at 1 and is replaced by the tapped product's owntype.
        /// </summary>
        public int Naming_Type = 1;

        public NamingSelectPage(int naming_user_id = 0)
        {
            Naming_Type = 1;
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);

            BindingContext = viewModel = new NamingSelectViewModel();
            Naming_User_Id = naming_user_id;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so returning from a pushed page reloads both.
            viewModel.LoadUserInfoCommand.Execute(Naming_User_Id);
            viewModel.LoadMoneyListCommand.Execute(null);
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


        private void Next_Clicked(object sender, EventArgs e)
        {
            // Drops a repeat tap inside the 400 window, so a double tap pushes one bid page.
            if (Helper.IsFastClick(400))
            {
                return;
            }
            Navigation.PushAsync(new NamingBidPage(Naming_User_Id, Naming_Type));
        }

        private void ITitle_SelectionChanged(object sender, EventArgs e)
        {
            // Hides every option's marker button, then shows only the tapped one's; each child of
            // ITitle must be an AbsoluteLayout.
            foreach (AbsoluteLayout layout in ITitle.Children)
            {
                ((Button)layout.Children[0]).IsVisible = false;
            }
            ((Button)((AbsoluteLayout)sender).Children[0]).IsVisible = true;
            Naming_Type = ((ProductData)((TappedEventArgs)e).Parameter).product_owntype;
            btnOK.IsEnabled = true;
        }

        private void Rule_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new NamingRegulaPage());
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new NamingRegulaPage());
        }
    }
}
