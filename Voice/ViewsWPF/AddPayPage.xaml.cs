/*
 * Code-behind for a page that collects a card number, its repeated entry and a holder name, copies
 * them into an AddBankCardViewModel whose commands do the work, and shows a popup for each
 * "setresult" message it subscribes to.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddPayPage : ContentPage
    {
        AddBankCardViewModel _viewModel;

        public AddPayPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            this._viewModel = new AddBankCardViewModel();
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel.BankNameCommand.Execute(null);
            // Dropping any earlier subscription first keeps repeated appearances from stacking
            // handlers, so one message brings one popup.
            MessagingCenter.Unsubscribe<AddPayPage, bool>(this, "setresult");
            MessagingCenter.Subscribe<AddPayPage, bool>(this, "setresult", (sender, arg) =>
            {
                // False opens a modal OK alert; true opens the confirm popup through the popup
                // plugin.
                if (arg==false)
                {
                    Navigation.PushModalAsync (new AlertPopPage ("MessageBox_OK", "", "账号已经存在"));
                }
                else
                {
                    Navigation.PushPopupAsync (new AlertPopPage ("ADD_CONFIRM", "", ""));
                }
            });
        }

        private void btnAdd_Clicked(object sender, EventArgs e)
        {
            // Passes only with a non-null number equal to its repeat, at least nine characters,
            // and a non-null name; "12345678" fails on length.
            if (lbCardNo.Text != null && lbCardNo.Text == lbCardNoRe.Text && lbCardNo.Text.Length > 8 && lbCardUserName.Text != null)
            {
                _viewModel.card_no = lbCardNo.Text;
                // Type is fixed at 1 and the bank name is cleared before the update command runs.
                _viewModel.pay_type = 1;
                _viewModel.card_username = lbCardUserName.Text;
                _viewModel.card_bankname = "";
                _viewModel.BankUpdateCommand.Execute(null);
            }
            else
            {
                Navigation.PushModalAsync (new AlertPopPage ("MessageBox_OK", "", "信息失败"));
            }
          
        }
    }
}
