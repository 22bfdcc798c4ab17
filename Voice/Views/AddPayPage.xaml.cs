/*
 * Lets the user enter an account holder name and an account number twice, then submits them
 * through AddBankCardViewModel. The click handler validates the fields, fills the view model and
 * runs BankUpdateCommand. The outcome comes back as a bool on the "setresult" message: false shows
 * a toast, and true shows a toast and removes pages with matching titles from the navigation
 * stack. OnAppearing and OnDisappearing report page start and end through ICommonTools.
 */
using System;
using System.Collections.Generic;
using Voice.Helpers;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddPayPage : ContentPage
    {

        /// <summary>
        /// Built once in the constructor and used by both OnAppearing and the click handler.
        /// </summary>
        private AddBankCardViewModel _viewModel;

        public AddPayPage()
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true);
            _viewModel = new AddBankCardViewModel();
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs again every time the page reappears, not just once.
            _viewModel.BankNameCommand.Execute(null);

            // Unsubscribing first stops a return visit from adding a second handler, which would
            // show every toast twice.
            Xamarin.Forms.MessagingCenter.Unsubscribe<AddBankCardViewModel, bool>(this, "setresult");
            Xamarin.Forms.MessagingCenter.Subscribe<AddBankCardViewModel, bool>(this, "setresult", (sender, arg) => {

                if (!arg)
                {
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("账号信息已存在", Plugins.Toast.Abstractions.ToastLength.Short);
                }
                else
                {
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("账号添加成功", Plugins.Toast.Abstractions.ToastLength.Short);
                    // Matching pages are gathered first so they are removed outside the loop over
                    // NavigationStack.
                    List<Page> mpage = new List<Page>();

                    foreach (var page in Navigation.NavigationStack)
                    {
                        if (page != null)
                        {
                            if (page.Title == "添加账户" || page.Title == "添加支付宝" || page.Title == "手机验证" || page.Title == "账户管理" )
                            {
                                mpage.Add(page);
                            }
                        }
                    }

                    foreach (var page in mpage)
                    {
                        // If removing one page fails, the error is logged and the loop goes on to
                        // the rest.
                        try
                        {
                            Navigation.RemovePage(page);
                        }

                        catch (Exception)
                        {
                            Console.WriteLine("======close " + page.Title + " page error======");
                        }
                    }
                }

            });

            // Passes the runtime type's full name, the same key used in OnDisappearing.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        private void btnAdd_Clicked(object sender, EventArgs e)
        {

            // If either field is empty, a toast is shown and nothing is sent.
            if (string.IsNullOrEmpty(lbCardUserName.Text) || string.IsNullOrEmpty(lbCardNo.Text))
            {
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("请填写开户名称和账号", Plugins.Toast.Abstractions.ToastLength.Short);
            }
            else if (!Helper.IsAlipayAccount(lbCardNo.Text))
            {
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("支付宝账号格式错误", Plugins.Toast.Abstractions.ToastLength.Short);
            }
            else
            {
                // The confirmation must match exactly and be over 8 characters, so a matching
                // 8-character account still gets the "not the same" toast.
                if (lbCardNo.Text == lbCardNoRe.Text && lbCardNo.Text.Length > 8)
                {
                    _viewModel.card_no = lbCardNo.Text;
                    // The bank name is sent empty, and the result arrives later on "setresult".
                    _viewModel.pay_type = 1;
                    _viewModel.card_username = lbCardUserName.Text;
                    _viewModel.card_bankname = "";
                    _viewModel.BankUpdateCommand.Execute(null);
                }
                else
                {
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("您两次输入的账号不一致", Plugins.Toast.Abstractions.ToastLength.Short);
                }
            }
        }
    }
}
