/*
 * Verifies the user's phone with an SMS code, either before withdrawing or to unlock from the
 * account management page. The constructor reads the stored user name as the phone number. The
 * get-code button asks the view model to send a code and runs a 60-second countdown. Next checks
 * the entered code and runs the view model's check command. Results arrive as "send" and
 * "checkresult" messages, subscribed in OnAppearing and removed in OnDisappearing. On success the
 * page either returns to account management with a "VerfyCode" message or opens AccountSelectPage.
 */
using System;
using System.Threading.Tasks;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Helpers;
using Plugins.Toast;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhoneVerifyWithdrawPage : ContentPage
    {
        PhoneVerifyViewModel _viewModel;

        /// <summary>
        /// Phone number taken from the stored user info in the constructor and handed to the view
        /// model when a code is requested.
        /// </summary>
        string mobile = "";
        public bool IsFromAccountManagementPage;

        public PhoneVerifyWithdrawPage(bool IsFromAccountManagementPages=false)
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);

            // This flag picks both the button label and which route a successful check takes.
            this.IsFromAccountManagementPage = IsFromAccountManagementPages;
            if (IsFromAccountManagementPage)
            {
                BtnNext.Text = "解除锁定";
            }
            else
            {
                BtnNext.Text = "下一步";
            }
            _viewModel = new PhoneVerifyViewModel();


            Models.SqlDB sqldb = new Models.SqlDB();

            Models.UserInfoDB iteminfo = sqldb.GetUserInfo();

            mobile = iteminfo.user_name;

            lbUserName.Text = Helpers.Helper.StrReplaceByStar(mobile, 4, 7, "*");

        }


        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Unsubscribing first keeps a second OnAppearing from registering a duplicate handler,
            // which would toast or navigate twice per message.
            MessagingCenter.Unsubscribe<PhoneVerifyWithdrawPage, string>(this, "checkresult");
            MessagingCenter.Subscribe<PhoneVerifyWithdrawPage, string>(this, "checkresult", (sender, arg) =>
            {
                if (arg == "success")
                {
                    if (this.IsFromAccountManagementPage)
                    {
                        // Cleared before popping, so a repeated success message pushes
                        // AccountSelectPage instead of popping and notifying again.
                        this.IsFromAccountManagementPage = false;
                        this.Navigation.PopAsync();//将当前页面退栈
                        // The new AccountManagementPage only fills the generic sender slot, so
                        // subscribers registered for that sender type receive "success".
                        MessagingCenter.Send<AccountManagementPage, string>(new AccountManagementPage(), "VerfyCode", "success");
                    }
                    else
                    {
                        Navigation.PushAsync(new AccountSelectPage());
                    }
                   
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("您输入的验证码错误", Plugins.Toast.Abstractions.ToastLength.Short);

                }
            });

            MessagingCenter.Unsubscribe<PhoneVerifyWithdrawPage, string>(this, "send");
            MessagingCenter.Subscribe<PhoneVerifyWithdrawPage, string>(this, "send", (sender, arg) =>
            {
                if (arg == "success")
                {
                    CrossToastPopUp.Current.ShowToastMessage("验证码已发送", Plugins.Toast.Abstractions.ToastLength.Short);

                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("发送失败", Plugins.Toast.Abstractions.ToastLength.Short);

                }
            });

            Xamarin.Forms.DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());//友盟

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removing both handlers here stops this page reacting while it is hidden, for example
            // under AccountSelectPage.
            MessagingCenter.Unsubscribe<PhoneVerifyWithdrawPage, string>(this, "checkresult");
            MessagingCenter.Unsubscribe<PhoneVerifyWithdrawPage, string>(this, "send");
            Xamarin.Forms.DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());//友盟
        }

        private void Next_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(lbCode.Text))
            {
                CrossToastPopUp.Current.ShowToastMessage("请输入验证码", Plugins.Toast.Abstractions.ToastLength.Short);

                return;
            }

            // Only the length is checked here; anything other than exactly four characters is
            // rejected before the view model is called.
            if (lbCode.Text.Length != 4)
            {
                CrossToastPopUp.Current.ShowToastMessage("验证码错误", Plugins.Toast.Abstractions.ToastLength.Short);

                return;
            }

            _viewModel.code = this.lbCode.Text;
            _viewModel.CheckPayAddAccountCommand.Execute(null);
        }

        private void btn_GetCode_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            _viewModel.mobile = mobile;
            _viewModel.PayCodeCommand.Execute(null);

            // Disabled for the whole countdown so no second code can be requested; it is
            // re-enabled only in the final block after the loop.
            btn_GetCode.IsEnabled = false;
            btn_GetCode.TextColor = Color.White;

            Task.Run(async () =>
            {
                // Counts 60 down to 1, one second per step, so the first label reads 60 seconds
                // after one second and the last reads 1 at about 60 seconds.
                for (int i = 60; i >= 1; i--)
                {
                    int displayint = await WaitOneSecondAsync(i);

                    // The loop runs on a pool thread, so control changes are posted to the main
                    // thread; the label uses displayint, the value returned for this step.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (i >= 1)
                        {
                            btn_GetCode.IsVisible = false;
                            btntext_GetCode.IsVisible = true;
                            btntext_GetCode.Text = "剩余" + displayint.ToString() + "秒";
                        }

                        if (i == 0)
                        {
                            btn_GetCode.IsVisible = true;
                            btntext_GetCode.IsVisible = false;
                        }
                    });
                }

                // Runs once after the last step, roughly 60 seconds in, restoring the button and
                // hiding the countdown text.
                Device.BeginInvokeOnMainThread(() =>
                {
                    btn_GetCode.IsEnabled = true;
                    btn_GetCode.IsVisible = true;
                    btntext_GetCode.IsVisible = false;
                });
            });


        }


        /// <summary>
        /// Returns its argument unchanged after a one-second delay, pacing the countdown loop.
        /// </summary>
        public async Task<int> WaitOneSecondAsync(int i)
        {
            await Task.Delay(TimeSpan.FromMilliseconds(1000));
            return i;
        }
    }
}
