using System;
using System.Linq;
using System.Threading;
using Launcher;
using Voice.Models;
using VoiceServer;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Voice.Tests
{
    // Another user's profile and following, ordering a companion's skill and paying
    // (balance, Alipay), the order center, editing one's own nickname and signature, applying to
    // become a companion and editing one's own skill.
    public class OrderTests : IClassFixture<ServerFixture>
    {
        readonly ServerFixture fixture;

        public OrderTests(ServerFixture fixture) => this.fixture = fixture;

        [Fact]
        public void FollowsACompanionAndSeesItAfterReopeningTheProfile()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            var god = Companion("阿狸", 10);

            OpenProfile(phone, me, god);
            phone.Tap("+关注");
            WaitFor(phone, "已关注");
            phone.Back();
            phone.Back();
            OpenProfile(phone, me, god);

            Assert.Contains("已关注", WaitFor(phone, "已关注"));
            lock (fixture.Store.Gate)
            {
                Assert.Contains(fixture.Store.Follows, f => f.user_id == me.user_id && f.to_user_id == god.user_id);
                // The followed companion's 互动消息.
                Assert.Contains(fixture.Store.Notices, n => n.msg_type == 2 && n.user_id == me.user_id && n.to_user_id == god.user_id && n.content.content == "关注了你");
            }

            // A report of the companion (更多 → 举报): 提交 waits for a reason.
            phone.Tap("更多");
            phone.Tap("举报");
            WaitFor(phone, "page: ChatReportPage");
            phone.Tap("诈骗");
            phone.Type("editInfo", "要求私下转账");
            TapLater(phone, "提交");
            WaitFor(phone, "感谢您的举报");
            lock (fixture.Store.Gate)
                Assert.Contains(fixture.Store.Reports, r => r.user_id == me.user_id && r.report_user_id == god.user_id && r.reason_desc == "要求私下转账");
        }

        [Fact]
        public void OrdersASkillAndPaysWithTheBalance()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            var god = Companion("小鹿", 10);
            lock (fixture.Store.Gate)
                fixture.Store.Balances[me.user_id] = 100;

            OrderSkill(phone, me, god);
            phone.Tap("+");
            Assert.Contains("20", WaitFor(phone, "合计:"));
            SubmitToThePayPage(phone);
            phone.Tap("小鱼干支付");

            var shown = WaitFor(phone, "page: OrderCenterPage");
            Assert.Contains("待接单", WaitFor(phone, "待接单"));
            lock (fixture.Store.Gate)
            {
                Assert.Equal(80, fixture.Store.Balances[me.user_id]);
                var bill = fixture.Store.Bills.Single(b => b.user_id == me.user_id);
                Assert.Equal((god.user_id.ToString(), "2", 20m, 1), (bill.to_user_id, bill.product_count, bill.amount, bill.status));
                // The companion's 订单推送; the payer's 消费 line (账单).
                Assert.Contains(fixture.Store.Notices, n => n.msg_type == 3 && n.user_id == me.user_id && n.to_user_id == god.user_id);
                Assert.Equal((2, 20m, "-20"), fixture.Store.WalletBills.Where(b => b.user_id == me.user_id).Select(b => (b.order_type, b.amount, b.plus_minus)).Single());
            }
        }

        [Fact]
        public void OrderingWithTooLittleBalanceShowsTheMessage()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            var god = Companion("小熊", 10);
            lock (fixture.Store.Gate)
                fixture.Store.Balances[me.user_id] = 5;

            OrderSkill(phone, me, god);
            SubmitToThePayPage(phone);
            phone.Tap("小鱼干支付");

            WaitFor(phone, "page: TopUpPage");
            Assert.Contains("小鱼干不足，请先充值", string.Join("\n", Plugin.Toast.CrossToastPopUp.Shown));
            lock (fixture.Store.Gate)
            {
                Assert.Equal(5, fixture.Store.Balances[me.user_id]);
                Assert.DoesNotContain(fixture.Store.Bills, b => b.user_id == me.user_id);
            }
        }

        [Fact]
        public void AlipayLeavesTheOrderUnpaid()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            var god = Companion("小猫", 10);
            lock (fixture.Store.Gate)
                fixture.Store.Balances[me.user_id] = 100;

            OrderSkill(phone, me, god);
            SubmitToThePayPage(phone);
            phone.Tap("支付宝支付");
            Thread.Sleep(300);
            UiThread.WaitIdle(TimeSpan.FromSeconds(5));

            Assert.DoesNotContain("page: OrderCenterPage", phone.Show());
            lock (fixture.Store.Gate)
            {
                Assert.Equal(100, fixture.Store.Balances[me.user_id]);
                Assert.Equal(0, fixture.Store.Bills.Single(b => b.user_id == me.user_id).status);
            }
            phone.Back();
        }

        [Fact]
        public void EditsOwnNicknameAndSignature()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            phone.Tap("我的");
            TapLater(phone, me.nick_name);
            WaitFor(phone, "page: AboutMePage");
            phone.Tap("编辑资料");
            WaitFor(phone, "page: EditInfoPage");

            phone.Tap("昵称");
            WaitFor(phone, "page: EditNickNamePage");
            phone.Type("lb_NickName", "新昵称");
            TapLater(phone, "保存");
            WaitFor(phone, "page: EditInfoPage");
            phone.Tap("个性签名");
            WaitFor(phone, "page: EditSignaturePage");
            phone.Type("editInfo", "一起上分");
            TapLater(phone, "保存");
            WaitFor(phone, "page: EditInfoPage");
            // The birthday (年龄/星座) and a picture on the photo wall.
            phone.Tap("年龄/星座");
            WaitFor(phone, "page: EditInfoItemPage");
            phone.Type("dp", "1990-02-14");
            TapLater(phone, "保存");
            WaitFor(phone, "page: EditInfoPage");
            phone.Tap("照片墙：上传照片");
            WaitFor(phone, "相册");
            phone.Tap("相册");
            bool Uploaded() { lock (fixture.Store.Gate) return fixture.Store.Photos.Any(p => p.user_id == me.user_id); }
            for (int i = 0; i < 50 && !Uploaded(); i++)
                Thread.Sleep(100);
            Assert.True(Uploaded());
            phone.Back();
            Assert.Contains("一起上分", WaitFor(phone, "page: AboutMePage"));
            phone.Back();

            Assert.Contains("新昵称", WaitFor(phone, "tabs:"));
            lock (fixture.Store.Gate)
                Assert.Equal(("新昵称", "一起上分", new DateTime(1990, 2, 14)), (me.nick_name, me.autograph, DateTimeOffset.FromUnixTimeSeconds(me.birthdate).UtcDateTime));
        }

        [Fact]
        public void ANicknameAnotherUserHasIsRefused()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            Companion("重名", 10);
            phone.Tap("我的");
            TapLater(phone, me.nick_name);
            WaitFor(phone, "page: AboutMePage");
            phone.Tap("编辑资料");
            WaitFor(phone, "page: EditInfoPage");
            phone.Tap("昵称");
            WaitFor(phone, "page: EditNickNamePage");
            phone.Type("lb_NickName", "重名");
            TapLater(phone, "保存");

            Assert.Equal("toast message (Short): 昵称已存在， 请修改", Plugin.Toast.CrossToastPopUp.Shown.Last());
            Assert.Contains("page: EditNickNamePage", phone.Show());
        }

        [Fact]
        public void AppliesToBecomeACompanionThroughToTheAudit()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            Companion("带飞", 10);
            phone.Tap("我的");
            TapLater(phone, "申请大神");
            WaitFor(phone, "page: ApplyBigGodPage");
            phone.Tap("ICheckBox");
            phone.Tap("下一步");
            WaitFor(phone, "王者荣耀");
            phone.Tap("王者荣耀");

            // 1. the screenshot: the phone's gallery picture, uploaded to the cloud storage.
            WaitFor(phone, "page: BigGodScreenshotPage");
            phone.Tap("FileImg.png");
            WaitFor(phone, "dialog: 请选择 [相机] [相册]");
            phone.Tap("相册");
            WaitFor(phone, "SampleCropImage.jpg");
            Assert.Contains("toast message (Short): 上传图片成功", Plugin.Toast.CrossToastPopUp.Shown);
            SignedIn.Pause();
            phone.Tap("下一步");

            // 2. the voice: a first press asks for the microphone; then the user holds the button for five seconds.
            WaitFor(phone, "page: BigGodVoicePage");
            phone.Hold("btn_Record", 0);
            TapLater(phone, "重新录制");
            phone.Hold("btn_Record", 5.3);
            WaitFor(phone, "重新录制");
            // A tap on its length plays what the phone's recorder made.
            phone.Tap("5");
            Assert.Equal("play " + Xamarin.Forms.DependencyService.Get<IMediaPlayerService>().GetFileName(), Voice.Droid.Services.DeviceLog.Calls.Last(c => c.StartsWith("play")));
            TapLater(phone, "下一步");

            // 3. the introduction.
            WaitFor(phone, "page: BigGodDatumPage");
            phone.Type("editInfo", "国服打野带你上分");
            TapLater(phone, "提交");
            WaitFor(phone, "大神申请审核中...");
            TapLater(phone, "完成");
            WaitFor(phone, "page: ApplyPlanPage");
            TapLater(phone, "王者荣耀");
            Assert.Contains("审核中", WaitFor(phone, "page: ApplyResultsPage"));

            lock (fixture.Store.Gate)
            {
                var skill = fixture.Store.Skills.Single(s => s.user_id == me.user_id);
                Assert.Equal((1, 0, "国服打野带你上分", 5), (skill.hobby_id, skill.isaudit, skill.hobby_desc, skill.hobby_voice_length));
                // Uploaded under the address that found/getcdnsetting named (the app keeps the first it got).
                Assert.Matches(@"^http://127\.0\.0\.1:\d+/oss/\d{6}/\d+\.jpg$", skill.hobby_img);
                Assert.Matches(@"^http://127\.0\.0\.1:\d+/oss/\d{6}/\d+\.mp3$", skill.hobby_voice);
            }
        }

        [Fact]
        public void ASecondApplicationForTheSameGameOpensTheProgress()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            Companion("审核", 10);
            lock (fixture.Store.Gate)
                fixture.Store.Skills.Add(new Skill { user_id = me.user_id, hobby_id = 1, hobby_name = "王者荣耀", isaudit = 0 });
            phone.Tap("我的");
            TapLater(phone, "申请大神");
            WaitFor(phone, "page: ApplyBigGodPage");
            phone.Tap("ICheckBox");
            phone.Tap("下一步");
            WaitFor(phone, "王者荣耀");
            phone.Tap("王者荣耀");

            Assert.Contains("审核中", WaitFor(phone, "page: ApplyPlanPage"));
            Assert.Contains("toast message (Short): 您已经申请过当前技能", Plugin.Toast.CrossToastPopUp.Shown);
        }

        [Fact]
        public void EditsOwnSkillAndTheChangeIsStored()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            Companion("陪练", 10);
            lock (fixture.Store.Gate)
            {
                fixture.Store.Skills.Add(new Skill { user_id = me.user_id, hobby_id = 1, hobby_name = "王者荣耀", hobby_price = 8, hobby_unit = "局", hobby_desc = "新手", isaudit = 1, hobby_voice = fixture.Url + "skill.wav", hobby_voice_length = 6, hobby_img = "wz.png" });
                fixture.Store.Skills.Add(new Skill { user_id = me.user_id, hobby_id = 2, hobby_name = "和平精英", hobby_price = 12, hobby_unit = "局", hobby_desc = "吃鸡", isaudit = 1, hobby_voice = "", hobby_img = "hp.png" });
            }
            phone.Tap("我的");
            TapLater(phone, "我的技能");
            WaitFor(phone, "编辑技能资料");
            TapLater(phone, "编辑技能资料");
            WaitFor(phone, "page: EditSkillsPage");
            WaitFor(phone, "新手");
            // 接单状态 off: the skill takes no orders (the page toasts its one answer for a change the server took).
            phone.Tap("swIsavailable");
            for (int i = 0; i < 50 && !Plugin.Toast.CrossToastPopUp.Shown.Contains("toast message (Short): 设置开关打开"); i++)
                Thread.Sleep(100);
            Assert.Contains("toast message (Short): 设置开关打开", Plugin.Toast.CrossToastPopUp.Shown);
            lock (fixture.Store.Gate)
                Assert.Equal(0, fixture.Store.Skills.First(s => s.user_id == me.user_id).isavailable);
            phone.Type("lbDesc", "王者五十星");
            // The server does not answer (its state stays locked): after its 5 s the phone says the save failed, and stays.
            lock (fixture.Store.Gate)
                TapLater(phone, "保存");
            Assert.Equal("toast message (Short): 设置技能提交失败", Plugin.Toast.CrossToastPopUp.Shown.Last());
            WaitFor(phone, "page: EditSkillsPage");
            TapLater(phone, "保存");

            WaitFor(phone, "page: SkillsSpecificationsPage");
            Assert.Equal("toast message (Short): 设置技能成功", Plugin.Toast.CrossToastPopUp.Shown.Last());
            lock (fixture.Store.Gate)
            {
                var skill = fixture.Store.Skills.First(s => s.user_id == me.user_id);
                Assert.Equal(("王者五十星", 6), (skill.hobby_desc, skill.hobby_voice_length));
            }

            // Only the price of the skill with no voice: it is sent with no voice length (the skill page hands on the first skill's voice).
            TapLater(phone, "和平精英");
            TapLater(phone, "编辑技能资料");
            WaitFor(phone, "吃鸡");
            phone.Type("PricePicker", "15");
            TapLater(phone, "保存");
            WaitFor(phone, "page: SkillsSpecificationsPage");
            lock (fixture.Store.Gate)
                Assert.Equal((15, 0), fixture.Store.Skills.Where(s => s.user_id == me.user_id).Select(s => (s.hobby_price, s.hobby_voice_length)).Last());
        }

        [Fact]
        public void ChoosesTheSkillsServiceOptionsAndRecordsItsVoice()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            Companion("选项", 10);
            lock (fixture.Store.Gate)
            {
                fixture.Store.Skills.Add(new Skill { user_id = me.user_id, hobby_id = 1, hobby_name = "王者荣耀", hobby_price = 8, hobby_unit = "局", hobby_desc = "新手", isaudit = 1 });
                ServiceOptions();
            }
            phone.Tap("我的");
            TapLater(phone, "我的技能");
            WaitFor(phone, "编辑技能资料");
            TapLater(phone, "编辑技能资料");
            WaitFor(phone, "新手");
            TapLater(phone, "完善大神信息");
            WaitFor(phone, "星耀");
            phone.Tap("星耀");
            phone.Tap("打野");
            TapLater(phone, "保存");
            WaitFor(phone, "page: EditSkillsPage");
            Assert.Equal("toast message (Short): 设置成功", Plugin.Toast.CrossToastPopUp.Shown.Last());
            lock (fixture.Store.Gate)
                Assert.Equal(new[] { 12, 21 }, fixture.Store.SkillOptions.Where(o => o.user_id == me.user_id).Select(o => o.hobby_detail_id));
            // Opened again, the page shows the stored choice.
            TapLater(phone, "完善大神信息");
            WaitFor(phone, "星耀");
            Thread.Sleep(300);
            UiThread.WaitIdle(TimeSpan.FromSeconds(2));
            var chosen = UiThread.Run(() => ((Xamarin.Forms.StackLayout)Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.Last().FindByName("layoutHB")).Children
                .OfType<Plugin.InputKit.Shared.Controls.SelectionView>().SelectMany(v => v.SelectedItems.Cast<HobbyDetailDataItem>()).Select(i => i.hpd_value).ToList());
            Assert.Equal(new[] { "星耀", "打野" }, chosen);
            phone.Back();

            // The skill's voice: recorded anew (6 s), uploaded, stored with its length.
            TapLater(phone, "声音设置");
            WaitFor(phone, "page: EditSkillsVoicePage");
            TapLater(phone, "重新录制");
            WaitFor(phone, "按住说话5~15秒");
            phone.Hold("btn_Record", 6);
            TapLater(phone, "保存");
            WaitFor(phone, "page: EditSkillsPage");
            Assert.Equal("toast message (Short): 设置用户声音成功", Plugin.Toast.CrossToastPopUp.Shown.Last());
            lock (fixture.Store.Gate)
            {
                var skill = fixture.Store.Skills.Single(s => s.user_id == me.user_id);
                Assert.Equal(6, skill.hobby_voice_length);
                Assert.Matches(@"^http://127\.0\.0\.1:\d+/oss/.+\.mp3$", skill.hobby_voice);
            }
        }

        [Fact]
        public void NoOptionChosenOrATooShortVoiceIsNotSaved()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            Companion("选项", 10);
            lock (fixture.Store.Gate)
            {
                fixture.Store.Skills.Add(new Skill { user_id = me.user_id, hobby_id = 1, hobby_name = "王者荣耀", hobby_price = 8, hobby_unit = "局", isaudit = 1 });
                ServiceOptions();
            }
            phone.Tap("我的");
            TapLater(phone, "我的技能");
            WaitFor(phone, "编辑技能资料");
            TapLater(phone, "编辑技能资料");
            WaitFor(phone, "page: EditSkillsPage");
            TapLater(phone, "完善大神信息");
            WaitFor(phone, "王者");
            TapLater(phone, "保存");
            Assert.Equal("toast message (Short): 请您选择您感兴趣的", Plugin.Toast.CrossToastPopUp.Shown.Last());
            lock (fixture.Store.Gate)
                Assert.DoesNotContain(fixture.Store.SkillOptions, o => o.user_id == me.user_id);
            // An option of the second grid alone is a choice.
            phone.Tap("打野");
            TapLater(phone, "保存");
            WaitFor(phone, "page: EditSkillsPage");
            Assert.Equal("toast message (Short): 设置成功", Plugin.Toast.CrossToastPopUp.Shown.Last());
            lock (fixture.Store.Gate)
                Assert.Equal(new[] { 21 }, fixture.Store.SkillOptions.Where(o => o.user_id == me.user_id).Select(o => o.hobby_detail_id));

            TapLater(phone, "声音设置");
            TapLater(phone, "重新录制");
            WaitFor(phone, "按住说话5~15秒");
            phone.Hold("btn_Record", 2);
            TapLater(phone, "保存");

            Assert.Equal("toast message (Short): 上传语音太短，请上传超过5秒语音", Plugin.Toast.CrossToastPopUp.Shown.Last());
            lock (fixture.Store.Gate)
                Assert.Null(fixture.Store.Skills.Single(s => s.user_id == me.user_id).hobby_voice);
        }

        [Fact]
        public void AnUnpaidOrderOpensThePayPageFromTheOrderCenter()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            OnMyOrders(phone, me, Companion("待付", 10), 0, "PayNoPay");
            WaitFor(phone, "立即支付");
            TapLater(phone, "立即支付");
            WaitFor(phone, "page: PayPage");
        }

        [Fact]
        public void AFriendCutsAnOrderThroughTheBargainLinkAndGetsItsCoupon()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            var god = Companion("砍价", 20);
            OnMyOrders(phone, me, god, 1, "PayWaitConfirm");
            WaitFor(phone, "砍一砍");
            TapLater(phone, "砍一砍");
            WaitFor(phone, "page: BargainPage");
            // The bargain page (a web page) asks to share.
            UiThread.WaitIdle(TimeSpan.FromSeconds(5));
            UiThread.Run(() => (Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.Last().FindByName("hybridWebView") as Voice.Controls.HybridWebView).InvokeAction("share"));
            WaitFor(phone, "微信好友");
            // The share buttons ignore a tap within 1 s of the last.
            Thread.Sleep(1000);
            phone.Tap("微信好友");
            WaitFor(phone, "复制并打开微信");
            phone.Tap("复制并打开微信");
            var link = Xamarin.Essentials.Clipboard.GetTextAsync().Result;
            Assert.Contains("pai排", link);

            // A friend, signed in, starts the app with the link on the clipboard and cuts the order.
            Xamarin.Essentials.Clipboard.SetTextAsync("").Wait();
            var (_, friend) = SignedIn.NewUser(fixture);
            Xamarin.Essentials.Clipboard.SetTextAsync(link).Wait();
            phone = Phone.StartVoice();
            // The clipboard is read three seconds after the start.
            Thread.Sleep(3000);
            var popup = WaitFor(phone, "查看");
            phone.Tap("查看");
            WaitFor(phone, "page: BargainInfoPage");
            UiThread.WaitIdle(TimeSpan.FromSeconds(5));

            decimal money;
            lock (fixture.Store.Gate)
            {
                var cut = fixture.Store.Bargains.Single(b => b.user_id == me.user_id).Cuts.Single();
                money = cut.money;
                Assert.Equal((friend.user_id, true), (cut.user_id, cut.coupon_taken));
                Assert.Matches($@"\n  label: 你帮 {me.nick_name} 砍了 {cut.money:0.00}\r?\n", popup);
                Assert.Equal(cut.money, fixture.Store.Coupons.Single(c => c.user_id == friend.user_id).money);
            }

            // The friend's coupon, chosen on 确认订单 (the 请选择优惠券 row focuses its picker), comes off the total.
            phone.Back();
            OrderSkill(phone, friend, god);
            WaitFor(phone, "(砍价红包)");
            phone.Type("CouponPicker", "砍价红包");
            Assert.Matches($@"合计:\s+label: {20 - (int)money}\r?\n", WaitFor(phone, "合计:"));

            // Paid with the balance: the total less the coupon is charged, and the coupon is used up.
            lock (fixture.Store.Gate)
                fixture.Store.Balances[friend.user_id] = 100;
            SubmitToThePayPage(phone);
            phone.Tap("小鱼干支付");
            WaitFor(phone, "page: OrderCenterPage");
            lock (fixture.Store.Gate)
            {
                Assert.Equal((80 + money, 20 - money), (fixture.Store.Balances[friend.user_id], fixture.Store.Bills.Single(b => b.user_id == friend.user_id).amount_real));
                Assert.Equal(1, fixture.Store.Coupons.Single(c => c.user_id == friend.user_id).status);
            }
        }

        [Fact]
        public void TheCompanionAcceptsAndFinishesAnOrderAndTheBossCompletesIt()
        {
            var (_, god) = SignedIn.NewUser(fixture, "接单大神");
            Companion("陪玩", 10);
            lock (fixture.Store.Gate)
            {
                god.avatar_url = "接单大神.png";
                fixture.Store.Skills.Add(new Skill { user_id = god.user_id, hobby_id = 1, hobby_name = "王者荣耀", hobby_price = 10, hobby_unit = "局", isaudit = 1 });
            }
            var (phone, boss) = SignedIn.NewUser(fixture);
            lock (fixture.Store.Gate)
                fixture.Store.Balances[boss.user_id] = 100;
            OrderSkill(phone, boss, god);
            SubmitToThePayPage(phone);
            phone.Tap("小鱼干支付");
            WaitFor(phone, "page: OrderCenterPage");

            // The companion sees the order received, accepts it and finishes the service.
            phone = SignInAgain(god);
            phone.Tap("我的");
            TapLater(phone, "接单详情");
            WaitFor(phone, "page: ServiceOrdersReceivingPage");
            // When it was paid: a date, as the server sends it.
            Assert.Matches(@"待接单 \| \d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}", WaitFor(phone, "待接单"));
            TapLater(phone, "待接单");
            WaitFor(phone, "page: ServiceOrdersDetailsPage");
            phone.Back();
            phone.Back();
            TapLater(phone, "我的订单");
            WaitFor(phone, "page: OrderCenterPage");
            TapLater(phone, "我的接单");
            TapLater(phone, "立即接单");
            WaitFor(phone, "待服务");
            TapAndAnswer(phone, "服务完成", "确定");
            WaitFor(phone, "10 | 服务完成");

            // The boss sees the service done and completes the order: the companion is paid.
            phone = SignInAgain(boss);
            phone.Tap("我的");
            TapLater(phone, "我的订单");
            WaitFor(phone, "服务完成");
            TapAndAnswer(phone, "立即完成", "确定");
            WaitFor(phone, "已完成");
            lock (fixture.Store.Gate)
            {
                Assert.Equal(("PayComplete", 90m), (fixture.Store.Bills.Single(b => b.user_id == boss.user_id).status_name, fixture.Store.Balances[boss.user_id]));
                Assert.Equal(10, fixture.Store.Incomes[god.user_id]);
            }
        }

        [Fact]
        public void TheCompanionRefusesAnOrderAndCannotAcceptOneTheBossCancelled()
        {
            var (phone, god) = SignedIn.NewUser(fixture);
            lock (fixture.Store.Gate)
            {
                fixture.Store.Balances[1] = 0;
                foreach (var id in new[] { "R1", "R2" })
                    fixture.Store.Bills.Add(new Bill { record_id = fixture.Store.Bills.Count + 1, user_id = 1, order_id = id + god.user_id, credit_type = "1", product_name = id, amount = 30, amount_real = 30, nick_name = "老板R", to_user_id = god.user_id.ToString(), to_user_nick_name = god.nick_name, status = 1, status_name = "PayWaitConfirm" });
            }
            phone.Tap("我的");
            TapLater(phone, "我的订单");
            TapLater(phone, "我的接单");
            WaitFor(phone, "R1 |");

            // The newest order (R2, the first row; the companion's list names the boss) is refused: the boss's balance comes back.
            TapAndAnswer(phone, "拒绝接单", "确定");
            WaitFor(phone, "R2 | 老板R | 30 | 已取消");
            // The boss cancels R1 meanwhile: accepting it is refused, the app says its state changed.
            lock (fixture.Store.Gate)
            {
                var r1 = fixture.Store.Bills.Single(b => b.order_id == "R1" + god.user_id);
                (r1.status, r1.status_name) = (4, "PayCancle");
            }
            TapLater(phone, "立即接单");

            Assert.Contains("R1 | 老板R | 30 | 待接单", WaitFor(phone, "R1 |"));
            Assert.Equal("toast message (Short): 订单R1" + god.user_id + "状态已被变更", Plugin.Toast.CrossToastPopUp.Shown.Last());
            lock (fixture.Store.Gate)
                Assert.Equal(30, fixture.Store.Balances[1]);
        }

        [Fact]
        public void TheSkillsOrderCountCountsOnlyItsOrdersTheCompanionTook()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            lock (fixture.Store.Gate)
            {
                fixture.Store.Skills.Add(new Skill { user_id = me.user_id, hobby_id = 1, hobby_name = "王者荣耀", hobby_price = 10, hobby_unit = "局", isaudit = 1 });
                // Unpaid, refused, taken; and one taken for another game.
                foreach (var (game, state) in new[] { (1, "PayNoPay"), (1, "PayCancle"), (1, "PayConfirm"), (2, "PayConfirm") })
                    fixture.Store.Bills.Add(new Bill { record_id = fixture.Store.Bills.Count + 1, user_id = 1, order_id = "N" + fixture.Store.Bills.Count, product_id = game, to_user_id = me.user_id.ToString(), status_name = state });
            }
            phone.Tap("我的");
            TapLater(phone, "我的技能");

            Assert.Matches(@"接单量：\s+label: 1\r?\n", WaitFor(phone, "接单量："));
        }

        // --- helpers ---

        // A tap whose handler asks in an alert and waits for the answer: the alert waits for the user, so
        // the tap returns at once (not after the phone's 15 s patience).
        static void TapAndAnswer(Phone phone, string text, string answer)
        {
            Thread.Sleep(450);
            var watch = System.Diagnostics.Stopwatch.StartNew();
            phone.Tap(text);
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), $"the tap took {watch.Elapsed}");
            WaitFor(phone, "[" + answer + "]");
            phone.Tap(answer);
        }

        // Signs an existing user in again through the sign-in pages (the profile is complete: no InformationPage).
        Phone SignInAgain(User user)
        {
            new SqlDB().Logout();
            Voice.Helpers.Settings.AccessToken = "";
            var phone = Phone.StartVoice();
            phone.Tap("消息");
            WaitFor(phone, "page: LoginBPage");
            phone.Tap("ckOk");
            phone.Type("loginPhone2", user.user_name);
            phone.Tap("获取验证码");
            WaitFor(phone, "page: VerifyPagett");
            SignedIn.EnterCode(phone, SignedIn.CodeSentTo(fixture, user.user_name));
            SignedIn.Pause();
            phone.Tap("确定");
            WaitFor(phone, "tabs: [首页]");
            return phone;
        }

        // An order of 50 that the user placed with the companion, in that state: 我的 → 我的订单 lists it.
        void OnMyOrders(Phone phone, User me, User god, int status, string status_name)
        {
            lock (fixture.Store.Gate)
                fixture.Store.Bills.Add(new Bill { record_id = fixture.Store.Bills.Count + 1, user_id = me.user_id, order_id = "K" + me.user_id, product_name = "王者荣耀", amount = 50, to_user_id = god.user_id.ToString(), to_user_nick_name = god.nick_name, status = status, status_name = status_name });
            phone.Tap("我的");
            TapLater(phone, "我的订单");
        }

        // A companion with one approved skill (game 1) at the price, on the home tab's list.
        User Companion(string name, int price)
        {
            lock (fixture.Store.Gate)
            {
                if (!fixture.Store.Games.Any(g => g.hb_id == "1"))
                    fixture.Store.Games.Add(new Game { index = 1, hb_id = "1", hb_name = "王者荣耀", hb_unit = "局" });
                var god = new User { user_id = 50000 + fixture.Store.Users.Count + 1, user_name = "1360000" + fixture.Store.Users.Count.ToString("D4"), nick_name = name, avatar_url = name + ".png", isgod = 1, hobby_like = "1" };
                fixture.Store.Users.Add(god);
                fixture.Store.Skills.Add(new Skill { user_id = god.user_id, hobby_id = 1, hobby_name = "王者荣耀", hobby_price = price, hobby_unit = "局", isaudit = 1 });
                return god;
            }
        }

        // The operator's service options of game 1: two headings of two values each.
        void ServiceOptions()
        {
            if (!fixture.Store.ServiceOptions.Any())
                foreach (var (hp, name, id, value) in new[] { ("1", "段位", "11", "王者"), ("1", "段位", "12", "星耀"), ("2", "位置", "21", "打野"), ("2", "位置", "22", "中单") })
                    fixture.Store.ServiceOptions.Add(new ServiceOption { hb_id = 1, hp_id = hp, hp_name = name, hpd_id = id, hpd_value = value });
        }

        // The companion follows the user: its profile opens from the user's fans list.
        void OpenProfile(Phone phone, User me, User god)
        {
            lock (fixture.Store.Gate)
                if (!fixture.Store.Follows.Any(f => f.user_id == god.user_id && f.to_user_id == me.user_id))
                    fixture.Store.Follows.Add(new Follow { user_id = god.user_id, to_user_id = me.user_id, create_time = DateTime.Now });
            phone.Tap("我的");
            TapLater(phone, "粉丝");
            WaitFor(phone, god.avatar_url);
            TapLater(phone, god.avatar_url);
            WaitFor(phone, "page: AboutMePage");
            WaitFor(phone, god.nick_name);
        }

        // Taps as a user does, not within the 400 ms in which the app ignores a second tap.
        static void TapLater(Phone phone, string text)
        {
            Thread.Sleep(450);
            phone.Tap(text);
        }

        // Submits the order; the pay buttons then ignore a tap within 2 s of the last.
        static void SubmitToThePayPage(Phone phone)
        {
            phone.Tap("提交");
            WaitFor(phone, "page: PayPage");
            Thread.Sleep(2000);
        }

        void OrderSkill(Phone phone, User me, User god)
        {
            OpenProfile(phone, me, god);
            phone.Tap("技能");
            WaitFor(phone, "下单");
            TapLater(phone, "下单");
            WaitFor(phone, "page: ConfirmAnOrderPage");
        }

        static string WaitFor(Phone phone, string text)
        {
            var shown = "";
            for (int i = 0; i < 50; i++)
            {
                shown = phone.Show();
                if (shown.Contains(text))
                    return shown;
                Thread.Sleep(100);
                UiThread.WaitIdle(TimeSpan.FromMilliseconds(200));
            }
            throw new Xunit.Sdk.XunitException($"\"{text}\" never showed:\n{shown}");
        }
    }
}
