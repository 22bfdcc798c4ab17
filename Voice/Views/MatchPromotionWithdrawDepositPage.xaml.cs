/*
 * Runs a withdrawal form for a match-promotion balance: the user picks a payout account, enters an
 * amount and a four-character verification code, and the page checks these before copying the
 * values into its view model for submission. The amount, fee and received-amount fields are
 * computed only in lbAmount_Unfocused or btnAll_Clicked, and WithdrawDeposit_Clicked and
 * CheckAmount read them back, so one of those two paths must run before submitting. Results from
 * the view model and services arrive as MessagingCenter messages that OnAppearing subscribes and
 * OnDisappearing partly removes. A successful withdrawal pops this page and pushes a result page
 * carrying the returned order id.
 */
using Plugins.Toast;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    /// <summary>
    /// 比赛提现页
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MatchPromotionWithdrawDepositPage : ContentPage
    {
        /// <summary>
        /// Holds the commands this page runs and receives every withdrawal field copied in
        /// WithdrawDeposit_Clicked.
        /// </summary>
        MatchPromotionWithdrawDepositViewModel _viewModel;

        /// <summary>
        /// Filled from the local user record in the constructor and handed to the view model before
        /// a verification code is requested.
        /// </summary>
        public string mobile = "";   //用户手机账号

        /// <summary>
        /// Set to 1 when the account message carries at least one account; no code here sets it
        /// back to 0.
        /// </summary>
        public int isSetAcc = 0; //1、已设置；0、未设置收款账号
        /// <summary>
        /// Becomes true when the account list arrives empty, so tapping the account row shows the
        /// set-account pop-up again instead of opening AccountSelectPage.
        /// </summary>
        bool IsAccountManagerYZ = false;

        /// <summary>
        /// 账户ID
        /// </summary>
        public int account_id = 0;

        /// <summary>
        /// 可提账户资金
        /// </summary>
        public decimal amountAviliable = 0.00M;

        /// <summary>
        /// 转账金额
        /// </summary>
        public decimal amount = 0.00M;
        /// <summary>
        /// 手续费金额
        /// </summary>
        public decimal amountFee = 0.00M;
        /// <summary>
        /// 实际到账金额
        /// </summary>
        public decimal amountGet = 0.00M;
        /// <summary>
        /// Loads the user from the local database, shows the phone number with part of it starred
        /// through StrReplaceByStar, then starts loading user data, accounts and the withdrawal
        /// description. The handlers that react to view model messages are registered later, in
        /// OnAppearing.
        /// </summary>
        public MatchPromotionWithdrawDepositPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);

            BindingContext = _viewModel = new MatchPromotionWithdrawDepositViewModel(this);

            var db = new SqlDB();

            UserInfoDB userinfo = db.GetUserInfo();
            mobile = userinfo.user_name;
            lbUserName.Text = Helpers.Helper.StrReplaceByStar(mobile, 4, 7, "*");

            _viewModel.UserDataCommand.Execute(null);
            _viewModel.UserAccountCommand.Execute(null);

            _viewModel.WithdrawDescCommand.Execute(null);
        }

        public void TopBarBack(System.Object sender, System.EventArgs e)
        {
            Navigation.PopAsync();
        }

        void WithdrawDepositSlider_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new WithdrawDepositSliderPage());
        }

        /// <summary>
        /// Each Subscribe is preceded by an Unsubscribe because OnAppearing runs every time the
        /// page returns to view; without it the handlers would stack and one message would fire
        /// them twice, for example navigating twice.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            //查询提现结果
            MessagingCenter.Unsubscribe<MatchPromotionWithdrawDepositViewModel, string>(this, "checkbill");
            // "0" shows an error toast, "-1" is ignored, and any other value is taken as an order
            // id.
            MessagingCenter.Subscribe<MatchPromotionWithdrawDepositViewModel, string>(this, "checkbill", (sender, arg) =>
            {
                if (arg == "0")
                {
                    //接口返回错误
                    CrossToastPopUp.Current.ShowToastMessage("接口错误", Plugins.Toast.Abstractions.ToastLength.Long);
                }
                else if (arg != "-1")
                {
                    Navigation.PopAsync(); //成功提现
                    WithdrawDepositSliderPage p = new WithdrawDepositSliderPage();
                    p.orderId = arg;

                    Navigation.PushAsync(p);
                }
            }, null);
            // Queries the withdrawal result on every appearance, so returning to the page
            // refreshes it.
            _viewModel.CheckBillCommand.Execute(null);


            MessagingCenter.Unsubscribe<MatchPromotionWithdrawDepositViewModel, string>(this, "refundno");
            // "error" and "-301" show toasts; any other value is taken as an order id, the same
            // way as in the checkbill handler.
            MessagingCenter.Subscribe<MatchPromotionWithdrawDepositViewModel, string>(this, "refundno", (sender, arg) =>
            {
                if (arg == "error")
                {
                    CrossToastPopUp.Current.ShowToastMessage("error", Plugins.Toast.Abstractions.ToastLength.Long);
                }
                else if (arg == "-301")
                {
                    CrossToastPopUp.Current.ShowToastMessage("验证码错误", Plugins.Toast.Abstractions.ToastLength.Long);
                }
                else
                {
                    Navigation.PopAsync(); //成功提现
                    WithdrawDepositSliderPage p = new WithdrawDepositSliderPage();
                    p.orderId = arg;

                    Navigation.PushAsync(p);
                }
            }, null);

            MessagingCenter.Unsubscribe<AddBankCardViewModel, bool>(this, "setresult");
            // Sent by AddBankCardViewModel after an account is set up; reloads the accounts. This
            // and the withdrawdesc subscription are not removed in OnDisappearing, so they stay
            // active while the page is hidden.
            MessagingCenter.Subscribe<AddBankCardViewModel, bool>(this, "setresult", (sender, arg) =>
            {
                _viewModel.UserAccountCommand.Execute(null); //重载帐户资料
            }, null);

            MessagingCenter.Unsubscribe<MatchPromotionWithdrawDepositViewModel, IEnumerable<AccountData>>(this, "account");
            // An empty list flags the user as having no account, hides the floating button and
            // asks them to create one; any entry marks the account as set.
            MessagingCenter.Subscribe<MatchPromotionWithdrawDepositViewModel, IEnumerable<AccountData>>(this, "account", (sender, arg) =>
            {
                if (arg.Count() == 0)
                {
                    IsAccountManagerYZ = true;
                    MainTabbedPage.ShowFloatButton(false);
                    //没有账号，前去创建账号
                    Navigation.PushPopupAsync(new AlertPopPage("SET_ACCOUNT", ""));
                }
                else
                {
                    isSetAcc = 1;
                }

            }, null);
            MessagingCenter.Unsubscribe<UserService, string>(this, "send_withdraw");
            MessagingCenter.Subscribe<UserService, string>(this, "send_withdraw", (sender, arg) =>
            {
                if (arg == "success")
                {
                    CrossToastPopUp.Current.ShowToastMessage("验证码已发送", Plugins.Toast.Abstractions.ToastLength.Long);
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("发送失败", Plugins.Toast.Abstractions.ToastLength.Long);
                }
            });
            MessagingCenter.Unsubscribe<MatchPromotionWithdrawDepositViewModel, string>(this, "withdrawdesc");
            MessagingCenter.Subscribe<MatchPromotionWithdrawDepositViewModel, string>(this, "withdrawdesc", (sender, arg) =>
            {
                lb_withdesc.Text = arg;
            }, null);
            // A failure in the tracking call is swallowed so the page still appears; the
            // page-start call below sits outside the try.
            try
            {
                var dic = new Dictionary<string, string>() { { "page", "withdraw" } };
                DependencyService.Get<ICommonTools>().UmengTrack("pay", dic);
            }
            catch (Exception e)
            {
            }
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());


        }

        /// <summary>
        /// Removes four of the six subscriptions and closes the page-start tracking call made in
        /// OnAppearing.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<UserService, string>(this, "send_withdraw");
            MessagingCenter.Unsubscribe<MatchPromotionWithdrawDepositViewModel, IEnumerable<AccountData>>(this, "account");
            MessagingCenter.Unsubscribe<MatchPromotionWithdrawDepositViewModel, string>(this, "refundno");
            MessagingCenter.Unsubscribe<MatchPromotionWithdrawDepositViewModel, string>(this, "checkbill");

            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }
        void WithdrawDeposit_Clicked(object sender, EventArgs e)
        {
            string num_str = lbAccountAviliable.Text;
            // Expects the balance text to contain a decimal point: "25.50" gives "25" and then 25;
            // with no point, IndexOf returns -1 and Substring throws.
            int num = Int32.Parse(num_str.Substring(0, num_str.IndexOf('.')));
            if (num < 0)
            {
                CrossToastPopUp.Current.ShowToastMessage("账户余额错误!", Plugins.Toast.Abstractions.ToastLength.Long);
                return;
            }
            // The picker's selected item must be an AccountData; a null selection stops here.
            AccountData accData = (AccountData)pickerAccount.SelectedItem;
            if (accData == null)
            {
                CrossToastPopUp.Current.ShowToastMessage("请选择提现至", Plugins.Toast.Abstractions.ToastLength.Long);
                return;
            }
            // pay_type 3 needs at least 2, every other type at least 10, for both the stored
            // amount and the typed text.
            if (accData.pay_type == 3)
            {
                if (amount < 2)
                {
                    CrossToastPopUp.Current.ShowToastMessage("请填写兑换小鱼干金额(大于2元)", Plugins.Toast.Abstractions.ToastLength.Long);
                    return;
                }
                // The typed text is checked as well as the field, because the field only changes
                // on unfocus or the All button; blank text counts as 0.
                if (Convert.ToDecimal((lbAmount.Text.Trim() == "") ? "0" : lbAmount.Text.Trim()) < 2)
                {
                    CrossToastPopUp.Current.ShowToastMessage("余额不足2元，不能兑换小鱼干！", Plugins.Toast.Abstractions.ToastLength.Long);
                    return;
                }
            }
            else
            {
                if (amount < 10)
                {
                    CrossToastPopUp.Current.ShowToastMessage("请填写提现金额(大于10元)", Plugins.Toast.Abstractions.ToastLength.Long);
                    return;
                }
                if (Convert.ToDecimal((lbAmount.Text.Trim() == "") ? "0" : lbAmount.Text.Trim()) < 10)
                {
                    CrossToastPopUp.Current.ShowToastMessage("提现金额不足10元，不能提现！", Plugins.Toast.Abstractions.ToastLength.Long);
                    return;
                }
            }
            account_id = accData.acc_id;

            // The code must be exactly four characters; anything else, including null, stops the
            // withdrawal.
            if (lbCode.Text != null && lbCode.Text.Length == 4)
            {
                _viewModel.code = lbCode.Text;
            }
            else
            {
                CrossToastPopUp.Current.ShowToastMessage("请填写验证码", Plugins.Toast.Abstractions.ToastLength.Long);
                return;
            }

            // Re-reads the balance from the label so CheckAmount compares against what is shown
            // now.
            amountAviliable = decimal.Parse(lbAccountAviliable.Text);

            if (CheckAmount())
            {
                // Defaults to 7; the pay_type 3 branch below replaces it with 6.
                _viewModel.trade_type = 7;  //比赛推广余额提现
                _viewModel.amount_ori = Convert.ToDecimal(lbBalance.Text);            //转账账户初始余额
                _viewModel.amount = amount;                         //转账金额
                _viewModel.amount_get = amountGet;                  //实际到账金额
                _viewModel.charge_fee = 10;                          //转账费率
                _viewModel.charge_fee_amount = amountFee;           //转账费用

                // pay_type 1 and 3 send no bank name; any other pay_type is treated as a bank card
                // and sends the account's bank name.
                if (accData.pay_type == 1)
                {
                    _viewModel.pay_type = "支付宝";                  //支付类型：支付宝或银行卡
                    _viewModel.card_username = accData.card_username;                     //转账支付宝或银行卡的用户名
                    _viewModel.card_no = accData.card_no;          //转账支付宝或银行卡的卡号
                    _viewModel.card_bankname = "";                  //转账银行卡的开户行
                }
                else if (accData.pay_type == 3)
                {
                    _viewModel.trade_type = 6;                 //兑换小鱼干
                    _viewModel.pay_type = "小鱼干";                  //支付类型：支付宝或银行卡
                    _viewModel.card_username = accData.card_username;                     //转账支付宝或银行卡的用户名
                    _viewModel.card_no = accData.card_no;          //转账支付宝或银行卡的卡号
                    _viewModel.card_bankname = "";                  //转账银行卡的开户行
                }
                else
                {
                    _viewModel.pay_type = "银行卡";                  //支付类型：支付宝或银行卡
                    _viewModel.card_username = accData.card_username;                     //转账支付宝或银行卡的用户名
                    _viewModel.card_no = accData.card_no;          //转账支付宝或银行卡的卡号
                    _viewModel.card_bankname = accData.card_bankname;  //转账银行卡的开户行
                }
                // The withdraw command runs only if the user answers OK in the confirmation
                // pop-up; cancelling leaves every copied value in the view model unsent.
                var page = new AlertPopPage("PublicMessageBox_OKCancel", "确认提现至 " + _viewModel.pay_type + "?");
                page.Result += (sender1, answer) => {
                    if (answer)
                    {
                        _viewModel.WithdrawCommand.Execute(null);
                    }
                };
                Navigation.PushPopupAsync(page);
            }
            else
            {
                CrossToastPopUp.Current.ShowToastMessage("提现金额错误，请修改", Plugins.Toast.Abstractions.ToastLength.Long);
            }
        }

        /// <summary>
        /// Example: balance 50, amount 30, fee 0, received 30 gives true; amount 60 or amount 1
        /// gives false. The lower bound of 2 is the smaller of the two per-type minimums checked
        /// earlier.
        /// </summary>
        public bool CheckAmount()
        {
            if (amountAviliable > 0
                && amountAviliable >= amount
                && amountFee >= 0
                && amountGet <= amountAviliable
                && amount >= 2)
            {
                return true;
            }
            return false;
        }
        void imgbtnPicker_Clicked(object sender, EventArgs e)
        {
            pickerAccount.Focus();
        }

        /// <summary>
        /// Requests a code for the stored phone number and locks the button for a 60-second
        /// countdown.
        /// </summary>
        void btn_GetCode_Clicked(object sender, EventArgs e)
        {
            _viewModel.mobile = mobile;
            _viewModel.PayCodeCommand.Execute(null);

            btn_GetCode.IsEnabled = false;
            // The loop runs off the UI thread, so every change to the button goes through
            // BeginInvokeOnMainThread.
            Task.Run(async () =>
            {
                for (int i = 60; i >= 1; i--)
                {
                    //   Loop is started
                    //   and call Method to
                    //    update the values dynamically.
                    var remaining = await WaitOneSecondAsync(i);
                    // A fresh variable per pass keeps each queued UI update tied to that pass's
                    // count.
                    var displayint = remaining;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (displayint >= 1)
                        {
                            btn_GetCode.Text = "剩余" + displayint.ToString() + "秒";
                        }
                        // After the last tick, about 60 seconds in, the button is re-enabled and
                        // its text reset, replacing the one-second text set just above.
                        if (displayint == 1)
                        {
                            btn_GetCode.IsEnabled = true;
                            btn_GetCode.Text = "获取验证码";
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Returns its argument after a one-second delay, letting the countdown loop await each
        /// tick and get the count back.
        /// </summary>
        public async Task<int> WaitOneSecondAsync(int i)
        {
            await Task.Delay(TimeSpan.FromMilliseconds(1000));

            return i;
        }

        /// <summary>
        /// Only warns; it updates none of the amount fields, and its local amount string shadows
        /// the field of the same name.
        /// </summary>
        void lbAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Clearing the box blanks the fee and received labels, then the empty text below also
            // raises the wrong-amount toast.
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                lbAmountFee.Text = "";
                lbAmountGet.Text = "";
            }
            if (string.IsNullOrEmpty(lbAmount.Text.Trim()) || !Helpers.Helper.IsIntegerOrDecimal(lbAmount.Text.Trim()))
            {
                CrossToastPopUp.Current.ShowToastMessage("您输入的提现金额错误", Plugins.Toast.Abstractions.ToastLength.Long);
                return;
            }

            // en-US parsing reads '.' as the decimal separator on any device culture; the "币"
            // suffix is stripped before comparing with the balance.
            var usCulture = new System.Globalization.CultureInfo("en-US");
            string amount = (string.IsNullOrEmpty(lbAmount.Text.Trim()) || lbAmount.Text.Trim() == ".") ? "0" : lbAmount.Text.Trim().Replace("币", "");
            string left = (string.IsNullOrEmpty(lbBalance.Text.Trim()) || lbBalance.Text.Trim() == ".") ? "0" : lbBalance.Text.Trim().Replace("币", ""); //需要格式化配比
            if (Convert.ToDecimal(amount, usCulture) > Convert.ToDecimal(left, usCulture))
            {
                CrossToastPopUp.Current.ShowToastMessage("超出账户余额，不能提现！", Plugins.Toast.Abstractions.ToastLength.Long);
            }
        }

        /// <summary>
        /// Fills the amount with the whole balance and computes the fee and received values;
        /// repeated taps within IsFastClick(500) are ignored.
        /// </summary>
        void btnAll_Clicked(object sender, EventArgs e)
        {
            if (Helpers.Helper.IsFastClick(500))
            {
                return;
            }

            if (string.IsNullOrEmpty(lbAccountAviliable.Text)) return;
            string num_str = lbAccountAviliable.Text;
            int num = Int32.Parse(num_str.Substring(0, num_str.IndexOf('.')));
            if (num < 0)
            {
                CrossToastPopUp.Current.ShowToastMessage("账户余额错误!", Plugins.Toast.Abstractions.ToastLength.Long);
                return;
            }
            lbAmount.Text = lbAccountAviliable.Text;
            // With rate 0 the fee is always 0: 25.50 * 0 / 100 = 0, so the received amount equals
            // the amount.
            int rate = 0; //提现手续费为0
            amount = decimal.Parse(lbAmount.Text);

            amountFee = amount * rate / 100;
            amountFee = Math.Round(amountFee, 2);
            // Fees under 1 are cleared, so for example a rate of 2 on 40 would give 0.80 and then
            // 0.
            if (amountFee < 1)
            {
                amountFee = 0;
            }
            lbAmountFee.Text = amountFee.ToString();

            amountGet = amount - amountFee;
            amountGet = Math.Round(amountGet, 2);
            if (amountGet < 0)
            {
                amountGet = 0;
            }
            lbAmountGet.Text = amountGet.ToString();
        }

        /// <summary>
        /// With an account set, opens account management; after an empty account list, shows the
        /// set-account pop-up; before any list has arrived, opens account selection.
        /// </summary>
        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            if (isSetAcc == 1)
            {
                Navigation.PushAsync(new AccountManagementPage());
            }
            else
            {
                if (IsAccountManagerYZ)
                {
                    Navigation.PushPopupAsync(new AlertPopPage("SET_ACCOUNT", ""));
                }
                else
                {
                    Navigation.PushAsync(new AccountSelectPage());

                }
            }
        }

        void income_Clicked(System.Object sender, System.EventArgs e)
        {
            _viewModel.CheckBillCommand.Execute(null);
        }

        /// <summary>
        /// Checks the typed amount when the box loses focus and, if it passes, fills the amount,
        /// fee and received fields that WithdrawDeposit_Clicked later reads.
        /// </summary>
        void lbAmount_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(lbAmount.Text))
            {
                CrossToastPopUp.Current.ShowToastMessage("请输入提现金额", Plugins.Toast.Abstractions.ToastLength.Long);
                lbAmount.Text = "";
                lbAmountGet.Text = "";
                lbAmountFee.Text = "";
                return;
            }
            // With an account selected, the per-type minimums of 2 or 10 apply to both the typed
            // amount and the balance.
            AccountData accData = (AccountData)pickerAccount.SelectedItem;
            if (accData != null)
            {
                // This parse uses the current culture; text it cannot read gets the format
                // message of the regex check below at once.
                decimal _amount;
                if (!decimal.TryParse(lbAmount.Text, out _amount))
                {
                    CrossToastPopUp.Current.ShowToastMessage("请输入整数或者两位小数", Plugins.Toast.Abstractions.ToastLength.Long);
                    lbAmount.Text = "";
                    return;
                }
                if (accData.pay_type == 3)
                {
                    if (_amount < 2)
                    {
                        lbAmount.Text = "";
                        lbAmountGet.Text = "";
                        lbAmountFee.Text = "";
                        CrossToastPopUp.Current.ShowToastMessage("请填写兑换小鱼干金额(大于2元)", Plugins.Toast.Abstractions.ToastLength.Long);
                        return;
                    }
                    if (Convert.ToDecimal((lbAccountAviliable.Text.Trim() == "") ? "0" : lbAccountAviliable.Text.Trim()) < 2)
                    {
                        lbAmount.Text = "";
                        lbAmountGet.Text = "";
                        lbAmountFee.Text = "";
                        CrossToastPopUp.Current.ShowToastMessage("余额不足2元，不能兑换小鱼干！", Plugins.Toast.Abstractions.ToastLength.Long);
                        return;
                    }
                }
                else
                {
                    if (_amount < 10)
                    {
                        CrossToastPopUp.Current.ShowToastMessage("请填写提现金额(大于10元)", Plugins.Toast.Abstractions.ToastLength.Long);
                        return;
                    }
                    if (Convert.ToDecimal((lbAccountAviliable.Text.Trim() == "") ? "0" : lbAccountAviliable.Text.Trim()) < 10)
                    {
                        CrossToastPopUp.Current.ShowToastMessage("提现金额不足10元，不能提现！", Plugins.Toast.Abstractions.ToastLength.Long);
                        return;
                    }
                }
            }
            else if (!string.IsNullOrEmpty(lbAmount.Text) && decimal.TryParse(lbAmount.Text, out decimal typedAmount) && typedAmount < 10)
            {
                CrossToastPopUp.Current.ShowToastMessage("提现金额需大于等于10元", Plugins.Toast.Abstractions.ToastLength.Long);
                lbAmount.Text = "";
                lbAmountGet.Text = "";
                lbAmountFee.Text = "";
                return;
            }
            // "15" and "12.5" match; "5.5" and "0.5" do not, because after the leading digit a
            // decimal part needs at least one more digit before the point.
            if (string.IsNullOrEmpty(lbAmount.Text) ||
                !System.Text.RegularExpressions.Regex.IsMatch(lbAmount.Text, @"^[1-9][0-9]*([0-9]+([.]{1}[0-9]{1,2}))?$"))
            {
                CrossToastPopUp.Current.ShowToastMessage("请输入整数或者两位小数", Plugins.Toast.Abstractions.ToastLength.Long);
                lbAmount.Text = "";
                return;
            }

            // Both labels are parsed in the current culture; by this point the amount has matched
            // the pattern above.
            amountAviliable = decimal.Parse(lbAccountAviliable.Text);
            amount = decimal.Parse(lbAmount.Text);

            // Same fee rule as btnAll_Clicked: rate 0 gives fee 0, and any fee under 1 is cleared.
            int rate = 0;   //提现费率
            amountFee = amount * rate / 100;
            amountFee = Math.Round(amountFee, 2);
            if (amountFee < 1)
            {
                amountFee = 0;
            }
            amountGet = amount - amountFee;
            amountGet = Math.Round(amountGet, 2);
            lbAmountFee.Text = amountFee.ToString();
            // Clamps the received amount at 0 so a fee larger than the amount never shows a
            // negative value.
            if (amountGet < 0)
            {
                amountGet = 0;
            }
            lbAmountGet.Text = amountGet.ToString();
        }
    }
}
