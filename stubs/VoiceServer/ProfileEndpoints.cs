// user/..., log/...: another user's profile (AboutMePage), whether it is followed, the visit log,
// the signed-in user's own nickname and signature (EditNickNamePage, EditSignaturePage), the
// application to become a companion (SelectGamesPage → BigGodDatumPage, ApplyPlanPage) and the
// companion's own skills (EditSkillsPage).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using static VoiceServer.UserEndpoints;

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

            // BaseInt: 1 when the user has applied for the game already (waiting or approved), 0 when
            // an application may be made (none yet, or the last one was refused).
            app.MapGet("/user/auditcheck", (int hb_id, HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(store.Skills.Any(s => s.user_id == me.user_id && s.hobby_id == hb_id && s.isaudit != 2) ? 1 : 0)));

            // The application: the screenshot's and the voice's addresses, the introduction; it waits
            // for the operator's check (isaudit 0). EXISTS_SKILL_AUDIT when one is there already.
            app.MapGet("/user/auditinput", (int hb_id, string hb_img, string hb_voice, string hb_desc, int? hb_voice_length, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var game = store.Games.FirstOrDefault(g => g.hb_id == hb_id.ToString());
                if (game == null)
                    return Store.Reply(null, 0, "没有该游戏");
                if (store.Skills.Any(s => s.user_id == me.user_id && s.hobby_id == hb_id && s.isaudit != 2))
                    return Store.Reply(null, 0, "EXISTS_SKILL_AUDIT");
                store.Skills.RemoveAll(s => s.user_id == me.user_id && s.hobby_id == hb_id);
                int.TryParse(game.hb_suggest_price, out var price);
                store.Skills.Add(new Skill
                {
                    user_id = me.user_id, hobby_id = hb_id, hobby_name = game.hb_name, hobby_icon = game.hb_icon, hobby_unit = game.hb_unit,
                    hobby_price = price, hobby_img = hb_img, hobby_voice = hb_voice, hobby_voice_length = hb_voice_length ?? 0, hobby_desc = hb_desc ?? "",
                });
                return Store.Reply(null);
            }));

            // UserAudit: the user's applications, newest first, with their state.
            app.MapGet("/user/getuseraudit", (HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(store.Skills.Where(s => s.user_id == me.user_id).OrderByDescending(s => s.create_time).Select(s => new
                {
                    audit_id = store.Skills.IndexOf(s) + 1, s.user_id, hb_id = s.hobby_id, hb_name = s.hobby_name, hb_icon = s.hobby_icon, s.create_time,
                    status = s.isaudit == 1 ? "审核通过" : s.isaudit == 2 ? "审核未通过" : "审核中",
                    status_color = s.isaudit == 1 ? "#2C9EFF" : s.isaudit == 2 ? "#E2442B" : "#97979F",
                    status_num = s.isaudit, s.isaudit, s.audit_reason,
                }).ToList())));

            // BaseInt: 1 when the user has an approved skill (MyPage's 我的技能 opens it), else 0.
            app.MapGet("/user/hasuserhobby", (HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(store.Skills.Any(s => s.user_id == me.user_id && s.isaudit == 1) ? 1 : 0)));

            // UserHobbys: the user's approved skills as the edit page reads them; another user's ("user_id/N": the room's user card).
            app.MapGet("/user/getuserhobbyedit/{**rest}", (string rest, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                int.TryParse((rest ?? "").Replace("user_id/", ""), out var user_id);
                return Store.Reply(store.Skills.Where(s => s.user_id == (user_id > 0 ? user_id : me.user_id) && s.isaudit == 1).ToList());
            }));

            // BaseInt 1: the skill's price, introduction, picture, voice and hours are changed.
            app.MapGet("/user/edituserskill", (int hobby_id, string hobby_desc, int? hobby_price, string hobby_voice, int? hobby_voice_length, string hobby_img, string start_hour, string stop_hour, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var skill = store.Skills.FirstOrDefault(s => s.user_id == me.user_id && s.hobby_id == hobby_id && s.isaudit == 1);
                if (skill == null)
                    return Store.Reply(0, 0, "没有该技能");
                (skill.hobby_desc, skill.hobby_price, skill.hobby_voice, skill.hobby_voice_length) = (hobby_desc ?? "", hobby_price ?? skill.hobby_price, hobby_voice, hobby_voice_length ?? 0);
                (skill.hobby_img, skill.start_hour, skill.stop_hour) = (hobby_img, start_hour, stop_hour);
                return Store.Reply(1);
            }));

            // Base (ChangeSkillSwitchAsync): the skill (no hobby_id: every skill) takes orders (isavailable 1) or not (0); code 1 when one was changed.
            app.MapGet("/user/edituserskillswitch", (int? hobby_id, int isavailable, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var skills = store.Skills.Where(s => s.user_id == me.user_id && s.isaudit == 1 && (hobby_id == null || s.hobby_id == hobby_id)).ToList();
                skills.ForEach(s => s.isavailable = isavailable);
                return skills.Count > 0 ? Store.Reply(null) : Store.Reply(null, 0, "没有该技能");
            }));

            // UserHobbyValue: the service options the user chose (for one skill, or all).
            app.MapGet("/user/getuserhobbydetail/{**rest}", (string rest, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                int.TryParse((rest ?? "").Replace("hobby_id/", ""), out var hobby_id);
                return Store.Reply(store.SkillOptions.Where(o => o.user_id == me.user_id && (hobby_id == 0 || o.hobby_id == hobby_id))
                    .Select(o => new { o.user_id, o.hobby_id, o.hobby_detail_id }).ToList());
            }));

            // Base: the user's choice of the skill's service options (ids of setting/gethobbydetail) replaces the last.
            app.MapGet("/user/updateuserhobbydetail", (int hobby_id, string hobby_detail_ids, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var ids = (hobby_detail_ids ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
                if (!store.Skills.Any(s => s.user_id == me.user_id && s.hobby_id == hobby_id && s.isaudit == 1) || ids.Any(id => !store.ServiceOptions.Any(o => o.hb_id == hobby_id && o.hpd_id == id.ToString())))
                    return Store.Reply(null, 0, "没有该选项");
                store.SkillOptions.RemoveAll(o => o.user_id == me.user_id && o.hobby_id == hobby_id);
                store.SkillOptions.AddRange(ids.Select(id => (me.user_id, hobby_id, id)));
                return Store.Reply(null);
            }));

            MapOwnProfile(app);

            // Base: the skill's voice (uploaded to the cloud storage) and its length in seconds.
            app.MapGet("/user/godvoicepathupload", (int hobby_id, string voice_path, int voice_length, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var skill = store.Skills.FirstOrDefault(s => s.user_id == me.user_id && s.hobby_id == hobby_id && s.isaudit == 1);
                if (skill == null)
                    return Store.Reply(null, 0, "没有该技能");
                (skill.hobby_voice, skill.hobby_voice_length) = (voice_path, voice_length);
                return Store.Reply(null);
            }));
        }

        // The signed-in user's own profile (EditInfoPage, EditInfoItemPage, EditVoicePage): avatar, photo wall, birth date,
        // sex, voice; another user's photo wall (AboutMePage); reports (ChatReportPage); a chat partner's skill and blocks (ChatPage).
        static void MapOwnProfile(WebApplication app)
        {
            // BaseInt 1: the avatar is the uploaded picture (no review here).
            app.MapGet("/user/useravatarsaveint", (string img, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                if (string.IsNullOrEmpty(img))
                    return Store.Reply(0, 0, "请选择头像");
                me.avatar_url = img;
                return Store.Reply(1);
            }));

            // UserImage: a user's photo wall, newest first, up to count; usershowimagesave adds an uploaded picture to the own wall.
            app.MapGet("/user/getuserimage/user_id/{user_id:int}/count/{count:int}", (int user_id, int count, Store store) =>
            {
                lock (store.Gate)
                    return Results.Json(Store.Reply(PhotosOf(user_id, count, store)));
            });
            app.MapGet("/user/getshowimage", (int count, HttpRequest request, Store store) => Signed(request, store, me => Store.Reply(PhotosOf(me.user_id, count, store))));
            app.MapGet("/user/usershowimagesave", (string img, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                if (string.IsNullOrEmpty(img))
                    return Store.Reply(null, 0, "请选择图片");
                store.Photos.Add(new Photo { id = store.Photos.Count + 1, user_id = me.user_id, img_url = img });
                return Store.Reply(null);
            }));

            // The birth date as the app sends it (MM/dd/yyyy HH:mm:ss, invariant culture) and the sex (0 women, 1 men).
            app.MapGet("/user/setuserbirthdate", (string birthdate, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                if (!DateTime.TryParse(birthdate, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var day) || day > DateTime.UtcNow)
                    return Store.Reply(null, 0, "生日格式错误");
                me.birthdate = (int)new DateTimeOffset(day.Date, TimeSpan.Zero).ToUnixTimeSeconds();
                return Store.Reply(null);
            }));
            app.MapGet("/user/setusersex", (int sex, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                if (sex != 0 && sex != 1)
                    return Store.Reply(null, 0, "性别错误");
                me.sexuality = sex;
                return Store.Reply(null);
            }));
            // The voice introduction (uploaded to the cloud storage) and its length in seconds.
            app.MapGet("/user/uservoiceupload", (string voiceurl, int voicelength, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                if (string.IsNullOrEmpty(voiceurl))
                    return Store.Reply(null, 0, "请录制语音");
                (me.voice_url, me.voice_url_length) = (voiceurl, voicelength);
                return Store.Reply(null);
            }));

            // Base: a report of a user or a room, with the screenshot's address and the reason, kept for the operator.
            app.MapGet("/user/insertreport", (int report_type, int report_room_id, int report_user_id, string report_img, string reason_type, string reason_desc, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                if (report_user_id > 0 ? !store.Users.Any(u => u.user_id == report_user_id) : report_room_id <= 0)
                    return Store.Reply(null, 0, "举报对象不存在");
                store.Reports.Add(new Report
                {
                    user_id = me.user_id, report_type = report_type, report_room_id = report_room_id, report_user_id = report_user_id,
                    report_img = report_img ?? "", reason_type = reason_type ?? "", reason_desc = reason_desc ?? "", create_time = DateTime.Now,
                });
                return Store.Reply(null);
            }));

            // BaseInt 1: a suggestion (TextSuggestPage) with its picture's address, kept for the operator.
            app.MapGet("/user/advice", (string content, string imgurl, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                if (string.IsNullOrWhiteSpace(content))
                    return Store.Reply(0, 0, "请填写意见");
                store.Suggestions.Add(new Report { user_id = me.user_id, reason_desc = content.Trim(), report_img = imgurl?.Trim() ?? "", create_time = DateTime.Now });
                return Store.Reply(1);
            }));

            // RoomData: the chat partner as a companion, with their first approved skill (no queue when they have none).
            app.MapGet("/user/chathobbydetail", (int to_user_id, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var other = store.Users.FirstOrDefault(u => u.user_id == to_user_id);
                var skill = store.Skills.FirstOrDefault(s => s.user_id == to_user_id && s.isaudit == 1 && s.isavailable == 1);
                var queue = other == null || skill == null ? new List<object>() : new List<object>
                {
                    new
                    {
                        index = 0, position = 0, voice_uid = other.user_id, other.user_id, other.nick_name, other.avatar_url, other.sexuality, other.birthdate,
                        other.head_frame, other.card_frame, skill.hobby_id, skill.hobby_name, hobby_price = skill.hobby_price.ToString(), skill.hobby_unit,
                        skill.hobby_icon, skill.hobby_img, skill.hobby_voice,
                    },
                };
                return Store.Reply(new { room_id = 0, queue });
            }));

            // BaseInt 1 when either of the two blocked the other (the chat then sends nothing).
            app.MapGet("/user/isblacklisteach", (int to_user_id, HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(store.Blocks.Any(b => (b.user_id == me.user_id && b.to_user_id == to_user_id) || (b.user_id == to_user_id && b.to_user_id == me.user_id)) ? 1 : 0)));

            // UserHobbyData: the user's own skill (or application) of the game.
            app.MapGet("/user/getuserhobbymain", (int hb_id, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var skill = store.Skills.LastOrDefault(s => s.user_id == me.user_id && s.hobby_id == hb_id);
                return skill == null ? Store.Reply(null, 0, "没有该技能") : Store.Reply(skill);
            }));
        }

        static List<Photo> PhotosOf(int user_id, int count, Store store) =>
            store.Photos.Where(p => p.user_id == user_id).OrderByDescending(p => p.id).Take(count > 0 ? count : int.MaxValue).ToList();
    }

    // UserImageData (Models/UserReplies.cs): a picture of a user's photo wall.
    public class Photo
    {
        public int id { get; set; }
        public int user_id { get; set; }
        public string img_url { get; set; }
    }

    /// <summary>A user's report (report_type 1 a user, 2 a room) for the operator to read.</summary>
    public class Report
    {
        public int user_id { get; set; }
        public int report_type { get; set; }
        public int report_room_id { get; set; }
        public int report_user_id { get; set; }
        public string report_img { get; set; }
        public string reason_type { get; set; }
        public string reason_desc { get; set; }
        public DateTime create_time { get; set; }
    }
}
