/*
 * Manages the user's linked accounts on a page whose view model loads the account list each time
 * the page appears. Deleting an account takes two steps. The delete button records the account id
 * and opens a phone verification page. A "VerfyCode" message of "success" then hands that id to
 * the view model's delete command. A "delete" message with a bool reloads the list on success and
 * shows a short toast either way.
 */
using FFImageLoading.Forms;
using Voice.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugins.Toast;
using Plugins.Toast.Abstractions;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountManagementPage : ContentPage
    {
        AccountManagementViewModel _viewModel;
        /// <summary>
        /// Set by btnDel_Clicked and read only when the verification message arrives, so it must be
        /// set before that message.
        /// </summary>
        int accid;

        public AccountManagementPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = _viewModel = new AccountManagementViewModel();
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

		protected override void OnAppearing()
		{
			base.OnAppearing();
            _viewModel.UserAccountCommand.Execute(null);

            // Unsubscribing first stops repeated OnAppearing calls from stacking handlers, which
            // would run the reload or the delete more than once per message.
            MessagingCenter.Unsubscribe<AccountManagementPage, bool>(this, "delete");
            MessagingCenter.Subscribe<AccountManagementPage, bool>(this, "delete", (sender, arg) =>
            {
                if (arg)
                {
                    _viewModel.UserAccountCommand.Execute(null);
                    CrossToastPopUp.Current.ShowToastMessage("解绑成功", ToastLength.Short);
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("解绑失败", ToastLength.Short);
                }
            });
            MessagingCenter.Unsubscribe<AccountManagementPage, string>(this, "VerfyCode");
            MessagingCenter.Subscribe<AccountManagementPage, string>(this, "VerfyCode", (sender, arg) =>
            {
                if (arg== "success")
                {
                    // The view model's account_id is assigned right before DelAccountCommand
                    // executes.
                    _viewModel.account_id = accid;
                    _viewModel.DelAccountCommand.Execute(null);
                }
            });

            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());

        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }


        void btnAddAcc_Clicked(System.Object sender, System.EventArgs e)
		{
            Navigation.PushAsync(new PhoneVerifyWithdrawPage(false));
		}
        void btnDel_Clicked(System.Object sender, System.EventArgs e)
        {
            // A null CommandParameter converts to 0, and a non-numeric string throws
            // FormatException.
            accid = Convert.ToInt32( ((Button)sender).CommandParameter);
            // Passing true opens verification on the delete path, while btnAddAcc_Clicked passes
            // false.
            PhoneVerifyWithdrawPage vPage = new PhoneVerifyWithdrawPage(true);
            Navigation.PushAsync(vPage);
        }
	}
}
