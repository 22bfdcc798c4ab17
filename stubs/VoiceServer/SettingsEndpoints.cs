// api/sharereturn, api/getbackcommand: share commands; user/...: the signed-in user's own settings:
// blacklist, message settings, password, phone number and account cancelling (with the SMS code
// sent to the number), the real-name ID and adolescent mode; found/getcdnsetting: where uploads go.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using static VoiceServer.UserEndpoints;

namespace VoiceServer
{
    static class SettingsEndpoints
    {
        static readonly string[] MessageFields = { "msg_notifiy", "msg_notify_detail", "msg_chat_notify", "msg_vibration", "msg_sound", "msg_push" };

        public static void Map(WebApplication app)
        {
            app.MapGet("/api/sharereturn", (int type, string topage, string passid, string title, string param, Store store) => Share(type, topage, passid, title, param, store));
            // The share whose command the text (the clipboard) holds.
            app.MapGet("/api/getbackcommand", (string c, Store store) =>
            {
                lock (store.Gate)
                {
                    var share = store.Shares.LastOrDefault(s => (c ?? "").Contains(s.command));
                    return Results.Json(share == null ? Store.Reply(null, 0, "口令不存在") : Store.Reply(share));
                }
            });

            // Blocks (ison 1) or unblocks (ison 0) a user.
            app.MapGet("/user/editblackswitch", (int to_user_id, int ison, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                store.Blocks.RemoveAll(b => b.user_id == me.user_id && b.to_user_id == to_user_id);
                if (ison == 1)
                    store.Blocks.Add(new Follow { user_id = me.user_id, to_user_id = to_user_id, create_time = DateTime.UtcNow });
                return Store.Reply(null);
            }));

            app.MapGet("/user/isblacklist", (int to_user_id, HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(store.Blocks.Any(b => b.user_id == me.user_id && b.to_user_id == to_user_id) ? 1 : 0)));

            // The blocked users (BlackListData), last blocked first, 10 a page from page 0.
            app.MapGet("/user/getuserblacklist", (int pageindex, HttpRequest request, Store store) => Signed(request, store, me => Blacklist(me, store, pageindex, 10)));
            app.MapGet("/user/getuserblacklist/pageindex/{pageindex:int}/pagesize/{pagesize:int}", (int pageindex, int pagesize, HttpRequest request, Store store) =>
                Signed(request, store, me => Blacklist(me, store, pageindex, pagesize)));

            // Message settings (UserSettingData): until the user changes one, the app's own defaults
            // (SqlDB.GetUserSetting: order messages and vibration off, the others on).
            app.MapGet("/user/getusersetting", (HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var set = store.UserSettings.GetValueOrDefault(me.user_id) ?? new Dictionary<string, int>();
                var data = MessageFields.ToDictionary(f => f, f => (object)set.GetValueOrDefault(f, f == "msg_chat_notify" || f == "msg_vibration" ? 0 : 1));
                data["user_id"] = me.user_id;
                return Store.Reply(data);
            }));
            app.MapGet("/user/updateusersetting", (string field, int value, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                if (!MessageFields.Contains(field))
                    return Store.Reply(null, 0, "参数错误");
                if (!store.UserSettings.TryGetValue(me.user_id, out var set))
                    store.UserSettings[me.user_id] = set = new Dictionary<string, int>();
                set[field] = value;
                return Store.Reply(null);
            }));

            // A new sign-in password, with the code last sent to the user's number.
            app.MapGet("/user/setpassword", (string password, string code, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                if (string.IsNullOrEmpty(password) || !UseCode(me.user_name, code, store))
                    return Store.Reply(null, 0, "验证码错误");
                me.password = password;
                return Store.Reply(null);
            }));

            // A new number for the account (UpdateBindPhonePage): the code is the one last sent to a
            // number that no account has yet; the password given becomes the sign-in password.
            app.MapGet("/user/changemobile", (string password, string code, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                var mobile = store.SmsCodes.FirstOrDefault(c => c.Value == code && !store.Users.Any(u => u.user_name == c.Key)).Key;
                if (string.IsNullOrEmpty(password) || !UseCode(mobile, code, store))
                    return Store.Reply(null, 0, "验证码错误");
                me.user_name = mobile;
                me.password = password;
                return Store.Reply(null);
            }));

            // Cancelling the account, with the code last sent to its number: the account and its
            // sign-ins are gone (the number may sign up again, as a new user with a new id).
            app.MapGet("/user/cancelaccount", (string code, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                if (!UseCode(me.user_name, code, store))
                    return Store.Reply(null, 0, "验证码错误");
                store.Users.Remove(me);
                foreach (var token in store.Sessions.Where(s => s.Value == me.user_id).Select(s => s.Key).ToList())
                    store.Sessions.Remove(token);
                return Store.Reply(null);
            }));

            // The real-name check (IDAuthSavePage): name, ID number and the photos' addresses are bound
            // (status 1, no longer changed by the page); user/getUserIdentitycard returns them.
            app.MapGet("/user/updateidentybind", (string front, string back, string idname, string idno, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                if (string.IsNullOrEmpty(idname) || string.IsNullOrEmpty(idno))
                    return Store.Reply(0, 0, "请填写身份证信息");
                store.Identities.RemoveAll(i => i.user_id == me.user_id);
                store.Identities.Add(new Identity { user_id = me.user_id, isbindcard = 1, identity_status = 1, identityname = idname, identitycard = idno, identycard_front = front ?? "", identycard_back = back ?? "" });
                return Store.Reply(1);
            }));

            // BaseInt 1: the code is the one last sent to the user's number (user/sendmsg type 5: the refund's and
            // the withdraw account's phone check), used once; 0 for another.
            app.MapGet("/user/checkpaycode", (string code, HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(UseCode(me.user_name, code, store) ? 1 : 0)));

            // Where uploads go (Upload.PutFile, CDNSettingData): the cloud-storage stand-in keeps the
            // files in the app's data folder; their addresses are named under this server.
            app.MapGet("/found/getcdnsetting", (HttpRequest request) =>
            {
                var self = $"{request.Scheme}://{request.Host}/";
                return Results.Json(Store.Reply(new { AccessKeyId = "voice", AccessKeySecret = "", Bucket = "voice", Endpoint = self, Host = self + "oss/" }));
            });

            // Adolescent mode is on while the user has its password; the right password turns it off.
            app.MapGet("/user/issetadolpwd", (HttpRequest request, Store store) => Signed(request, store, me =>
                Store.Reply(store.AdolescentPasswords.ContainsKey(me.user_id) ? 1 : 0)));
            app.MapGet("/user/setadolpwd", (string pwd, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                if (string.IsNullOrEmpty(pwd))
                    return Store.Reply(0);
                store.AdolescentPasswords[me.user_id] = pwd;
                return Store.Reply(1);
            }));
            app.MapGet("/user/checkadolpwd", (string pwd, HttpRequest request, Store store) => Signed(request, store, me =>
            {
                if (!store.AdolescentPasswords.TryGetValue(me.user_id, out var set) || set != pwd)
                    return Store.Reply(0);
                store.AdolescentPasswords.Remove(me.user_id);
                return Store.Reply(1);
            }));
        }

        // A share: "cmd" answers a text to copy, which holds the command that opens the shared
        // page (ShareLaunchAppToPage knows a share text by "pai排").
        static IResult Share(int type, string topage, string passid, string title, string param, Store store)
        {
            lock (store.Gate)
            {
                var share = new ShareCommand { command = "pai排" + Guid.NewGuid().ToString("N").Substring(0, 8) + "排", type = type.ToString(), link = topage, passid = passid, param = param };
                share.content = (title ?? "") + " 复制这段话打开App " + share.command;
                store.Shares.Add(share);
                return Results.Json(Store.Reply(new { rtype = "cmd", share.content }));
            }
        }

        static object Blacklist(User me, Store store, int pageindex, int pagesize)
        {
            var blocked = store.Blocks.Where(b => b.user_id == me.user_id).OrderByDescending(b => b.create_time)
                .Select(b => store.Users.FirstOrDefault(u => u.user_id == b.to_user_id)).Where(u => u != null).ToList();
            return Store.Reply(blocked.Skip(pageindex * pagesize).Take(pagesize)
                .Select(u => new { u.user_id, u.nick_name, u.avatar_url, u.sexuality, u.birthdate }).ToList());
        }

        // A code is good once: the last one sent to the number.
        static bool UseCode(string mobile, string code, Store store)
        {
            if (string.IsNullOrEmpty(code) || mobile == null || !store.SmsCodes.TryGetValue(mobile, out var sent) || sent != code)
                return false;
            store.SmsCodes.Remove(mobile);
            return true;
        }
    }

    // ShareFriendGetCommandContentData (Models/Share.cs).
    public class ShareCommand
    {
        public string command { get; set; }
        public string content { get; set; }
        public string type { get; set; }
        public string link { get; set; }
        public string passid { get; set; }
        public string param { get; set; }
    }
}
