/*
 * Runs a withdrawal form. The entry's text-changed handler checks the typed amount against the
 * available balance and stores it with its fee and net value in page fields. The withdraw button
 * checks those fields again, copies them and the picked account into the view model, and runs its
 * withdraw command. OnAppearing loads user and account data and subscribes to messages that open
 * the slider page or prompt for an account. A separate button requests a pay code and locks itself
 * during a sixty-second countdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;

namespace Voice.ViewsWPF
{
	[global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class WithdrawDepositPage : ContentPage
	{
		private WithdrawDepositViewModel _viewModel;

		public string mobile;
		public int account_id;
		/// <summary>
		/// amountAviliable, amount, amountFee and amountGet are written only by
		/// lbAmount_TextChanged and btnAll_Clicked, and CheckAmount reads them, so the withdraw
		/// check sees the last values those handlers stored.
		/// </summary>
		public decimal amountAviliable;
		public decimal amount;
		public decimal amountFee;
		public decimal amountGet;

		public WithdrawDepositPage()
		{
			mobile = "";
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, true);

			BindingContext = _viewModel = new WithdrawDepositViewModel();

			var db = new SqlDB();
			UserInfoDB userInfo = db.GetUserInfo();
			// The user name from the local database is kept unchanged in mobile for the pay-code
			// request, and only the label gets the starred form made with positions 4 and 7.
			mobile = userInfo.user_name;
			lbUserName.Text = Helper.StrReplaceByStar(mobile, 4, 7,"*");

		}

		public void TopBarBack(Object sender, EventArgs e)
		{
			Navigation.PopAsync();
		}

		void WithdrawDepositSlider_Clicked(Object sender, EventArgs e)
		{
			Navigation.PushAsync(new WithdrawDepositSliderPage());
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			_viewModel.UserDataCommand.Execute(null);
			_viewModel.UserAccountCommand.Execute(null);
			// Each subscription is removed before it is added again, because OnAppearing runs on
			// every return to the page and a repeated Subscribe would fire the handler more than
			// once per message.
			MessagingCenter.Unsubscribe<WithdrawDepositPage, string>(this, "refundno");
			MessagingCenter.Subscribe<WithdrawDepositPage, string>(this, "refundno", (sender, arg) => {
				// Any argument other than "error" is taken as an order id and passed to the slider
				// page.
				if (arg != "error")
				{
					WithdrawDepositSliderPage pageApp = new WithdrawDepositSliderPage();
					pageApp.orderId = arg;
					Navigation.PushAsync(pageApp);
				}
			});

			//提系检查
			MessagingCenter.Unsubscribe<WithdrawDepositViewModel, IEnumerable<AccountData>>(this, "account");
			MessagingCenter.Subscribe<WithdrawDepositViewModel, IEnumerable<AccountData>>(this, "account", (sender, arg) => {
				// An empty account list opens the account-setup popup, so the user has no account
				// to pick until one is set.
				if (arg.Count() == 0)
				{
					Navigation.PushPopupAsync(new AlertPopPage("SET_ACCOUNT", "", ""), true);
				}
			});

			MessagingCenter.Unsubscribe<WithdrawDepositPage, String>(this, "send");
			MessagingCenter.Subscribe<WithdrawDepositPage, String>(this, "send", (sender, arg) => {
				if (arg == "success")
				{
				}
			});
		}

		void WithdrawDeposit_Clicked(Object sender, EventArgs e)
		{
			AccountData account = (AccountData)pickerAccount.SelectedItem;

			if (account == null)
			{

				Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请选择提现至"));
				return;
			}

			account_id = account.acc_id;

			// A null picker selection returns early above, so account_id and the view-model fields
			// are set only for a chosen account that passes CheckAmount.
			if (CheckAmount())
			{
				_viewModel.trade_type = 1;
				_viewModel.amount_ori = Convert.ToDecimal(lbBalance.Text);
				_viewModel.amount = amount;
				_viewModel.amount_get = amountGet;
				_viewModel.charge_fee = 10;
				_viewModel.charge_fee_amount = amountFee;

				// Only pay_type 1 takes the first label with an empty bank name, and every other
				// value is sent as a bank card with the account's bank name.
				if (account.pay_type == 1)
				{
					_viewModel.pay_type = "支付宝";
					_viewModel.card_username = account.card_username;
					_viewModel.card_no = account.card_no;
					_viewModel.card_bankname = "";
				}
				else
				{
					_viewModel.pay_type = "银行卡";
					_viewModel.card_username = account.card_username;
					_viewModel.card_no = account.card_no;
					_viewModel.card_bankname = account.card_bankname;
				}
				
				_viewModel.WithdrawCommand.Execute(null);
				
			}
			else {
				Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "提现金额错误，请修改"));
			}

		}

		public  bool CheckAmount()
		{

			// All four rules must hold. The amount may not exceed the available balance, so with
			// 100 available an amount of 100 (the all button) passes and 100.01 is rejected.
			if (amountAviliable > 0 && amountAviliable >= amount && amountFee >= 0 && amountGet <= amountAviliable)
			{

				return true;
			}

			return false;
		}

		private void imgbtnPicker_Clicked(System.Object sender, System.EventArgs e)
		{
			pickerAccount.Focus();
		}

		void btn_GetCode_Clicked(Object sender, EventArgs e)
		{
			_viewModel.mobile = mobile;
			_viewModel.PayCodeCommand.Execute(null);
			btn_GetCode.IsEnabled = false;

			btn_GetCode.TextColor = Color.White;
			// The loop starts at 60 and waits one second per pass. The label shows 60 down to 1,
			// and at 1 the button is enabled again, then i becomes 0 and the loop stops after
			// about 60 seconds.
			Task.Run(async () => {
				int i = 60;
				while (i >= 1)
				{
					var displayint = await WaitOneSecondAsync(i); ;
					// The delay runs off the UI thread, so button changes are posted to the main
					// thread.
					Device.BeginInvokeOnMainThread(() =>
					{

						if (displayint >= 1)
						{
							btn_GetCode.Text = "剩余" + displayint.ToString() + "秒";
						}

						if (displayint == 1)
						{
							btn_GetCode.IsEnabled = true;
							btn_GetCode.TextColor = Color.White;
							btn_GetCode.Text = "获取验证码";
						}
					});
					i = displayint - 1;
				}
			});

		}

		public async Task<int> WaitOneSecondAsync(int i)
		{
			await Task.Delay(TimeSpan.FromMilliseconds(1000));

			return i;
		}


		void lbAmount_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
		{
			if (!string.IsNullOrWhiteSpace(e.NewTextValue))
			{
				var isValidValue = e.NewTextValue.ToCharArray().All(x => Char.IsDigit(x) || x.Equals('.')); //Make sure all characters are numbers or .
				if (e.NewTextValue.Contains(".") && e.NewTextValue.Substring(e.NewTextValue.IndexOf('.') + 1).Length > 2)
				{
					isValidValue = false;
				}
				((Entry)sender).Text = isValidValue ? e.NewTextValue : e.NewTextValue.Remove(e.NewTextValue.Length - 1);
			}
			else {
				Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请填写正确数值!"));
				return;
			}

			// An empty or non-numeric entry, a negative value, or a value above the available amount
			// clears the field.
			if (lbAmount.Text == null || !decimal.TryParse(lbAmount.Text, out decimal enteredAmount) || enteredAmount < 0 || enteredAmount > decimal.Parse(lbAccountAviliable.Text))
			{
				Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请填写正确数值"));
				lbAmount.Text = "";
				return;
			}

			amountAviliable = decimal.Parse(this.lbAccountAviliable.Text);
			amount = decimal.Parse(lbAmount.Text);
			int serverFee = 0;
			// serverFee is 0, so the fee is 0 and amountGet equals amount, for example 50.25 gives
			// a fee of 0 and 50.25 to receive.
			amountFee = (this.amount * serverFee) / 100;
			amountFee = Math.Round(amountFee, 2);

			// Any fee under 1 is dropped. With a fee of 1 percent, 80 would give 0.8, which
			// becomes 0.
			if (amountFee < 1) {
				amountFee = 0;
			}

			amountGet = amount - amountFee;
			amountGet = Math.Round(amountGet, 2);

			this.lbAmountFee.Text = amountFee.ToString();
			this.lbAmountGet.Text = amountGet.ToString();
		}

		void btnAll_Clicked(Object sender, EventArgs e)
		{
			this.lbAmount.Text = lbAccountAviliable.Text;
			int serverFee = 0;
			// The fee here is taken from the amount field as it already stands, not from the text
			// just copied into lbAmount.
			this.amountFee = (this.amount * serverFee) / 100;
			this.amountFee = Math.Round(this.amountFee, 2);

			if (this.amountFee < 1)
			{
				this.amountFee = 0;
			}

			this.amountGet = amount - amountFee;
			this.amountGet = Math.Round(this.amountGet, 2);

			this.lbAmountGet.Text = amountGet.ToString();
		}

		private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			Navigation.PushAsync(new AccountSelectPage());
		}

		void income_Clicked(System.Object sender, System.EventArgs e)
		{	
			Navigation.PushAsync(new EarningsPage());
		}

		void lbAmount_Unfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
		{
		}
	}
}
