using System;
using System.Linq;
using System.Threading;
using Launcher;
using Voice.Models;
using VoiceServer;
using Room = VoiceServer.Room;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Voice.Tests
{
    // J10-J15: the chat-room lobby (seats, chat, gifts), the premium order room, the
    // customer-service room and the floating button back to the active room.
    public class RoomTests : IClassFixture<ServerFixture>, IDisposable
    {
        readonly ServerFixture fixture;

        public RoomTests(ServerFixture fixture) => this.fixture = fixture;

        [Fact]
        public void JoinsARoomTakesASeatChatsSendsAGiftAndLeaves()
        {
            var host = AnotherUser("主持小美");
            var room = ARoom("夜聊电台", host);
            var (phone, me) = SignedIn.NewUser(fixture, "阿杰");
            lock (fixture.Store.Gate)
            {
                fixture.Store.Lobbies[room.lobby_id].Owners = me.user_id.ToString();
                fixture.Store.Balances[me.user_id] = 50;
                fixture.Store.Gifts.Add(new Gift { product_id = 901, product_name = "棒棒糖", product_type = 7, product_cost = 2, product_count = "[1,10]" });
            }

            // The chat-room list, then the room from the home tab.
            phone.Tap("热门");
            Assert.Contains("夜聊电台", SignedIn.WaitFor(phone, "page: LobbyRoomsPage"));
            phone.Back();
            SignedIn.Pause();
            phone.Tap("夜聊电台");
            SignedIn.WaitFor(phone, "主持小美");

            // The boss queue, then the owner puts themself on the boss seat.
            SignedIn.Pause();
            phone.Tap("上麦");
            phone.Tap("我是老板");
            phone.Tap("上麦确认");
            SignedIn.WaitFor(phone, "老板(1)");
            phone.Tap("上麦");
            SignedIn.WaitFor(phone, "老板(0)");
            phone.Back();
            Assert.Contains("label: 老板\n  label: 阿杰", SignedIn.WaitFor(phone, "page: LobbyPage").Replace("\r", ""));

            phone.Type("说点什么...", "大家好");
            phone.Tap("发送");
            Assert.Contains("row: 阿杰 | 大家好", phone.Show());

            // A gift of 2 to the host.
            SignedIn.Pause();
            phone.Tap("gift.png");
            SignedIn.WaitFor(phone, "棒棒糖");
            phone.Tap("主持");
            phone.Tap("棒棒糖");
            phone.Tap("赠送");
            lock (fixture.Store.Gate)
            {
                Assert.Equal(48, fixture.Store.Balances[me.user_id]);
                Assert.Equal(2, fixture.Store.Balances[host.user_id]);
                Assert.Single(fixture.Store.Lobbies[room.lobby_id].Chat);
            }
            phone.Back();

            phone.Tap("退出");
            SignedIn.WaitFor(phone, "tabs: [首页]");
            lock (fixture.Store.Gate)
            {
                Assert.DoesNotContain(me.user_id, fixture.Store.Lobbies[room.lobby_id].Members);
                Assert.DoesNotContain(me.user_id, fixture.Store.Lobbies[room.lobby_id].BossSeats);
            }
        }

        [Fact]
        public void TheFloatingButtonGoesBackToTheActiveRoom()
        {
            ARoom("晚安频道", AnotherUser("主持阿花"));
            var (phone, _) = SignedIn.NewUser(fixture, "小林");
            SignedIn.Pause();
            phone.Tap("晚安频道");
            SignedIn.WaitFor(phone, "主持阿花");

            // 返回 keeps the room: the floating button brings the chat room back.
            SignedIn.Pause();
            phone.Tap("返回");
            SignedIn.WaitFor(phone, "tabs: [首页]");
            TapTheFloatingButton(phone);
            SignedIn.WaitFor(phone, "page: LobbyPage \"晚安频道\"");

            // A premium room comes before the chat room.
            SignedIn.Pause();
            phone.Tap("返回");
            UiThread.Run(() => Voice.Helpers.Settings.HasEnjoyRoom = 12);
            TapTheFloatingButton(phone);
            SignedIn.WaitFor(phone, "page: BossOrdersPage");
        }

        [Fact]
        public void TheCustomerServiceRoomRefusesOtherUsers()
        {
            var (phone, _) = SignedIn.NewUser(fixture, "路人");
            phone.Tap("我的");
            SignedIn.Pause();
            phone.Tap("客服接单");

            Assert.Equal("toast message (Short): 您不是客服人员", Plugin.Toast.CrossToastPopUp.Shown.Last());
            SignedIn.WaitFor(phone, "tabs: 首页 消息 [我的]");
        }

        // --- helpers ---

        // Each test leaves the app signed out and in no room, as the next test of any part expects.
        public void Dispose() => UiThread.Run(() =>
        {
            Voice.Helpers.Settings.HasEnjoyRoom = Voice.Helpers.Settings.HasLobbyRoom = 0;
            new SqlDB().Logout();
            Voice.Helpers.Settings.AccessToken = "";
        });

        User AnotherUser(string name)
        {
            lock (fixture.Store.Gate)
            {
                var user = new User { user_id = 70000 + fixture.Store.Users.Count + 1, user_name = "1350000" + fixture.Store.Users.Count.ToString("D4"), nick_name = name, avatar_url = name + ".png" };
                fixture.Store.Users.Add(user);
                return user;
            }
        }

        // Waits for the floating button that MainTabbedPage.ShowFloatButton put up, and taps it.
        static void TapTheFloatingButton(Phone phone)
        {
            SignedIn.Pause();
            for (int i = 0; i < 50 && UiThread.Run(() => Com.Norletia.Floatingview.FloatingView.Get().View) == null; i++)
                Thread.Sleep(100);
            UiThread.Run(() => Com.Norletia.Floatingview.FloatingView.Get().View.PerformClick());
            UiThread.WaitIdle(TimeSpan.FromSeconds(5));
        }

        // A hot chat room run by the host.
        Room ARoom(string name, User host)
        {
            lock (fixture.Store.Gate)
            {
                var room = new Room { lobby_id = 800 + fixture.Store.Rooms.Count + 1, lobby_name = name, category = "电台", is_hot = 1, hot = 100 - fixture.Store.Rooms.Count, lobby_icon = "room.png" };
                fixture.Store.Rooms.Add(room);
                fixture.Store.Lobbies[room.lobby_id] = new LobbyState { Room = room, HostId = host?.user_id ?? 0 };
                return room;
            }
        }
    }
}
