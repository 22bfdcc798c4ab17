/*
 * Drives a page where the user enters a four-digit verification code for a mobile number. Four
 * entries, code_1 to code_4, copy their text into the display labels vcode_1 to vcode_4 and move
 * focus forward as digits are typed and back when one is deleted. Once all four hold digits, Login
 * is enabled and wired to Login_Clicked, which joins the digits and runs the view model's
 * RegisterCommand. The result comes back as a "register" message handled in OnAppearing, which
 * opens either InformationPage or HomePage, or shows a failure text. The resend link requests a
 * new code and then runs a sixty-second countdown on a background task.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Text.RegularExpressions;
using Acr.UserDialogs;
using Voice.Models;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerifyPage : ContentPage
    {
        VerifyViewModel viewModel;

        public string mobile;
        public int type;
        public UserInfoDB udb;

        public VerifyPage()
        {
            // The callback is attached only in this constructor, and it just logs the key code.
            MyKeyEventPublish myKeyEventPublish = MyKeyEventPublish.myKeyEventPublish;
            myKeyEventPublish.OnKeyDown += OnKeyDownCallBack;

            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new VerifyViewModel();
        }

        void OnKeyDownCallBack(int keyCode)
        {

            Console.WriteLine("keycode:" + keyCode);
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            IReadOnlyList<Page> iReadOnly1 = this.Navigation.NavigationStack;
            IReadOnlyList<Page> iReadOnly2 = this.Navigation.ModalStack;
            this.Navigation.PopAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            code_1.Focus();

            // OnAppearing runs each time the page becomes visible, so the old handler is removed
            // first to keep one "register" handler per page.
            MessagingCenter.Unsubscribe<VerifyPage, string>(this, "register");
            MessagingCenter.Subscribe<VerifyPage, string>(this, "register", (sender, arg) =>
            {
                if (arg == "success")
                {
                    SqlDB sqlDB = new SqlDB();
                    udb = sqlDB.GetUserInfo();
                    // A missing or empty nick_name sends the user to fill in their profile;
                    // otherwise they go to the home page.
                    if (udb.nick_name == null || udb.nick_name.Length == 0)
                    {
                        InformationPage informationPage = new InformationPage();
                        Navigation.PushAsync(informationPage);
                    }
                    else
                    {
                        IReadOnlyList<Page> iReadOnly1 = Navigation.ModalStack;
                        // This calls PopAsync once for each page counted on the modal stack, and
                        // then replaces the whole navigation root with HomePage.
                        for (int i = 0; i < iReadOnly1.Count; i++)
                        {
                            Navigation.PopAsync();
                        }

                        Application.Current.MainPage = new NavigationPage(new HomePage()); //验证登录成功之后进入主页
                    }

                }
                else
                {
                    msg.Text = "login failed";
                }
            });
        }


        public VerifyPage(string inmobile)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new VerifyViewModel();
            // msg first shows the mobile number and is later reused for the failure text.
            msg.Text = mobile = inmobile;

        }
        private void Login_Clicked(object sender, EventArgs e)
        {

            viewModel.mobile = mobile;
            // Digits "1", "2", "3" and "4" are sent as "1234".
            viewModel.code = code_1.Text + code_2.Text + code_3.Text + code_4.Text;
            viewModel.RegisterCommand.Execute(null);
        }
        private void Code_1_TextChanged(object sender, TextChangedEventArgs e)
        {
            vcode_1.Text = code_1.Text;
            // Typing a single digit moves focus to the next box.
            if (e.NewTextValue.Length == 1)
                code_2.Focus();
        }
        private void Code_2_TextChanged(object sender, TextChangedEventArgs e)
        {
            vcode_2.Text = code_2.Text;
            // OldTextValue can be null on the first change; going from one character to none
            // counts as a deletion and moves focus back.
            if (e.OldTextValue != null && (e.OldTextValue.Length == 1 && e.NewTextValue.Length == 0))
                code_1.Focus();
            else if (e.NewTextValue.Length == 1)
                code_3.Focus();
        }
        private void Code_3_TextChanged(object sender, TextChangedEventArgs e)
        {
            vcode_3.Text = code_3.Text;
            if (e.OldTextValue != null && (e.OldTextValue.Length == 1 && e.NewTextValue.Length == 0))
                code_2.Focus();
            else if (e.NewTextValue.Length == 1)
                code_4.Focus();
        }
        private void Code_4_TextChanged(object sender, TextChangedEventArgs e)
        {
            vcode_4.Text = code_4.Text;
            if (e.OldTextValue != null && (e.OldTextValue.Length == 1 && e.NewTextValue.Length == 0))
                code_3.Focus();
            // Readiness is rechecked only from changes to the last box.
            Check_code();
        }

        bool Check_code()
        {

            if (ISNumber(code_1.Text.Trim()) && ISNumber(code_2.Text.Trim()) && ISNumber(code_3.Text.Trim()) && ISNumber(code_4.Text.Trim()))
            {
                Login.BackgroundColor = Color.FromRgb(108, 73, 240);
                Login.TextColor = Color.White;
                Login.IsEnabled = true;
                // Check_code can run many times, so the handler is removed before it is added
                // again to keep exactly one subscription.
                Login.Clicked -= Login_Clicked;
                Login.Clicked += Login_Clicked;
                return true;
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

            // One or more digits with nothing else, so an empty string fails; .NET's \d also
            // matches digits from other scripts.
            return Regex.IsMatch(p_strInput, @"^\d+$", RegexOptions.Singleline);
        }

        private void lbRegetCode_Clicked(object sender, EventArgs e)   //获取验证码
        {
            viewModel.mobile = mobile;
            viewModel.PasswordCodeCommand.Execute(null);
            Console.WriteLine("================");
            lbRegetCode.IsEnabled = false;
            Task.Run(async () =>
            {
                // The loop runs sixty times, once per second: after the first second the label
                // shows 60, and after the sixtieth it shows 1, then the link is enabled again and
                // its text is reset.
                int i = 60;
                while (i >= 1)
                {
                    int displayint = await WaitOneSecondAsync(i);
                    // Label updates run on the main thread because this loop runs inside Task.Run.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (displayint >= 1)
                        {
                            lbRegetCode.Text = displayint + "秒后重新获取";
                        }
                        if (displayint == 1)
                        {
                            lbRegetCode.IsEnabled = true;
                            lbRegetCode.TextColor = Color.Gray; ;
                            lbRegetCode.Text = "重新获取验证码";
                        }

                    });
                    displayint = i--;
                }

            });

        }

        /// <summary>
        /// This waits about one second and returns its argument unchanged, which paces the
        /// countdown.
        /// </summary>
        public async Task<int> WaitOneSecondAsync(int i)
        {
            await Task.Delay(TimeSpan.FromMilliseconds(1000));

            return i;
        }

        /// <summary>
        /// Tapping any display label focuses the first entry box.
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
