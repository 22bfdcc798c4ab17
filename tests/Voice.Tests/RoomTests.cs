using System;
using System.Linq;
using System.Net.Http;
using System.Net.WebSockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Launcher;
using Newtonsoft.Json;
using Voice.Helpers;
using Voice.Models;
using VoiceServer;
using Xamarin.Agora.Full.Forms;
using Room = VoiceServer.Room;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Voice.Tests
{
    // The chat-room lobby (seats, chat, gifts, another phone's changes shown at once), the premium order room, the
    // system-recommended order, the customer-service room and the floating button back to the active room.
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
                fixture.Store.Gifts.Add(new Gift { product_id = 904, product_name = "幸运宝箱", product_type = 10, product_cost = 5, product_count = "[1]" });
                fixture.Store.Gifts.Add(new Gift { product_id = 905, product_name = "草莓慕斯", product_type = 10, parent_id = 904, product_cost = 5, product_rate = 2 });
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
            SignedIn.WaitFor(phone, "row: 阿杰 | 大家好");

            // A gift of 2 to the host.
            SignedIn.Pause();
            phone.Tap("gift.png");
            SignedIn.WaitFor(phone, "棒棒糖");
            // A second tap unchooses the receiver, a third chooses it again: the gift goes to the host once.
            phone.Tap("主持");
            phone.Tap("主持");
            Assert.DoesNotContain("row [x]", phone.Show());
            phone.Tap("主持");
            phone.Tap("棒棒糖");
            phone.Tap("赠送");
            lock (fixture.Store.Gate)
            {
                Assert.Equal(48, fixture.Store.Balances[me.user_id]);
                Assert.Equal(2, fixture.Store.Incomes[host.user_id]);
                Assert.Single(fixture.Store.Lobbies[room.lobby_id].Chat);
            }
            // 10 chosen on the quantity chooser is the quantity sent.
            phone.Tap("numtext");
            phone.Tap("10");
            phone.Tap("赠送");
            lock (fixture.Store.Gate)
                Assert.Equal(22, fixture.Store.Incomes[host.user_id]);

            // The lottery: the 抽奖 tab's box shows what it may give (可能开出); its page, what each is worth.
            SignedIn.Pause();
            phone.Tap("抽奖");
            SignedIn.WaitFor(phone, "幸运宝箱");
            Assert.DoesNotContain("草莓慕斯", phone.Show());
            phone.Tap("幸运宝箱");
            SignedIn.WaitFor(phone, "可能开出");
            SignedIn.Pause();
            phone.Tap("可能开出");
            Assert.Contains("label: 10币\n  label: 草莓慕斯", SignedIn.WaitFor(phone, "草莓慕斯").Replace("\r", ""));
            phone.Back();
            phone.Back();

            // The owner locks the room's chat (锁屏禁言): the server keeps it.
            SignedIn.Pause();
            phone.Tap("锁屏禁言");
            SignedIn.WaitFor(phone, "禁言中");
            int ChatEnable() { lock (fixture.Store.Gate) return fixture.Store.Lobbies[room.lobby_id].chat_enable; }
            for (int i = 0; i < 50 && ChatEnable() != 0; i++)
                Thread.Sleep(100);
            Assert.Equal(0, ChatEnable());

            phone.Tap("退出");
            SignedIn.WaitFor(phone, "tabs: [首页]");
            lock (fixture.Store.Gate)
            {
                Assert.DoesNotContain(me.user_id, fixture.Store.Lobbies[room.lobby_id].Members);
                Assert.DoesNotContain(me.user_id, fixture.Store.Lobbies[room.lobby_id].BossSeats);
            }

            // Back in the room, the owner sees the chat still locked.
            SignedIn.Pause();
            phone.Tap("夜聊电台");
            Assert.Contains("button: 禁言中", SignedIn.WaitFor(phone, "禁言中"));
        }

        [Fact]
        public void ALineTheServerRefusesShowsNowhere()
        {
            var (phone, room) = InARoom("深夜书房", "主持阿梅", "阿强");

            // The owner locked the chat after the guest came in: the server refuses the guest's line.
            lock (fixture.Store.Gate)
                fixture.Store.Lobbies[room.lobby_id].chat_enable = 0;
            phone.Type("说点什么...", "还能说话吗");
            phone.Tap("发送");

            Assert.NotNull(SignedIn.WaitForToast("发言过于频繁"));
            Assert.DoesNotContain("还能说话吗", phone.Show());
            lock (fixture.Store.Gate)
                Assert.Empty(fixture.Store.Lobbies[room.lobby_id].Chat);
        }

        [Fact]
        public async Task AGuestSeesTheOwnersChangesAtOnceAndTheHostSeatEmptiesWhenHeLeaves()
        {
            var owner = AnotherUser("房主阿德");
            var room = ARoom("周末K歌", null);
            var (phone, me) = SignedIn.NewUser(fixture, "小客人");
            lock (fixture.Store.Gate)
            {
                fixture.Store.Lobbies[room.lobby_id].Owners = owner.user_id.ToString();
                fixture.Store.Sessions["owner-token"] = owner.user_id;
            }
            // The owner's phone, as its app calls the server.
            using var ownersPhone = new HttpClient { BaseAddress = new Uri(fixture.Url) };
            ownersPhone.DefaultRequestHeaders.Add("Authorization", "owner-token");
            Task<string> Owner(string path) => ownersPhone.GetStringAsync("lobby/" + path);

            // The owner's phone is on the relay in the room's channel, as its app is in the room.
            using var ownersRelay = new ClientWebSocket();
            await ownersRelay.ConnectAsync(new Uri(fixture.Url.Replace("http", "ws") + "rtm/" + owner.user_id), default);
            Task Tell(string frame) => ownersRelay.SendAsync(Encoding.UTF8.GetBytes(frame), WebSocketMessageType.Text, true, default);
            await Tell("J " + room.lobby_id);

            // The guest enters the room, once his RTM session (App.RTMInit starts it 2 s after sign-in) is on the server's
            // relay: his entry (a welcome row) reaches the owner's phone. He queues for the boss seat.
            SignedIn.OnTheRelay(me);
            SignedIn.Pause();
            phone.Tap("周末K歌");
            SignedIn.WaitFor(phone, "小客人 进入了房间");
            var heard = new byte[64 * 1024];
            var entry = Encoding.UTF8.GetString(heard, 0, (await ownersRelay.ReceiveAsync(heard, new CancellationTokenSource(5000).Token)).Count).Split(' ', 3);
            Assert.Equal(me.user_id.ToString(), entry[1]);
            Assert.Contains("BODY_TYPE_INROOM_MESSAGE", Helper.DecodeBase64(entry[2], "utf-8"));
            SignedIn.Pause();
            phone.Tap("上麦");
            phone.Tap("我是老板");
            phone.Tap("上麦确认");
            SignedIn.WaitFor(phone, "page: LobbyPopPage");
            phone.Back();

            // The owner takes the host seat, seats the guest, mutes and unmutes his seat (控麦: the guest's voice follows), posts a
            // notice and takes him off the seat: the guest's page follows each.
            await Owner($"createlobby/lobby_id/{room.lobby_id}/room_type/0");
            await Owner($"inlobbycs/lobby_id/{room.lobby_id}");
            SignedIn.WaitFor(phone, "label: 房主阿德");
            await Tell("C " + Helper.EncodeBase64(JsonConvert.SerializeObject(new MessageData { User_id = owner.user_id, Room = room.lobby_id.ToString(), User_name = "房主阿德",
                Enter_frame = "", Content = new MessageBody { Type = "BODY_TYPE_INROOM_MESSAGE" } }), "utf-8"));
            SignedIn.WaitFor(phone, "房主阿德 进入了房间");
            await Owner($"inseatboss/lobby_id/{room.lobby_id}/user_id/{me.user_id}");
            SignedIn.WaitFor(phone, "label: 小客人");
            var voice = AgoraService.Current;
            bool Muted() => (bool)voice.GetType().GetField("muted", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(voice);
            foreach (var mute in new[] { true, false })
            {
                await Owner($"setaudiomute/lobby_id/{room.lobby_id}/user_id/{me.user_id}/user_type/1/mute/{(mute ? 1 : 0)}");
                for (int i = 0; i < 50 && Muted() != mute; i++)
                    Thread.Sleep(100);
                Assert.Equal(mute, Muted());
            }
            await Owner($"noticeadd?lobby_id={room.lobby_id}&user_id={owner.user_id}&notice={Uri.EscapeDataString("今晚唱到十二点")}&send=1");
            SignedIn.WaitFor(phone, "公告: 今晚唱到十二点");
            await Owner($"outlobby/lobby_id/{room.lobby_id}/user_id/{me.user_id}");
            for (int i = 0; i < 50 && phone.Show().Contains("label: 小客人"); i++)
                Thread.Sleep(100);
            Assert.DoesNotContain("label: 小客人", phone.Show());

            // The owner leaves the room: the host seat is free again.
            await Owner($"leavelobby/lobby_id/{room.lobby_id}/user_id/{owner.user_id}/is_kick/0/room_type/0");
            SignedIn.WaitFor(phone, "label: 主持");
            lock (fixture.Store.Gate)
                Assert.Equal(0, fixture.Store.Lobbies[room.lobby_id].HostId);
        }

        [Fact]
        public void TheRecommendedHeaderOpensTheRoomListWhereATapOpensTheRoom()
        {
            var room = ARoom("午夜茶馆", AnotherUser("主持阿木"));
            var (phone, me) = SignedIn.NewUser(fixture, "小周");

            // 推荐 lists the hot rooms (LobbyRoomsPage); a room there opens (the desktop's LobbyPage, a
            // window on the desktop, pushed on the phone) and enters the room.
            phone.Tap("推荐");
            Assert.Contains("午夜茶馆", SignedIn.WaitFor(phone, "page: LobbyRoomsPage"));
            SignedIn.Pause();
            phone.Tap("午夜茶馆");
            SignedIn.WaitFor(phone, "小周 进入了房间");
            for (int i = 0; i < 50 && !InTheRoom(room, me); i++)
                Thread.Sleep(100);
            Assert.True(InTheRoom(room, me));
        }

        [Fact]
        public async Task TwoGuestsEntryEffectsAndTwoGiftsPlayInTurnWhenTheFirstEndsOffTheUIThread()
        {
            var room = ARoom("星河电台", AnotherUser("主持小雨"));
            var (phone, me) = SignedIn.NewUser(fixture, "小雪");
            SignedIn.OnTheRelay(me);
            SignedIn.Pause();
            phone.Tap("星河电台");
            SignedIn.WaitFor(phone, "主持小雨");

            // A guest with no entry frame, then two guests with one (car.png plays car.json), come in through the room's channel.
            foreach (var (name, frame) in new[] { ("阿空", ""), ("阿远", "car.png"), ("阿琪", "boat.png") })
            {
                var guest = AnotherUser(name);
                using var relay = new ClientWebSocket();
                await relay.ConnectAsync(new Uri(fixture.Url.Replace("http", "ws") + "rtm/" + guest.user_id), default);
                await relay.SendAsync(Encoding.UTF8.GetBytes("J " + room.lobby_id), WebSocketMessageType.Text, true, default);
                await relay.SendAsync(Encoding.UTF8.GetBytes("C " + Helper.EncodeBase64(JsonConvert.SerializeObject(new MessageData { User_id = guest.user_id, Room = room.lobby_id.ToString(),
                    User_name = name, Enter_frame = frame, Content = new MessageBody { Type = "BODY_TYPE_INROOM_MESSAGE" } }), "utf-8")), WebSocketMessageType.Text, true, default);
                SignedIn.WaitFor(phone, name + " 进入了房间");
            }

            // The first effect shows; its end comes off the UI thread (the animation's own callback): the second one shows.
            var page = UiThread.Run(() => Application.Current.MainPage.Navigation.NavigationStack.OfType<Voice.Views.LobbyPage>().Last());
            StackLayout Effects() => page.FindByName<StackLayout>("EnterEffectLayout");
            Lottie.Forms.AnimationView Showing(string animation, string layout = "EnterEffectLayout")
            {
                for (int i = 0; i < 50; i++)
                {
                    var shown = page.FindByName<StackLayout>(layout);
                    var view = UiThread.Run(() => ((View)shown.Parent).IsVisible ? shown.Children.OfType<Lottie.Forms.AnimationView>().FirstOrDefault(v => v.Animation == animation && v.IsPlaying && v.IsVisible) : null);
                    if (view != null)
                        return view;
                    Thread.Sleep(100);
                }
                return null;
            }
            var first = Showing("car.json");
            Assert.NotNull(first);
            await Task.Run(() => first.PlaybackFinished());
            var second = Showing("boat.json");
            Assert.NotNull(second);

            // The second one's end empties the queue: the effect layer is hidden again.
            UiThread.Run(() => second.PlaybackFinished());
            UiThread.WaitIdle(TimeSpan.FromSeconds(5));
            Assert.False(UiThread.Run(() => ((View)Effects().Parent).IsVisible));

            // Two gifts from 阿乐 play in turn too; the first one's end off the UI thread changes the gift layer on the UI thread only.
            var layer = page.FindByName<ContentView>("playgift");
            bool offTheUIThread = false;
            layer.PropertyChanged += (s, e) => offTheUIThread |= e.PropertyName == nameof(View.IsVisible) && !UiThread.IsCurrent;
            using (var relay = new ClientWebSocket())
            {
                var giver = AnotherUser("阿乐");
                await relay.ConnectAsync(new Uri(fixture.Url.Replace("http", "ws") + "rtm/" + giver.user_id), default);
                await relay.SendAsync(Encoding.UTF8.GetBytes("J " + room.lobby_id), WebSocketMessageType.Text, true, default);
                foreach (var (swf, time) in new[] { ("rose.json", 1), ("kiss.json", 2) })
                    await relay.SendAsync(Encoding.UTF8.GetBytes("C " + Helper.EncodeBase64(JsonConvert.SerializeObject(new MessageData { User_id = giver.user_id, Room = room.lobby_id.ToString(),
                        User_name = "阿乐", Create_time = time, Content = new MessageBody { Type = "BODY_TYPE_GIFT_MESSAGE", Extra = swf } }), "utf-8")), WebSocketMessageType.Text, true, default);
            }
            var rose = Showing("rose.json", "layoutshow");
            Assert.NotNull(rose);
            await Task.Run(() => rose.PlaybackFinished());
            Assert.NotNull(Showing("kiss.json", "layoutshow"));
            Assert.False(offTheUIThread);
        }

        [Fact]
        public void ARoomsShareCommandCopiedInAnotherAppOpensTheRoomWhenTheAppComesBack()
        {
            var (phone, _) = InARoom("分享电台", "主持阿秋", "小秋");

            // 分享 to a WeChat friend shows the room's share command; the user leaves the room.
            SignedIn.Pause();
            phone.Tap("分享");
            SignedIn.WaitFor(phone, "page: SharePopPage");
            SignedIn.Pause();
            phone.Tap("微信好友");
            var command = SignedIn.WaitFor(phone, "复制这段话").Split('\n').Single(l => l.Contains("复制这段话")).Replace("label:", "").Trim();
            phone.Back();
            phone.Back();
            SignedIn.Pause();
            phone.Tap("退出");
            SignedIn.WaitFor(phone, "tabs: [首页]");

            // Copied in another app, the command opens the room when the app comes back (read 3 s after the resume).
            phone.Copy(command);
            phone.Resume();
            for (int i = 0; i < 100 && !phone.Show().Contains("page: LobbyPage"); i++)
                Thread.Sleep(100);
            SignedIn.WaitFor(phone, "page: LobbyPage \"分享电台\"");
        }

        [Fact]
        public void ASharePopupShownAgainStillHearsTheShareResult()
        {
            var phone = SignedIn.SignedOut();
            // The share buttons refuse a tap within 1 s of the app's last one (点击太快了).
            SignedIn.Pause();
            int results = 0;
            // One popup, closed with 取消 and shown again; its QQ share of an image alone asks no server.
            var popup = UiThread.Run(() => new Voice.Views.SharePopPage { ContentType = ShareFriendHelper.ShareContentType.ImageOnly, ImageOnlyBase64 = "aGk=" });
            popup.ShareResult += (sender, shared) => results++;
            UiThread.Run(() => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popup));
            SignedIn.WaitFor(phone, "page: SharePopPage");
            phone.Tap("取消");
            SignedIn.WaitUntil(() => !phone.Show().Contains("page: SharePopPage"));
            UiThread.Run(() => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popup));
            SignedIn.WaitFor(phone, "page: SharePopPage");

            SignedIn.Pause();
            phone.Tap("QQ");

            SignedIn.WaitUntil(() => results == 1);
        }

        [Fact]
        public void TheFloatingButtonGoesBackToTheActiveRoom()
        {
            var (phone, _) = InARoom("晚安频道", "主持阿花", "小林");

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
        public void TheQueueMarksOnlyAGodsRowWithTheHallBadge()
        {
            var room = ARoom("午夜电台", AnotherUser("主持阿兰"));
            var (phone, me) = SignedIn.NewUser(fixture, "排队阿伟");
            lock (fixture.Store.Gate)
                fixture.Store.Lobbies[room.lobby_id].Owners = me.user_id.ToString();
            SignedIn.WaitFor(phone, "午夜电台");
            SignedIn.Pause();
            phone.Tap("午夜电台");
            SignedIn.WaitFor(phone, "主持阿兰");
            SignedIn.Pause();
            phone.Tap("上麦");
            phone.Tap("我是老板");
            phone.Tap("上麦确认");
            // The hall's list holds every queued user: the owner, queued as a boss, is no god.
            SignedIn.WaitFor(phone, "老板(1)");
            phone.Tap("大厅(1)");
            var queue = phone.Show();
            Assert.Contains("label: 排队阿伟", queue);
            Assert.DoesNotContain("label: 厅", queue);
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

        [Fact]
        public void CreatesAPremiumOrderRoomWaitsInTheQueueAndChats()
        {
            var (phone, me) = SignedIn.NewUser(fixture, "老板甲");
            OpenFromTheHomeTab(phone, "Enjoy_Orders");

            // The new room's boss waits for a customer-service host: the popup shows their place in that queue.
            var screen = SignedIn.WaitFor(phone, "page: ActionPopPage").Replace("\r", "");
            lock (fixture.Store.Gate)
            {
                var room = fixture.Store.OrderRooms.Values.Single(r => r.BossId == me.user_id);
                Assert.Contains($"label: 排队人数：\n  label: {fixture.Store.BossQueue.IndexOf(room.room_id) + 1}", screen);
            }
            phone.Back();
            Assert.Contains("label: 老板甲", SignedIn.WaitFor(phone, "page: BossOrdersPage"));

            phone.Type("说点什么...", "老板好");
            phone.Tap("发送");
            Assert.Contains("row: 老板甲 | 老板好", phone.Show());
            Until(() => fixture.Store.OrderRooms.Values.Single(r => r.BossId == me.user_id).Chat.Any(line => line.Contains("老板好")));
        }

        [Fact]
        public void LeavingThePremiumQueueClosesTheRoom()
        {
            var (phone, me) = SignedIn.NewUser(fixture, "老板丙");
            OpenFromTheHomeTab(phone, "Enjoy_Orders");
            SignedIn.WaitFor(phone, "page: ActionPopPage");

            phone.Tap("离开列队");

            SignedIn.WaitFor(phone, "tabs: [首页]");
            Until(() => fixture.Store.OrderRooms.Values.Single(r => r.BossId == me.user_id) is var room && room.Closed && !fixture.Store.BossQueue.Contains(room.room_id));
            Assert.Equal(0, UiThread.Run(() => Voice.Helpers.Settings.HasEnjoyRoom));
        }

        [Fact]
        public void TheFloatingButtonReopensThePremiumRoomUntilItIsClosed()
        {
            var (phone, me) = SignedIn.NewUser(fixture, "老板丁");
            OpenFromTheHomeTab(phone, "Enjoy_Orders");
            SignedIn.WaitFor(phone, "page: ActionPopPage");
            phone.Back();
            SignedIn.Pause();
            phone.Tap("返回");
            SignedIn.WaitFor(phone, "tabs: [首页]");
            // Meanwhile a companion joined the room's queue (room/inroomqueue), waiting for a seat.
            var waiting = AnotherUser("陪玩排队中");
            lock (fixture.Store.Gate)
                fixture.Store.OrderRooms.Values.Single(r => r.BossId == me.user_id).Queue.Add(new OrderSeat { user_id = waiting.user_id });

            TapTheFloatingButton(phone);

            Assert.Contains("label: 老板丁", SignedIn.WaitFor(phone, "page: BossOrdersPage"));
            lock (fixture.Store.Gate)
                Assert.Single(fixture.Store.OrderRooms.Values, r => r.BossId == me.user_id);
            // 排队 lists who waits, by place and name.
            SignedIn.Pause();
            phone.Tap("排队");
            Assert.Contains("label: 1\n  label: 陪玩排队中", SignedIn.WaitFor(phone, "page: QueuePopPage").Replace("\r", ""));
            // Its close icon (a window's close on the desktop) goes back to the room.
            phone.Tap("Assets/Lobby_off.png");
            SignedIn.WaitFor(phone, "page: BossOrdersPage");

            // Closed on the server meanwhile: the page says so, and the room is forgotten.
            SignedIn.Pause();
            phone.Tap("返回");
            SignedIn.WaitFor(phone, "tabs: [首页]");
            lock (fixture.Store.Gate)
                fixture.Store.OrderRooms.Values.Single(r => r.BossId == me.user_id).Closed = true;
            TapTheFloatingButton(phone);
            SignedIn.WaitFor(phone, "您访问的房间已关闭");
            Assert.Equal(0, UiThread.Run(() => Voice.Helpers.Settings.HasEnjoyRoom));
        }

        [Fact]
        public void CustomerServiceWaitsForAnOrderAndTakesTheRoom()
        {
            var boss = AnotherUser("老板庚");
            int roomId;
            lock (fixture.Store.Gate)
            {
                roomId = 5001 + fixture.Store.OrderRooms.Count;
                fixture.Store.OrderRooms[roomId] = new OrderRoom { room_id = roomId, BossId = boss.user_id };
                fixture.Store.BossQueue.Add(roomId);
            }
            var (phone, me) = SignedIn.NewUser(fixture, "客服小雅");
            // The server makes the user staff; the app reads it with the user's info (我的装扮 reloads it).
            lock (fixture.Store.Gate)
                me.iscs = 1;
            phone.Tap("我的");
            SignedIn.Pause();
            phone.Tap("我的装扮");
            SignedIn.WaitFor(phone, "page: MyDressUpPage");
            SignedIn.Pause();
            phone.Back();

            SignedIn.Pause();
            phone.Tap("客服接单");
            SignedIn.WaitFor(phone, "您已成功进入队列");
            phone.Tap("OK");
            lock (fixture.Store.Gate)
                Assert.Contains(me.user_id, fixture.Store.CsQueue);

            // The server offers the waiting room to the first staff member in line (a hidden order notice through the RTM relay).
            SignedIn.WaitFor(phone, "page: ActionPopPage");
            // Let go (back), the staff member waits on: when another boss joins the line, the offer comes again, and 接单 takes it.
            phone.Back();
            SignedIn.WaitFor(phone, "page: BossOrdersNullPage");
            var secondBoss = AnotherUser("老板壬");
            lock (fixture.Store.Gate)
            {
                fixture.Store.OrderRooms[roomId + 1] = new OrderRoom { room_id = roomId + 1, BossId = secondBoss.user_id };
                fixture.Store.Sessions["second-boss-token"] = secondBoss.user_id;
            }
            using var secondBossPhone = new HttpClient { BaseAddress = new Uri(fixture.Url) };
            secondBossPhone.DefaultRequestHeaders.Add("Authorization", "second-boss-token");
            secondBossPhone.GetStringAsync("room/bossinqueue/room_id/" + (roomId + 1)).GetAwaiter().GetResult();
            SignedIn.WaitFor(phone, "page: ActionPopPage");
            SignedIn.Pause();
            phone.Tap("接单");

            var screen = SignedIn.WaitFor(phone, "page: BossOrdersPage");
            Assert.Contains("label: 老板庚", screen);
            Assert.Contains("label: 客服小雅", screen);
            lock (fixture.Store.Gate)
            {
                Assert.Equal(me.user_id, fixture.Store.OrderRooms[roomId].CsId);
                Assert.DoesNotContain(roomId, fixture.Store.BossQueue);
                Assert.DoesNotContain(me.user_id, fixture.Store.CsQueue);
            }
        }

        [Fact]
        public void TheBossPicksACompanionFromTheirCard()
        {
            var host = AnotherUser("客服阿宁");
            var companion = AnotherUser("陪玩小七");
            var (phone, me) = SignedIn.NewUser(fixture, "老板辛");
            // The boss's open premium room, its host and a companion on seat 1: room/createroom gives it back.
            OrderRoom room;
            lock (fixture.Store.Gate)
            {
                room = new OrderRoom { room_id = 5001 + fixture.Store.OrderRooms.Count, BossId = me.user_id, CsId = host.user_id };
                room.Queue.Add(new OrderSeat { user_id = companion.user_id, position = 1 });
                fixture.Store.OrderRooms[room.room_id] = room;
            }
            OpenFromTheHomeTab(phone, "Enjoy_Orders");
            SignedIn.WaitFor(phone, "page: ActionPopPage");
            phone.Back();
            SignedIn.WaitFor(phone, "陪玩小七");

            SignedIn.Pause();
            phone.Tap("陪玩小七");
            // The card shows whom it is for (user/getuserinfo/userid).
            SignedIn.WaitFor(phone, "label: 陪玩小七");
            phone.Tap("指定他排麦");

            Until(() => room.Queue.Single().selected_position == 1);
        }

        [Fact]
        public void ASystemOrderSeatsTheCompanionsThatFitAndAnotherBatchOnRequest()
        {
            var fits = AnotherUser("陪玩小鹿");
            var tooDear = AnotherUser("陪玩阿豪");
            var next = Enumerable.Range(1, 8).Select(i => AnotherUser("陪玩候补" + i)).ToList();
            lock (fixture.Store.Gate)
            {
                fixture.Store.Games.Add(new Game { index = 1, hb_id = "41", hb_name = "和平精英", hb_type = "手游", hb_search_range = { new PriceRange { range_name = "10-20币", min = 10, max = 20 } } });
                foreach (var (god, price) in new[] { (fits, 15) }.Concat(next.Select(g => (g, 12))).Append((tooDear, 50)))
                    fixture.Store.Skills.Add(new Skill { user_id = god.user_id, hobby_id = 41, hobby_name = "和平精英", hobby_price = price, hobby_unit = "局", isaudit = 1, hobby_voice = "" });
            }
            var (phone, me) = SignedIn.NewUser(fixture, "老板乙");
            SendASystemOrder(phone, "和平精英", "10-20币");
            SignedIn.WaitFor(phone, "派单成功");
            phone.Tap("OK");

            // The first eight in the price range, the one too dear left out.
            var screen = SignedIn.WaitFor(phone, "陪玩小鹿");
            Assert.Contains("老板乙的房间", screen);
            Assert.Contains("陪玩候补7", screen);
            Assert.DoesNotContain("陪玩候补8", screen);
            Assert.DoesNotContain("陪玩阿豪", screen);

            // Each companion seated got the order as an order push naming the room.
            lock (fixture.Store.Gate)
                Assert.Contains(fixture.Store.Notices, n => n.msg_type == 3 && n.to_user_id == fits.user_id && n.content.type == "BODY_TYPE_ACCOMPANY_SYSTEM_ORDER" && n.content.extra == me.user_id.ToString());

            SignedIn.Pause();
            phone.Tap("换一批");
            screen = SignedIn.WaitFor(phone, "陪玩候补8");
            Assert.DoesNotContain("陪玩小鹿", screen);
        }

        [Fact]
        public void ASystemOrdersPlayButtonPlaysTheSeatedCompanionsVoice()
        {
            var god = AnotherUser("陪玩小声");
            var voice = fixture.Url + "oss/voice43.mp3";
            lock (fixture.Store.Gate)
            {
                fixture.Store.Games.Add(new Game { index = 3, hb_id = "43", hb_name = "QQ飞车", hb_type = "手游", hb_search_range = { new PriceRange { range_name = "3-6币", min = 3, max = 6 } } });
                fixture.Store.Skills.Add(new Skill { user_id = god.user_id, hobby_id = 43, hobby_name = "QQ飞车", hobby_price = 4, hobby_unit = "局", isaudit = 1, hobby_voice = voice });
            }
            var (phone, _) = SignedIn.NewUser(fixture, "老板己");
            SendASystemOrder(phone, "QQ飞车", "3-6币");
            SignedIn.WaitFor(phone, "派单成功");
            phone.Tap("OK");
            SignedIn.WaitFor(phone, "陪玩小声");

            // 播放声音 plays the seated companion's voice sample (the player says what it plays).
            var console = Console.Out;
            var speaker = new System.IO.StringWriter();
            Console.SetOut(System.IO.TextWriter.Synchronized(speaker));
            try
            {
                SignedIn.Pause();
                phone.Tap("播放声音");
                SignedIn.WaitUntil(() => speaker.ToString().Contains("[player] playing " + voice));
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        [Fact]
        public void ASystemOrderThatNoCompanionFitsSaysSo()
        {
            lock (fixture.Store.Gate)
                fixture.Store.Games.Add(new Game { index = 2, hb_id = "42", hb_name = "第五人格", hb_type = "手游", hb_search_range = { new PriceRange { range_name = "5-8币", min = 5, max = 8 } } });
            var (phone, me) = SignedIn.NewUser(fixture, "老板戊");
            SendASystemOrder(phone, "第五人格", "5-8币");

            SignedIn.WaitFor(phone, "没有找到相应大神，请重新选择");
            lock (fixture.Store.Gate)
                Assert.DoesNotContain(fixture.Store.OrderRooms.Values, r => r.BossId == me.user_id);
        }

        // --- helpers ---

        // Each test leaves the app signed out and in no room, as the next test of any part expects.
        public void Dispose() => UiThread.Run(() =>
        {
            // A room page from the list still open (under 榜单, 排麦 ...) is closed: it leaves its room.
            foreach (var page in Application.Current.MainPage.Navigation.NavigationStack.OfType<Voice.ViewsWPF.LobbyPage>().ToList())
                DependencyService.Get<IWPF>().Close(page: page);
            Voice.Helpers.Settings.HasEnjoyRoom = Voice.Helpers.Settings.HasLobbyRoom = Voice.Helpers.Settings.HasSystemRoom = Voice.Helpers.Settings.HasCSRoom = 0;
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

        // The home tab's premium-order and system-order entries are built hidden in the first commit (HomePage.Layout's
        // game tabs, whose hb_id -3 tab calls Enjoy_Orders; no view calls System_Order): open them as their handlers do.
        static void OpenFromTheHomeTab(Phone phone, string handler)
        {
            SignedIn.Pause();
            UiThread.Run(() =>
            {
                var home = ((TabbedPage)((NavigationPage)Application.Current.MainPage).CurrentPage).Children.OfType<Voice.Views.HomePage>().Single();
                typeof(Voice.Views.HomePage).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(home, new object[] { null, EventArgs.Empty });
            });
            UiThread.WaitIdle(TimeSpan.FromSeconds(5));
        }

        // HomePage.System_Order, the game, its price range, 派单 (SendOrdersPage).
        static void SendASystemOrder(Phone phone, string game, string range)
        {
            OpenFromTheHomeTab(phone, "System_Order");
            SignedIn.Pause();
            phone.Tap(game);
            SignedIn.WaitFor(phone, "page: SendOrdersPage");
            phone.Tap(range);
            SignedIn.Pause();
            phone.Tap("派单");
        }

        // Waits (a few seconds at most) until the server's state holds.
        void Until(Func<bool> holds)
        {
            for (int i = 0; i < 50; i++)
            {
                lock (fixture.Store.Gate)
                    if (holds())
                        return;
                Thread.Sleep(100);
            }
            lock (fixture.Store.Gate)
                Assert.True(holds());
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

        // A new user in a new hot room (run by the host) opened from the home tab.
        (Phone, Room) InARoom(string name, string host, string user)
        {
            var room = ARoom(name, AnotherUser(host));
            var (phone, _) = SignedIn.NewUser(fixture, user);
            SignedIn.Pause();
            phone.Tap(name);
            SignedIn.WaitFor(phone, host);
            return (phone, room);
        }

        // A new user in the room opened from the room list (热门), its gift on offer.
        (Phone, User) InAListRoom(Room room, string host, string user, Gift gift)
        {
            var (phone, me) = SignedIn.NewUser(fixture, user);
            UiThread.Run(() => Voice.Helpers.Settings.HasLobbyRoomQueue = false);
            lock (fixture.Store.Gate)
                fixture.Store.Gifts.Add(gift);
            phone.Tap("热门");
            SignedIn.WaitFor(phone, "page: LobbyRoomsPage");
            SignedIn.Pause();
            phone.Tap(room.lobby_name);
            SignedIn.WaitFor(phone, "label: " + host);
            return (phone, me);
        }

        // A hot chat room run by the host.
        bool InTheRoom(Room room, User user)
        {
            lock (fixture.Store.Gate)
                return fixture.Store.Lobbies[room.lobby_id].Members.Contains(user.user_id);
        }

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

        [Fact]
        public void ARoomFromTheListLeavesTheKeptRoomShowsItsSeatsAndTakesLines()
        {
            var kept = ARoom("夜航电台", AnotherUser("主持阿远"));
            var host = AnotherUser("主持星星");
            var room = ARoom("星空唱吧", host);
            var (phone, me) = SignedIn.NewUser(fixture, "小航");
            // No wait queue kept by an earlier test: entering another room asks nothing.
            UiThread.Run(() => Voice.Helpers.Settings.HasLobbyRoomQueue = false);
            bool Member(Room lobby) { lock (fixture.Store.Gate) return fixture.Store.Lobbies[lobby.lobby_id].Members.Contains(me.user_id); }

            // A room from the home tab, kept by 返回.
            SignedIn.Pause();
            phone.Tap("夜航电台");
            SignedIn.WaitFor(phone, "主持阿远");
            SignedIn.Pause();
            phone.Tap("返回");
            SignedIn.WaitFor(phone, "floating button");

            // A room from the list (the desktop's room page) leaves the kept one, and shows its host, boss and other seats.
            phone.Tap("热门");
            SignedIn.WaitFor(phone, "page: LobbyRoomsPage");
            SignedIn.Pause();
            phone.Tap("星空唱吧");
            var screen = SignedIn.WaitFor(phone, "label: 主持星星").Replace("\r", "");
            Assert.Contains("label: 老板", screen);
            Assert.Contains("label: 8\n", screen);
            Until(() => Member(room) && !Member(kept));
            for (int i = 0; i < 50 && phone.Show().Contains("floating button"); i++)
                Thread.Sleep(100);
            Assert.DoesNotContain("floating button", phone.Show());

            // A line by the keyboard's send key, another by 发送.
            phone.Type("ChatEntry", "大家好\\n");
            SignedIn.WaitFor(phone, "row: 小航 | 大家好");
            phone.Type("ChatEntry", "今晚唱什么");
            phone.Tap("发送");
            SignedIn.WaitFor(phone, "row: 小航 | 今晚唱什么");
            Until(() => fixture.Store.Lobbies[room.lobby_id].Chat.Count == 2);

            // An alert over the page (赠送 with nobody chosen) leaves the user in the room: the next line is taken.
            SignedIn.Pause();
            phone.Tap("送礼");
            phone.Tap("赠送");
            SignedIn.WaitFor(phone, "请选择要赠送的人");
            phone.Tap("确定");
            phone.Type("ChatEntry", "还在房间\\n");
            SignedIn.WaitFor(phone, "row: 小航 | 还在房间");
            Until(() => fixture.Store.Lobbies[room.lobby_id].Chat.Count == 3 && Member(room));

            // The chat locked, the server refuses the next line: the page's send button says so.
            lock (fixture.Store.Gate)
                fixture.Store.Lobbies[room.lobby_id].chat_enable = 0;
            phone.Type("ChatEntry", "还在吗");
            phone.Tap("发送");
            SignedIn.WaitFor(phone, "button: 过于频繁");

            // 最小化 keeps the room: the floating button brings it back (the phone's room page), where a pull shows the line the
            // host's phone sent meanwhile; 退出 there leaves it.
            SignedIn.Pause();
            phone.Tap("最小化");
            SignedIn.WaitFor(phone, "page: LobbyRoomsPage");
            SignedIn.WaitFor(phone, "floating button");
            Assert.True(Member(room));
            lock (fixture.Store.Gate)
            {
                fixture.Store.Lobbies[room.lobby_id].Members.Add(host.user_id);
                fixture.Store.Sessions["host-token"] = host.user_id;
            }
            using var hostsPhone = new HttpClient { BaseAddress = new Uri(fixture.Url) };
            hostsPhone.DefaultRequestHeaders.Add("Authorization", "host-token");
            hostsPhone.PostAsync("message/sendlobbychat", new StringContent(JsonConvert.SerializeObject(new MessageData { User_id = host.user_id, User_name = "主持星星",
                Room = room.lobby_id.ToString(), Msg_type = Services.MessageService.MESSAGE_TYPE_ORDER_CHAT, Content = new MessageBody { Content = "小航还在吗" } }))).Wait();
            TapTheFloatingButton(phone);
            SignedIn.WaitFor(phone, "page: LobbyPage \"星空唱吧\"");
            phone.Pull(null);
            SignedIn.WaitFor(phone, "row: 主持星星 | 小航还在吗");
            SignedIn.Pause();
            phone.Tap("退出");
            Until(() => !Member(room));
        }

        [Fact]
        public void TheListRoomsGiftPanelAsksForATopUpAndItsQueuePageShowsWhoQueued()
        {
            var room = ARoom("月光小屋", AnotherUser("主持月月"));
            var (phone, _) = InAListRoom(room, "主持月月", "小帆", new Gift { product_id = 902, product_name = "小星星", product_type = 7, product_cost = 3, product_count = "[1]" });

            // The gift panel shows the receivers and the room's gifts; a gift to everyone on the seats, with no coins, asks for a top-up.
            SignedIn.Pause();
            phone.Tap("送礼");
            Assert.Contains("label: 全麦", SignedIn.WaitFor(phone, "label: 小星星"));
            phone.Tap("全麦");
            phone.Tap("小星星");
            SignedIn.WaitFor(phone, "您的小鱼干不足，请先充值");
            phone.Tap("取消");

            // A fresh panel: 赠送 with nobody chosen, the app's own words.
            SignedIn.Pause();
            phone.Tap("送礼");
            SignedIn.Pause();
            phone.Tap("送礼");
            phone.Tap("赠送");
            SignedIn.WaitFor(phone, "请选择要赠送的人");
            phone.Tap("确定");

            // Another user queued for the boss seat: 排麦 opens the queue page, its boss tab shows them.
            lock (fixture.Store.Gate)
                fixture.Store.Lobbies[room.lobby_id].BossWait.Add(AnotherUser("老板阿豪").user_id);
            SignedIn.Pause();
            phone.Tap("排麦");
            SignedIn.WaitFor(phone, "老板(1)");
            phone.Tap("老板(1)");
            SignedIn.WaitFor(phone, "| 老板阿豪 |");
        }

        [Fact]
        public void TheListRoomsGiftPanelListsAHostWhoAlsoSitsOnASeatOnce()
        {
            var host = AnotherUser("主持小溪");
            var room = ARoom("溪边小屋", host);
            lock (fixture.Store.Gate)
                fixture.Store.Lobbies[room.lobby_id].BossSeats[0] = host.user_id;
            var (phone, _) = InAListRoom(room, "主持小溪", "小川", new Gift { product_id = 906, product_name = "小月亮", product_type = 7, product_cost = 2, product_count = "[1]" });

            // The host on the boss seat too: the receivers between 全麦 and the 礼物 tab show them once.
            SignedIn.Pause();
            phone.Tap("送礼");
            var screen = SignedIn.WaitFor(phone, "label: 小月亮").Replace("\r", "");
            var receivers = screen.Substring(screen.IndexOf("label: 全麦"));
            receivers = receivers.Substring(0, receivers.IndexOf("label: 礼物"));
            Assert.Single(receivers.Split('\n'), line => line.Trim() == "label: 主持小溪");
        }

        [Fact]
        public void TheListRoomsRankingsShowWhoGaveAndWhoReceivedItsGifts()
        {
            var (phone, me) = InAListRoom(ARoom("花园小屋", AnotherUser("主持丹丹")), "主持丹丹", "小岚", new Gift { product_id = 903, product_name = "小太阳", product_type = 7, product_cost = 5, product_count = "[1]" });
            lock (fixture.Store.Gate)
                fixture.Store.Balances[me.user_id] = 20;

            // A gift to the host, then 榜单: the giver in 贡献榜, the receiver in 魅力榜, with the coins.
            SignedIn.Pause();
            phone.Tap("送礼");
            SignedIn.WaitFor(phone, "label: 小太阳");
            phone.Tap("全麦");
            phone.Tap("小太阳");
            Until(() => fixture.Store.Balances[me.user_id] == 15);
            SignedIn.Pause();
            phone.Tap("榜单");
            Assert.Contains("label: 1\n  label: 小岚\n  label: 5", SignedIn.WaitFor(phone, "label: 小岚").Replace("\r", ""));
            phone.Tap("魅力榜");
            Assert.Contains("label: 1\n  label: 主持丹丹\n  label: 5", SignedIn.WaitFor(phone, "label: 主持丹丹").Replace("\r", ""));
        }
    }
}
