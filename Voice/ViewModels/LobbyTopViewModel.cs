/*
 * Loads two ranked lists for one lobby from LobbyService: getLobbyTop with type 0 fills Charges
 * and type 1 fills Harvests, both for the lobby in Lobby_ID, which must be set before either
 * command runs. Each loader marks IsBusy while fetching and clears it in finally. It replaces its
 * collection only when the service returns a non-null result, so a null result or a swallowed
 * exception leaves the earlier rows showing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Voice.Models;
using Voice.Services;

using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class LobbyTopViewModel : BaseViewModel
    {
        public LobbyService DataStore;

        public ObservableCollection<LobbyTopData> Charges { get; set; }
        public ObservableCollection<LobbyTopData> Harvests { get; set; }
        /// <summary>
        /// Lobby whose rankings are fetched; it stays 0 until the caller assigns it.
        /// </summary>
        public int Lobby_ID = 0;
        public Command LoadChargeBillsCommand { get; set; }
        public Command LoadHarvestBillsCommand { get; set; }

        public LobbyTopViewModel()
        {
            DataStore = new LobbyService();

            this.Charges = new ObservableCollection<LobbyTopData>();
            this.Harvests = new ObservableCollection<LobbyTopData>();
            this.LoadChargeBillsCommand = new Command<object>(async (arg) => await this.ExecuteLoadChargeBillsCommand(arg));

            this.LoadHarvestBillsCommand = new Command<object>(async (arg) => await this.ExecuteLoadHarvestBillsCommand(arg));
        }


        /// <summary>
        /// Ignores its argument. It clears the bound Charges collection and refills it in service
        /// order, so the view updates in place.
        /// </summary>
        private async Task ExecuteLoadChargeBillsCommand(object arg)
        {
            IsBusy = true;
            
            try
            {
                IEnumerable<LobbyTopData> charges = await DataStore.getLobbyTop(0,this.Lobby_ID,true);
                if (null != charges)
                {
                    Charges.Clear();

                    foreach (var charge in charges)
                    {
                        Charges.Add(charge);
                    }
                }
            }
            catch (Exception ex)
            {
                // ignored
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Follows the same steps as the charge loader, but requests ranking type 1 and fills
        /// Harvests.
        /// </summary>
        private async Task ExecuteLoadHarvestBillsCommand(object arg)
        {
            IsBusy = true;

            try
            {
                IEnumerable<LobbyTopData> harvests = await DataStore.getLobbyTop(1, this.Lobby_ID, true);
                if (null != harvests)
                {
                    Harvests.Clear();

                    foreach (var item in harvests)
                    {
                        Harvests.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                // ignored
            }
            finally
            {
                IsBusy = false;
            }
        }

     
    }
}
