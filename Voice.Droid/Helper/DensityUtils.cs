/*
 * Static Android display and image helpers. They convert between dp and pixels, report screen
 * edges, and detect and measure the navigation bar by comparing real and usable display sizes.
 * They also save an image from a URL or from a base64 data URI to a timestamped .jpg. The file
 * goes to external storage when it is mounted, otherwise to the app's external cache.
 */
using System;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Java.Text;
using Java.Util;
using Plugin.CurrentActivity;

namespace Voice.Droid.Helper
{
    public class DensityUtils
    {
        /// <summary>
        /// Returns the current activity's width in dp, truncated: 1080 px at density 2.625 gives
        /// 411.4, so 411.
        /// </summary>
        public static int GetAndroidWidthPixels()
        {
            Resources resources = CrossCurrentActivity.Current.Activity.Resources;
            int WidthPixels = resources.DisplayMetrics.WidthPixels;
            int heightPixels = resources.DisplayMetrics.HeightPixels;
            float density = resources.DisplayMetrics.Density;
            return (int)(WidthPixels / density);
        }
        /// <summary>
        /// Height comes from the stored settings value, not from the display metrics.
        /// </summary>
        public static int GetAndroidHeightPixels()
        {
            return Helpers.Settings.ScreenBoundHeight;
        }
        /// <summary>
        /// Adding 0.5 before truncation rounds to nearest: 11 dp at density 1.5 gives 16.5 + 0.5 =
        /// 17 px.
        /// </summary>
        public static int dip2px(Context context, float dpValue)
        {
            float scale = context.Resources.DisplayMetrics.Density;
            return (int)(dpValue * scale + 0.5f);
        }
        /// <summary>
        /// Rounds the same way: 100 px at density 3 gives 33.3 + 0.5, truncated to 33 dp.
        /// </summary>
        public static int px2dip(Context context, float pxValue)
        {
            float scale = context.Resources.DisplayMetrics.Density;
            return (int)(pxValue / scale + 0.5f);
        }
        /// <summary>
        /// Shorter screen edge in pixels, read through the application context, so it does not
        /// depend on orientation.
        /// </summary>
        public static int getMinEdge(Context context)
        {
            Context applicationContext = context.ApplicationContext;
            int WidthPixels = applicationContext.Resources.DisplayMetrics.WidthPixels;
            int heightPixels = applicationContext.Resources.DisplayMetrics.HeightPixels;
            return Math.Min(WidthPixels, heightPixels);
        }

        /// <summary>
        /// Returns 0 when the system dimension is not found or no navigation bar is detected.
        /// </summary>
        public static int getNavigationBarHeight(Android.App.Activity activity)
        {
            int NavigationBarHeight = 0;
            Resources resources = activity.Resources;
            int identifier = resources.GetIdentifier("navigation_bar_height", "dimen", "android");
            if (identifier > 0 && checkHasNavigationBar(activity))
            {
                NavigationBarHeight = resources.GetDimensionPixelSize(identifier);
            }
            return NavigationBarHeight;
        }

        /// <summary>
        /// A bar is reported when the real display size exceeds the app-usable size, for example
        /// real 1080x2400 against usable 1080x2280.
        /// </summary>
        public static bool checkHasNavigationBar(Android.App.Activity activity)
        {
            Display defaultDisplay = activity.WindowManager.DefaultDisplay;
            DisplayMetrics displayMetrics = new DisplayMetrics();
            // Below API 17 the real metrics stay at zero, so both differences are negative and the
            // method returns false.
            if ((int)Build.VERSION.SdkInt >= 17)
            {
                defaultDisplay.GetRealMetrics(displayMetrics);
            }
            int heightPixels = displayMetrics.HeightPixels;
            int widthPixels = displayMetrics.WidthPixels;
            DisplayMetrics displayMetrics2 = new DisplayMetrics();
            defaultDisplay.GetMetrics(displayMetrics2);
            int heightPixels2 = displayMetrics2.HeightPixels;
            int widthPixels2 = displayMetrics2.WidthPixels;
            return widthPixels - widthPixels2 > 0 || heightPixels - heightPixels2 > 0;
        }

        private static int BUFFER_SIZE = 8096;

        public static String SaverUrlImageToLocalFile(string path)
        {
            String savePath = "";

            // Checks or requests storage permission before the save path is chosen.
            string permissionType = PermissionManager.CheckAndRequsetStorage();
            try
            {
                string sdStatus = Android.OS.Environment.ExternalStorageState;

                Java.Text.SimpleDateFormat sdf = new Java.Text.SimpleDateFormat("yyyyMMdd_HHmmss", Java.Util.Locale.China);
                long time = System.DateTime.Now.ToFileTime();

                string dataStr = sdf.Format(new Java.Util.Date(time));
                // Saves to the public external storage root when its state is "mounted", otherwise
                // to the app's external cache directory.
                string saveRoot = sdStatus.Equals("mounted") ? Android.OS.Environment.ExternalStorageDirectory.Path : Plugin.CurrentActivity.CrossCurrentActivity.Current.AppContext.ExternalCacheDir.Path;

                savePath = saveRoot + Java.IO.File.Separator + dataStr + ".jpg";
            }
            catch (System.Exception e)
            {
                System.Diagnostics.Debug.WriteLine("Error creating path for log");
                // An empty string tells the caller no path could be built.
                return "";
            }
            try
            {
                int bytesRead;
                byte[] buffer = new byte[1024];
                System.IO.Stream inputStream = new Java.Net.URL(path).OpenStream();
                using (System.IO.FileStream outStream = System.IO.File.Open(savePath, System.IO.FileMode.OpenOrCreate))
                {
                    // Copies the URL stream in 1024-byte chunks until Read returns 0.
                    while ((bytesRead = inputStream.Read(buffer)) > 0)
                    {
                        outStream.Write(buffer, 0, bytesRead);
                    }
                }
                inputStream.Close();

            }
            catch (Java.IO.IOException e)
            {
            }
            // The path is returned once built, even when the download hit an IOException, so
            // callers cannot rely on it to prove the file was written.
            return savePath;
        }

        public static String SaverBase64ImageToLocalFile(string base64str)
        {
            String savePath = "";

            try
            {
                string sdStatus = Android.OS.Environment.ExternalStorageState;

                Java.Text.SimpleDateFormat sdf = new Java.Text.SimpleDateFormat("yyyyMMdd_HHmmss", Java.Util.Locale.China);
                long time = System.DateTime.Now.ToFileTime();

                string dataStr = sdf.Format(new Java.Util.Date(time));
                string saveRoot = sdStatus.Equals("mounted") ? Android.OS.Environment.ExternalStorageDirectory.Path : Plugin.CurrentActivity.CrossCurrentActivity.Current.AppContext.ExternalCacheDir.Path;

                savePath = saveRoot + Java.IO.File.Separator + dataStr + ".jpg";
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.WriteLine("Error creating path for log");
                return "";
            }
            try
            {
                // Expects a data URI and decodes only the text after the first comma; input
                // without a comma throws IndexOutOfRangeException, which the IOException handler
                // does not catch.
                byte[] decodeBytes = Android.Util.Base64.Decode(base64str.Split(',')[1], Android.Util.Base64Flags.Default);
                using (System.IO.FileStream outStream = System.IO.File.Open(savePath, System.IO.FileMode.OpenOrCreate))
                {
                    // Seeking to the end appends to any existing file with the same name instead
                    // of overwriting it.
                    outStream.Seek(0, System.IO.SeekOrigin.End);
                    outStream.Write(decodeBytes, 0, decodeBytes.Length);
                }
            }
            catch (Java.IO.IOException e)
            {
            }
            return savePath;
        }

    }
}
