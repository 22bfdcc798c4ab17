/*
 * Runs a phone-verification screen. It reads the stored user name as the phone number and shows it
 * through Helper.StrReplaceByStar. Getting a code hands the number to PhoneVerifyViewModel and
 * starts a 60-second resend countdown. Checking a code hands the typed text to the same view
 * model. Results come back as MessagingCenter messages that show toasts or move on to
 * TextAccountPage, and those subscriptions are live only while the page is shown.
 */
using System;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhoneVerifyPage : ContentPage
    {
        private PhoneVerifyViewModel _viewModel;
        /// <summary>
        /// Phone number read once in the constructor and passed to the view model each time a code
        /// is requested.
        /// </summary>
        string mobile = "";

        public PhoneVerifyPage()
        {
            InitializeComponent();
            _viewModel = new PhoneVerifyViewModel();
            SqlDB sqlDB = new SqlDB();
            UserInfoDB userInfoDB = sqlDB.GetUserInfo();
            // The stored user name is treated as the mobile number for both sending and display.
            mobile = userInfoDB.user_name;
            lbUserName.Text = Helper.StrReplaceByStar(mobile, 4, 7, "*");
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Removing any earlier subscription first keeps repeated OnAppearing calls from
            // stacking duplicate handlers.
            MessagingCenter.Unsubscribe<PhoneVerifyViewModel, string>(this, "checkresult");
            MessagingCenter.Subscribe<PhoneVerifyViewModel, string>(this, "checkresult", (sender, arg) => {

                if(arg == "success")
                {
                    Navigation.PushAsync(new TextAccountPage());
                    // Removing this page after pushing the next one means going back skips the
                    // verification screen.
                    Navigation.RemovePage(this);
                }
                else
                {
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("验证码错误", Plugins.Toast.Abstractions.ToastLength.Short);
                }

            });
            MessagingCenter.Unsubscribe<UserService, string>(this, "sendverifyphonecode");
            MessagingCenter.Subscribe<UserService, string>(this, "sendverifyphonecode", (sender, arg) => {
                if (arg == "success")
                {
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("验证码已发送", Plugins.Toast.Abstractions.ToastLength.Short);
                }
                else
                {
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("发送失败", Plugins.Toast.Abstractions.ToastLength.Short);
                }
            });
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Unsubscribing here stops results from acting on the page while it is hidden.
            MessagingCenter.Unsubscribe<PhoneVerifyViewModel, string>(this, "checkresult");
            MessagingCenter.Unsubscribe<UserService, string>(this, "sendverifyphonecode");
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }


        private void Next_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(500)) return;
            if (string.IsNullOrEmpty(this.lbCode.Text))
            {
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("请输入验证码", Plugins.Toast.Abstractions.ToastLength.Short); return;
            }
            // Only input of exactly four characters is passed on, so a wrong-length code never
            // reaches the view model.
            if (this.lbCode.Text.Length!=4)
            {
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("验证码错误", Plugins.Toast.Abstractions.ToastLength.Short); return;
            }
            // The code must be set before the command runs, because the command reads it from the
            // view model.
            _viewModel.code = this.lbCode.Text;
            _viewModel.CheckPayCommand.Execute(null);
        }



        private void btn_GetCode_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) return;
            _viewModel.mobile = mobile;
            _viewModel.PayCodeCommand.Execute(null);
            // The countdown runs off the UI thread. For i = 60 the first update comes after one
            // second and shows 60; the loop ends at i = 0 after about 61 seconds and brings the
            // button back.
            Task.Run(async () =>
            {
                for (int i = 60; i >= 0; --i)
                {
                    var remaining = await WaitOneSecondAsync(i);
                    int displayint = remaining;
                    // Control changes are marshalled to the main thread because this runs inside
                    // Task.Run.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (displayint >= 1)
                        {
                            btn_GetCode.IsVisible = false;
                            btntext_GetCode.IsVisible = true;
                            btntext_GetCode.Text = "剩余" + displayint.ToString() + "秒";
                        }
                        if (displayint == 0)
                        {
                            btn_GetCode.IsVisible = true;
                            btntext_GetCode.IsVisible = false;
                        };

                    });
                }
            });
        }

        /// <summary>
        /// Waits one second and returns i unchanged, which paces the countdown.
        /// </summary>
        public async Task<int> WaitOneSecondAsync(int i)
        {
            await Task.Delay(TimeSpan.FromMilliseconds(1000));
            return i;
        }

    }
}
