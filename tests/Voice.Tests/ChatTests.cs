using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Launcher;
using Newtonsoft.Json;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using VoiceServer;
using Xamarin.Agora.Full.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Voice.Tests
{
    // Private chat, the 消息 tab with its badge and notices, the fans list.
    public class ChatTests : IClassFixture<ServerFixture>
    {
        readonly ServerFixture fixture;

        public ChatTests(ServerFixture fixture) => this.fixture = fixture;

        [Fact]
        public void ChatsWithAnotherUser()
        {
            var (phone, me) = SignedInOnTheMessageTab();
            var other = AnotherUser("小红");

            // The other user's line arrives through RTM: a row on the 消息 tab and the tab's badge.
            Deliver(other, me, "在吗");
            Assert.Contains("在吗", phone.Show());
            // Its time is read on the phone's own clock, whatever its zone.
            Assert.Contains($" {DateTimeOffset.FromUnixTimeSeconds(lastTime).LocalDateTime:HH:mm} |", phone.Show());
            Assert.Equal("1", Badge());

            SignedIn.Pause();
            phone.Tap("在吗");
            Assert.Contains("page: ChatPage", SignedIn.WaitFor(phone, "在吗"));
            Assert.Equal("小红", UiThread.Run(() => OnTop<ChatPage>().FindByName<Label>("TopBarTitle").Text));
            phone.Type("ChatEntry", "第一行");
            phone.Tap("发送");
            // The keyboard's send key sends too.
            phone.Type("ChatEntry", "第二行\\n");
            phone.Tap("tabEmojiIcon.png");
            phone.Tap("😀");
            phone.Tap("发送");

            SignedIn.WaitFor(phone, "😀");
            var cells = UiThread.Run(() => OnTop<ChatPage>().ViewModel.ChatListViewSource.Select(m => m.getTemplateSelector().CreateContent().GetType().Name + ":" + m.MessageData.Content.Content).ToList());
            Assert.Equal(new[] { "PrivateChatImcomingViewCell:在吗", "PrivateChatOutgoingViewCell:第一行", "PrivateChatOutgoingViewCell:第二行", "PrivateChatOutgoingViewCell:😀" }, cells);
            var stored = new SqlDB().GetPrivateChatMessageDescending(MessageService.GetMessageRoom(me.user_id, other.user_id), int.MaxValue, 0, -1).Select(m => m.Content.Content).Reverse();
            Assert.Equal(new[] { "在吗", "第一行", "第二行", "😀" }, stored);
            lock (fixture.Store.Gate)
                Assert.Equal(new[] { "第一行", "第二行", "😀" }, fixture.Store.ChatMessages.Where(m => m.user_id == me.user_id && m.to_user_id == other.user_id).Select(m => m.content.content));
        }

        [Fact]
        public void TheFirstOpeningShowsEachNewLineOnce()
        {
            var (phone, me) = SignedInOnTheMessageTab();
            var other = AnotherUser("小三");
            // Three lines that the other's app sent (message/sendchat) while this user was away: the tab fetches them.
            lock (fixture.Store.Gate)
                foreach (var (type, text, link) in new[] { ("", "三行", ""), (MessageService.BODY_TYPE_IMAGE_MESSAGE, "", "a.jpg"), (MessageService.BODY_TYPE_IMAGE_MESSAGE, "", "b.jpg") })
                    fixture.Store.ChatMessages.Add(new ChatMessage { user_id = other.user_id, to_user_id = me.user_id, msg_type = MessageService.MESSAGE_TYPE_CHAT, room = MessageService.GetMessageRoom(other.user_id, me.user_id), create_time = Now(), content = new MessageContent { type = type, content = text, link = link } });
            OpenFromTheMessageTab(phone, "小三", "b.jpg");
            // Feeding back the newest line receives every line before it too: none comes back.
            WaitUntil(() => { lock (fixture.Store.Gate) return fixture.Store.ChatMessages.Where(m => m.user_id == other.user_id).All(m => m.FedBackBy.Contains(me.user_id)); });

            // The first opening's two loads at once, in the order that showed lines twice: the server's
            // latest (the same lines) shows while the stored lines are read for the list, empty then.
            var stored = new SqlDB().GetPrivateChatMessageDescending(MessageService.GetMessageRoom(me.user_id, other.user_id), int.MaxValue, 0, -1).Reverse().ToList();
            UiThread.Run(() =>
            {
                var chat = OnTop<ChatPage>().ViewModel;
                chat.ChatListViewSource.Clear();
                foreach (var line in stored)
                    chat.ReceiveLatestChatMessageCommand.Execute(new MessageData(line));
                chat.LoadMessageFromClientDBCommand.Execute(true);
                Thread.Sleep(300); // it reads them meanwhile, off the UI thread
            });
            UiThread.WaitIdle(TimeSpan.FromSeconds(5));
            Assert.Equal(new[] { "", "a.jpg", "b.jpg" }, UiThread.Run(() => OnTop<ChatPage>().ViewModel.ChatListViewSource.Select(m => m.MessageData.Content.Link).ToList()));

            // A line older than those shown (the server's latest can hold one past the first page) goes above them.
            var older = new MessageData(stored[0]) { Content = new MessageBody { Content = "更早", Type = "", Link = "c.jpg" } };
            older.Create_time -= 60;
            UiThread.Run(() => OnTop<ChatPage>().ViewModel.ReceiveLatestChatMessageCommand.Execute(older));
            UiThread.WaitIdle(TimeSpan.FromSeconds(5));
            Assert.Equal(new[] { "c.jpg", "", "a.jpg", "b.jpg" }, UiThread.Run(() => OnTop<ChatPage>().ViewModel.ChatListViewSource.Select(m => m.MessageData.Content.Link).ToList()));
        }

        [Fact]
        public void SendsAPictureARecordingAndAGift()
        {
            var (phone, me, other) = InAChatWithAGiftOnSale(new Gift { product_id = 61, product_name = "棒棒糖", product_cost = 3, product_swf = "gift/lollipop.json" });

            // A picture from the phone's gallery (a JPEG), through the Android head's chat picker, uploaded and sent.
            SignedIn.Pause();
            phone.Tap("tabImageIcon.png");
            WaitUntil(() => Sent(me).Count == 1);
            Assert.EndsWith(".jpg", Sent(me)[0].content.link);
            // A recording: the record button held a little over a second, sent with the recorder's length.
            SignedIn.Pause();
            phone.Tap("tabVoiceIcon.png");
            Thread.Sleep(1100);
            phone.Hold("btn_Record", 1.2);
            WaitUntil(() => Sent(me).Count == 2);
            Assert.Equal("1", Sent(me)[1].content.fragment);
            SignedIn.WaitFor(phone, "1\"");
            // Let go within a second of the press: too fast, and the recording ends unsent.
            Thread.Sleep(1100);
            phone.Hold("btn_Record", 0.5);
            Assert.EndsWith("点击太快了", Plugin.Toast.CrossToastPopUp.Shown.Last());
            Assert.Equal("record stop", Voice.Droid.Services.DeviceLog.Calls.Last(c => c.StartsWith("record")));
            // A gift, paid from the balance.
            SignedIn.Pause();
            phone.Tap("tabGiftsIcon.png");
            SignedIn.WaitFor(phone, "棒棒糖");
            phone.Tap("棒棒糖");
            phone.Tap("赠送");
            WaitUntil(() => Sent(me).Count == 3);

            var kinds = new[] { MessageService.BODY_TYPE_IMAGE_MESSAGE, MessageService.BODY_TYPE_AUDIO_MESSAGE, MessageService.BODY_TYPE_GIFT_MESSAGE };
            Assert.Equal(kinds, Sent(me).Select(m => m.content.type));
            Assert.All(Sent(me).Take(2), m => Assert.StartsWith(fixture.Url + "oss/", m.content.link));
            lock (fixture.Store.Gate)
                Assert.Equal((7m, 3m, false), (fixture.Store.Balances[me.user_id], fixture.Store.Incomes[other.user_id], fixture.Store.Balances.ContainsKey(other.user_id)));
            WaitUntil(() => UiThread.Run(() => OnTop<ChatPage>().ViewModel.ChatListViewSource.Count) == 4);
            var cells = UiThread.Run(() => OnTop<ChatPage>().ViewModel.ChatListViewSource.Skip(1).Select(m => m.getTemplateSelector().CreateContent().GetType().Name).ToList());
            Assert.Equal(new[] { "PrivateChatOutgoingImageViewCell", "PrivateChatOutgoingAudioViewCell", "PrivateChatOutgoingGiftViewCell" }, cells);
            var stored = new SqlDB().GetPrivateChatMessageDescending(MessageService.GetMessageRoom(me.user_id, other.user_id), int.MaxValue, 0, -1).Select(m => m.Content.Type).Reverse().Skip(1);
            Assert.Equal(kinds, stored);

            // Tapping the picture opens it whole; tapping the gift plays it.
            var picture = Sent(me)[0].content.link;
            phone.Tap(picture + "?x-oss-process=image/resize,h_450,w_450,m_fill");
            SignedIn.WaitFor(phone, "page: BrowseChatImagePage");
            Assert.Equal(picture, ShownPicture());
            phone.Back();
            SignedIn.WaitFor(phone, "page: ChatPage");
            phone.Tap("送给对方一个[棒棒糖]");
            Assert.Equal("gift/lollipop.json", PlayedGift(phone));

            // Blocked (设置, its switch): a recording ends unsent when let go and at the time limit, whose
            // end, as the page's own handlers, runs on the main thread (it shows the block notice).
            phone.Back();
            SignedIn.Pause();
            phone.Tap("设置");
            SignedIn.WaitFor(phone, "page: ChatSettingsPage");
            phone.Tap("SwIson");
            SignedIn.WaitFor(phone, "switch [on]: SwIson");
            phone.Back();
            SignedIn.WaitFor(phone, "page: ChatPage");
            phone.Tap("tabVoiceIcon.png");
            var noticeOnMainThread = new List<bool>();
            UiThread.Run(() => OnTop<ChatPage>().ViewModel.PropertyChanged += (s, e) => { if (e.PropertyName == "OutGoingText") lock (noticeOnMainThread) noticeOnMainThread.Add(UiThread.IsCurrent); });
            Thread.Sleep(1100);
            phone.Hold("btn_Record", 1.2);
            Assert.Equal("record stop", Voice.Droid.Services.DeviceLog.Calls.Last(c => c.StartsWith("record")));
            ChatPage.VOICE_AUDIO_TIMEOUT_SECOND = 2;
            try
            {
                Thread.Sleep(1100);
                phone.Hold("btn_Record", 3);
            }
            finally
            {
                ChatPage.VOICE_AUDIO_TIMEOUT_SECOND = 60;
            }
            Assert.Equal("record stop", Voice.Droid.Services.DeviceLog.Calls.Last(c => c.StartsWith("record")));
            lock (noticeOnMainThread)
                Assert.Equal(new[] { true }, noticeOnMainThread.Distinct());
            Assert.Equal(3, Sent(me).Count);
        }

        [Fact]
        public void ReceivedGiftsPlayAndReceivedPicturesAndVideosOpen()
        {
            var (phone, me) = SignedInOnTheMessageTab();
            var other = AnotherUser("小影");
            // A gift that came while the chat was closed plays when it opens.
            Deliver(other, me, "", title: "玫瑰", type: MessageService.BODY_TYPE_GIFT_MESSAGE, link: "rose.png", extra: "gift/rose.json");
            SignedIn.Pause();
            phone.Tap("小影");
            Assert.Equal("gift/rose.json", PlayedGift(phone));
            phone.Back();
            // One that comes while it is open plays at once.
            Deliver(other, me, "", title: "跑车", type: MessageService.BODY_TYPE_GIFT_MESSAGE, link: "car.png", extra: "gift/car.json");
            Assert.Equal("gift/car.json", PlayedGift(phone));
            phone.Back();

            // A picture and a video from the other user: each opens its viewer.
            var picture = fixture.Url + "oss/chat/photo.jpg";
            var video = fixture.Url + "oss/chat/clip.mp4";
            Deliver(other, me, "", type: MessageService.BODY_TYPE_IMAGE_MESSAGE, link: picture);
            Deliver(other, me, "", type: MessageService.BODY_TYPE_VIDEO_MESSAGE, link: video);
            phone.Tap(picture + "?x-oss-process=image/resize,h_450,w_450,m_fill");
            SignedIn.WaitFor(phone, "page: BrowseChatImagePage");
            Assert.Equal(picture, ShownPicture());
            phone.Back();
            SignedIn.WaitFor(phone, "page: ChatPage");
            phone.Tap(video + "?x-oss-process=video/snapshot,t_1,f_jpg,w_150,m_fast,ar_auto");
            SignedIn.WaitFor(phone, "page: InfoVideoPage");
            var player = UiThread.Run(() => (FormsVideoLibrary.VideoPlayer)OnTop<InfoVideoPage>().FindByName("videoPlayer"));
            Assert.Equal(video, UiThread.Run(() => ((FormsVideoLibrary.UriVideoSource)player.Source).Uri));
        }

        [Fact]
        public void AGiftTheBalanceCannotPayIsNotSent()
        {
            var (phone, me, _) = InAChatWithAGiftOnSale(new Gift { product_id = 62, product_name = "跑车", product_cost = 300 });

            phone.Tap("tabGiftsIcon.png");
            SignedIn.WaitFor(phone, "跑车");
            phone.Tap("跑车");
            phone.Tap("赠送");

            Assert.Contains("小鱼干不足，请先充值", WaitForToast("小鱼干不足，请先充值"));
            Assert.Empty(Sent(me));
            SignedIn.WaitFor(phone, "来聊");
            Assert.Single(UiThread.Run(() => OnTop<ChatPage>().ViewModel.ChatListViewSource.ToList()));
            lock (fixture.Store.Gate)
                Assert.Equal(10m, fixture.Store.Balances[me.user_id]);
        }

        [Fact]
        public void TheMessageTabShowsTheLatestLinePerPartner()
        {
            var (phone, me) = SignedInOnTheMessageTab();
            var first = AnotherUser("阿一");
            var second = AnotherUser("阿二");
            // RTM stamps each line with the server's second: the lines come a second apart.
            Deliver(first, me, "早上好");
            Thread.Sleep(1000);
            Deliver(second, me, "下午好");
            Thread.Sleep(1000);
            Deliver(first, me, "晚上好");

            var rows = phone.Show().Split('\n').Where(l => l.Contains("row:")).ToList();
            Assert.Contains(rows, r => r.Contains("阿一") && r.Contains("晚上好") && r.Contains("| 2"));
            Assert.Contains(rows, r => r.Contains("阿二") && r.Contains("下午好") && r.Contains("| 1"));
            Assert.DoesNotContain(rows, r => r.Contains("早上好"));
            Assert.Equal("3", Badge());

            // Opening a chat reads its lines: the badge keeps the other partner's only.
            SignedIn.Pause();
            phone.Tap("晚上好");
            Assert.Contains("page: ChatPage", SignedIn.WaitFor(phone, "晚上好"));
            SignedIn.Pause();
            phone.Back();
            SignedIn.WaitFor(phone, "tabs:");
            Assert.Equal("1", Badge());
        }

        [Fact]
        public void SendingAnEmptyLineDoesNothing()
        {
            var (phone, me) = SignedInOnTheMessageTab();
            var other = AnotherUser("小明");
            Deliver(other, me, "你好");
            SignedIn.Pause();
            phone.Tap("你好");
            Assert.Contains("page: ChatPage", SignedIn.WaitFor(phone, "你好"));

            phone.Tap("发送");
            phone.Type("ChatEntry", "   ");
            phone.Tap("发送");

            Thread.Sleep(500);
            Assert.Single(UiThread.Run(() => OnTop<ChatPage>().ViewModel.ChatListViewSource.ToList()));
            lock (fixture.Store.Gate)
                Assert.DoesNotContain(fixture.Store.ChatMessages, m => m.user_id == me.user_id);
        }

        [Fact]
        public void ASystemMessageTheServerHoldsShowsInSystemMessages()
        {
            var (phone, me) = SignedInOnTheMessageTab();
            lock (fixture.Store.Gate)
                fixture.Store.Notices.Add(new ChatMessage { user_id = 0, to_user_id = me.user_id, msg_type = 1, create_time = Now(), content = new MessageContent { title = "维护通知", content = "今晚十点维护" } });

            OpenFromTheMessageTab(phone, "系统消息", "page: SystemMsgsPage");
            Assert.Contains("今晚十点维护", SignedIn.WaitFor(phone, "维护通知"));
            // Fed back: the server hands it out no more to this user.
            lock (fixture.Store.Gate)
                Assert.NotEmpty(fixture.Store.Notices.Single().FedBackBy);
        }

        [Fact]
        public void AnOlderSystemMessagePulledLaterGoesBelowTheNewerOne()
        {
            var (phone, me) = SignedInOnTheMessageTab();
            ChatMessage Notice(int time, string text) => new ChatMessage { user_id = 0, to_user_id = me.user_id, msg_type = 1, create_time = time, content = new MessageContent { title = "通知", content = text } };
            var newest = Now();
            lock (fixture.Store.Gate)
            {
                fixture.Store.Notices.Add(Notice(newest, "第三条通知"));
                fixture.Store.Notices.Add(Notice(newest - 100, "第一条通知"));
            }
            try
            {
                OpenFromTheMessageTab(phone, "系统消息", "page: SystemMsgsPage");
                SignedIn.WaitFor(phone, "第一条通知");

                lock (fixture.Store.Gate)
                    fixture.Store.Notices.Add(Notice(newest - 50, "第二条通知"));
                phone.Pull("SysListView");
                var screen = SignedIn.WaitFor(phone, "第二条通知");
                Assert.True(screen.IndexOf("第三条通知") < screen.IndexOf("第二条通知") && screen.IndexOf("第二条通知") < screen.IndexOf("第一条通知"), screen);
            }
            finally
            {
                // The class's other tests count the notices the server holds.
                lock (fixture.Store.Gate)
                    fixture.Store.Notices.RemoveAll(n => n.to_user_id == me.user_id);
            }
        }

        [Fact]
        public void AnInteractionNoticeShowsInInteractPage()
        {
            var (phone, me) = SignedInOnTheMessageTab();
            var fan = AnotherUser("点赞者");
            lock (fixture.Store.Gate)
                fixture.Store.Notices.Add(new ChatMessage { user_id = fan.user_id, to_user_id = me.user_id, msg_type = MessageService.MESSAGE_TYPE_INTERACTION, create_time = Now(), content = new MessageContent { title = "点赞", content = "赞了你的动态" } });

            OpenFromTheMessageTab(phone, "互动消息", "page: InteractPage");
            Assert.Contains("点赞者", SignedIn.WaitFor(phone, "赞了你的动态"));
            lock (fixture.Store.Gate)
                Assert.NotEmpty(fixture.Store.Notices.Single(n => n.to_user_id == me.user_id).FedBackBy);
        }

        [Fact]
        public void AnOlderInteractionNoticePulledLaterGoesBelowTheNewerOne()
        {
            var (phone, me) = SignedInOnTheMessageTab();
            var fan = AnotherUser("评论者");
            ChatMessage Notice(int time, string text) => new ChatMessage { user_id = fan.user_id, to_user_id = me.user_id, msg_type = MessageService.MESSAGE_TYPE_INTERACTION, create_time = time, content = new MessageContent { title = "评论", content = text } };
            var newest = Now();
            lock (fixture.Store.Gate)
            {
                fixture.Store.Notices.Add(Notice(newest, "第三条评论"));
                fixture.Store.Notices.Add(Notice(newest - 100, "第一条评论"));
            }
            try
            {
                OpenFromTheMessageTab(phone, "互动消息", "page: InteractPage");
                SignedIn.WaitFor(phone, "第一条评论");

                lock (fixture.Store.Gate)
                    fixture.Store.Notices.Add(Notice(newest - 50, "第二条评论"));
                phone.Pull("InteractListView");
                var screen = SignedIn.WaitFor(phone, "第二条评论");
                Assert.True(screen.IndexOf("第三条评论") < screen.IndexOf("第二条评论") && screen.IndexOf("第二条评论") < screen.IndexOf("第一条评论"), screen);
            }
            finally
            {
                // The class's other tests count the notices the server holds.
                lock (fixture.Store.Gate)
                    fixture.Store.Notices.RemoveAll(n => n.to_user_id == me.user_id);
            }
        }

        [Fact]
        public void AnOrderPushArrivesAsAMessageAndShowsInOrderPushPage()
        {
            var (phone, me) = SignedInOnTheMessageTab();
            var boss = AnotherUser("老板乙");
            Deliver(boss, me, "钻石段位 双排两局", MessageService.MESSAGE_TYPE_ORDER_PUSH, "王者荣耀陪玩");
            SignedIn.WaitFor(phone, "订单推送");
            Assert.Equal("1", Badge());

            SignedIn.Pause();
            phone.Tap("订单推送");
            SignedIn.WaitFor(phone, "page: OrderPushPage");
            Assert.Contains("钻石段位 双排两局", SignedIn.WaitFor(phone, "王者荣耀陪玩"));
            // Read: the tab's badge goes.
            SignedIn.Pause();
            phone.Back();
            SignedIn.WaitFor(phone, "tabs:");
            WaitUntil(() => string.IsNullOrEmpty(Badge()));
        }

        [Fact]
        public void ACompanionInAPremiumRoomGrabsThatRoomsOrder()
        {
            var (phone, me) = SignedInOnTheMessageTab();
            var boss = AnotherUser("老板庚");
            lock (fixture.Store.Gate)
                fixture.Store.OrderRooms[boss.user_id] = new OrderRoom { room_id = boss.user_id, BossId = boss.user_id };
            Deliver(boss, me, "再来一局", MessageService.MESSAGE_TYPE_ORDER_PUSH, "王者荣耀陪玩", "BODY_TYPE_ACCOMPANY", extra: boss.user_id.ToString(), displayTime: 600);
            // The companion is in that premium room already: its own order is still theirs to take.
            UiThread.Run(() => Voice.Helpers.Settings.HasEnjoyRoom = boss.user_id);
            try
            {
                SignedIn.WaitFor(phone, "订单推送");
                SignedIn.Pause();
                phone.Tap("订单推送");
                SignedIn.WaitFor(phone, "我要抢单");
                // Still in a chat room, the grab is refused; once out of it, the same button takes the order.
                UiThread.Run(() => Voice.Helpers.Settings.HasLobbyRoom = 1);
                SignedIn.Pause();
                phone.Tap("我要抢单");
                SignedIn.WaitFor(phone, "您正在聊天室，无法接单 [确定]");
                phone.Tap("确定");
                UiThread.Run(() => Voice.Helpers.Settings.HasLobbyRoom = 0);
                SignedIn.Pause();
                phone.Tap("我要抢单");
                SignedIn.WaitFor(phone, "page: BossOrdersPage");
                lock (fixture.Store.Gate)
                    Assert.Contains(fixture.Store.OrderRooms[boss.user_id].Queue, q => q.user_id == me.user_id);
                // Left as a user leaves it: the page no longer answers another room's creation.
                SignedIn.Pause();
                phone.Tap("更多");
                phone.Tap("离开房间");
                phone.Tap("确定");
                SignedIn.WaitFor(phone, "tabs:");
            }
            finally
            {
                UiThread.Run(() => { Voice.Helpers.Settings.HasEnjoyRoom = 0; Voice.Helpers.Settings.HasLobbyRoom = 0; });
            }
        }

        [Fact]
        public void TwoOrdersGrabbedBeforeEitherReplyEachGetTheirOwnResult()
        {
            var (phone, me) = SignedInOnTheMessageTab();
            var gone = AnotherUser("老板辛");
            var boss = AnotherUser("老板壬");
            lock (fixture.Store.Gate)
                fixture.Store.OrderRooms[boss.user_id] = new OrderRoom { room_id = boss.user_id, BossId = boss.user_id };
            // The first order's room is gone (its grab is refused), the second's takes the companion.
            Deliver(gone, me, "来一局", MessageService.MESSAGE_TYPE_ORDER_PUSH, "王者荣耀陪玩", "BODY_TYPE_ACCOMPANY", extra: gone.user_id.ToString(), displayTime: 600);
            Deliver(boss, me, "再来一局", MessageService.MESSAGE_TYPE_ORDER_PUSH, "王者荣耀陪玩", "BODY_TYPE_ACCOMPANY", extra: boss.user_id.ToString(), displayTime: 600);
            SignedIn.WaitFor(phone, "订单推送");
            SignedIn.Pause();
            phone.Tap("订单推送");
            SignedIn.WaitFor(phone, "我要抢单");
            // A slow network: the server answers neither grab until both are made.
            var held = new ManualResetEventSlim();
            var release = new ManualResetEventSlim();
            var server = Task.Run(() => { lock (fixture.Store.Gate) { held.Set(); release.Wait(); } });
            held.Wait();
            var taps = new List<Task>();
            try
            {
                for (int left = 1; left >= 0; left--)
                {
                    SignedIn.Pause();
                    taps.Add(Task.Run(() => phone.Tap("我要抢单")));
                    WaitUntil(() => phone.Show().Split("我要抢单").Length - 1 == left);
                }
            }
            finally
            {
                release.Set();
            }
            Task.WaitAll(taps.Append(server).ToArray());
            SignedIn.WaitFor(phone, "page: BossOrdersPage");
            SignedIn.Pause();
            phone.Tap("更多");
            phone.Tap("离开房间");
            phone.Tap("确定");
            SignedIn.WaitFor(phone, "tabs:");
            OpenFromTheMessageTab(phone, "订单推送", "page: OrderPushPage");
            var rows = SignedIn.WaitFor(phone, "没有抢到").Split('\n');
            Assert.Contains(rows, r => r.Contains("再来一局") && r.Contains("抢单成功"));
            Assert.Contains(rows, r => r.Contains("来一局") && !r.Contains("再来一局") && r.Contains("没有抢到"));
        }

        [Fact]
        public async Task AFollowAndAPaidOrderReachTheOpenMessageTabAtOnce()
        {
            var (phone, me) = SignedInOnTheMessageTab();
            // The fan's phone, as its app calls the server: a new user (his first profile without a picture),
            // a follow, then a paid order of the user's skill.
            using var fansPhone = new HttpClient { BaseAddress = new Uri(fixture.Url) };
            var fan = await SignedUp(fansPhone, "下单的粉丝");
            lock (fixture.Store.Gate)
            {
                fixture.Store.Balances[fan.user_id] = 50;
                fixture.Store.Skills.Add(new Skill { user_id = me.user_id, hobby_id = 1, hobby_name = "王者荣耀", hobby_price = 10, hobby_unit = "局", isaudit = 1 });
            }
            SignedIn.OnTheRelay(me);

            await fansPhone.GetStringAsync($"user/setuserfocus?to_user_id={me.user_id}");
            SignedIn.WaitFor(phone, "关注了你");
            WaitUntil(() => Badge() == "1");
            await fansPhone.GetStringAsync($"bill/createbill/room_id/0/gods_users/{me.user_id}/cs_user_id/0/product_id/1/product_count/1/start_time/0/credit_type/1/order_id//coupon_id/0");
            SignedIn.WaitFor(phone, "下单的粉丝 向你下单");
            WaitUntil(() => Badge() == "2");
            // 互动消息's first opening names the fan: the live notice carried his name and avatar.
            SignedIn.Pause();
            phone.Tap("互动消息");
            SignedIn.WaitFor(phone, "page: InteractPage");
            Assert.Contains("下单的粉丝 | 关注了你", SignedIn.WaitFor(phone, "关注了你"));
        }

        [Fact]
        public void TheFansListShowsWhoFollowsTheUser()
        {
            var (phone, me) = SignedInOnTheMessageTab();
            var fan = AnotherUser("粉丝甲");
            lock (fixture.Store.Gate)
                fixture.Store.Follows.Add(new Follow { user_id = fan.user_id, to_user_id = me.user_id, create_time = DateTime.Now });

            SignedIn.Pause();
            phone.Tap("InterestIcon2.png");
            SignedIn.WaitFor(phone, "page: FansPage");
            phone.Tap("我的粉丝");

            Assert.Contains("粉丝甲", SignedIn.WaitFor(phone, "粉丝甲"));
            Assert.Contains("+关注", phone.Show());
        }

        [Fact]
        public void VisitorsAndFootprintsComeFromOpenedProfiles()
        {
            var (phone, me) = SignedInOnTheMessageTab();
            var visitor = AnotherUser("访客丙");
            lock (fixture.Store.Gate)
                fixture.Store.Visits.Add(new Visit { user_id = visitor.user_id, to_user_id = me.user_id, create_time = DateTime.Now });

            phone.Tap("我的");
            SignedIn.Pause();
            phone.Tap("最近来访");
            SignedIn.WaitFor(phone, "page: VisitPage");
            SignedIn.WaitFor(phone, "访客丙");
            // Opening the visitor's profile leaves a footprint.
            SignedIn.Pause();
            phone.Tap("访客丙");
            SignedIn.WaitFor(phone, "page: AboutMePage");
            WaitUntil(() => { lock (fixture.Store.Gate) return fixture.Store.Visits.Any(v => v.user_id == me.user_id && v.to_user_id == visitor.user_id); });
            SignedIn.Pause();
            phone.Back();
            SignedIn.Pause();
            phone.Back();
            SignedIn.WaitFor(phone, "tabs:");
            SignedIn.Pause();
            phone.Tap("浏览足迹");
            SignedIn.WaitFor(phone, "page: FootprintPage");
            SignedIn.WaitFor(phone, "访客丙");

            // 清空 clears the footprints on the server; the visitor's own list keeps the visit.
            phone.Tap("清空");
            WaitUntil(() => !phone.Show().Contains("访客丙"));
            lock (fixture.Store.Gate)
                Assert.All(fixture.Store.Visits.Where(v => v.user_id == me.user_id), v => Assert.False(v.ShownToVisitor));
        }

        // --- helpers ---

        (Phone, User) SignedInOnTheMessageTab()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            phone.Tap("消息");
            SignedIn.WaitFor(phone, "page: InfoPage");
            return (phone, me);
        }

        // The 消息 tab shown anew (it reads the server's notices as it appears), then its row opened.
        static void OpenFromTheMessageTab(Phone phone, string row, string page)
        {
            phone.Tap("我的");
            phone.Tap("消息");
            SignedIn.WaitFor(phone, row);
            SignedIn.Pause();
            phone.Tap(row);
            SignedIn.WaitFor(phone, page);
        }

        // A user with 10 in the balance, in a chat that another user opened; the gift is on sale.
        (Phone, User, User) InAChatWithAGiftOnSale(Gift gift)
        {
            var (phone, me) = SignedInOnTheMessageTab();
            var other = AnotherUser("小李" + gift.product_id);
            gift.product_type = 2;
            gift.product_count = "[1]";
            lock (fixture.Store.Gate)
            {
                fixture.Store.Gifts.Add(gift);
                fixture.Store.Balances[me.user_id] = 10;
            }
            Deliver(other, me, "来聊");
            SignedIn.Pause();
            phone.Tap("来聊");
            SignedIn.WaitFor(phone, "page: ChatPage");
            return (phone, me, other);
        }

        User AnotherUser(string name)
        {
            lock (fixture.Store.Gate)
            {
                var user = new User { user_id = 40000 + fixture.Store.Users.Count + 1, user_name = "1370000" + fixture.Store.Users.Count.ToString("D4"), nick_name = name, avatar_url = name + ".png" };
                fixture.Store.Users.Add(user);
                return user;
            }
        }

        // A new user as his app signs up: the SMS code, code sign-in, the first profile with no picture chosen; the phone then calls as him.
        async Task<User> SignedUp(HttpClient phone, string name)
        {
            string mobile;
            lock (fixture.Store.Gate)
                mobile = "1350000" + fixture.Store.Users.Count.ToString("D4");
            await phone.GetStringAsync("user/sendmsg/type/1/mobile/" + mobile);
            var signIn = JsonConvert.DeserializeAnonymousType(await phone.GetStringAsync($"user/register/type/1/mmq/{mobile}/code/{SignedIn.CodeSentTo(fixture, mobile)}"), new { data = new { token = "" } });
            phone.DefaultRequestHeaders.Add("Authorization", signIn.data.token);
            await phone.GetStringAsync($"user/userinfoavatarupload?nickname={name}&birthdate=2000-01-01&sex=1&avatar=");
            lock (fixture.Store.Gate)
                return fixture.Store.Users.Single(u => u.user_name == mobile);
        }

        static int lastTime;

        static int Now() => lastTime = Math.Max(lastTime + 1, (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds());

        // A chat line as the other user's app sends it: base64 JSON of the message, to the peer.
        static void Deliver(User from, User to, string text, int? msgType = null, string title = "", string type = "", string link = "", string extra = "", int displayTime = 0)
        {
            var message = new MessageData
            {
                User_id = from.user_id, User_name = from.nick_name, User_avatar_url = from.avatar_url,
                To_user_id = to.user_id, To_user_name = to.nick_name, To_user_avatar_url = to.avatar_url,
                Msg_type = msgType ?? MessageService.MESSAGE_TYPE_CHAT, Room = MessageService.GetMessageRoom(from.user_id, to.user_id),
                Create_time = Now(), Display_time = displayTime,
                Content = new MessageBody { Content = text, Title = title, Type = type, Link = link, Fragment = "", Extra = extra },
            };
            var payload = Helper.EncodeBase64(JsonConvert.SerializeObject(message), "utf-8");
            UiThread.Run(() => ((AgoraServiceRTM)AgoraServiceRTM.Current).DeliverPeerMessage((uint)from.user_id, payload));
            UiThread.WaitIdle(TimeSpan.FromSeconds(5));
            Thread.Sleep(300);
            UiThread.WaitIdle(TimeSpan.FromSeconds(5));
        }

        List<ChatMessage> Sent(User me)
        {
            lock (fixture.Store.Gate)
                return fixture.Store.ChatMessages.Where(m => m.user_id == me.user_id).ToList();
        }

        static string WaitForToast(string text) => SignedIn.WaitForToast(text);

        static void WaitUntil(Func<bool> done) => SignedIn.WaitUntil(done);

        static string Badge() => UiThread.Run(() =>
        {
            var tabs = (TabbedPage)((NavigationPage)Application.Current.MainPage).RootPage;
            return Plugin.Badge.Abstractions.TabBadge.GetBadgeText(tabs.Children[1]);
        });

        // The picture BrowseChatImagePage shows (on top of the modal stack).
        static string ShownPicture() => UiThread.Run(() =>
        {
            var page = (BrowseChatImagePage)Application.Current.NavigationProxy.ModalStack.Last();
            return ((UriImageSource)((AbsoluteLayout)page.Content).Children.OfType<FFImageLoading.Forms.CachedImage>().Single().Source).Uri.ToString();
        });

        // The animation of the gift that GiftShowPage plays (a popup).
        static string PlayedGift(Phone phone)
        {
            SignedIn.WaitFor(phone, "page: GiftShowPage");
            return UiThread.Run(() => ((Lottie.Forms.AnimationView)Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Last().FindByName("animationView")).Animation);
        }

        static T OnTop<T>() where T : Page => (T)((NavigationPage)Application.Current.MainPage).CurrentPage;
    }
}
