using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace Voice.Tests
{
    // The server stand-in, started in-process on a free loopback port; the app started after it
    // talks to it (VOICE_API_URL, which the phone stand-in puts into App.ApiBackendUrl) and keeps
    // its files in a fresh folder (VOICE_DATA_DIR), as on a phone where it was just installed.
    public sealed class ServerFixture : IDisposable
    {
        public ServerFixture()
        {
            Server = VoiceServer.Server.Build(new[] { "--urls", "http://127.0.0.1:0" });
            Server.StartAsync().GetAwaiter().GetResult();
            Url = Server.Urls.First() + "/";
            Environment.SetEnvironmentVariable("VOICE_API_URL", Url);
            Environment.SetEnvironmentVariable("VOICE_DATA_DIR", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "voice-tests-" + Guid.NewGuid().ToString("N"))).FullName);
            // A fresh install is a fresh process on a phone: the database path the app keeps follows the new folder.
            Voice.Models.SqlDB.SetDbPath();
            // ... and asks this server again where uploads go (Upload keeps found/getcdnsetting's answer for the process).
            typeof(Voice.App).Assembly.GetType("Voice.Controls.Upload").GetField("CDNSettingDataInfo").SetValue(null, new Voice.Models.CDNSettingData());
        }

        public WebApplication Server { get; }
        public string Url { get; }
        public VoiceServer.Store Store => Server.Services.GetRequiredService<VoiceServer.Store>();

        public void Dispose() => Server.StopAsync().GetAwaiter().GetResult();
    }
}
