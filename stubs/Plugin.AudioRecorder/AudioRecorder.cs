// Stand-in for the outside package Plugin.AudioRecorder: only what Voice uses. The phone stand-in's
// microphone hears silence: a recording writes a WAV file (16 kHz, mono, 16 bit) of silence as long
// as the recording lasted into the app's data folder ($VOICE_DATA_DIR, else
// LocalApplicationData/Voice), and stops by itself after TotalAudioTimeout when
// StopRecordingAfterTimeout is set (silence never follows sound here, so AudioSilenceTimeout does
// not end it). The player plays nothing: it prints what it was asked to play and raises
// FinishedPlaying once the file's length has passed, unless paused first.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.AudioRecorder
{
    public class AudioRecorderService
    {
        const int SampleRate = 16000;
        readonly object gate = new object();
        DateTime startedAt;
        TaskCompletionSource<string> recording;
        CancellationTokenSource timeout;

        public AudioRecorderService()
        {
            var dir = Environment.GetEnvironmentVariable("VOICE_DATA_DIR");
            if (string.IsNullOrEmpty(dir))
                dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Voice");
            FilePath = Path.Combine(dir, "recordings", "ARS_recording.wav");
        }

        public string FilePath { get; set; }
        public bool StopRecordingAfterTimeout { get; set; }
        public TimeSpan TotalAudioTimeout { get; set; } = TimeSpan.FromSeconds(30);
        public TimeSpan AudioSilenceTimeout { get; set; } = TimeSpan.FromSeconds(2);
        public bool IsRecording { get; private set; }

        /// <summary>Starts recording; the task it returns ends with the file's path when the recording stops.</summary>
        public Task<Task<string>> StartRecording()
        {
            lock (gate)
            {
                if (IsRecording) throw new InvalidOperationException("Already recording");
                if (File.Exists(FilePath)) File.Delete(FilePath);
                IsRecording = true;
                startedAt = DateTime.UtcNow;
                recording = new TaskCompletionSource<string>();
                timeout = new CancellationTokenSource();
                Console.WriteLine("[recorder] recording");
                if (StopRecordingAfterTimeout)
                    Task.Delay(TotalAudioTimeout, timeout.Token).ContinueWith(t => { if (!t.IsCanceled) StopRecording(); });
                return Task.FromResult(recording.Task);
            }
        }

        public Task StopRecording(bool continueProcessing = true)
        {
            TaskCompletionSource<string> done;
            lock (gate)
            {
                if (!IsRecording) return Task.CompletedTask;
                IsRecording = false;
                timeout.Cancel();
                done = recording;
                var length = DateTime.UtcNow - startedAt;
                if (continueProcessing)
                    WriteSilence(FilePath, length);
                Console.WriteLine("[recorder] stopped after " + length.TotalSeconds.ToString("0.0") + " s");
            }
            done.TrySetResult(continueProcessing ? FilePath : null);
            return Task.CompletedTask;
        }

        /// <summary>The last recording's file, or null when there is none.</summary>
        public string GetAudioFilePath() => File.Exists(FilePath) ? FilePath : null;

        static void WriteSilence(string path, TimeSpan length)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            int dataBytes = (int)(length.TotalSeconds * SampleRate) * 2;
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(new[] { 'R', 'I', 'F', 'F' });
                writer.Write(36 + dataBytes);
                writer.Write(new[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(SampleRate);
                writer.Write(SampleRate * 2);
                writer.Write((short)2);
                writer.Write((short)16);
                writer.Write(new[] { 'd', 'a', 't', 'a' });
                writer.Write(dataBytes);
                writer.Write(new byte[dataBytes]);
            }
        }
    }

    public class AudioPlayer
    {
        CancellationTokenSource playing;

        public event EventHandler FinishedPlaying;

        public void Play(string pathToAudioFile)
        {
            Pause();
            Console.WriteLine("[player] playing " + pathToAudioFile);
            var cancel = playing = new CancellationTokenSource();
            Task.Delay(Length(pathToAudioFile), cancel.Token).ContinueWith(t =>
            {
                if (!t.IsCanceled) FinishedPlaying?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Pause()
        {
            playing?.Cancel();
            playing = null;
        }

        /// <summary>The length of a local WAV file; zero for anything else (a URL is not fetched).</summary>
        static TimeSpan Length(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path) || !File.Exists(path)) return TimeSpan.Zero;
                using (var reader = new BinaryReader(File.OpenRead(path)))
                {
                    reader.BaseStream.Seek(28, SeekOrigin.Begin);
                    int bytesPerSecond = reader.ReadInt32();
                    reader.BaseStream.Seek(40, SeekOrigin.Begin);
                    int dataBytes = reader.ReadInt32();
                    return bytesPerSecond > 0 ? TimeSpan.FromSeconds((double)dataBytes / bytesPerSecond) : TimeSpan.Zero;
                }
            }
            catch (Exception)
            {
                return TimeSpan.Zero;
            }
        }
    }
}
