using System;
using System.Linq;
using System.Reflection;
using Launcher;
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using static Voice.Tests.SignedIn;

namespace Voice.Tests
{
    // Sign-in part (sign in, first profile, home tab, search, leaderboards,
    // session upkeep): Voice started as Android starts it, against the server stand-in.
    public class SignInTests : IClassFixture<ServerFixture>
    {
        readonly ServerFixture fixture;

        public SignInTests(ServerFixture fixture) => this.fixture = fixture;

        static string LastToast() => Plugin.Toast.CrossToastPopUp.Shown.LastOrDefault();

        // Signed out, on the sign-in page with the number typed in.
        Phone OnTheSignInPage(string mobile)
        {
            var phone = SignedIn.SignedOut();
            phone.Tap("消息");
            WaitFor(phone, "page: LoginBPage");
            phone.Tap("ckOk");
            phone.Type("loginPhone2", mobile);
            return phone;
        }

        [Fact]
        public void ANewUserSignsInWithTheSmsCodeFillsTheProfileAndOpensTheTabs()
        {
            var (phone, me) = NewUser(fixture, "小明同学");

            // What the user entered reached the server; the app keeps the login in SQLite.
            Assert.Equal("小明同学", me.nick_name);
            Assert.Equal(new DateTimeOffset(2000, 5, 20, 0, 0, 0, TimeSpan.Zero).ToUnixTimeSeconds(), me.birthdate);
            Assert.Equal(me.user_id, new SqlDB().GetUserLogin().user_id);
            Assert.True(fixture.Store.Sessions.ContainsValue(me.user_id));

            phone.Tap("消息");
            Assert.Contains("tabs: 首页 [消息] 我的", phone.Show());
            phone.Tap("我的");
            WaitFor(phone, "小明同学");
        }

        [Fact]
        public void SkippingTheProfileSavesTheDefaultNicknameWithTheUsersOwnId()
        {
            var (phone, me) = NewUser(fixture, "已有昵称");
            // The profile page over a user who has a nickname, as NaviPage's button opens it (NaviPage is out of the build).
            UiThread.Run(() => Application.Current.MainPage.Navigation.PushAsync(new Voice.Views.InformationPage()));
            WaitFor(phone, "page: InformationPage");
            Pause();

            phone.Tap("跳过");

            WaitUntil(() => me.nick_name != "已有昵称");
            Assert.Equal("用户" + me.user_id, me.nick_name);
        }

        [Fact]
        public void AWrongCodeShowsTheAppsMessageAndSignsNobodyIn()
        {
            var phone = OnTheSignInPage("13711112222");
            phone.Tap("获取验证码");
            WaitFor(phone, "page: VerifyPagett");
            var code = CodeSentTo(fixture, "13711112222");

            EnterCode(phone, ((int.Parse(code) + 1) % 10000).ToString("D4"));
            Pause();
            phone.Tap("确定");

            Assert.Equal("toast message (Short): 验证码错误", LastToast());
            Assert.Contains("page: VerifyPagett", phone.Show());
            Assert.DoesNotContain(fixture.Store.Users, u => u.user_name == "13711112222");
        }

        [Fact]
        public void ACodeTypedBeforeTheNumberLeavesTheSignInGoingOn()
        {
            var phone = SignedIn.SignedOut();
            phone.Tap("消息");
            WaitFor(phone, "page: LoginBPage");
            phone.Tap("ckOk");
            // The code box first, the number still empty, then the number.
            phone.Type("lb_Code", "1234");
            phone.Type("loginPhone2", "13711113333");
            phone.Tap("获取验证码");
            WaitFor(phone, "page: VerifyPagett");
        }

        [Fact]
        public void AForgottenPasswordIsSetWithTheSmsCodeAndThenSignsIn()
        {
            var (_, me) = NewUser(fixture);
            var phone = OnTheSignInPage(me.user_name);
            phone.Tap("密码登录");
            Pause();
            phone.Tap("忘记密码");
            WaitFor(phone, "page: ForgetPasswordPage");
            phone.Type("lbPhone", me.user_name);
            Pause();
            phone.Tap("获取验证码");
            phone.Type("lbPassword", "newpass1");
            phone.Type("lbCode", CodeSentTo(fixture, me.user_name));
            phone.Tap("设置新密码");
            Assert.Equal("toast message (Short): 设置成功", LastToast());

            WaitFor(phone, "page: LoginBPage");
            phone.Type("Password", "newpass2");
            Pause();
            phone.Tap("登录");
            Assert.Equal("toast message (Short): 密码错误", LastToast());

            phone.Type("Password", "newpass1");
            Pause();
            phone.Tap("登录");
            WaitFor(phone, "tabs: [首页]");
            Assert.Equal(me.user_id, new SqlDB().GetUserLogin().user_id);
        }

        [Fact]
        public void TheHomeTabShowsTheServersHotRooms()
        {
            lock (fixture.Store.Gate)
                fixture.Store.Rooms.Add(new VoiceServer.Room { lobby_id = 501, lobby_name = "夜聊电台", category = "电台", is_hot = 1, hot = 99, state = "1" });

            var (phone, _) = NewUser(fixture);

            WaitFor(phone, "夜聊电台");
        }

        [Fact]
        public void SearchFindsAUserByPartOfTheNickname()
        {
            lock (fixture.Store.Gate)
                fixture.Store.Users.Add(new VoiceServer.User { user_id = 20501, user_name = "13500000501", nick_name = "王者小飞侠" });
            var (phone, _) = NewUser(fixture);

            phone.Tap("SearchIcocn3.png");
            WaitFor(phone, "page: SearchPage");
            phone.Type("lbSearchKeyWord", "小飞\\n");

            WaitFor(phone, "王者小飞侠");
        }

        [Fact]
        public void AGamesPageListsTheUsersWhoLikeThatGame()
        {
            lock (fixture.Store.Gate)
            {
                fixture.Store.Users.Add(new VoiceServer.User { user_id = 20701, nick_name = "峡谷陪玩", hobby_like = "77" });
                fixture.Store.Users.Add(new VoiceServer.User { user_id = 20702, nick_name = "别的陪玩", hobby_like = "78" });
            }
            var (phone, _) = NewUser(fixture);

            // Its entries (SearchPage's 相关搜索, SelectGamesPage from the home tab's 更多) are built hidden: open it as they do.
            UiThread.Run(() => Application.Current.MainPage.Navigation.PushAsync(new Voice.Views.GamesSortPage(new HobbyData { hb_id = "77", hb_name = "峡谷对决" })));

            var screen = WaitFor(phone, "峡谷陪玩");
            Assert.Contains("page: GamesSortPage", screen);
            Assert.DoesNotContain("别的陪玩", screen);
        }

        [Fact]
        public void TheLeaderboardRanksTheCompanionsByTheirPaidOrdersThisWeekAndLastWeek()
        {
            var (phone, me) = NewUser(fixture);
            // The server's pay_time: Beijing time, as text.
            var now = TimeZoneInfo.ConvertTime(DateTime.UtcNow, TimeZoneInfo.FindSystemTimeZoneById("Asia/Shanghai"));
            lock (fixture.Store.Gate)
            {
                fixture.Store.Users.Add(new VoiceServer.User { user_id = 20601, nick_name = "本周榜首" });
                fixture.Store.Users.Add(new VoiceServer.User { user_id = 20602, nick_name = "上周榜首" });
                foreach (var (to, amount, paid) in new[] { (20601, 50m, now), (20602, 30m, now), (20602, 40m, now.AddDays(-7)) })
                    fixture.Store.Bills.Add(new VoiceServer.Bill { user_id = me.user_id, to_user_id = to.ToString(), amount = amount, pay_time = paid.ToString("yyyy-MM-dd HH:mm:ss") });
                fixture.Store.Bills.Add(new VoiceServer.Bill { user_id = me.user_id, to_user_id = "20602", amount = 100, pay_time = "" });
            }

            // Its only entry, Toplist.png, is built hidden in HomePage's search bar: open it as its handler does.
            UiThread.Run(() =>
            {
                var home = ((TabbedPage)((NavigationPage)Application.Current.MainPage).CurrentPage).Children.OfType<Voice.Views.HomePage>().Single();
                typeof(Voice.Views.HomePage).GetMethod("TopN_Clicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(home, new object[] { null, EventArgs.Empty });
            });

            WaitFor(phone, "40.00");
            var screen = WaitFor(phone, "label: 30");
            // Last week's board, then this week's, best first; the unpaid order counts for nobody.
            var at = 0;
            foreach (var text in new[] { "上周榜单", "上周榜首", "40.00", "本周榜单", "本周榜首", "label: 50", "上周榜首", "label: 30" })
                Assert.True((at = screen.IndexOf(text, at)) >= 0, $"\"{text}\" is not in its place:\n{screen}");
            Assert.DoesNotContain("label: 130", screen);
        }

        [Fact]
        public void TheLoginIsRestoredFromSqliteOnTheNextStart()
        {
            var (phone, me) = NewUser(fixture, "回来了");
            phone.Tap("我的");
            WaitFor(phone, "回来了");

            phone = Phone.StartVoice();

            phone.Tap("我的");
            WaitFor(phone, "回来了");
        }

        [Fact]
        public void ALoginOlderThan30DaysIsDroppedAtStart()
        {
            var (_, me) = NewUser(fixture);
            var db = new SqlDB();
            var state = db.GetUserLoginStateRecordeTable(c => c.ID == me.user_id);
            state.LoginTime = DateTime.Now.AddDays(-31).ToString();
            db.SetUserLoginStateRecordeTable(state, c => c.ID == me.user_id, true, false);

            var phone = Phone.StartVoice();

            Assert.Null(new SqlDB().GetUserLogin());
            phone.Tap("消息");
            WaitFor(phone, "page: LoginBPage");
        }

        [Fact]
        public void AReplyWithCodeMinusOneSignsOut()
        {
            var (phone, me) = NewUser(fixture);
            // The server no longer knows the session (signed in elsewhere).
            lock (fixture.Store.Gate)
                foreach (var token in fixture.Store.Sessions.Where(s => s.Value == me.user_id).Select(s => s.Key).ToList())
                    fixture.Store.Sessions.Remove(token);

            phone.Tap("我的");

            WaitFor(phone, "您已经在其他客户端登录，请重新登录");
            phone.Tap("确定");
            WaitFor(phone, "page: LoginBPage");
            Assert.Null(new SqlDB().GetUserLogin());
        }
    }
}
