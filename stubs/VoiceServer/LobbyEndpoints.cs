// lobby/...: the rooms.
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace VoiceServer
{
    static class LobbyEndpoints
    {
        public static void Map(WebApplication app)
        {
            // A page of the rooms of a category ("热门": the hot rooms), hottest first.
            app.MapGet("/lobby/getlobbys/is_host/{is_host:int}/category/{category}/pageindex/{pageindex:int}/pagesize/{pagesize:int}/room_type/{room_type:int}",
                (int is_host, string category, int pageindex, int pagesize, int room_type, Store store) =>
                {
                    lock (store.Gate)
                    {
                        var rooms = store.Rooms.Where(r => r.room_type == room_type && (category == "热门" ? r.is_hot == 1 : r.category == category)).ToList();
                        var page = rooms.OrderByDescending(r => r.hot).Skip((pageindex - 1) * pagesize).Take(pagesize).ToList();
                        return Results.Json(Store.ListReply(page, rooms.Count));
                    }
                });
        }
    }
}
