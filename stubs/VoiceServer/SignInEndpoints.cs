// user/...: signing in (SMS code, password), the first profile and the signed-in user's profile.
// The SMS code is not sent anywhere: user/sendmsg prints it on this console.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace VoiceServer
{
    static class SignInEndpoints
    {
        static readonly Random Random = new Random();

        public static void Map(WebApplication app)
        {
            // user/sendmsg/type/T/mobile/M[/user_id/U]: a new 4-digit code for the number.
            app.MapGet("/user/sendmsg/{**rest}", (string rest, Store store) =>
            {
                var args = Args(rest);
                if (!args.TryGetValue("mobile", out var mobile) || mobile == "")
                    return Results.Json(Store.Reply(null, 0, "手机号错误"));
                var code = Random.Next(0, 10000).ToString("D4");
                lock (store.Gate)
                {
                    // Type 7 (forgotten password) is for a number that has an account.
                    if (args.GetValueOrDefault("type") == "7" && !store.Users.Any(u => u.user_name == mobile))
                        return Results.Json(Store.Reply(null, -16, "用户不存在"));
                    store.SmsCodes[mobile] = code;
                }
                Console.WriteLine($"SMS code for {mobile} (type {args.GetValueOrDefault("type")}): {code}");
                return Results.Json(Store.Reply(null));
            });

            // Code sign-in; a number not seen before becomes a new user with no nickname yet and the app's
            // placeholder avatar (InformationPage's, when the first profile is skipped) until he uploads one.
            app.MapGet("/user/register/{**rest}", (string rest, Store store) => Register(Args(rest), store));
            app.MapGet("/user/registermobile/{**rest}", (string rest, Store store) => Register(Args(rest), store));

            // Password sign-in: user/login/type/1/mmq/MOBILE/code/PASSWORD/uniq/U.
            app.MapGet("/user/login/{**rest}", (string rest, Store store) =>
            {
                var args = Args(rest);
                lock (store.Gate)
                {
                    var user = store.Users.FirstOrDefault(u => u.user_name == args.GetValueOrDefault("mmq"));
                    if (user == null)
                        return Results.Json(Store.Reply(null, -12, "账号不存在"));
                    if (user.password == null || user.password != args.GetValueOrDefault("code"))
                        return Results.Json(Store.Reply(null, -15, "密码错误"));
                    return Results.Json(Store.Reply(SignIn(user, store)));
                }
            });

            // Forgotten password: a new password for the number, with the code sent to it (type 7).
            // The outcome is data (BaseInt): 1 set, -16 no such user, -17 wrong code.
            app.MapGet("/user/setnewpassword", (string mobile, string password, string code, Store store) =>
            {
                lock (store.Gate)
                {
                    var user = store.Users.FirstOrDefault(u => u.user_name == mobile);
                    if (user == null)
                        return Results.Json(Store.Reply(-16));
                    if (!UseCode(mobile, code, store))
                        return Results.Json(Store.Reply(-17));
                    user.password = password;
                    return Results.Json(Store.Reply(1));
                }
            });

            // The first profile (InformationPage): nickname, birth date (yyyy-MM-dd), sex, avatar (none chosen: the one he has).
            app.MapGet("/user/userinfoavatarupload", (string nickname, string birthdate, int sex, string avatar, HttpRequest request, Store store) =>
            {
                lock (store.Gate)
                {
                    var user = UserEndpoints.UserOf(request, store);
                    if (user == null)
                        return Results.Json(Store.Reply(null, -1, "请重新登录"));
                    if (store.Users.Any(u => u != user && u.nick_name == nickname))
                        return Results.Json(Store.Reply(null, -16, "昵称已经存在"));
                    user.nick_name = nickname;
                    user.sexuality = sex;
                    if (DateTime.TryParseExact(birthdate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var day))
                        user.birthdate = (int)new DateTimeOffset(day).ToUnixTimeSeconds();
                    if (!string.IsNullOrEmpty(avatar))
                        user.avatar_url = avatar;
                    return Results.Json(Store.Reply(user));
                }
            });

            app.MapGet("/user/getuserinfo", (HttpRequest request, Store store) =>
            {
                lock (store.Gate)
                {
                    var user = UserEndpoints.UserOf(request, store);
                    return Results.Json(user == null ? Store.Reply(null, -1, "请重新登录") : Store.Reply(user));
                }
            });
        }

        static IResult Register(Dictionary<string, string> args, Store store)
        {
            var mobile = args.GetValueOrDefault("mmq") ?? "";
            lock (store.Gate)
            {
                if (!UseCode(mobile, args.GetValueOrDefault("code"), store))
                    return Results.Json(Store.Reply(null, 0, "验证码错误"));
                var user = store.Users.FirstOrDefault(u => u.user_name == mobile);
                if (user == null)
                {
                    // The next id never given: a cancelled account's id is not given again.
                    store.LastUserId = store.Users.Select(u => u.user_id).Append(store.LastUserId).Max() + 1;
                    user = new User { user_id = store.LastUserId, user_name = mobile, nick_name = "", avatar_url = "https://res.example/img/nullavatar.png" };
                    store.Users.Add(user);
                }
                return Results.Json(Store.Reply(SignIn(user, store)));
            }
        }

        // The reply of a sign-in (BaseData): a new access token for the user.
        static object SignIn(User user, Store store)
        {
            var token = Guid.NewGuid().ToString("N");
            store.Sessions[token] = user.user_id;
            return new { userid = user.user_id, token, xgtoken = "", userinfo = user };
        }

        // A code is good once: the last one sent to the number.
        static bool UseCode(string mobile, string code, Store store)
        {
            if (string.IsNullOrEmpty(code) || !store.SmsCodes.TryGetValue(mobile, out var sent) || sent != code)
                return false;
            store.SmsCodes.Remove(mobile);
            return true;
        }

        // The path's name/value pairs ("type/1/mmq/138.../code/1234/process_id//token//..."); the
        // app leaves some values empty, and the server collapses the empty segments: a name
        // followed by another name has no value.
        static readonly string[] Names = { "type", "mobile", "user_id", "mmq", "code", "process_id", "token", "authcode", "uniq", "channel", "mail", "nick" };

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
}
