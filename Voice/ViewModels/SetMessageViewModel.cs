/*
 * Reads and writes one user setting through UserService. Before SwitchCommand runs, the page sets
 * user_id, field and val, which are sent unchanged; SwitchGetCommand only triggers the load. Both
 * commands share IsBusy, so a toggle made while the load runs is dropped.
 */
using System;
using System.Threading.Tasks;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class SetMessageViewModel : BaseViewModel
    {
        public UserService DataStore;
        public int user_id;
        public string field;
        public int val;

        public Command SwitchCommand { get; set; }
        public Command SwitchGetCommand { get; set; }

        public SetMessageViewModel()
        {
            DataStore = new UserService();

            SwitchCommand = new Command(async () => await SwitchOnCommand());
            SwitchGetCommand = new Command(async()=>await SwitchOnGetCommand());
        }

        private async Task SwitchOnCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // Errors are swallowed and nothing is posted, so the page sees no sign of a failed
                // update.
                await DataStore.UpdateUserSettingAsync(user_id, field, val, true);
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// 加载消息定制
        /// </summary>
        /// <returns></returns>
        private async Task SwitchOnGetCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // The returned settings are discarded; nothing from this call is stored in the
                // view model.
                await DataStore.GetUserSettingAsync(true);
                return;
            }
            catch (Exception)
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
