/*
 * Backs the identity-authentication screen. The view sets both image paths, the name and the
 * number, then SaveUserIDPicCommand submits them through UserService and broadcasts the outcome
 * under "setidpicresult". IDAuthenticationViewModel uses the same key, so one subscriber hears
 * results from either. GetUserIDCommand loads the card record and discards it. IsBusy keeps the
 * two commands from running at once.
 */
using System;
using System.Threading.Tasks;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class IDAuthViewModel : BaseViewModel
    {
        public UserService DataStore;

        public Command SaveUserIDPicCommand { get; set; }
        public Command GetUserIDCommand { get; set; }

        public string imgPathFront = "";
        public string imgPathBack = "";
        public string idname = "";
        public string idno = "";

        public IDAuthViewModel()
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
                // Reset in finally so a failed call does not leave later taps ignored.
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
                if (await DataStore.SaveUserIDentyAsync(imgPathFront, imgPathBack, idname, idno, true))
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
                // An exception is reported as "failed", the same as a false result, so the page
                // receives an outcome either way.
                MessagingCenter.Send(new MessageService(), "setidpicresult", "failed");
              
            }
            finally
            {
                IsBusy = false;
            }

        }
    }
}
