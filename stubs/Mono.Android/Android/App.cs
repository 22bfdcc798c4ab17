// Stand-in for Android.App, Android.Content, Android.OS and Android.Net: activities, intents and
// their results, the device's storage and services, as the app calls them.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string WindowService = "window";

        public virtual Context ApplicationContext => Android.App.Application.Context;

        public virtual Android.Content.Res.Resources Resources => Android.Content.Res.Resources.Shared;

        public virtual ContentResolver ContentResolver => ContentResolver.Instance;

        public virtual Android.Content.PM.PackageManager PackageManager => Android.Content.PM.PackageManager.Instance;

        public virtual Java.IO.File CacheDir => new Java.IO.File(Device.Folder("data", Device.PackageName, "cache"));

        public virtual Java.IO.File ExternalCacheDir => new Java.IO.File(Device.Folder("sdcard", "Android", "data", Device.PackageName, "cache"));

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case InputMethodService: return Android.Views.InputMethods.InputMethodManager.Instance;
                case WindowService: return Android.Views.WindowManager.Instance;
                default: return null;
            }
        }

        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => new Android.Graphics.Drawables.Drawable { ResourceId = id };

        /// <summary>On a phone the media scanner receives it; nothing here does.</summary>
        public virtual void SendBroadcast(Intent intent)
        {
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";

        readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        public ClipData ClipData { get; set; }
        /// <summary>The class name of the activity asked for, when the intent names one.</summary>
        public string Component { get; set; }

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }

        public Intent PutExtra(string name, Java.Lang.Object value) { extras[name] = value; return this; }
        public Intent PutExtra(string name, string value) { extras[name] = value; return this; }
        public Intent PutExtra(string name, int value) { extras[name] = value; return this; }
        public Intent PutExtra(string name, float value) { extras[name] = value; return this; }
        public Intent PutExtra(string name, bool value) { extras[name] = value; return this; }

        public Java.Lang.Object GetParcelableExtra(string name) => extras.TryGetValue(name, out var v) ? v as Java.Lang.Object : null;
        public int GetIntExtra(string name, int defaultValue) => extras.TryGetValue(name, out var v) && v is int i ? i : defaultValue;
        public float GetFloatExtra(string name, float defaultValue) => extras.TryGetValue(name, out var v) && v is float f ? f : defaultValue;
    }

    public class ClipData : Java.Lang.Object
    {
        readonly List<Item> items = new List<Item>();

        public int ItemCount => items.Count;
        public Item GetItemAt(int index) => items[index];

        public class Item : Java.Lang.Object
        {
            public Android.Net.Uri Uri { get; }
        }
    }

    /// <summary>Files named by file: uris; the stand-in has no content providers, so queries find nothing.</summary>
    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();

        public System.IO.Stream OpenOutputStream(Android.Net.Uri uri)
        {
            if (uri?.Scheme != "file" || string.IsNullOrEmpty(uri.Path))
                throw new Java.IO.FileNotFoundException("No content provider: " + uri);
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(uri.Path));
            return System.IO.File.Create(uri.Path);
        }

        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder) => null;
    }

    public static class ContentUris
    {
        public static Android.Net.Uri WithAppendedId(Android.Net.Uri contentUri, long id)
            => Android.Net.Uri.Parse(contentUri.ToString().TrimEnd('/') + "/" + id);
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        MatchDefaultOnly = 65536,
    }

    public class ResolveInfo : Java.Lang.Object
    {
    }

    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();

        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
            => Device.CanHandle(intent) ? new List<ResolveInfo> { new ResolveInfo() } : new List<ResolveInfo>();
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Shared = new Resources();

        /// <summary>The stand-in phone's screen: 1080 x 1920 pixels at density 3 (360 x 640 dp).</summary>
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics { WidthPixels = 1080, HeightPixels = 1920, Density = 3f };

        /// <summary>The stand-in has no resource tables: nothing is found (0).</summary>
        public int GetIdentifier(string name, string defType, string defPackage) => 0;

        public int GetDimensionPixelSize(int id) => throw new NotFoundException("Resource ID #0x" + id.ToString("x"));

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message) { }
        }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }

    public interface IBinder
    {
    }

    public enum BuildVersionCodes
    {
        Kitkat = 19,
        N = 24,
        P = 28,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The stand-in phone runs Android 9.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public static class Environment
    {
        public const string MediaMounted = "mounted";
        public static readonly string DirectoryPictures = "Pictures";

        public static string ExternalStorageState => MediaMounted;

        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Device.ExternalStorage);

        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(Device.Folder("sdcard", type));
    }
}

namespace Android.Net
{
    /// <summary>A uri as Android parses it: scheme, authority, path.</summary>
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);

        public string Scheme
        {
            get
            {
                int colon = text.IndexOf(':');
                int slash = text.IndexOf('/');
                return colon > 0 && (slash < 0 || colon < slash) ? text.Substring(0, colon) : null;
            }
        }

        string Rest => Scheme == null ? text : text.Substring(Scheme.Length + 1);

        public string Authority
        {
            get
            {
                var rest = Rest;
                if (!rest.StartsWith("//"))
                    return null;
                int end = rest.IndexOf('/', 2);
                return end < 0 ? rest.Substring(2) : rest.Substring(2, end - 2);
            }
        }

        public string Path
        {
            get
            {
                var rest = Rest;
                if (rest.StartsWith("//"))
                {
                    int end = rest.IndexOf('/', 2);
                    rest = end < 0 ? "" : rest.Substring(end);
                }
                int q = rest.IndexOfAny(new[] { '?', '#' });
                if (q >= 0)
                    rest = rest.Substring(0, q);
                return rest.Length == 0 ? null : global::System.Uri.UnescapeDataString(rest);
            }
        }

        public string LastPathSegment
        {
            get
            {
                var path = Path?.TrimEnd('/');
                return string.IsNullOrEmpty(path) ? null : path.Substring(path.LastIndexOf('/') + 1);
            }
        }

        public override string ToString() => text;
    }
}

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }

    public class Application : Android.Content.Context
    {
        static Application context;

        /// <summary>The app's one Application object.</summary>
        public static Android.Content.Context Context => context ?? (context = new Application());
    }

    public class Activity : Android.Content.Context
    {
        readonly Android.Views.Window window = new Android.Views.Window();

        public Android.Views.Window Window => window;

        public Android.Views.IWindowManager WindowManager => Android.Views.WindowManager.Instance;

        public Android.Views.View CurrentFocus => Android.Views.View.Focused;

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnRestart() { }
        internal void PerformCreate(Android.OS.Bundle savedInstanceState) => OnCreate(savedInstanceState);
        internal void PerformStart() => OnStart();
        internal void PerformResume() => OnResume();
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformRestart() => OnRestart();

        /// <summary>The stand-in keeps no stack of activities: nothing is left to close.</summary>
        public virtual void Finish() { }

        /// <summary>The app that handles the intent answers at once (the stand-in's user does what
        /// the app asks) and the answer comes back through OnActivityResult; when no app handles it,
        /// the result is Canceled.</summary>
        public virtual void StartActivityForResult(Android.Content.Intent intent, int requestCode)
        {
            var answer = Device.Answer(intent);
            OnActivityResult(requestCode, answer?.Item1 ?? Result.Canceled, answer?.Item2);
        }

        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Android.Content.Intent data) { }
    }

    // Stand-in for Android's Instrumentation: how the system (here the launcher and the tests)
    // takes an activity through its lifecycle.
    public class Instrumentation
    {
        public virtual void CallActivityOnCreate(Activity activity, Android.OS.Bundle icicle) => activity.PerformCreate(icicle);
        public virtual void CallActivityOnStart(Activity activity) => activity.PerformStart();
        public virtual void CallActivityOnResume(Activity activity) => activity.PerformResume();
        public virtual void CallActivityOnPause(Activity activity) => activity.PerformPause();
        public virtual void CallActivityOnStop(Activity activity) => activity.PerformStop();
        public virtual void CallActivityOnRestart(Activity activity) => activity.PerformRestart();
    }

    public class Dialog : Java.Lang.Object
    {
        /// <summary>The dialogs on screen, newest last (for the phone stand-in to show and tap).</summary>
        public static readonly List<Dialog> Showing = new List<Dialog>();

        public virtual void Show()
        {
            lock (Showing) Showing.Add(this);
        }

        public virtual void Dismiss()
        {
            lock (Showing) Showing.Remove(this);
        }

        /// <summary>Raised when the user cancels the dialog (the back key), before it closes.</summary>
        public event EventHandler CancelEvent;

        /// <summary>The back key on a dialog: it tells its cancel listener and closes.</summary>
        public void Cancel()
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public class AlertDialog : Dialog
    {
        EventHandler<DialogClickEventArgs> itemClick;

        public string Title { get; private set; }

        /// <summary>The list items the dialog shows.</summary>
        public IReadOnlyList<string> Items { get; private set; } = new string[0];

        /// <summary>A tap on item <paramref name="which"/>: the dialog closes and tells its listener.</summary>
        public void PerformItemClick(int which)
        {
            Dismiss();
            itemClick?.Invoke(this, new DialogClickEventArgs(which));
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog = new AlertDialog();

            public Builder(Android.Content.Context context) { }

            public Builder SetTitle(string title) { dialog.Title = title; return this; }

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Items = items;
                dialog.itemClick = handler;
                return this;
            }

            public AlertDialog Create() => dialog;
        }
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string Camera = "android.permission.CAMERA";
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Android.Content.PM.Permission CheckSelfPermission(Android.Content.Context context, string permission)
        {
            lock (Device.GrantedPermissions)
                return Device.GrantedPermissions.Contains(permission) ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied;
        }
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        /// <summary>The stand-in's user grants what is asked.</summary>
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode)
        {
            Device.Grant(permissions);
        }
    }
}
