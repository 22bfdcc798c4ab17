// Stand-in for the phone's side of the Android head: what the device and its SDKs were asked.
using System;
using System.Collections.Generic;
using System.IO;

namespace Voice.Droid.Services
{
    /// <summary>
    /// Every stand-in here records its calls: one line each, printed and kept for tests.
    /// </summary>
    public static class DeviceLog
    {
        public static readonly List<string> Calls = new List<string>();

        public static void Record(string call)
        {
            lock (Calls) Calls.Add(call);
            Console.WriteLine("[device] " + call);
        }

        /// <summary>The app's data folder on this machine (VOICE_DATA_DIR, else the user's local data).</summary>
        public static string DataDir
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("VOICE_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Voice");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
    }
}
