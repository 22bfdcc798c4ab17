/*
 * Collects a phone number to bind and only enables the get-code button when the trimmed text
 * matches the mobile pattern, then passes the number to BindPhoneViewModel to request a code.
 * MessagingCenter messages drive the rest: "send_success" opens VerifyBindPage with phonenum and
 * type, and "reg" with "success" updates msg.
 */
using System;
using System.Text.RegularExpressions;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BindPhonePage : ContentPage
    {
        BindPhoneViewModel viewModel;
        /// <summary>
        /// Not set here; it is passed unchanged to VerifyBindPage.
        /// </summary>
        public int type;
        /// <summary>
        /// Set by SendCode_Click and read later when "send_success" arrives.
        /// </summary>
        public string phonenum;
        public BindPhonePage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new BindPhoneViewModel();
            // Each subscription is removed before it is added, so the page keeps a single handler
            // for each message.
            MessagingCenter.Unsubscribe<BindPhonePage, string>(this, "reg");
            MessagingCenter.Subscribe<BindPhonePage, string>(this, "reg", (sender, arg) => {
                if (arg == "success")
                {
                    msg.Text = "weixin--bindphone";
                }
            });
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            lbPhone.Focus();
            // OnAppearing can run many times, so without this one "send_success" would push
            // several VerifyBindPage instances.
            MessagingCenter.Unsubscribe<BindPhonePage>(this, "send_success");
            MessagingCenter.Subscribe<BindPhonePage>(this, "send_success", (sender) =>
            {
                VerifyBindPage page = new VerifyBindPage();
                page.mobile = phonenum;
                page.type = type;
                Navigation.PushAsync(page);
            });
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        private void SendCode_Click(object sender, EventArgs e)
        {
            // Empty input returns here, so the view model is not called.
            if (string.IsNullOrEmpty(lbPhone.Text))
            {
                return;
            }
            phonenum = lbPhone.Text.Trim();
            viewModel.mobile = lbPhone.Text.Trim();
            viewModel.BindPhoneCodeCommand.Execute(null);
        }

        private void lbPhone_TextChanged(object sender, TextChangedEventArgs e)
        {
            Regex regex = new Regex("^1[3456789]\\d{9}$");   //验证手机号的规则（目前11位数）
            if (string.IsNullOrEmpty(lbPhone.Text) && regex.IsMatch(lbPhone.Text.Trim()))
            {
                Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "请填写正确手机号码"));
                return;
            }
            // For example, "13812345678" matches, while "12812345678" has 11 digits but fails
            // because its second digit is 2.
            if (regex.IsMatch(lbPhone.Text.Trim()))
            {
                btn_GetCode.BackgroundColor = Color.FromRgb(108, 73, 240);
                btn_GetCode.TextColor = Color.White;
                btn_GetCode.IsEnabled = true;
            }
            else if (lbPhone.Text.Trim().Length == 11)
            {
                // This branch only sets the message and leaves the button as it was.
                this.msg.Text = "WRONG_MOBILE_FORMAT";
            }
            else
            {
                // Any other non-matching input greys out and disables the button.
                btn_GetCode.BackgroundColor = Color.FromHex("#e7eaf0");
                btn_GetCode.TextColor = Color.FromHex("#97979f");
                btn_GetCode.IsEnabled = false;
            }
        }
    }
}
