// Stand-in for the Android head's ICommonTools: analytics (Umeng), app store, calendar and
// splash-ad calls are recorded; the device id and channel are this machine's.
using System;
using System.Collections.Generic;
using System.IO;
using Xamarin.Forms;

[assembly: Dependency(typeof(Voice.Droid.Services.CommonTools))]
namespace Voice.Droid.Services
{
    public class CommonTools : ICommonTools
    {
        public string GetUMID()
        {
            var file = Path.Combine(DeviceLog.DataDir, "umid");
            if (!File.Exists(file))
                File.WriteAllText(file, Guid.NewGuid().ToString("N"));
            return File.ReadAllText(file);
        }

        public string GetChannelName() => "android";

        public void UmengTrack(string event_id, Dictionary<string, string> track) => DeviceLog.Record("track " + event_id);

        public void UmengOnPageStart(string title) => DeviceLog.Record("page start " + title);

        public void UmengOnPageEnd(string title) => DeviceLog.Record("page end " + title);

        public int GetVersionCode() => typeof(App).Assembly.GetName().Version.Major;

        /// <summary>No other app is installed on this phone.</summary>
        public bool pullApp(string url)
        {
            DeviceLog.Record("pull app " + url);
            return false;
        }

        public bool ExportBitmapAsPNG(string imageBase64)
        {
            var path = Path.Combine(DeviceLog.DataDir, "export-" + DateTime.Now.Ticks + ".png");
            File.WriteAllBytes(path, Convert.FromBase64String(imageBase64));
            DeviceLog.Record("export png " + path);
            return true;
        }

        public void AddCalendar(string title, string description, long reminderTime, int previousDate) => DeviceLog.Record("calendar " + title);

        public void OpenApplicationMarket() => DeviceLog.Record("open market");

        public void PullGDTSplashADWindow() => DeviceLog.Record("splash ad: none");
    }
}
