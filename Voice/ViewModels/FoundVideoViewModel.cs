/*
 * Follows the user in user_id via UserService.SaveUserFocusAsync and broadcasts the result as a
 * "setresult" message whose sender is a new FoundVideoPage. MessagingCenter delivers by sender
 * type, so only subscribers registered for that sender receive it. The IsBusy check drops taps
 * made while a request is running.
 */
using System;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class FoundVideoViewModel : BaseViewModel
    {
        public UserService DataStore;
        /// <summary>
        /// Must be assigned before SetFocusCommand runs, or the default 0 is sent.
        /// </summary>
        public int user_id;
        public Command SetFocusCommand { get; set; }

        public FoundVideoViewModel()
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

                // 1 becomes "success", 2 becomes "cancelsuccess", and anything else becomes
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

                return;
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
