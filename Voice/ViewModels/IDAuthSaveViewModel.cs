/*
 * Backs the identity-card binding screen. The view fills the two image paths, the name and the
 * number, then runs SaveUserIDPicCommand, which hands them to UserService and broadcasts "success"
 * or "failed" under "setidpicbindresult". GetUserIDCommand fetches the stored card but keeps
 * nothing from it. Both commands check the shared IsBusy flag, so a call to either is dropped
 * while it is set.
 */
using System;
using System.Threading.Tasks;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class IDAuthSaveViewModel : BaseViewModel
    {
        public UserService DataStore;

        public Command SaveUserIDPicCommand { get; set; }
        public Command GetUserIDCommand { get; set; }

        /// <summary>
        /// Read at the moment the save runs, so the view must assign all four before executing the
        /// command; any left unset go out as empty strings.
        /// </summary>
        public string imgPathFront = "";
        public string imgPathBack = "";
        public string idname = "";
        public string idno = "";

        public IDAuthSaveViewModel()
        {
            DataStore = new UserService();
            SaveUserIDPicCommand = new Command(async () => await SaveUserIDentyPicCommand());
            GetUserIDCommand = new Command(async () => await GetUserIDentyCommand());
        }

        async Task GetUserIDentyCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;

            try
            {
                var ret = await DataStore.GetUserIdentityCardAsync(true);
            }
            catch (Exception)
            {

            }
            finally
            {
                // Cleared in finally so an exception cannot leave both commands blocked.
                IsBusy = false;
            }
        }

        async Task SaveUserIDentyPicCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;

            try
            {
                if (await DataStore.SaveUserIDentyBindAsync(imgPathFront, imgPathBack, idname, idno, true))
                {
                    // A thrown exception is reported as "failed", like a false result.
                    MessagingCenter.Send(new MessageService(), "setidpicbindresult", "success");
                }
                else
                {
                    MessagingCenter.Send(new MessageService(), "setidpicbindresult", "failed");
                }
            }
            catch (Exception)
            {
                MessagingCenter.Send(new MessageService(), "setidpicbindresult", "failed");
            }
            finally
            {
                IsBusy = false;
            }

        }
    }
}
