/*
 * Drives a four-box verification code screen: each entry code_1 to code_4 copies its text into a
 * visible vcode label and moves focus forward or back as digits are typed or erased. Once the
 * fourth box changes while all four hold digits, the Login button is enabled. Login and the resend
 * link both copy the phone number into the shared VerifyViewModel before running its
 * RegisterCommand or PasswordCodeCommand. The registration result comes back as a MessagingCenter
 * "register" message, subscribed in OnAppearing, which leads either to InformationPage or to a new
 * HomePage root.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Aliyun.OSS;
using Aliyun.OSS.Common;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Plugin.Settings;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{   
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerifyPagett : ContentPage 
    {
        VerifyViewModel viewModel;
        public string mobile;
        public int type;
        public UserInfoDB udb;
        public VerifyPagett ()
        {
            // Hooks the shared key-down publisher so a delete key clears the code; the constructor
            // that takes a phone number skips this subscription.
            MyKeyEventPublish keyevent = MyKeyEventPublish.myKeyEventPublish;
            keyevent.OnKeyDown += OnKeyDownCallBack;
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);//如果为true将显示导航栏。 默认情况下隐藏导航栏
            this.BindingContext = viewModel = new VerifyViewModel();
        }

        /// <summary>
        /// 删除键按下时清空验证码的方法
        /// </summary>
        /// <param name="keyCode"></param>
        void OnKeyDownCallBack(int keyCode)
        {
            System.Console.WriteLine("keycode:" + keyCode);
            // 67 is Android's KEYCODE_DEL; one press wipes all four boxes rather than one digit,
            // and focus returns to the first box so entry restarts from the beginning.
            if (keyCode == 67) {
                code_4.Text = "";
                code_3.Text = "";
                code_2.Text = "";
                code_1.Text = "";
                code_1.Focus();
            }
        }

        public void TopBarBack(object sender, EventArgs e){
            var navigationcount = this.Navigation.NavigationStack;
            var navigationmodestack = this.Navigation.ModalStack;
            // Pops this page from the navigation stack without awaiting it.
            this.Navigation.PopAsync();
        }

        /// <summary>
        /// 页面离开前需要执行的方法
        /// </summary>
        protected override void OnDisappearing()
        {
        }

        /// <summary>
        /// 页面加载时执行的方法
        /// </summary>
        protected override void OnAppearing(){
            base.OnAppearing();
            code_1.Focus();
            /// <summary>
            /// register
            /// </summary>
            MessagingCenter.Unsubscribe<VerifyPagett, string>(this, "register");
            MessagingCenter.Subscribe<VerifyPagett, string>(this, "register", (sender, arg) => {
                // Any argument other than "success" counts as failure and is shown in msg; on
                // success the user record is reloaded from the local database, and a missing or
                // empty nick_name sends the user to fill in their information.
                if (arg == "success"){
                    SqlDB sqldb = new SqlDB();
                    udb = sqldb.GetUserInfo();
                    if (udb.nick_name == null || udb.nick_name.Length == 0)
                    {
                        InformationPage loginPage = new InformationPage();
                        this.Navigation.PushAsync(loginPage);
                    }
                    else { 
                        //remove login page
                        var navigationmodestack = this.Navigation.ModalStack;
                        // PopAsync is called once per entry in ModalStack, unawaited; the MainPage
                        // assignment that follows installs a fresh NavigationPage rooted at
                        // HomePage.
                        for (int i = 0; i < navigationmodestack.Count; i++) {
                            this.Navigation.PopAsync();
                        }

                        //Navigation HomePage
                        Application.Current.MainPage = new NavigationPage(new HomePage());
                    }
                }else{
                     msg.Text = "login failed";
                }
            });
        }

        public VerifyPagett(string inmobile)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);//如果为true将显示导航栏。 默认情况下隐藏导航栏
            this.BindingContext = viewModel = new VerifyViewModel();
            // msg first shows the phone number, and mobile keeps it for the login and resend
            // handlers, which copy it into the view model.
            msg.Text = mobile = inmobile;
        }

        private void Login_Clicked(object sender, EventArgs e)
        {
            viewModel.mobile = mobile;
            // Joins the boxes in order, so "1", "2", "3", "4" gives "1234"; a null box adds
            // nothing because string concatenation treats null as empty.
            viewModel.code = code_1.Text + code_2.Text + code_3.Text + code_4.Text;
            viewModel.RegisterCommand.Execute(null);
        }

        private void Code_1_TextChanged(object sender, TextChangedEventArgs e)
        {
            vcode_1.Text = code_1.Text;
            // A new length of 1 means a digit was just entered, so focus jumps to the next box.
            if (e.NewTextValue.Length == 1)
            {
                code_2.Focus();
            }
        }

        private void Code_2_TextChanged(object sender, TextChangedEventArgs e)
        {
            vcode_2.Text = code_2.Text;
            // A change from one character to none is an erase, so focus steps back and the forward
            // move is skipped; OldTextValue is checked because it can be null.
            if (e.OldTextValue != null && e.OldTextValue.Length == 1 && e.NewTextValue.Length == 0)
            {
                code_1.Focus();
                return;
            }
            if (e.NewTextValue.Length == 1)
            {
                code_3.Focus();
            }
        }

        private void Code_3_TextChanged(object sender, TextChangedEventArgs e)
        {
            vcode_3.Text = code_3.Text;
            if (e.OldTextValue != null && e.OldTextValue.Length == 1 && e.NewTextValue.Length == 0)
            {
                code_2.Focus();
                return;
            }
            if (e.NewTextValue.Length == 1)
            {
                code_4.Focus();
            }
        }

        private void Code_4_TextChanged(object sender, TextChangedEventArgs e)
        {
            vcode_4.Text = code_4.Text;
            if (e.OldTextValue != null && e.OldTextValue.Length == 1 && e.NewTextValue.Length == 0)
            {
                code_3.Focus();
            }
            // Runs on every change of the last box, including an erase, and is the only place the
            // Login button gets enabled.
            Check_code();
        }

        bool Check_code()
        {
            // All four boxes must be non-null and, after trimming, consist only of digits; an
            // empty box fails ISNumber because the pattern needs at least one digit.
            if (code_1.Text != null && code_2.Text != null && code_3.Text != null && code_4.Text != null)
            {
                if (ISNumber(code_1.Text.Trim()) && ISNumber(code_2.Text.Trim()) && ISNumber(code_3.Text.Trim()) && ISNumber(code_4.Text.Trim()))
                {
                    Login.BackgroundColor = Color.FromRgb(108, 73, 240);
                    Login.TextColor = Color.White;
                    Login.IsEnabled = true;
                    // Removing before adding keeps a single Login_Clicked handler even though this
                    // method runs on every change of the fourth box.
                    Login.Clicked -= Login_Clicked;
                    Login.Clicked += Login_Clicked;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public static bool ISNumber(string p_strInput)
        {
            if (p_strInput == null)
            {
                return false;
            }
            // The pattern accepts one or more digits and nothing else, so "7" and "07" pass while
            // "" and "a" fail.
            return System.Text.RegularExpressions.Regex.IsMatch(p_strInput, @"^\d+$", System.Text.RegularExpressions.RegexOptions.Singleline);
        }

        private void lbRegetCode_Clicked(object sender, EventArgs e)
        {
            viewModel.mobile = mobile;
            viewModel.PasswordCodeCommand.Execute(null);
            System.Console.WriteLine("================");
            // The loop counts i from 60 down to 0 and waits one second before each step, so the
            // label reads 60 after about one second and the link re-enables after about 61
            // seconds; label updates go through the main thread because the loop runs on a pool
            // thread.
            lbRegetCode.IsEnabled = false;
            Task.Run(async () => {
                for (int i = 60; i >= 0; i--){
                    int remaining =await WaitOneSecondAsync(i);
                    int displayint = remaining;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (displayint >= 1)
                        {
                            lbRegetCode.Text = displayint + "秒后重新获取";
                        }
                        if (displayint == 0){
                            lbRegetCode.IsEnabled = true;
                            lbRegetCode.TextColor = Color.Gray;
                            lbRegetCode.Text = "重新获取验证码";
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Returns its argument unchanged after a one-second delay, serving as the tick for the
        /// resend countdown.
        /// </summary>
        public async Task<int> WaitOneSecondAsync(int i) {
            await Task.Delay(TimeSpan.FromMilliseconds(1000));
            return i;
        }

        /// <summary>
        /// Tapping any of the four display boxes sends focus to the first entry, so editing always
        /// starts from the first digit.
        /// </summary>
        private void vcode1_Tapped(object sender, EventArgs e)
        {
            code_1.Focus();
        }

        private void vcode2_Tapped(object sender, EventArgs e)
        {
            code_1.Focus();
        }

        private void vcode3_Tapped(object sender, EventArgs e)
        {
            code_1.Focus();
        }

        private void vcode4_Tapped(object sender, EventArgs e)
        {
            code_1.Focus();
        }
    }
}
