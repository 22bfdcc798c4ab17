/*
 * Uploads the front and back photos of an identity card. The view sets imgPathFront and
 * imgPathBack, runs SaveUserIDPicCommand, and learns the result from a "setidpicresult" message
 * carrying "success" or "failed".
 */
using System;
using System.Threading.Tasks;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class IDAuthenticationViewModel : BaseViewModel
    {
        public UserService DataStore;

        public Command SaveUserIDPicCommand { get; set; }

        /// <summary>
        /// These paths go straight to the service and stay empty strings unless the view sets them
        /// before the command runs.
        /// </summary>
        public string imgPathFront = "";
        public string imgPathBack = "";

        public IDAuthenticationViewModel()
        {
            DataStore = new UserService();
            SaveUserIDPicCommand = new Command(async () => await SaveUserIDentyPicCommand());
        }

        async Task SaveUserIDentyPicCommand()
        {
            // A tap while a save is still running is ignored rather than queued.
            if (IsBusy)
                return;
            IsBusy = true;

            try
            {
                // An exception is reported as "failed" too, so a subscriber waiting on
                // "setidpicresult" hears an outcome even when the call throws.
                if (await DataStore.SaveUserIDentyPicAsync(imgPathFront, imgPathBack, true))
                {
                    MessagingCenter.Send(new MessageService(), "setidpicresult", "success");
                }
                else
                {
                    MessagingCenter.Send(new MessageService(), "setidpicresult", "failed");
                }
            }
            catch (Exception)
            {
                MessagingCenter.Send(new MessageService(), "setidpicresult", "failed");
            }
            finally
            {
                IsBusy = false;
            }

        }
    }
}
