using System;
using System.Linq;
using System.Threading;
using Launcher;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using VoiceServer;
using Xunit;

namespace Voice.Tests
{
    // J24-J35: wallet and bills, top-up, withdraw, VIP, dress-up, naming rights.
    public class WalletTests : IClassFixture<ServerFixture>
    {
        readonly ServerFixture fixture;

        public WalletTests(ServerFixture fixture) => this.fixture = fixture;

        [Fact]
        public void TheWalletShowsTheBalanceAndTheBillsTheServerHolds()
        {
            var (phone, me) = SignedInOnMyTab();
            lock (fixture.Store.Gate)
            {
                fixture.Store.Balances[me.user_id] = 88.5m;
                fixture.Store.WalletBills.Add(new WalletBill { user_id = me.user_id, order_id = "B1", order_type = 1, amount = 100, create_time = DateTime.Now.AddHours(-1), bill_desc = "充值100", plus_minus = "+100" });
                fixture.Store.WalletBills.Add(new WalletBill { user_id = me.user_id, order_id = "B2", order_type = 2, amount = 11.5m, create_time = DateTime.Now, bill_desc = "送礼物", plus_minus = "-11.5" });
            }

            phone.Tap("我的钱包");
            Assert.Contains("88.5", WaitFor(phone, "page: MyWalletPage"));
            SignedIn.Pause();
            phone.Tap("账单");
            var bills = WaitFor(phone, "送礼物");
            Assert.Contains("充值100", bills);
        }

        [Fact]
        public void ATopUpEndsNotPaidAndLeavesTheBalance()
        {
            var (phone, me) = SignedInOnMyTab();
            lock (fixture.Store.Gate)
                fixture.Store.Balances[me.user_id] = 5;
            phone.Tap("我的钱包");
            WaitFor(phone, "page: MyWalletPage");
            SignedIn.Pause();
            phone.Tap("充值");
            WaitFor(phone, "page: TopUpPage");

            // The phone's page offers WeChat only (its Alipay row is hidden): the order is made
            // and the WeChat mini program that would pay it is launched; nothing pays it.
            phone.Tap("30.00");
            SignedIn.Pause();
            phone.Tap("支付");

            Charge order;
            lock (fixture.Store.Gate)
            {
                order = fixture.Store.Charges.Single(c => c.user_id == me.user_id);
                Assert.Equal(5, fixture.Store.Balances[me.user_id]);
            }
            Assert.Equal((30m, 2, false), (order.amount, order.credit_type, order.paid));
            Assert.Contains("wechat mini program pay?order_id=" + order.order_id, Voice.Droid.Services.DeviceLog.Calls);
            phone.Back();
            Assert.Contains("label: 5", WaitFor(phone, "page: MyWalletPage"));
        }

        [Fact]
        public void AWithdrawAfterTheIdCheckMakesAWithdrawBillShownInProgress()
        {
            var (phone, me) = WithIncomeOnTheWithdrawPage(300);

            UiThread.Run(() => OnTop().FindByName<Picker>("pickerAccount").SelectedIndex = 0);
            SignedIn.Pause();
            phone.Tap("全部提现");
            phone.Tap("获取验证码");
            phone.Type("lbCode", SignedIn.CodeSentTo(fixture, me.user_name));
            SignedIn.Pause();
            phone.Tap("立即提现");
            WaitFor(phone, "确认提现至 银行卡?");
            phone.Tap("确定");
            WaitFor(phone, "您的提现请求已经提交");

            Withdrawal bill;
            lock (fixture.Store.Gate)
            {
                bill = fixture.Store.Withdrawals.Single(w => w.user_id == me.user_id);
                Assert.Equal(0, fixture.Store.Incomes[me.user_id]);
            }
            Assert.Equal((300m, 9, "6222000011112222", 0), (bill.amount, bill.trade_type, bill.card_no, bill.status));

            // The wallet's 明细 lists it; its row opens the withdrawal's progress.
            phone.Tap("确定");
            WaitFor(phone, "page: MyWalletPage");
            SignedIn.Pause();
            phone.Tap("明细");
            WaitFor(phone, "page: EarningsPage");
            phone.Tap("提现明细");
            WaitFor(phone, bill.order_id);
            phone.Tap(bill.order_id);
            WaitFor(phone, "page: WithdrawDepositSliderPage");
            Assert.Equal(bill.order_id, UiThread.Run(() => ((WithdrawDepositSliderPage)OnTop()).orderId));
        }

        [Fact]
        public void AWithdrawAboveTheBalanceShowsTheAppsMessage()
        {
            var (phone, me) = WithIncomeOnTheWithdrawPage(150);

            UiThread.Run(() => OnTop().FindByName<Picker>("pickerAccount").SelectedIndex = 0);
            // The amount typed in, then the finger moves on (the entry loses focus).
            phone.Type("lbAmount", "200");
            UiThread.Run(() =>
            {
                var page = OnTop();
                var entry = (VisualElement)page.FindByName("lbAmount");
                page.GetType().GetMethod("lbAmount_Unfocused", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(page, new object[] { entry, new FocusEventArgs(entry, false) });
            });
            phone.Type("lbCode", "1234");
            SignedIn.Pause();
            phone.Tap("立即提现");

            Assert.Equal("toast message (Short): 提现金额错误，请修改", Plugin.Toast.CrossToastPopUp.Shown.Last());
            lock (fixture.Store.Gate)
                Assert.DoesNotContain(fixture.Store.Withdrawals, w => w.user_id == me.user_id);
        }

        [Fact]
        public void MyVipPageShowsTheUsersVipData()
        {
            var (phone, me) = SignedInOnMyTab();
            lock (fixture.Store.Gate)
                fixture.Store.Vips.Add(new Vip { user_id = me.user_id, vip_level = 2, cur_level = 2, cur_level_need = 500, next_level = 3, next_level_need = 1000, consume_total = 700 });

            phone.Tap("我的会员");
            var screen = WaitFor(phone, "VIP3");
            Assert.Contains("page: MyVipPage", screen);
            Assert.Contains("label: VIP2", screen);
            Assert.Contains(me.nick_name, screen);
        }

        // The server holds the user's income, checked ID and a bank card; the wallet's 提现 opens the withdraw page.
        (Phone, User) WithIncomeOnTheWithdrawPage(decimal income)
        {
            var (phone, me) = SignedInOnMyTab();
            lock (fixture.Store.Gate)
            {
                fixture.Store.Incomes[me.user_id] = income;
                fixture.Store.Identities.Add(new Identity { user_id = me.user_id, isbindcard = 1, identityname = "张三", identitycard = "110101199001011234", identycard_front = "", identycard_back = "" });
                fixture.Store.Accounts.Add(new PayAccount { acc_id = 100 + me.user_id, user_id = me.user_id, pay_type = 2, card_no = "6222000011112222", card_username = "张三", card_bankname = "工商银行", card_phone = me.user_name });
            }
            phone.Tap("我的钱包");
            WaitFor(phone, "button: 提现");
            SignedIn.Pause();
            phone.Tap("提现");
            WaitFor(phone, "page: MatchWithdrawDepositBattlePage");
            WaitFor(phone, "label: " + income);
            return (phone, me);
        }

        static Page OnTop() => ((NavigationPage)Application.Current.MainPage).CurrentPage;

        // A new user signed in through the app's pages, on the 我的 tab.
        (Phone, User) SignedInOnMyTab()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            phone.Tap("我的");
            SignedIn.Pause();
            return (phone, me);
        }

        static string WaitFor(Phone phone, string text) => SignedIn.WaitFor(phone, text);
    }
}
