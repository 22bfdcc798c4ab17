// setting/...: the app's start settings, banners and match icons.
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace VoiceServer
{
    static class SettingEndpoints
    {
        public static void Map(WebApplication app)
        {
            // BaseInit: status 0 keeps the app on this server (status 1 would send it elsewhere).
            app.MapGet("/setting/init/channel_id/{channel_id}/ver_number/{ver_number:int}", (string channel_id, int ver_number) =>
                Results.Json(Store.Reply(new { status = 0, extend = "", platform = "android", csurl = "" })));

            app.MapGet("/setting/getrecommend/rtype/{rtype:int}", (int rtype, Store store) =>
            {
                lock (store.Gate)
                    return Results.Json(Store.Reply(store.Banners.Where(b => b.recommend_type_id == rtype).OrderBy(b => b.order_id).ToList()));
            });

            app.MapGet("/setting/getmachticons", (Store store) =>
            {
                lock (store.Gate)
                    return Results.Json(Store.ListReply(store.MatchIcons.ToList()));
            });
        }
    }
}
