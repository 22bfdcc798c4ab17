// The tournaments' (match/..., their bills, promotion withdrawals, ID binding and group chat lines),
// reward videos' (video/...), guild (guild/...) and invitation (user/...promotion...) calls: tickets,
// invited users and their rewards, guilds and invitations, the backpack of prizes and its records,
// all from the in-memory Store.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using static VoiceServer.UserEndpoints;

namespace VoiceServer
{
    static class MatchEndpoints
    {
        public static void Map(WebApplication app)
        {
            MapPromotions(app);
            MapGuilds(app);
            MapRewards(app);
            MapTournaments(app);
            // A line of a tournament group chat, kept with the lobby's chat as message/sendlobbychat keeps it; a match room is
            // also shared into a group chat the user is not in (MatchChatSelectPage).
            app.MapPost("/message/sendlobbychatbyredis/lobby_id/{lobby_id:int}/totalmilliseconds/{totalmilliseconds:long}", async (int lobby_id, long totalmilliseconds, HttpRequest request, Store store) =>
            {
                var body = await new System.IO.StreamReader(request.Body, System.Text.Encoding.UTF8).ReadToEndAsync();
                lock (store.Gate)
                {
                    var me = UserEndpoints.UserOf(request, store);
                    if (me == null || !store.Lobbies.TryGetValue(lobby_id, out var lobby))
                        return Results.Json(Store.Reply(null, 0, "房间不存在"));
                    return Results.Json(RoomEndpoints.Said(lobby, me, body, store));
                }
            });
        }

        // 比赛: tickets the tournament site sells (its pay= command), paid from the balance (小鱼干, credit_type 1) or the
        // spoils (战利品, the income, credit_type 4); WeChat (2) and Alipay (3) make an order that stays unpaid.
        static void MapTournaments(WebApplication app)
        {
            app.MapGet("/match/buyticket/charge_type/{charge_type:int}/product_id/{product_id:int}/product_count/{product_count:int}/credit_type/{credit_type:int}",
                (int charge_type, int product_id, int product_count, int credit_type, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var product = store.MatchProducts.FirstOrDefault(p => p.product_id == product_id);
                if (product == null || product_count <= 0)
                    return Store.Reply(null, 0, "商品不存在");
                var cost = product.price * product_count;
                if (credit_type == 1 || credit_type == 4)
                {
                    var purse = credit_type == 1 ? store.Balances : store.Incomes;
                    if (purse.GetValueOrDefault(me.user_id) < cost)
                        return Store.Reply(null, 0, credit_type == 1 ? "小鱼干不足" : "战利品不足");
                    purse[me.user_id] -= cost;
                    store.MatchTickets.Add(new MatchTicket { user_id = me.user_id, product_id = product_id, product_count = product_count, credit_type = credit_type });
                    return Store.Reply("");
                }
                var order = new Charge { order_id = "M" + DateTime.Now.ToString("yyyyMMddHHmmss") + store.Charges.Count.ToString("D4"), user_id = me.user_id, amount = cost, credit_type = credit_type };
                store.Charges.Add(order);
                return Store.Reply(order.order_id);
            }));

            // Base: binds the user's ID (name and number) for withdrawing tournament winnings; once bound it stays.
            app.MapGet("/user/setidcard", (string idname, string idcard, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                if (string.IsNullOrWhiteSpace(idname) || string.IsNullOrWhiteSpace(idcard))
                    return Store.Reply(null, 0, "请填写身份信息");
                if (store.Identities.Any(i => i.user_id == me.user_id))
                    return Store.Reply(null, 0, "身份已绑定");
                store.Identities.Add(new Identity { user_id = me.user_id, isbindcard = 1, identityname = idname, identitycard = idcard, identycard_front = "", identycard_back = "" });
                return Store.Reply(null);
            }));

            // UserBill: the user's tournament bills (比赛明细), newest first; type -100 all, else that kind (-1 income, 1 spending, 2 withdrawal).
            app.MapGet("/match/getuserlogs", (int type, int pageindex, int pagesize, HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(store.MatchLogs.Where(b => b.user_id == me.user_id && (type == -100 || b.order_type == type)).OrderByDescending(b => b.create_time)
                    .Skip(pageindex * pagesize).Take(pagesize).ToList())));

            // Pay: a withdrawal of the promotion balance (trade_type 7) to one of the user's accounts, with the SMS code
            // last sent to the user's number; data is the new order id.
            app.MapGet("/bill/creatematchwithdrawpromotion", (int trade_type, decimal amount, int charge_fee, decimal amount_get, string card_no, string card_username, string code, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var balance = store.MatchPromotionBalances.GetValueOrDefault(me.user_id);
                if (amount <= 0 || amount > balance)
                    return Store.Reply("", -302, "余额不足");
                var account = store.Accounts.FirstOrDefault(a => a.user_id == me.user_id && a.card_no == card_no);
                if (account == null)
                    return Store.Reply("", -303, "请选择提现账户");
                if (string.IsNullOrEmpty(code) || !store.SmsCodes.TryGetValue(me.user_name ?? "", out var sent) || sent != code)
                    return Store.Reply("", -301, "验证码错误");
                store.SmsCodes.Remove(me.user_name);
                store.MatchPromotionBalances[me.user_id] = balance - amount;
                var withdrawal = new Withdrawal
                {
                    order_id = "W" + DateTime.Now.ToString("yyyyMMddHHmmss") + store.Withdrawals.Count.ToString("D4"), user_id = me.user_id, status = -3,
                    create_time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), amount_ori = balance, amount = amount, amount_get = amount_get, charge_fee = charge_fee,
                    trade_type = trade_type, pay_type = account.pay_type, card_no = card_no, card_username = card_username, tradeno = "",
                };
                store.Withdrawals.Add(withdrawal);
                return Store.Reply(withdrawal.order_id);
            }));
        }

        // 拉新: the users the signed-in user invited, the rewards claimed for them, and the exchange of the total into the wallet.
        static void MapPromotions(WebApplication app)
        {
            // Promotions: the invited users, a page at a time.
            app.MapGet("/user/getuserpromotions/pageindex/{pageindex:int}/pagesize/{pagesize:int}", (int pageindex, int pagesize, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var mine = store.Promotions.Where(p => p.user_id == me.user_id).ToList();
                return Store.ListReply(mine.Skip(pageindex * pagesize).Take(pagesize).ToList(), mine.Count);
            }));

            // PromotionsStat: how many joined and paid, what may be exchanged, what was claimed and exchanged in all.
            app.MapGet("/user/getuserpromotionstat", (HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var mine = store.Promotions.Where(p => p.user_id == me.user_id).ToList();
                var account = PromotionAccountOf(me, store);
                return Store.Reply(new
                {
                    join_user = mine.Count, pay_num = mine.Count(p => p.pay_num > 0), account.money, money_left = account.money,
                    account.last_time, account.receive_money, account.money_total,
                });
            }));

            // Claims the reward for one invited user: the joining reward while they have not paid, else the first-order reward, once each.
            app.MapGet("/user/receivepromotion/to_user_id/{to_user_id:int}", (int to_user_id, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var promotion = store.Promotions.FirstOrDefault(p => p.user_id == me.user_id && p.to_user_id == to_user_id);
                decimal reward;
                if (promotion != null && promotion.pay_num == 0 && promotion.is_get_promotion == 0)
                {
                    promotion.is_get_promotion = 1;
                    reward = promotion.join_reward;
                }
                else if (promotion != null && promotion.pay_num > 0 && promotion.is_get_pay == 0)
                {
                    promotion.is_get_pay = 1;
                    reward = promotion.pay_reward;
                }
                else
                    return Store.Reply(null, 0, "没有可领取的奖励");
                promotion.promotion_total += reward;
                var account = PromotionAccountOf(me, store);
                account.money += reward;
                account.money_total += reward;
                return Store.ListReply(new List<InvitedUser> { promotion });
            }));

            // BaseInt: exchanges what may be exchanged into the wallet; -8 for 20 yuan or less, -9 for a second time in a day.
            app.MapGet("/user/exchangepromotion", (HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var account = PromotionAccountOf(me, store);
                if (account.money <= 20)
                    return Store.Reply(-8);
                var now = DateTimeOffset.Now;
                if (account.last_time > 0 && DateTimeOffset.FromUnixTimeSeconds(account.last_time).ToLocalTime().Date == now.Date)
                    return Store.Reply(-9);
                store.Balances[me.user_id] = store.Balances.GetValueOrDefault(me.user_id) + account.money;
                store.WalletBills.Add(new WalletBill { user_id = me.user_id, order_id = "P" + now.ToString("yyyyMMddHHmmss"), order_type = 1, amount = account.money, create_time = now.LocalDateTime, bill_desc = "拉新奖励兑换", plus_minus = "+" + account.money });
                account.receive_money += account.money;
                account.money = 0;
                account.last_time = (int)now.ToUnixTimeSeconds();
                return Store.Reply(1);
            }));
        }

        static PromotionAccount PromotionAccountOf(User me, Store store)
        {
            if (!store.PromotionAccounts.TryGetValue(me.user_id, out var account))
                store.PromotionAccounts[me.user_id] = account = new PromotionAccount();
            return account;
        }

        // 公会: the guilds, their invitations, and who is in which guild.
        static void MapGuilds(WebApplication app)
        {
            // UserIndex: the user's record with the guild the user is in (0 for none).
            app.MapGet("/user/getuserindex", (HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(new { user_id = me.user_id.ToString(), me.user_name, me.nick_name, guild_id = store.GuildMembers.GetValueOrDefault(me.user_id) })));

            // Guild: the user's guild, or one guild by id.
            app.MapGet("/guild/getuserguild", (HttpRequest request, Store store) => Signed(request, store, me =>
                GuildReply(store, store.GuildMembers.GetValueOrDefault(me.user_id))));
            app.MapGet("/user/getguild", (int gid, HttpRequest request, Store store) => Signed(request, store, me => GuildReply(store, gid)));

            // GuildInvite: an invitation sent to the user, with its guild.
            app.MapGet("/guild/getguildinvite", (int invid, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var invite = store.GuildInvites.FirstOrDefault(i => i.invite_id == invid && i.user_id == me.user_id);
                var guild = store.Guilds.FirstOrDefault(g => g.guild_id == invite?.guild_id);
                if (guild == null)
                    return Store.Reply(null, 0, "邀请不存在");
                return Store.Reply(new { invite.invite_id, guild.guild_id, guild.guild_name, guild.user_id, guild.balance_rate, guild.balance_type });
            }));

            // BaseInt: 1 once the user, with the SMS code sent to the user's number (user/sendmsg), accepts the invitation.
            app.MapGet("/guild/joinguild", (int invid, int accept, string code, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var invite = store.GuildInvites.FirstOrDefault(i => i.invite_id == invid && i.user_id == me.user_id);
                if (invite == null)
                    return Store.Reply(0, 0, "邀请不存在");
                if (!store.SmsCodes.TryGetValue(me.user_name, out var sent) || sent != code)
                    return Store.Reply(0, 0, "验证码错误");
                store.SmsCodes.Remove(me.user_name);
                if (accept != 1)
                    return Store.Reply(0);
                store.GuildMembers[me.user_id] = invite.guild_id;
                store.GuildInvites.Remove(invite);
                return Store.Reply(1);
            }));
        }

        static object GuildReply(Store store, int guild_id)
        {
            var guild = store.Guilds.FirstOrDefault(g => g.guild_id == guild_id);
            return guild == null ? Store.Reply(null, 0, "没有公会") : Store.Reply(guild);
        }

        // 看视频: the ad provider to use, the ad clicks, the prizes in the user's backpack and the records of prizes won.
        static void MapRewards(WebApplication app)
        {
            // BaseInt: the ad provider the operator set (1 Union, 2 GDT; 0 leaves the app's choice).
            app.MapGet("/video/config", (Store store) =>
            {
                lock (store.Gate)
                    return Results.Json(Store.Reply(store.RewardAdType));
            });
            // BaseInt: a click on a reward video is recorded; answers the provider to use next.
            app.MapGet("/match/clickreward/type/{type:int}/trans_id/{trans_id}", (int type, string trans_id, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                store.AdClicks.Add((me.user_id, type, trans_id));
                return Store.Reply(store.RewardAdType);
            }));

            // RewardPackage: the user's prizes; reward_type -1 all.
            app.MapGet("/video/mypackage/reward_type/{reward_type:int}", (int reward_type, HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(store.Backpack.Where(r => r.user_id == me.user_id && r.reward_num > 0 && (reward_type < 0 || r.reward_type == reward_type)).ToList())));

            // RewardBills: the prizes the user won, newest first, a page at a time.
            app.MapGet("/video/rewardbills/pageindex/{pageindex:int}/pagesize/{pagesize:int}", (int pageindex, int pagesize, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var mine = store.RewardRecords.Where(r => r.user_id == me.user_id).Reverse().ToList();
                return Store.ListReply(mine.Skip(pageindex * pagesize).Take(pagesize).ToList(), mine.Count);
            }));

            // BaseString: uses a prize (fragments are combined once there are fragment_total of them); the text tells what happened.
            // With to_reward_id, the dress-up page exchanges fragments for that frame.
            app.MapGet("/video/use/reward_id/{reward_id:int}/to_reward_id/{to_reward_id:int}", (int reward_id, int to_reward_id, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                if (to_reward_id != 0)
                    return Exchange(store, me, reward_id, to_reward_id);
                var reward = store.Backpack.FirstOrDefault(r => r.user_id == me.user_id && r.reward_id == reward_id && r.reward_num > 0);
                if (reward == null)
                    return Store.Reply("奖品不存在", 0);
                var used = Math.Max(reward.fragment_total, 1);
                if (reward.reward_num < used)
                    return Store.Reply("所需合成数量不足", 0);
                reward.reward_num -= used;
                return Store.Reply("已使用" + reward.reward_name);
            }));
        }

        // A headchip (cardchip) frame costs product_desc fragments of the head (card) kind: fragments are
        // prizes of reward_type 1 with product_usetype 6 (7). The frame goes into the backpack as a prize of
        // reward_type 6 (7) whose reward_id is the frame's product_id. A refusal's text is empty: the page
        // takes any longer text for done.
        static object Exchange(Store store, User me, int reward_id, int to_reward_id)
        {
            var frame = store.Frames.FirstOrDefault(f => f.product_id == to_reward_id && (f.group == "headchip" || f.group == "cardchip"));
            var kind = frame?.group == "headchip" ? 6 : 7;
            var fragments = store.Backpack.FirstOrDefault(r => r.user_id == me.user_id && r.reward_id == reward_id && r.reward_type == 1 && r.product_usetype == kind);
            if (frame == null || fragments == null)
                return Store.Reply("", 0, "奖品不存在");
            var cost = int.Parse(frame.product_desc);
            if (fragments.reward_num < cost)
                return Store.Reply("", 0, "碎片不足");
            fragments.reward_num -= cost;
            var owned = store.Backpack.FirstOrDefault(r => r.user_id == me.user_id && r.reward_id == frame.product_id && r.reward_type == kind);
            if (owned == null)
                store.Backpack.Add(owned = new Prize { user_id = me.user_id, reward_id = frame.product_id, reward_type = kind, reward_name = frame.product_name, reward_img = frame.product_img });
            owned.reward_num++;
            return Store.Reply("已兑换" + frame.product_name);
        }
    }

    // A ticket on sale (MatchProduct: product_id, product_name) and its price; a ticket bought.
    public class MatchProductPrice
    {
        public int product_id { get; set; }
        public string product_name { get; set; }
        public decimal price { get; set; }
    }

    public class MatchTicket
    {
        public int user_id { get; set; }
        public int product_id { get; set; }
        public int product_count { get; set; }
        public int credit_type { get; set; }
    }

    // PromotionItem: a user that user_id invited; join_reward and pay_reward are what claiming gives.
    public class InvitedUser
    {
        public int user_id { get; set; }
        public int to_user_id { get; set; }
        public string to_user_name { get; set; }
        public string to_user_avatar { get; set; }
        public int pay_num { get; set; }
        public decimal first_pay { get; set; }
        public decimal promotion_total { get; set; }
        public int create_time { get; set; }
        public int is_get_pay { get; set; }
        public int is_get_promotion { get; set; }
        public decimal join_reward { get; set; }
        public decimal pay_reward { get; set; }
    }

    // A user's invitation rewards: claimed and not yet exchanged, claimed in all, exchanged in all, last exchange.
    public class PromotionAccount
    {
        public decimal money { get; set; }
        public decimal money_total { get; set; }
        public decimal receive_money { get; set; }
        public int last_time { get; set; }
    }

    // GuildData.
    public class Society
    {
        public int guild_id { get; set; }
        public string guild_name { get; set; }
        public int user_id { get; set; }
        public decimal balance_rate { get; set; }
        public string balance_type { get; set; }
    }

    // An invitation of user_id into guild_id.
    public class SocietyInvite
    {
        public int invite_id { get; set; }
        public int guild_id { get; set; }
        public int user_id { get; set; }
    }

    // RewardPackageItem: a prize in user_id's backpack.
    public class Prize
    {
        public int user_id { get; set; }
        public int reward_id { get; set; }
        public int reward_type { get; set; }
        public int reward_num { get; set; }
        public string reward_name { get; set; }
        public string reward_img { get; set; }
        public string reward_desc { get; set; }
        public int fragment_total { get; set; }
        public int product_usetype { get; set; }
    }

    // RewardBillsItem: a prize won.
    public class PrizeRecord
    {
        public int record_id { get; set; }
        public int user_id { get; set; }
        public string nick_name { get; set; }
        public int reward_id { get; set; }
        public int reward_type { get; set; }
        public string reward_name { get; set; }
        public int reward_num { get; set; }
        public string create_time { get; set; }
    }
}
