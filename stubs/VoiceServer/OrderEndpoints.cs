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
            // start_time/T/credit_type/K/order_id/O/coupon_id/Q; Pay.data is the order id. The coupon Q (UserCouponData.id,
            // 0 none) must be the payer's valid one and less than the total: it comes off the companions' parts in turn,
            // and is used up once the order is paid.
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
                    int.TryParse(args.GetValueOrDefault("coupon_id"), out var coupon_id);
                    // An order placed before and not paid yet (order_id: its id or its batch's) is paid now.
                    var order_id = args.GetValueOrDefault("order_id") ?? "";
                    if (order_id != "")
                        return Results.Json(PayLater(me, order_id, credit_type, store, RtmRelay.Of(request)));
                    var gods = (args.GetValueOrDefault("gods_users") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
                    var skills = gods.Select(g => store.Skills.FirstOrDefault(s => s.user_id.ToString() == g && s.hobby_id == product_id && s.isaudit == 1)).ToList();
                    if (gods.Length == 0 || count <= 0 || skills.Any(s => s == null))
                        return Results.Json(Store.Reply(null, 0, "陪陪没有该技能"));
                    decimal total = skills.Sum(s => s.hobby_price) * count;
                    var coupon = store.Coupons.FirstOrDefault(c => c.id == coupon_id);
                    if (coupon_id > 0 && (coupon == null || !coupon.ValidFor(me.user_id, total) || coupon.money >= total))
                        return Results.Json(Store.Reply(null, 0, "优惠券不可用"));
                    decimal left = coupon?.money ?? 0;
                    total -= left;
                    bool paid = credit_type == 1;
                    if (paid && store.Balances.GetValueOrDefault(me.user_id) < total)
                        return Results.Json(Store.Reply(null, -2, "余额不足"));
                    if (paid)
                        store.Balances[me.user_id] = store.Balances.GetValueOrDefault(me.user_id) - total;
                    if (paid && coupon != null)
                        coupon.status = 1;
                    var batch = DateTime.Now.ToString("yyyyMMddHHmmss") + (store.Bills.Count + 1).ToString("D4");
                    foreach (var skill in skills)
                    {
                        var god = store.Users.FirstOrDefault(u => u.user_id == skill.user_id);
                        var off = Math.Min(left, skill.hobby_price * count);
                        left -= off;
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
                            amount = skill.hobby_price * count - off,
                            amount_real = skill.hobby_price * count - off,
                            coupon_id = off > 0 ? coupon_id : 0,
                            to_user_id = skill.user_id.ToString(),
                            to_user_nick_name = god?.nick_name,
                            to_user_avatar_url = god?.avatar_url,
                            start_time = args.GetValueOrDefault("start_time"),
                            pay_time = paid ? PayTime() : "",
                            status = paid ? 1 : 0,
                            status_name = paid ? "PayWaitConfirm" : "PayNoPay",
                        });
                        if (paid)
                            Paid(store.Bills.Last(), store, RtmRelay.Of(request));
                    }
                    return Results.Json(Store.Reply(batch));
                }
            });

            // The orders the user placed (boss) and those placed with the user (god), newest first.
            app.MapGet("/bill/mybossbills/pageindex/{pageindex:int}/pagesize/{pagesize:int}", (int pageindex, int pagesize, HttpRequest request, Store store) =>
                Bills(request, store, pageindex, pagesize, (me, b) => b.user_id == me));
            app.MapGet("/bill/mygodbills/pageindex/{pageindex:int}/pagesize/{pagesize:int}", (int pageindex, int pagesize, HttpRequest request, Store store) =>
                Bills(request, store, pageindex, pagesize, (me, b) => b.to_user_id == me.ToString(), true));
            // PayBills: the orders between the user and another, in both directions, the last placed last (the chat's last order).
            app.MapGet("/bill/getlastbill", (int to_user_id, HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(store.Bills.Where(b => (b.user_id == me.user_id && b.to_user_id == to_user_id.ToString()) || (b.user_id == to_user_id && b.to_user_id == me.user_id.ToString()))
                    .OrderBy(b => b.record_id).ToList())));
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
                {
                    store.Incomes[int.Parse(bill.to_user_id)] = store.Incomes.GetValueOrDefault(int.Parse(bill.to_user_id)) + bill.amount_real;
                    store.Earnings.Add(new WalletBill { user_id = int.Parse(bill.to_user_id), order_id = bill.order_id, order_type = 1, credit_type = 1, amount = bill.amount_real, create_time = DateTime.Now,
                        product_name = bill.product_name, product_count = int.Parse(bill.product_count), bill_desc = "订单收入：" + bill.product_name, plus_minus = "+" + bill.amount_real });
                }
                (bill.status, bill.status_name) = (move.status, operation);
                return Store.Reply(new { order_id, result = operation, me.user_id });
            }));

            // Base: the boss rates a completed order (score 1-5) once; the review shows on the companion's skill page
            // (user/getuserinfohobbyall's hobby_comment, user/gethobbycomment).
            app.MapGet("/user/comment", (string order_id, string content, int score, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var bill = store.Bills.FirstOrDefault(b => b.order_id == order_id && b.user_id == me.user_id && b.status_name == "PayComplete");
                if (bill == null || score < 1 || score > 5 || store.Reviews.Any(r => r.order_id == order_id))
                    return Store.Reply(null, 0, bill == null ? "订单未完成" : "已评价");
                store.Reviews.Add(new Review
                {
                    id = store.Reviews.Count + 1, user_id = me.user_id, hobby_id = bill.product_id, to_user_id = int.Parse(bill.to_user_id), order_id = order_id,
                    create_time = DateTime.Now, content = content ?? "", rate = score, user_avatar = me.avatar_url ?? "",
                });
                return Store.Reply(null);
            }));
            app.MapGet("/user/gethobbycomment", (int user_id, int hobby_id, Store store) =>
            {
                lock (store.Gate)
                    return Results.Json(Store.Reply(store.Reviews.Where(r => r.to_user_id == user_id && r.hobby_id == hobby_id).OrderByDescending(r => r.create_time).ToList()));
            });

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

        // The companion's lists (god) show the other side of each order in to_user_*: the boss.
        static IResult Bills(HttpRequest request, Store store, int pageindex, int pagesize, Func<int, Bill, bool> mine, bool god = false)
        {
            lock (store.Gate)
            {
                var me = UserEndpoints.UserOf(request, store);
                if (me == null)
                    return Results.Json(Store.Reply(null, -1, "请重新登录"));
                var bills = store.Bills.Where(b => mine(me.user_id, b)).OrderByDescending(b => b.record_id).ToList();
                var page = bills.Skip(pageindex * pagesize).Take(pagesize).Select(b => god ? b.WithBossAsOtherSide() : b).ToList();
                return Results.Json(Store.ListReply(page, bills.Count));
            }
        }

        // Pays the user's unpaid order (or batch) from the balance now; other ways of paying leave it unpaid.
        static object PayLater(User me, string order_id, int credit_type, Store store, RtmRelay relay)
        {
            var bills = store.Bills.Where(b => b.user_id == me.user_id && (b.order_id == order_id || b.batch_order_id == order_id) && b.status_name == "PayNoPay").ToList();
            if (bills.Count == 0)
                return Store.Reply(null, 0, "订单状态已变更");
            var total = bills.Sum(b => b.amount_real);
            if (credit_type != 1)
                return Store.Reply(bills[0].batch_order_id);
            // Its coupon, used up by another order paid meanwhile, can't come off this one.
            var coupon = store.Coupons.FirstOrDefault(c => bills.Any(b => b.coupon_id == c.id));
            if (coupon != null && coupon.status != 0)
                return Store.Reply(null, 0, "优惠券不可用");
            if (store.Balances.GetValueOrDefault(me.user_id) < total)
                return Store.Reply(null, -2, "余额不足");
            store.Balances[me.user_id] = store.Balances.GetValueOrDefault(me.user_id) - total;
            if (coupon != null)
                coupon.status = 1;
            foreach (var bill in bills)
            {
                (bill.credit_type, bill.pay_time, bill.status, bill.status_name) = ("1", PayTime(), 1, "PayWaitConfirm");
                Paid(bill, store, relay);
            }
            return Store.Reply(bills[0].batch_order_id);
        }

        /// <summary>The backend keeps Beijing time: a paid order's pay_time is its text there, which the app shows as sent
        /// (接单详情, the order lists) and the leaderboard reads back.</summary>
        public const string PayTimeFormat = "yyyy-MM-dd HH:mm:ss";

        public static DateTime BeijingNow => TimeZoneInfo.ConvertTime(DateTime.UtcNow, TimeZoneInfo.FindSystemTimeZoneById("Asia/Shanghai"));

        static string PayTime() => BeijingNow.ToString(PayTimeFormat, System.Globalization.CultureInfo.InvariantCulture);

        // An order paid from the balance: the payer's spending line (账单's 消费) and the companion's order push.
        static void Paid(Bill bill, Store store, RtmRelay relay)
        {
            store.WalletBills.Add(new WalletBill { user_id = bill.user_id, order_id = bill.order_id, order_type = 2, credit_type = 1, amount = bill.amount_real, create_time = DateTime.Now,
                product_name = bill.product_name, product_count = int.Parse(bill.product_count), bill_desc = "订单消费：" + bill.product_name, plus_minus = "-" + bill.amount_real });
            OrderPush(bill, store, relay);
        }

        // The order push (订单推送) the backend leaves the companion of a paid direct order; it reaches the companion's phone now too.
        static void OrderPush(Bill bill, Store store, RtmRelay relay)
        {
            var push = new ChatMessage
            {
                user_id = bill.user_id, to_user_id = int.Parse(bill.to_user_id), msg_type = 3, create_time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), display_time = 600,
                content = new MessageContent
                {
                    title = bill.product_name ?? "", link = bill.product_icon ?? "", extra = bill.user_id.ToString(),
                    content = $"{bill.nick_name} 向你下单：{bill.product_count}{bill.product_unit}，{bill.amount_real}币，请到接单详情接单",
                },
            };
            store.Notices.Add(push);
            relay.Push(push);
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
        /// <summary>The coupon (Coupon.id) that came off this part, 0 none; not sent.</summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public int coupon_id { get; set; }

        /// <summary>A copy whose to_user_* name the boss: the order as its companion's lists show it.</summary>
        public Bill WithBossAsOtherSide()
        {
            var copy = (Bill)MemberwiseClone();
            (copy.to_user_id, copy.to_user_nick_name, copy.to_user_avatar_url) = (user_id.ToString(), nick_name, avatar_url);
            return copy;
        }
    }

    // UserCommentData (Models/User.cs): the boss's review of a completed order, for the companion's skill.
    public class Review
    {
        public int id { get; set; }
        public int user_id { get; set; }
        public int hobby_id { get; set; }
        public int to_user_id { get; set; }
        public string order_id { get; set; }
        public DateTime create_time { get; set; }
        public string content { get; set; }
        public int rate { get; set; }
        public string user_avatar { get; set; }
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
