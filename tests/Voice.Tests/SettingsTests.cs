using System;
using System.Linq;
using System.Threading;
using Launcher;
using Voice.Helpers;
using Voice.Models;
using VoiceServer;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Voice.Tests
{
    // The share command, help, account security (password, phone number, cancelling), settings
    // (blacklist, message alerts, logout), the real-name ID, adolescent mode.
    public class SettingsTests : IClassFixture<ServerFixture>
    {
        readonly ServerFixture fixture;

        public SettingsTests(ServerFixture fixture) => this.fixture = fixture;

        [Fact]
        public void LogoutReturnsToTheSignInPageAndClearsTheSavedLogin()
        {
            var (phone, _) = SignedIn.OnMyTab(fixture);
            TapLater(phone, "设置");
            WaitFor(phone, "page: SettingPage");

            TapLater(phone, "退出账号");

            WaitFor(phone, "page: LoginBPage");
            Assert.Equal("", Settings.AccessToken);
            Assert.True(UiThread.Run(() => (new SqlDB().GetUserLogin()?.user_id ?? 0) == 0));
        }

        [Fact]
        public void ABlockedUserShowsInTheBlacklistUntilUnblocked()
        {
            User other;
            lock (fixture.Store.Gate)
            {
                other = new User { user_id = 70000 + fixture.Store.Users.Count + 1, user_name = "1350000" + fixture.Store.Users.Count.ToString("D4"), nick_name = "黑" + fixture.Store.Users.Count, avatar_url = "black" + fixture.Store.Users.Count + ".png" };
                fixture.Store.Users.Add(other);
            }
            var (phone, me) = SignedIn.OnMyTab(fixture);
            lock (fixture.Store.Gate)
                fixture.Store.Follows.Add(new Follow { user_id = other.user_id, to_user_id = me.user_id, create_time = DateTime.Now });
            TapLater(phone, "粉丝");
            WaitFor(phone, other.avatar_url);
            TapLater(phone, other.avatar_url);
            WaitFor(phone, "page: AboutMePage");
            TapLater(phone, "更多");
            TapLater(phone, "拉黑");
            WaitFor(phone, "page: ChatSettingsPage");
            TapLater(phone, "SwIson");
            Assert.Contains("switch [on]: SwIson", WaitFor(phone, "switch [on]: SwIson"));

            lock (fixture.Store.Gate)
                Assert.Contains(fixture.Store.Blocks, b => b.user_id == me.user_id && b.to_user_id == other.user_id);

            phone.Back();
            phone.Back();
            phone.Back();
            WaitFor(phone, "page: MyPage");
            TapLater(phone, "设置");
            WaitFor(phone, "page: SettingPage");
            TapLater(phone, "黑名单");
            WaitFor(phone, other.nick_name);
            TapLater(phone, "删除");

            Assert.Equal("toast message (Short): 删除黑名单成功", WaitForToast("删除黑名单成功"));
            lock (fixture.Store.Gate)
                Assert.DoesNotContain(fixture.Store.Blocks, b => b.user_id == me.user_id);
        }

        [Fact]
        public void AdolescentModeTurnsOnWithAPasswordAndOffOnlyWithTheSameOne()
        {
            var (phone, me) = SignedIn.OnMyTab(fixture);
            TapLater(phone, "青少年模式");
            WaitFor(phone, "青少年模式未开启");
            TapLater(phone, "开启青少年模式");
            TypeDigits(phone, "2580");
            WaitFor(phone, "page: AdolescentSetPasswordTwoPage");
            TypeDigits(phone, "2580");
            Assert.Equal("toast message (Short): 青少年密码设置成功！", WaitForToast("青少年密码设置成功！"));

            Assert.Contains("青少年模式已开启", WaitFor(phone, "关闭青少年模式"));
            TapLater(phone, "关闭青少年模式");
            WaitFor(phone, "page: AdolescentVerifyPasswordPage");
            TypeDigits(phone, "1111");
            Assert.Contains(Acr.UserDialogs.UserDialogs.Shown.ToList(), d => d.Contains("青少年密码输入不正确，请重新输入！"));
            Assert.Contains("page: AdolescentVerifyPasswordPage", phone.Show());

            TypeDigits(phone, "2580");
            Assert.Contains("青少年模式未开启", WaitFor(phone, "开启青少年模式"));
            lock (fixture.Store.Gate)
                Assert.False(fixture.Store.AdolescentPasswords.ContainsKey(me.user_id));
        }

        [Fact]
        public void ThePasswordChangesWithTheSmsCodeOnly()
        {
            var (phone, me) = SignedIn.OnMyTab(fixture);
            TapLater(phone, "修改密码");
            WaitFor(phone, "page: PasswordChangePage");
            phone.Type("entry_pwd", "new&pass+1");
            phone.Type("entry_pwd2", "new&pass+1");
            TapLater(phone, "获取验证码");
            string code;
            lock (fixture.Store.Gate)
                code = fixture.Store.SmsCodes[me.user_name];
            phone.Type("entry_code", code == "0000" ? "1111" : "0000");
            TapLater(phone, "确定");
            lock (fixture.Store.Gate)
                Assert.Null(me.password);

            phone.Type("entry_code", code);
            TapLater(phone, "确定");

            WaitFor(phone, "page: SettingPage");
            lock (fixture.Store.Gate)
                Assert.Equal("new&pass+1", me.password);
        }

        [Fact]
        public void AShareCommandOnTheClipboardAtStartOpensThePageItNames()
        {
            User shared;
            ShareCommand share;
            lock (fixture.Store.Gate)
            {
                shared = new User { user_id = 90000 + fixture.Store.Users.Count + 1, user_name = "1330000" + fixture.Store.Users.Count.ToString("D4"), nick_name = "分享" + fixture.Store.Users.Count, avatar_url = "s.png" };
                fixture.Store.Users.Add(shared);
                share = new ShareCommand { command = "pai排T" + shared.user_id + "排", type = "1", link = "AboutMePage", passid = shared.user_id.ToString() };
                fixture.Store.Shares.Add(share);
            }
            // A shared page opens for a signed-in user: sign in, then start the app again with the
            // command on the clipboard (the login is restored).
            SignedIn.NewUser(fixture);
            Xamarin.Essentials.Clipboard.SetTextAsync("快来看看 " + share.command).Wait();

            var phone = Phone.StartVoice();

            // The clipboard is read three seconds after the start.
            Thread.Sleep(3000);
            WaitFor(phone, "page: AboutMePage");
            Assert.False(Xamarin.Essentials.Clipboard.HasText);
        }

        [Fact]
        public void HelpOpensTheAgreementAndSendsASuggestion()
        {
            var (phone, me) = SignedIn.OnMyTab(fixture);
            TapLater(phone, "帮助");
            WaitFor(phone, "page: HelpPage");
            TapLater(phone, "用户协议");
            WaitFor(phone, "page: UserAgreementPage");
            phone.Back();
            WaitFor(phone, "page: HelpPage");

            TapLater(phone, "意见与建议");
            WaitFor(phone, "page: TextSuggestPage");

            // The counter follows the text; 提交 sends it (user/advice) and the app thanks the user.
            phone.Type("editInfo", "希望多些房间");
            Assert.Contains("label: 6", WaitFor(phone, "label: 6"));
            TapLater(phone, "提交");
            Assert.NotNull(WaitForToast("感谢您的反馈"));
            lock (fixture.Store.Gate)
                Assert.Contains(fixture.Store.Suggestions, s => s.user_id == me.user_id && s.reason_desc == "希望多些房间");
        }

        [Fact]
        public void ThePhoneNumberChangesWithTheCodeSentToTheNewNumber()
        {
            var (phone, me) = SignedIn.OnMyTab(fixture);
            var mobile = "137" + me.user_name.Substring(3);
            TapLater(phone, "账号安全");
            TapLater(phone, "手机号");
            WaitFor(phone, "page: UpdateBindPhonePage");
            // Confirming with the password and the code still empty shows the app's message.
            TapLater(phone, "确定");
            Assert.NotNull(WaitForToast("您输入的验证码或密码错误"));
            phone.Type("lb_NewMobile", mobile);
            TapLater(phone, "获取验证码");
            Until(() => fixture.Store.SmsCodes.ContainsKey(mobile));

            phone.Type("lb_Password", "newpass2");
            phone.Type("lb_Code", SignedIn.CodeSentTo(fixture, mobile));
            TapLater(phone, "确定");

            Assert.NotNull(WaitForToast("更换手机号成功"));
            lock (fixture.Store.Gate)
                Assert.Equal((mobile, "newpass2"), (me.user_name, me.password));
        }

        [Fact]
        public void CancellingTheAccountWithTheCodeSignsOutAndRemovesIt()
        {
            var (phone, me) = SignedIn.OnMyTab(fixture);
            TapLater(phone, "账号安全");
            TapLater(phone, "注销账户");
            WaitFor(phone, "确定注销账号？");
            TapLater(phone, "确定");
            WaitFor(phone, "page: CancelAccountPage");
            TapLater(phone, "获取验证码");
            Until(() => fixture.Store.SmsCodes.ContainsKey(me.user_name));
            // A wrong code first: the account stays, and the cancel reads as failed (0) although
            // the code was sent (1) before.
            phone.Type("entry_code", SignedIn.CodeSentTo(fixture, me.user_name) == "1234" ? "4321" : "1234");
            lock (Plugin.Toast.CrossToastPopUp.Shown)
                Plugin.Toast.CrossToastPopUp.Shown.Clear();
            TapLater(phone, "确定");
            Assert.NotNull(WaitForToast("验证码错误"));
            Assert.Equal(0, UiThread.Run(() => ((Voice.ViewModels.PasswordChangeViewModel)Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.Last().BindingContext).coderes));
            lock (fixture.Store.Gate)
                Assert.Contains(me, fixture.Store.Users);

            phone.Type("entry_code", SignedIn.CodeSentTo(fixture, me.user_name));
            TapLater(phone, "确定");

            WaitFor(phone, "page: LoginBPage");
            lock (fixture.Store.Gate)
                Assert.DoesNotContain(me, fixture.Store.Users);
        }

        [Fact]
        public void TheRealNameIdIsStoredAndShownWhenReopened()
        {
            var (phone, me) = SignedIn.OnMyTab(fixture);
            TapLater(phone, "实名认证");
            WaitFor(phone, "page: IDAuthSavePage");
            TapLater(phone, "下一步");
            Assert.NotNull(WaitForToast("请填写身份证信息"));

            phone.Type("lbIdName0", "张三");
            phone.Type("lbIdNo0", "110101199003077777");
            foreach (var photo in new[] { "IDFront1.png", "IDReverse1.png" })
            {
                TapLater(phone, photo);
                WaitFor(phone, "dialog: 请选择 [相机] [相册]");
                phone.Tap("相册");
            }
            // Both photos picked (the picker's cropped image shows in place of each sample).
            for (int i = 0; i < 50 && phone.Show().Split("SampleCropImage").Length < 3; i++)
                Thread.Sleep(100);
            TapLater(phone, "下一步");
            Assert.Contains("身份认证成功", WaitFor(phone, "page: AlertPopPage"));
            TapLater(phone, "确定");
            WaitFor(phone, "page: MyPage");
            TapLater(phone, "实名认证");

            var screen = WaitFor(phone, "label: 张三");
            Assert.Contains("110101199003077777", screen);
            Assert.DoesNotContain("下一步", screen);
            lock (fixture.Store.Gate)
                Assert.Contains(fixture.Store.Identities, i => i.user_id == me.user_id && i.identityname == "张三" && i.identycard_front.Length > 0);
        }

        [Fact]
        public void AMessageAlertSwitchIsStoredAndShownWhenReopened()
        {
            var (phone, me) = SignedIn.OnMyTab(fixture);
            TapLater(phone, "设置");
            TapLater(phone, "消息提醒设置");
            WaitFor(phone, "switch [on]: swSound");
            TapLater(phone, "swSound");
            Until(() => fixture.Store.UserSettings.TryGetValue(me.user_id, out var set) && set.TryGetValue("msg_sound", out var sound) && sound == 0);

            phone.Back();
            TapLater(phone, "消息提醒设置");

            Assert.Contains("switch [off]: swSound", WaitFor(phone, "swSound"));
        }

        // --- helpers ---

        // The four one-digit boxes of the adolescent-mode pages, filled as the keyboard does ("_" + digit).
        static void TypeDigits(Phone phone, string digits)
        {
            for (int i = 0; i < 4; i++)
                phone.Type("code_" + (i + 1), "_" + digits[i]);
        }

        // Taps as a user does, not within the 400-500 ms in which the app ignores a second tap.
        static void TapLater(Phone phone, string text)
        {
            Thread.Sleep(500);
            phone.Tap(text);
        }

        // Waits (a few seconds at most) until the server's state holds.
        void Until(Func<bool> done)
        {
            for (int i = 0; i < 50; i++)
            {
                lock (fixture.Store.Gate)
                    if (done())
                        return;
                Thread.Sleep(100);
            }
            throw new Xunit.Sdk.XunitException("the server's state never changed");
        }

        static string WaitFor(Phone phone, string text) => SignedIn.WaitFor(phone, text);

        static string WaitForToast(string text) => SignedIn.WaitForToast(text);

    }
}
