/*
 * Runs a withdrawal page. When it appears, it runs the view model's user data, account, withdraw
 * description and bill check commands, and it reacts to the MessagingCenter messages that the view
 * model, UserService and AddBankCardViewModel send back. The shown balance comes from the getdata
 * message. The amount entry is checked as the user types, when it loses focus and on the All
 * button; the last two also recompute the shared amount, amountFee and amountGet fields.
 * WithdrawDeposit_Clicked checks everything again, copies account and amount details onto the view
 * model and, after a confirmation popup, runs WithdrawCommand, whose outcome arrives as the
 * refundno message. A 60-second countdown limits how often verification codes can be requested.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Plugins.Toast;
using Rg.Plugins.Popup.Extensions;
using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MatchWithdrawDepositBattlePage : ContentPage
    {
        /// <summary>
        /// The view model
        /// </summary>
        MatchWithdrawDepositBattleViewModel _viewModel;
        /// <summary>
        /// Login name read from the local database in the constructor; it is shown masked and
        /// handed to the view model as mobile when a code is requested.
        /// </summary>
        public string mobile = "";
        /// <summary>
        /// Becomes 1 when the account message carries anything other than exactly one entry, zero
        /// included; TapGestureRecognizer_Tapped then opens AccountManagementPage. Nothing in this
        /// class sets it back to 0.
        /// </summary>
        public int isSetAcc = 0;
        /// <summary>
        /// Latest user data from the getdata message; totalincome below is its balance_income plus
        /// match_battle_balance, and that sum is what lbBalance shows.
        /// </summary>
        public UserDataData udd;
        public decimal totalincome;
        //账户是否已验证
        bool IsAccountManagerYZ = false;

        /// <summary>
        /// Copied from the selected account's acc_id in WithdrawDeposit_Clicked before the
        /// verification code is checked.
        /// </summary>
        public int account_id;
        /// <summary>
        /// Balance used by CheckAmount; set from getdata and read again from lbBalance before each
        /// check.
        /// </summary>
        public decimal amountAviliable;
        /// <summary>
        /// amount, amountFee and amountGet are recomputed by btnAll_Clicked and lbAmount_Unfocused.
        /// WithdrawDeposit_Clicked reads amount in its first minimum check and amountFee when it
        /// works out amountGet, so its result depends on one of those two having run.
        /// </summary>
        public decimal amount;
        public decimal amountFee;
        public decimal amountGet;
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Voice.Views.MatchWithdrawDepositBattlePage"/> class.
        /// </summary>
        public MatchWithdrawDepositBattlePage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = _viewModel = new MatchWithdrawDepositBattleViewModel(this);

            var userInfo = new SqlDB().GetUserInfo();
            mobile = userInfo.user_name;

            // Helper.StrReplaceByStar replaces part of the login name with "*", using the
            // positions 4 and 7, before it is displayed.
            lbUserName.Text = Helper.StrReplaceByStar(mobile, 4, 7, "*");
        }
        
        public void TopBarBack(Object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        private void WithdrawDepositSlider_Clicked(Object sender, EventArgs e)
        {
            Navigation.PushAsync(new WithdrawDepositSliderPage());
        }
        /// <summary>
        /// Raises the appearing event.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The page reads no return value from these commands; what it shows comes from the
            // messages handled below.
            _viewModel.UserDataCommand.Execute(null);
            _viewModel.UserAccountCommand.Execute(null);
            _viewModel.WithdrawDescCommand.Execute(null);

            // Each subscription is removed before it is added, so repeated appearances of the page
            // do not stack duplicate handlers; OnDisappearing removes them all again.
            MessagingCenter.Unsubscribe<MatchWithdrawDepositBattleViewModel, string>(this, "checkbill");
            // A checkbill reply of "0" shows an error toast and "-1" means nothing to do. Any
            // other string is treated as an order id: this page is popped and a
            // WithdrawDepositSliderPage for that order is pushed in its place.
            MessagingCenter.Subscribe<MatchWithdrawDepositBattleViewModel, string>(this, "checkbill", (sender, arg) => {
                switch (arg)
                {
                    case "0":
                        CrossToastPopUp.Current.ShowToastMessage("接口错误", Plugins.Toast.Abstractions.ToastLength.Short);
                        break;
                    case "-1":
                        break;
                    default:
                        Navigation.PopAsync();

                        WithdrawDepositSliderPage wds = new WithdrawDepositSliderPage();

                        wds.orderId = arg;

                        Navigation.PushAsync(wds);
                        break;
                }
                
            });

            // The checkbill handler is already registered above, so the reply to this check is
            // handled; income_Clicked repeats the same check on demand.
            _viewModel.CheckBillCommand.Execute(null);


            MessagingCenter.Unsubscribe<MatchWithdrawDepositBattleViewModel, string>(this, "refundno");
            // Outcome of WithdrawCommand. Text starting with "err" is shown as it is, "-301" means
            // a wrong verification code, and anything else counts as success: a popup opens, and
            // confirming it pops this page.
            MessagingCenter.Subscribe<MatchWithdrawDepositBattleViewModel, string>(this, "refundno", (sender, arg) => {
                if (arg.StartsWith("err"))
                {
                    CrossToastPopUp.Current.ShowToastMessage(arg, Plugins.Toast.Abstractions.ToastLength.Short);
                }
                else if (arg == "-301")
                {
                    CrossToastPopUp.Current.ShowToastMessage("验证码错误", Plugins.Toast.Abstractions.ToastLength.Short);
                }
                else
                {
                    AlertPopPage apop = new AlertPopPage("SUBMIT_CONFIRM", "您的提现请求已经提交");

                    apop.Result += (object sender1, bool answer) =>
                    {
                        if (answer)
                        {
                            Navigation.PopAsync();
                        }
                    };
                    Navigation.PushPopupAsync(apop);

                }
            });

            MessagingCenter.Unsubscribe<AddBankCardViewModel, bool>(this, "setresult");
            // After a bank card is added, the account list is fetched again, so the account
            // handler below runs once more.
            MessagingCenter.Subscribe<AddBankCardViewModel, bool>(this, "setresult", (sender, arg) => {
                _viewModel.UserAccountCommand.Execute(null);
            });

            MessagingCenter.Unsubscribe<MatchWithdrawDepositBattleViewModel, IEnumerable<AccountData>>(this, "account");
            // Exactly one account marks the page as needing account setup: the floating button is
            // hidden and a SET_ACCOUNT popup opens. Any other count sets isSetAcc instead.
            MessagingCenter.Subscribe<MatchWithdrawDepositBattleViewModel, IEnumerable<AccountData>>(this, "account", (sender, arg) => {
                if (arg.Count() == 1)
                {
                    IsAccountManagerYZ = true;
                    MainTabbedPage.ShowFloatButton(false);
                    Navigation.PushPopupAsync(new AlertPopPage("SET_ACCOUNT", ""));
                }
                else
                {
                    isSetAcc = 1;
                }
            });

            MessagingCenter.Unsubscribe<Services.UserService, string>(this, "send_withdraw");
            MessagingCenter.Subscribe<Services.UserService, string>(this, "send_withdraw", (sender, arg) => {
                if ("success" == arg)
                {
                    CrossToastPopUp.Current.ShowToastMessage("验证码已发送", Plugins.Toast.Abstractions.ToastLength.Short);
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("发送失败", Plugins.Toast.Abstractions.ToastLength.Short);
                }
            });



            MessagingCenter.Unsubscribe<MatchWithdrawDepositBattleViewModel, string>(this, "withdrawdesc");
            // The handler is empty, so the description reply changes nothing on this page.
            MessagingCenter.Subscribe<MatchWithdrawDepositBattleViewModel, string>(this, "withdrawdesc", (sender, arg) => {

            });

            MessagingCenter.Unsubscribe<Services.UserService, UserDataData>(this, "getdata");
            MessagingCenter.Subscribe<Services.UserService, UserDataData>(this, "getdata", (sender, arg) => {
                udd = arg;
                // Example: balance_income 120.50 plus match_battle_balance 30 shows 150.50, and
                // amountAviliable starts from the same value.
                totalincome = udd.balance_income+udd.match_battle_balance;
                lbBalance.Text =totalincome.ToString();
                amountAviliable = totalincome;
            });
            // Tracking failures are caught and ignored so they cannot stop the page from
            // appearing.
            try
            {
                Dictionary<string, string> test = new Dictionary<string, string>();
                test.Add("page", "withdraw");
                DependencyService.Get<ICommonTools>().UmengTrack("pay", test);
            }
            catch (Exception ex1)
            {
            }
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        /// <summary>
        /// Raises the disappearing event.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Mirrors the subscriptions made in OnAppearing, so the page stops reacting to these
            // messages while it is hidden.
            MessagingCenter.Unsubscribe<Services.UserService, string>(this, "send_withdraw");

            MessagingCenter.Unsubscribe<MatchWithdrawDepositBattleViewModel, IEnumerable<AccountData>>(this, "account");

            MessagingCenter.Unsubscribe<MatchWithdrawDepositBattleViewModel, string>(this, "refundno");

            MessagingCenter.Unsubscribe<MatchWithdrawDepositBattleViewModel, string>(this, "checkbill");

            MessagingCenter.Unsubscribe<MatchWithdrawDepositBattleViewModel, string>(this, "withdrawdesc");

            MessagingCenter.Unsubscribe<AddBankCardViewModel, bool>(this, "setresult");

            MessagingCenter.Unsubscribe<Services.UserService, UserDataData>(this, "getdata");
             DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }
        void WithdrawDeposit_Clicked(object sender, EventArgs e)
        {
            var xe = lbBalance.Text;
            var dot = xe.IndexOf('.');
            // Only the text before the first '.' is parsed to test for a negative balance: "-3.50"
            // gives -3 and is rejected, while "12.75" gives 12 and passes.
            if (int.Parse(dot >= 0 ? xe.Substring(0, dot) : xe) < 0)
            {
                CrossToastPopUp.Current.ShowToastMessage("账户余额错误!", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }

            // A withdrawal needs a selected target account; its pay_type decides which minimum
            // rules and which view model fields apply.
            var acc = (AccountData)pickerAccount.SelectedItem;

            if (acc == null)
            {
                CrossToastPopUp.Current.ShowToastMessage("请选择提现至", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
            //检查提现金额
            if (acc.pay_type == 3 || acc.pay_type == 6)
            {
                // Pay types 3 and 6 check both the amount field and the entry text against 100 and
                // allow decimals. The amount field holds the value last computed on focus-out or
                // by the All button, so the text is checked separately as well.
                if (amount < 100)
                {
                    CrossToastPopUp.Current.ShowToastMessage("请填写兑换小鱼干金额(大于100元)", Plugins.Toast.Abstractions.ToastLength.Short);
                    return;
                }
                if (Convert.ToDecimal(lbAmount.Text.Trim() == "" ? "0" : lbAmount.Text.Trim()) < 100)
                {
                    CrossToastPopUp.Current.ShowToastMessage("提现金额不足100元，不能兑换小鱼干！", Plugins.Toast.Abstractions.ToastLength.Short);
                    return;
                }
            }
            else
            {
                if (amount < 100)
                {
                    CrossToastPopUp.Current.ShowToastMessage("请填写提现金额(大于100元)", Plugins.Toast.Abstractions.ToastLength.Short);
                    return;
                }
                // Accepts one or more digits and nothing else: "150" passes, while "150.5", "-150"
                // and "" are rejected.
                if (!Regex.IsMatch(lbAmount.Text.Trim(), "^([0-9]{1,})$"))
                {
                    CrossToastPopUp.Current.ShowToastMessage("提现金额应为整数", Plugins.Toast.Abstractions.ToastLength.Short);
                    return;
                }
                if (Convert.ToDecimal(lbAmount.Text.Trim() == "" ? "0" : lbAmount.Text.Trim()) < 100)
                {
                    CrossToastPopUp.Current.ShowToastMessage("提现金额不足100元，不能提现！", Plugins.Toast.Abstractions.ToastLength.Short);
                    return;
                }
            }
            //检查验证码
            account_id = acc.acc_id;
            // The code must be exactly four characters long; only then is it stored on the view
            // model.
            if (lbCode.Text != null && lbCode.Text.Length == 4)
            {
                _viewModel.code = lbCode.Text;
            }
            else
            {
                CrossToastPopUp.Current.ShowToastMessage("请填写验证码", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }

            //检查提现金额
            amountAviliable = decimal.Parse(lbBalance.Text);
            // Convert.ToDecimal parses with the device's current culture here, unlike
            // lbAmount_TextChanged, which parses with en-US.
            amount = Convert.ToDecimal(lbAmount.Text.Trim());
            // amountFee comes from the last focus-out or All calculation; with the zero fee rate
            // used there, amountGet equals amount, e.g. 200 - 0 = 200.
            amountGet = Math.Round(amount - amountFee, 2);
            if (CheckAmount())
            {
                // trade_type defaults to 9 and becomes 6 only for pay_type 6; every other
                // pay_type, 3 included, takes the bank card branch.
                _viewModel.trade_type = 9;
                _viewModel.amount_ori = Convert.ToDecimal(lbBalance.Text);
                _viewModel.amount = amount;
                _viewModel.amount_get = amountGet;
                _viewModel.charge_fee = 0;
                _viewModel.charge_fee_amount = amountFee;
                // card_bankname is cleared for pay_type 6, and card_phone is assigned only in the
                // bank card branch.
                if (acc.pay_type == 6)
                {
                    _viewModel.trade_type = 6;
                    _viewModel.pay_type = "小鱼干";
                    _viewModel.card_username = acc.card_username;
                    _viewModel.card_no = acc.card_no;
                    _viewModel.card_bankname = "";
                }
                else
                {
                    _viewModel.pay_type = "银行卡";
                    _viewModel.card_username = acc.card_username;
                    _viewModel.card_no = acc.card_no;
                    _viewModel.card_bankname = acc.card_bankname;
                    _viewModel.card_phone = acc.card_phone;
                }

                
                // The withdrawal runs only after the user confirms; its result comes back through
                // the refundno handler in OnAppearing.
                AlertPopPage apop = new AlertPopPage("PublicMessageBox_OKCancel", "确认提现至 " + _viewModel.pay_type + "?");
                apop.Result += (object sender1, bool answer) =>
                {
                    if (answer)
                    {
                        _viewModel.WithdrawCommand.Execute(null);
                    }
                };
                Navigation.PushPopupAsync(apop);
            }
            else
            {
                CrossToastPopUp.Current.ShowToastMessage("提现金额错误，请修改", Plugins.Toast.Abstractions.ToastLength.Short);
            }
        }
        /// <summary>
        /// Returns true when the balance is positive and covers amount, the fee is not negative,
        /// the net amount does not exceed the balance, and amount is at least 2. Example: balance
        /// 250, amount 200, fee 0 and net 200 pass, while amount 300 fails. The floor of 2 sits
        /// below the 100 minimum the click handler has already enforced.
        /// </summary>
        public bool CheckAmount()
        {
            if (amountAviliable > 0 && amountAviliable >= amount && amountFee >= 0 && amountGet <= amountAviliable && amount >= 2)
            {
                return true;
            }
            return false;
        }

        void imgbtnPicker_Clicked(object sender, EventArgs e)
        {
            // Focusing the picker opens its selection list, so this image button acts as the
            // picker's trigger.
            pickerAccount.Focus();
        }
        void btn_GetCode_Clicked(object sender, EventArgs e)
        {
            // The code request uses the logged-in number; the send_withdraw handler reports
            // whether sending worked.
            _viewModel.mobile = mobile;
            _viewModel.PayCodeCommand.Execute(null);
            // The button stays disabled for the countdown. The loop runs on a worker thread, waits
            // one second per step and sends each label update to the main thread.
            btn_GetCode.IsEnabled = false;
            Task.Run(async () =>
            {
                for (int i = 60; i >= 1; i--)
                {
                    var res = await WaitOneSecondAsync(i);
                    var displayint = res;
                    Device.BeginInvokeOnMainThread(() =>
                    {

                        // The first update appears after one second and shows 60. On the last
                        // step, 1, the button is re-enabled and its label reset, so it can be used
                        // again after about 60 seconds.
                        if (displayint >= 1)
                        {
                            btn_GetCode.Text = "剩余" + displayint.ToString() + "秒";
                        }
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
        /// Waits one second and returns its argument unchanged, so the loop gets the counter value
        /// after each delay.
        /// </summary>
        public async Task<int> WaitOneSecondAsync(int i)
        {
            await Task.Delay(TimeSpan.FromMilliseconds(1000));
            return i;
        }

        private void lbAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            var ss = e.NewTextValue;
            // Empty or non-numeric text only shows a toast; nothing is cleared or recomputed in
            // this handler.
            if (string.IsNullOrEmpty(lbAmount.Text.Trim()) || !Helper.IsIntegerOrDecimal(lbAmount.Text.Trim()))
            {
                CrossToastPopUp.Current.ShowToastMessage("您输入的提现金额错误", Plugins.Toast.Abstractions.ToastLength.Short); return;
            }
            else
            {
                // Parsing with en-US makes "." the decimal separator whatever the device culture,
                // and a "币" suffix is stripped from both texts before they are compared; e.g. an
                // amount of 300 against a balance of 250.00 shows the over-balance toast.
                var culture = new CultureInfo("en-US");

                var vv = string.IsNullOrEmpty(lbAmount.Text.Trim()) || lbAmount.Text.Trim() == "." ? "0" : lbAmount.Text.Trim().Replace("币", "");
                var lb = string.IsNullOrEmpty(lbBalance.Text.Trim()) || lbBalance.Text.Trim() == "." ? "0" : lbBalance.Text.Trim().Replace("币", "");
                if (Convert.ToDecimal(vv, culture) > Convert.ToDecimal(lb, culture))
                {
                    CrossToastPopUp.Current.ShowToastMessage("超出账户余额，不能提现！", Plugins.Toast.Abstractions.ToastLength.Short);
                }
            }
        }

        private void btnAll_Clicked(object sender, EventArgs e)
        {
            // Returns early when Helper.IsFastClick(500) reports a rapid repeat tap.
            if(Helper.IsFastClick(500))
            {
                return;
            }

            if(string.IsNullOrEmpty(lbBalance.Text))
            {
                return;
            }

            

            // Same negative-balance check as in WithdrawDeposit_Clicked, done before the entry is
            // overwritten.
            var xe = lbBalance.Text;
            var dot = xe.IndexOf('.');
            if (int.Parse(dot >= 0 ? xe.Substring(0, dot) : xe) < 0)
            {
                CrossToastPopUp.Current.ShowToastMessage("账户余额错误!", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }


            //检查提现金额
            lbAmount.Text = Math.Floor(Convert.ToDecimal(lbBalance.Text)).ToString();
            // The entry has just been set to the balance rounded down, e.g. 256.78 gives "256" and
            // an amount of 256. The fee rate is zero, so amountFee is 0 and amountGet equals
            // amount.
            decimal fee = decimal.Zero;
            amount = decimal.Parse(lbAmount.Text);
            amountFee = amount * fee / 100;
            //保留两位小数
            amountFee = Math.Round(amountFee, 2);
            // Any fee under 1 is waived: a rate of 0.5 on an amount of 150 would give 0.75, which
            // becomes 0.
            if (amountFee < decimal.One)
            {
                amountFee = decimal.Zero;
            }
            amountGet = amount - amountFee;
            //保留两位小数
            amountGet = Math.Round(amountGet, 2);
            // The net amount is never left below zero.
            if (amountGet < decimal.Zero)
            {
                amountGet = decimal.Zero;
            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // isSetAcc takes priority over IsAccountManagerYZ. Only the account message sets
            // either flag in this class, so until that message arrives a tap opens
            // AccountSelectPage.
            if (isSetAcc == 1)
            {
                Navigation.PushAsync(new AccountManagementPage());
            }
            else if(IsAccountManagerYZ)
            {
                Navigation.PushPopupAsync(new AlertPopPage("SET_ACCOUNT", ""));
            }
            else
            {
                Navigation.PushAsync(new AccountSelectPage());
            }
        }

        private void income_Clicked(object sender, EventArgs e)
        {
            // Runs the bill check again; if an order id comes back, the checkbill handler moves
            // the user to WithdrawDepositSliderPage.
            _viewModel.CheckBillCommand.Execute(null);
        }

        private void lbAmount_Unfocused(object sender, FocusEventArgs e)
        {
            // Empty text is rejected first, so the parsing below never receives null or empty
            // input.
            if (string.IsNullOrEmpty(lbAmount.Text))
            {
                CrossToastPopUp.Current.ShowToastMessage("请输入提现金额", Plugins.Toast.Abstractions.ToastLength.Short);
                lbAmount.Text = "";
                return;
            }

            // With an account selected, the minimum rules depend on its pay_type; with none
            // selected, only parseable text under 100 is rejected here.
            AccountData acc = (AccountData)pickerAccount.SelectedItem;
            if (acc != null)
            {
                decimal lbAmountDeM;
                if (!decimal.TryParse(lbAmount.Text, out lbAmountDeM))
                {
                    CrossToastPopUp.Current.ShowToastMessage("请输入整数", Plugins.Toast.Abstractions.ToastLength.Short);
                    lbAmount.Text = "";
                    return;
                }
                if (acc.pay_type == 3 || acc.pay_type == 6)
                {
                    if (lbAmountDeM < 100)
                    {
                        lbAmount.Text = "";
                        CrossToastPopUp.Current.ShowToastMessage("请填写兑换小鱼干金额(大于100元整数)", Plugins.Toast.Abstractions.ToastLength.Short);
                        return;
                    }
                    // Pay types 3 and 6 also need the balance itself to reach 100, so a balance of
                    // 80 rejects any amount; failures here clear the entry.
                    if (Convert.ToDecimal(lbBalance.Text.Trim() == "" ? "0" : lbBalance.Text.Trim()) < 100)
                    {
                        lbAmount.Text = "";
                        CrossToastPopUp.Current.ShowToastMessage("余额不足100元，不能兑换小鱼干！", Plugins.Toast.Abstractions.ToastLength.Short);
                        return;
                    }
                }
                else
                {
                    // For other account types, an amount under 100 shows a toast but keeps the
                    // text and returns before amount is recomputed.
                    if (lbAmountDeM < 100)
                    {
                        CrossToastPopUp.Current.ShowToastMessage("请填写提现金额(大于100元)", Plugins.Toast.Abstractions.ToastLength.Short);
                        return;
                    }
                    if (Convert.ToDecimal(lbAmount.Text.Trim() == "" ? "0" : lbAmount.Text.Trim()) < 100)
                    {
                        CrossToastPopUp.Current.ShowToastMessage("提现金额不足100元，不能提现！", Plugins.Toast.Abstractions.ToastLength.Short);
                        return;
                    }
                }


            }
            else
            {
                if (!string.IsNullOrEmpty(lbAmount.Text))
                {
                    // Text that cannot be parsed skips this test and is caught by the integer
                    // check below.
                    if (decimal.TryParse(lbAmount.Text, out decimal typedAmount) && typedAmount < 100)
                    {
                        CrossToastPopUp.Current.ShowToastMessage("提现金额需大于等于100元", Plugins.Toast.Abstractions.ToastLength.Short);
                        lbAmount.Text = "";
                        return;
                    }
                }
            }
            // Whole numbers only, with the message that an entry the minimum checks above cannot
            // read gets too.
            if (string.IsNullOrEmpty(lbAmount.Text) || !Helper.IsInteger(lbAmount.Text))
            {
                CrossToastPopUp.Current.ShowToastMessage("请输入整数", Plugins.Toast.Abstractions.ToastLength.Short);
                lbAmount.Text = "";
                return;
            }

            //检查提现金额
            amountAviliable = decimal.Parse(lbBalance.Text);

            // Only whole-number text reaches this point, e.g. "150" gives an amount of 150; the
            // fee steps below match btnAll_Clicked, so amountFee is 0 and amountGet is 150.
            amount = decimal.Parse(lbAmount.Text);
            decimal fee = decimal.Zero;


            //手续费  
            amountFee = amount * fee / 100;


            //保留两位小数
            amountFee = Math.Round(amountFee, 2);
            if (amountFee < decimal.One)
            {
                amountFee = decimal.Zero;
            }
            amountGet = amount - amountFee;

            //保留两位小数
            amountGet = Math.Round(amountGet, 2);

            // The net amount is never left below zero.
            if (amountGet < decimal.Zero)
            {
                amountGet = decimal.Zero;
            }
        }
    }
}
