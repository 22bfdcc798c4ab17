/*
 * Drives a Xamarin.Forms page that changes the password of the user stored in the local database.
 * The page shows that user's phone number masked and sends the full number with a
 * verification-code request. It then counts 60 seconds down on the code button. On commit it
 * checks the two password entries and the code, then fills the view model and runs its change
 * command. OnAppearing subscribes to UserService messages, and a "setpwd_success" message opens
 * the settings page. Page start and end are reported through ICommonTools.
 */
using System;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.Services;
using Voice.ViewModels;
using Plugins.Toast;
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PasswordChangePage : ContentPage
    {
        /// <summary>
        /// Binding context; Commit_Click and SendCode_Click set its mobile, password and code
        /// fields before executing its commands.
        /// </summary>
        PasswordChangeViewModel viewModel;
        /// <summary>
        /// Full phone number from the local database, sent as mobile; stays empty when no stored
        /// user is found.
        /// </summary>
        string userPhone;

        public PasswordChangePage()
        {
            userPhone = "";
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new PasswordChangeViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Unsubscribing first keeps repeated appearances of the page from registering the same
            // handler again.
            MessagingCenter.Unsubscribe<UserService, string>(this, "send_success_pwdchange");
            MessagingCenter.Subscribe<UserService, string>(this, "send_success_pwdchange", (sender, arg) =>
            {

            });
            MessagingCenter.Unsubscribe<UserService, string>(this, "setpwd_success");
            MessagingCenter.Subscribe<UserService, string>(this, "setpwd_success", (sender, arg) =>
            {
                Navigation.PushAsync(new SettingPage());
            });
            var localdb = new SqlDB();
            UserInfoDB modelinst = localdb.GetUserInfo();
            // The user_name field is used as the phone number. Without a stored record, the labels
            // keep their text and userPhone stays empty.
            if (modelinst != null && modelinst.user_name.Length > 0)
            {
                // lb_mobile gets the masked form, while lb_hdmobile and userPhone get the full
                // value.
                lb_mobile.Text = Helper.StrReplaceByStars(modelinst.user_name, 4, 7, "****");
                userPhone = lb_hdmobile.Text = modelinst.user_name;
            }
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<UserService, string>(this, "send_success");
            MessagingCenter.Unsubscribe<UserService, string>(this, "setpwd_success");
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        public void TopBarBack(object sender, System.EventArgs e)
        {
            Navigation.PopAsync();
        }

        public void Commit_Click(object sender, EventArgs e)
        {
            //确认
            if (string.IsNullOrEmpty(entry_pwd.Text))
            {
                CrossToastPopUp.Current.ShowToastMessage("输入密码不能为空");
                return;
            }
            // Length is counted after trimming, so "  12345 " has 5 characters and is rejected.
            if (entry_pwd.Text.Trim().Length < 6)
            {
                CrossToastPopUp.Current.ShowToastMessage("请输入至少6位密码");
                return;
            }
            if (string.IsNullOrEmpty(entry_pwd2.Text))
            {
                CrossToastPopUp.Current.ShowToastMessage("再次输入密码不能为空");
                return;
            }
            // Both entries are compared after trimming, so "abc123 " matches "abc123" here. The
            // code must then be exactly 4 characters after trimming.
            if (entry_pwd.Text.Trim() == entry_pwd2.Text.Trim())
            {
                if (string.IsNullOrEmpty(entry_code.Text))
                {
                    CrossToastPopUp.Current.ShowToastMessage("请输入验证码");
                    return;
                }
                if (entry_code.Text.Trim().Length != 4)
                {
                    CrossToastPopUp.Current.ShowToastMessage("请输入正确的验证码");
                    return;
                }
                else
                {
                    //请求修改密码注册
                    viewModel.mobile = userPhone;
                    viewModel.password = entry_pwd.Text.Trim();
                    viewModel.code = entry_code.Text.Trim();
                    viewModel.ChangePasswordCommand.Execute(null);
                }
            }
            else
            {
                CrossToastPopUp.Current.ShowToastMessage("您两次密码输入不一致");
            }
        }

        void SendCode_Click(object sender, System.EventArgs e)
        {
            // A click that Helper.IsFastClick(400) reports as a rapid repeat is ignored.
            if (Helper.IsFastClick(400))
            {
                return;
            }
            else
            {
                viewModel.mobile = userPhone;
                viewModel.PasswordCodeCommand.Execute(null);

                // The countdown runs off the UI thread. Each pass waits one second, then posts an
                // update for that tick. Trace: djs starts at 60, the first tick shows "剩余60秒" and
                // the last shows 1 and restores btn_GetCode, about 60 seconds in all.
                Task.Run(async () =>
                {
                    int djs = 60;
                    while (djs >= 1)
                    {
                        int num = await WaitOneSecondAsync(djs);
                        int displayint = num;

                        // Control properties are changed only on the main thread. The checks read
                        // this tick's displayint, not djs, which the loop may already have
                        // decremented; the button comes back on the last tick.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (displayint >= 1)
                            {
                                btn_GetCode.IsVisible = false;
                                btntext_GetCode.IsVisible = true;
                                btntext_GetCode.Text = "剩余" + displayint + "秒";
                            }
                            if (displayint == 1)
                            {
                                btn_GetCode.IsVisible = true;
                                btntext_GetCode.IsVisible = false;
                            }

                        });
                        // Only the decrement matters here; num is not read again before the next
                        // loop pass reassigns it.
                        num = djs--;

                    }
                });
            }
        }

        /// <summary>
        /// Returns its argument unchanged after a 1000 ms delay, which paces the countdown.
        /// </summary>
        public async Task<int> WaitOneSecondAsync(int i)
        {
            await Task.Delay(TimeSpan.FromMilliseconds(1000));
            return i;
        }

        /// <summary>
        /// Runs the first three commit checks when the second entry loses focus. It compares the
        /// raw, untrimmed texts and only shows a toast; it never submits.
        /// </summary>
        private void entry_pwd2_Unfocused(object sender, FocusEventArgs e)
        {
            //通过焦点检查，让手机运行时减少对同一请求的多次处理，目前如手机尺寸较小会出现tips遮挡问题
            if (string.IsNullOrEmpty(entry_pwd.Text))
            {
                CrossToastPopUp.Current.ShowToastMessage("输入密码不能为空");
                return;
            }
            if (entry_pwd.Text.Trim().Length < 6)
            {
                CrossToastPopUp.Current.ShowToastMessage("请输入至少6位密码");
                return;
            }
            if (string.IsNullOrEmpty(entry_pwd2.Text))
            {
                CrossToastPopUp.Current.ShowToastMessage("再次输入密码不能为空");
                return;
            }
            if (entry_pwd.Text != entry_pwd2.Text)
            {
                CrossToastPopUp.Current.ShowToastMessage("您两次输入的密码不一致");
            }
        }
    }

    

    
}
