using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Voice.ViewModels;
using Voice.Models;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextAccountPage : ContentPage
    {
        private TextAccountViewModel _viewModel;
        public int user_id;
        public int refundnum;
        public string payway = "";
        public decimal charge_fee_amount;

        public TextAccountPage()
        {
            InitializeComponent();
            // The XAML's SelectedIndex 0 is applied before the bank list is filled and is lost;
            // set again now, the first bank is chosen, so the bank route always has a bank name.
            pickerBankName.SelectedIndex = 0;
            BindingContext = _viewModel = new TextAccountViewModel();

            SqlDB sqldb = new SqlDB();
            UserInfoDB uinfo = sqldb.GetUserInfo();
            user_id = uinfo.user_id;
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel.UserDataCommand.Execute(null);
            // Unsubscribe first because OnAppearing runs each time the page returns to view;
            // without it the handlers would stack and one message would push several progress
            // pages.
            // The view model sends both replies as the phone's TextAccountPage (Views) and the
            // refund count as itself, so the page listens under those senders.
            MessagingCenter.Unsubscribe<Views.TextAccountPage, string>(this, "refundno");
            MessagingCenter.Subscribe<Views.TextAccountPage, string>(this, "refundno", (sender, arg) =>
            {
                // The view model sends "error" or "-101" when submission fails; any other value is
                // the order id for the progress page.
                if (arg != "error" && arg != "-101")
                {
                    WithdrawDepositSliderPage wp = new WithdrawDepositSliderPage();
                    wp.orderId = arg;
                    Navigation.PushAsync(wp);
                }

            });
            MessagingCenter.Unsubscribe<TextAccountViewModel, int>(this, "refundnum");
            MessagingCenter.Subscribe<TextAccountViewModel, int>(this, "refundnum", (sender, arg) =>
            {
                // This count drives GetPercent, so the fee shown before it arrives is the 1% rate
                // for a count of zero.
                refundnum = arg;
            });
        }

        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (((Picker)sender).SelectedIndex == 0)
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

        /// <summary>
        /// Withdraws the whole balance and recomputes the fee the same way as typing does.
        /// </summary>
        private void btnAll_Clicked(object sender, EventArgs e)
        {
            lbMoney.Text = lbBalance.Text;
            decimal sa = Convert.ToDecimal(lbMoney.Text);
            int percent = GetPercent(refundnum);
            lbPercent.Text = "(" + percent.ToString() + "%手续费)";
            // Receive = amount × (100 − percent) / 100, so 200 at 3% gives 194, and the fee set on
            // the next line is 6. Decimal keeps these exact.
            decimal ge = (sa * (100 - percent)) / 100;
            charge_fee_amount = sa * percent / 100;
            lbGet.Text = ge.ToString();
        }

        private void lbMoney_TextChanged(object sender, TextChangedEventArgs e)
        {
            decimal balance = Convert.ToDecimal(lbBalance.Text);
            if (lbMoney.Text != null && IsNumberic(lbMoney.Text))
            {
                decimal sa = Convert.ToDecimal(lbMoney.Text);
                // Entering more than the balance clears the field instead of clamping it.
                if (sa > balance)
                {
                    lbMoney.Text = "";
                    return;
                }
                int percent = GetPercent(refundnum);
                lbPercent.Text = "(" + percent.ToString() + "%手续费)";
                decimal ge = (sa * (100 - percent)) / 100;
                charge_fee_amount = sa * percent / 100;
                lbGet.Text = ge.ToString();
            }
            else
            {
                // Only an empty field resets the receive amount; other non-numeric text leaves the
                // last computed value shown.
                if (lbMoney.Text == "")
                {
                    lbGet.Text = "0";
                }
            }
        }

        /// <summary>
        /// Fee percent by the count of earlier withdrawals: 1% for none, 3% for one, 5% for two or
        /// more, including any negative count.
        /// </summary>
        public int GetPercent(int refundnum)
        {
            switch (refundnum)
            {
                case 0:
                    return 1;
                case 1:
                    return 3;
                default:
                    return 5;
            }
        }

        /// <summary>
        /// Whole and fractional numbers pass, so an entry like "150.5" gets both the fee update and
        /// the minimum check.
        /// </summary>
        public static bool IsNumberic(string strnum)
        {
            decimal number = 0;
            return decimal.TryParse(strnum, out number);
        }

        private void btnNext_Clicked(object sender, EventArgs e)
        {
            // An entry that is not a number or is under the 100 minimum keeps focus on the field.
            if (!IsNumberic(lbMoney.Text) || Convert.ToDecimal(lbMoney.Text) < 100)
            {
                lbMoney.Focus();
                return;
            }

            // The picker's first item is the online payment option and any other index shows the
            // bank fields, matching the two names CheckForm accepts; none chosen yet fails the check.
            payway = pickerPayWay.SelectedItem?.ToString();
            if (CheckForm(payway) == true)
            {
                // The fee amount and percent are taken from the last recalculation, so they match
                // the receive amount shown.
                _viewModel.trade_type = 2;
                _viewModel.amount_ori = Convert.ToDecimal(lbBalance.Text);
                _viewModel.amount = Convert.ToDecimal(lbMoney.Text);
                _viewModel.amount_get = Convert.ToDecimal(lbGet.Text);
                _viewModel.charge_fee_amount = charge_fee_amount;
                _viewModel.charge_fee = GetPercent(refundnum);
                _viewModel.pay_type = payway;
                // The payment-account route has no bank, so the bank name is sent empty.
                if (payway == "支付宝")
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
                
                _viewModel.WithdrawCommand.Execute(null);
            }
        }

        /// <summary>
        /// Both routes need a name and an account number, and the number must equal its
        /// confirmation; an unknown route fails.
        /// </summary>
        public bool CheckForm(string way)
        {
            if (way == "支付宝")
            {
                if (lbAccoutName.Text == null || lbAccoutName.Text == "")
                {
                    return false;
                }

                if (lbAccount.Text == null || lbAccount.Text == "")
                {
                    return false;
                }

                if (lbAccount.Text != lbConfirmAccount.Text)
                {
                    return false;
                }
                
                return true;
            }
            else if (way == "银联")
            {
                if (lbCardName.Text == null || lbCardName.Text == "")
                {
                    return false;
                }

                if (lbBankNum.Text == null || lbBankNum.Text == "")
                {
                    return false;
                }
                
                if (lbBankNum.Text != lbConfirmBankNum.Text)
                {
                    return false;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// This only toggles the button when focus leaves; CheckForm repeats the match check on
        /// submit.
        /// </summary>
        private void lbConfirmAccount_Unfocused(object sender, FocusEventArgs e)
        {
            if (lbAccount.Text != lbConfirmAccount.Text)
            {
                btnNext.IsEnabled = false;
            }
            else
            {
                btnNext.IsEnabled = true;
            }
        }

        private void lbConfirmBankNum_Unfocused(object sender, FocusEventArgs e)
        {
            if (lbBankNum.Text != lbConfirmBankNum.Text)
            {
                btnNext.IsEnabled = false;
            }
            else
            {
                btnNext.IsEnabled = true;
            }

        }

    }
}
