using System;
using System.Linq;
using System.Threading;
using Launcher;
using VoiceServer;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Voice.Tests
{
    // A user's dynamics on the profile (comments, likes, gifts) and a companion's skill page;
    // the generic AlertPopPage's cancel path.
    public class DynamicsTests : IClassFixture<ServerFixture>
    {
        readonly ServerFixture fixture;

        public DynamicsTests(ServerFixture fixture) => this.fixture = fixture;

        [Fact]
        public void CommentsOnADynamicAndSeesTheCommentAfterReopening()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            var author = Author("阿星", "今天上分了");

            OpenDynamics(phone, me, author);
            TapLater(phone, "评论");
            WaitFor(phone, "page: FoundePopPage");
            phone.Type("lb_Idname", "写得真好");
            phone.Tap("发送");
            WaitFor(phone, "写得真好");
            phone.Back();
            TapLater(phone, "评论");

            Assert.Contains(me.nick_name, WaitFor(phone, "写得真好"));
            lock (fixture.Store.Gate)
            {
                Assert.Equal(me.user_id, fixture.Store.DynamicComments.Single(c => c.content == "写得真好").user_id);
                // The author's 互动消息.
                Assert.Contains(fixture.Store.Notices, n => n.msg_type == 2 && n.user_id == me.user_id && n.to_user_id == author.user_id && n.content.content.Contains("写得真好"));
            }
        }

        [Fact]
        public void ALikeAndAFollowOnTheVideoPageAreKeptAndASecondLikeTakesItBack()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            var author = Author("阿月", "新皮肤到了");

            OpenDynamics(phone, me, author);
            TapLater(phone, "新皮肤到了");
            WaitFor(phone, "page: FoundVideoPage");
            phone.Tap("点赞");
            Assert.Equal("toast message (Short): PRAISE SUCCESS", Toasts().Last());
            lock (fixture.Store.Gate)
                Assert.Contains(fixture.Store.DynamicPraises, p => p.user_id == me.user_id);
            TapLater(phone, "+关注");
            WaitFor(phone, "已关注");
            phone.Back();
            TapLater(phone, "新皮肤到了");
            WaitFor(phone, "page: FoundVideoPage");
            WaitFor(phone, "已关注");
            TapLater(phone, "点赞");

            Assert.Equal("toast message (Short): DELETE SUCCESS", Toasts().Last());
            lock (fixture.Store.Gate)
                Assert.DoesNotContain(fixture.Store.DynamicPraises, p => p.user_id == me.user_id);
        }

        [Fact]
        public void APhotoOfAPostOnTheProfileOpensThePhotoBrowser()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            var author = Author("阿云", "海边的照片");
            var photo = fixture.Url + "oss/sea.jpg";
            lock (fixture.Store.Gate)
                fixture.Store.Dynamics.Single(d => d.user_id == author.user_id).img_url = "[\"" + photo + "\"]";
            OpenDynamics(phone, me, author);
            TapLater(phone, photo);

            WaitFor(phone, "page: BrowsePhotosPage");
        }

        [Fact]
        public void RewardsADynamicWithAGiftFromTheBalance()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            var author = Author("阿花", "一起开黑");
            lock (fixture.Store.Gate)
                fixture.Store.Balances[me.user_id] = 100;

            OpenDynamics(phone, me, author);
            // 打赏 in the popup before a gift is picked sends nothing.
            TapLater(phone, "打赏");
            WaitFor(phone, "page: RewardPopPage");
            phone.Tap("打赏");
            phone.Back();
            WaitFor(phone, "page: AboutMePage");
            Reward(phone);
            Assert.Equal("toast message (Short): SENDGIFT_SUCCESS", Toasts().Last());
            lock (fixture.Store.Gate)
                Assert.Equal((90m, 10m), (fixture.Store.Balances[me.user_id], fixture.Store.Incomes[author.user_id]));

            // The gift shows in the post's 打赏 tab.
            phone.Back();
            TapLater(phone, "评论");
            WaitFor(phone, "page: FoundePopPage");
            phone.Tap("打赏");
            Assert.Contains(me.nick_name, WaitFor(phone, "打赏了一个礼物"));
        }

        [Fact]
        public void ARewardAboveTheBalanceShowsTheMessage()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            var author = Author("阿草", "求带");
            lock (fixture.Store.Gate)
                fixture.Store.Balances[me.user_id] = 5;

            OpenDynamics(phone, me, author);
            Reward(phone);

            Assert.Equal("toast message (Short): SENDGIFT_FAILED", Toasts().Last());
            lock (fixture.Store.Gate)
            {
                Assert.Equal(5, fixture.Store.Balances[me.user_id]);
                Assert.DoesNotContain(fixture.Store.DynamicGifts, g => g.user_id == me.user_id);
            }
        }

        [Fact]
        public void OpensACompanionsSkillPageAndOrdersFromIt()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            var god = Author("阿狐", "接单中");
            lock (fixture.Store.Gate)
            {
                if (!fixture.Store.Games.Any(g => g.hb_id == "1"))
                    fixture.Store.Games.Add(new Game { index = 1, hb_id = "1", hb_name = "王者荣耀", hb_unit = "局" });
                fixture.Store.Skills.Add(new Skill { user_id = god.user_id, hobby_id = 1, hobby_name = "王者荣耀", hobby_price = 12, hobby_unit = "局", hobby_img = fixture.Url + "skill.png", hobby_voice = fixture.Url + "skill.wav", hobby_voice_length = 6, isaudit = 1 });
            }

            OpenProfile(phone, me, god);
            phone.Tap("技能");
            TapLater(phone, fixture.Url + "skill.png");
            WaitFor(phone, "page: SkillsSpecificationsPage");
            var shown = WaitFor(phone, "我要下单");
            Assert.Contains("label: 王者荣耀", shown);
            Assert.Contains("label: 12", shown);
            // The skill's voice row: its length in seconds.
            Assert.Matches(@"label: 6\r?\n\s*label: """, shown);
            TapLater(phone, "我要下单");

            Assert.Contains("王者荣耀", WaitFor(phone, "page: ConfirmAnOrderPage"));
            lock (fixture.Store.Gate)
                Assert.Contains(fixture.Store.Visits, v => v.user_id == me.user_id && v.to_user_id == god.user_id);
        }

        // AlertPopPage, the app's generic popup, as the withdraw shows it before anything is sent:
        // 取消 closes it and nothing is withdrawn (its 确定 path runs in WalletTests).
        [Fact]
        public void CancellingTheWithdrawConfirmationWithdrawsNothing()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            lock (fixture.Store.Gate)
            {
                fixture.Store.Incomes[me.user_id] = 300;
                fixture.Store.Identities.Add(new Identity { user_id = me.user_id, isbindcard = 1, identityname = "张三", identitycard = "110101199001011234", identycard_front = "", identycard_back = "" });
                fixture.Store.Accounts.Add(new PayAccount { acc_id = 100 + me.user_id, user_id = me.user_id, pay_type = 2, card_no = "6222000011112222", card_username = "张三", card_bankname = "工商银行", card_phone = me.user_name });
            }
            phone.Tap("我的");
            TapLater(phone, "我的钱包");
            WaitFor(phone, "button: 提现");
            TapLater(phone, "提现");
            WaitFor(phone, "label: 300");
            WaitFor(phone, "工商银行（2222)");
            phone.Type("pickerAccount", "工商银行（2222)");
            SignedIn.Pause();
            phone.Tap("全部提现");
            phone.Tap("获取验证码");
            phone.Type("lbCode", SignedIn.CodeSentTo(fixture, me.user_name));
            SignedIn.Pause();
            phone.Tap("立即提现");
            WaitFor(phone, "确认提现至 银行卡?");
            TapLater(phone, "取消");

            Assert.Contains("page: MatchWithdrawDepositBattlePage", WaitFor(phone, "立即提现"));
            lock (fixture.Store.Gate)
            {
                Assert.DoesNotContain(fixture.Store.Withdrawals, w => w.user_id == me.user_id);
                Assert.Equal(300, fixture.Store.Incomes[me.user_id]);
            }
        }

        // --- helpers ---

        // A user with one dynamic, posted now.
        User Author(string name, string text)
        {
            lock (fixture.Store.Gate)
            {
                var user = new User { user_id = 60000 + fixture.Store.Users.Count + 1, user_name = "1370000" + fixture.Store.Users.Count.ToString("D4"), nick_name = name, avatar_url = fixture.Url + name + ".png", isgod = 1 };
                fixture.Store.Users.Add(user);
                fixture.Store.Dynamics.Add(new Dynamic { dynamic_id = 7000 + fixture.Store.Dynamics.Count + 1, user_id = user.user_id, dynamic_txt = text, create_time = DateTimeOffset.Now.ToUnixTimeSeconds() });
                if (!fixture.Store.Gifts.Any(g => g.product_id == 1))
                    fixture.Store.Gifts.Add(new Gift { product_id = 1, product_name = "玫瑰", product_type = 2, product_cost = 10, product_img = fixture.Url + "rose.png" });
                return user;
            }
        }

        // The author follows the user: the profile opens from the user's fans list.
        void OpenProfile(Phone phone, User me, User author)
        {
            lock (fixture.Store.Gate)
                fixture.Store.Follows.Add(new Follow { user_id = author.user_id, to_user_id = me.user_id, create_time = DateTime.Now });
            phone.Tap("我的");
            TapLater(phone, "粉丝");
            WaitFor(phone, author.avatar_url);
            TapLater(phone, author.avatar_url);
            WaitFor(phone, "page: AboutMePage");
            WaitFor(phone, author.nick_name);
        }

        void OpenDynamics(Phone phone, User me, User author)
        {
            string text;
            lock (fixture.Store.Gate)
                text = fixture.Store.Dynamics.Single(d => d.user_id == author.user_id).dynamic_txt;
            OpenProfile(phone, me, author);
            phone.Tap("动态");
            WaitFor(phone, text);
        }

        // 打赏 on the profile's post: the reward popup, its gift picked, sent.
        static void Reward(Phone phone)
        {
            TapLater(phone, "打赏");
            WaitFor(phone, "page: RewardPopPage");
            WaitFor(phone, "玫瑰");
            phone.Tap("玫瑰");
            phone.Tap("打赏");
        }

        static string[] Toasts() => Plugin.Toast.CrossToastPopUp.Shown.ToArray();

        // Taps as a user does, not within the 400 ms in which the app ignores a second tap.
        static void TapLater(Phone phone, string text)
        {
            Thread.Sleep(450);
            phone.Tap(text);
        }

        static string WaitFor(Phone phone, string text) => SignedIn.WaitFor(phone, text);
    }
}
