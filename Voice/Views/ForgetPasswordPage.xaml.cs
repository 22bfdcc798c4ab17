/*
 * Drives a password-reset page: the user enters a phone number, a new password and a 4-character
 * code, and the values are copied into a PasswordChangeViewModel whose commands do the requests.
 * Results come back later as integer codes through MessagingCenter messages. The page subscribes
 * to these in the constructor, shows toasts for them, and unsubscribes in OnDisappearing. The
 * get-code button starts a 60-second countdown on a background task, and the button is updated
 * through the main thread.
 */
using System;
using System.Text.RegularExpressions;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgetPasswordPage : ContentPage
    {
        private PasswordChangeViewModel viewModel;
        public ForgetPasswordPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new PasswordChangeViewModel();
            // Each Subscribe is preceded by an Unsubscribe on the same key, so this page holds at
            // most one handler per message.
            MessagingCenter.Unsubscribe<ForgetPasswordPage>(this, "send_success");
            MessagingCenter.Subscribe<ForgetPasswordPage>(this, "send_success", (sender) => {
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("发送成功");
            }, null);
             
             
            MessagingCenter.Unsubscribe<Services.UserService, int>(this, "setpwd_forget");
            // Result codes: -16 means the user was not found, 1 means success (toast, then the
            // page is popped), -17 means a wrong code, and any other value is shown as the raw
            // number.
            MessagingCenter.Subscribe<Services.UserService, int>(this, "setpwd_forget", (sender, arg) => {
                if (arg == -16)
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("用户不存在，请使用手机验证码登录");
                else if (arg == 1)
                {
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("设置成功");
                    Navigation.PopAsync();
                }
                else if (arg == -17)
                {
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("验证码错误");
                }
                else
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage($"{arg}");
            }, null);
            MessagingCenter.Unsubscribe<Services.UserService, int>(this, "send_forget"); 
           // Only -16 is treated as a failure; every other value shows the SMS-sent toast.
           MessagingCenter.Subscribe<Services.UserService, int>(this, "send_forget", (sende, arg) => {
                if (arg == -16)
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("用户不存在，请使用手机验证码登录");
                else
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("短信已发送");
            }, null);

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removes all three subscriptions made in the constructor, so messages sent after the
            // page disappears no longer reach it.
            MessagingCenter.Unsubscribe<UserService, int>(this, "send_forget");
            MessagingCenter.Unsubscribe<UserService, int>(this, "setpwd_forget");
            MessagingCenter.Unsubscribe<ForgetPasswordPage>(this, "send_success");
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        void Vercode_Clicked(System.Object sender, System.EventArgs e)
        {
            // Matches exactly 11 digits starting with 1 and then 3–9: "13812345678" passes,
            // "12812345678" fails.
            Regex reg = new Regex("^1[3456789]\\d{9}$");

            // The first checks use trimmed text: the phone must pass Helper.IsPhone, the password
            // must be 6–20 characters and the code exactly 4.
            if (string.IsNullOrEmpty(lbPhone.Text) || !Helpers.Helper.IsPhone(lbPhone.Text.Trim()))
            {
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("请输入正确手机号");
                return;

            }          
            if (string.IsNullOrEmpty(lbPassword.Text) || lbPassword.Text.Trim().Length < 6 || lbPassword.Text.Trim().Length > 20)
            {
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("请输入6~20位密码");
                return;

            }
            if (string.IsNullOrEmpty(lbCode.Text) || lbCode.Text.Trim().Length != 4)
            {
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("请输入正确验证码");
                return;

            }
            if (lbPhone.Text != null && reg.IsMatch(lbPhone.Text.Trim()) && lbPassword.Text != null)
            {
                // These inner checks use untrimmed length, so input that passed the trimmed checks
                // can still fail. For example, a code of " 1234" trims to 4 characters above, but
                // its Length of 5 shows the wrong-code toast here.
                if (lbPassword.Text != null && lbPassword.Text.Length >= 6)
                {
                    if (lbCode.Text != null && lbCode.Text.Length == 4)
                    {
                        // The view model receives trimmed values before the change-password
                        // command runs.
                        viewModel.mobile = lbPhone.Text.Trim();
                        viewModel.password = lbPassword.Text.Trim();
                        viewModel.code = lbCode.Text.Trim();
                        viewModel.ChangeNewPasswordCommand.Execute(null);
                    }
                    else
                    {
                        Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("验证码错误");

                    }

                }
                else
                {
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("密码错误");

                }

            }
            else
            {
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("输入信息不正确");
            }
        }
        void btn_getcode_Clicked(object sender, System.EventArgs e)
        {
            // Ignores rapid repeat taps so that a single press sends only one code request.
            if (Helpers.Helper.IsFastClick())
            {

                return;
            }
            if (string.IsNullOrEmpty(lbPhone.Text) || !Helpers.Helper.IsPhone(lbPhone.Text.Trim()))
            {
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("请输入正确手机号");
                return;

            }
            viewModel.mobile = lbPhone.Text.Trim();
            viewModel.PasswordCodeSetCommand.Execute(null);
            // The button stays disabled until the countdown below turns it back on.
            btn_getcode.IsEnabled = false;
            btn_getcode.TextColor = Color.Gray;

            System.Threading.Tasks.Task.Run(async () =>
            {
                int sum = 60;
                // sum counts down from 60 to 1, and each pass waits about one second before
                // posting its value.
                while (sum >= 1)
                {
                    int displayint = await WaitOneSecondAsync(sum);

                    // The loop runs on a thread-pool task, so button changes are marshalled to the
                    // main thread.
                    Device.BeginInvokeOnMainThread(new Action(() =>
                    {

                        if (displayint >= 1)
                            btn_getcode.Text = "剩余" + displayint.ToString() + "秒";

                        // On the last tick, "1 second left" is replaced at once by the original
                        // label. The user therefore sees 60 down to 2, and then the button is
                        // re-enabled after about 60 seconds.
                        if (displayint == 1)
                        {                        
                            btn_getcode.IsEnabled = true;
                            btn_getcode.TextColor = Color.FromHex("#97979f");
                            btn_getcode.Text = "获取验证码";
                        }
                    }));

                    sum--;
                }
            });
        }
        /// <summary>
        /// Returns its argument unchanged after a one-second delay, which gives the countdown its
        /// pacing.
        /// </summary>
        public async System.Threading.Tasks.Task<int> WaitOneSecondAsync(int i)
        {
            await System.Threading.Tasks.Task.Delay(TimeSpan.FromMilliseconds(1000));
            return i;
        }
        /// <summary>
        /// Toggles whether the password is masked and swaps the eye icon to match the new state.
        /// </summary>
        void ImgClickEnter(System.Object sender, System.EventArgs e)
        {
            ImageSource image_0 = "psw_biyan";
            ImageSource image_1 = "psw_zhenyan";
            if (lbPassword.IsPassword)
            {
                lbPassword.IsPassword = false;
                ImgEnter.Source = image_1;
            }
            else
            {
                lbPassword.IsPassword = true;
                ImgEnter.Source = image_0;
            }
        }
    }
}
