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
    // J6, J9, J20, J23: another user's profile and following, ordering a companion's skill and paying
    // (balance, Alipay), the order center, editing one's own nickname and signature.
    public class OrderTests : IClassFixture<ServerFixture>
    {
        readonly ServerFixture fixture;

        public OrderTests(ServerFixture fixture) => this.fixture = fixture;

        [Fact]
        public void FollowsACompanionAndSeesItAfterReopeningTheProfile()
        {
            var (phone, me) = SignedInUser();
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
            var (phone, me) = SignedInUser();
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
            var (phone, me) = SignedInUser();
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
            var (phone, me) = SignedInUser();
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
            var (phone, me) = SignedInUser();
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
            var (phone, me) = SignedInUser();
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

        (Phone, User) SignedInUser() => SignedIn.NewUser(fixture);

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
