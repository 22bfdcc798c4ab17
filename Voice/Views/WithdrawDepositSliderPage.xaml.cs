/*
 * Code-behind for a withdrawal or refund progress page. Each time the page appears, it passes its
 * order id to the view model and runs the withdraw command. It then handles "setstatus" messages
 * by filling the title, fee, masked account and timeline steps. Both back handlers clear the
 * withdraw-related pages from the navigation stack. Page start and end are reported to the
 * ICommonTools dependency service.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using NavigationPage = Xamarin.Forms.NavigationPage;
using Page = Xamarin.Forms.Page;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WithdrawDepositSliderPage : ContentPage
    {
        WithdrawDepositSliderViewModel _viewModel;
        /// <summary>
        /// Set by the caller before the page appears; OnAppearing copies it into the view model.
        /// </summary>
        public string orderId = "";
        /// <summary>
        /// Starts at -3, the first timeline state; each "setstatus" message overwrites it.
        /// </summary>
        public int status = -3;
        public WithdrawDepositSliderPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);

            BindingContext = _viewModel = new WithdrawDepositSliderViewModel();
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            // Matches are collected first and removed afterwards, so the navigation stack is not
            // changed while it is being enumerated. This page is removed too if its Title is one
            // of these.
            var pagelist = new List<Page>();
            foreach (Page page in Navigation.NavigationStack)
            {
                if (page != null)
                {
                    if (page.Title == "提现"
                        || page.Title == "提现进度"
                        || page.Title == "退款进度"
                        || page.Title == "绑定手机验证"
                       || page.Title == "退款申请")
                    {
                        pagelist.Add(page);
                    }
                }
            }

            foreach (Page page in pagelist)
            {
                Navigation.RemovePage(page);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The order id is assigned before the command runs so the command sees this page's
            // value.
            _viewModel.orderId = orderId;
            _viewModel.WithdrawCommand.Execute(null);

            // Unsubscribing first keeps a single handler when the page appears more than once.
            MessagingCenter.Unsubscribe<WithdrawDepositSliderPage, WithdrawData>(this, "setstatus");
            MessagingCenter.Subscribe<WithdrawDepositSliderPage, WithdrawData>(this, "setstatus", (sender, arg) => {
                status = arg.status;
                // Fee is the requested amount minus the amount received; for example, 100 and 98
                // show 2.
                lbFee.Text = (arg.amount - arg.amount_get).ToString();
                // Trade type 2 switches the labels to the refund wording and allows seven days
                // after audit. Other types keep the withdraw labels and allow one day.
                if (arg.trade_type == 2)
                {
                    TopBarTitle.Text= "退款进度";
                    Title = "退款进度";
                    lbTitle.Text = "退款金额";
                    lbAccTitle.Text = "退款账户";
                    lbSubmitDone.Text = "已提交，将在七个工作日内审核完毕";
                    lbSubmitPlan.Text = "请耐心等待审核（周六日暂不处理）";
                    lbAuditDone.Text = "审核完毕，将在七个工作日内为您完成打款";
                    lbAuditPlan.Text = "预计" + arg.audit_time_dt.AddDays(7).ToString("MM-dd HH:mm") +"之前到账，请耐心等待";

                } else
                {
                    TopBarTitle.Text = "提现进度";
                    lbAuditPlan.Text = "预计" + arg.audit_time_dt.AddDays(1).ToString("MM-dd HH:mm") + "之前到账，请耐心等待";
                }
                if (arg.pay_type == 2)
                {
                    lbCardName.Text = Helper.StrReplaceByStar(arg.card_username,2, arg.card_username.Length);
                    // Only the last four characters of the card number are shown.
                    lbCardNo.Text = "银行卡" + " (" + arg.card_no.Substring(arg.card_no.Length - 4, 4) + ")";
                }
                else if (arg.pay_type == 1)
                {
                    if (Helper.IsEmail(arg.card_no))
                    {
                        lbCardNo.Text = Regex.Replace(arg.card_no, @"\w{3}(?=@\w+?.com)", "***");
                    }
                    else
                    {
                       // Masks the middle five of eleven digits, for example "12345678901" becomes
                       // "123*****901". Numbers that don't match are left as they are.
                       lbCardNo.Text= Regex.Replace(arg.card_no, @"(\d{3})\d{5}(\d{3})", "$1*****$2");
                    }
                    lbCardName.Text = Helper.StrReplaceByStar(arg.card_username, 2, arg.card_username.Length);
                }
                else if (arg.pay_type == 3)
                {
                    lbCardName.Text = "小鲸歌";
                }
                // The checks are separate ifs on exact values: -3 shows the submit step, 0 adds
                // the audit step, and 1 adds the done step. Any other status shows none of the
                // steps.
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
                    // Only the completed state formats times as "MM-dd HH:mm"; the earlier states
                    // use the default DateTime text.
                    lbSubmitTime.Text = arg.create_time_dt.ToString("MM-dd HH:mm");
                    lbAuditTime.Text = arg.audit_time_dt.ToString("MM-dd HH:mm");
                    lbDoneTime.Text = arg.affirm_time_dt.ToString("MM-dd HH:mm");
                    lbDonePlan.Text = "打款完成，交易单号 "+ arg.tradeno;
                }
                
            });

            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }

        void btnBack_Clicked(object sender, EventArgs e)
        {
            // Same stack cleanup as TopBarBack, wired to the page's own back button.
            var pagelist = new List<Page>();
            foreach (Page page in Navigation.NavigationStack)
            {
                if (page != null)
                {
                    if (page.Title == "提现"
                        || page.Title == "提现进度"
                        || page.Title == "退款进度"
                        || page.Title == "绑定手机验证"
                       || page.Title == "退款申请")
                    {
                        pagelist.Add(page);
                    }
                }
            }

            foreach (Page page in pagelist)
            {
                Navigation.RemovePage(page);
            }
        }
    }
}
