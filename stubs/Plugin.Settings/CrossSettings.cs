// Stand-in for the outside package Plugin.Settings: only what Voice uses. The app's settings are
// kept in a text file, settings.txt, in the app's data folder: $VOICE_DATA_DIR when set (tests
// isolate themselves so), else LocalApplicationData/Voice. One line a setting: the name and the
// value, both escaped, separated by a tab; the file is read once per data folder and written on each change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);
        int GetValueOrDefault(string key, int defaultValue, string fileName = null);
        bool GetValueOrDefault(string key, bool defaultValue, string fileName = null);
        bool AddOrUpdateValue(string key, string value, string fileName = null);
        bool AddOrUpdateValue(string key, int value, string fileName = null);
        bool AddOrUpdateValue(string key, bool value, string fileName = null);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        static FileSettings current;

        /// <summary>The settings of the data folder in use (a test's fresh install gets its own).</summary>
        public static ISettings Current
        {
            get
            {
                var folder = DataFolder();
                var settings = current;
                if (settings == null || settings.Folder != folder)
                    current = settings = new FileSettings(folder);
                return settings;
            }
        }

        static string DataFolder()
        {
            var dir = Environment.GetEnvironmentVariable("VOICE_DATA_DIR");
            if (string.IsNullOrEmpty(dir))
                dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Voice");
            return dir;
        }
    }

    class FileSettings : ISettings
    {
        readonly string path;
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public readonly string Folder;

        public FileSettings(string folder)
        {
            Folder = folder;
            path = Path.Combine(folder, "settings.txt");
            if (!File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0)
                    values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
            }
        }

        string Get(string key)
        {
            lock (values) return values.TryGetValue(key, out var value) ? value : null;
        }

        bool Set(string key, string value)
        {
            lock (values)
            {
                values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                var lines = new List<string>();
                foreach (var pair in values)
                    lines.Add(Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(pair.Value ?? ""));
                File.WriteAllLines(path, lines);
            }
            return true;
        }

        public string GetValueOrDefault(string key, string defaultValue, string fileName = null) => Get(key) ?? defaultValue;

        public int GetValueOrDefault(string key, int defaultValue, string fileName = null) =>
            int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;

        public bool GetValueOrDefault(string key, bool defaultValue, string fileName = null) =>
            bool.TryParse(Get(key), out var value) ? value : defaultValue;

        public bool AddOrUpdateValue(string key, string value, string fileName = null) => Set(key, value);

        public bool AddOrUpdateValue(string key, int value, string fileName = null) => Set(key, value.ToString(CultureInfo.InvariantCulture));

        public bool AddOrUpdateValue(string key, bool value, string fileName = null) => Set(key, value.ToString());
    }
}
