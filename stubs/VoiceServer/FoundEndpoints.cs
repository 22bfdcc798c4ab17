// found/..., bill/sendgift, user/getuserinfohobbyall: a user's dynamics (posts) on the profile
// (AboutMePage), their comments, likes and gifts (FoundVideoPage, FoundePopPage, RewardPopPage),
// and a companion's skill page (SkillsSpecificationsPage).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace VoiceServer
{
    static class FoundEndpoints
    {
        const int PageSize = 10;

        public static void Map(WebApplication app)
        {
            // UserDynamic: the user's posts since the timeline (Unix time), newest first, a page at a time.
            app.MapGet("/found/getsubfoundpage/timeline/{timeline:long}/user_id/{user_id:int}/pageindex/{pageindex:int}", (long timeline, int user_id, int pageindex, Store store) =>
            {
                lock (store.Gate)
                    return Results.Json(Store.Reply(store.Dynamics.Where(d => d.user_id == user_id && d.create_time >= timeline)
                        .OrderByDescending(d => d.create_time).Skip(pageindex * PageSize).Take(PageSize).Select(d => Shown(d, store)).ToList()));
            });

            // UserDynamicComment, UserDynamicPraise, UserDynamicGift: a post's comments, likes and gifts, oldest first.
            app.MapGet("/found/getfoundcomment/dynamic_id/{dynamic_id:long}/pageindex/{pageindex:int}", (long dynamic_id, int pageindex, Store store) =>
                OfPost(store, store.DynamicComments, c => c.dynamic_id == dynamic_id, pageindex));
            app.MapGet("/found/getfoundpraise/dynamic_id/{dynamic_id:long}/pageindex/{pageindex:int}", (long dynamic_id, int pageindex, Store store) =>
                OfPost(store, store.DynamicPraises, p => p.dynamic_id == dynamic_id, pageindex));
            app.MapGet("/found/getfoundgift/dynamic_id/{dynamic_id:long}/pageindex/{pageindex:int}", (long dynamic_id, int pageindex, Store store) =>
                OfPost(store, store.DynamicGifts, g => g.dynamic_id == dynamic_id, pageindex));

            // DynamicComment: the comment just saved, by the signed-in user.
            app.MapGet("/found/savedynamicomment", (long dynamic_id, string content, HttpRequest request, Store store) => OnPost(request, store, dynamic_id, me =>
            {
                var comment = new DynamicComment { comment_id = store.DynamicComments.Count + 1, dynamic_id = dynamic_id, user_id = me.user_id, nick_name = me.nick_name, avatar_url = me.avatar_url, content = content ?? "", create_time = Now() };
                store.DynamicComments.Add(comment);
                ChatEndpoints.Interaction(request, store, me, AuthorOf(dynamic_id, store), "评论了你的动态：" + comment.content);
                return Store.Reply(comment);
            }));

            // BaseInt: the signed-in user likes the post (1), or takes the like back (-1).
            app.MapGet("/found/savedynamicpraise/dynamic_id/{dynamic_id:long}", (long dynamic_id, HttpRequest request, Store store) => OnPost(request, store, dynamic_id, me =>
            {
                var praise = store.DynamicPraises.FirstOrDefault(p => p.dynamic_id == dynamic_id && p.user_id == me.user_id);
                if (praise != null)
                {
                    store.DynamicPraises.Remove(praise);
                    return Store.Reply(-1);
                }
                store.DynamicPraises.Add(new DynamicPraise { dynamic_id = dynamic_id, user_id = me.user_id, nick_name = me.nick_name, avatar_url = me.avatar_url, create_time = Now() });
                ChatEndpoints.Interaction(request, store, me, AuthorOf(dynamic_id, store), "赞了你的动态");
                return Store.Reply(1);
            }));

            // BaseString: a gift to users (for a post: dynamic_id), product_cost times the count to each, from the
            // sender's balance to their income (收入). data "1" when it was sent, "0" when the balance is too low.
            app.MapGet("/bill/sendgift/to_users/{to_users}/product_id/{product_id:int}/product_count/{product_count:int}/room_id/{room_id:int}/dynamic_id/{dynamic_id:long}",
                (string to_users, int product_id, int product_count, int room_id, long dynamic_id, HttpRequest request, Store store) =>
                {
                    lock (store.Gate)
                    {
                        var me = UserEndpoints.UserOf(request, store);
                        if (me == null)
                            return Results.Json(Store.Reply("", -1, "请重新登录"));
                        var gift = store.Gifts.FirstOrDefault(g => g.product_id == product_id);
                        var to = Store.Receivers(to_users, me, id => store.Users.Any(u => u.user_id == id));
                        if (gift == null || product_count <= 0 || to.Count == 0)
                            return Results.Json(Store.Reply("", 0, "礼物不存在"));
                        var cost = gift.product_cost * product_count * to.Count;
                        var balance = store.Balances.GetValueOrDefault(me.user_id);
                        if (balance < cost)
                            return Results.Json(Store.Reply("0", 1, "余额不足"));
                        store.Balances[me.user_id] = balance - cost;
                        foreach (var id in to)
                            store.Incomes[id] = store.Incomes.GetValueOrDefault(id) + gift.product_cost * product_count;
                        WalletEndpoints.GiftBills(store, me, to, gift, product_count);
                        if (dynamic_id > 0)
                        {
                            store.DynamicGifts.Add(new DynamicGift { dynamic_id = dynamic_id, user_id = me.user_id, nick_name = me.nick_name, avatar_url = me.avatar_url, product_id = gift.product_id, product_name = gift.product_name, product_img = gift.product_img, product_count = product_count, create_time = Now() });
                            ChatEndpoints.Interaction(request, store, me, AuthorOf(dynamic_id, store), $"打赏了你的动态：{gift.product_name}×{product_count}");
                        }
                        return Results.Json(Store.Reply("1"));
                    }
                });

            // The map place search (App.MapApiUrl points here; MapPlace): the operator's places whose name, address or
            // kind holds one of the words ("$" between them); with a location ("lat,lng") those within radius metres,
            // nearest first; page_num from 0. The suggestion form names its list "result", the search "results".
            app.MapGet("/place/v2/suggestion", (string query, int? page_num, int? page_size, Store store) => Places(query, "", 0, page_num, page_size, store, "result"));
            app.MapGet("/place/v2/search", (string query, string location, int? radius, int? page_num, int? page_size, Store store) =>
                Places(query, location, radius ?? 1000, page_num, page_size, store, "results"));

            // UserHobbyAll: the user and the skills that passed the audit (the skill page), each with the count of its orders
            // that the companion took (bill_count: paid, not refused or cancelled).
            app.MapGet("/user/getuserinfohobbyall", (int user_id, Store store) =>
            {
                lock (store.Gate)
                {
                    var user = store.Users.FirstOrDefault(u => u.user_id == user_id);
                    if (user == null)
                        return Results.Json(Store.Reply(null, 0, "用户不存在"));
                    var hobbies = store.Skills.Where(s => s.user_id == user_id && s.isaudit == 1).Select((s, i) => new
                    {
                        rownum = i + 1, s.user_id, s.hobby_id, s.hobby_name, s.hobby_icon, s.hobby_desc, s.hobby_price, s.hobby_unit,
                        s.hobby_voice, s.hobby_voice_length, s.hobby_img, s.start_hour, s.stop_hour, s.isavailable, s.isaudit,
                        bill_count = store.Bills.Count(b => b.to_user_id == user_id.ToString() && b.product_id == s.hobby_id && b.status_name != "PayNoPay" && b.status_name != "PayCancle"),
                        hobby_comment = store.Reviews.Where(r => r.to_user_id == user_id && r.hobby_id == s.hobby_id).OrderByDescending(r => r.create_time).ToList(),
                    }).ToList();
                    return Results.Json(Store.Reply(new
                    {
                        user.user_id, user.user_name, user.nick_name, user.avatar_url, user.head_frame, user.card_frame, user.isgod,
                        // The user's voice introduction, else the voice of their first skill that has one.
                        voice_url = user.voice_url != "" ? user.voice_url : hobbies.Select(h => h.hobby_voice).FirstOrDefault(v => !string.IsNullOrEmpty(v)) ?? "",
                        user.sexuality, user.birthdate, user.age, user.autograph, user.hobby_like,
                        fans_count = store.Follows.Count(f => f.to_user_id == user_id),
                        focus_count = store.Follows.Count(f => f.user_id == user_id),
                        user_hobby = hobbies,
                    }));
                }
            });
        }

        static long Now() => DateTimeOffset.Now.ToUnixTimeSeconds();

        static IResult Places(string query, string location, int radius, int? page_num, int? page_size, Store store, string listName)
        {
            var words = (query ?? "").Split('$', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            var at = (location ?? "").Split(',').Select(v => double.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var d) ? d : double.NaN).ToArray();
            bool near = at.Length == 2 && !at.Any(double.IsNaN);
            lock (store.Gate)
            {
                var found = store.Places.Where(p => words.Any(w => (p.name + p.address + p.tag).Contains(w)))
                    .Select(p => (place: p, metres: near ? Metres(at[0], at[1], p.location.lat, p.location.lng) : 0))
                    .Where(f => !near || f.metres <= radius).OrderBy(f => f.metres).Select(f => f.place).ToList();
                var size = page_size ?? 10;
                var page = found.Skip(page_num.GetValueOrDefault() * size).Take(size).Select(p => new { p.uid, p.name, p.location, p.address, p.province, p.city }).ToList();
                return Results.Json(new Dictionary<string, object> { ["status"] = 0, ["message"] = "ok", ["total"] = found.Count, [listName] = page });
            }
        }

        // The great-circle distance between two points, in metres.
        static double Metres(double lat1, double lng1, double lat2, double lng2)
        {
            double rad(double d) => d * Math.PI / 180;
            var a = Math.Pow(Math.Sin(rad(lat2 - lat1) / 2), 2) + Math.Cos(rad(lat1)) * Math.Cos(rad(lat2)) * Math.Pow(Math.Sin(rad(lng2 - lng1) / 2), 2);
            return 6371000 * 2 * Math.Asin(Math.Sqrt(a));
        }

        static int AuthorOf(long dynamic_id, Store store) => store.Dynamics.FirstOrDefault(d => d.dynamic_id == dynamic_id)?.user_id ?? 0;

        /// <summary>A post as UserDynamicData: its author's name and picture now, and its counts.</summary>
        static object Shown(Dynamic d, Store store)
        {
            var user = store.Users.FirstOrDefault(u => u.user_id == d.user_id);
            return new
            {
                d.dynamic_id, d.user_id, user?.nick_name, user?.avatar_url, sexuality = user?.sexuality ?? 0, birthdate = user?.birthdate ?? 0,
                d.img_url, d.video_url, d.dynamic_txt, d.create_time, d.dynamic_type, d.hb_id, d.hb_name, d.hb_unit,
                comment_count = store.DynamicComments.Count(c => c.dynamic_id == d.dynamic_id),
                praise_count = store.DynamicPraises.Count(p => p.dynamic_id == d.dynamic_id),
                gift_count = store.DynamicGifts.Count(g => g.dynamic_id == d.dynamic_id),
            };
        }

        static IResult OfPost<T>(Store store, List<T> list, Func<T, bool> ofPost, int pageindex)
        {
            lock (store.Gate)
                return Results.Json(Store.Reply(list.Where(ofPost).Skip(pageindex * PageSize).Take(PageSize).ToList()));
        }

        /// <summary>Runs the action for the signed-in user on a post the store holds.</summary>
        static IResult OnPost(HttpRequest request, Store store, long dynamic_id, Func<User, object> action)
        {
            lock (store.Gate)
            {
                var me = UserEndpoints.UserOf(request, store);
                if (me == null)
                    return Results.Json(Store.Reply(null, -1, "请重新登录"));
                if (!store.Dynamics.Any(d => d.dynamic_id == dynamic_id))
                    return Results.Json(Store.Reply(null, 0, "动态不存在"));
                return Results.Json(action(me));
            }
        }
    }

    // ResultsItem (Models/MapPlace.cs): a place the operator's map knows; tag is its kind (美食, 酒店 ...), not sent.
    public class Place
    {
        public string uid { get; set; }
        public string name { get; set; }
        public Location location { get; set; } = new Location();
        public string address { get; set; }
        public string province { get; set; }
        public string city { get; set; }
        public string tag { get; set; }
    }

    public class Location
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    // UserDynamicData (Models/Found.cs): what a post keeps; the author's name and the counts are read when shown.
    public class Dynamic
    {
        public long dynamic_id { get; set; }
        public int user_id { get; set; }
        public string dynamic_txt { get; set; }
        /// <summary>JSON arrays of addresses ("[]" for none).</summary>
        public string img_url { get; set; } = "[]";
        public string video_url { get; set; } = "[]";
        /// <summary>0 photos, 1 video.</summary>
        public int dynamic_type { get; set; }
        public long create_time { get; set; }
        public int hb_id { get; set; }
        public string hb_name { get; set; }
        public string hb_unit { get; set; }
    }

    // UserDynamicCommentData, UserDynamicPraiseData, UserDynamicGiftData (Models/Found.cs).
    public class DynamicComment
    {
        public long comment_id { get; set; }
        public long dynamic_id { get; set; }
        public int user_id { get; set; }
        public string nick_name { get; set; }
        public string avatar_url { get; set; }
        public string content { get; set; }
        public long create_time { get; set; }
    }

    public class DynamicPraise
    {
        public long dynamic_id { get; set; }
        public int user_id { get; set; }
        public string nick_name { get; set; }
        public string avatar_url { get; set; }
        public long create_time { get; set; }
    }

    public class DynamicGift
    {
        public long dynamic_id { get; set; }
        public int user_id { get; set; }
        public string nick_name { get; set; }
        public string avatar_url { get; set; }
        public int product_id { get; set; }
        public string product_name { get; set; }
        public string product_img { get; set; }
        public int product_count { get; set; }
        public long create_time { get; set; }
    }
}
