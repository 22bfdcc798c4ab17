/*
 * Drives a phone login screen with two panels, one for a texted code and one for a password, and
 * hands the entered values to a LoginViewModel whose commands do the sending and signing in.
 * Outcomes arrive as MessagingCenter messages from UserService, subscribed in OnAppearing, which
 * push the code-entry page, replace the app's main page after a successful login, or show a toast.
 * Text-changed handlers test the phone number against a mobile pattern and enable the code and
 * login buttons as input becomes valid, and a one-second loop counts down before another code can
 * be requested. OnAppearing also stores keyboard sizes and the location permission state in
 * Settings.
 */
using System;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugins.Toast;
using Rg.Plugins.Popup.Extensions;
using Voice.Helpers;
using Voice.ViewModels;
using Voice.Models;
using Voice.Services;
using Voice.Interface;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginBPage : ContentPage
    {

        /// <summary>
        /// Carries the trimmed phone, code or password into the view model before one of its
        /// commands is executed.
        /// </summary>
        LoginViewModel viewModel;
        private SqlDB sql;
        /// <summary>
        /// When set to 1 before the page appears, OnAppearing switches to the password panel.
        /// </summary>
        public int ShowUIType;
        public LoginBPage()
        {
            sql = new SqlDB();
            InitializeComponent();
            // The same instance serves as the binding context and as the object the click handlers
            // fill and execute commands on.
            BindingContext = viewModel = new LoginViewModel();
            Settings.WeiXinLoginType = "login";
            btnQQ.IsVisible = true;
            // The agreement prompt is only pushed on phones, and only while Settings says it has
            // not yet been shown; the push is not awaited.
            if (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS)
            {
                if (!Settings.IsDisplayedAgree)
                {
                    Navigation.PushPopupAsync(new PromptPopPage());
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Each subscription is preceded by an unsubscribe so that appearing again does not
            // register a second handler for the same message.
            MessagingCenter.Unsubscribe<LoginBPage>(this, "login_fail");
            MessagingCenter.Subscribe<LoginBPage>(this, "login_fail", (sender) =>
            {
                CrossToastPopUp.Current.ShowToastMessage("LOGIN_ERROR", Plugins.Toast.Abstractions.ToastLength.Short);
            });
            MessagingCenter.Unsubscribe<LoginBPage>(this, "login_fail");
            MessagingCenter.Subscribe<LoginBPage>(this, "login_fail", (sender) =>
            {
                CrossToastPopUp.Current.ShowToastMessage("LOGIN_ERROR", Plugins.Toast.Abstractions.ToastLength.Short);
            });
            MessagingCenter.Unsubscribe<UserService, string>(this, "sendlogincode");
            MessagingCenter.Subscribe<UserService, string>(this, "sendlogincode", (sender, arg) =>
            {
                // A null or any value other than "success" falls to the failure branch.
                if (arg != null && arg == "success")
                {
                    try
                    {
                        // The handler can run off the UI thread, so navigation and reading the
                        // phone entry are marshalled to the main thread.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            VerifyPagett verifyPagett = new VerifyPagett();
                            verifyPagett.mobile = loginPhone.Text.Trim();
                            Application.Current.MainPage.Navigation.PushAsync(verifyPagett);
                            // After the verification page is pushed, any modal on top of the main
                            // page is dismissed so that page becomes visible.
                            if (Application.Current.MainPage.Navigation.ModalStack != null && Application.Current.MainPage.Navigation.ModalStack.Count > 0)
                            {
                                Application.Current.MainPage.Navigation.PopModalAsync();
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() => { msg.Text = "send code fail"; });
                }
            });
            MessagingCenter.Unsubscribe<UserService, string>(this, "registermobile_verifytt");
            MessagingCenter.Subscribe<UserService, string>(this, "registermobile_verifytt", (sender, arg) =>
            {
                // Only three values are acted on: "banned" and "failed" show a toast and "success"
                // replaces the whole main page with a navigation page around the tabbed page; any
                // other value is ignored.
                if (arg == "banned")
                {
                    CrossToastPopUp.Current.ShowToastMessage("您的账号已被封停", Plugins.Toast.Abstractions.ToastLength.Short);
                }
                if (arg == "success")
                {
                    App.Current.MainPage = new NavigationPage(new MainTabbedPage());
                }
                if (arg == "failed")
                {
                    CrossToastPopUp.Current.ShowToastMessage("登录错误，请重新登录", Plugins.Toast.Abstractions.ToastLength.Short);
                }
            });
            MessagingCenter.Unsubscribe<UserService, string>(this, "registeweixin_verifytt");
            MessagingCenter.Subscribe<UserService, string>(this, "registeweixin_verifytt", (sender, arg) =>
            {
                if (arg == "errorcode")
                {
                    CrossToastPopUp.Current.ShowToastMessage("微信登录错误，请重新登录", Plugins.Toast.Abstractions.ToastLength.Short);
                }
            });
            MessagingCenter.Unsubscribe<LoginBPage, int>(this, "lefttime");
            MessagingCenter.Subscribe<LoginBPage, int>(this, "lefttime", (sender, arg) =>
            {
            });
            try
            {
                // Removing before adding keeps at most one copy of the keyboard handler attached
                // across repeated appearances.
                KeyBoardHelperAction.getIntance().KeyboardHeight -= KeyboardHeightChange;
                KeyBoardHelperAction.getIntance().KeyboardHeight += KeyboardHeightChange;
                if (ShowUIType == 1)
                {
                    // Despite its name, this handler shows the password panel and hides the code
                    // panel.
                    Btn_GetCode_Clicked(null, null);
                }
                if (Settings.HasLocationPermission == 0)
                {
                    // The task is not awaited, so OnAppearing carries on while the permission
                    // check runs, and the surrounding catch does not see failures that occur after
                    // its first await.
                    CheckLocationPermissionsAndStart();
                }
                DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
            }
            catch
            {
            }
        }
        async Task CheckLocationPermissionsAndStart()
        {
            // The result is stored as 1 for granted, 2 for denied and 0 for every other status, so
            // a 0 makes the next OnAppearing check again.
            var status = await Helper.CheckPermissions(Permission.LocationWhenInUse);
            if (status == PermissionStatus.Granted)
            {
                Settings.HasLocationPermission = 1;
            }
            else if (status == PermissionStatus.Denied)
            {
                Settings.HasLocationPermission = 2;
            }
            else
            {
                Settings.HasLocationPermission = 0;
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<UserService, string>(this, "sendlogincode");
            MessagingCenter.Unsubscribe<LoginBPage, string>(this, "login_fail");
            MessagingCenter.Unsubscribe<VerifyPagett, int>(this, "lefttime");
            MessagingCenter.Unsubscribe<UserService, string>(this, "registermobile_verifytt");
            // Detaching here stops keyboard changes on other pages from reaching this page's
            // handler.
            KeyBoardHelperAction.getIntance().KeyboardHeight -= KeyboardHeightChange;
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }
        private void CountDown(int leftsecond)
        {
            // The button stays disabled for the whole count and is only re-enabled in the final
            // tick.
            this.Vercode.IsEnabled = false;
            this.Vercode.TextColor = Color.White;
            // The loop runs on a background task; each tick waits one second and then posts the
            // label update to the main thread.
            Task.Run(async () =>
            {
                for (int i = leftsecond; i >= 1; i--)
                {
                    var tb = await WaitOneSecondAsync(i);
                    var displayint = tb;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // For CountDown(60) the label shows 60 after one second and counts down to
                        // 1 after sixty seconds; at 1 both branches run, so the second immediately
                        // resets the text, colour and enabled state.
                        if (displayint >= 1)
                        {
                            this.Vercode.Text = displayint.ToString() + "秒后重新获取";
                            this.Vercode.TextColor = Color.Gray;
                        }
                        if (displayint == 1)
                        {
                            this.Vercode.IsEnabled = true;
                            this.Vercode.TextColor = Color.FromHex("#4EA6FF");
                            this.Vercode.Text = "获取验证码";
                        }
                    });

                }
            });
        }

        /// <summary>
        /// Returns its argument unchanged after a one-second delay, which is how the countdown
        /// paces its ticks.
        /// </summary>
        public async Task<int> WaitOneSecondAsync(int i)
        {
            await Task.Delay(TimeSpan.FromMilliseconds(1000));
            return i;
        }
        private void KeyboardHeightChange(int newKeyboardHight)
        {
            // A reading above 10 is taken as the keyboard height and a reading of 10 or less as
            // the offset; each is stored only the first time, while its setting is still 0.
            if (newKeyboardHight > 10)
            {
                if (Settings.KeyBoardHeight == 0)
                {
                    Settings.KeyBoardHeight = newKeyboardHight;
                }
            }
            else
            {
                if (Settings.KeyBoardHeightOffset == 0)
                {
                    Settings.KeyBoardHeightOffset = newKeyboardHight;
                }
            }
            // Once both values are non-zero the handler detaches itself; for readings 0, 300 and
            // then 5, the 0 leaves the offset unset, 300 sets the height, and 5 sets the offset
            // and detaches.
            if (Settings.KeyBoardHeightOffset != 0 && Settings.KeyBoardHeight != 0)
            {
                KeyBoardHelperAction.getIntance().KeyboardHeight -= KeyboardHeightChange;
            }
        }
        //验证码登录
        private void BtnCode_Clicked(object sender, EventArgs e)
        {
            // Shows the code panel and hides the password panel.
            PhoneLogin.IsVisible = true;
            PwdLogin.IsVisible = false;
        }

        //密码登录
        private void Btn_GetCode_Clicked(object sender, EventArgs e)
        {
            PwdLogin.IsVisible = true;
            PhoneLogin.IsVisible = false;
        }
        //微信登录
        private void imgWX_Clicked(object sender, EventArgs e)
        {
            // When Helper.IsFastClick returns true the tap is dropped; the same guard with other
            // windows appears in the other click handlers.
            if (Helper.IsFastClick(500))
            {
                return;
            }
            Settings.WeiXinLoginType = "login";
        }

        public void OpenPage()
        {
        }
        //QQ登录
        private void ImgQQ_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(500))
            {
                return;
            }
            Settings.QQLoginType = "login";
        }
        private void loginPhone_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The two phone entries mirror each other; the round stops because assigning the text
            // an entry already holds raises no further change.
            loginPhone2.Text = loginPhone.Text;
        }
        public void loginPhone2_TextChanged(object sender, TextChangedEventArgs e)
        {
            loginPhone.Text = loginPhone2.Text;
            // The pattern accepts exactly eleven digits that begin with 1 followed by a digit from
            // 3 to 9; a number whose second digit is 2 or with ten digits fails.
            Regex regex = new Regex("^1[3456789]\\d{9}$");
            if (regex.IsMatch(loginPhone2.Text.Trim()))
            {
                Vercode.TextColor = Color.FromHex("#582F00");
                Vercode.IsEnabled = true;
            }
            else
            {
                Vercode.TextColor = Color.FromHex("#97979f");
                Vercode.IsEnabled = false;
            }
        }

        private async void Login_Click(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(500))
            {
                return;
            }
            // The agreement checkbox must be ticked before any validation or request happens.
            if (ckOk.IsChecked == false)
            {
                await DisplayAlert("", "请同意app用户协议和隐私协议后登录", "确认");
                return;
            }
            Regex regex = new Regex("^1[3456789]\\d{9}$");
            if (string.IsNullOrEmpty(loginPhone.Text) || !regex.IsMatch(loginPhone.Text.Trim()))
            {
                CrossToastPopUp.Current.ShowToastMessage("请输入正确手机号", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
            // Here any non-empty code passes, while the button enabling in lb_Code_TextChanged
            // requires exactly four characters.
            if (string.IsNullOrEmpty(lb_Code.Text))
            {
                CrossToastPopUp.Current.ShowToastMessage("请输入验证码", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
            viewModel.mobile = loginPhone.Text.Trim();
            viewModel.mobilecode = lb_Code.Text.Trim();
            // The phone and code are passed through the view model's RegisterCommand rather than a
            // separate login call.
            viewModel.RegisterCommand.Execute(null);
        }
        private async void PwdLogin_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            if (ckOk.IsChecked == false)
            {
                await DisplayAlert("", "请同意app用户协议和隐私协议后登录", "确认");
                return;
            }

            Regex regex = new Regex("^1[3456789]\\d{9}$");
            if ((loginPhone.Text != null) && (regex.IsMatch(loginPhone.Text.Trim())))
            {
                // Length is checked before trimming, so "12345 " passes with six characters and is
                // sent as a five-character password.
                if ((Password.Text != null) && (Password.Text.Length >= 6))
                {
                    viewModel.mobile = loginPhone.Text.Trim();
                    viewModel.password = Password.Text.Trim();
                    viewModel.LoginCommand.Execute(null);
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("请输入正确密码", Plugins.Toast.Abstractions.ToastLength.Short);
                }
            }
            else
            {
                CrossToastPopUp.Current.ShowToastMessage("请输入手机号", Plugins.Toast.Abstractions.ToastLength.Short);
            }
        }

        private void Password_TextChanged(object sender, TextChangedEventArgs e)
        {
            Regex regex = new Regex("^1[3456789]\\d{9}$");
            // With no phone entered, every password keystroke shows a toast and leaves the login
            // button unchanged.
            if (string.IsNullOrEmpty(loginPhone.Text))
            {
                CrossToastPopUp.Current.ShowToastMessage("请输入手机号", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
            // Only a valid phone with a password of at least six characters enables the button and
            // makes it fully opaque; the other branches change only the colour.
            if (regex.IsMatch(loginPhone.Text.Trim()) && Password.Text != null && Password.Text.Length >= 6)
            {
                Login.BackgroundColor = Color.FromHex("#ffffff");
                Login.IsEnabled = true;
            }
            else if (regex.IsMatch(loginPhone.Text.Trim()) && Password.Text != null && Password.Text.Length < 6)
            {
                Login.BackgroundColor = Color.FromHex("#66ffffff");
            }
            else
            {
                Login.BackgroundColor = Color.FromHex("#66ffffff");
            }
        }


        private void btnForgotPwd_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(800))
            {
                return;
            }
            ForgetPasswordPage forgetPasswordPage = new ForgetPasswordPage();
            // The forgotten-password page is pushed on the main page's stack, and then any modal
            // on top is dismissed so it shows.
            Application.Current.MainPage.Navigation.PushAsync(forgetPasswordPage);
            if (Application.Current.MainPage.Navigation.ModalStack.Count > 0)
            {
                Application.Current.MainPage.Navigation.PopModalAsync();
            }
        }

        private void btnPwdLogin_Clicked(object sender, EventArgs e)
        {

        }

        private void imgWX_TestClicked(object sender, EventArgs e)
        {
        }

      

        private void ImgApple_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(500))
            {
                return;
            }
            // The Apple login type is recorded in Settings before the view model's sign-in command
            // runs.
            Settings.AppleLoginType = "apple";
            viewModel.SignInWithAppleCommand.Execute(null);

        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            UserAgreementPage userAgreement = new UserAgreementPage(true);
            // Both agreement links open their pages as popups over this page instead of pushing
            // them on the stack.
            Navigation.PushPopupAsync(userAgreement);
        }
        private void TapGestureRecognizer_Tapped2(object sender, EventArgs e)
        {
            PersonalInformationPage personalInformation = new PersonalInformationPage();
            Navigation.PushPopupAsync(personalInformation);
        }
        private void CloseButton(object sender, EventArgs e)
        {
            // Closes this page when it was presented modally.
            Navigation.PopModalAsync();
        }
        private void Vercode_Clicked(object sender, EventArgs e)
        {
            Regex regex = new Regex("^1[3456789]\\d{9}$");
            // The check reads loginPhone2 but the request uses loginPhone; the two are kept equal
            // by the mirroring handlers.
            if (regex.IsMatch(loginPhone2.Text.Trim()))
            {
                Vercode.TextColor = Color.FromHex("#582F00");
                Vercode.IsEnabled = true;
                viewModel.mobile = loginPhone.Text.Trim();
                viewModel.SendCommand.Execute(null);
                // The countdown starts as soon as the request is issued, without waiting for the
                // "sendlogincode" reply.
                CountDown(60);
            }
            else
            {
                Vercode.TextColor = Color.FromHex("#97979f");
                Vercode.IsEnabled = false;
            }
        }
        private void lb_Code_TextChanged(object sender, TextChangedEventArgs e)
        {
            Regex regex = new Regex("^1[3456789]\\d{9}$");
            // Enables the code login button only when the phone matches the mobile pattern and the
            // code is exactly four characters long.
            if (loginPhone2.Text != null && regex.IsMatch(loginPhone2.Text.Trim()) && lb_Code.Text.Length == 4)
            {
                btn_Login.BackgroundColor = Color.White;
                btn_Login.IsEnabled = true;
            }
            else
            {
                btn_Login.BackgroundColor = Color.FromHex("#66ffffff");
                btn_Login.IsEnabled = false;
            }
        }
    }
}
