/*
 * Shows the progress of a withdrawal or refund order as submit, audit and done steps. Each time
 * the page appears it copies orderId into the view model, runs WithdrawCommand, and subscribes to
 * the "setstatus" message. The WithdrawData carried by that message fills in the fee, the titles,
 * the masked account and the visible steps.
 */
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WithdrawDepositSliderPage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and reused on every appearance, so orderId must be set
        /// on the page before it is shown.
        /// </summary>
        private WithdrawDepositSliderViewModel _viewModel;
        public string orderId;
        /// <summary>
        /// Holds -3 until a "setstatus" message replaces it with the order's status.
        /// </summary>
        public int status = -3;

        public WithdrawDepositSliderPage()
        {
            orderId = "";
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);

            BindingContext = _viewModel = new WithdrawDepositSliderViewModel();
        }


        public void TopBarBack(object sender,System.EventArgs e)
        {
            this.Navigation.PopAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The order id is read here rather than in the constructor, so a value assigned after
            // construction still reaches the view model.
            _viewModel.orderId = orderId;
            _viewModel.WithdrawCommand.Execute(null);

            // Unsubscribing first keeps a single handler when the page appears again, so the
            // labels are not filled twice per message.
            MessagingCenter.Unsubscribe<WithdrawDepositSliderPage, WithdrawData>(this, "setstatus");
            MessagingCenter.Subscribe<WithdrawDepositSliderPage, WithdrawData>(this, "setstatus", (sender, arg) =>
            {
                status = arg.status;
                // The fee is the requested amount minus the amount received, e.g. 100 - 98 gives
                // "2".
                lbFee.Text =( arg.amount - arg.amount_get).ToString();
                // Trade type 2 switches the texts to refund wording with an estimate seven days
                // after audit; any other type keeps withdrawal wording with a one-day estimate.
                if (arg.trade_type == 2)
                {
                    TopBarTitle.Text = "退款进度";
                    lbTitle.Text = "退款金额";
                    lbAccTitle.Text = "退款账户";
                    lbSubmitDone.Text = "已提交，将在七个工作日内审核完毕";
                    lbSubmitPlan.Text = "请耐心等待审核（周六日暂不处理）";
                    lbAuditDone.Text = "审核完毕，将在七个工作日内为您完成打款";
                    lbAuditPlan.Text = "预计"+ arg.audit_time_dt.AddDays(7).ToString("MM-dd HH:mm") + "之前到账，请耐心等待";
                }
                else
                {
                    TopBarTitle.Text = "提现进度";
                    lbAuditPlan.Text = "预计" + arg.audit_time_dt.AddDays(1).ToString("MM-dd HH:mm") + "之前到账，请耐心等待";
                }
                if (arg.pay_type == 2)
                {
                    lbCardName.Text = Helpers.Helper.StrReplaceByStar(arg.card_username,2, arg.card_username.Length, "*");
                    // Only the last four digits are shown, e.g. "6222001234" becomes "银行卡 (1234)".
                    lbCardNo.Text = "银行卡 ("+arg.card_no.Substring(arg.card_no.Length-4,4)+")";
                }
                else if (arg.pay_type == 1)
                {
                    if (Helpers.Helper.IsEmail(arg.card_no))
                    {
                        lbCardNo.Text = System.Text.RegularExpressions.Regex.Replace(arg.card_no, "\\w{3}(?=@\\w+?.com)", "***");
                    }
                    else
                    {
                        // Masks the middle five of eleven digits, e.g. "13812345678" becomes
                        // "138*****678".
                        lbCardNo.Text = System.Text.RegularExpressions.Regex.Replace(arg.card_no, @"(\d{3})\d{5}(\d{3})", "$1*****$2");
                    }
                    lbCardName.Text = Helpers.Helper.StrReplaceByStar(arg.card_username, 2, arg.card_username.Length, "*");
                }

                // Each status adds steps: -3 shows submit, 0 adds audit, 1 adds done with the
                // trade number. Any other value makes no step visible here.
                if (status == -3)
                {
                    abSubmit.IsVisible = true;

                    lbSubmitTime.Text = arg.create_time_dt.ToString();
                }
                if (status == 0)
                {
                    abSubmit.IsVisible = true;
                    abAudit.IsVisible = true;
                    lbSubmitTime.Text = arg.create_time_dt.ToString();
                    lbAuditTime.Text = arg.audit_time_dt.ToString();
                }

                if (status == 1)
                {
                    abSubmit.IsVisible = true;
                    abAudit.IsVisible = true;
                    abDone.IsVisible = true;
                    lbSubmitTime.Text = arg.create_time_dt.ToString("MM-dd HH:mm");
                    lbAuditTime.Text = arg.audit_time_dt.ToString("MM-dd HH:mm");
                    lbDoneTime.Text = arg.affirm_time_dt.ToString("MM-dd HH:mm");
                    lbDonePlan.Text = "打款完成，交易单号 "+arg.tradeno;
                }

            });
        }
    }
}
