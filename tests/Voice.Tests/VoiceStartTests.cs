using Launcher;
using Xunit;

namespace Voice.Tests
{
    // Voice started as Android starts it (MainActivity), against the server stand-in.
    public class VoiceStartTests : IClassFixture<ServerFixture>
    {
        [Fact]
        public void OpensOnTheMainTabsAndRefusesTheMessageTabWhileSignedOut()
        {
            var phone = Phone.StartVoice();
            // The privacy consent shows until it is agreed to once.
            if (phone.Show().Contains("page: PromptPopPage"))
                phone.Tap("同意");
            Assert.Contains("tabs: [首页] 消息 我的", phone.Show());

            phone.Tap("消息");

            Assert.Contains("tabs: [首页] 消息 我的", phone.Show());
        }
    }
}
