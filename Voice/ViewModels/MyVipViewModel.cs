/*
 * Loads the user's VIP settings into MyVip through a single command. An IsBusy guard ignores
 * repeated executions while a load is running, and any exception is swallowed, leaving the
 * previous MyVip in place.
 */
using System;
using System.Threading.Tasks;
using System.Resources;
using Xamarin.Forms;

using Voice.Models;
using Voice.Views;
using Voice.Services;

namespace Voice.ViewModels
{
    public class MyVipViewModel : BaseViewModel
    {
        public UserService DataStore;

        UserVipData _MyVip;

        public UserVipData MyVip
        {
            get { return _MyVip; }
            set { SetProperty(ref _MyVip, value); }
        }

        string _progress_bar_txt;
        public decimal progress_bar { get; set; }

        public string progress_bar_txt { get { return _progress_bar_txt; }
            set { SetProperty(ref _progress_bar_txt, value); }
        }

        public readonly MyVipPage vippage;

        public Command GetVipCommand { get; set; }

        public MyVipViewModel()
        {
            DataStore = new UserService();
            GetVipCommand = new Command(async () => await GetVipSettingCommand());

        }

        async Task GetVipSettingCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                MyVip = await DataStore.GetUserVipAsync(true);


            }
            catch (Exception ex)
            {
            }
            finally
            {
                // Cleared in finally so a failed request does not block later refreshes.
                IsBusy = false;
            }
        }
    }
}
