/*
 * A password-reset page: the user enters a phone number, a new password and a four-digit code,
 * requests the code from the view model, and submits the reset through a view model command.
 * Results come back through MessagingCenter messages from UserService, which the page turns into
 * modal alert popups or, on success, closing the window through the IWPF dependency service.
 * Subscriptions are made in the constructor and again in OnAppearing, and dropped in
 * OnDisappearing. Requesting a code starts a 60-second countdown that disables the code button
 * until it finishes.
 */
using Acr.UserDialogs;
using Refractored.XamForms.PullToRefresh;
using System;
using Newtonsoft.Json;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Voice.Helpers;
using System.Threading.Tasks;
using Voice.Controls;
using System.Net.Http;
using System.Text.RegularExpressions;
using Plugin.Badge.Abstractions;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgetPasswordPage : ContentPage
    {
        /// <summary>
        /// Bound to the page and shared by both click handlers, which copy the trimmed inputs into
        /// it before running its commands.
        /// </summary>
        private PasswordChangeViewModel viewModel;

        public ForgetPasswordPage()
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true);
            this.BindingContext = viewModel = new PasswordChangeViewModel();
            SubscribeMessages();
        }

        /// <summary>
        /// Each subscription is preceded by an unsubscribe, so calling this from both the
        /// constructor and OnAppearing leaves one handler per message rather than two.
        /// </summary>
        private void SubscribeMessages()
        {
            MessagingCenter.Unsubscribe<ForgetPasswordPage>(this, "send_success");
            MessagingCenter.Subscribe<ForgetPasswordPage>(this, "send_success", sender =>
            {
            });

            //设置密码
            MessagingCenter.Unsubscribe<UserService, int>(this, "setpwd_forget");
            // The integer argument is a result code: -16 means no such account, 1 success, -17 a
            // wrong code, and any other value is shown as raw text.
            MessagingCenter.Subscribe<UserService, int>(this, "setpwd_forget", (sender, arg) =>
            {
                //无此账号
                if (arg == -16)
                {
                    Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "用户不存在，请使用手机验证码登录"));
                }
                else if (arg == 1)//设置成功            
                {
                    var Dialog = new AlertPopPage("MessageBox_OK", "", "密码修改成功，请重新登录");
                    // The window is closed only when the dialog reports true, after the user
                    // confirms the success message.
                    Dialog.Result += (object sender1, bool answer) =>
                    {
                        if (answer == true)
                        {
                            Xamarin.Forms.DependencyService.Get<IWPF>().Close(Title, null,  true, true);
                        }
                    };
                    Navigation.PushModalAsync(Dialog);
                }
                else if (arg == -17)
                {
                    Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "验证码错误"));


                }
                else
                {
                    Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", $" { arg }"));
                }
            });

            MessagingCenter.Unsubscribe<UserService, int>(this, "send_forget");
            // Only -16 is handled here; any other result code for the code request produces no
            // popup.
            MessagingCenter.Subscribe<UserService, int>(this, "send_forget", (sende, arg) =>
            {
                if (arg == -16)
                {
                    //无此账号
                    Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "用户不存在，请使用手机验证码登录"));
                }
            });
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            SubscribeMessages();
        }
        /// <summary>
        /// Subscriptions are dropped when the page leaves the screen and added again each time
        /// it is shown.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<UserService, int>(this, "send_forget");
            MessagingCenter.Unsubscribe<UserService, int>(this, "setpwd_forget");
            MessagingCenter.Unsubscribe<ForgetPasswordPage>(this, "send_success");
        }
        void Vercode_Clicked(object sender, EventArgs e)
        {
            // Matches 11 digits starting with 1 and a second digit from 3 to 9, for example
            // 13800000000.
            Regex regex = new Regex(@"^1[3456789]\d{9}$");
            if (string.IsNullOrEmpty(lbPhone.Text) || !Helper.IsPhone(lbPhone.Text.Trim()))
            {

                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请输入正确手机号"));
                return;
            }
            // Password length is checked after trimming and must be 6 to 20 characters, so "12345"
            // is rejected and a 21-character entry also fails.
            if (string.IsNullOrEmpty(lbPassword.Text) || lbPassword.Text.Trim().Length < 6 || lbPassword.Text.Trim().Length > 20)
            {
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请输入6~20位密码"));
                return;
            }
            if (string.IsNullOrEmpty(lbCode.Text) || lbCode.Text.Trim().Length != 4)
            {
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请输入正确验证码"));
                return;
            }
            // Runs only after the checks above pass, re-testing phone, password and code before
            // the reset command is run.
            if (lbPhone.Text != null && regex.IsMatch(lbPhone.Text.Trim()) && lbPassword.Text != null)
            {
                if (lbPassword.Text != null && lbPassword.Text.Length >= 6)
                {
                    if (lbCode.Text != null && lbCode.Text.Length == 4)
                    {
                        viewModel.mobile = lbPhone.Text.Trim();
                        viewModel.password = lbPassword.Text.Trim();
                        viewModel.code = lbCode.Text.Trim();
                        viewModel.ChangeNewPasswordCommand.Execute(null);
                    }
                    else
                        Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "验证码错误"));
                }
                else
                    Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "密码错误"));
            }

            else
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "输入信息不正确"));
        }
        void btn_getcode_Clicked(object sender, EventArgs e)
        {
            // Returns when a click comes too soon after the previous one, using 400 as the
            // interval passed to Helper.IsFastClick.
            if (Helper.IsFastClick(400))
                return;
            if (string.IsNullOrEmpty(lbPhone.Text) || !Helper.IsPhone(lbPhone.Text.Trim()))
            {
                //需要弹框
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请输入正确手机号"));
                return;
            }
            viewModel.mobile = lbPhone.Text.Trim();
            viewModel.PasswordCodeSetCommand.Execute(null);
            // The button stays disabled until the countdown below reaches zero.
            Vercode.IsEnabled = false;
            Vercode.TextColor = Xamarin.Forms.Color.White;
            // The countdown runs off the UI thread, so each control update is posted back through
            // Device.BeginInvokeOnMainThread.
            Task.Run(async () =>
            {
                // The loop runs 61 times, from 60 down to 0, each step about one second. Steps 60
                // to 1 show the remaining seconds, and step 0 restores the button.
                for (int i = 60; i >= 0; i--)
                {

                    int displayint = await WaitOneSecondAsync(i);

                    // displayint is a new local on each pass, so each posted callback keeps its
                    // own value even if it runs after the loop has moved on.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (displayint >= 1)
                        {
                            Vercode.Text = "剩余" + displayint.ToString() + "秒";
                        }
                        if (displayint == 0)
                        {
                            Vercode.IsEnabled = true;
                            Vercode.TextColor = Xamarin.Forms.Color.White;
                            Vercode.Text = "获取验证码";
                        }

                    });
                }
            });
        }


        /// <summary>
        /// Returns its argument unchanged after a one-second delay, letting the countdown loop pace
        /// itself and get its display value in one await.
        /// </summary>
        public async Task<int> WaitOneSecondAsync(int i)
        {
            await Task.Delay(TimeSpan.FromMilliseconds(1000));
            return i;
        }

        void ImgClickReEnter(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Switches the password field between masked and visible text.
        /// </summary>
        void ImgClickEnter(object sender, EventArgs e)
        {
            if (lbPassword.IsPassword)
            {
                lbPassword.IsPassword = false;
            }
            else
            {
                lbPassword.IsPassword = true;
            }
        }
        void BtnClose(object sender, EventArgs e)
        {
            // Closes the window through the platform service, passing the page's Title.
            Xamarin.Forms.DependencyService.Get<IWPF>().Close(Title, null,  true, true);
        }
    }
}
