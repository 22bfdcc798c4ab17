/*
 * A four-box verification page for binding a mobile number. Each of the first three boxes moves
 * focus to the next when its text changes. The fourth box runs the digit check, which enables the
 * login button. The button sends mobile, type and the joined code to the view model's command. A
 * "setbind" message of "success" saves the mobile as the stored user name, then opens
 * InformationPage when no nickname is stored, or otherwise makes a new HomePage the app's main
 * page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Models;
using Voice.ViewModels;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VerifyBindPage : ContentPage
    {
        //绑定数据
        VerifyBindViewModel viewModel;

        /// <summary>
        /// Callers set mobile and type before the user taps login; they are copied into the view
        /// model only at click time.
        /// </summary>
        public string mobile;//手机号
        public int type;

        public VerifyBindPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);

            BindingContext = this.viewModel = new VerifyBindViewModel();
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            code_1.Focus();

            //绑定手机号的返回信息
            MessagingCenter.Unsubscribe<VerifyBindPage, string>(this, "setbind");
            // The unsubscribe just above keeps repeated appearances from stacking handlers; any
            // argument other than "success" is ignored.
            MessagingCenter.Subscribe<VerifyBindPage, string>(this, "setbind", (sender, arg) =>
            {
                if (arg == "success")
                {
                    SqlDB sqlDB = new SqlDB();
                    UserInfoDB userInfo = sqlDB.GetUserInfo();
                    userInfo.user_name = this.mobile;
                    sqlDB.SetUserInfoDB(userInfo);

                    //登录上了
                    if (userInfo.nick_name == null || userInfo.nick_name.Length == 0)
                    {
                        InformationPage informationPage = new InformationPage();
                        Navigation.PushAsync(informationPage);
                    }
                    else
                    {
                        Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new HomePage());
                    }
                    
                }
            });

        }

        //登录方法
        private void Login_Clicked(object sender, EventArgs e)
        {
            viewModel.mobile = this.mobile;
            viewModel.type = this.type;
            // Joins the four boxes in order, so "1", "2", "3", "4" gives "1234"; a box with null
            // text adds nothing.
            viewModel.code = code_1.Text + code_2.Text + code_3.Text + code_4.Text;
            
            viewModel.RegisterWQCommand.Execute(null);
        }

        //跳转过去的文本框
        #region
        private void Code_1_TextChanged(object sender, TextChangedEventArgs e)
        {
            code_2.Focus();
        }

        private void Code_2_TextChanged(object sender, TextChangedEventArgs e)
        {
            code_3.Focus();
        }

        private void Code_3_TextChanged(object sender, TextChangedEventArgs e)
        {
            code_4.Focus();
        }

        private void Code_4_TextChanged(object sender, TextChangedEventArgs e)
        {
            //判断四个文本框有没有内容
            Check_code();
        }
        #endregion

        //检查验证码的输入是否正确
        private bool Check_code()
        {
            // Trimming lets surrounding spaces pass, while an empty or null box fails.
            if (ISNumber(code_1.Text?.Trim()) && ISNumber(code_2.Text?.Trim()) && ISNumber(code_3.Text?.Trim()) && ISNumber(code_4.Text?.Trim()))
            {
                Login.BackgroundColor = Color.FromRgb(108, 73, 240);
                Login.TextColor = Color.White;
                Login.IsEnabled = true;
                // Removing before adding keeps a single Clicked handler however many times the
                // check passes.
                Login.Clicked -= Login_Clicked;
                Login.Clicked += Login_Clicked;

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 判断字符串是否为数字
        /// </summary>
        /// <param name="p_strInput">源字符串</param>
        /// <returns></returns>
        public static bool ISNumber(String p_strInput)
        {
            if (p_strInput == null)
                return false;

            // The pattern needs one or more digits, so a box holding "12" also passes.
            return System.Text.RegularExpressions.Regex.IsMatch(p_strInput, @"^\d+$");
        }
    }
}
