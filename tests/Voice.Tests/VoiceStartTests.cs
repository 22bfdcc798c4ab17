using System.Linq;
using Launcher;
using Xunit;

namespace Voice.Tests
{
    // Voice started as Android starts it (MainActivity), against the server stand-in.
    public class VoiceStartTests : IClassFixture<ServerFixture>
    {
        static Phone StartVoice() => SignedIn.SignedOut();

        [Fact]
        public void OpensOnTheMainTabsAndRefusesTheMessageTabWhileSignedOut()
        {
            var phone = StartVoice();
            Assert.Contains("tabs: [首页] 消息 我的", phone.Show());

            phone.Tap("消息");

            // Signing in is asked first; the tabs stay on the home tab.
            Assert.Contains("page: LoginBPage", phone.Show());
            phone.Back();
            Assert.Contains("tabs: [首页] 消息 我的", phone.Show());
        }

        [Fact]
        public void SigningInWithoutAPhoneNumberShowsTheToast()
        {
            var phone = StartVoice();
            phone.Tap("消息");
            phone.Tap("ckOk");

            phone.Tap("登录");

            Assert.Equal("toast message (Short): 请输入正确手机号", Plugin.Toast.CrossToastPopUp.Shown.Last());
        }
    }
}
