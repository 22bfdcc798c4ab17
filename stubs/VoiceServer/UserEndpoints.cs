// user/...: the signed-in user's games, recommended users, search, the leaderboards and the notice texts.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace VoiceServer
{
    static class UserEndpoints
    {
        public static void Map(WebApplication app)
        {
            // The games the user likes (hobby_like: comma-separated hb_ids) first, then the hot ones.
            app.MapGet("/user/gethobbybylike/limit/{limit:int}", (int limit, HttpRequest request, Store store) =>
            {
                lock (store.Gate)
                {
                    var liked = (UserOf(request, store)?.hobby_like ?? "").Split(',');
                    var games = store.Games.OrderByDescending(g => liked.Contains(g.hb_id)).ThenByDescending(g => g.is_hot).ThenBy(g => g.index).Take(limit).ToList();
                    return Results.Json(Store.Reply(games));
                }
            });

            // The home tab's recommended users (RecommendRoot): those who like the game (hb_id 0: all),
            // a page at a time from page 0.
            app.MapGet("/user/recommend/hb_id/{hb_id:int}/rcmd_type/{rcmd_type:int}/pageindex/{pageindex:int}/pagesize/{pagesize:int}",
                (int hb_id, int rcmd_type, int pageindex, int pagesize, Store store) =>
                {
                    lock (store.Gate)
                    {
                        var users = store.Users.Where(u => hb_id == 0 || (u.hobby_like ?? "").Split(',').Contains(hb_id.ToString())).ToList();
                        return Results.Json(Store.ListReply(users.OrderBy(u => u.user_id).Skip(pageindex * pagesize).Take(pagesize).ToList(), users.Count));
                    }
                });

            // Search (SearchRoot): users whose nickname holds the words, or whose id they are (of one
            // game, hb_id 0: any; of one sex, 2: any), a page at a time from page 0; and the games
            // whose name holds them.
            app.MapGet("/user/search", (string q, int hb_id, int sexuality, int pageindex, int pagesize, Store store) =>
            {
                q = (q ?? "").Trim();
                lock (store.Gate)
                {
                    var users = store.Users.Where(u => !string.IsNullOrEmpty(u.nick_name) && (u.nick_name.Contains(q) || u.user_id.ToString() == q)
                        && (hb_id <= 0 || (u.hobby_like ?? "").Split(',').Contains(hb_id.ToString()))
                        && (sexuality == 2 || u.sexuality == sexuality)).ToList();
                    var games = store.Games.Where(g => q != "" && (g.hb_name ?? "").Contains(q)).ToList();
                    var page = users.OrderBy(u => u.user_id).Skip(pageindex * pagesize).Take(pagesize).ToList();
                    return Results.Json(new
                    {
                        timestamp = (int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds(), code = 1, msg = "", count = users.Count,
                        data = new { users = new { pageindex, pagesize, totalrecords = users.Count.ToString(), datas = page }, hobby = games }
                    });
                }
            });

            // The search page's recommended users (RecommendRoot): those with a profile, a page at a time.
            app.MapGet("/user/searchrecommend/rcmd_type/{rcmd_type:int}/pageindex/{pageindex:int}/pagesize/{pagesize:int}",
                (int rcmd_type, int pageindex, int pagesize, HttpRequest request, Store store) =>
                {
                    lock (store.Gate)
                    {
                        var me = UserOf(request, store);
                        var users = store.Users.Where(u => u != me && !string.IsNullOrEmpty(u.nick_name)).ToList();
                        return Results.Json(Store.ListReply(users.OrderBy(u => u.user_id).Skip(pageindex * pagesize).Take(pagesize).ToList(), users.Count));
                    }
                });

            // The leaderboards (Rank) from the paid orders the store holds (bill/createbill): tp 1 the companions by
            // what they were paid (魅力榜), 2 the users by what they spent (贡献榜), 3 the companions by the orders they
            // took (接单榜); of one game (hbid) or all (0). getrank: this week from Monday; getranklast: the week before.
            app.MapGet("/user/getrank", (int tp, int hbid, Store store) => Rank(tp, hbid, 0, store));
            app.MapGet("/user/getranklast", (int tp, int hbid, Store store) => Rank(tp, hbid, 1, store));

            app.MapGet("/user/txt", (int type, Store store) =>
            {
                lock (store.Gate)
                    return Results.Json(Store.Reply(store.Texts.TryGetValue(type, out var text) ? text : ""));
            });
        }

        static IResult Rank(int tp, int hbid, int weeksAgo, Store store)
        {
            var today = OrderEndpoints.BeijingNow.Date;
            var monday = today.AddDays(-(((int)today.DayOfWeek + 6) % 7) - 7 * weeksAgo);
            lock (store.Gate)
            {
                var rows = store.Bills.Where(b => System.DateTime.TryParseExact(b.pay_time, OrderEndpoints.PayTimeFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var paid)
                        && paid >= monday && paid < monday.AddDays(7) && (hbid == 0 || b.product_id == hbid))
                    .GroupBy(b => tp == 2 ? b.user_id : int.Parse(b.to_user_id))
                    .Select(g => (user: store.Users.FirstOrDefault(u => u.user_id == g.Key), num: tp == 3 ? g.Count() : g.Sum(b => b.amount)))
                    .Where(r => r.user != null).OrderByDescending(r => r.num)
                    .Select(r => new { r.user.user_id, Nickname = r.user.nick_name, Image = r.user.avatar_url, Num = r.num }).ToList();
                return Results.Json(Store.Reply(rows));
            }
        }

        /// <summary>The user of the request's access token, if any.</summary>
        // Answers for the signed-in user only, under the Store's lock.
        public static IResult Signed(HttpRequest request, Store store, Func<User, object> answer)
        {
            lock (store.Gate)
            {
                var me = UserOf(request, store);
                return Results.Json(me == null ? Store.Reply(null, -1, "请重新登录") : answer(me));
            }
        }

        public static User UserOf(HttpRequest request, Store store)
        {
            var token = request.Headers.Authorization.FirstOrDefault()?.Split(' ').Last() ?? "";
            return store.Sessions.TryGetValue(token, out var id) ? store.Users.FirstOrDefault(u => u.user_id == id) : null;
        }
    }
}
