/*
 * Recording and playback contract; the generic play calls hand back a message through ref, and
 * GetDuration defaults Path to empty.
 */
using System;
using System.Threading.Tasks;

namespace Voice
{
    public interface IMediaPlayerService
    {
        void startRecord();
        void stopRecord();

        void startPlay<T>(string Path, ref string msg) where T : class, new();

        void startPlayAlarm<T>(string Path, ref string msg) where T : class, new();

        void stopPlay();

        string GetFileName();

        Task<int> GetDuration(string Path="");

        event EventHandler FinishedPlaying;
    }
}
