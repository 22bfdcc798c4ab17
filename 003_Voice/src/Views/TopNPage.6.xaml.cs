using Acr.UserDialogs;
using System;
using System.Runtime.CompilerServices;
using Voice.DataService;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Voice.Views
{
    public partial class TopNPage : ContentPage
    {
        private async void AvatarClickd(object sender, EventArgs e)
        {
            // Signed-out users go to login instead of a profile.
            if (UserProfile.CurrentUser().is_login == false)
            {
                AppShell.ModelGoToLoginprivilegedaccess();
            }
            else
            {
                // The tap recognizer, not the Frame, is the sender; its CommandParameter is bound
                // to the row's user_id, so a null sender or parameter yields an empty query value.
                var user_id = (sender as TapGestureRecognizer)?.CommandParameter;

                string url = "/other/otherdetails?user_id=" + user_id;

                await Shell.Current.GoToAsync(url);
            }
        }
         }
}
