/*
 * Code-behind for a refund/withdrawal form: the user enters an amount and payee details, and the
 * page shows the amount after the percentage fee. On appearing, it asks the view model for user
 * data and the current fee rate, then listens for the rate and for the refund result over
 * MessagingCenter. The amount field is checked and recalculated in lbMoney_Unfocused, which
 * btnNext_Clicked also calls, so the fee fields are fresh before CheckForm runs. The result is
 * copied into the view model before its WithdrawCommand runs.
 */
using System;
using System.Text.RegularExpressions;
using Plugins.Toast;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Helpers;

namespace Voice.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TextAccountPage : ContentPage
	{
        /// <summary>
        /// Read from the local SqlDB user record when the page is built.
        /// </summary>
        public int user_id;
        private TextAccountViewModel _viewModel;
        public int refundnum;
        /// <summary>
        /// Start as empty strings and are passed to the view model as the front and back image
        /// paths.
        /// </summary>
        public string idFront, idBack;
        /// <summary>
        /// Percentage fee, 10 until a "withdrawrate" message replaces it.
        /// </summary>
        public int withdrawrate;
        public string payway;
        /// <summary>
        /// Fee share of the entered amount, set by btnAll_Clicked or lbMoney_Unfocused and read by
        /// btnNext_Clicked.
        /// </summary>
        public decimal charge_fee_amount;
        public TextAccountPage ()
		{
            idFront = ""; idBack = "";
            withdrawrate = 10;
            payway = "";
			InitializeComponent ();
			NavigationPage.SetHasNavigationBar (this, true);
            // Runs after InitializeComponent so the named controls exist before the view model is
            // bound.
            BindingContext = _viewModel = new TextAccountViewModel();
            UserInfoDB UserInfo = new SqlDB().GetUserInfo();
            user_id = UserInfo.user_id; 
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel.UserDataCommand.Execute(null);
            _viewModel.WithdrawRateCommand.Execute(null);
            // Unsubscribing first stops each return to the page from adding a second handler.
            MessagingCenter.Unsubscribe<TextAccountPage, string>(this, "refundno");
            // The sender type is TextAccountPage, so only messages sent with a TextAccountPage as
            // sender reach this handler. "error" and "-101" show toasts; any other value is an
            // order id, which opens the slider page and removes this page from the stack, so Back
            // does not return to the form.
            MessagingCenter.Subscribe<TextAccountPage, string>(this, "refundno", (sender, arg) =>
            {
                if(arg=="error")
                {
                    CrossToastPopUp.Current.ShowToastMessage("error", Plugins.Toast.Abstractions.ToastLength.Short);
                }
                else if(arg=="-101")
                {
                    CrossToastPopUp.Current.ShowToastMessage("退款超过当日次数限制", Plugins.Toast.Abstractions.ToastLength.Short);
                }
                else
                {
                    WithdrawDepositSliderPage page = new WithdrawDepositSliderPage();
                    page.orderId= arg;
                    Navigation.PushAsync(page);
                    Navigation.RemovePage(this);
                }
            }           
            );
            MessagingCenter.Unsubscribe<TextAccountViewModel, int>(this, "refundnum");
            MessagingCenter.Subscribe<TextAccountViewModel, int>(this, "refundnum", (sender, arg) =>
            {

            }
            );

            MessagingCenter.Unsubscribe<TextAccountViewModel, int>(this, "withdrawrate");
            // Saves the rate for later fee maths and shows it in lbPercent.
            MessagingCenter.Subscribe<TextAccountViewModel, int>(this, "withdrawrate", (sender, arg) =>
            {
                withdrawrate = arg;
                lbPercent.Text = "(" + withdrawrate.ToString()+ "%手续费)";
            }
           );
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Index 0 shows the Pay panel; every other index shows the Bank panel. The chosen text is
        /// copied into paytext.
        /// </summary>
        void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;
            var selectedIndex = picker.SelectedIndex;
            paytext.Text = picker.SelectedItem.ToString();
            if (selectedIndex == 0)
            {
                Pay.IsVisible = true;
                Bank.IsVisible = false;
            }
            else
            {
                Bank.IsVisible = true;
                Pay.IsVisible = false;
            }
        }
        #region 全部提现
        /// <summary>
        /// Fills the amount with the whole balance and works out the fee. For a balance of 100 at
        /// 10%, lbGet shows 90 and charge_fee_amount is 10. These values are not rounded.
        /// </summary>
        void btnAll_Clicked(object sender, EventArgs e)
        {
            // Ignores taps that come within 400 ms of the previous one.
            if (Helper.IsFastClick(400))
            {
                return;
            }
            // An empty or zero balance is rejected before Convert.ToDecimal runs.
            if (string.IsNullOrEmpty(lbBalance.Text) || lbBalance.Text == "0" || lbBalance.Text == "0.00")
            {
                CrossToastPopUp.Current.ShowToastMessage("请输入退款金额(大于10的整数或者小数)", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
                lbMoney.Text = lbBalance.Text;
                var money = Convert.ToDecimal(lbMoney.Text);
                int fee = withdrawrate;
                lbPercent.Text = "(" + fee.ToString() + "%手续费)";
                decimal getamount = money * (100 - fee) / 100;
                charge_fee_amount = money * (fee) / 100;
                lbGet.Text = getamount.ToString();        
        }

        /// <summary>
        /// Clearing the amount also clears the received amount, so no stale result is left.
        /// </summary>
        void lbMoney_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.NewTextValue == "")
            {
                lbMoney.Text = "";
                lbGet.Text = "";
            }
        }
        #endregion
        /// <summary>
        /// Maps a count to a rate: 0 gives 5, 1 gives 8, and anything else, negatives included,
        /// gives 10.
        /// </summary>
        public int GetPercent(int refundnum)
        {
            switch (refundnum)
            {
                case 0:return 5;               
                case 1:return 8;                               
                default :return 10;
            }
        }
        #region 匹配整数
        /// <summary>
        /// True only for text that int.TryParse accepts. Decimals such as "12.5" return false.
        /// </summary>
        public static bool IsNumberic(string strnum)
        {
            int result = 0;
            return int.TryParse(strnum, out result);
        }
        #endregion

        #region 提交
        /// <summary>
        /// Checks run in order: double-tap guard, format, minimum, then recalculation, payment way
        /// and account details. Only if all pass are the values copied into the view model and
        /// WithdrawCommand run.
        /// </summary>
        void btnNext_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            //只能输入整数或两位小数
            if (string.IsNullOrEmpty(lbMoney.Text)|| (!Regex.IsMatch(lbMoney.Text, "^[1-9][0-9]*([0-9]+([.]{1}[0-9]{1,2}))?$")))
            {
                CrossToastPopUp.Current.ShowToastMessage("请输入整数或者两位小数", Plugins.Toast.Abstractions.ToastLength.Short);
                lbMoney.Text = "";
                return;
            }    //数据不为空 大于10                                         
            if (!string.IsNullOrEmpty(lbMoney.Text) && Helper.IsIntegerOrDecimal(lbMoney.Text) && Convert.ToDecimal(lbMoney.Text) < 10)
            {
                lbMoney.Focus();
                CrossToastPopUp.Current.ShowToastMessage("ERROR INPUT", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
            // Recalculates lbGet and charge_fee_amount and may clear lbMoney, for example when the
            // amount exceeds the balance. The empty check below catches that.
            lbMoney_Unfocused(lbMoney, null);
            if (string.IsNullOrEmpty(lbMoney.Text))
            {
                return;
            }
            if (pickerPayWay.SelectedItem == null)
            {

                CrossToastPopUp.Current.ShowToastMessage("请选择退款方式", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
            payway = pickerPayWay.SelectedItem.ToString();
            if (CheckForm(payway))
            {
                _viewModel.trade_type = 2;
                _viewModel.amount_ori = Convert.ToDecimal(lbBalance.Text);
                _viewModel.amount = Convert.ToDecimal(lbMoney.Text);
                // lbGet holds the rounded value written by lbMoney_Unfocused just above.
                _viewModel.amount_get = Convert.ToDecimal(lbGet.Text);
                _viewModel.charge_fee_amount = Convert.ToDecimal(charge_fee_amount);
                _viewModel.charge_fee = withdrawrate;
                _viewModel.pay_type = pickerPayWay.SelectedItem.ToString();
                // Takes the payee name and number from the Alipay fields for that way; any other
                // way uses the bank fields and picker.
                if (pickerPayWay.SelectedItem.ToString()== "支付宝")
                {
                    _viewModel.card_username = lbAccoutName.Text;
                    _viewModel.card_no = lbAccount.Text;
                    _viewModel.card_bankname = "";
                }
                else
                {
                    _viewModel.card_username = lbCardName.Text;
                    _viewModel.card_no = lbBankNum.Text;
                    _viewModel.card_bankname = pickerBankName.SelectedItem.ToString();
                }
                   
                _viewModel.imgPathFront = idFront;
                _viewModel.imgPathBack = idBack;
                _viewModel.WithdrawCommand.Execute(null);

            }

        }
        #endregion
        /// <summary>
        /// Valid only for the two payment-way strings handled below. Each needs all three fields
        /// filled, a number that passes the Helper check and a confirmation that matches exactly;
        /// any other way fails with a toast.
        /// </summary>
        public bool CheckForm(string way)
        {
            if (way == "支付宝")
            {
                if (string.IsNullOrEmpty(lbAccoutName.Text) || string.IsNullOrEmpty(lbAccount.Text)||string.IsNullOrEmpty(lbConfirmAccount.Text))
                {
                    
                    CrossToastPopUp.Current.ShowToastMessage("请输入支付宝账号信息", Plugins.Toast.Abstractions.ToastLength.Short);
                    return false;
                }
                if (!Helper.IsAlipayAccount(lbAccount.Text))
                {
                    CrossToastPopUp.Current.ShowToastMessage("请输入正确支付宝账号信息", Plugins.Toast.Abstractions.ToastLength.Short);
                    return false;
                }
                if( lbAccount.Text!=lbConfirmAccount.Text)
                {
                    CrossToastPopUp.Current.ShowToastMessage("您两次输入的账号不同", Plugins.Toast.Abstractions.ToastLength.Short);
                    return false;
                }
                return true;
            }
            else if (way == "银行卡")
            {
                if (string.IsNullOrEmpty(lbCardName.Text) || string.IsNullOrEmpty(lbBankNum.Text) || string.IsNullOrEmpty(lbConfirmBankNum.Text))
                {

                    CrossToastPopUp.Current.ShowToastMessage("请输入银行账号信息", Plugins.Toast.Abstractions.ToastLength.Short);
                    return false;
                }
                if (!Helper.IsBankCardNum(lbBankNum.Text))
                {
                    CrossToastPopUp.Current.ShowToastMessage("请输入正确银行账号信息", Plugins.Toast.Abstractions.ToastLength.Short);
                    return false;
                }
                if (lbBankNum.Text != lbConfirmBankNum.Text)
                {
                    CrossToastPopUp.Current.ShowToastMessage("您两次输入的账号不同", Plugins.Toast.Abstractions.ToastLength.Short);
                    return false;
                }
                return true;
            }
            else
            {
                CrossToastPopUp.Current.ShowToastMessage("退款途径不正确", Plugins.Toast.Abstractions.ToastLength.Short);
                return false;
            }
           
        }

        //确认账号
        void lbConfirmAccount_Unfocused(object sender, FocusEventArgs e)
        {
            // The Next button stays disabled until the confirmation matches, and re-entering a
            // matching value enables it again.
            if (lbAccount.Text != lbConfirmAccount.Text)
            {
                btnNext.IsEnabled = false;
                CrossToastPopUp.Current.ShowToastMessage("您两次输入的账号不同", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
            btnNext.IsEnabled = true;
        }
        //确认银行卡账号
        void lbConfirmBankNum_Unfocused(object sender, FocusEventArgs e)
        {
            if (lbBankNum.Text != lbConfirmBankNum.Text)
            {
                btnNext.IsEnabled = false;
                CrossToastPopUp.Current.ShowToastMessage("您两次输入的账号不同", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
            btnNext.IsEnabled = true;
        }
        //退款金额小数点规则
        void lbMoney_Unfocused(object sender, FocusEventArgs e)
        {
            // Same pattern as in btnNext_Clicked. A failing value is cleared so the submit path
            // stops at its empty check.
            if (string.IsNullOrEmpty(lbMoney.Text) || (!Regex.IsMatch(lbMoney.Text, "^[1-9][0-9]*([0-9]+([.]{1}[0-9]{1,2}))?$")))
            {
                CrossToastPopUp.Current.ShowToastMessage("请输入整数或者两位小数", Plugins.Toast.Abstractions.ToastLength.Short);
                lbMoney.Text = "";
                return;
            }
            // Amounts under 10 are cleared along with the received amount.
            if (Convert.ToDecimal(lbMoney.Text) < 10)
            {
                CrossToastPopUp.Current.ShowToastMessage("退款金额需大于10元", Plugins.Toast.Abstractions.ToastLength.Short);
                lbMoney.Text = "";
                lbGet.Text = "";
                return;
            }  
            decimal banlance = Convert.ToDecimal(lbBalance.Text);
            if (!string.IsNullOrEmpty(lbMoney.Text) && Helper.IsIntegerOrDecimal(lbMoney.Text))
            {
                decimal DepositPay = Convert.ToDecimal(lbMoney.Text);
                // Amounts above the parsed balance are cleared; equal amounts are allowed.
                if (DepositPay> banlance)
                {
                    CrossToastPopUp.Current.ShowToastMessage("退款金额不可大于账户余额", Plugins.Toast.Abstractions.ToastLength.Short);
                    lbMoney.Text = "";
                    return;
                }
                int fee = withdrawrate;
                lbPercent.Text = "(" + fee.ToString() + "%手续费)";
                // The received amount is rounded to two places, and the fee is taken as the rest
                // so the two always add up to the entered amount. For 33.33 at 10%, 29.997 becomes
                // "30.00" and the fee 3.33.
                decimal getamount = DepositPay * (100 - fee) / 100;          
                string fee1 = getamount.ToString("0.00");
                charge_fee_amount = DepositPay -Convert.ToDecimal(fee1);
                lbGet.Text = fee1.ToString();
            }
            else
            {
                // Reached only when the Helper check rejects text that passed the regex. lbGet
                // becomes "0" only if the amount is empty.
                if(lbMoney.Text=="")
                lbGet.Text = "0";
            }
        }
        /// <summary>
        /// Tapping the label area opens the payment-way picker.
        /// </summary>
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            pickerPayWay.Focus();
        }
        void BankPicker_Tapped(object sender, EventArgs e)
        {
            pickerBankName.Focus();
        }
        /// <summary>
        /// Shows the chosen bank name in banktext.
        /// </summary>
        void pickerBankName_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;
            banktext.Text = picker.SelectedItem.ToString();
        }
    }
}
