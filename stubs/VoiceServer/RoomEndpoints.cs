// lobby/... (entering a chat room, its seats, wait queues and members), the room chat
// (message/sendlobbychat, message/getmessagehistory) and gifts (room/getgifts, room/getgiftsbyparent, bill/sendgiftbylobby).
// A room's live state is kept in Store.Lobbies from its first entry on. room/...: the premium order
// rooms and system-recommended rooms (Store.OrderRooms), their chat (message/sendbossorderchat).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace VoiceServer
{
    static class RoomEndpoints
    {
        public static void Map(WebApplication app)
        {
            // The categories of the chat rooms; "热门" (the hot rooms) first when a room is hot.
            app.MapGet("/lobby/getlobbycategory", (Store store) =>
            {
                lock (store.Gate)
                {
                    var rooms = store.Rooms.Where(r => r.room_type == 0).ToList();
                    var categories = rooms.Where(r => r.is_hot == 1).Select(r => "热门").Concat(rooms.Select(r => r.category)).Where(c => !string.IsNullOrEmpty(c)).Distinct().ToList();
                    return Results.Json(Store.Reply(categories));
                }
            });

            // Entering a room: the user becomes a member; the room with its seats comes back.
            app.MapGet("/lobby/createlobby/lobby_id/{lobby_id:int}/room_type/{room_type:int}", (int lobby_id, int room_type, HttpRequest request, Store store) =>
                InRoom(lobby_id, request, store, (me, lobby) =>
                {
                    if (!lobby.Members.Contains(me.user_id))
                    {
                        lobby.Members.Add(me.user_id);
                        lobby.Since[me.user_id] = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                    }
                    return Results.Json(Store.Reply(LobbyData(lobby, me, store)));
                }));

            app.MapGet("/lobby/getlobby/lobby_id/{lobby_id:int}", (int lobby_id, HttpRequest request, Store store) =>
                InRoom(lobby_id, request, store, (me, lobby) => Results.Json(Store.Reply(LobbyData(lobby, me, store)))));

            app.MapGet("/lobby/getlobbyqueuelist/lobby_id/{lobby_id:int}/pageindex/{pageindex:int}/pagesize/{pagesize:int}", (int lobby_id, int pageindex, int pagesize, HttpRequest request, Store store) =>
                InRoom(lobby_id, request, store, (me, lobby) =>
                    Results.Json(Store.ListReply(QueueList(lobby.Members.Skip(pageindex * pagesize).Take(pagesize), lobby, me, store), lobby.Members.Count))));

            // Wait queues: a boss or a god queues for a seat; the host seats them (inseatboss/inseatgod).
            app.MapGet("/lobby/bossinlobbyqueue/lobby_id/{lobby_id:int}", (int lobby_id, HttpRequest request, Store store) =>
                InRoom(lobby_id, request, store, (me, lobby) => Queue(lobby, lobby.BossWait, me, store)));
            app.MapGet("/lobby/godinlobbyqueue/lobby_id/{lobby_id:int}", (int lobby_id, HttpRequest request, Store store) =>
                InRoom(lobby_id, request, store, (me, lobby) => Queue(lobby, lobby.GodWait, me, store)));
            app.MapGet("/lobby/getlobbybosswait/lobby_id/{lobby_id:int}", (int lobby_id, HttpRequest request, Store store) =>
                InRoom(lobby_id, request, store, (me, lobby) => Results.Json(Store.ListReply(QueueList(lobby.BossWait, lobby, me, store)))));
            app.MapGet("/lobby/getlobbygodwait/lobby_id/{lobby_id:int}", (int lobby_id, HttpRequest request, Store store) =>
                InRoom(lobby_id, request, store, (me, lobby) => Results.Json(Store.ListReply(QueueList(lobby.GodWait, lobby, me, store)))));

            app.MapGet("/lobby/inseatboss/lobby_id/{lobby_id:int}/user_id/{user_id:int}", (int lobby_id, int user_id, HttpRequest request, Store store) =>
                InRoom(lobby_id, request, store, (me, lobby) => Seat(lobby, lobby.BossWait, lobby.BossSeats, user_id, request, me, "InSite_Boss")));
            app.MapGet("/lobby/inseatgod/lobby_id/{lobby_id:int}/user_id/{user_id:int}", (int lobby_id, int user_id, HttpRequest request, Store store) =>
                InRoom(lobby_id, request, store, (me, lobby) => Seat(lobby, lobby.GodWait, lobby.GodSeats, user_id, request, me, "InSite_God")));

            app.MapGet("/lobby/outlobbywait/lobby_id/{lobby_id:int}", (int lobby_id, HttpRequest request, Store store) =>
                InRoom(lobby_id, request, store, (me, lobby) =>
                {
                    lobby.BossWait.Remove(me.user_id);
                    lobby.GodWait.Remove(me.user_id);
                    return Results.Json(Store.Reply(""));
                }));

            // Off the seat (the host seat too) and out of the queues (the signed-in user when no user_id is given).
            app.MapGet("/lobby/outlobby/lobby_id/{lobby_id:int}", (int lobby_id, HttpRequest request, Store store) =>
                InRoom(lobby_id, request, store, (me, lobby) => Out(lobby, me.user_id, false, request, me)));
            app.MapGet("/lobby/outlobby/lobby_id/{lobby_id:int}/user_id/{user_id:int}", (int lobby_id, int user_id, HttpRequest request, Store store) =>
                InRoom(lobby_id, request, store, (me, lobby) => Out(lobby, user_id > 0 ? user_id : me.user_id, false, request, me)));
            // Leaving the room: out of the seats, the queues and the members (is_kick 1: put out by the host).
            app.MapGet("/lobby/leavelobby/lobby_id/{lobby_id:int}", (int lobby_id, HttpRequest request, Store store) =>
                InRoom(lobby_id, request, store, (me, lobby) => Out(lobby, me.user_id, true, request, me)));
            app.MapGet("/lobby/leavelobby/lobby_id/{lobby_id:int}/user_id/{user_id:int}/is_kick/{is_kick:int}/room_type/{room_type:int}", (int lobby_id, int user_id, int is_kick, int room_type, HttpRequest request, Store store) =>
                InRoom(lobby_id, request, store, (me, lobby) => Out(lobby, user_id > 0 ? user_id : me.user_id, true, request, me, is_kick == 1 ? "Kick" : "OutSite")));

            // A chat line of a room (the app's Message as JSON); the history gives them back,
            // newest first, base64-encoded as the RTM channel carries them.
            app.MapPost("/message/sendlobbychat", async (HttpRequest request, Store store) =>
            {
                var body = await new System.IO.StreamReader(request.Body, Encoding.UTF8).ReadToEndAsync();
                using var json = JsonDocument.Parse(body);
                var room = json.RootElement.EnumerateObject().FirstOrDefault(p => p.Name.Equals("Room", StringComparison.OrdinalIgnoreCase)).Value;
                lock (store.Gate)
                {
                    var me = UserEndpoints.UserOf(request, store);
                    if (me == null || room.ValueKind != JsonValueKind.String || !int.TryParse(room.GetString(), out var lobby_id) || !store.Lobbies.TryGetValue(lobby_id, out var lobby) || !lobby.Members.Contains(me.user_id))
                        return Results.Json(Store.Reply(null, 0, "您不在房间里"));
                    return Results.Json(Said(lobby, me, body, store));
                }
            });
            app.MapGet("/message/getmessagehistory/user/{user}/channel/{channel:int}/pageindex/{pageindex:int}/pagesize/{pagesize:int}", (string user, int channel, int pageindex, int pagesize, Store store) =>
            {
                lock (store.Gate)
                {
                    var chat = store.Lobbies.TryGetValue(channel, out var lobby) ? lobby.Chat : new List<string>();
                    return Results.Json(Store.ListReply(Enumerable.Reverse(chat).Skip(pageindex * pagesize).Take(pagesize).ToList(), chat.Count));
                }
            });

            MapHostControls(app);

            // The gifts of a type (ProductData), a lottery box's own gifts aside.
            app.MapGet("/room/getgifts/product_type/{product_type:int}/ver/{ver}", (int product_type, string ver, Store store) =>
            {
                lock (store.Gate)
                    return Results.Json(Store.Reply(store.Gifts.Where(g => g.product_type == product_type && g.parent_id == 0).ToList()));
            });

            // The gifts a lottery box (抽奖, product_type 10) may give (ProductData).
            app.MapGet("/room/getgiftsbyparent/parent_id/{parent_id:int}/product_type/{product_type:int}", (int parent_id, int product_type, Store store) =>
            {
                lock (store.Gate)
                    return Results.Json(Store.Reply(store.Gifts.Where(g => g.product_type == product_type && g.parent_id == parent_id).ToList()));
            });

            // A gift to users in the room: each costs product_cost times the count, from the
            // sender's balance to their income (收入). -10: no such gift (or no count); -13: none of them is in the room; 0: the balance is too low.
            app.MapGet("/bill/sendgiftbylobby/to_users/{to_users}/product_id/{product_id:int}/product_count/{product_count:int}/lobby_id/{lobby_id:int}/send_type/{send_type:int}/send_user_type/{send_user_type:int}/ver/{ver}",
                (string to_users, int product_id, int product_count, int lobby_id, int send_type, int send_user_type, string ver, HttpRequest request, Store store) =>
                    InRoom(lobby_id, request, store, (me, lobby) =>
                    {
                        var gift = store.Gifts.FirstOrDefault(g => g.product_id == product_id);
                        if (gift == null || product_count <= 0)
                            return Results.Json(Store.Reply("", -10, "礼物不存在"));
                        var seated = lobby.BossSeats.Concat(lobby.GodSeats).Append(lobby.HostId).Where(id => id > 0).ToList();
                        var to = Store.Receivers(to_users, me, seated.Contains);
                        if (to.Count == 0)
                            return Results.Json(Store.Reply("", -13, "大厅里面没有人可以收到您的礼物"));
                        var cost = gift.product_cost * product_count * to.Count;
                        var balance = store.Balances.GetValueOrDefault(me.user_id);
                        if (balance < cost)
                            return Results.Json(Store.Reply("", 0, "余额不足"));
                        store.Balances[me.user_id] = balance - cost;
                        foreach (var id in to)
                        {
                            store.Incomes[id] = store.Incomes.GetValueOrDefault(id) + gift.product_cost * product_count;
                            lobby.GiftsGiven.Add((me.user_id, id, gift.product_cost * product_count));
                        }
                        RtmRelay.Of(request).ShowGift(store, lobby_id, me, to, gift, product_count);
                        WalletEndpoints.GiftBills(store, me, to, gift, product_count);
                        return Results.Json(Store.Reply(""));
                    }));

            // The room's rankings (LobbyTopPage; LobbyTopData, Models/Lobby.cs) from the gifts sent in it: type 0 who gave
            // (贡献榜), 1 who received (魅力榜), each with the coins summed, most first.
            app.MapGet("/bill/lobbytops/type/{type:int}/lobby_id/{lobby_id:int}", (int type, int lobby_id, HttpRequest request, Store store) =>
                InRoom(lobby_id, request, store, (me, lobby) => Results.Json(Store.ListReply(lobby.GiftsGiven
                    .GroupBy(g => type == 0 ? g.from : g.to, g => g.amount)
                    .Select(g => (user: store.Users.FirstOrDefault(u => u.user_id == g.Key), amount: g.Sum()))
                    .Where(x => x.user != null).OrderByDescending(x => x.amount)
                    .Select((x, i) => (object)new
                    {
                        index = i + 1, user_id = x.user.user_id.ToString(), amount = x.amount.ToString(), x.user.nick_name, x.user.avatar_url,
                        sexuality = x.user.sexuality.ToString(), x.user.birthdate,
                    }).ToList()))));

            // A tournament gift in a private chat (ChatPage's 战 panel): paid from the sender's spoils (战利品, the income) to the
            // receiver's. code 1 sent, 0 when the spoils are too low or there is no such gift.
            app.MapGet("/bill/sendmatchbalance/to_users/{to_users}/product_id/{product_id:int}/product_count/{product_count:int}/room_id/{room_id:int}/send_type/{send_type:int}/create_time/{create_time:int}/totalmilliseconds/{totalmilliseconds:long}",
                (string to_users, int product_id, int product_count, HttpRequest request, Store store) => Signed(request, store, me =>
                {
                    var gift = store.Gifts.FirstOrDefault(g => g.product_id == product_id);
                    var to = Store.Receivers(to_users, me, id => store.Users.Any(u => u.user_id == id));
                    if (gift == null || product_count <= 0 || to.Count == 0)
                        return Results.Json(Store.Reply("", 0, "礼物不存在"));
                    var cost = gift.product_cost * product_count * to.Count;
                    if (store.Incomes.GetValueOrDefault(me.user_id) < cost)
                        return Results.Json(Store.Reply("", 0, "战利品不足"));
                    store.Incomes[me.user_id] -= cost;
                    foreach (var id in to)
                        store.Incomes[id] = store.Incomes.GetValueOrDefault(id) + gift.product_cost * product_count;
                    return Results.Json(Store.Reply("1"));
                }));

            MapOrderRooms(app);
        }

        // The premium order room (room/createroom ... and its chat) and the system-recommended
        // room (room/systemorder ...), kept in Store.OrderRooms.
        static void MapOrderRooms(WebApplication app)
        {
            // The boss's premium room: their open one, else a new one with no host yet.
            app.MapGet("/room/createroom/type/{type:int}", (int type, HttpRequest request, Store store) =>
                Signed(request, store, me =>
                {
                    var room = store.OrderRooms.Values.FirstOrDefault(r => !r.Closed && !r.System && r.BossId == me.user_id);
                    if (room == null)
                        store.OrderRooms[NextRoomId(store)] = room = new OrderRoom { room_id = NextRoomId(store), BossId = me.user_id };
                    return RoomReply(room, store);
                }));
            app.MapGet("/room/getroomqueue/room_id/{room_id:int}", (int room_id, HttpRequest request, Store store) =>
                InOrderRoom(room_id, request, store, (me, room) => RoomReply(room, store)));

            // The boss waits for a customer-service host: the data is the room's place in that line (1: next; 0: the room has its host).
            app.MapGet("/room/bossinqueue/room_id/{room_id:int}", (int room_id, HttpRequest request, Store store) =>
                InOrderRoom(room_id, request, store, (me, room) =>
                {
                    if (me.user_id != room.BossId)
                        return Results.Json(Store.Reply(0, 0, "您不是房主"));
                    if (room.CsId == 0 && !store.BossQueue.Contains(room_id))
                        store.BossQueue.Add(room_id);
                    RtmRelay.Of(request).OfferWaitingRoom(store);
                    return Results.Json(Store.Reply(store.BossQueue.IndexOf(room_id) + 1));
                }));
            app.MapGet("/room/getbossqueuenumber/room_id/{room_id:int}", (int room_id, HttpRequest request, Store store) =>
                InOrderRoom(room_id, request, store, (me, room) => Results.Json(Store.Reply(store.BossQueue.IndexOf(room_id) + 1))));
            app.MapGet("/room/outbossqueue/room_id/{room_id:int}", (int room_id, HttpRequest request, Store store) =>
                InOrderRoom(room_id, request, store, (me, room) =>
                {
                    store.BossQueue.Remove(room_id);
                    return Results.Json(Store.Reply(null));
                }));

            // Customer-service staff (User.iscs 1) wait in line for a premium room; isfirst 1 (back after an order the
            // boss left before it was taken) puts them at the head. inroomcs: the staff member takes a waiting room as its host.
            app.MapGet("/room/incsqueue/isfirst/{isfirst:int}", (int isfirst, HttpRequest request, Store store) =>
                Signed(request, store, me =>
                {
                    if (me.iscs != 1)
                        return Results.Json(Store.Reply(null, 0, "您不是客服人员"));
                    store.CsQueue.Remove(me.user_id);
                    store.CsQueue.Insert(isfirst == 1 ? 0 : store.CsQueue.Count, me.user_id);
                    RtmRelay.Of(request).OfferWaitingRoom(store);
                    return Results.Json(Store.Reply(null));
                }));
            app.MapGet("/room/outcsqueue/type/{type:int}", (int type, HttpRequest request, Store store) =>
                Signed(request, store, me =>
                {
                    store.CsQueue.Remove(me.user_id);
                    return Results.Json(Store.Reply(null));
                }));
            app.MapGet("/room/inroomcs/room_id/{room_id:int}", (int room_id, HttpRequest request, Store store) =>
                InOrderRoom(room_id, request, store, (me, room) =>
                {
                    if (me.iscs != 1 || room.System)
                        return Results.Json(Store.Reply(null, 0, "您不是客服人员"));
                    if (room.CsId != 0 && room.CsId != me.user_id)
                        return Results.Json(Store.Reply(null, 0, "该房间已有客服"));
                    room.CsId = me.user_id;
                    store.BossQueue.Remove(room_id);
                    store.CsQueue.Remove(me.user_id);
                    return RoomReply(room, store);
                }));

            // A companion joins the room's queue (waiting: no seat); the boss or host picks one (selected, 1-2)
            // or seats all who wait (inseat, 1-8); mute_type 1 mutes a user for the room, 0 lets them speak.
            app.MapGet("/room/inroomqueue/room_id/{room_id:int}", (int room_id, HttpRequest request, Store store) =>
                InOrderRoom(room_id, request, store, (me, room) =>
                {
                    if (me.user_id != room.BossId && me.user_id != room.CsId && room.Queue.All(q => q.user_id != me.user_id))
                        room.Queue.Add(new OrderSeat { user_id = me.user_id });
                    return RoomReply(room, store);
                }));
            app.MapGet("/room/selected/room_id/{room_id:int}/user_id/{user_id:int}", (int room_id, int user_id, HttpRequest request, Store store) =>
                InOrderRoom(room_id, request, store, (me, room) => Select(room, me, user_id, store)));
            app.MapGet("/room/inseat/room_id/{room_id:int}", (int room_id, HttpRequest request, Store store) =>
                InOrderRoom(room_id, request, store, (me, room) =>
                {
                    foreach (var seat in room.Queue.Where(q => q.position == 0 && q.selected_position == 0))
                        seat.position = Enumerable.Range(1, 8).FirstOrDefault(p => room.Queue.All(q => q.position != p));
                    return RoomReply(room, store);
                }));
            app.MapGet("/room/setaudiomute/room_id/{room_id:int}/user_id/{user_id:int}/user_type/{user_type:int}/mute_type/{mute_type:int}",
                (int room_id, int user_id, int user_type, int mute_type, HttpRequest request, Store store) =>
                    InOrderRoom(room_id, request, store, (me, room) =>
                    {
                        if (mute_type == 1)
                            room.Muted.Add(user_id);
                        else
                            room.Muted.Remove(user_id);
                        return RoomReply(room, store);
                    }));

            // Leaving (the signed-in user, or the one named; is_kick 1: put out by the host): the boss's leaving
            // closes the room, the host's leaves it without one, a companion's frees their place.
            app.MapGet("/room/leaveroom/room_id/{room_id:int}", (int room_id, HttpRequest request, Store store) =>
                InOrderRoom(room_id, request, store, (me, room) => Leave(room, me.user_id, store)));
            app.MapGet("/room/leaveroom/room_id/{room_id:int}/user_id/{user_id:int}/is_kick/{is_kick:int}", (int room_id, int user_id, int is_kick, HttpRequest request, Store store) =>
                InOrderRoom(room_id, request, store, (me, room) => Leave(room, user_id > 0 ? user_id : me.user_id, store)));

            // A chat line of the room (the app's Message as JSON; its "room" names the room), kept with the room.
            app.MapPost("/message/sendbossorderchat", (HttpRequest request, Store store) => OrderChat(request, store));
            app.MapPost("/message/sendnumberchat", (HttpRequest request, Store store) => OrderChat(request, store));

            // A system-recommended order: up to 8 companions with an approved skill of the game, in the price
            // range and of the sex asked for (1 men, 0 women, 2 either), seated in the user's system room;
            // refresh "true" seats another batch. No companion fits: no room (data null). The room's id is its
            // boss's user id (a companion who takes the order chats with the boss under it), and each companion
            // seated gets the order as an order push (订单推送).
            app.MapGet("/room/systemorder/{**rest}", (string rest, HttpRequest request, Store store) =>
                Signed(request, store, me =>
                {
                    var args = Args(rest, "hb_id", "hpd_ids", "price_min", "price_max", "sex", "desc", "refresh");
                    int.TryParse(args.GetValueOrDefault("hb_id"), out var hb_id);
                    var room = store.OrderRooms.Values.FirstOrDefault(r => !r.Closed && r.System && r.BossId == me.user_id);
                    var shown = args.GetValueOrDefault("refresh") == "true" && room != null ? room.Queue.Select(q => q.user_id).ToList() : new List<int>();
                    var found = Fitting(store, args, id => id == me.user_id || shown.Contains(id)).Take(8).ToList();
                    if (found.Count == 0)
                        return Results.Json(Store.Reply(null));
                    if (room == null)
                        store.OrderRooms[me.user_id] = room = new OrderRoom { room_id = me.user_id, BossId = me.user_id, System = true };
                    room.hb_id = hb_id;
                    room.Queue.Clear();
                    room.Queue.AddRange(found.Select((k, i) => new OrderSeat { user_id = k.user_id, position = i + 1, Skill = k }));
                    foreach (var seat in room.Queue)
                        RtmRelay.Of(request).Push(OrderPush(store, me, seat.Skill, "BODY_TYPE_ACCOMPANY_SYSTEM_ORDER", room, args));
                    return RoomReply(room, store);
                }));
            // The premium room's host (or boss) dispatches its order (派单): each companion with an approved skill of the game,
            // in the price range and of the sex asked for, not in the room yet, gets it as an order push; 抢单 then joins the
            // room's queue (room/inroomqueue). None fits: code 0.
            app.MapGet("/room/sendorder/{**rest}", (string rest, HttpRequest request, Store store) =>
                Signed(request, store, me =>
                {
                    var args = Args(rest, "room_id", "hb_id", "hpd_ids", "price_min", "price_max", "sex", "friends", "desc");
                    int.TryParse(args.GetValueOrDefault("room_id"), out var room_id);
                    int.TryParse(args.GetValueOrDefault("hb_id"), out var hb_id);
                    if (!store.OrderRooms.TryGetValue(room_id, out var room) || room.Closed || room.System || (me.user_id != room.CsId && me.user_id != room.BossId))
                        return Results.Json(Store.Reply(null, 0, "您不是房主"));
                    var found = Fitting(store, args, id => id == room.BossId || id == room.CsId || room.Queue.Any(q => q.user_id == id)).ToList();
                    if (found.Count == 0)
                        return Results.Json(Store.Reply(null, 0, "没有找到相应大神，请重新选择"));
                    room.hb_id = hb_id;
                    foreach (var skill in found)
                        RtmRelay.Of(request).Push(OrderPush(store, store.Users.First(u => u.user_id == room.BossId), skill, "BODY_TYPE_ACCOMPANY", room, args));
                    return RoomReply(room, store);
                }));

            // 抢单 of a system order's push: the companion seated for it (or, with an approved skill of its game, on a
            // free seat) is in the room; code 0 when the room is gone or full.
            app.MapGet("/room/insystemroomqueue/room_id/{room_id:int}", (int room_id, HttpRequest request, Store store) =>
                InOrderRoom(room_id, request, store, (me, room) =>
                {
                    var skill = store.Skills.FirstOrDefault(k => k.user_id == me.user_id && k.hobby_id == room.hb_id && k.isaudit == 1);
                    var free = Enumerable.Range(1, 8).FirstOrDefault(p => room.Queue.All(q => q.position != p));
                    if (room.System && room.Queue.All(q => q.user_id != me.user_id) && skill != null && free > 0)
                        room.Queue.Add(new OrderSeat { user_id = me.user_id, position = free, Skill = skill });
                    return room.System && room.Queue.Any(q => q.user_id == me.user_id) ? RoomReply(room, store) : Results.Json(Store.Reply(null, 0, "没有抢到"));
                }));
            app.MapGet("/room/getsystemroomqueue", (HttpRequest request, Store store) =>
                Signed(request, store, me =>
                {
                    var room = store.OrderRooms.Values.FirstOrDefault(r => !r.Closed && r.System && (r.BossId == me.user_id || r.Queue.Any(q => q.user_id == me.user_id)));
                    return room == null ? Results.Json(Store.Reply(null, 0, "房间不存在")) : RoomReply(room, store);
                }));
            app.MapGet("/room/systemselected/room_id/{room_id:int}/user_id/{user_id:int}", (int room_id, int user_id, HttpRequest request, Store store) =>
                InOrderRoom(room_id, request, store, (me, room) => Select(room, me, user_id, store)));
            app.MapGet("/room/leavesystemroom/room_id/{room_id:int}/user_id/{user_id:int}", (int room_id, int user_id, HttpRequest request, Store store) =>
                InOrderRoom(room_id, request, store, (me, room) => Leave(room, user_id > 0 ? user_id : me.user_id, store)));
        }

        // What the room's host and owners do (LobbyPage's 控麦, 锁屏禁言, notice, silencing, clearing and recalling lines, the host
        // seat): each answers code 0 for another user. A silenced user's or, while the chat is locked, a guest's line is refused.
        static void MapHostControls(WebApplication app)
        {
            // The host seat: an owner takes it while it is free (LobbyData back).
            app.MapGet("/lobby/inlobbycs/lobby_id/{lobby_id:int}", (int lobby_id, HttpRequest request, Store store) =>
                InRoom(lobby_id, request, store, (me, lobby) =>
                {
                    if (!OwnersOf(lobby).Contains(me.user_id))
                        return Results.Json(Store.Reply(null, 0, "您不是房主"));
                    if (lobby.HostId != 0 && lobby.HostId != me.user_id)
                        return Results.Json(Store.Reply(null, 0, "主持位已有人"));
                    Out(lobby, me.user_id, false);
                    lobby.HostId = me.user_id;
                    RtmRelay.Of(request).RoomCommand(lobby_id, me, "InSite_CS", me.user_id);
                    return Results.Json(Store.Reply(LobbyData(lobby, me, store)));
                }));
            app.MapGet("/lobby/setchatenable/lobby_id/{lobby_id:int}/chat_enable/{chat_enable:int}", (int lobby_id, int chat_enable, HttpRequest request, Store store) =>
                Hosting(lobby_id, request, store, (me, lobby) => lobby.chat_enable = chat_enable == 0 ? 0 : 1, chat_enable == 0 ? "Chat_Disable" : "Chat_Enable"));
            app.MapGet("/lobby/noticeadd", (int lobby_id, string notice, HttpRequest request, Store store) =>
                Hosting(lobby_id, request, store, (me, lobby) => lobby.notice = notice ?? "", "Notice"));
            // Silences a member for time hours (0 lets them speak again).
            app.MapGet("/lobby/setuserchatdisable/lobby_id/{lobby_id:int}/to_user_id/{to_user_id:int}/time/{time:int}", (int lobby_id, int to_user_id, int time, HttpRequest request, Store store) =>
                Hosting(lobby_id, request, store, (me, lobby) =>
                {
                    if (time > 0)
                        lobby.Silenced[to_user_id] = DateTime.Now.AddHours(time);
                    else
                        lobby.Silenced.Remove(to_user_id);
                }, time > 0 ? "Chat_Disable" : "Chat_Enable", to_user_id));
            app.MapGet("/lobby/clearchat/lobby_id/{lobby_id:int}", (int lobby_id, HttpRequest request, Store store) =>
                Hosting(lobby_id, request, store, (me, lobby) => lobby.Chat.Clear(), "Chat_Clear"));
            // Recalls the line sent at totalmilliseconds (its Content.TotalMilliseconds).
            app.MapGet("/lobby/chatrevoke/lobby_id/{lobby_id:int}/totalmilliseconds/{totalmilliseconds:long}", (int lobby_id, long totalmilliseconds, HttpRequest request, Store store) =>
                Hosting(lobby_id, request, store, (me, lobby) => lobby.Chat.RemoveAll(line => SentAt(line) == totalmilliseconds), "Chat_Revoke", -1, totalmilliseconds.ToString()));
            // mute 1 mutes a seated user for the room (the seat's audiomute_globa), 0 lets them speak.
            app.MapGet("/lobby/setaudiomute/lobby_id/{lobby_id:int}/user_id/{user_id:int}/user_type/{user_type:int}/mute/{mute:int}", (int lobby_id, int user_id, int user_type, int mute, HttpRequest request, Store store) =>
                Hosting(lobby_id, request, store, (me, lobby) =>
                {
                    if (mute == 1)
                        lobby.Muted.Add(user_id);
                    else
                        lobby.Muted.Remove(user_id);
                }, mute == 1 ? "Mute" : "UnMute", user_id));
        }

        // The change, then its command (MessageCommandType's name) to the room (RtmRelay.RoomCommand).
        static IResult Hosting(int lobby_id, HttpRequest request, Store store, Action<User, LobbyState> action, string command, int to_user_id = -1, string extra = "") =>
            InRoom(lobby_id, request, store, (me, lobby) =>
            {
                if (!RunsRoom(lobby, me.user_id))
                    return Results.Json(Store.Reply(null, 0, "您不是房主"));
                action(me, lobby);
                RtmRelay.Of(request).RoomCommand(lobby_id, me, command, to_user_id, extra);
                return Results.Json(Store.Reply(null));
            });

        /// <summary>The room's owners, from its "id,id" form.</summary>
        static List<int> OwnersOf(LobbyState lobby) =>
            (lobby.Owners ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(o => int.TryParse(o, out var id) ? id : 0).ToList();

        /// <summary>The host on the host seat and the owners run the room.</summary>
        static bool RunsRoom(LobbyState lobby, int user_id) => user_id == lobby.HostId || OwnersOf(lobby).Contains(user_id);

        static bool Silenced(LobbyState lobby, int user_id) => lobby.Silenced.TryGetValue(user_id, out var until) && until > DateTime.Now;

        /// <summary>A line of the room (the app's Message JSON) kept in its chat: refused while the chat is locked (but for its
        /// host and owners) or the sender is silenced; MessagesData names the sender and gives the line back.</summary>
        public static object Said(LobbyState lobby, User me, string body, Store store)
        {
            if (lobby.chat_enable == 0 && !RunsRoom(lobby, me.user_id))
                return Store.Reply(null, 0, "公屏已关闭");
            if (Silenced(lobby, me.user_id))
                return Store.Reply(null, 0, "您已被禁言");
            lobby.Chat.Add(Convert.ToBase64String(Encoding.UTF8.GetBytes(body)));
            using var json = JsonDocument.Parse(body);
            return Store.Reply(new { users = new[] { new { id = me.user_id, name = me.nick_name ?? "", avatar = me.avatar_url ?? "" } }, messages = new[] { json.RootElement.Clone() } });
        }

        // The Content.TotalMilliseconds of a kept line (base64 of the Message JSON), 0 when it has none.
        static long SentAt(string line)
        {
            try
            {
                using var json = JsonDocument.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(line)));
                var content = json.RootElement.EnumerateObject().FirstOrDefault(p => p.Name.Equals("Content", StringComparison.OrdinalIgnoreCase)).Value;
                return content.ValueKind == JsonValueKind.Object && content.EnumerateObject().FirstOrDefault(p => p.Name.Equals("TotalMilliseconds", StringComparison.OrdinalIgnoreCase)).Value is var ms
                    && ms.ValueKind == JsonValueKind.Number ? ms.GetInt64() : 0;
            }
            catch (FormatException) { return 0; }
            catch (JsonException) { return 0; }
        }

        /// <summary>The companions an order asks for, one skill each: an approved skill of its game (hb_id) that takes orders, priced
        /// from price_min to price_max (0: no top), of the sex asked for (sex 1 men, 0 women, 2 either); the users left out aside.</summary>
        static IEnumerable<Skill> Fitting(Store store, Dictionary<string, string> args, Func<int, bool> leftOut)
        {
            int.TryParse(args.GetValueOrDefault("hb_id"), out var hb_id);
            int.TryParse(args.GetValueOrDefault("price_min"), out var min);
            int.TryParse(args.GetValueOrDefault("price_max"), out var max);
            var sex = int.TryParse(args.GetValueOrDefault("sex"), out var s) ? s : 2;
            return store.Skills.Where(k => k.hobby_id == hb_id && k.isaudit == 1 && k.isavailable == 1 && !leftOut(k.user_id)
                    && k.hobby_price >= min && (max <= 0 || k.hobby_price <= max)
                    && store.Users.Any(u => u.user_id == k.user_id && (sex == 2 || u.sexuality == sex)))
                .GroupBy(k => k.user_id).Select(g => g.First());
        }

        /// <summary>The order push (订单推送) the backend leaves a companion for a dispatched order: the game, the boss's words
        /// and price range, the options asked for (fragment) and, in extra, the room that 抢单 enters; it may be taken for 10 minutes.</summary>
        static ChatMessage OrderPush(Store store, User boss, Skill skill, string type, OrderRoom room, Dictionary<string, string> args)
        {
            var options = (args.GetValueOrDefault("hpd_ids") ?? "").Split(',');
            var game = store.Games.FirstOrDefault(g => g.hb_id == room.hb_id.ToString());
            var desc = string.IsNullOrWhiteSpace(args.GetValueOrDefault("desc")) ? (room.System ? "系统推荐订单" : "尊享订单") : args.GetValueOrDefault("desc");
            var push = new ChatMessage
            {
                user_id = boss.user_id, to_user_id = skill.user_id, msg_type = 3, create_time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), display_time = 600,
                content = new MessageContent
                {
                    type = type, title = game?.hb_name ?? skill.hobby_name ?? "", link = game?.hb_icon ?? "", extra = room.room_id.ToString(),
                    fragment = JsonSerializer.Serialize(store.ServiceOptions.Where(o => o.hb_id == room.hb_id && options.Contains(o.hpd_id)).Select(o => new { o.hpd_id, o.hpd_value })),
                    content = $"{boss.nick_name}：{desc}（{args.GetValueOrDefault("price_min")}-{args.GetValueOrDefault("price_max")}币/{skill.hobby_unit}）",
                },
            };
            store.Notices.Add(push);
            return push;
        }

        static IResult Signed(HttpRequest request, Store store, Func<User, IResult> action)
        {
            lock (store.Gate)
            {
                var me = UserEndpoints.UserOf(request, store);
                return me == null ? Results.Json(Store.Reply(null, -1, "请先登录")) : action(me);
            }
        }

        /// <summary>Runs the action for the signed-in user in an open order room; a closed or unknown one answers code 0.</summary>
        static IResult InOrderRoom(int room_id, HttpRequest request, Store store, Func<User, OrderRoom, IResult> action) =>
            Signed(request, store, me => store.OrderRooms.TryGetValue(room_id, out var room) && !room.Closed
                ? action(me, room)
                : Results.Json(Store.Reply(null, 0, "房间已关闭")));

        static int NextRoomId(Store store) => 5001 + store.OrderRooms.Count;

        static IResult Select(OrderRoom room, User me, int user_id, Store store)
        {
            var seat = room.Queue.FirstOrDefault(q => q.user_id == user_id);
            var free = Enumerable.Range(1, 2).FirstOrDefault(p => room.Queue.All(q => q.selected_position != p));
            if (me.user_id != room.BossId && me.user_id != room.CsId)
                return Results.Json(Store.Reply(null, 0, "您不是房主"));
            if (seat == null || free == 0)
                return Results.Json(Store.Reply(null, 0, seat == null ? "该用户不在队列中" : "已选满"));
            if (seat.selected_position == 0)
                seat.selected_position = free;
            return RoomReply(room, store);
        }

        static IResult Leave(OrderRoom room, int user_id, Store store)
        {
            if (user_id == room.BossId)
            {
                room.Closed = true;
                store.BossQueue.Remove(room.room_id);
            }
            else if (user_id == room.CsId)
                room.CsId = 0;
            else
                room.Queue.RemoveAll(q => q.user_id == user_id);
            return Results.Json(Store.Reply(null));
        }

        static async System.Threading.Tasks.Task<IResult> OrderChat(HttpRequest request, Store store)
        {
            var body = await new System.IO.StreamReader(request.Body, Encoding.UTF8).ReadToEndAsync();
            using var json = JsonDocument.Parse(body);
            var field = json.RootElement.EnumerateObject().FirstOrDefault(p => p.Name.Equals("Room", StringComparison.OrdinalIgnoreCase)).Value;
            lock (store.Gate)
            {
                var me = UserEndpoints.UserOf(request, store);
                if (me == null)
                    return Results.Json(Store.Reply(null, -1, "请先登录"));
                if (field.ValueKind != JsonValueKind.String || !int.TryParse(field.GetString(), out var room_id) || !store.OrderRooms.TryGetValue(room_id, out var room) || room.Closed
                    || (me.user_id != room.BossId && me.user_id != room.CsId && room.Queue.All(q => q.user_id != me.user_id)))
                    return Results.Json(Store.Reply(null, 0, "您不在房间里"));
                room.Chat.Add(body);
                var sent = new { user_id = me.user_id, create_time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
                return Results.Json(Store.Reply(new { users = new[] { new { id = me.user_id, name = me.nick_name, avatar = me.avatar_url } }, messages = new[] { sent } }));
            }
        }

        /// <summary>The values after each name in a path such as hb_id/3/desc//refresh/false ("" for an empty one).</summary>
        static Dictionary<string, string> Args(string rest, params string[] names)
        {
            var parts = (rest ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);
            var args = new Dictionary<string, string>();
            for (int i = 0; i < parts.Length; i++)
                if (names.Contains(parts[i]))
                    args[parts[i]] = i + 1 < parts.Length && !names.Contains(parts[i + 1]) ? Uri.UnescapeDataString(parts[++i]) : "";
            return args;
        }

        // RoomData (Models/Room.cs): the boss, the host (none: null), the companions with their seats.
        static IResult RoomReply(OrderRoom room, Store store) => Results.Json(Store.Reply(new
        {
            room.room_id,
            boss = Person(room.BossId, room, store),
            cs = room.CsId > 0 ? Person(room.CsId, room, store) : null,
            queue = room.Queue.Select((q, i) =>
            {
                var user = store.Users.FirstOrDefault(u => u.user_id == q.user_id);
                return new
                {
                    index = i, q.position, q.selected_position, voice_uid = q.user_id, q.user_id, user?.nick_name, avatar_url = user?.avatar_url ?? "nullIcon.png",
                    sexuality = user?.sexuality ?? 0, birthdate = user?.birthdate ?? 0, audiomute_globa = room.Muted.Contains(q.user_id) ? 1 : 0,
                    hobby_id = q.Skill?.hobby_id ?? room.hb_id, q.Skill?.hobby_name, hobby_price = q.Skill?.hobby_price.ToString(), q.Skill?.hobby_unit,
                    q.Skill?.hobby_icon, q.Skill?.hobby_img, hobby_voice = q.Skill?.hobby_voice ?? "",
                };
            }).ToList(),
            room.hb_id,
            room.chat_enable,
        }));

        static object Person(int user_id, OrderRoom room, Store store)
        {
            var user = store.Users.FirstOrDefault(u => u.user_id == user_id);
            return new { voice_uid = user_id, user_id, user?.nick_name, avatar_url = user?.avatar_url ?? "nullIcon.png", sexuality = user?.sexuality ?? 0, birthdate = user?.birthdate ?? 0, audiomute_globa = room.Muted.Contains(user_id) ? 1 : 0 };
        }

        /// <summary>Runs the action for the signed-in user in a room the store holds (its state made on first use).</summary>
        static IResult InRoom(int lobby_id, HttpRequest request, Store store, Func<User, LobbyState, IResult> action)
        {
            lock (store.Gate)
            {
                var me = UserEndpoints.UserOf(request, store);
                if (me == null)
                    return Results.Json(Store.Reply(null, -1, "请先登录"));
                var room = store.Rooms.FirstOrDefault(r => r.lobby_id == lobby_id);
                if (room == null)
                    return Results.Json(Store.Reply(null, 0, "房间不存在"));
                if (!store.Lobbies.TryGetValue(lobby_id, out var lobby))
                    store.Lobbies[lobby_id] = lobby = new LobbyState { Room = room, Owners = string.Join(",", room.owners) };
                return action(me, lobby);
            }
        }

        static IResult Queue(LobbyState lobby, List<int> queue, User me, Store store)
        {
            if (lobby.BossSeats.Concat(lobby.GodSeats).Contains(me.user_id))
                return Results.Json(Store.Reply(null, 0, "您已在麦上"));
            if (!queue.Contains(me.user_id))
            {
                queue.Add(me.user_id);
                lobby.Since[me.user_id] = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            }
            return Results.Json(Store.ListReply(QueueList(queue, lobby, me, store)));
        }

        static IResult Seat(LobbyState lobby, List<int> queue, int[] seats, int user_id, HttpRequest request, User me, string command)
        {
            var free = Array.IndexOf(seats, 0);
            if (!queue.Contains(user_id))
                return Results.Json(Store.Reply("", 0, "该用户不在队列中"));
            if (free < 0)
                return Results.Json(Store.Reply("", 0, "麦位已满"));
            queue.Remove(user_id);
            seats[free] = user_id;
            RtmRelay.Of(request).RoomCommand(lobby.Room.lobby_id, me, command, user_id);
            return Results.Json(Store.Reply(""));
        }

        // The host seat is freed too. With the user who asks (me), the room is told: command (OutSite unless given) for user_id.
        static IResult Out(LobbyState lobby, int user_id, bool leave, HttpRequest request = null, User me = null, string command = "OutSite")
        {
            foreach (var seats in new[] { lobby.BossSeats, lobby.GodSeats })
                for (int i = 0; i < seats.Length; i++)
                    if (seats[i] == user_id)
                        seats[i] = 0;
            if (lobby.HostId == user_id)
                lobby.HostId = 0;
            lobby.BossWait.Remove(user_id);
            lobby.GodWait.Remove(user_id);
            if (leave)
                lobby.Members.Remove(user_id);
            if (me != null)
                RtmRelay.Of(request).RoomCommand(lobby.Room.lobby_id, me, command, user_id);
            return Results.Json(Store.Reply(null));
        }

        // LobbyData (Models/Lobby.cs): the boss seats, then the god seats (user_id 0: free); the host seat (user_id 0: free);
        // the owners as the page reads them ("id," each); whether the asking user may speak.
        static object LobbyData(LobbyState lobby, User me, Store store)
        {
            var host = store.Users.FirstOrDefault(u => u.user_id == lobby.HostId);
            var silenced = Silenced(lobby, me.user_id);
            return new
            {
                lobby_id = lobby.Room.lobby_id,
                lobby.chat_enable,
                lobby.Room.guild_id,
                lobby.Room.lobby_name,
                lobby_owner = string.Concat(OwnersOf(lobby).Select(id => id + ",")),
                lobby_bg_image = lobby.Room.lobby_bg_image,
                boss = lobby.BossSeats.Select((id, i) => SeatData(id, i, lobby, store)).ToList(),
                queue = lobby.GodSeats.Select((id, i) => SeatData(id, lobby.BossSeats.Length + i, lobby, store)).ToList(),
                cs = host == null ? new { user_id = 0, nick_name = (string)null, avatar_url = (string)null, sexuality = 0 } : new { host.user_id, host.nick_name, host.avatar_url, host.sexuality },
                lobby.notice,
                user_chat_enable = silenced ? 0 : 1,
                user_chat_enable_desc = silenced ? $"您已被禁言至{lobby.Silenced[me.user_id]:HH:mm}" : "",
            };
        }

        static object SeatData(int user_id, int index, LobbyState lobby, Store store)
        {
            var user = store.Users.FirstOrDefault(u => u.user_id == user_id);
            return new
            {
                index, position = index, voice_uid = user_id, user_id, user?.nick_name, avatar_url = user?.avatar_url ?? "nullIcon.png", sexuality = user?.sexuality ?? 0,
                birthdate = user?.birthdate ?? 0, audiomute_globa = lobby.Muted.Contains(user_id) ? 1 : 0,
            };
        }

        // LobbyQueueList (Models/Lobby.cs).
        static List<object> QueueList(IEnumerable<int> ids, LobbyState lobby, User me, Store store) =>
            ids.Select((id, i) => (id, i, user: store.Users.FirstOrDefault(u => u.user_id == id))).Where(x => x.user != null)
                .Select(x => (object)new
                {
                    index = x.i,
                    x.user.user_id,
                    x.user.nick_name,
                    is_lobby_god = lobby.GodWait.Contains(x.id) || lobby.GodSeats.Contains(x.id) ? 1 : 0,
                    x.user.avatar_url,
                    sexuality = x.user.sexuality.ToString(),
                    x.user.birthdate,
                    create_time = lobby.Since.GetValueOrDefault(x.id),
                    hasfocus = store.Follows.Any(f => f.user_id == me.user_id && f.to_user_id == x.id) ? 1 : 0,
                    isme = x.id == me.user_id ? 1 : 0,
                }).ToList();
    }

    /// <summary>A premium order room (its boss, the customer-service host once one takes it, the companions in it
    /// and its chat), or a system-recommended room (its boss and the companions the order matched).</summary>
    public class OrderRoom
    {
        public int room_id { get; set; }
        public bool System { get; set; }
        public bool Closed { get; set; }
        public int BossId { get; set; }
        public int CsId { get; set; }
        public int hb_id { get; set; }
        public int chat_enable { get; set; } = 1;
        public List<OrderSeat> Queue { get; } = new List<OrderSeat>();
        /// <summary>The users the host muted for the room (audiomute_globa 1).</summary>
        public HashSet<int> Muted { get; } = new HashSet<int>();
        /// <summary>The chat lines, oldest first, as the app's Message JSON.</summary>
        public List<string> Chat { get; } = new List<string>();
    }

    /// <summary>A companion in an order room: position 1-8 on a seat (0: waiting), selected_position 1-2 once picked;
    /// in a system room, the skill the order matched.</summary>
    public class OrderSeat
    {
        public int user_id { get; set; }
        public int position { get; set; }
        public int selected_position { get; set; }
        public Skill Skill { get; set; }
    }

    // HbSearchRange (Models/Hobby.cs): a price range of a game's orders.
    public class PriceRange
    {
        public string range_name { get; set; }
        public int min { get; set; }
        public int max { get; set; }
    }

    /// <summary>A chat room's live state: its host and owners, seats (0: free), wait queues, members and chat.</summary>
    public class LobbyState
    {
        public Room Room { get; set; }
        /// <summary>The host on the host seat (cs) and the owners ("1,2"; the room's owners at first): both run the room.</summary>
        public int HostId { get; set; }
        public string Owners { get; set; } = "";
        public int chat_enable { get; set; } = 1;
        public string notice { get; set; } = "";
        public int[] BossSeats { get; set; } = new int[1];
        public int[] GodSeats { get; set; } = new int[8];
        public List<int> BossWait { get; } = new List<int>();
        public List<int> GodWait { get; } = new List<int>();
        public List<int> Members { get; } = new List<int>();
        /// <summary>When each user entered the room or its last queue (Unix seconds).</summary>
        public Dictionary<int, int> Since { get; } = new Dictionary<int, int>();
        /// <summary>The chat lines, oldest first, base64 of the Message JSON.</summary>
        public List<string> Chat { get; } = new List<string>();
        /// <summary>The members the host silenced, until when; the seated users muted for the room.</summary>
        public Dictionary<int, DateTime> Silenced { get; } = new Dictionary<int, DateTime>();
        public HashSet<int> Muted { get; } = new HashSet<int>();
        /// <summary>The gifts sent in the room: sender, receiver, coins (bill/lobbytops ranks them).</summary>
        public List<(int from, int to, decimal amount)> GiftsGiven { get; } = new List<(int from, int to, decimal amount)>();
    }

    // ProductData (Models/Pay.cs): a gift of the catalogue.
    public class Gift
    {
        public int product_id { get; set; }
        public string product_name { get; set; }
        public int product_type { get; set; }
        public string product_img { get; set; }
        public decimal product_cost { get; set; }
        /// <summary>The counts offered, a JSON array ("[1,10]").</summary>
        public string product_count { get; set; }
        /// <summary>The gift's animation (GiftShowPage plays it).</summary>
        public string product_swf { get; set; }
        /// <summary>A lottery box's picture when opened (LobbyLotteryPopPage).</summary>
        public string product_name_sub { get; set; }
        /// <summary>The lottery box a gift comes out of (0: none); the app shows its product_cost times product_rate.</summary>
        public int parent_id { get; set; }
        public decimal product_rate { get; set; }
    }
}
