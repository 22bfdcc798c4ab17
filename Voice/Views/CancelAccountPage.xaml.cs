/*
 * Lets the signed-in user cancel their account using a texted verification code. On appearing, the
 * page subscribes to result messages from UserService and the view model, then fills a masked
 * phone label and a hidden phone label from the locally stored user. Sending a code starts a
 * countdown that hides the send button. Commit passes the stored phone and the 4-character code to
 * the view model's cancel command. The success message pops the navigation stack and logs out.
 */
using Plugins.Toast;
using System;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
	/// <summary>
	/// 注销账户页面
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CancelAccountPage : ContentPage
	{
		PasswordChangeViewModel viewModel;

		/// <summary>
		/// Stays empty until OnAppearing finds a stored user with a non-empty name; both commands
		/// read it.
		/// </summary>
		string userPhone;

		public CancelAccountPage()
		{
			userPhone = "";

			this.InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, true);
			this.BindingContext = viewModel = new PasswordChangeViewModel();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// Unsubscribing before subscribing stops repeated appearances from registering the
			// handler twice.
			MessagingCenter.Unsubscribe<UserService, string>(this, "cancelaccount_success");
			MessagingCenter.Subscribe<UserService, string>(this, "cancelaccount_success", (sender, arg) =>
			{
				CrossToastPopUp.Current.ShowToastMessage("注销账号操作成功");
				var pages = Navigation.NavigationStack;
				for (int i = 0; i < pages.Count; i++)
				{
					Navigation.PopAsync();
				}
				UserService.Logout(true, true, true);
			});

			MessagingCenter.Unsubscribe<PasswordChangeViewModel, string>(this, "cancelresult");
			MessagingCenter.Subscribe<PasswordChangeViewModel, string>(this, "cancelresult", (sender, arg) =>
			{
				CrossToastPopUp.Current.ShowToastMessage(arg);
			});

			SqlDB db = new SqlDB();
			var user = db.GetUserInfo();
			if (user != null && user.user_name.Length > 0)
			{
				// Only this visible label is masked; the hidden label and userPhone keep the full
				// stored value.
				lb_mobile.Text = Helpers.Helper.StrReplaceByStars(user.user_name, 4, 7, "****");
				userPhone = lb_hdmobile.Text = user.user_name;
			}

			DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			MessagingCenter.Unsubscribe<UserService, string>(this, "send_success");
			MessagingCenter.Unsubscribe<UserService, string>(this, "cancelaccount_success");
			DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
		}

		public void TopBarBack(object sender, EventArgs e)
		{
			Navigation.PopAsync();
		}

		public void Commit_Click(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(entry_code.Text))
			{
				CrossToastPopUp.Current.ShowToastMessage("请输入验证码");
				return;
			}

			// Matches entry_code_TextChanged, which enables the commit button only at this trimmed
			// length.
			if (entry_code.Text.Trim().Length != 4)
			{
				CrossToastPopUp.Current.ShowToastMessage("请输入正确的验证码");
				return;
			}

			viewModel.mobile = userPhone;
			viewModel.code = entry_code.Text.Trim();
			viewModel.CancelUserAccountCommand.Execute(null);
		}

		private void SendCode_Click(object sender, EventArgs e)
		{
			// Taps that IsFastClick(400) reports are ignored, so no second code request or
			// countdown starts.
			if (Helpers.Helper.IsFastClick(400))
			{
				return;
			}

			viewModel.mobile = userPhone;
			viewModel.PasswordCodeCommand.Execute(null);

			Task.Run(async () =>
			{
				// i runs 60 down to 0 with one delay per step, so the label shows 60 to 1 and the
				// send button returns about 61 seconds after the tap.
				for (int i = 60; i >= 0; i--)
				{
					var j = await WaitOneSecondAsync(i).ConfigureAwait(false);
					var displayint = j;
					// The loop continues on a pool thread after ConfigureAwait(false), so controls
					// are changed on the main thread.
					Device.BeginInvokeOnMainThread(() =>
					{
						if (displayint >= 1)
						{
							btn_GetCode.IsVisible = false;
							btntext_GetCode.IsVisible = true;
							btntext_GetCode.Text = "剩余" + displayint.ToString() + "秒";
						}

						if (displayint == 0)
						{
							btn_GetCode.IsVisible = true;
							btntext_GetCode.IsVisible = false;
						}
					});
				}
			});
		}

		/// <summary>
		/// Returns its argument unchanged after one second, pacing the countdown.
		/// </summary>
		public async Task<int> WaitOneSecondAsync(int i)
		{
			await Task.Delay(TimeSpan.FromMilliseconds(1000));
			return i;
		}

		private void entry_code_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (entry_code.Text.Trim().Length == 4)
			{
				btn_commit.BackgroundColor = Color.FromHex("#2C9EFF");
				btn_commit.IsEnabled = true;
			}
			else
			{
				btn_commit.BackgroundColor = Color.FromHex("#C9C9CE");
				btn_commit.IsEnabled = false;
			}
		}
	}
}
