using Android.Content.PM;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Plugin.CurrentActivity;

namespace Voice.Droid.Helper
{
    /// <summary>
    /// Storage permission checks. When the permission is missing it is asked for, and the state
    /// before the request is returned.
    /// </summary>
    public static class PermissionManager
    {
        public static string CheckAndRequsetStorage()
        {
            var state = ContextCompat.CheckSelfPermission(CrossCurrentActivity.Current.AppContext, Android.Manifest.Permission.WriteExternalStorage);
            if (state != Permission.Granted)
            {
                ActivityCompat.RequestPermissions(CrossCurrentActivity.Current.Activity, new string[] { Android.Manifest.Permission.WriteExternalStorage }, 1);
            }
            return state.ToString();
        }
    }
}
