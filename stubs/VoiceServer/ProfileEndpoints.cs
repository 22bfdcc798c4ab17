// user/..., log/...: another user's profile (AboutMePage), whether it is followed, the visit log,
// and the signed-in user's own nickname and signature (EditNickNamePage, EditSignaturePage).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace VoiceServer
{
    static class ProfileEndpoints
    {
        public static void Map(WebApplication app)
        {
            // UserAbout: the profile, its counters and balance, and the user's skills.
            app.MapGet("/user/getuserabout", (int user_id, Store store) =>
            {
                lock (store.Gate)
                {
                    var user = store.Users.FirstOrDefault(u => u.user_id == user_id);
                    if (user == null)
                        return Results.Json(Store.Reply(new { userinfo = (User)null }));
                    var userdata = new
                    {
                        user_id,
                        fans_count = store.Follows.Count(f => f.to_user_id == user_id),
                        focus_count = store.Follows.Count(f => f.user_id == user_id),
                        balance = store.Balances.GetValueOrDefault(user_id),
                        bill_count = store.Bills.Count(b => b.to_user_id == user_id.ToString()),
                    };
                    var skills = store.Skills.Where(s => s.user_id == user_id && s.isaudit == 1).ToList();
                    return Results.Json(Store.Reply(new { userinfo = user, userdata, userhobby = skills }));
                }
            });

            // BaseInt: 1 when the signed-in user follows to_user_id (a viewer not signed in, e.g. through
            // a shared link, follows nobody).
            app.MapGet("/user/isfocused", (int to_user_id, HttpRequest request, Store store) =>
            {
                lock (store.Gate)
                {
                    var me = UserEndpoints.UserOf(request, store);
                    return Results.Json(Store.Reply(me != null && store.Follows.Any(f => f.user_id == me.user_id && f.to_user_id == to_user_id) ? 1 : 0));
                }
            });

            // A profile was opened (target_type 1): the visitor's and the visited user's lists get it.
            app.MapGet("/log/insertvisitlog", (int to_user_id, HttpRequest request, Store store) =>
            {
                lock (store.Gate)
                {
                    var me = UserEndpoints.UserOf(request, store);
                    if (me == null)
                        return Results.Json(Store.Reply(null, -1, "请重新登录"));
                    store.Visits.Add(new Visit { user_id = me.user_id, to_user_id = to_user_id, create_time = DateTime.Now });
                    return Results.Json(Store.Reply(null));
                }
            });

            // -29: another user has the nickname.
            app.MapGet("/user/setusernickname", (string nickname, HttpRequest request, Store store) =>
            {
                lock (store.Gate)
                {
                    var me = UserEndpoints.UserOf(request, store);
                    if (me == null)
                        return Results.Json(Store.Reply(null, -1, "请重新登录"));
                    if (store.Users.Any(u => u != me && u.nick_name == nickname))
                        return Results.Json(Store.Reply(null, -29, "昵称已存在"));
                    me.nick_name = nickname;
                    return Results.Json(Store.Reply(null));
                }
            });

            app.MapGet("/user/setautograph", (string autograph, HttpRequest request, Store store) =>
            {
                lock (store.Gate)
                {
                    var me = UserEndpoints.UserOf(request, store);
                    if (me == null)
                        return Results.Json(Store.Reply(null, -1, "请重新登录"));
                    me.autograph = autograph ?? "";
                    return Results.Json(Store.Reply(null));
                }
            });
        }
    }
}
