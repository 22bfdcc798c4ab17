/*
 * Sends a follow request for user_id through UserService and reports the outcome as a "setresult"
 * message with a FoundVideoPage as sender. The IsBusy check keeps a second tap from starting
 * another request while one is pending.
 */
using System;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class FoundVideoNewViewModel: BaseViewModel
    {
        public UserService DataStore;
        public int user_id;
        public Command SetFocusCommand { get; set; }

        public FoundVideoNewViewModel()
        {
            DataStore = new UserService();
            
            SetFocusCommand = new Command(async () => await SetUserFocusCommand());
        }
        async Task SetUserFocusCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                int isfocused = await DataStore.SaveUserFocusAsync(user_id, true);

                // Result 1 maps to "success", 2 to "cancelsuccess", and any other value to
                // "failed".
                if (isfocused == 1)
                {
                    MessagingCenter.Send(new FoundVideoPage(), "setresult", "success");
                }
                else if (isfocused == 2)
                {
                    MessagingCenter.Send(new FoundVideoPage(), "setresult", "cancelsuccess");
                }
                else
                {
                    MessagingCenter.Send(new FoundVideoPage(), "setresult", "failed");
                }
            }
            catch (Exception ex)
            {

                // An exception sends no message at all, and finally still clears IsBusy.
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
