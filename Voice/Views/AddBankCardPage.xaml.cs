/*
 * Collects bank card details, checks them, and passes them to AddBankCardViewModel to save.
 * Replies arrive through MessagingCenter. While the page is visible it subscribes to four
 * messages: the identity name fills the card holder label, the bank list fills the picker, and the
 * save result shows a toast and, on success, removes the card-adding flow pages from the
 * navigation stack. OnDisappearing drops all four subscriptions.
 */
using Plugins.Toast;
using System;
using System.Collections.Generic;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddBankCardPage : ContentPage
    {
        readonly AddBankCardViewModel _viewModel;
        readonly IDAuthViewModel _idviewModel;
        /// <summary>
        /// Holds the most recent list received on the banklist message. It stays null until that
        /// message arrives.
        /// </summary>
        public IEnumerable<Bank> bankList;
        public AddBankCardPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);
            _viewModel = new AddBankCardViewModel();
            _idviewModel = new IDAuthViewModel();
            // The card holder name is filled later, from the getbase_Identity message subscribed
            // in OnAppearing.
            _idviewModel.GetUserIDCommand.Execute(null);

        }
        public void TopBarBack(object sender,EventArgs e)
        {
            Navigation.PopAsync();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
             _viewModel.BankNameCommand.Execute(null);
            // Unsubscribing before subscribing keeps one handler per message. Without it, each
            // return to this page would register the handler again, and it would run once per
            // registration.
            MessagingCenter.Unsubscribe<UserService, UserIDData>(this, "getbase_Identity");
            MessagingCenter.Subscribe<UserService, UserIDData>(this, "getbase_Identity", (sender, arg) =>
            {
                lbCardUserName.Text = arg.identityname;

            });
            MessagingCenter.Unsubscribe<AddBankCardPage, IEnumerable<Bank>>(this, "banklist");
            // Only messages sent with AddBankCardPage as the sender type reach this handler.
            MessagingCenter.Subscribe<AddBankCardPage, IEnumerable<Bank>>(this, "banklist", (sender, arg) =>
            {
                bankList = arg;
                foreach (var item in arg)
                {
                    // Skips names already present, so a repeated list or duplicate names add
                    // nothing. For example, banks A, B, A give picker items A and B.
                    if (!pickerBankName.Items.Contains(item.bankname))
                        pickerBankName.Items.Add(item.bankname);
                }

            });
            MessagingCenter.Unsubscribe<AddBankCardViewModel, bool>(this, "setresult");
            MessagingCenter.Subscribe<AddBankCardViewModel, bool>(this, "setresult", (sender, arg) =>
            {
                if (arg)
                {
                    CrossToastPopUp.Current.ShowToastMessage("账号添加成功");
                    // Matching pages are gathered first and removed afterwards, so the navigation
                    // stack is not changed while it is being enumerated.
                    var pages = new List<Page>();
                    foreach (var item in this.Navigation.NavigationStack)
                    {
                        if (item != null)
                        {
                            // Pages are chosen by title alone. Any page in the stack with one of
                            // these titles is removed.
                            if (item.Title == "添加账户" || item.Title == "添加银行卡" || item.Title == "手机验证" || item.Title == "账户管理" || item.Title=="身份证信息")
                            {
                                
                                pages.Add(item);

                            }
                        }
                    }
                    foreach (var item in pages)
                    {
                        try
                        {
                            this.Navigation.RemovePage(item);
                        }
                        catch (Exception e)
                        {
                            // A page that cannot be removed is logged, and the loop goes on with
                            // the rest.
                            Console.WriteLine("======close " + item.Title + " page error======");
                            continue;
                        }
                    }
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("账号添加失败");
                }
            });

            MessagingCenter.Unsubscribe<AddBankCardPage, BankInfo>(this, "bankinfo");
            MessagingCenter.Subscribe<AddBankCardPage, BankInfo>(this, "bankinfo", (sender, arg) =>
            {
                if(arg==null)
                {
                    CrossToastPopUp.Current.ShowToastMessage("BANK CARD INVALID");
                    return;
                }
                foreach (var item in bankList)
                {
                    if(item.shortname==arg.bank)
                    {
                    }
                }
            });
            // Starts page tracking under the page's type name. The matching end call is in
            // OnDisappearing.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());

        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Dropping the subscriptions stops the handlers from touching this page while it is
            // hidden.
            MessagingCenter.Unsubscribe<AddBankCardViewModel, bool>(this, "setresult");
            MessagingCenter.Unsubscribe<AddBankCardPage, BankInfo>(this, "bankinfo");
            MessagingCenter.Unsubscribe<AddBankCardPage, IEnumerable<Bank>>(this, "banklist");
            MessagingCenter.Unsubscribe<UserService, UserIDData>(this, "getbase_Identity");
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());


        }

        private void lbCardNo_Unfocused(object sender, FocusEventArgs e)
        {
        }

       
        private void btnAdd_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Both card number entries must match and be longer than 8 characters, so
                // "123456789" passes and "12345678" fails. The holder name and phone must also be
                // non-empty.
                if (lbCardNo.Text == lbCardNoRe.Text && lbCardNo.Text.Length > 8 && !string.IsNullOrEmpty(lbCardUserName.Text) && !string.IsNullOrEmpty(lbCardPhone.Text))
                {
                    _viewModel.card_no = lbCardNo.Text;
                    _viewModel.pay_type = 2;
                    _viewModel.card_username = lbCardUserName.Text;
                    _viewModel.card_bankname = pickerBankName.SelectedItem.ToString();
                    _viewModel.card_phone = lbCardPhone.Text;
                    // The outcome returns on the setresult message handled in OnAppearing.
                    _viewModel.BankUpdateCommand.Execute(null);
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("请填写正确的银行卡信息");
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
