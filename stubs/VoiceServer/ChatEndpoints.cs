// message/... and the social lists of user/...: private chat lines, notices (system, interaction,
// order push), who follows whom and who visited whom. A line or notice stays "latest" for its
// receiver until the receiver's app feeds it, or a later one of its chat or kind, back (message/feedback*).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace VoiceServer
{
    static class ChatEndpoints
    {
        const int PageSize = 10;
        static readonly JsonSerializerOptions Read = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

        public static void Map(WebApplication app)
        {
            app.MapGet("/message/getservertime", () => Results.Json(Store.Reply(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString())));

            // A chat line (or gift line) the signed-in user sends: kept for its receiver.
            app.MapPost("/message/sendchat", (HttpRequest request, Store store) => Send(request, store));
            app.MapPost("/message/sendchatgift", (HttpRequest request, Store store) => Send(request, store));
            // A hidden command (an order's state, for its other party; the app sends it over RTM itself): acknowledged with its sender.
            app.MapPost("/message/sendcommand", (HttpRequest request, Store store) => Send(request, store, false));

            // The lines sent to the user that the app has not fed back yet (other_id 0: from anyone).
            app.MapGet("/message/chatlatest/other_id/{other_id:int}", (int other_id, HttpRequest request, Store store) =>
                Latest(request, store, store.ChatMessages, m => other_id == 0 || m.user_id == other_id));

            // The notices for the user (to_user_id -1: for everyone) not fed back yet; msg_type -1: all kinds.
            app.MapGet("/message/systemlatest/msg_type/{msg_type:int}", (int msg_type, HttpRequest request, Store store) =>
                Latest(request, store, store.Notices, m => msg_type == -1 || m.msg_type == msg_type));

            app.MapPost("/message/feedbackchat", (HttpRequest request, Store store) => Feedback(request, store, store.ChatMessages, false));
            app.MapPost("/message/feedbackchats", (HttpRequest request, Store store) => Feedback(request, store, store.ChatMessages, true));
            app.MapPost("/message/feedbacksystem", (HttpRequest request, Store store) => Feedback(request, store, store.Notices, false));
            app.MapPost("/message/feedbacksystems", (HttpRequest request, Store store) => Feedback(request, store, store.Notices, true));

            // Fans: who follows the user; focus: whom the user follows (UserVisit, a page at a time).
            app.MapGet("/user/getuserfans", (int pageindex, HttpRequest request, Store store) => Page(request, store, pageindex, (me, f) => f.to_user_id == me ? f.user_id : 0));
            app.MapGet("/user/getuserfocus", (int pageindex, HttpRequest request, Store store) => Page(request, store, pageindex, (me, f) => f.user_id == me ? f.to_user_id : 0));

            // Follows or unfollows to_user_id: 1 now followed, 2 no longer.
            app.MapGet("/user/setuserfocus", (int to_user_id, HttpRequest request, Store store) =>
            {
                lock (store.Gate)
                {
                    var me = UserEndpoints.UserOf(request, store);
                    if (me == null)
                        return Results.Json(Store.Reply(0, -1, "请重新登录"));
                    var follow = store.Follows.FirstOrDefault(f => f.user_id == me.user_id && f.to_user_id == to_user_id);
                    if (follow != null)
                        store.Follows.Remove(follow);
                    else
                    {
                        store.Follows.Add(new Follow { user_id = me.user_id, to_user_id = to_user_id, create_time = DateTime.Now });
                        Interaction(request, store, me, to_user_id, "关注了你");
                    }
                    return Results.Json(Store.Reply(follow == null ? 1 : 2));
                }
            });

            // Visits: the profiles the user opened; visitors: who opened the user's profile.
            app.MapGet("/user/getuservisit", (int pageindex, HttpRequest request, Store store) => Visits(request, store, pageindex, true));
            app.MapGet("/user/getuservisitor", (int pageindex, HttpRequest request, Store store) => Visits(request, store, pageindex, false));
            app.MapGet("/user/deluservisit", (HttpRequest request, Store store) => DeleteVisits(request, store, true));
            app.MapGet("/user/deluservisitor", (HttpRequest request, Store store) => DeleteVisits(request, store, false));
        }

        static async Task<IResult> Send(HttpRequest request, Store store, bool keep = true)
        {
            var message = JsonSerializer.Deserialize<ChatMessage>(await new StreamReader(request.Body).ReadToEndAsync(), Read);
            lock (store.Gate)
            {
                var me = UserEndpoints.UserOf(request, store);
                if (me == null)
                    return Results.Json(Store.Reply(null, -1, "请重新登录"));
                message.user_id = me.user_id;
                message.status = 0;
                if (keep)
                    store.ChatMessages.Add(message);
                return Results.Json(Store.Reply(new { users = NamesOf(store, new[] { message }), messages = new[] { message } }));
            }
        }

        static IResult Latest(HttpRequest request, Store store, List<ChatMessage> messages, Func<ChatMessage, bool> which)
        {
            lock (store.Gate)
            {
                var me = UserEndpoints.UserOf(request, store);
                if (me == null)
                    return Results.Json(Store.Reply(null, -1, "请重新登录"));
                var found = messages.Where(m => (m.to_user_id == me.user_id || m.to_user_id == -1) && !m.FedBackBy.Contains(me.user_id) && which(m))
                    .OrderBy(m => m.create_time).ToList();
                return Results.Json(Store.Reply(new { users = NamesOf(store, found), messages = found }));
            }
        }

        static async Task<IResult> Feedback(HttpRequest request, Store store, List<ChatMessage> messages, bool many)
        {
            var body = await new StreamReader(request.Body).ReadToEndAsync();
            var fed = many ? JsonSerializer.Deserialize<List<ChatMessage>>(body, Read) : new List<ChatMessage> { JsonSerializer.Deserialize<ChatMessage>(body, Read) };
            lock (store.Gate)
            {
                var me = UserEndpoints.UserOf(request, store);
                if (me == null)
                    return Results.Json(Store.Reply(null, -1, "请重新登录"));
                // The app sends back, without its body, the newest line of each chat (by sender) or of each kind of notice that it
                // stored: every line of that chat or kind sent to the user up to that time is received.
                foreach (var m in messages.Where(m => (m.to_user_id == me.user_id || m.to_user_id == -1) && fed.Any(f => f.msg_type == m.msg_type
                    && (messages == store.Notices || f.user_id == m.user_id) && m.create_time <= f.create_time)))
                    m.FedBackBy.Add(me.user_id);
                return Results.Json(Store.Reply(new { users = new object[0], messages = new object[0] }));
            }
        }

        /// <summary>The interaction notice (互动消息) the backend leaves the user whom another followed, or whose post
        /// another commented, liked or tipped; none for the user's own doing. It reaches the user's phone now too, naming its sender
        /// (user_name, user_avatar_url), which the app keeps for the notice's row.</summary>
        public static void Interaction(HttpRequest request, Store store, User from, int to_user_id, string text)
        {
            if (from.user_id == to_user_id || !store.Users.Any(u => u.user_id == to_user_id))
                return;
            var notice = new ChatMessage
            {
                user_id = from.user_id, user_name = from.nick_name ?? "", user_avatar_url = from.avatar_url ?? "", to_user_id = to_user_id, msg_type = 2,
                create_time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), content = new MessageContent { title = from.nick_name ?? "", content = text, link = from.avatar_url ?? "" },
            };
            store.Notices.Add(notice);
            RtmRelay.Of(request).Push(notice);
        }

        public static List<object> NamesOf(Store store, IEnumerable<ChatMessage> messages)
        {
            var ids = messages.SelectMany(m => new[] { m.user_id, m.to_user_id }).Distinct();
            return store.Users.Where(u => ids.Contains(u.user_id)).Select(u => (object)new { id = u.user_id, name = u.nick_name ?? "", avatar = u.avatar_url ?? "" }).ToList();
        }

        // One row of a fans/focus/visit list (UserVisitData) for the other user of a relation.
        static object Row(Store store, User other, int user_id, int to_user_id, DateTime time, int myId) => new
        {
            user_id,
            to_user_id,
            create_time = time,
            other.nick_name,
            other.avatar_url,
            other.sexuality,
            other.birthdate,
            other.age,
            fans_count = store.Follows.Count(f => f.to_user_id == other.user_id),
            isfocused = store.Follows.Any(f => f.user_id == myId && f.to_user_id == other.user_id) ? 1 : 0,
        };

        static IResult Page(HttpRequest request, Store store, int pageindex, Func<int, Follow, int> otherOf)
        {
            lock (store.Gate)
            {
                var me = UserEndpoints.UserOf(request, store);
                if (me == null)
                    return Results.Json(Store.Reply(null, -1, "请重新登录"));
                var rows = store.Follows.Where(f => otherOf(me.user_id, f) != 0).OrderByDescending(f => f.create_time)
                    .Select(f => (follow: f, other: store.Users.FirstOrDefault(u => u.user_id == otherOf(me.user_id, f))))
                    .Where(r => r.other != null).Skip(pageindex * PageSize).Take(PageSize)
                    .Select(r => Row(store, r.other, r.follow.user_id, r.follow.to_user_id, r.follow.create_time, me.user_id)).ToList();
                return Results.Json(Store.Reply(rows));
            }
        }

        static IResult Visits(HttpRequest request, Store store, int pageindex, bool mine)
        {
            lock (store.Gate)
            {
                var me = UserEndpoints.UserOf(request, store);
                if (me == null)
                    return Results.Json(Store.Reply(null, -1, "请重新登录"));
                var rows = store.Visits.Where(v => mine ? v.user_id == me.user_id && v.ShownToVisitor : v.to_user_id == me.user_id && v.ShownToVisited)
                    .OrderByDescending(v => v.create_time)
                    .Select(v => (visit: v, other: store.Users.FirstOrDefault(u => u.user_id == (mine ? v.to_user_id : v.user_id))))
                    .Where(r => r.other != null).Skip(pageindex * PageSize).Take(PageSize)
                    .Select(r => Row(store, r.other, r.visit.user_id, r.visit.to_user_id, r.visit.create_time, me.user_id)).ToList();
                return Results.Json(Store.Reply(rows));
            }
        }

        // Clears the user's own list only: the other side still sees the visit.
        static IResult DeleteVisits(HttpRequest request, Store store, bool mine)
        {
            lock (store.Gate)
            {
                var me = UserEndpoints.UserOf(request, store);
                if (me == null)
                    return Results.Json(Store.Reply(0, -1, "请重新登录"));
                foreach (var v in store.Visits.Where(v => mine ? v.user_id == me.user_id : v.to_user_id == me.user_id))
                {
                    if (mine) v.ShownToVisitor = false;
                    else v.ShownToVisited = false;
                }
                return Results.Json(Store.Reply(1));
            }
        }
    }

    // Message / MessageBody (Models/Message.cs): a chat line or a notice.
    public class ChatMessage
    {
        public int user_id { get; set; }
        public int to_user_id { get; set; }
        /// <summary>The sender's name and avatar (MessageData's User_name, User_avatar_url), which an interaction notice carries.</summary>
        public string user_name { get; set; }
        public string user_avatar_url { get; set; }
        public int create_time { get; set; }
        public int msg_type { get; set; }
        public int status { get; set; }
        public string room { get; set; }
        /// <summary>How long an order push may be taken, in seconds from create_time (the app shows 已过期 after).</summary>
        public int display_time { get; set; }
        public MessageContent content { get; set; } = new MessageContent();
        /// <summary>The users whose app has fed the message back (a notice to everyone has many).</summary>
        [JsonIgnore]
        public HashSet<int> FedBackBy { get; } = new HashSet<int>();
    }

    public class MessageContent
    {
        public string type { get; set; } = "";
        public string title { get; set; } = "";
        public string content { get; set; } = "";
        public string fragment { get; set; } = "";
        public string link { get; set; } = "";
        public string extra { get; set; } = "";
        public long totalMilliseconds { get; set; }
    }

    /// <summary>user_id follows to_user_id.</summary>
    public class Follow
    {
        public int user_id { get; set; }
        public int to_user_id { get; set; }
        public DateTime create_time { get; set; }
    }

    /// <summary>user_id opened to_user_id's profile; each side may clear it from its own list.</summary>
    public class Visit
    {
        public int user_id { get; set; }
        public int to_user_id { get; set; }
        public DateTime create_time { get; set; }
        public bool ShownToVisitor { get; set; } = true;
        public bool ShownToVisited { get; set; } = true;
    }
}
