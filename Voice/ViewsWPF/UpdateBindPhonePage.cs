/*
 * Lets a user move the account's bound phone number to a new mobile. It collects the new number, a
 * verification code and the password into UpdateBindPhoneViewModel and runs its commands, using
 * UserService check methods as a gate. Results come back from UserService as MessagingCenter
 * messages and are shown as modal popups. Those subscriptions exist only while the page is
 * visible. Requesting a code starts a background countdown that locks the code button.
 */
using System;
using Voice.ViewModels;
using Voice.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using System.Threading.Tasks;

namespace Voice.ViewsWPF {
	[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class UpdateBindPhonePage : global::Xamarin.Forms.ContentPage {
		UpdateBindPhoneViewModel viewModel;
		UserService us;
		public UpdateBindPhonePage()
		{
			InitializeComponent();

			NavigationPage.SetHasNavigationBar(this, true);

			BindingContext = viewModel = new UpdateBindPhoneViewModel();
			us = new UserService();
			SubscribeMessages();

			// The old-number label shows the user_name value of the service's user info.
			lb_OldMobile.Text = us.userinfo.user_name;
		}

		void SubscribeMessages()
		{
			// Unsubscribing first keeps a repeat call from registering the same handler twice and
			// showing the popup twice.
			MessagingCenter.Unsubscribe<UserService, string>(this, "send_upbindphone");
			MessagingCenter.Subscribe<UserService, string>(this, "send_upbindphone", (sender, arg) =>
			{
				if(arg=="success")
				{
					Navigation.PushModalAsync(new AlertPopPage(  "MessageBox_OK", "", "设置成功" ));
				}
			});
			MessagingCenter.Unsubscribe<UserService, string>(this, "changemobile_upbindphone");
			// Unlike the send-result handler, this one also shows a popup for any value other than
			// "success".
			MessagingCenter.Subscribe<UserService, string>(this, "changemobile_upbindphone", (sender, arg) =>
			{
				if(arg == "success")
				{
					Navigation.PushModalAsync(new AlertPopPage(  "MessageBox_OK", "", "设置成功" ));
				}else{
					Navigation.PushModalAsync(new AlertPopPage(  "MessageBox_OK", "", "设置失败" ));
				}
			});
		}

		/// <summary>
		/// Both subscriptions are dropped here, so results sent while the page is hidden show no
		/// popup; OnAppearing adds them again.
		/// </summary>
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			MessagingCenter.Unsubscribe<UserService, string>(this, "changemobile_upbindphone");
			MessagingCenter.Unsubscribe<UserService, string>(this, "send_upbindphone");
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			SubscribeMessages();
		}

		public void TopBarBack(object sender, EventArgs e)
		{
			Navigation.PopAsync();
		}

		public void Commit_Click(object sender, EventArgs e)
		{
			// Null entries become empty strings and outer spaces are dropped, so the view model
			// holds exactly the values that are checked.
			viewModel.password = (lb_Password.Text ?? "").Trim();
			viewModel.code = (lb_Code.Text ?? "").Trim();
			// Both checks must pass for the change command to run; otherwise the page pushes
			// BindAccountPage instead.
			if(us.CheckPassword(viewModel.password) && us.CheckCode(viewModel.code))
				viewModel.ChangePhoneCommand.Execute(null);
			else
				Navigation.PushAsync(new BindAccountPage());
        }

		void Btn_GetCode_Clicked(object sender, EventArgs e)
        {
			viewModel.mobile = lb_NewMobile.Text;
			if (us.CheckMobile(viewModel.mobile))
			{
				viewModel.MobileBindCodeCommand.Execute(null);

			}
			// The button is locked and greyed whether or not the number passed the check.
			btn_GetCode.IsEnabled = false;
			btn_GetCode.TextColor = Color.Gray;
			// The loop runs off the UI thread, and each button update is sent back through
			// BeginInvokeOnMainThread. The first pass waits one second and shows 10 seconds left,
			// the tenth shows 1, and the eleventh, about eleven seconds in, restores the button.
			Task.Run(async () => {
                for (int i = 10; i >= 0; i--)
                {
					int displayint = await WaitOneSecondAsync(i);
					Device.BeginInvokeOnMainThread(() => {
						if (displayint >= 1)
						{
							btn_GetCode.Text = "剩余" + displayint.ToString() + "秒";
						}
						if (displayint == 0)
						{
							btn_GetCode.IsEnabled = true;
							btn_GetCode.TextColor = Color.White;
							btn_GetCode.Text = "获取验证码";
						}
					});
                }
			});
        }
		/// <summary>
		/// Returns its argument unchanged after a one-second delay, so the loop gets back the
		/// number to display once the wait ends.
		/// </summary>
		public async Task<int> WaitOneSecondAsync(int i)
		{
			await Task.Delay(TimeSpan.FromMilliseconds(1000));
			return i;
		}
	}
}
