// bill/..., setting/gethobby: the games that can be ordered, direct orders of a companion's skill
// (ConfirmAnOrderPage → PayPage) paid from the balance, and the order center's lists.
// Alipay/WeChat orders stay unpaid: their pay SDK stand-ins never answer paid.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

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
                            status_name = paid ? "待接单" : "未付款",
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
        }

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

    // UserHobbyInfoData (Models/User.cs): a companion's skill; isaudit 1 once approved.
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
}
