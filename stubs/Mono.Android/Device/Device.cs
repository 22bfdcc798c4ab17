// Stand-in for the phone itself: its storage (a folder on this machine, VOICE_DEVICE_DIR or the
// phone's data folder's android/), its screen, its one input focus, the permissions its user has
// granted (kept in its storage), and the other apps that answer an intent started for a result
// (camera, gallery, and those that libraries add, such as uCrop's crop screen).
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;

namespace Android.Runtime
{
    internal static class Device
    {
        public const string PackageName = "com.voice.app";

        public static string Root
        {
            get
            {
                var root = System.Environment.GetEnvironmentVariable("VOICE_DEVICE_DIR");
                if (string.IsNullOrEmpty(root))
                {
                    // Each phone's own data folder (VOICE_DATA_DIR, else the app's), as the app's files are.
                    var data = System.Environment.GetEnvironmentVariable("VOICE_DATA_DIR");
                    if (string.IsNullOrEmpty(data))
                        data = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "Voice");
                    root = Path.Combine(data, "android");
                }
                return root;
            }
        }

        /// <summary>A folder of the device, made on first use.</summary>
        public static string Folder(params string[] parts)
        {
            var path = Path.Combine(Root, Path.Combine(parts));
            Directory.CreateDirectory(path);
            return path;
        }

        public static string ExternalStorage => Folder("sdcard");

        /// <summary>The one picture in the gallery: a small blank JPEG, put on the card on first use.</summary>
        public static string GalleryPicture
        {
            get
            {
                var path = Path.Combine(Folder("sdcard", "DCIM"), "blank.jpg");
                if (!File.Exists(path))
                {
                    using (var from = typeof(Device).Assembly.GetManifestResourceStream("blank.jpg"))
                    using (var to = File.Create(path))
                        from.CopyTo(to);
                }
                return path;
            }
        }

        static HashSet<string> grantedPermissions;

        static string PermissionsFile => Path.Combine(Folder("data", "system"), "runtime-permissions");

        /// <summary>What the user of the stand-in phone has granted, kept on the device as a phone keeps it across starts.</summary>
        public static HashSet<string> GrantedPermissions => grantedPermissions ?? (grantedPermissions =
            new HashSet<string>(File.Exists(PermissionsFile) ? File.ReadAllLines(PermissionsFile) : new string[0]));

        public static void Grant(IEnumerable<string> permissions)
        {
            lock (GrantedPermissions)
            {
                GrantedPermissions.UnionWith(permissions);
                File.WriteAllLines(PermissionsFile, GrantedPermissions);
            }
        }

        static readonly List<Func<Intent, Tuple<Result, Intent>>> apps = new List<Func<Intent, Tuple<Result, Intent>>>
        {
            Camera,
            Gallery,
        };

        public static void AddApp(Func<Intent, Tuple<Result, Intent>> app)
        {
            lock (apps) apps.Add(app);
        }

        public static bool CanHandle(Intent intent) => Answer(intent) != null;

        /// <summary>What the app that handles the intent gives back, or null when none does.</summary>
        public static Tuple<Result, Intent> Answer(Intent intent)
        {
            lock (apps)
            {
                foreach (var app in apps)
                {
                    var answer = app(intent);
                    if (answer != null)
                        return answer;
                }
            }
            return null;
        }

        /// <summary>The camera takes the gallery's picture and writes it where the intent says.</summary>
        static Tuple<Result, Intent> Camera(Intent intent)
        {
            if (intent.Action != Android.Provider.MediaStore.ActionImageCapture)
                return null;
            var output = intent.GetParcelableExtra(Android.Provider.MediaStore.ExtraOutput) as Android.Net.Uri;
            if (output?.Path == null || output.Scheme != "file")
                return Tuple.Create(Result.Canceled, (Intent)null);
            Directory.CreateDirectory(Path.GetDirectoryName(output.Path));
            File.Copy(GalleryPicture, output.Path, true);
            return Tuple.Create(Result.Ok, (Intent)null);
        }

        /// <summary>The gallery hands back its picture.</summary>
        static Tuple<Result, Intent> Gallery(Intent intent)
        {
            if (intent.Action != Intent.ActionGetContent || intent.Type == null || !intent.Type.StartsWith("image/"))
                return null;
            var result = new Intent();
            result.SetData(Android.Net.Uri.FromFile(new Java.IO.File(GalleryPicture)));
            return Tuple.Create(Result.Ok, result);
        }
    }
}
