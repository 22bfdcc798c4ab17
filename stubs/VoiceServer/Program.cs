// Stand-in for Voice's backend: the HTTP API the app calls (relative paths under App.ApiBackendUrl),
// answering in the JSON shapes of Voice/Models from the in-memory Store. Binds 127.0.0.1
// only, on the port of --urls or VOICE_API_URL (default 5080). Each group of endpoints is a file.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;

namespace VoiceServer
{
    public static class Server
    {
        // The operator's data: operator.json beside the server unless --operator names another file.
        public static void Main(string[] args) => Build(args.Any(a => a.StartsWith("--operator")) ? args
            : args.Concat(new[] { "--operator", System.IO.Path.Combine(AppContext.BaseDirectory, "operator.json") }).ToArray()).Run();

        /// <summary>The server, ready to run; the tests start it in-process (--urls http://127.0.0.1:0), without the operator's data.</summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            var url = builder.Configuration["urls"]?.Split(';').First() ?? Environment.GetEnvironmentVariable("VOICE_API_URL") ?? "http://127.0.0.1:5080/";
            var port = int.Parse(Regex.Match(url, @":(\d+)(/|$)").Groups[1].Value);
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            // Its pictures are addresses on this host, where uploads go too (found/getcdnsetting).
            builder.Services.AddSingleton(Operator.Load(builder.Configuration["operator"], $"http://127.0.0.1:{port}/"));
            builder.Services.AddSingleton<RtmRelay>();

            var app = builder.Build();
            // The app's base address ends in "/" and its services add another: "//user/txt".
            app.Use((context, next) =>
            {
                context.Request.Path = new Microsoft.AspNetCore.Http.PathString(Regex.Replace(context.Request.Path.Value ?? "", "/{2,}", "/"));
                return next(context);
            });
            app.UseRouting();
            SettingEndpoints.Map(app);
            UserEndpoints.Map(app);
            LobbyEndpoints.Map(app);
            ChatEndpoints.Map(app);
            SignInEndpoints.Map(app);
            ProfileEndpoints.Map(app);
            OrderEndpoints.Map(app);
            RoomEndpoints.Map(app);
            SettingsEndpoints.Map(app);
            WalletEndpoints.Map(app);
            FoundEndpoints.Map(app);
            MatchEndpoints.Map(app);
            RtmRelay.Map(app);
            return app;
        }
    }
}
