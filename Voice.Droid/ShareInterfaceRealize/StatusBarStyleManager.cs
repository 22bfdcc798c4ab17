/*
 * Sets the status bar colour and icon contrast for the current activity window. Each public method
 * does nothing below API 23. Otherwise it posts its change to the main thread, takes the window
 * from GetCurrentWindow, and writes a colour plus a SystemUiVisibility value. That value replaces
 * all earlier flags rather than adding to them.
 */
using Android.Graphics;
using Android.Views;
using Plugin.CurrentActivity;
using Voice.Interface;

[assembly: Xamarin.Forms.Dependency(typeof(Voice.Droid.ShareInterfaceRealize.StatusBarStyleManager))]
namespace Voice.Droid.ShareInterfaceRealize
{
    public class StatusBarStyleManager : IStatusBarStyleManager
    {
        public void SetColoredStatusBar(string hexColor)
        {
            if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    var currentWindow = GetCurrentWindow();
                    // Visible clears LightStatusBar, which gives light icons; hexColor goes to
                    // Color.ParseColor, for example "#1E90FF".
                    currentWindow.DecorView.SystemUiVisibility = (StatusBarVisibility)SystemUiFlags.Visible;
                    currentWindow.SetStatusBarColor(Color.ParseColor(hexColor));
                });
            }
        }
        public void SetWhiteStatusBar()
        {
            if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    var currentWindow = GetCurrentWindow();
                    currentWindow.DecorView.SystemUiVisibility = (StatusBarVisibility)SystemUiFlags.LightStatusBar;
                    currentWindow.SetStatusBarColor(Color.White);
                });
            }
        }
        public void SetDarkTheme()
        {
            if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    var currentWindow = GetCurrentWindow();
                    currentWindow.SetStatusBarColor(Color.Transparent);
                    // LightStatusBar gives dark icons over the transparent bar.
                    currentWindow.DecorView.SystemUiVisibility = (StatusBarVisibility)SystemUiFlags.LightStatusBar;
                });
            }
        }

        public void SetLightTheme()
        {
            if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    var currentWindow = GetCurrentWindow();
                    currentWindow.SetStatusBarColor(Color.Transparent);
                    // LayoutFullscreen lets content draw under the bar, and because it replaces
                    // the flags it also drops LightStatusBar, so the icons turn light.
                    currentWindow.DecorView.SystemUiVisibility = (StatusBarVisibility)SystemUiFlags.LayoutFullscreen;
                });
            }
        }

        Window GetCurrentWindow()
        {
            var currentWindow = CrossCurrentActivity.Current.Activity.Window;
            // SetStatusBarColor only takes effect with TranslucentStatus cleared and
            // DrawsSystemBarBackgrounds set, so both are applied before every change.
            currentWindow.ClearFlags(WindowManagerFlags.TranslucentStatus);
            currentWindow.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
            return currentWindow;
        }
    }
}
