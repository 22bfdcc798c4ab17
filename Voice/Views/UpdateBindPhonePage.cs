/*
 * Runs a page for changing the account's bound phone number. The constructor binds an
 * UpdateBindPhoneViewModel, subscribes to two UserService messages to show toasts for code sending
 * and number change, and shows the stored user name through a star-masking helper. Getting a code
 * validates the new mobile, runs the view model's bind-code command and locks the button for a
 * timed countdown. Committing validates password and code before running the change command.
 */
using System;
using System.Threading.Tasks;
using System.Security.Cryptography;
using Plugins.Toast;

using Xamarin.Forms;
using Rg.Plugins.Popup.Services;

using Acr.UserDialogs;

using Voice.Services;
using Voice.Models;
using Voice.Helpers;
using Voice.ViewModels;

namespace Voice.Views
{
	public partial class UpdateBindPhonePage : ContentPage
	{
        private UserService us;
        private UpdateBindPhoneViewModel viewModel;
        public UpdateBindPhonePage ()
		{
			InitializeComponent ();
            NavigationPage.SetHasNavigationBar(this, true);
			BindingContext = viewModel = new UpdateBindPhoneViewModel();
			us = new UserService();

			MessagingCenter.Unsubscribe<UserService, string>(this, "send_upbindphone");
			// Only "success" produces a toast here, and any other result is ignored; the
			// change-mobile handler below toasts on both outcomes.
			MessagingCenter.Subscribe<UserService, string>(this, "send_upbindphone", (UserService sender, string arg) =>
            {
                if(arg == "success"){
                    CrossToastPopUp.Current.ShowToastMessage("发送成功", Plugins.Toast.Abstractions.ToastLength.Short);
                }
            });

			MessagingCenter.Unsubscribe<UserService, string>(this, "changemobile_upbindphone");
            MessagingCenter.Subscribe<UserService, string>(this, "changemobile_upbindphone", (UserService sender, string arg) =>
            {
                if(arg == "success"){
                    CrossToastPopUp.Current.ShowToastMessage("更换手机号成功", Plugins.Toast.Abstractions.ToastLength.Short);
                }else{
                    CrossToastPopUp.Current.ShowToastMessage("更换手机号失败", Plugins.Toast.Abstractions.ToastLength.Short);
                }
            });

            // Reads the locally stored user record and masks its user_name with positions 4 and 7.
            SqlDB sdb = new SqlDB();
            UserInfoDB user = sdb.GetUserInfo();
            lb_OldMobile.Text = Helper.StrReplaceByStars(user.user_name,4,7);
        }

		/// <summary>
		/// Subscriptions are made only in the constructor, so after this unsubscribes, the page
		/// shows no toasts for either message even if it appears again.
		/// </summary>
		protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<UserService, string>(this, "changemobile_upbindphone");
            MessagingCenter.Unsubscribe<UserService, string>(this, "send_upbindphone");
			DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
		}

        public void TopBarBack(object sender, EventArgs e)
		{
			Navigation.PopAsync();
		}

        #region Action
        /// <summary>
        /// Null text becomes empty and whitespace is trimmed before checking, so a blank field
        /// fails validation instead of throwing.
        /// </summary>
        public void Commit_Click(object sender, EventArgs e)
        {
            //验证信息
            viewModel.password = (lb_Password.Text ?? string.Empty).Trim();
            viewModel.code = (lb_Code.Text ?? string.Empty).Trim();

            if(us.CheckPassword(viewModel.password) && us.CheckCode(viewModel.code))
            {
            	viewModel.ChangePhoneCommand.Execute(null);
            }
            else
            {
                CrossToastPopUp.Current.ShowToastMessage("您输入的验证码或密码错误", Plugins.Toast.Abstractions.ToastLength.Short);
            }

            
        }

        #endregion

        private void Btn_GetCode_Clicked(object sender, EventArgs e)
        {
            // The mobile is passed untrimmed, unlike the password and code in Commit_Click.
            viewModel.mobile = lb_NewMobile.Text;

            if(us.CheckMobile(viewModel.mobile))
            {
                viewModel.MobileBindCodeCommand.Execute(null);
            }
            else
            {
                CrossToastPopUp.Current.ShowToastMessage("请填写手机号", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
                

            // The button stays disabled until the countdown below reaches zero.
            btn_GetCode.IsEnabled = false;
            btn_GetCode.TextColor = Color.White;
            Task.Run(async () =>
            {
                // Each pass waits one second before posting, so the label reads 60 seconds after
                // the first second and 1 after sixty, and the button is re-enabled after about 61
                // seconds.
                for (int _i = 60; _i >= 0; _i--)
                {
                    var resutl = await WaitOneSecondAsync(_i);
                    var displayint = resutl;
                    // UI properties are changed only on the main thread, since this loop runs on a
                    // background task.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (displayint >= 1)
                        {
                            btn_GetCode.Text = "剩余" + displayint.ToString() + "秒";
                            btn_GetCode.BackgroundColor = Color.White;
                        }
                        if(displayint == 0)
                        {
                            btn_GetCode.IsEnabled = true;
                            btn_GetCode.TextColor = Color.White;
                            btn_GetCode.Text = "获取验证码";
                            btn_GetCode.BackgroundColor = Color.FromHex("#2C9EFF");
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Returns its argument unchanged after a one-second delay, which paces the countdown.
        /// </summary>
        public async Task<int> WaitOneSecondAsync(int i)
        {
            await Task.Delay(TimeSpan.FromMilliseconds(1000));
            return i;

        }
	}
}
