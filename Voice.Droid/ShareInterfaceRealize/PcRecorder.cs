using System;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(Voice.Droid.ShareInterfaceRealize.PcRecorder))]
namespace Voice.Droid.ShareInterfaceRealize
{
    /// <summary>
    /// The recorder and player of the pages the phone shares with the desktop, through the phone's
    /// media player (IMediaPlayerService): a clip played to its end raises IsCompletePlay.
    /// </summary>
    class PcRecorder : IPcRecorder
    {
        static IMediaPlayerService Player => DependencyService.Get<IMediaPlayerService>();

        public event Action<bool> IsCompletePlay;

        public PcRecorder()
        {
            Player.FinishedPlaying += (sender, e) => IsCompletePlay?.Invoke(true);
        }

        public void StartRec(Action<string, int, bool, bool> GetCurrTime = null, bool IsLocalRecordAudio = false) => Player.startRecord();

        public void StopRec() => Player.stopRecord();

        public void SetFileName(string fileName) { }

        public void PlayFile<T>(string fileName) where T : class, new()
        {
            string msg = "";
            Player.startPlay<T>(fileName, ref msg);
        }

        public void PlayFileWithVolumn(string fileName, float volumns) => PlayFile<object>(fileName);

        public bool HasMic() => true;

        public void Pause() => Player.stopPlay();

        public void Stop() => Player.stopPlay();

        public int GetDuration(string fileName) => Player.GetDuration(fileName).Result;
    }
}
