// Stand-in for the Android head's IMediaPlayerService (recorder and player): records what it was
// asked; a recording is an empty file, playback ends at once with FinishedPlaying.
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

[assembly: Dependency(typeof(Voice.Droid.Services.MediaPlayerService))]
namespace Voice.Droid.Services
{
    public class MediaPlayerService : IMediaPlayerService
    {
        string fileName;
        DateTime recordStart;
        int lastDuration;

        public event EventHandler FinishedPlaying;

        public void startRecord()
        {
            fileName = Path.Combine(DeviceLog.DataDir, "record-" + DateTime.Now.Ticks + ".mp3");
            File.WriteAllBytes(fileName, new byte[0]);
            recordStart = DateTime.Now;
            DeviceLog.Record("record start");
        }

        public void stopRecord()
        {
            if (recordStart != default(DateTime))
                lastDuration = (int)(DateTime.Now - recordStart).TotalMilliseconds;
            recordStart = default(DateTime);
            DeviceLog.Record("record stop");
        }

        public void startPlay<T>(string Path, ref string msg) where T : class, new()
        {
            DeviceLog.Record("play " + Path);
            Device.BeginInvokeOnMainThread(() => FinishedPlaying?.Invoke(this, EventArgs.Empty));
        }

        public void startPlayAlarm<T>(string Path, ref string msg) where T : class, new()
        {
            DeviceLog.Record("play alarm " + Path);
        }

        public void stopPlay() => DeviceLog.Record("play stop");

        public string GetFileName() => fileName;

        public Task<int> GetDuration(string Path = "") => Task.FromResult(lastDuration);
    }
}
