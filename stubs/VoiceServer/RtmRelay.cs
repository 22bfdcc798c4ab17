// Stand-in for Agora's messaging service (RTM), which the Agora stand-in (stubs/Xamarin.Agora.Full.Forms)
// reaches here: each phone's RTM session is a WebSocket at rtm/{user id}. A phone sends "J channel" (joins
// it), "L" (leaves it), "C text" (to the channel it joined), "P user text" (to that user); it is sent
// "C from text" and "P from text". A channel message reaches every other phone in that channel, a peer
// message every phone signed in as that user; one for a phone not connected is dropped. Where the backend
// sends a message itself (from user 0), in the form the app reads: a waiting premium room is offered to the
// first staff member in line, an order push (a system order, a premium room's dispatch, a paid direct order) reaches its companions,
// an interaction notice (a follow, a comment, a like, a tip) its user, a gift sent in a chat
// room goes to the room, and so does each change of a chat room's state (a command, on which each phone in it refreshes the room).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace VoiceServer
{
    public class RtmRelay
    {
        sealed class Phone
        {
            public int Uid;
            public string Channel;
            public WebSocket Socket;
            public Task Sending = Task.CompletedTask;
        }

        const int Backend = 0;
        readonly List<Phone> phones = new List<Phone>();

        public static RtmRelay Of(HttpRequest request) => request.HttpContext.RequestServices.GetRequiredService<RtmRelay>();

        public static void Map(WebApplication app)
        {
            app.UseWebSockets();
            app.Map("/rtm/{uid:int}", async (int uid, HttpContext context, RtmRelay relay, Store store, IHostApplicationLifetime lifetime) =>
            {
                if (!context.WebSockets.IsWebSocketRequest)
                {
                    context.Response.StatusCode = StatusCodes.Status400BadRequest;
                    return;
                }
                using var socket = await context.WebSockets.AcceptWebSocketAsync();
                await relay.Serve(new Phone { Uid = uid, Socket = socket }, store, lifetime.ApplicationStopping);
            });
        }

        // The phone's frames, until it goes away or the server stops. Staff first in line who come online are offered the waiting room.
        async Task Serve(Phone phone, Store store, CancellationToken stopping)
        {
            lock (phones)
                phones.Add(phone);
            lock (store.Gate)
                if (store.CsQueue.FirstOrDefault() == phone.Uid)
                    OfferWaitingRoom(store);
            var buffer = new byte[64 * 1024];
            var frame = new MemoryStream();
            try
            {
                while (true)
                {
                    var part = await phone.Socket.ReceiveAsync(buffer, stopping);
                    if (part.MessageType == WebSocketMessageType.Close)
                        break;
                    frame.Write(buffer, 0, part.Count);
                    if (!part.EndOfMessage)
                        continue;
                    var text = Encoding.UTF8.GetString(frame.ToArray());
                    frame.SetLength(0);
                    var parts = text.Split(' ', 3);
                    if (parts[0] == "J")
                        phone.Channel = parts[1];
                    else if (parts[0] == "L")
                        phone.Channel = null;
                    else if (parts[0] == "C" && phone.Channel != null)
                        ToChannel(phone.Channel, phone.Uid, text.Substring(2), phone);
                    else if (parts[0] == "P")
                        ToPeer(int.Parse(parts[1]), phone.Uid, parts[2]);
                }
            }
            catch (Exception)
            {
                // The phone went away, or the server stops.
            }
            finally
            {
                lock (phones)
                    phones.Remove(phone);
            }
        }

        void ToPeer(int to, int from, string text) => Send(p => p.Uid == to, "P " + from + " " + text);

        void ToChannel(string channel, int from, string text, Phone except = null) => Send(p => p != except && p.Channel == channel, "C " + from + " " + text);

        // Frames to one phone go out one after another, in the order they were sent.
        void Send(Func<Phone, bool> to, string frame)
        {
            var bytes = Encoding.UTF8.GetBytes(frame);
            lock (phones)
                foreach (var phone in phones.Where(to))
                    phone.Sending = phone.Sending.ContinueWith(_ => phone.Socket.SendAsync(bytes, WebSocketMessageType.Text, true, CancellationToken.None)).Unwrap();
        }

        // A message as the app's RTM handlers read it: the Message JSON, base64-encoded.
        static string Payload(object message) => Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(message)));

        static int Now() => (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        /// <summary>The first staff member in line (CsQueue) is offered the open premium room that waits longest (BossQueue):
        /// a hidden order notice naming the room, which BossOrdersNullPage shows as the new-order popup (接单).</summary>
        public void OfferWaitingRoom(Store store)
        {
            var waiting = store.BossQueue.FirstOrDefault(id => store.OrderRooms.TryGetValue(id, out var room) && !room.Closed);
            if (waiting > 0 && store.CsQueue.Count > 0)
                ToPeer(store.CsQueue[0], Backend, Payload(new ChatMessage
                {
                    user_id = Backend, to_user_id = store.CsQueue[0], msg_type = 0, room = "0", create_time = Now(),
                    content = new MessageContent { type = "BODY_TYPE_ORDER_NOTIFICATION", extra = waiting.ToString() },
                }));
        }

        /// <summary>A notice the server stored for a user (an order push 订单推送, an interaction notice 互动消息) reaches that user's
        /// phone now too, in the same form (the app keeps one copy). OrderPushPage's 我要抢单 grabs only a dispatch (by content type, a
        /// system-recommended or premium room's order); on a direct order's push it counts down 5 to 0 and asks nothing: 接单详情 takes that order.</summary>
        public void Push(ChatMessage push) => ToPeer(push.to_user_id, Backend, Payload(push));

        /// <summary>A chat room's state changed (a seat, the host seat, the notice, the chat lock, a mute, a kick): the room's channel gets
        /// the command (MessageCommandType's name) as the app sends one (BODY_TYPE_COMMAND_MESSAGE, hidden), from the user who made the
        /// change, to the user it concerns (-1: the whole room, as BossOrderViewModel reads a command); each phone in the room refreshes it.</summary>
        public void RoomCommand(int lobby_id, User from, string command, int to_user_id = -1, string extra = "") =>
            ToChannel(lobby_id.ToString(), Backend, Payload(new ChatMessage
            {
                user_id = from.user_id, to_user_id = to_user_id, msg_type = 0, room = lobby_id.ToString(), create_time = Now(),
                content = new MessageContent { type = "BODY_TYPE_COMMAND_MESSAGE", content = command, extra = extra },
            }));

        /// <summary>A gift sent in a chat room goes to everyone in the room, one line per receiver ("A 送给 B", the gift and
        /// count), and the room plays its animation.</summary>
        public void ShowGift(Store store, int lobby_id, User from, IEnumerable<int> to, Gift gift, int count)
        {
            foreach (var id in to)
                ToChannel(lobby_id.ToString(), Backend, Payload(new
                {
                    user_id = from.user_id, user_name = from.nick_name ?? "", to_user_id = id, to_user_name = store.Users.FirstOrDefault(u => u.user_id == id)?.nick_name ?? "",
                    msg_type = 5, room = lobby_id.ToString(), create_time = Now(),
                    content = new MessageContent { type = "BODY_TYPE_GIFT_MESSAGE", title = gift.product_name ?? "", content = gift.product_name ?? "", link = gift.product_img ?? "", fragment = count.ToString(), extra = gift.product_swf ?? "" },
                }));
        }
    }
}
