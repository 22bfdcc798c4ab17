using System;
using System.Linq;
using System.Threading;
using Launcher;
using Voice.Droid.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using VoiceServer;
using Xunit;

namespace Voice.Tests
{
    // Tournaments, their group chat and earnings; reward videos and the backpack; guilds; invitations.
    public class MatchTests : IClassFixture<ServerFixture>
    {
        readonly ServerFixture fixture;

        public MatchTests(ServerFixture fixture) => this.fixture = fixture;

        [Fact]
        public void InvitingNewUsersClaimsTheirRewardAndExchangesItIntoTheWallet()
        {
            var (phone, me) = SignedIn.OnMyTab(fixture);
            lock (fixture.Store.Gate)
                fixture.Store.Promotions.Add(new InvitedUser { user_id = me.user_id, to_user_id = 901, to_user_name = "新朋友", join_reward = 25 });

            phone.Tap("邀请好友");
            Assert.Contains("label: 1人", WaitFor(phone, "新朋友"));
            phone.Tap("领取");
            WaitForToast("领取成功");
            Assert.Contains("可兑换金额：25元", WaitFor(phone, "未下单"));

            SignedIn.Pause();
            phone.Tap("兑换");
            WaitFor(phone, "恭喜您兑换成功");
            lock (fixture.Store.Gate)
                Assert.Equal(25, fixture.Store.Balances[me.user_id]);
        }

        [Fact]
        public void AnInvitedUsersFirstOrderGivesTheSecondRewardAndEndsTheRow()
        {
            var (phone, me) = SignedIn.OnMyTab(fixture);
            lock (fixture.Store.Gate)
                fixture.Store.Promotions.Add(new InvitedUser { user_id = me.user_id, to_user_id = 902, to_user_name = "老朋友", pay_num = 1, first_pay = 30, is_get_promotion = 1, pay_reward = 8 });

            phone.Tap("邀请好友");
            WaitFor(phone, "老朋友");
            phone.Tap("领取");
            WaitForToast("领取成功");
            Assert.Contains("可兑换金额：8元", WaitFor(phone, "已结束"));
        }

        [Fact]
        public void AnExchangeNeedsMoreThanTwentyYuanAndHappensOnceADay()
        {
            var (phone, me) = SignedIn.OnMyTab(fixture);
            lock (fixture.Store.Gate)
                fixture.Store.PromotionAccounts[me.user_id] = new PromotionAccount { money = 20 };
            phone.Tap("邀请好友");
            WaitFor(phone, "可兑换金额：20元");
            phone.Tap("兑换");
            WaitForToast("可兑换金额需要大于20元");

            lock (fixture.Store.Gate)
                fixture.Store.PromotionAccounts[me.user_id] = new PromotionAccount { money = 30, last_time = (int)DateTimeOffset.Now.ToUnixTimeSeconds() };
            SignedIn.Pause();
            phone.Tap("兑换");
            WaitForToast("每天最多可以兑换1次,请明日再来");
            lock (fixture.Store.Gate)
                Assert.False(fixture.Store.Balances.ContainsKey(me.user_id));
        }

        [Fact]
        public void AGuildInvitationIsAcceptedWithTheSmsCodeAndTheGuildShows()
        {
            var (phone, me) = OnTheInvitationOfAGuild(7, "星河公会");
            phone.Tap("获取验证码");
            phone.Type("lbCode", CodeSentTo(me));
            SignedIn.Pause();
            phone.Tap("加入公会");
            WaitForToast("您加入公会成功");
            lock (fixture.Store.Gate)
                Assert.Equal(7, fixture.Store.GuildMembers[me.user_id]);

            phone.Tap("完  成");
            phone.Back();
            phone.Tap("我的");
            SignedIn.Pause();
            phone.Tap("公会");
            Assert.Contains("完  成", WaitFor(phone, "page: SocietyPage \"星河公会\""));
        }

        [Fact]
        public void AWrongSmsCodeKeepsTheUserOutOfTheGuild()
        {
            var (phone, me) = OnTheInvitationOfAGuild(8, "晨星公会");
            phone.Tap("获取验证码");
            var code = CodeSentTo(me);
            phone.Type("lbCode", code == "0000" ? "1111" : "0000");
            SignedIn.Pause();
            phone.Tap("加入公会");
            Thread.Sleep(500);
            Assert.Contains("button: 加入公会", phone.Show());
            lock (fixture.Store.Gate)
                Assert.False(fixture.Store.GuildMembers.ContainsKey(me.user_id));
        }

        // The server holds a guild and its invitation of a new user; the user opens it from the system messages.
        (Phone, User) OnTheInvitationOfAGuild(int guild_id, string name)
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            lock (fixture.Store.Gate)
            {
                fixture.Store.Guilds.Add(new Society { guild_id = guild_id, guild_name = name, balance_rate = 30, balance_type = "1" });
                fixture.Store.GuildInvites.Add(new SocietyInvite { invite_id = guild_id * 10, guild_id = guild_id, user_id = me.user_id });
                fixture.Store.Notices.Add(new ChatMessage { to_user_id = me.user_id, msg_type = 1, create_time = (int)DateTimeOffset.Now.ToUnixTimeSeconds(), content = new MessageContent { type = "BODY_TYPE_GUILD_INVITE", content = name + "邀请您加入", extra = (guild_id * 10).ToString() } });
            }
            phone.Tap("消息");
            WaitFor(phone, "系统消息");
            SignedIn.Pause();
            phone.Tap("系统消息");
            WaitFor(phone, name + "邀请您加入");
            phone.Tap("点击查看");
            Assert.Contains("30%", WaitFor(phone, $"page: SocietyApplyPage \"{name}\""));
            SignedIn.Pause();
            return (phone, me);
        }

        [Fact]
        public void TheRewardVideoPageFindsNoAdAndOpensTheBackpackAndTheRecordsTheServerHolds()
        {
            var (phone, me) = SignedIn.OnMyTab(fixture);
            lock (fixture.Store.Gate)
            {
                fixture.Store.Backpack.Add(new Prize { user_id = me.user_id, reward_id = 31, reward_type = 0, reward_name = "玫瑰花", reward_num = 2 });
                fixture.Store.RewardRecords.Add(new PrizeRecord { user_id = me.user_id, reward_id = 31, reward_name = "抽中玫瑰花", create_time = "2026-12-01 10:00:00" });
            }

            phone.Tap("看视频享好礼");
            WaitFor(phone, "page: RewardVideoPage");
            // The site in the web view asks for a video; the ad SDK has none to show.
            phone.Web("show");
            Assert.Contains("union reward video: no ad", DeviceLog.Calls);

            phone.Web("backpack");
            Assert.Contains("page: MyBackpackPage", WaitFor(phone, "玫瑰花"));
            phone.Back();
            phone.Web("rewards");
            Assert.Contains("2026-12-01 10:00:00", WaitFor(phone, "抽中玫瑰花"));
        }

        [Fact]
        public void FragmentsAreCombinedOnlyOnceThereAreEnough()
        {
            var (phone, me) = SignedIn.OnMyTab(fixture);
            Prize fragments;
            lock (fixture.Store.Gate)
                fixture.Store.Backpack.Add(fragments = new Prize { user_id = me.user_id, reward_id = 41, reward_type = 5, reward_name = "耳机碎片", reward_num = 2, fragment_total = 5 });
            phone.Tap("我的集卡");
            WaitFor(phone, "耳机碎片");
            phone.Tap("合成");
            WaitFor(phone, "所需合成数量不足");
            phone.Tap("确定");

            lock (fixture.Store.Gate)
                fragments.reward_num = 6;
            phone.Back();
            SignedIn.Pause();
            phone.Tap("我的集卡");
            WaitFor(phone, "耳机碎片");
            phone.Tap("合成");
            WaitFor(phone, "已使用耳机碎片");
            phone.Tap("确定");
            lock (fixture.Store.Gate)
                Assert.Equal(1, fragments.reward_num);
        }

        [Fact]
        public void WhenTheOperatorsAdProviderFailsTheOtherOneIsAsked()
        {
            var (phone, _) = SignedIn.OnMyTab(fixture);
            lock (fixture.Store.Gate)
                fixture.Store.RewardAdType = 2;
            try
            {
                phone.Tap("看视频享好礼");
                WaitFor(phone, "page: RewardVideoPage");
                Thread.Sleep(500);
                int before = DeviceLog.Calls.Count;
                phone.Web("show");
                for (int i = 0; i < 50 && !DeviceLog.Calls.Skip(before).Contains("union reward video: no ad"); i++)
                    Thread.Sleep(100);
                Assert.Equal(new[] { "gdt reward video: no ad", "union init", "union reward video: no ad" }, DeviceLog.Calls.Skip(before).Where(c => c.Contains("gdt") || c.Contains("union")).Take(3));
            }
            finally
            {
                lock (fixture.Store.Gate)
                    fixture.Store.RewardAdType = 0;
            }
        }

        [Fact]
        public void TheTournamentSiteSellsATicketPaidFromTheBalance()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            lock (fixture.Store.Gate)
            {
                fixture.Store.Balances[me.user_id] = 10;
                fixture.Store.MatchProducts.Add(new MatchProductPrice { product_id = 5, product_name = "门票", price = 3 });
            }
            OnTheTournamentsPage(phone);

            phone.Web("pay={\"product_id\":5,\"product_count\":2,\"charge_type\":100,\"credit_type\":1}");
            WaitForServer(() => fixture.Store.MatchTickets.Any(t => t.user_id == me.user_id));
            lock (fixture.Store.Gate)
                Assert.Equal(4, fixture.Store.Balances[me.user_id]);
            Assert.Contains("page: MatchPage", phone.Show());
        }

        [Fact]
        public void ATicketTheBalanceCannotPayOpensTopUpAndAlipayLeavesItUnpaid()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            lock (fixture.Store.Gate)
            {
                fixture.Store.Balances[me.user_id] = 1;
                fixture.Store.MatchProducts.Add(new MatchProductPrice { product_id = 6, product_name = "决赛门票", price = 3 });
            }
            OnTheTournamentsPage(phone);
            phone.Web("pay={\"product_id\":6,\"product_count\":1,\"charge_type\":100,\"credit_type\":1}");
            WaitFor(phone, "page: TopUpPage");
            WaitForToast("小鱼干不足，请先充值");

            phone.Back();
            WaitFor(phone, "page: MatchPage");
            SignedIn.Pause();
            phone.Web("pay={\"product_id\":6,\"product_count\":1,\"charge_type\":100,\"credit_type\":3}");
            WaitForServer(() => fixture.Store.Charges.Any(c => c.user_id == me.user_id));
            for (int i = 0; i < 50 && !DeviceLog.Calls.Contains("alipay pay: not paid"); i++)
                Thread.Sleep(100);
            Assert.Contains("alipay pay: not paid", DeviceLog.Calls);
            lock (fixture.Store.Gate)
                Assert.Equal((1m, false), (fixture.Store.Balances[me.user_id], fixture.Store.MatchTickets.Any(t => t.user_id == me.user_id)));
        }

        [Fact]
        public void ThePromotionBalanceIsWithdrawnToAnAccountFromTheTournamentSite()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            lock (fixture.Store.Gate)
            {
                fixture.Store.MatchPromotionBalances[me.user_id] = 80;
                fixture.Store.Accounts.Add(new PayAccount { acc_id = 500 + me.user_id, user_id = me.user_id, pay_type = 2, card_no = "6222000033334444", card_username = "李四", card_bankname = "建设银行", card_phone = me.user_name });
            }
            OnTheTournamentsPage(phone);
            phone.Web("gotoPromotionWithdraw");
            WaitFor(phone, "page: MatchPromotionWithdrawDepositPage");
            WaitFor(phone, "label: 80.00");

            // The account is chosen once the page has loaded it into its picker.
            WaitFor(phone, "建设银行（4444)");
            phone.Type("pickerAccount", "建设银行（4444)");
            SignedIn.Pause();
            phone.Tap("全部提现");
            phone.Tap("获取验证码");
            phone.Type("lbCode", CodeSentTo(me));
            SignedIn.Pause();
            phone.Tap("立即提现");
            WaitFor(phone, "确认提现至 银行卡?");
            phone.Tap("确定");
            // The page closes itself and opens the progress of the withdrawal.
            WaitForServer(() => fixture.Store.Withdrawals.Any(w => w.user_id == me.user_id));
            WaitFor(phone, "page: WithdrawDepositSliderPage");
            lock (fixture.Store.Gate)
            {
                var bill = fixture.Store.Withdrawals.Single(w => w.user_id == me.user_id);
                Assert.Equal((80m, 7, "6222000033334444"), (bill.amount, bill.trade_type, bill.card_no));
                Assert.Equal(0, fixture.Store.MatchPromotionBalances[me.user_id]);
            }
        }

        [Fact]
        public void APromotionAmountThatIsNoNumberGetsTheFormatMessage()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            lock (fixture.Store.Gate)
            {
                fixture.Store.MatchPromotionBalances[me.user_id] = 80;
                fixture.Store.Accounts.Add(new PayAccount { acc_id = 500 + me.user_id, user_id = me.user_id, pay_type = 2, card_no = "6222000055556666", card_username = "王五", card_bankname = "建设银行", card_phone = me.user_name });
            }
            OnTheTournamentsPage(phone);
            phone.Web("gotoPromotionWithdraw");
            WaitFor(phone, "建设银行（6666)");
            phone.Type("pickerAccount", "建设银行（6666)");
            // A lone decimal point, then the return key (the entry loses focus).
            phone.Type("lbAmount", ".\\n");
            Assert.Equal("toast message (Long): 请输入整数或者两位小数", Plugin.Toast.CrossToastPopUp.Shown.Last());
            Assert.Contains("entry: lbAmount [0.00] \n", phone.Show().Replace("\r", ""));
        }

        [Fact]
        public void TheTournamentBillsTheServerHoldsAreListedByKind()
        {
            var (phone, me) = SignedIn.OnMyTab(fixture);
            lock (fixture.Store.Gate)
            {
                fixture.Store.MatchLogs.Add(new WalletBill { user_id = me.user_id, order_id = "ML1", order_type = -1, amount = 50, create_time = DateTime.Now.AddHours(-2), bill_desc = "比赛奖金", plus_minus = "+50" });
                fixture.Store.MatchLogs.Add(new WalletBill { user_id = me.user_id, order_id = "ML2", order_type = 1, amount = 5, create_time = DateTime.Now.AddHours(-1), bill_desc = "报名费", plus_minus = "-5" });
            }
            phone.Tap("我的钱包");
            WaitFor(phone, "page: MyWalletPage");
            SignedIn.Pause();
            // MyWalletPage's gameMatchEarnings_Tapped, which no view of its XAML hands on.
            UiThread.Run(() => typeof(Voice.Views.MyWalletPage).GetMethod("gameMatchEarnings_Tapped", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(OnTop(), new object[] { null, EventArgs.Empty }));
            Assert.Contains("比赛奖金", WaitFor(phone, "报名费"));

            SignedIn.Pause();
            phone.Tap("比赛收入");
            Thread.Sleep(500);
            var income = phone.Show();
            Assert.Contains("+50", income);
            Assert.DoesNotContain("报名费", income);
        }

        [Fact]
        public void TheTournamentSiteOpensAGroupChatWhereTheUserChats()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            Room room;
            lock (fixture.Store.Gate)
            {
                room = new Room { lobby_id = 900 + fixture.Store.Rooms.Count, lobby_name = "吃鸡交流群", room_type = 1, category = "比赛" };
                fixture.Store.Rooms.Add(room);
                fixture.Store.Lobbies[room.lobby_id] = new LobbyState { Room = room };
            }
            EnterGroupChat(phone, me, room);

            // 表情 shows the emoji; a tap puts one in the line.
            phone.Tap("表情");
            WaitFor(phone, "😀");
            phone.Tap("😀");
            WaitFor(phone, "entry: ChatEntry [说点什么] 😀");

            // The page takes one line a second (Helper.IsFastClick(1000)).
            Thread.Sleep(1100);
            phone.Type("ChatEntry", "今晚八点开黑");
            phone.Tap("发送");
            WaitForServer(() => fixture.Store.Lobbies[room.lobby_id].Chat.Any(c => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(c)).Contains("今晚八点开黑")));
            WaitFor(phone, "今晚八点开黑");

            // With the group's chat locked by its host, the next line is refused and shows nowhere.
            lock (fixture.Store.Gate)
                fixture.Store.Lobbies[room.lobby_id].chat_enable = 0;
            Thread.Sleep(1100);
            phone.Type("ChatEntry", "还能说话吗");
            phone.Tap("发送");
            WaitForToast("发送失败");
            Assert.DoesNotContain("还能说话吗", phone.Show());
        }

        [Fact]
        public void TheGroupChatsDetailsShowItsNoticeAndMembersWhomTheUserFollows()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            Room room;
            User member;
            lock (fixture.Store.Gate)
            {
                member = new User { user_id = 70000 + fixture.Store.Users.Count, user_name = "13900000" + fixture.Store.Users.Count.ToString("D3"), nick_name = "老李", avatar_url = "" };
                fixture.Store.Users.Add(member);
                room = new Room { lobby_id = 970 + fixture.Store.Rooms.Count, lobby_name = "决赛群", room_type = 1, category = "比赛" };
                fixture.Store.Rooms.Add(room);
                fixture.Store.Lobbies[room.lobby_id] = new LobbyState { Room = room, notice = "周六晚八点决赛" };
                fixture.Store.Lobbies[room.lobby_id].Members.Add(member.user_id);
            }
            EnterGroupChat(phone, me, room);

            SignedIn.Pause();
            phone.Tap("更多");
            Assert.Contains("周六晚八点决赛", WaitFor(phone, "page: MatchChatDetailPage"));
            phone.Tap("聊天室成员");
            WaitFor(phone, "page: MatchUserListPage");
            WaitFor(phone, "老李");
            phone.Tap("关注");
            WaitForServer(() => fixture.Store.Follows.Any(f => f.user_id == me.user_id && f.to_user_id == member.user_id));
        }

        [Fact]
        public void AMatchRoomIsSharedIntoAGroupChatTheUserEntered()
        {
            var (phone, me) = SignedIn.NewUser(fixture);
            Room room;
            lock (fixture.Store.Gate)
            {
                room = new Room { lobby_id = 950 + fixture.Store.Rooms.Count, lobby_name = "四排开黑群", room_type = 1, category = "比赛" };
                fixture.Store.Rooms.Add(room);
                fixture.Store.Lobbies[room.lobby_id] = new LobbyState { Room = room };
            }
            EnterGroupChat(phone, me, room);
            phone.Back();
            WaitFor(phone, "page: MatchPage");
            SignedIn.Pause();

            phone.Web("shareMathRoomInfo|roomname=决赛房|qufu=QQ区|leixing=四排|moshi=经典模式|room_id=77|roomurl=match/room/77|sharecontent=来战|match_id=" + me.user_id);
            WaitFor(phone, "分享到");
            phone.Tap("聊天室");
            WaitFor(phone, "page: MatchChatSelectPage");
            WaitFor(phone, "四排开黑群");
            SignedIn.Pause();
            phone.Tap("四排开黑群");
            WaitFor(phone, "button: 分享");
            phone.Tap("分享");
            WaitForServer(() => fixture.Store.Lobbies[room.lobby_id].Chat.Any(c => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(c)).Contains("决赛房")));
            WaitFor(phone, "分享成功");
        }

        [Fact]
        public void TournamentWinningsAskForTheIdFirstAndAWrongNumberIsRefused()
        {
            var (phone, me) = SignedIn.OnMyTab(fixture);
            OnTheIdPage(phone);

            phone.Type("lb_Idname", "王五");
            phone.Type("lb_Idcard", "12345");
            phone.Tap("确定");
            WaitFor(phone, "身份证格式错误");
            phone.Tap("confirm");

            phone.Type("lb_Idcard", "11010119900101123X");
            SignedIn.Pause();
            phone.Tap("确定");
            WaitFor(phone, "page: BindIDsucPage");
            lock (fixture.Store.Gate)
                Assert.Equal(("王五", "11010119900101123X"), fixture.Store.Identities.Where(i => i.user_id == me.user_id).Select(i => (i.identityname, i.identitycard)).Single());
            // The page shows the name masked, as the card number.
            Assert.DoesNotContain("王五", WaitFor(phone, "*五"));
        }

        [Fact]
        public void ALongNameIsShownMaskedOnceTheIdIsBound()
        {
            var (phone, _) = SignedIn.OnMyTab(fixture);
            OnTheIdPage(phone);

            phone.Type("lb_Idname", "ChristinaWang");
            phone.Type("lb_Idcard", "11010119900101123X");
            SignedIn.Pause();
            phone.Tap("确定");
            WaitFor(phone, "page: BindIDsucPage");
            // Letters are masked as digits are: 3 in front and 4 at the end of the name stay, 4 and 4 of the card number.
            var screen = WaitFor(phone, "label: Chr******Wang");
            Assert.Contains("label: 1101**********123X", screen);
        }

        // Nothing on the phone's screens hands on HomePage's GoMatch_Tapped (the home page's match entries are hidden and
        // MainTabbedPage holds no MatchPage tab for the JUMPTOPAGE message): the test runs that handler on the home tab.
        // Enters the group chat through the tournament site's matchgroupchat command.
        void EnterGroupChat(Phone phone, User me, Room room)
        {
            OnTheTournamentsPage(phone);
            phone.Web($"matchgroupchat|groupid={room.lobby_id}|gameid=1");
            WaitFor(phone, "page: MatchChatPage");
            WaitForServer(() => fixture.Store.Lobbies[room.lobby_id].Members.Contains(me.user_id));
        }

        static void OnTheTournamentsPage(Phone phone)
        {
            UiThread.Run(() =>
            {
                var home = ((TabbedPage)OnTop()).Children.OfType<Voice.Views.HomePage>().Single();
                typeof(Voice.Views.HomePage).GetMethod("GoMatch_Tapped", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(home, new object[] { home, EventArgs.Empty });
            });
            WaitFor(phone, "page: MatchPage");
            SignedIn.Pause();
        }

        void WaitForServer(Func<bool> done)
        {
            for (int i = 0; i < 50; i++)
            {
                lock (fixture.Store.Gate)
                    if (done())
                        return;
                Thread.Sleep(100);
            }
            throw new TimeoutException("the server was not called");
        }

        // The SMS code that user/sendmsg made for the user's number, once it is there.
        string CodeSentTo(User me)
        {
            for (int i = 0; i < 50; i++)
            {
                lock (fixture.Store.Gate)
                    if (fixture.Store.SmsCodes.TryGetValue(me.user_name, out var code))
                        return code;
                Thread.Sleep(100);
            }
            throw new TimeoutException("no SMS code was sent to " + me.user_name);
        }

        static Page OnTop() => ((NavigationPage)Application.Current.MainPage).CurrentPage;

        // From 我的, the wallet's tournament exchange (MyWalletPage's btnGameMatchEXChange_Clicked, which no view of its XAML
        // hands on): no ID yet, so BindIDPage.
        static void OnTheIdPage(Phone phone)
        {
            phone.Tap("我的钱包");
            WaitFor(phone, "page: MyWalletPage");
            SignedIn.Pause();
            UiThread.Run(() => typeof(Voice.Views.MyWalletPage).GetMethod("btnGameMatchEXChange_Clicked", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(OnTop(), new object[] { null, EventArgs.Empty }));
            WaitFor(phone, "page: BindIDPage");
        }

        static string WaitFor(Phone phone, string text) => SignedIn.WaitFor(phone, text);

        static void WaitForToast(string text)
        {
            for (int i = 0; i < 50 && !Plugin.Toast.CrossToastPopUp.Shown.Any(t => t.EndsWith(": " + text)); i++)
                Thread.Sleep(100);
            Assert.Contains(Plugin.Toast.CrossToastPopUp.Shown, t => t.EndsWith(": " + text));
        }
    }
}
