/*
 * Wraps the shared Acr.UserDialogs loading indicator behind a single static call and swallows any
 * exception the dialog service throws.
 */
using Xamarin.Forms;
using UserDialogs = Acr.UserDialogs.UserDialogs;

namespace Voice.Helpers
{
    public static class UITools
    {
        public static void DisplayLoadView(bool isDispaly)
        {
            try
            {
                isDispaly = false;
                if (isDispaly)
                {
                    UserDialogs.Instance.ShowLoading();
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                }
            }
            catch {; }
        }
    }
}
