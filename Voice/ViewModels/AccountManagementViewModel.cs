/*
 * Loads the signed-in user's data and account list, and deletes an account by id, for the account
 * management page. The account list and the delete result go out as MessagingCenter messages whose
 * sender is a newly created AccountManagementPage, so subscribers must register for that page
 * type. Set account_id before running the delete command.
 */
using Voice.Models;
using Voice.Services;
using Voice.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace Voice.ViewModels
{
    public class AccountManagementViewModel : BaseViewModel
    {
        public UserService DataStore;
        public int coderes;
        public string mobile;
        public string code;
        private UserDataData _userData;
        private ObservableCollection<AccountData> _userAccData;
        public int account_id;
        public UserDataData userData
        {
            get => _userData;
            set => SetProperty(ref _userData, value);
        }
        public ObservableCollection<AccountData> userAccData
        {
            get => _userAccData;
            set => SetProperty(ref (_userAccData), value);

        }
        public Command UserDataCommand { get; set; }
        public Command UserAccountCommand { get; set; }
        public Command DelAccountCommand { get; set; }
        public AccountManagementViewModel()
        {
            DataStore = new Services.UserService();
            userAccData = new ObservableCollection<AccountData>();

            UserDataCommand = new Command(async () => await UserDataGetCommand());
            UserAccountCommand = new Command(async () => await GetUserAccountCommand());
            DelAccountCommand = new Command(async () => await DelUserAccountCommand());
        }
        /// <summary>
        /// Returns at once while another command is busy. If the request throws, userData keeps its
        /// earlier value.
        /// </summary>
        private async Task UserDataGetCommand()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            try
            {
                userData = await DataStore.GetUserDataAsync(true);

            }
            catch (Exception ex)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Runs even while busy. The list is cleared only after the request returns and is then
        /// refilled. The message carries this same collection instance, not a copy of it.
        /// </summary>
        private async Task GetUserAccountCommand()
        {
            IsBusy = true;

            try
            {
                BillService bs = new BillService();
                var userauthdatalist = await bs.GetUserAccount(true);
                userAccData.Clear();
                foreach (AccountData auth in userauthdatalist)
                {
                    userAccData.Add(auth);
                }
                MessagingCenter.Send<AccountManagementPage, IEnumerable<AccountData>>(new AccountManagementPage(), "account", userAccData);
            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Sends the boolean from the delete request as the delete message. If the request throws,
        /// no message is sent.
        /// </summary>
        private async Task DelUserAccountCommand()
        {
            IsBusy = true;
            try
            {
                BillService bs = new BillService();
                var userdel = await bs.DeleteUserAccountAsync(account_id, true);
                MessagingCenter.Send<AccountManagementPage, bool>(new AccountManagementPage(), "delete", userdel);
            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
