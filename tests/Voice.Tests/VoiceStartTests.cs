using System.Linq;
using Launcher;
using Xunit;

namespace Voice.Tests
{
    // Voice started as Android starts it (MainActivity), against the server stand-in.
    public class VoiceStartTests : IClassFixture<ServerFixture>
    {
        static Phone StartVoice()
        {
            // A login kept by an earlier test of this process (the app restores it) is dropped first.
            new Voice.Models.SqlDB().Logout();
            Voice.Helpers.Settings.AccessToken = "";
            var phone = Phone.StartVoice();
            // The privacy consent shows until it is agreed to once.
            if (phone.Show().Contains("page: PromptPopPage"))
                phone.Tap("同意");
            return phone;
        }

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
