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
    // Wallet and bills, top-up, withdraw, VIP, dress-up, naming rights.
    public class WalletTests : IClassFixture<ServerFixture>
    {
        readonly ServerFixture fixture;

        public WalletTests(ServerFixture fixture) => this.fixture = fixture;

        [Fact]
        public void TheWalletShowsTheBalanceAndTheBillsTheServerHolds()
        {
            var (phone, me) = SignedIn.OnMyTab(fixture);
            lock (fixture.Store.Gate)
            {
                fixture.Store.Balances[me.user_id] = 88.5m;
                fixture.Store.WalletBills.Add(new WalletBill { user_id = me.user_id, order_id = "B1", order_type = 1, amount = 100, create_time = DateTime.Now.AddHours(-1), bill_desc = "充值100", plus_minus = "+100" });
                fixture.Store.WalletBills.Add(new WalletBill { user_id = me.user_id, order_id = "B2", order_type = 2, amount = 11.5m, create_time = DateTime.Now, bill_desc = "送礼物", plus_minus = "-11.5" });
                for (int i = 0; i < 100; i++)
                    fixture.Store.WalletBills.Add(new WalletBill { user_id = me.user_id, order_id = "E" + i, order_type = 2, amount = 1, create_time = DateTime.Now.AddDays(-1).AddMinutes(-i), bill_desc = "早前消费" + i, plus_minus = "-1" });
            }

            phone.Tap("我的钱包");
            Assert.Contains("88.5", WaitFor(phone, "page: MyWalletPage"));
            SignedIn.Pause();
            phone.Tap("账单");
            var bills = WaitFor(phone, "送礼物");
            Assert.Contains("充值100", bills);
            // Back from the 充值 tab, 全部 loads the next page of all bills (the two oldest), not of top-ups.
            phone.Tap("充值");
            WaitFor(phone, "row: 充值100");
            phone.Tap("全部");
            WaitFor(phone, "早前消费99");

            // The wallet's 退款 opens the refund page; after the phone check, the balance is refunded to the account typed.
            phone.Back();
            WaitFor(phone, "toolbar: 退款");
            SignedIn.Pause();
            phone.Tap("退款");
            WaitFor(phone, "page: RefundPage");
            phone.Tap("确定");
            WaitFor(phone, "page: PhoneVerifyPage");
            SignedIn.Pause();
            phone.Tap("获取验证码");
            SignedIn.WaitForToast("验证码已发送");
            phone.Type("lbCode", SignedIn.CodeSentTo(fixture, me.user_name));
            SignedIn.Pause();
            phone.Tap("下一步");
            WaitFor(phone, "page: TextAccountPage");
            phone.Type("lbMoney", "50\\n");
            phone.Type("lbAccoutName", "张三");
            phone.Type("lbAccount", "13800000000");
            phone.Type("lbConfirmAccount", "13800000000\\n");
            // An amount above the balance typed last, with no return key: 下一步 checks it as leaving the field does.
            phone.Type("lbMoney", "100");
            SignedIn.Pause();
            phone.Tap("下一步");
            Assert.Equal("toast message (Short): 退款金额不可大于账户余额", Plugin.Toast.CrossToastPopUp.Shown.Last());
            phone.Type("lbMoney", "50\\n");
            SignedIn.Pause();
            phone.Tap("下一步");
            WaitFor(phone, "page: WithdrawDepositSliderPage");
            Withdrawal refund;
            lock (fixture.Store.Gate)
            {
                refund = fixture.Store.Withdrawals.Single(w => w.user_id == me.user_id);
                Assert.Equal((50m, 2, "13800000000", 38.5m), (refund.amount, refund.trade_type, refund.card_no, fixture.Store.Balances[me.user_id]));
            }
            // Submitted: its progress shows the first step only; back in the wallet, it is the refund in progress.
            Assert.DoesNotContain("为您完成打款", WaitFor(phone, "已提交，将在七个工作日内审核完毕"));
            phone.Tap("确定");
            WaitFor(phone, "page: MyWalletPage");
            SignedIn.WaitUntil(() => UiThread.Run(() => ((MyWalletPage)OnTop()).refundId) == refund.order_id);
        }

        [Fact]
        public void ATopUpEndsNotPaidAndLeavesTheBalance()
        {
            var (phone, me) = SignedIn.OnMyTab(fixture);
            lock (fixture.Store.Gate)
                fixture.Store.Balances[me.user_id] = 5;
            phone.Tap("我的钱包");
            WaitFor(phone, "page: MyWalletPage");
            SignedIn.Pause();
            phone.Tap("充值");
            WaitFor(phone, "page: TopUpPage");

            // The phone's page offers WeChat only (its Alipay row is hidden): the order is made
            // and the WeChat mini program that would pay it is launched; nothing pays it, and the
            // page says so.
            phone.Tap("30.00");
            SignedIn.Pause();
            phone.Tap("支付");
            for (int i = 0; i < 50 && phone.Show().Contains("支付中"); i++)
                Thread.Sleep(100);
            Assert.DoesNotContain("支付中", phone.Show());
            Assert.Equal("toast error (Short): 支付失败，请重新尝试", Plugin.Toast.CrossToastPopUp.Shown.Last());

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

            // Again from a new top-up page: one answer shows one message, the first page no longer listens.
            SignedIn.Pause();
            phone.Tap("充值");
            WaitFor(phone, "page: TopUpPage");
            phone.Tap("30.00");
            SignedIn.Pause();
            lock (Plugin.Toast.CrossToastPopUp.Shown)
                Plugin.Toast.CrossToastPopUp.Shown.Clear();
            phone.Tap("支付");
            for (int i = 0; i < 50 && phone.Show().Contains("支付中"); i++)
                Thread.Sleep(100);
            UiThread.WaitIdle(TimeSpan.FromSeconds(5));
            lock (Plugin.Toast.CrossToastPopUp.Shown)
                Assert.Single(Plugin.Toast.CrossToastPopUp.Shown, t => t.Contains("支付失败"));
        }

        [Fact]
        public void AWithdrawAfterTheIdCheckMakesAWithdrawBillShownInProgress()
        {
            var (phone, me) = WithIncomeOnTheWithdrawPage(300);

            WaitFor(phone, "工商银行（2222)");
            phone.Type("pickerAccount", "工商银行（2222)");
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
            Assert.Equal((300m, 9, "6222000011112222", -3), (bill.amount, bill.trade_type, bill.card_no, bill.status));

            // The wallet's 明细 lists it; its row opens the withdrawal's progress.
            phone.Tap("确定");
            WaitFor(phone, "page: MyWalletPage");
            SignedIn.Pause();
            phone.Tap("明细");
            WaitFor(phone, "page: EarningsPage");
            // Beside it, a refund of the balance (the refund form's): each row shows the amount taken and what it was.
            lock (fixture.Store.Gate)
                fixture.Store.Withdrawals.Add(new Withdrawal { order_id = "R" + bill.order_id, user_id = me.user_id, create_time = bill.create_time - 60, amount = 50, trade_type = 2 });
            phone.Tap("提现明细");
            var rows = WaitFor(phone, bill.order_id);
            Assert.Contains("row: 提现 | -300 | 订单号: | " + bill.order_id, rows);
            Assert.Contains("row: 退款 | -50 | 订单号: | R" + bill.order_id, rows);
            phone.Tap(bill.order_id);
            WaitFor(phone, "page: WithdrawDepositSliderPage");
            Assert.Equal(bill.order_id, UiThread.Run(() => ((WithdrawDepositSliderPage)OnTop()).orderId));

            // Back on the bills, the page shows its 全部 list again, and that list alone.
            phone.Back();
            WaitFor(phone, "page: EarningsPage");
            SignedIn.WaitUntil(() => !phone.Show().Contains("row: 提现 | -300"));
        }

        [Fact]
        public void TheIdSentForTheCheckIsShownWhenTheWithdrawAccountIsSetUp()
        {
            var (phone, me) = SignedIn.OnMyTab(fixture);
            lock (fixture.Store.Gate)
                fixture.Store.Incomes[me.user_id] = 300;
            phone.Tap("我的钱包");
            WaitFor(phone, "button: 提现");
            SignedIn.Pause();
            phone.Tap("提现");
            WaitFor(phone, "page: IDAuthPage");
            phone.Type("lbIdName0", "张三");
            phone.Type("lbIdNo0", "110101199003077777");
            foreach (var photo in new[] { "IDFront1.png", "IDReverse1.png" })
            {
                phone.Tap(photo);
                WaitFor(phone, "dialog: 请选择 [相机] [相册]");
                phone.Tap("相册");
            }
            SignedIn.WaitUntil(() => phone.Show().Split("SampleCropImage").Length == 3);
            SignedIn.Pause();
            phone.Tap("下一步");
            WaitFor(phone, "page: AddBankCardPage");
            phone.Back();

            // The withdraw asks for an account: after the phone check, the ID page shows the ID waiting for its check.
            WaitFor(phone, "page: MyWalletPage");
            SignedIn.Pause();
            phone.Tap("提现");
            WaitFor(phone, "请先设置提现账号");
            SignedIn.Pause();
            phone.Tap("去设置");
            WaitFor(phone, "page: PhoneVerifyWithdrawPage");
            SignedIn.Pause();
            phone.Tap("获取验证码");
            SignedIn.WaitForToast("验证码已发送");
            phone.Type("lbCode", SignedIn.CodeSentTo(fixture, me.user_name));
            SignedIn.Pause();
            phone.Tap("下一步");
            WaitFor(phone, "page: AccountSelectPage");
            SignedIn.Pause();
            phone.Tap("下一步");
            var id = WaitFor(phone, "label: 张三");
            Assert.Contains("page: IDAuthPage", id);
            Assert.Contains("110101199003077777", id);
        }

        [Fact]
        public void AWithdrawAboveTheBalanceShowsTheAppsMessage()
        {
            var (phone, me) = WithIncomeOnTheWithdrawPage(150);

            WaitFor(phone, "工商银行（2222)");
            phone.Type("pickerAccount", "工商银行（2222)");
            // The amount typed in, then the return key (the entry loses focus).
            phone.Type("lbAmount", "200\\n");
            phone.Type("lbCode", "1234");
            SignedIn.Pause();
            phone.Tap("立即提现");

            Assert.Equal("toast message (Short): 提现金额错误，请修改", Plugin.Toast.CrossToastPopUp.Shown.Last());
            lock (fixture.Store.Gate)
                Assert.DoesNotContain(fixture.Store.Withdrawals, w => w.user_id == me.user_id);
        }

        [Fact]
        public void AWithdrawTakesTheAmountShownAndClearsTextThatIsNoNumber()
        {
            var (phone, me) = WithIncomeOnTheWithdrawPage(300);

            WaitFor(phone, "工商银行（2222)");
            phone.Type("pickerAccount", "工商银行（2222)");
            phone.Type("lbAmount", "1..2\\n");
            Assert.NotNull(SignedIn.WaitForToast("请输入整数"));
            Assert.Equal("", UiThread.Run(() => OnTop().FindByName<Entry>("lbAmount").Text));

            phone.Tap("获取验证码");
            phone.Type("lbCode", SignedIn.CodeSentTo(fixture, me.user_name));
            SignedIn.Pause();
            // 全部提现, then a smaller amount typed while the amount keeps the focus.
            phone.Tap("全部提现");
            phone.Type("lbAmount", "200");
            phone.Tap("立即提现");
            WaitFor(phone, "确认提现至 银行卡?");
            phone.Tap("确定");
            WaitFor(phone, "您的提现请求已经提交");
            lock (fixture.Store.Gate)
            {
                Assert.Equal(200m, fixture.Store.Withdrawals.Single(w => w.user_id == me.user_id).amount);
                Assert.Equal(100m, fixture.Store.Incomes[me.user_id]);
            }
        }

        [Fact]
        public void MyVipPageShowsTheUsersVipData()
        {
            var (phone, me) = SignedIn.OnMyTab(fixture);
            lock (fixture.Store.Gate)
                fixture.Store.Vips.Add(new Vip { user_id = me.user_id, vip_level = 2, cur_level = 2, cur_level_need = 500, next_level = 3, next_level_need = 1000, consume_total = 700 });

            phone.Tap("我的会员");
            var screen = WaitFor(phone, "VIP3");
            Assert.Contains("page: MyVipPage", screen);
            Assert.Contains("label: VIP2", screen);
            Assert.Contains(me.nick_name, screen);
        }

        [Fact]
        public void AHeadFrameChosenByAUserWithoutOneShowsOnMyPage()
        {
            var (phone, me) = SignedIn.OnMyTab(fixture);
            const string moon = "https://res.dressup.example/img/moon.png";
            lock (fixture.Store.Gate)
                fixture.Store.Frames.Add(new DressUpFrame { group = "headvip", product_id = 5, product_name = "月影", product_img = moon, product_desc = "VIP0可用", product_vip = 0 });

            phone.Tap("我的装扮");
            WaitFor(phone, "page: MyDressUpPage");
            phone.Tap("VIP");
            WaitFor(phone, "月影");
            phone.Tap("月影");
            SignedIn.Pause();
            phone.Tap("保存");
            Assert.Contains("image: " + moon, WaitFor(phone, "page: MyPage"));
        }

        [Fact]
        public void AChosenHeadFrameIsStoredAndShownInUseAfterReopening()
        {
            var (phone, me) = SignedIn.OnMyTab(fixture);
            const string star = "https://res.dressup.example/img/star.png";
            Prize headFragments, cardFragments;
            lock (fixture.Store.Gate)
            {
                fixture.Store.Frames.Add(new DressUpFrame { group = "headvip", product_id = 1, product_name = "星光", product_img = star, product_desc = "VIP0可用", product_vip = 0 });
                // Frames bought with fragments (product_desc: how many), and the fragments the user holds.
                fixture.Store.Frames.Add(new DressUpFrame { group = "headchip", product_id = 2, product_name = "蝶翼", product_img = "https://res.dressup.example/img/wing.png", product_desc = "3" });
                fixture.Store.Frames.Add(new DressUpFrame { group = "headchip", product_id = 3, product_name = "龙纹", product_img = "https://res.dressup.example/img/dragon.png", product_desc = "30" });
                fixture.Store.Frames.Add(new DressUpFrame { group = "cardchip", product_id = 4, product_name = "星河名片", product_img = "https://res.dressup.example/img/galaxy.png", product_desc = "2" });
                fixture.Store.Backpack.Add(headFragments = new Prize { user_id = me.user_id, reward_id = 51, reward_type = 1, product_usetype = 6, reward_num = 5, reward_name = "头像框碎片" });
                fixture.Store.Backpack.Add(cardFragments = new Prize { user_id = me.user_id, reward_id = 52, reward_type = 1, product_usetype = 7, reward_num = 2, reward_name = "名片框碎片" });
            }

            phone.Tap("我的装扮");
            WaitFor(phone, "page: MyDressUpPage");
            phone.Tap("VIP");
            WaitFor(phone, "星光");
            // 保存 with nothing chosen.
            phone.Tap("保存");
            Assert.Equal("toast message (Short): 您尚未选择头像框", Plugin.Toast.CrossToastPopUp.Shown.Last());
            phone.Tap("星光");
            SignedIn.Pause();
            phone.Tap("保存");
            WaitFor(phone, "page: MyPage");
            Assert.Equal("toast message (Short): 头像框设置成功", Plugin.Toast.CrossToastPopUp.Shown.Last());
            lock (fixture.Store.Gate)
                Assert.Equal(star, me.head_frame);

            // Opened again, the page shows the frame in use.
            SignedIn.Pause();
            phone.Tap("我的装扮");
            WaitFor(phone, "page: MyDressUpPage");
            Assert.Equal(star, UiThread.Run(() => ((UriImageSource)OnTop().FindByName<Image>("userBImg").Source).Uri.ToString()));

            // 碎片: a frame that costs more than the fragments held stays locked; one within them is
            // exchanged (兑换, then 确定), the fragments spent and the frame put in the backpack.
            phone.Tap("龙纹");
            WaitFor(phone, "button: 尚未解锁");
            // The fragments held come with the backpack; until it has arrived, a tile reads 尚未解锁.
            for (int i = 0; i < 20 && !phone.Show().Contains("button: 兑换"); i++, SignedIn.Pause())
                phone.Tap("蝶翼");
            phone.Tap("兑换");
            WaitFor(phone, "确定(消耗3碎片)");
            SignedIn.Pause();
            phone.Tap("确定(消耗3碎片)");
            WaitFor(phone, "button: 保存");
            Assert.Equal("toast message (Short): 兑换成功", Plugin.Toast.CrossToastPopUp.Shown.Last());
            phone.Tap("名片框");
            phone.Tap("星河名片");
            WaitFor(phone, "button: 兑换");
            // A look at a head frame in between leaves the card chosen: 兑换 still gets 星河名片.
            phone.Tap("头像框");
            phone.Tap("龙纹");
            WaitFor(phone, "button: 尚未解锁");
            phone.Tap("名片框");
            phone.Tap("兑换");
            WaitFor(phone, "确定(消耗2碎片)");
            SignedIn.Pause();
            phone.Tap("确定(消耗2碎片)");
            WaitFor(phone, "button: 保存");
            lock (fixture.Store.Gate)
            {
                Assert.Equal((2, 0), (headFragments.reward_num, cardFragments.reward_num));
                Assert.Contains(fixture.Store.Backpack, r => r.user_id == me.user_id && r.reward_type == 6 && r.reward_id == 2 && r.reward_num == 1);
                Assert.Contains(fixture.Store.Backpack, r => r.user_id == me.user_id && r.reward_type == 7 && r.reward_id == 4 && r.reward_num == 1);
            }
        }

        [Fact]
        public void ANamingBidIsRecordedAndListedInTheRecords()
        {
            var (phone, me, named) = OnTheNamingBidPage(500);
            // The 竞价加价 row's picker adds its markup to the tier's price.
            phone.Type("pickAdd", "加价10%");
            WaitFor(phone, "合计：110.00币");
            phone.Tap("支付");
            WaitFor(phone, "本次需扣除小鱼干");
            phone.Tap("确认支付");
            WaitFor(phone, "支付成功~");
            phone.Back();
            WaitFor(phone, "page: NamingRightPage");

            NamingBid bid;
            lock (fixture.Store.Gate)
            {
                bid = fixture.Store.NamingBids.Single(b => b.user_id == me.user_id);
                Assert.Equal(390, fixture.Store.Balances[me.user_id]);
                Assert.Equal((me.user_id, 110m), (fixture.Store.Namings.Single(n => n.naming_user_id == named.user_id).lead_user_id, bid.money));
            }
            Assert.True(bid.paid);
            Assert.Contains("支付成功", Plugin.Toast.CrossToastPopUp.Shown.Last());

            // 我竞价的冠名 lists it; its row opens the bid records.
            SignedIn.Pause();
            phone.Tap("日冠：" + me.nick_name);
            var records = WaitFor(phone, "page: NamingRecordPage");
            records = WaitFor(phone, "110.00币");
            Assert.Contains("label: " + me.nick_name, records);
        }

        [Fact]
        public void ANamingBidBelowTheLeadOrAboveTheBalanceIsNotTaken()
        {
            // Another bid takes the lead while the page is open: the server refuses, the app says so.
            var (phone, me, named) = OnTheNamingBidPage(500);
            lock (fixture.Store.Gate)
                fixture.Store.Namings.Add(new NamingState { naming_id = fixture.Store.Namings.Count + 1, naming_user_id = named.user_id, naming_type = 1, lead_user_id = named.user_id, lead_money = 120 });
            phone.Tap("支付");
            phone.Tap("确认支付");
            Assert.True(SpinWait.SpinUntil(() => Plugin.Toast.CrossToastPopUp.Shown.LastOrDefault() == "toast message (Short): 已有更高出价，请重新出价", 5000));
            phone.Back();

            // Short of coins: the app asks how to pay; Alipay answers not paid and nothing is taken.
            (phone, me, named) = OnTheNamingBidPage(50);
            phone.Tap("支付");
            phone.Tap("确认支付");
            WaitFor(phone, "选择支付方式");
            phone.Tap("支付宝支付");
            WaitFor(phone, "page: NamingBidPage");
            Assert.Contains("支付失败，请重新尝试", Plugin.Toast.CrossToastPopUp.Shown.Last());
            lock (fixture.Store.Gate)
            {
                Assert.Equal(50, fixture.Store.Balances[me.user_id]);
                Assert.False(fixture.Store.NamingBids.Single(b => b.user_id == me.user_id).paid);
                // An unpaid bid names no one.
                Assert.DoesNotContain(fixture.Store.Namings, n => n.naming_user_id == named.user_id);
            }
        }

        [Fact]
        public void ASecondAlipayAttemptForANamingBidIsAnsweredOnce()
        {
            var (phone, me, named) = OnTheNamingBidPage(50);
            for (int attempt = 0; attempt < 2; attempt++)
            {
                string mark;
                lock (Plugin.Toast.CrossToastPopUp.Shown)
                    mark = Plugin.Toast.CrossToastPopUp.Shown.LastOrDefault();
                SignedIn.Pause();
                phone.Tap("支付");
                phone.Tap("确认支付");
                WaitFor(phone, "选择支付方式");
                phone.Tap("支付宝支付");
                WaitFor(phone, "page: NamingBidPage");
                lock (Plugin.Toast.CrossToastPopUp.Shown)
                {
                    var shown = Plugin.Toast.CrossToastPopUp.Shown;
                    Assert.Equal(new[] { "toast error (Short): 支付失败，请重新尝试" }, shown.Skip(shown.FindIndex(t => ReferenceEquals(t, mark)) + 1));
                }
            }
        }

        // Another user, a fan of the signed-in user, opened from the fans list: 冠名 → 日冠 (100 coins) → 下一步.
        (Phone, User, User) OnTheNamingBidPage(decimal balance)
        {
            var (phone, me) = SignedIn.OnMyTab(fixture);
            User named;
            lock (fixture.Store.Gate)
            {
                named = new User { user_id = fixture.Store.Users.Max(u => u.user_id) + 1, user_name = "1370000" + fixture.Store.Users.Count.ToString("D4"), nick_name = "冠名" + fixture.Store.Users.Count, avatar_url = "named" + fixture.Store.Users.Count + ".png" };
                fixture.Store.Users.Add(named);
                fixture.Store.Follows.Add(new Follow { user_id = named.user_id, to_user_id = me.user_id, create_time = DateTime.Now });
                fixture.Store.Balances[me.user_id] = balance;
                if (!fixture.Store.NamingProducts.Any())
                {
                    fixture.Store.NamingProducts.Add(new NamingProduct { product_id = 1, product_type = 5, product_name = "日冠", product_owntype = 1, product_cost = 100 });
                    fixture.Store.NamingProducts.Add(new NamingProduct { product_id = 2, product_type = 6, product_name = "不加价", product_cost = 0 });
                    fixture.Store.NamingProducts.Add(new NamingProduct { product_id = 3, product_type = 6, product_name = "加价10%", product_cost = 0.1m });
                }
            }
            phone.Tap("粉丝");
            WaitFor(phone, named.avatar_url);
            SignedIn.Pause();
            phone.Tap(named.avatar_url);
            WaitFor(phone, "page: AboutMePage");
            phone.Tap("冠名");
            WaitFor(phone, "page: NamingSelectPage");
            WaitFor(phone, "日冠");
            phone.Tap("日冠");
            SignedIn.Pause();
            phone.Tap("下一步");
            WaitFor(phone, "page: NamingBidPage");
            WaitFor(phone, "合计：100.00币");
            return (phone, me, named);
        }

        // The server holds the user's income, checked ID and a bank card; the wallet's 提现 opens the withdraw page.
        (Phone, User) WithIncomeOnTheWithdrawPage(decimal income)
        {
            var (phone, me) = SignedIn.OnMyTab(fixture);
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

        static string WaitFor(Phone phone, string text) => SignedIn.WaitFor(phone, text);
    }
}
