/*
 * Recorder contract: recording with an optional progress callback, file playback with or without
 * volume, pause and stop, a microphone check, duration lookup and a completion event.
 */
using System;

namespace Voice
{
    public interface IPcRecorder
    {
        void StartRec(Action<string, int, bool, bool> GetCurrTime = null, bool IsLocalRecordAudio = false);

        void StopRec();

        void SetFileName(string fileName);

        void PlayFile<T>(string fileName) where T : class, new();

        bool HasMic();

        void Pause();

        void Stop();

        int GetDuration(string fileName);

        event Action<bool> IsCompletePlay; //播放音乐是否播放完毕

        void PlayFileWithVolumn(string fileName, float volumns);
    }
}
