/*
 * Hides or toggles the Android soft keyboard for the Xamarin.Forms context activity through
 * InputMethodManager.
 */
using Android.Content;
using Android.Views.InputMethods;
using Android.App;
using Voice.Interface;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(Voice.Droid.ShareInterfaceRealize.KeyboardHelper))]
namespace Voice.Droid.ShareInterfaceRealize
{
    public class KeyboardHelper:IKeyboardHelper
    {
        public void HideKeyboard()
        {
            Context mContext = Forms.Context;

            InputMethodManager imm = mContext.GetSystemService(Context.InputMethodService) as InputMethodManager;
            // Acts only when the context is an Activity: the window token comes from the focused
            // view, then focus is cleared from the whole window.
            if (imm != null && mContext is Activity)
            {
                Activity activity = mContext as Activity;
                var token = (mContext as Activity).CurrentFocus?.WindowToken;
                imm.HideSoftInputFromWindow(token, HideSoftInputFlags.None);
                activity.Window.DecorView.ClearFocus();
            }
        }

        public static void showKeyboard()
        {

        }

        public void ToggleSoftInput()
        {
            var imm = (InputMethodManager)Forms.Context.GetSystemService(Context.InputMethodService);
            if (imm != null)
            {
                // Forced shows the keyboard even without an explicit request, and ImplicitOnly
                // hides it only if it was shown implicitly.
                imm.ToggleSoftInput(ShowFlags.Forced,HideSoftInputFlags.ImplicitOnly);
            }
        }
    }
}
