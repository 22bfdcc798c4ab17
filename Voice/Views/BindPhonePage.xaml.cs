/*
 * Runs the phone-binding screen: the user enters a mobile number, the code button unlocks once it
 * passes a pattern check, and tapping it makes the view model request a verification code. The
 * number is stored in phonenum, and when UserService sends "send_msgsuccess" the page opens
 * VerifyBindPage with that number and type. Subscriptions are re-registered on every appearance.
 */
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BindPhonePage : ContentPage
    {
        BindPhoneViewModel viewModel;
        public int type;
        /// <summary>
        /// Set in SendCode_Click and read later by the "send_msgsuccess" handler, so it holds the
        /// number the code was requested for.
        /// </summary>
        public string phonenum;


        public BindPhonePage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            lbPhone.Focus();
            BindingContext = viewModel = new BindPhoneViewModel();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            lbPhone.Focus();
            // Removing the old subscription first keeps handlers from piling up when the page
            // reappears.
            MessagingCenter.Unsubscribe<BindPhonePage, string>(this, "reg");

            MessagingCenter.Subscribe<BindPhonePage, string>(this, "reg", (sender, arg) =>
            {
                if (arg == "success")
                {
                    msg.Text = "weixin--bindphone";
                }

            });

            MessagingCenter.Unsubscribe<UserService, string>(this, "send_msgsuccess");

            MessagingCenter.Subscribe<UserService, string>(this, "send_msgsuccess", (sender, arg) =>
            {
                var verifyBindPage = new VerifyBindPage();
                verifyBindPage.mobile = phonenum;
                verifyBindPage.type = type;
                Navigation.PushAsync(verifyBindPage);
            });

            // Paired with UmengOnPageEnd in OnDisappearing, using the same type name as the key.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
            
        }

        public void TopBarBack(object sender ,EventArgs e)
        {
            this.Navigation.PopAsync();
            BaseService.Logout();
        }

        void SendCode_Click(object sender, EventArgs e)
        {
            // Ignores taps that IsFastClick reports as too close to the previous one.
            if (Helper.IsFastClick(400))

            {
                return;
            }
            phonenum = lbPhone.Text.Trim();
            viewModel.mobile = lbPhone.Text.Trim();
            viewModel.BindPhoneCodeCommand.Execute(null);
        }

        void lbPhone_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {

            // Needs 11 digits: a 1, then 3–9, then nine more digits, e.g. "13812345678" matches.
            Regex regex = new Regex("^1[3456789]\\d{9}$");

            if (regex.IsMatch(lbPhone.Text.Trim()))
            {
                btn_GetCode.BackgroundColor = Color.FromRgb(108, 73, 240);
                btn_GetCode.TextColor = Color.White;
                btn_GetCode.IsEnabled = true;
                btn_GetCode.Clicked += SendCode_Click;
            }
            else if (lbPhone.Text.Trim().Length != 11)
            {
                btn_GetCode.BackgroundColor = Color.FromHex("#e7eaf0");
                btn_GetCode.TextColor = Color.FromHex("#97979f");
                btn_GetCode.IsEnabled = false;
            }

        }
    }
}
