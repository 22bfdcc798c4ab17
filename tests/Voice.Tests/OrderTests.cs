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
    // J6, J9, J20-J23: another user's profile and following, ordering a companion's skill and paying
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
                Assert.Contains(fixture.Store.Follows, f => f.user_id == me.user_id && f.to_user_id == god.user_id);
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
            phone.Tap("提交");
            WaitFor(phone, "page: PayPage");
            // The pay buttons ignore a tap within 2 s of the last.
            Thread.Sleep(2000);
            phone.Tap("小鱼干支付");

            var shown = WaitFor(phone, "page: OrderCenterPage");
            Assert.Contains("待接单", WaitFor(phone, "待接单"));
            lock (fixture.Store.Gate)
            {
                Assert.Equal(80, fixture.Store.Balances[me.user_id]);
                var bill = fixture.Store.Bills.Single(b => b.user_id == me.user_id);
                Assert.Equal((god.user_id.ToString(), "2", 20m, 1), (bill.to_user_id, bill.product_count, bill.amount, bill.status));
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
            phone.Tap("提交");
            WaitFor(phone, "page: PayPage");
            // The pay buttons ignore a tap within 2 s of the last.
            Thread.Sleep(2000);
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
            phone.Tap("提交");
            WaitFor(phone, "page: PayPage");
            Thread.Sleep(2000);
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
            phone.Back();
            Assert.Contains("一起上分", WaitFor(phone, "page: AboutMePage"));
            phone.Back();

            Assert.Contains("新昵称", WaitFor(phone, "tabs:"));
            lock (fixture.Store.Gate)
                Assert.Equal(("新昵称", "一起上分"), (me.nick_name, me.autograph));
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
            Hold(phone, "btn_Record", 0);
            TapLater(phone, "重新录制");
            Hold(phone, "btn_Record", 5.3);
            WaitFor(phone, "重新录制");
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
                fixture.Store.Skills.Add(new Skill { user_id = me.user_id, hobby_id = 1, hobby_name = "王者荣耀", hobby_price = 8, hobby_unit = "局", hobby_desc = "新手", isaudit = 1 });
            phone.Tap("我的");
            TapLater(phone, "我的技能");
            WaitFor(phone, "编辑技能资料");
            TapLater(phone, "编辑技能资料");
            WaitFor(phone, "page: EditSkillsPage");
            WaitFor(phone, "新手");
            phone.Type("lbDesc", "王者五十星");
            TapLater(phone, "保存");

            WaitFor(phone, "page: SkillsSpecificationsPage");
            Assert.Equal("toast message (Short): 设置技能成功", Plugin.Toast.CrossToastPopUp.Shown.Last());
            lock (fixture.Store.Gate)
                Assert.Equal("王者五十星", fixture.Store.Skills.Single(s => s.user_id == me.user_id).hobby_desc);
        }

        [Fact]
        public void AFriendCutsAnOrderThroughTheBargainLinkAndGetsItsCoupon()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            var god = Companion("砍价", 10);
            lock (fixture.Store.Gate)
                fixture.Store.Bills.Add(new Bill { record_id = fixture.Store.Bills.Count + 1, user_id = me.user_id, order_id = "K" + me.user_id, product_name = "王者荣耀", amount = 50, to_user_id = god.user_id.ToString(), to_user_nick_name = god.nick_name, status = 1, status_name = "待接单" });
            phone.Tap("我的");
            TapLater(phone, "我的订单");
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

            lock (fixture.Store.Gate)
            {
                var cut = fixture.Store.Bargains.Single(b => b.user_id == me.user_id).Cuts.Single();
                Assert.Equal((friend.user_id, true), (cut.user_id, cut.coupon_taken));
                Assert.Contains(cut.money.ToString("0.00"), popup);
                Assert.Equal(cut.money, fixture.Store.Coupons.Single(c => c.user_id == friend.user_id).money);
            }
        }

        // --- helpers ---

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

        void OrderSkill(Phone phone, User me, User god)
        {
            OpenProfile(phone, me, god);
            phone.Tap("技能");
            WaitFor(phone, "下单");
            TapLater(phone, "下单");
            WaitFor(phone, "page: ConfirmAnOrderPage");
        }

        // The user keeps a finger on the button for the seconds, then lifts it.
        static void Hold(Phone phone, string name, double seconds)
        {
            var button = UiThread.Run(() => Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.Last().FindByName(name) as Xamarin.Forms.ImageButton);
            UiThread.Run(() => ((Xamarin.Forms.IButtonController)button).SendPressed());
            Thread.Sleep(TimeSpan.FromSeconds(seconds));
            UiThread.Run(() => ((Xamarin.Forms.IButtonController)button).SendReleased());
            UiThread.WaitIdle(TimeSpan.FromSeconds(5));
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
                UiThread.WaitIdle(TimeSpan.FromSeconds(2));
            }
            throw new Xunit.Sdk.XunitException($"\"{text}\" never showed:\n{shown}");
        }
    }
}
