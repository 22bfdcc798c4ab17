/*
 * Loads the user's audit records into a bindable list and checks whether the user has bound an
 * identity card. The card check answers with a getidbase message carrying 1 when isbindcard is 1
 * and 0 for any other value, with this view model as sender.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Voice.Services;
using System.Threading.Tasks;
using Voice.Models;

namespace Voice.ViewModels
{
    public class ApplyBigGodViewModel : BaseViewModel
    {
        public UserService DataStore;
        /// <summary>
        /// Public as well as reachable through Items; assigning the field directly skips the change
        /// notification.
        /// </summary>
        public ObservableCollection<UserAuditData> _Items;
        public ObservableCollection<UserAuditData> Items
        {
            get => _Items;
            set => SetProperty(ref _Items, value);
        }
        public Command LoadItemsCommand { get; set; }
        public Command LoadIdentityCommand { get; set; }
        public ApplyBigGodViewModel()
        {
            DataStore = new UserService();
            Items = new ObservableCollection<UserAuditData>();
            LoadItemsCommand = new Command(async () => await ExecuteLoadDataCommand());
            LoadIdentityCommand = new Command(async () => await ExecuteGetIsIdentityCommand());

        }

        /// <summary>
        /// Returns at once while busy. The list is emptied before the request, so a failed load
        /// leaves it empty.
        /// </summary>
        private async Task ExecuteLoadDataCommand()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                Items.Clear();
                var Item = await DataStore.GetUserAuditAsync(true);
                foreach (UserAuditData k in Item)
                {
                    Items.Add(k);
                }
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
        /// Runs even while busy, and sends no message when the request throws.
        /// </summary>
        private async Task ExecuteGetIsIdentityCommand()
        {
            IsBusy = true;
            try
            {

                var pInfo = await DataStore.GetUserIdWeixinAsync(true);

                if (pInfo.isbindcard == 1)
                {
                    MessagingCenter.Send<ApplyBigGodViewModel, int>(this, "getidbase", 1);
                }
                else
                {
                    MessagingCenter.Send<ApplyBigGodViewModel, int>(this, "getidbase", 0);
                }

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
