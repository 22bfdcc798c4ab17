// bill/..., setting/gethobby: the games that can be ordered, direct orders of a companion's skill
// (ConfirmAnOrderPage → PayPage) paid from the balance, the order center's lists and the orders' moves
// (the companion accepts, refuses, finishes; the boss cancels, completes), the games' service options, and bargaining
// (砍一砍: BargainPage opens it, friends cut through the shared link, each gets a coupon).
// Alipay/WeChat orders stay unpaid: their pay SDK stand-ins never answer paid.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using static VoiceServer.UserEndpoints;

namespace VoiceServer
{
    static class OrderEndpoints
    {
        public static void Map(WebApplication app)
        {
            app.MapGet("/setting/gethobby/limit/{limit:int}", (int limit, Store store) =>
            {
                lock (store.Gate)
                    return Results.Json(Store.Reply(store.Games.OrderBy(g => g.index).Take(limit).ToList()));
            });

            // HobbyDetail: the game's service options, by heading (hp_name), each with its values.
            app.MapGet("/setting/gethobbydetail/hb_id/{hb_id:int}", (int hb_id, Store store) =>
            {
                lock (store.Gate)
                    return Results.Json(Store.Reply(store.ServiceOptions.Where(o => o.hb_id == hb_id).GroupBy(o => o.hp_id).Select(g => new
                    {
                        hp_id = g.Key, g.First().hp_name, g.First().selection_type, hpd = g.Select(o => new { o.hpd_id, o.hpd_value }).ToList(),
                    }).ToList()));
            });

            // bill/createbill/room_id/R/gods_users/U1,U2/cs_user_id/C/product_id/P/product_count/N/
            // start_time/T/credit_type/K/order_id/O/coupon_id/Q; Pay.data is the order id.
            app.MapGet("/bill/createbill/{**rest}", (string rest, HttpRequest request, Store store) =>
            {
                var args = Args(rest);
                lock (store.Gate)
                {
                    var me = UserEndpoints.UserOf(request, store);
                    if (me == null)
                        return Results.Json(Store.Reply(null, -1, "请重新登录"));
                    int.TryParse(args.GetValueOrDefault("product_id"), out var product_id);
                    int.TryParse(args.GetValueOrDefault("product_count"), out var count);
                    int.TryParse(args.GetValueOrDefault("credit_type"), out var credit_type);
                    var gods = (args.GetValueOrDefault("gods_users") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
                    var skills = gods.Select(g => store.Skills.FirstOrDefault(s => s.user_id.ToString() == g && s.hobby_id == product_id && s.isaudit == 1)).ToList();
                    if (gods.Length == 0 || count <= 0 || skills.Any(s => s == null))
                        return Results.Json(Store.Reply(null, 0, "陪陪没有该技能"));
                    decimal total = skills.Sum(s => s.hobby_price) * count;
                    bool paid = credit_type == 1;
                    if (paid && store.Balances.GetValueOrDefault(me.user_id) < total)
                        return Results.Json(Store.Reply(null, -2, "余额不足"));
                    if (paid)
                        store.Balances[me.user_id] = store.Balances.GetValueOrDefault(me.user_id) - total;
                    var batch = DateTime.Now.ToString("yyyyMMddHHmmss") + (store.Bills.Count + 1).ToString("D4");
                    foreach (var skill in skills)
                    {
                        var god = store.Users.FirstOrDefault(u => u.user_id == skill.user_id);
                        store.Bills.Add(new Bill
                        {
                            record_id = store.Bills.Count + 1,
                            user_id = me.user_id,
                            user_name = me.user_name,
                            nick_name = me.nick_name,
                            avatar_url = me.avatar_url,
                            order_id = batch + "-" + skill.user_id,
                            order_id_show = batch,
                            batch_order_id = batch,
                            credit_type = credit_type.ToString(),
                            product_id = product_id,
                            product_name = skill.hobby_name,
                            product_icon = skill.hobby_icon,
                            product_count = count.ToString(),
                            product_unit = skill.hobby_unit,
                            amount = skill.hobby_price * count,
                            amount_real = skill.hobby_price * count,
                            to_user_id = skill.user_id.ToString(),
                            to_user_nick_name = god?.nick_name,
                            to_user_avatar_url = god?.avatar_url,
                            start_time = args.GetValueOrDefault("start_time"),
                            pay_time = paid ? DateTimeOffset.Now.ToUnixTimeSeconds().ToString() : "",
                            status = paid ? 1 : 0,
                            status_name = paid ? "PayWaitConfirm" : "PayNoPay",
                        });
                    }
                    return Results.Json(Store.Reply(batch));
                }
            });

            // The orders the user placed (boss) and those placed with the user (god), newest first.
            app.MapGet("/bill/mybossbills/pageindex/{pageindex:int}/pagesize/{pagesize:int}", (int pageindex, int pagesize, HttpRequest request, Store store) =>
                Bills(request, store, pageindex, pagesize, (me, b) => b.user_id == me));
            app.MapGet("/bill/mygodbills/pageindex/{pageindex:int}/pagesize/{pagesize:int}", (int pageindex, int pagesize, HttpRequest request, Store store) =>
                Bills(request, store, pageindex, pagesize, (me, b) => b.to_user_id == me.ToString()));
            // bill/update: the companion (god) accepts, refuses or finishes a paid order, the boss cancels or
            // completes it (Moves: from which states). result echoes the operation; refusing or cancelling
            // a paid order gives the balance back, completing pays the companion's income.
            app.MapGet("/bill/update/type/{type}/operation/{operation}/order_id/{order_id}", (string type, string operation, string order_id, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var bill = store.Bills.FirstOrDefault(b => b.order_id == order_id && (type == "god" ? b.to_user_id == me.user_id.ToString() : b.user_id == me.user_id));
                if (bill == null || !Moves.TryGetValue((type, operation), out var move) || !move.from.Contains(bill.status_name))
                    return Store.Reply(null, 0, "订单状态已变更");
                if (operation == "PayCancle" && bill.status_name != "PayNoPay" && bill.credit_type == "1")
                    store.Balances[bill.user_id] = store.Balances.GetValueOrDefault(bill.user_id) + bill.amount_real;
                if (operation == "PayComplete")
                    store.Incomes[int.Parse(bill.to_user_id)] = store.Incomes.GetValueOrDefault(int.Parse(bill.to_user_id)) + bill.amount_real;
                (bill.status, bill.status_name) = (move.status, operation);
                return Store.Reply(new { order_id, result = operation, me.user_id });
            }));

            // Bargain: the user's bargain on a paid order, made once (is_new 1 the first time).
            // optimum_index is the helper whose cut is the biggest, drawn when it is made.
            app.MapGet("/bill/createbargin/order_id/{order_id}", (string order_id, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var bill = store.Bills.FirstOrDefault(b => b.order_id == order_id && b.user_id == me.user_id && b.status >= 1 && b.status <= 3);
                if (bill == null)
                    return Store.Reply(null, 0, "订单不存在");
                var bargain = store.Bargains.FirstOrDefault(b => b.order_id == order_id);
                var is_new = bargain == null ? 1 : 0;
                if (bargain == null)
                    store.Bargains.Add(bargain = new Bargain
                    {
                        bargain_id = store.Bargains.Count + 1, order_id = order_id, user_id = me.user_id, user_name = me.user_name,
                        create_time = (int)DateTimeOffset.Now.ToUnixTimeSeconds(), bill_amount = bill.amount, optimum_index = Random.Shared.Next(1, 6),
                    });
                return Store.Reply(new { bargain.bargain_id, bargain.order_id, bargain.user_id, bargain.user_name, bargain.create_time, bargain.bill_amount, is_new, bargain.optimum_index });
            }));

            // BargainMoney: a friend cuts the order: a tenth of its amount (twice that for the
            // optimum_index-th helper). money -3 once the cuts reach half the amount (or there is no
            // bargain), -5 when the friend has cut today already.
            app.MapGet("/bill/barginmoney/order_id/{order_id}", (string order_id, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var bargain = store.Bargains.FirstOrDefault(b => b.order_id == order_id);
                var owner = store.Users.FirstOrDefault(u => u.user_id == bargain?.user_id);
                decimal money = -3;
                if (store.Bargains.Any(b => b.Cuts.Any(c => c.user_id == me.user_id && c.time.Date == DateTime.Today)))
                    money = -5;
                else if (bargain != null && bargain.Cuts.Sum(c => c.money) < bargain.bill_amount / 2)
                {
                    money = Math.Round(bargain.bill_amount / 10 * (bargain.Cuts.Count + 1 == bargain.optimum_index ? 2 : 1), 2);
                    bargain.Cuts.Add(new Cut { user_id = me.user_id, money = money, time = DateTime.Now });
                }
                return Store.Reply(new { nick_name = owner?.nick_name, money, order_id });
            }));

            // BaseString: the friend's cut becomes a coupon of that money, once.
            app.MapGet("/bill/bargingetcoupon/order_id/{order_id}", (string order_id, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var cut = store.Bargains.FirstOrDefault(b => b.order_id == order_id)?.Cuts.FirstOrDefault(c => c.user_id == me.user_id && !c.coupon_taken);
                if (cut == null)
                    return Store.Reply(null, 0, "没有可领取的红包");
                cut.coupon_taken = true;
                var coupon = new Coupon
                {
                    id = store.Coupons.Count + 1, user_id = me.user_id, coupon_id = "B" + order_id, coupon_name = "砍价红包", money = cut.money,
                    begin_time = DateTime.Now, end_time = DateTime.Now.AddDays(7), desc = "帮好友砍价获得",
                };
                store.Coupons.Add(coupon);
                return Store.Reply(coupon.coupon_id);
            }));
        }


        static readonly Dictionary<(string type, string operation), (string[] from, int status)> Moves = new Dictionary<(string, string), (string[], int)>
        {
            [("god", "PayConfirm")] = (new[] { "PayWaitConfirm" }, 2),
            [("god", "PayCancle")] = (new[] { "PayWaitConfirm" }, 4),
            [("god", "PayServiceDone")] = (new[] { "PayConfirm", "PayOngoing" }, 2),
            [("boss", "PayCancle")] = (new[] { "PayNoPay", "PayWaitConfirm" }, 4),
            [("boss", "PayComplete")] = (new[] { "PayWaitConfirm", "PayConfirm", "PayOngoing", "PayServiceDone" }, 3),
        };

        static IResult Bills(HttpRequest request, Store store, int pageindex, int pagesize, Func<int, Bill, bool> mine)
        {
            lock (store.Gate)
            {
                var me = UserEndpoints.UserOf(request, store);
                if (me == null)
                    return Results.Json(Store.Reply(null, -1, "请重新登录"));
                var bills = store.Bills.Where(b => mine(me.user_id, b)).OrderByDescending(b => b.record_id).ToList();
                return Results.Json(Store.ListReply(bills.Skip(pageindex * pagesize).Take(pagesize).ToList(), bills.Count));
            }
        }

        // The path's name/value pairs; an empty value (order_id//) was collapsed by the server, so a
        // name followed by another name has none.
        static readonly string[] Names = { "room_id", "gods_users", "cs_user_id", "product_id", "product_count", "start_time", "credit_type", "order_id", "coupon_id" };

        static Dictionary<string, string> Args(string rest)
        {
            var parts = (rest ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);
            var args = new Dictionary<string, string>();
            for (int i = 0; i < parts.Length; i++)
                if (Names.Contains(parts[i]))
                    args[parts[i]] = i + 1 < parts.Length && !Names.Contains(parts[i + 1]) ? Uri.UnescapeDataString(parts[++i]) : "";
            return args;
        }
    }

    // UserHobbyInfoData (Models/User.cs): a companion's skill; isaudit 0 while its application
    // (user/auditinput) waits for the operator's check, 1 once approved, 2 refused (audit_reason).
    public class Skill
    {
        public int user_id { get; set; }
        public int hobby_id { get; set; }
        public string hobby_name { get; set; }
        public string hobby_icon { get; set; }
        public string hobby_desc { get; set; }
        public int hobby_price { get; set; }
        public string hobby_unit { get; set; }
        public string hobby_voice { get; set; }
        public string hobby_img { get; set; }
        public string start_hour { get; set; }
        public string stop_hour { get; set; }
        public int isavailable { get; set; } = 1;
        public int isaudit { get; set; }
        /// <summary>"0": the skill itself (not one of its service options).</summary>
        public string hobby_detail_id { get; set; } = "0";
        public int hobby_voice_length { get; set; }
        public DateTime create_time { get; set; } = DateTime.Now;
        public string audit_reason { get; set; } = "";
    }

    // HobbyDetailData/HobbyDetailDataItem (Models/HobbyDetail.cs): one value (hpd) under one heading (hp) of a game's service options.
    public class ServiceOption
    {
        public int hb_id { get; set; }
        public string hp_id { get; set; }
        public string hp_name { get; set; }
        public int selection_type { get; set; }
        public string hpd_id { get; set; }
        public string hpd_value { get; set; }
    }

    // PayBillsItem (Models/PayBillsItem.cs): one companion's part of an order.
    public class Bill
    {
        public int record_id { get; set; }
        public int user_id { get; set; }
        public string user_name { get; set; }
        public string nick_name { get; set; }
        public string avatar_url { get; set; }
        public string order_id { get; set; }
        public string order_id_show { get; set; }
        public string batch_order_id { get; set; }
        public string credit_type { get; set; }
        public int product_id { get; set; }
        public string product_name { get; set; }
        public string product_icon { get; set; }
        public string product_count { get; set; }
        public string product_unit { get; set; }
        public decimal amount { get; set; }
        public decimal amount_real { get; set; }
        public string to_user_id { get; set; }
        public string to_user_nick_name { get; set; }
        public string to_user_avatar_url { get; set; }
        public string start_time { get; set; }
        public string pay_time { get; set; }
        public int status { get; set; }
        public string status_name { get; set; }
    }

    // BargainData (Models/Bargain.cs) and the friends' cuts.
    public class Bargain
    {
        public int bargain_id { get; set; }
        public string order_id { get; set; }
        public int user_id { get; set; }
        public string user_name { get; set; }
        public int create_time { get; set; }
        public decimal bill_amount { get; set; }
        public int optimum_index { get; set; }
        public List<Cut> Cuts { get; } = new List<Cut>();
    }

    public class Cut
    {
        public int user_id { get; set; }
        public decimal money { get; set; }
        public DateTime time { get; set; }
        public bool coupon_taken { get; set; }
    }
}
