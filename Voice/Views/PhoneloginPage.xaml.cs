/*
 * Phone-number login screen. The verification-code button is enabled only while the trimmed entry
 * matches an 11-digit mobile pattern; tapping it hands the number to the view model and runs its
 * command. Results come back as MessagingCenter messages of sender type PhoneloginPage, which
 * OnAppearing subscribes to. A "send" message pushes the verify page on success, and a "weixin"
 * message opens either the bind-phone page or a fresh main page. OnAppearing also clears the
 * navigation stack and starts Umeng page tracking, which OnDisappearing ends.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Voice.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhoneloginPage : ContentPage, ICanHideBackButton
    {
        /// <summary>
        /// Created once in the constructor and reused on every button tap, so mobile is overwritten
        /// before each FoundCommand run.
        /// </summary>
        private ViewModels.PhoneloginViewModel viewModel;

        public PhoneloginPage()
        {
            InitializeComponent();
            HideBackButton = true;

            this.viewModel = new ViewModels.PhoneloginViewModel();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnAppearing()
        {
            //remove back page if its from different activity
            var removerootLlist = new List<Page>();
            // Pages are copied into a separate list first, so the stack is not enumerated while
            // pages are being removed from it.
            foreach (var item in Navigation.NavigationStack)
            {
                if (item != null)
                {
                    removerootLlist.Add(item);
                }
            }
            foreach (var item in removerootLlist)
            {
                try
                {
                    // A removal that throws is only logged, so the remaining pages are still
                    // attempted.
                    Navigation.RemovePage(item);
                }
                catch (Exception)
                {
                    Console.WriteLine("======close root page error======");
                }
            }
            base.OnAppearing();
            // Unsubscribing before subscribing keeps a single handler even when the page appears
            // many times.
            MessagingCenter.Unsubscribe<PhoneloginPage, string>(this, "send");
            MessagingCenter.Subscribe<PhoneloginPage, string>(this, "send", async (sender, arg) =>
            {
                if (arg == "success")
                {
                    //goto verify page
                    try
                    {
                        var verifypage = new VerifyPage();
                        // If the entry text is null this throws, and the empty catch swallows it,
                        // so no page is pushed.
                        verifypage.mobile = loginPhone.Text.Trim();
                        await Navigation.PushAsync(verifypage);
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    msg.Text = "send code fail";
                }
            });

            MessagingCenter.Unsubscribe<PhoneloginPage, string>(this, "weixin");
            //微信导入绑定手机号页面
            MessagingCenter.Subscribe<PhoneloginPage, string>(this, "weixin", async (sender, arg) =>
            {
                if (arg == "gobind")
                {
                    var bindphonepage = new BindPhonePage();
                    await Navigation.PushAsync(bindphonepage);
                }
                else if (arg == "gomain")
                {
                    // Pops once per modal-stack entry without awaiting, then replaces MainPage so
                    // the whole login navigation is discarded.
                    var count = Navigation.ModalStack;
                    for (int i = 0; i < count.Count; i++)
                    {
                        Navigation.PopAsync();
                    }

                    Application.Current.MainPage = new NavigationPage(new MainTabbedPage());
                }
            });

            // Paired with UmengOnPageEnd in OnDisappearing, using the same type-name key.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        /// <summary>
        /// entry文本框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Entry_TextChanged(object sender, EventArgs e)
        {
            // For example, "13812345678" matches (1, then 3 to 9, then nine digits), while
            // "12812345678" fails on its second digit; surrounding spaces are trimmed first.
            var phonereg = new Regex(@"^1[3456789]\d{9}$");
            if (phonereg.IsMatch(loginPhone.Text.Trim()))
            {
                Vercode.BackgroundColor = Color.FromRgb(108, 73, 240);
                Vercode.TextColor = Color.White;
                Vercode.IsEnabled = true;
                // Removing before adding leaves exactly one Login_Click subscription, however
                // often the text turns valid.
                Vercode.Clicked -= Login_Click;
                Vercode.Clicked += Login_Click;
            }
            else
            {
                // The handler stays attached here, but the disabled button does not raise Clicked.
                Vercode.BackgroundColor = Color.FromHex("#e7eaf0");
                Vercode.TextColor = Color.FromHex("#97979f");
                Vercode.IsEnabled = false;
            }
        }

        /// <summary>
        /// 获取验证码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Login_Click(object sender, EventArgs e)
        {
            // Only starts the request; its outcome arrives later through the "send" subscription.
            viewModel.mobile = loginPhone.Text.Trim();
            viewModel.FoundCommand.Execute(null);
        }

        /// <summary>
        /// 密码登录页面跳转
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Btn_GetCode_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new LoginBPage());
        }

        /// <summary>
        /// qq
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgQQ_Clicked(object sender, EventArgs e)
        {
            // Only records the login type; nothing else happens on this page.
            Settings.QQLoginType = "login";
        }

        //微信登录
        private void imgWX_Clicked(object sender, EventArgs e)
        {
            Settings.WeiXinLoginType = "login";
        }

        private void loginPhone_Unfocused(object sender, FocusEventArgs e)
        {
            var phonereg = new Regex(@"^1[3456789]\d{9}$");
            // Unlike the TextChanged handlers, this one checks for null before trimming, so an
            // empty entry shows the format message.
            if (loginPhone.Text == null || !phonereg.IsMatch(loginPhone.Text.Trim()))
            {
                msg.Text = "WRONG_MOBILE_FORMAT";
            }

        }

        private void loginPhone_TextChanged(object sender, TextChangedEventArgs e)
        {
            var phonereg = new Regex(@"^1[3456789]\d{9}$");
            // The same check and styling as Entry_TextChanged, here with typed event arguments.
            if (phonereg.IsMatch(loginPhone.Text.Trim()))
            {
                Vercode.BackgroundColor = Color.FromRgb(108, 73, 240);
                Vercode.TextColor = Color.White;
                Vercode.IsEnabled = true;
                Vercode.Clicked -= Login_Click;
                Vercode.Clicked += Login_Click;
            }
            else
            {
                Vercode.BackgroundColor = Color.FromHex("#e7eaf0");
                Vercode.TextColor = Color.FromHex("#97979f");
                Vercode.IsEnabled = false;
            }
        }

        /// <summary>
        /// Set to true in the constructor to satisfy ICanHideBackButton.
        /// </summary>
        public bool HideBackButton
        {
            get; set;
        }
    }
}
