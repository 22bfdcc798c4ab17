/*
 * Drives the withdrawal screen. It loads the signed-in user from the local database and asks
 * WithdrawDepositViewModel for account data, description text and pending bills. The answers
 * arrive as MessagingCenter messages, whose handlers are subscribed in OnAppearing and dropped in
 * OnDisappearing. The amount entry is checked on every edit and recomputed on unfocus or by the
 * all button, which store amount, amountFee and amountGet in fields. WithdrawDeposit_Clicked
 * rechecks those fields against the visible text, copies them and the chosen account into the view
 * model, and runs WithdrawCommand after the user confirms a popup.
 */
using System;
using System.Linq;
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
    public partial class WithdrawDepositPage : ContentPage
    {
        /// <summary>
        /// Login name read from the local user record; it is masked for display and handed to the
        /// view model when a verification code is requested.
        /// </summary>
        public string mobile = "";
        WithdrawDepositViewModel _viewModel;
        /// <summary>
        /// Set to 1 once the account message reports at least one account;
        /// TapGestureRecognizer_Tapped then opens account management instead of the setup prompt.
        /// </summary>
        public int isSetAcc = 0;
        /// <summary>
        /// Set when the account list comes back empty, so a later tap shows the SET_ACCOUNT popup
        /// again rather than opening AccountSelectPage.
        /// </summary>
        bool IsAccountManagerYZ = false;
        public int account_id;
        /// <summary>
        /// amountAviliable, amount, amountFee and amountGet are written by lbAmount_Unfocused and
        /// btnAll_Clicked and read by WithdrawDeposit_Clicked and CheckAmount; typing alone does
        /// not update them.
        /// </summary>
        public decimal amountAviliable = 0;
        public decimal amount = 0;
        public decimal amountFee = 0;
        public decimal amountGet = 0;

        public WithdrawDepositPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);
            // The same instance serves as binding context and as the sender type for most
            // subscriptions in OnAppearing.
            BindingContext = _viewModel = new WithdrawDepositViewModel();
            SqlDB local = new SqlDB();
            var user = local.GetUserInfo();
            mobile = user.user_name;
            lbUserName.Text = Helper.StrReplaceByStar(mobile, 4, 7, "*");
            // These commands answer through MessagingCenter; the withdrawdesc and account handlers
            // exist only after OnAppearing has subscribed them.
            _viewModel.UserDataCommand.Execute(null);
            _viewModel.UserAccountCommand.Execute(null);
            _viewModel.WithdrawDescCommand.Execute(null);
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void WithdrawDepositSlider_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new WithdrawDepositSliderPage());
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Each subscription is removed before it is added, so returning to the page does not
            // stack duplicate handlers that would each fire.
            MessagingCenter.Unsubscribe<WithdrawDepositViewModel, string>(this, "withdrawdesc");
            MessagingCenter.Subscribe<WithdrawDepositViewModel, string>(this, "withdrawdesc", (sender, arg) =>
            {
                lb_withdesc.Text = arg;
            });

            MessagingCenter.Unsubscribe<WithdrawDepositViewModel, string>(this, "checkbill");
            MessagingCenter.Subscribe<WithdrawDepositViewModel, string>(this, "checkbill", (sender, arg) =>
            {
                // The reply is a status or an order id: "0" shows an error toast, "-1" does
                // nothing, and any other value is taken as an order id.
                if (arg == "0")
                {
                    CrossToastPopUp.Current.ShowToastMessage("接口错误", Plugins.Toast.Abstractions.ToastLength.Short);
                }
                else if (arg != "-1")
                {
                    // Popping first and then pushing replaces this page with the slider page
                    // instead of stacking the slider page on top of it.
                    Navigation.PopAsync();
                    WithdrawDepositSliderPage sliderPage = new WithdrawDepositSliderPage();
                    sliderPage.orderId = arg;
                    Navigation.PushAsync(sliderPage);
                }
            });

            _viewModel.CheckBillCommand.Execute(null);


            MessagingCenter.Unsubscribe<WithdrawDepositViewModel, string>(this, "refundno");
            MessagingCenter.Subscribe<WithdrawDepositViewModel, string>(this, "refundno", (sender, arg) =>
            {
                // Same pattern as checkbill: "error" shows a toast, "-301" is ignored, and
                // anything else is passed on as the order id.
                if (arg == "error")
                {
                    CrossToastPopUp.Current.ShowToastMessage("error", Plugins.Toast.Abstractions.ToastLength.Short);
                }
                else if (arg != "-301")
                {
                    Navigation.PopAsync();
                    WithdrawDepositSliderPage sliderPage = new WithdrawDepositSliderPage();
                    sliderPage.orderId = arg;
                    Navigation.PushAsync(sliderPage);
                }
            });
            // This subscription is not removed in OnDisappearing, so it keeps refreshing the
            // account list while another page covers this one, for example after a card is added.
            MessagingCenter.Unsubscribe<AddBankCardViewModel, bool>(this, "setresult");
            MessagingCenter.Subscribe<AddBankCardViewModel, bool>(this, "setresult", (sender, arg) =>
            {
                _viewModel.UserAccountCommand.Execute(null);
            });

            MessagingCenter.Unsubscribe<WithdrawDepositViewModel, System.Collections.Generic.IEnumerable<AccountData>>(this, "account");
            MessagingCenter.Subscribe<WithdrawDepositViewModel, System.Collections.Generic.IEnumerable<AccountData>>(this, "account", (sender, arg) =>
            {
                // An empty list hides the floating button and prompts the user to set up an
                // account; otherwise isSetAcc records that accounts exist.
                if (arg.Count() == 0)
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
            MessagingCenter.Subscribe<Services.UserService, string>(this, "send_withdraw", (sender, arg) =>
            {
                if (arg == "success")
                {
                    CrossToastPopUp.Current.ShowToastMessage("验证码已发送", Plugins.Toast.Abstractions.ToastLength.Short);
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("发送失败", Plugins.Toast.Abstractions.ToastLength.Short);
                }
            });

            // Failures in this event-tracking call are swallowed so they cannot stop the page from
            // appearing.
            try
            {
                System.Collections.Generic.Dictionary<string, string> param = new System.Collections.Generic.Dictionary<string, string>();
                param.Add("page", "withdraw");
                Xamarin.Forms.DependencyService.Get<ICommonTools>().UmengTrack("pay", param);
            }
            catch (Exception)
            {
            }
            Xamarin.Forms.DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removes every handler added in OnAppearing except setresult.
            MessagingCenter.Unsubscribe<Services.UserService, string>(this, "send_withdraw");
            MessagingCenter.Unsubscribe<WithdrawDepositViewModel, System.Collections.Generic.IEnumerable<AccountData>>(this, "account");
            MessagingCenter.Unsubscribe<WithdrawDepositViewModel, string>(this, "refundno");
            MessagingCenter.Unsubscribe<WithdrawDepositViewModel, string>(this, "checkbill");
            MessagingCenter.Unsubscribe<WithdrawDepositViewModel, string>(this, "withdrawdesc");
            Xamarin.Forms.DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        /// <summary>
        /// The checks run in order and stop at the first failure with a toast: a nonnegative
        /// integer part of the balance, a selected account, an amount field of at least 100, typed
        /// text of at least 100 that equals amount, and then a four-character code. If an unfocus
        /// computed 150 and the user then types 200, the mismatch is rejected until the entry is
        /// unfocused again.
        /// </summary>
        void WithdrawDeposit_Clicked(object sender, EventArgs e)
        {
            string accountAviliable = lbAccountAviliable.Text;
            // The integer part is the text before the first point, so "-3.50" gives -3 and is
            // rejected.
            if (int.Parse(accountAviliable.Substring(0, accountAviliable.IndexOf('.'))) < 0)
            {
                CrossToastPopUp.Current.ShowToastMessage("账户余额错误!", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
            AccountData account = (AccountData)pickerAccount.SelectedItem;

            if (account == null)
            {
                CrossToastPopUp.Current.ShowToastMessage("请选择提现至", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
            if (amount < 100)
            {
                CrossToastPopUp.Current.ShowToastMessage("请填写提现金额(大于100元)", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
            // An empty entry counts as 0 and so fails the 100 minimum.
            if (Convert.ToDecimal(lbAmount.Text.Trim() == "" ? "0" : lbAmount.Text.Trim()) < 100)
            {
                CrossToastPopUp.Current.ShowToastMessage("提现金额不足100元，不能提现！", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
            if (Convert.ToDecimal(lbAmount.Text.Trim()) != amount)
            {
                CrossToastPopUp.Current.ShowToastMessage("提现金额错误，请修改", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
            account_id = account.acc_id;
            if (lbCode.Text != null && lbCode.Text.Length == 4)
            {
                _viewModel.code = lbCode.Text;
            }
            else
            {
                CrossToastPopUp.Current.ShowToastMessage("请填写验证码", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
            amountAviliable = decimal.Parse(lbAccountAviliable.Text);

            // CheckAmount repeats the limits against the balance just parsed from
            // lbAccountAviliable.
            if (CheckAmount())
            {
                // trade_type defaults to 1 and changes to 3 only for pay_type 3; only the final
                // branch passes a bank name.
                _viewModel.trade_type = 1;
                _viewModel.amount_ori = Convert.ToDecimal(lbBalance.Text);
                _viewModel.amount = amount;
                _viewModel.amount_get = amountGet;
                _viewModel.charge_fee = 10;
                _viewModel.charge_fee_amount = amountFee;
                if (account.pay_type == 1)
                {
                    _viewModel.pay_type = "支付宝";
                    _viewModel.card_username = account.card_username;
                    _viewModel.card_no = account.card_no;
                    _viewModel.card_bankname = "";
                }
                else if (account.pay_type == 3)
                {
                    _viewModel.trade_type = 3;
                    _viewModel.pay_type = "小鱼干";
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
                // WithdrawCommand runs only if the confirmation popup reports true; cancelling
                // leaves the view model fields set but sends nothing.
                AlertPopPage popup = new AlertPopPage("PublicMessageBox_OKCancel", "确认提现至 " + _viewModel.pay_type + "?");
                popup.Result += (sender1, answer) =>
                {
                    if (answer)
                    {
                        _viewModel.WithdrawCommand.Execute(null);
                    }
                };
                Navigation.PushPopupAsync(popup);
            }
            else
            {
                CrossToastPopUp.Current.ShowToastMessage("提现金额错误，请修改", Plugins.Toast.Abstractions.ToastLength.Short);
            }

        }

        /// <summary>
        /// True only when the balance is positive and covers amount, the fee is not negative,
        /// amountGet does not exceed the balance, and amount is at least 100. For example, a
        /// balance of 120 with an amount of 150 fails.
        /// </summary>
        public bool CheckAmount()
        {
            if (amountAviliable > 0 && amountAviliable >= amount && amountFee >= 0 && amountGet <= amountAviliable && amount >= 100)
            {
                return true;
            }
            return false;

        }

        private void imgbtnPicker_Clicked(object sender, EventArgs e)
        {
            pickerAccount.Focus();
        }

        /// <summary>
        /// Disables the button for the countdown. Each loop waits one second and shows the
        /// remaining seconds; at 1 it re-enables the button and restores its caption.
        /// </summary>
        void btn_GetCode_Clicked(object sender, System.EventArgs e)
        {
            _viewModel.mobile = mobile;
            _viewModel.PayCodeCommand.Execute(null);
            btn_GetCode.IsEnabled = false;
            // Runs off the UI thread so the delays do not block it; every control update is sent
            // back with BeginInvokeOnMainThread.
            Task.Run(async () =>
            {
                int i = 60;
                while (i >= 1) //倒计时
                {
                    int countDown = await WaitOneSecondAsync(i);
                    // Copied into a local so the queued UI lambda sees this step's value. The
                    // first step shows 60, and after the step that shows 1, i becomes 0 and the
                    // loop ends.
                    int displayint = countDown;

                    Device.BeginInvokeOnMainThread(() =>
                    {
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
                    i = countDown - 1;

                }
            });
        }

        /// <summary>
        /// Returns its argument unchanged after a one-second delay, serving as the tick for the
        /// countdown.
        /// </summary>
        public async Task<int> WaitOneSecondAsync(int i)
        {
            await Task.Delay(TimeSpan.FromMilliseconds(1000));
            return i;


        }

        /// <summary>
        /// Only checks the text and warns; the amount fields stay unchanged until unfocus or the
        /// all button.
        /// </summary>
        private void lbAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                lbAmountFee.Text = "";
                lbAmountGet.Text = "";
            }
            if (string.IsNullOrEmpty(lbAmount.Text.Trim()) || !Helper.IsIntegerOrDecimal(lbAmount.Text.Trim()))
            {
                CrossToastPopUp.Current.ShowToastMessage("您输入的提现金额错误", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }

            // Parsing with en-US keeps the point as the decimal separator whatever the device
            // culture; the 币 suffix is stripped and a lone point counts as 0.
            System.Globalization.CultureInfo enUS = new System.Globalization.CultureInfo("en-US");
            string amount = string.IsNullOrEmpty(lbAmount.Text.Trim()) || lbAmount.Text.Trim() == "." ? "0" : lbAmount.Text.Trim().Replace("币", "");
            string balance = string.IsNullOrEmpty(lbBalance.Text.Trim()) || lbBalance.Text.Trim() == "." ? "0" : lbBalance.Text.Trim().Replace("币", "");
            if (Convert.ToDecimal(amount, enUS) > Convert.ToDecimal(balance, enUS))
            {
                CrossToastPopUp.Current.ShowToastMessage("超出账户余额，不能提现！", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
        }

        /// <summary>
        /// Fills the entry with the whole available balance and computes the fee and payout from
        /// it.
        /// </summary>
        private void btnAll_Clicked(object sender, EventArgs e)
        {
            // Taps within 500 ms of the previous one are ignored.
            if (Helper.IsFastClick(500))
            {
                return;
            }
            if (string.IsNullOrEmpty(lbAccountAviliable.Text))
            {
                return;
            }
            string accountAviliable = lbAccountAviliable.Text;
            if (int.Parse(accountAviliable.Substring(0, accountAviliable.IndexOf('.'))) < 0)
            {
                CrossToastPopUp.Current.ShowToastMessage("账户余额错误!", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
            lbAmount.Text = lbAccountAviliable.Text;
            int charge_fee = 0;
            amount = decimal.Parse(lbAmount.Text);
            // With the rate fixed at 0 the fee is always 0, so the payout equals the amount:
            // 250.00 gives a fee of 0 and a payout of 250.00. Any fee under 1 would also be
            // zeroed.
            amountFee = amount * charge_fee / 100;
            amountFee = Math.Round(amountFee, 2);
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
        /// Picks the destination from the state set by the account message: management when
        /// accounts exist, the setup popup when the list was empty, and account selection before
        /// any reply has arrived.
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

        /// <summary>
        /// Rechecks pending bills; a returned order id opens the slider page through the checkbill
        /// handler.
        /// </summary>
        void income_Clicked(System.Object sender, System.EventArgs e)
        {
            _viewModel.CheckBillCommand.Execute(null);
        }

        /// <summary>
        /// Clears the entry when it is empty, parses below 100, or fails the format check;
        /// otherwise it recomputes and stores the amount fields.
        /// </summary>
        void lbAmount_Unfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(lbAmount.Text))
            {
                CrossToastPopUp.Current.ShowToastMessage("请输入提现金额", Plugins.Toast.Abstractions.ToastLength.Short);
                lbAmount.Text = "";
                lbAmountGet.Text = "";
                lbAmountFee.Text = "";
                return;
            }
            if (!string.IsNullOrEmpty(lbAmount.Text) && decimal.TryParse(lbAmount.Text, out decimal enteredAmount) && enteredAmount < 100)
            {
                CrossToastPopUp.Current.ShowToastMessage("提现金额需大于等于100元", Plugins.Toast.Abstractions.ToastLength.Short);
                lbAmount.Text = "";
                lbAmountGet.Text = "";
                lbAmountFee.Text = "";
                return;
            }
            // The pattern requires a nonzero first digit and allows at most two decimals after a
            // point: 150.25 and 300 match, while 0.5 and 100.123 do not.
            if (string.IsNullOrEmpty(lbAmount.Text)
                || !System.Text.RegularExpressions.Regex.IsMatch(lbAmount.Text, @"^[1-9][0-9]*([0-9]+([.]{1}[0-9]{1,2}))?$"))
            {
                CrossToastPopUp.Current.ShowToastMessage("请输入整数或者两位小数", Plugins.Toast.Abstractions.ToastLength.Short);
                lbAmount.Text = "";
                return;
            }

            // The balance and amount are parsed again here so CheckAmount later compares current
            // values.
            amountAviliable = decimal.Parse(lbAccountAviliable.Text);
            amount = decimal.Parse(lbAmount.Text);
            int charge_fee = 0;
            amountFee = amount * charge_fee / 100;
            amountFee = Math.Round(amountFee, 2);
            if (amountFee < 1)
            {
                amountFee = 0;
            }
            // Rounding to two places keeps the displayed payout in cents; a negative result is
            // clamped to 0.
            amountGet = amount - amountFee;
            amountGet = Math.Round(amountGet, 2);
            lbAmountFee.Text = amountFee.ToString();
            if (amountGet < 0)
            {
                amountGet = 0;
            }
            lbAmountGet.Text = amountGet.ToString();
        }

    }
}
