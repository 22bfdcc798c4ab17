/*
 * Runs a withdrawal page: the user picks a destination account, enters an amount and a four-digit
 * SMS code, and submits the request through MatchWithdrawDepositViewModel. The constructor shows
 * the masked user name and runs commands that load user data, accounts and the description text.
 * Their results come back as MessagingCenter messages, which OnAppearing subscribes to and
 * OnDisappearing mostly removes. btnAll_Clicked and lbAmount_Unfocused work out amount, amountFee
 * and amountGet into fields. WithdrawDeposit_Clicked re-reads the labels, checks the minimum for
 * the pay_type and calls CheckAmount, copies the values into the view model and, after a
 * confirmation popup, runs WithdrawCommand. An order id in the reply replaces this page with
 * WithdrawDepositSliderPage.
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
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MatchWithdrawDepositPage : ContentPage
	{
        /// <summary>
        /// Created in the constructor with this page and also used as the BindingContext; it holds
        /// every value sent with the withdraw and code requests.
        /// </summary>
        MatchWithdrawDepositViewModel _viewModel;
        /// <summary>
        /// Filled from the locally stored user_name and copied into the view model just before a
        /// verification code is requested.
        /// </summary>
        public string mobile = "";
        /// <summary>
        /// Set to 1 when the "account" message brings a non-empty list; nothing shown here resets
        /// it to 0. TapGestureRecognizer_Tapped checks it first.
        /// </summary>
        public int isSetAcc = 0;//是否设置账户
        /// <summary>
        /// Set to true when the account list comes back empty, so a later tap shows the SET_ACCOUNT
        /// popup again instead of opening AccountSelectPage.
        /// </summary>
        bool IsAccountManagerYZ = false;//是否验证过账户管理
        public int account_id;//账户编号
        public decimal amountAviliable;//账户余额
        /// <summary>
        /// amount, amountFee and amountGet are written by btnAll_Clicked and lbAmount_Unfocused.
        /// WithdrawDeposit_Clicked checks this earlier amount before it parses the label again.
        /// </summary>
        public decimal amount;//兑现金额
        public decimal amountFee;//手续费
        public decimal amountGet;//实得现金

        public MatchWithdrawDepositPage ()
		{
			InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);

            // The view model receives the page itself, and it is assigned before any command runs
            // so that bindings see it from the start.
            BindingContext = _viewModel = new MatchWithdrawDepositViewModel(this);
            UserInfoDB userinfo = new SqlDB().GetUserInfo(); 
            mobile = userinfo.user_name;
            lbUserName.Text = Helper.StrReplaceByStar(mobile, 4, 7);

            // These three commands report back through the "account" and "withdrawdesc" messages
            // that OnAppearing handles, not through return values.
            _viewModel.UserDataCommand.Execute(null);
            _viewModel.UserAccountCommand.Execute(null);
            _viewModel.WithdrawDescCommand.Execute(null);
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        /// <summary>
        /// 进度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void WithdrawDepositSlider_Clicked(System.Object sender, System.EventArgs e)
        {
           
            // Opens the progress page with no orderId set, unlike the message handlers, which pass
            // the returned id.
            Navigation.PushAsync(new WithdrawDepositSliderPage());
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Every subscription in this method is preceded by an Unsubscribe with the same sender
            // type and key, so repeated appearances never stack duplicate handlers.
            MessagingCenter.Unsubscribe<MatchWithdrawDepositViewModel, string>(this, "checkbill");
            MessagingCenter.Subscribe<MatchWithdrawDepositViewModel, string>(this, "checkbill", (sender, arg) =>
            {
                // "0" shows an interface error and "-1" is ignored silently. Any other string is
                // treated as an order id.
                if (arg == "0")
                {
                    CrossToastPopUp.Current.ShowToastMessage("接口错误", Plugins.Toast.Abstractions.ToastLength.Short);                 
                    return;
                }
                else if(arg =="-1")
                {

                    return;
                }
                else 
                {
                    // Popping before pushing makes the progress page replace this one on the
                    // stack, so going back does not return to the form.
                    Navigation.PopAsync();
                    var page = new WithdrawDepositSliderPage();
                    page.orderId =arg;
                    Navigation.PushAsync(page);
                }
            });
            // Runs after the "checkbill" handler is in place, so the reply is not missed.
            _viewModel.CheckBillCommand.Execute(null);


            //确认提现回执
            MessagingCenter.Unsubscribe<MatchWithdrawDepositViewModel, string>(this, "refundno");
            MessagingCenter.Subscribe<MatchWithdrawDepositViewModel, string>(this, "refundno", (sender, arg) =>
            {
                // "error" and "-301" are failures that keep the form open. Any other reply is an
                // order id and is handled like checkbill.
                if (arg == "error")
                {
                    CrossToastPopUp.Current.ShowToastMessage("error", Plugins.Toast.Abstractions.ToastLength.Short);
                }
                else if(arg == "-301")
                {
                    CrossToastPopUp.Current.ShowToastMessage("验证码错误", Plugins.Toast.Abstractions.ToastLength.Short);
                }
                else
                {
                    Navigation.PopAsync();
                    var page = new WithdrawDepositSliderPage();
                    page.orderId = arg;
                    Navigation.PushAsync(page);
                }
            });

            //添加账户后信息刷新
            MessagingCenter.Unsubscribe<AddBankCardViewModel, bool>(this, "setresult");
            MessagingCenter.Subscribe<AddBankCardViewModel, bool>(this, "setresult", (sender, arg) =>
            {
                // Reloads the accounts whatever the bool says. The reply arrives again through the
                // "account" message.
                _viewModel.UserAccountCommand.Execute(null);
            });

            //获取账户列表后处理
            MessagingCenter.Unsubscribe<MatchWithdrawDepositViewModel, IEnumerable<AccountData>>(this, "account");
            MessagingCenter.Subscribe<MatchWithdrawDepositViewModel, IEnumerable<AccountData>>(this, "account", (sender, arg) =>{
                // An empty list flags the account as missing, hides the main tab's float button
                // and opens the SET_ACCOUNT popup. Any entry marks accounts as set.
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

            //短信提示
            MessagingCenter.Unsubscribe<UserService, string>(this, "send_withdraw");
            MessagingCenter.Subscribe<UserService, string>(this, "send_withdraw", (sender, arg) =>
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

            MessagingCenter.Unsubscribe<MatchWithdrawDepositViewModel, string>(this, "withdrawdesc");
            MessagingCenter.Subscribe<MatchWithdrawDepositViewModel, string>(this, "withdrawdesc", (sender, arg) =>
            {
                // Shows the description text loaded by WithdrawDescCommand in the constructor.
                lb_withdesc.Text = arg;               
            });
            // Exceptions from the tracking call are swallowed so they cannot stop the page from
            // appearing. The page-start call below is not wrapped.
            try
            {
                Dictionary<string, string> umengData = new Dictionary<string, string>();
                umengData.Add("page", "withdraw");
                DependencyService.Get<ICommonTools>().UmengTrack("pay", umengData);
            }
            catch (Exception)
            {

            }

            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Five subscriptions are removed here. "setresult" is not, so it stays active while
            // the page is hidden.
            MessagingCenter.Unsubscribe<UserService, string>(this, "send_withdraw");
            MessagingCenter.Unsubscribe<MatchWithdrawDepositViewModel, IEnumerable<AccountData>>(this, "account");
            MessagingCenter.Unsubscribe<MatchWithdrawDepositViewModel, string>(this, "refundno");
            MessagingCenter.Unsubscribe<MatchWithdrawDepositViewModel, string>(this, "checkbill");
            MessagingCenter.Unsubscribe<MatchWithdrawDepositViewModel, string>(this, "withdrawdesc");

            // Paired with the page-start call in OnAppearing and uses the same type name as the
            // page key.
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        /// <summary>
        /// 立即提交提现审请
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void WithdrawDeposit_Clicked(System.Object sender, System.EventArgs e)
        {
            //判断账户是否大于零
            var strTotalBalance = lbAccountAviliable.Text;
            // Takes the integer part before the first '.' of the available-balance text. For
            // example, "-3.50" gives -3, which is rejected.
            if (int.Parse(strTotalBalance.Substring(0, strTotalBalance.IndexOf('.'))) < 0)        
            {
                CrossToastPopUp.Current.ShowToastMessage("账户余额错误!", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }



            //账户金额合法性判断
            AccountData item = pickerAccount.SelectedItem as AccountData;
            // Nothing is submitted until an account is chosen in the picker.
            if (item == null)
            {
                CrossToastPopUp.Current.ShowToastMessage("请选择提现至", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
            else
            {
                // pay_type 3 or 6 needs at least 2. Every other type needs at least 100. Both the
                // stored amount and the current text are checked, so text of "50" is rejected even
                // when the field still holds 150.
                if (item.pay_type == 3 || item.pay_type == 6)
                {
                    if(this.amount<2)
                    {
                        CrossToastPopUp.Current.ShowToastMessage("请填写兑换小鱼干金额(大于2元)", Plugins.Toast.Abstractions.ToastLength.Short);
                        return;
                    }

                    if (Convert.ToDecimal(lbAmount.Text.Trim() == "" ? "0" : lbAmount.Text.Trim()) < 2)        
                    {
                        CrossToastPopUp.Current.ShowToastMessage("余额不足2元，不能兑换小鱼干！", Plugins.Toast.Abstractions.ToastLength.Short);
                        return;
                    }
                }
                else
                {
                    if (this.amount < 100)
                    {
                        CrossToastPopUp.Current.ShowToastMessage("请填写提现金额(大于100元)", Plugins.Toast.Abstractions.ToastLength.Short);
                        return;
                    }

                    if (Convert.ToDecimal(lbAmount.Text.Trim() == "" ? "0" : lbAmount.Text.Trim()) < 100)        //账户余额不足或无余额
                    {
                        CrossToastPopUp.Current.ShowToastMessage("提现金额不足100元，不能提现！", Plugins.Toast.Abstractions.ToastLength.Short);
                        return;
                    }
                }

            }
            // The code must be exactly four characters long. Its content is not checked here.
            account_id = item.acc_id;
            //判断是否填写验证码
            if (lbCode.Text != null && lbCode.Text.Length == 4)
            {
                _viewModel.code = lbCode.Text;
            }
            else
            {
                CrossToastPopUp.Current.ShowToastMessage("请填写验证码", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }
   

            //解析提现输入数据
            if (lbAccountAviliable.Text != null)
            {
                // The available balance and the amount are parsed again at submit time, so later
                // edits to the labels are picked up.
                amountAviliable = decimal.Parse(lbAccountAviliable.Text);
            }           
            this.amount = Convert.ToDecimal(lbAmount.Text.Trim());
            // Uses amountFee from the last fee calculation. For example, 150 - 0 gives 150.00.
            this.amountGet = Math.Round(this.amount - this.amountFee, 2);

            // CheckAmount only limits against the balance and a floor of 2. The minimum of 100 for
            // other pay types was enforced above.
            if (CheckAmount())
            {
                // Defaults to 5. The pay_type 3/6 branch below overrides it with 6.
                _viewModel.trade_type = 5;  //交易类型 0:代充 1:退款 2:充值 3:付款 4:收款 5:提现 6:平台转账
                // The original amount comes from lbBalance, a different label from the
                // lbAccountAviliable value used in the checks.
                _viewModel.amount_ori = Convert.ToDecimal(lbBalance.Text);
                _viewModel.amount = this.amount;
                _viewModel.amount_get = this.amountGet;
                _viewModel.charge_fee = 10;
                _viewModel.charge_fee_amount = this.amountFee;
                // pay_type 1 and pay_type 3/6 send no bank name. Every other type also sends
                // card_bankname.
                if (item.pay_type == 1)
                {
                    _viewModel.pay_type = "支付宝";
                    _viewModel.card_username = item.card_username;
                    _viewModel.card_no = item.card_no;
                    _viewModel.card_bankname = "";
                }else if (item.pay_type == 3|| item.pay_type == 6)
                {
                    _viewModel.trade_type = 6;  //交易类型 0:代充 1:退款 2:充值 3:付款 4:收款 5:提现 6:平台转账
                    _viewModel.pay_type = "小鱼干";
                    _viewModel.card_username = item.card_username;
                    _viewModel.card_no = item.card_no;
                    _viewModel.card_bankname = "";
                }
                else
                {
                    _viewModel.pay_type = "银行卡";
                    _viewModel.card_username = item.card_username;
                    _viewModel.card_no = item.card_no;
                    _viewModel.card_bankname = item.card_bankname;
                }
                // Nothing is sent until the user confirms. The prompt names the chosen pay_type
                // label.
                AlertPopPage page = new AlertPopPage("PublicMessageBox_OKCancel", "确认提现至 " + _viewModel.pay_type + "?");
                page.Result += (sender1, answer) =>
                {
                    if (answer)
                    {
                        // Runs only on a positive answer. Its result comes back through the
                        // "refundno" subscription.
                        _viewModel.WithdrawCommand.Execute(null);
                    }                
                };
                Navigation.PushPopupAsync(page);      
            }
            else
            {
                CrossToastPopUp.Current.ShowToastMessage(( "提现金额错误，请修改" ), Plugins.Toast.Abstractions.ToastLength.Short);
               
            }

        }

        /// <summary>
        /// Returns true only if the balance is above 0, amount is at least 2 and no more than the
        /// balance, the fee is not negative, and amountGet does not exceed the balance. For
        /// example, a balance of 120 with an amount of 150 returns false.
        /// </summary>
        public bool CheckAmount()
        {
            if (amountAviliable > 0 && amountAviliable >= amount
                && amountFee >= 0 && amountGet <= amountAviliable &&(amount >= 2))
            {
                return true;
            }
            else
            {
                return false;

            }
        }


      

        void imgbtnPicker_Clicked(System.Object sender, System.EventArgs e)
        {
            // Focusing the picker opens its selection list from the image button.
            pickerAccount.Focus();
        }

        void btn_GetCode_Clicked(System.Object sender, System.EventArgs e)
        {
            // The mobile number must be set before PayCodeCommand runs. The result is reported
            // through the "send_withdraw" message.
            _viewModel.mobile = this.mobile;
            _viewModel.PayCodeCommand.Execute(null);
            // Disabling the button at once blocks repeated code requests until the countdown ends.
            this.btn_GetCode.IsEnabled = false;
            // The countdown shows 60 down to 1, one step per WaitOneSecondAsync delay. The label is
            // updated on the main thread because the loop runs on a worker thread.
            Task.Run(async () =>
            {
                for (int i = 60; i >= 1; i--)
                {
                    int a = await WaitOneSecondAsync(i);
                    // A per-iteration copy of the number is captured for the main-thread callback.
                    int displayint = a;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (displayint >= 1)
                        {
                            btn_GetCode.Text = "剩余" + displayint.ToString() + "秒";
                        }
                        // On the last step, the "1 second" text is at once replaced by the
                        // original caption and the button is enabled again, about 60 seconds after
                        // the click.
                        if (displayint == 1)
                        {
                            this.btn_GetCode.IsEnabled = true;
                            btn_GetCode.Text = "获取验证码";
                        }
                    });
                }
            });
        }

        /// <summary>
        /// 刷新验证码显示
        /// </summary>
        /// <returns>The image async.</returns>
        public async Task<int> WaitOneSecondAsync(int i)
        {
            // Waits 400 + 600 = 1000 ms and returns i unchanged, so the loop shows the same number
            // it passed in.
            await Task.Delay(TimeSpan.FromMilliseconds((400 + 600)));
            return i;
        }


        /// <summary>
        /// 收益
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void income_Clicked(System.Object sender, System.EventArgs e)
        {
            // Asks for the pending bill again. The reply goes through the "checkbill" handler,
            // which may replace this page.
            _viewModel.CheckBillCommand.Execute(null);
        }

        /// <summary>
        /// Only warns while typing. The amount fields are computed on unfocus or by the all-amount
        /// button.
        /// </summary>
        void lbAmount_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {          
            //提现金额处理
            if (e.NewTextValue == "" || e.NewTextValue == null)
            {
                // The fee and received labels are cleared, but execution falls through, so empty
                // text also triggers the format toast below.
                lbAmountFee.Text = "";
                lbAmountGet.Text = "";
            }

            //输入格式处理
            if ((lbAmount.Text == null || lbAmount.Text.Trim() == "") || Helper.IsIntegerOrDecimal(lbAmount.Text.Trim())==false)
            {
                CrossToastPopUp.Current.ShowToastMessage( "您输入的提现金额错误", Plugins.Toast.Abstractions.ToastLength.Short  );
                return;
            }
            else 
            {
                // Parsed with en-US rules so that '.' is the decimal separator, after any "币"
                // suffix is removed from both texts. A lone "." counts as 0.
                var ci = new CultureInfo("en-US");
                var str1 = string.IsNullOrEmpty(lbAmount.Text.Trim()) || lbAmount.Text.Trim() == "." ? "0" : lbAmount.Text.Trim().Replace("币", "");
                var str2 = string.IsNullOrEmpty(lbBalance.Text.Trim()) || lbBalance.Text.Trim() == "." ? "0" : lbBalance.Text.Trim().Replace("币", "");
                // Compares against lbBalance, not lbAccountAviliable.
                if (Convert.ToDecimal(str1, ci) > Convert.ToDecimal(str2, ci))       //账户余额不足或无余额
                {
                    CrossToastPopUp.Current.ShowToastMessage("超出账户余额，不能提现！", Plugins.Toast.Abstractions.ToastLength.Short);
                }                
            }          
        }
        void btnAll_Clicked(System.Object sender, System.EventArgs e)
        {
            //全部提现
            if (Helper.IsFastClick())
            {
                // Rapid repeated taps are ignored.
                return;
            }
            if(lbAccountAviliable.Text==null || lbAccountAviliable.Text == "")
            {
                return;
            }

            var strTotalBalance = lbAccountAviliable.Text;
            // Uses the same integer-part test as the submit handler, so the balance text needs a
            // '.'.
            if (int.Parse(strTotalBalance.Substring(0, strTotalBalance.IndexOf('.'))) < 0)        //账户余额不足或无余额
            {
                CrossToastPopUp.Current.ShowToastMessage("账户余额错误!", Plugins.Toast.Abstractions.ToastLength.Short);
                return;
            }

            // Copies the whole available balance into the amount field and then fills in the fee
            // and the amount received.
            lbAmount.Text = lbAccountAviliable.Text;
            //解析提现输入数据
            amount = decimal.Parse(lbAmount.Text);
            int rakePercentage = 0;
            // With a 0 percent rate the fee is always 0. Any fee under 1 would also be cut to 0.
            // For example, 250.00 gives a fee of 0 and 250.00 received.
            amountFee = amount * rakePercentage / 100;
            amountFee = Math.Round(amountFee, 2);
            if (amountFee < 1)
            {
                amountFee = 0;
            }

            lbAmountFee.Text = amountFee.ToString();
            amountGet = amount - amountFee;
            amountGet = Math.Round(amountGet, 2);
            // amountGet is never allowed below 0.
            if (amountGet < 0)
            {
                amountGet = 0;
            }
            lbAmountGet.Text = amountGet.ToString();
        }

        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            
            // Set accounts open account management, a known empty list shows the set-account
            // popup, and otherwise AccountSelectPage is opened.
            if (isSetAcc == 1)
            {
                Navigation.PushAsync(new AccountManagementPage());
            } else if (IsAccountManagerYZ)
            {
                Navigation.PushPopupAsync(new AlertPopPage("SET_ACCOUNT", ""));

            }
            else
            {
                Navigation.PushAsync(new AccountSelectPage());
            }
        }


        void lbAmount_Unfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
            // Empty input clears all three amount labels and stops before any parsing.
            if (string.IsNullOrEmpty(lbAmount.Text))
            {
                CrossToastPopUp.Current.ShowToastMessage("请输入提现金额", Plugins.Toast.Abstractions.ToastLength.Short);
                lbAmount.Text = "";
                lbAmountGet.Text = "";
                lbAmountFee.Text = "";
                return;
            }

            AccountData item = pickerAccount.SelectedItem as AccountData;         
            if(item!=null)
            {
                // The amount is read with "." as the decimal separator. Text that cannot be read
                // is cleared with the same message as the format regex further down.
                decimal cc;
                if (!decimal.TryParse(lbAmount.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out cc))
                {
                    CrossToastPopUp.Current.ShowToastMessage("请输入整数或者两位小数", Plugins.Toast.Abstractions.ToastLength.Short);
                    lbAmount.Text = "";
                    return;
                }
                if (item.pay_type == 3 || item.pay_type == 6)
                {
                    // For pay_type 3/6, an amount below 2 or an available balance below 2 clears
                    // the input and the computed labels.
                    if (cc < 2)
                    {
                        lbAmount.Text = "";
                        lbAmountGet.Text = "";
                        lbAmountFee.Text = "";
                        CrossToastPopUp.Current.ShowToastMessage("请填写兑换小鱼干金额(大于2元)", Plugins.Toast.Abstractions.ToastLength.Short);
                        return;
                    }
                    if (Convert.ToDecimal(lbAccountAviliable.Text.Trim() == "" ? "0" : lbAccountAviliable.Text.Trim()) < 2)        
                    {
                        lbAmount.Text = "";
                        lbAmountGet.Text = "";
                        lbAmountFee.Text = "";
                        CrossToastPopUp.Current.ShowToastMessage("余额不足2元，不能兑换小鱼干！", Plugins.Toast.Abstractions.ToastLength.Short);
                        return;
                    }
                }
                else
                {
                    // Here an amount below 100 only warns and keeps the text, so the format check
                    // and fee calculation below still run.
                    if (cc < 100)
                    {
                        CrossToastPopUp.Current.ShowToastMessage("请填写提现金额(大于100元)", Plugins.Toast.Abstractions.ToastLength.Short);
                        return;
                    }
                    if (Convert.ToDecimal(lbAccountAviliable.Text.Trim() == "" ? "0" : lbAccountAviliable.Text.Trim()) < 100)        
                    {
                        lbAmount.Text = "";
                        lbAmountGet.Text = "";
                        lbAmountFee.Text = "";
                        CrossToastPopUp.Current.ShowToastMessage("提现金额不足100元，不能提现！", Plugins.Toast.Abstractions.ToastLength.Short);
                        return;
                    }

                }
            }else if(!string.IsNullOrEmpty(lbAmount.Text))
            {
                if (Convert.ToDecimal(lbAmount.Text) < 100)
                {
                    CrossToastPopUp.Current.ShowToastMessage("提现金额需大于等于100元", Plugins.Toast.Abstractions.ToastLength.Short);
                    lbAmount.Text = "";
                    lbAmountGet.Text = "";
                    lbAmountFee.Text = "";
                    return;
                }           
            }

            // Accepts a positive number with no leading zero and at most two decimal places. For
            // example, "150.5" passes, while "0.5" and "150.555" are cleared.
            if (string.IsNullOrEmpty(lbAmount.Text) || !System.Text.RegularExpressions.Regex.IsMatch(lbAmount.Text, @"^[1-9][0-9]*([.]{1}[0-9]{1,2})?$"))
            {
                CrossToastPopUp.Current.ShowToastMessage("请输入整数或者两位小数", Plugins.Toast.Abstractions.ToastLength.Short);
                lbAmount.Text = "";
                return;
            }

            // Both values are parsed with decimal.Parse and the current culture, after the format
            // check.
            amountAviliable = decimal.Parse(lbAccountAviliable.Text);
            amount = decimal.Parse(lbAmount.Text);

            // The fee is worked out the same way as in btnAll_Clicked: a 0 percent rate, and
            // anything under 1 becomes 0.
            int rakePercentage =0;

            amountFee = amount * rakePercentage / 100;

            amountFee = Math.Round(amountFee, 2);

            if (amountFee < 1)
            {
                amountFee = 0;
            }


            amountGet = amount - amountFee;
            amountGet = Math.Round(amountGet, 2);
            
            lbAmountFee.Text = amountFee.ToString();
            // A negative amountGet is stored as 0 before the label shows it.
            if (amountGet < 0)
            {
                amountGet = 0;
            }
            
            lbAmountGet.Text = amountGet.ToString();
        }


    }
}
