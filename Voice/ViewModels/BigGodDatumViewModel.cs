/*
 * Loads one hobby record by hobby_id into the bindable Item, and saves applyData for from_user_id
 * through UserService, leaving the save's outcome in coderes for the page to read after the
 * command finishes. All three commands share the IsBusy guard from BaseViewModel, so while one is
 * running the others return at once and do nothing.
 */
using System;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    /// <summary>
    /// Fields are set by the page before a command runs; coderes is set to false if the
    /// save throws.
    /// </summary>
    public class BigGodDatumViewModel : BaseViewModel
    {
        public UserService DataStore;
        public UserApplyAuditData applyData;
        /// <summary>
        /// Holds the last save result; a save skipped because IsBusy was set leaves the previous
        /// value here, so the page can read an earlier outcome.
        /// </summary>
        public bool coderes;
        /// <summary>
        /// Read only by GetGodHobbyMCommand, so it must be set before GetGodHobbyMainCommand runs.
        /// </summary>
        public int hobby_id;
        public string hobby_desc;
        /// <summary>
        /// Passed along with applyData to SaveGodDescAllAsync by both save commands.
        /// </summary>
        public int from_user_id;
        private UserHobbyData item;
        public BigGodDatumViewModel()
        {
            DataStore = new UserService();
            GetGodHobbyMainCommand = new Command(async () => await GetGodHobbyMCommand());
            EditGodDescCommand = new Command(async () => await EditGodDescUserCommand());
            EditGodDescAllCommand = new Command(async () => await EditGodDescUserAllCommand());
        }
        // 编辑-约玩介绍
        public Command EditGodDescAllCommand { get; set; }
        /// <summary>
        /// Does the same save as EditGodDescUserCommand; both send applyData for from_user_id.
        /// </summary>
        private async Task EditGodDescUserAllCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {              
                coderes = await DataStore.SaveGodDescAllAsync(this.applyData, from_user_id, true);
            }
            catch (Exception ex)
            {
                coderes = false;
            }
            finally
            {
                IsBusy = false;
            }
        }

        // 编辑-约玩介绍
        public Command EditGodDescCommand { get; set; }
        private async Task EditGodDescUserCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                coderes = await DataStore.SaveGodDescAllAsync(this.applyData, from_user_id, true);
            }
            catch (Exception ex)
            {
                coderes = false;
            }
            finally
            {
                IsBusy = false;
            }
        }

        public UserHobbyData Item
        {
            get => item;
            // SetProperty raises the change notification, so bound views update when the load
            // assigns a new record.
            set => SetProperty(ref item, value);
        }


        public Command GetGodHobbyMainCommand { get; set; }
        /// <summary>
        /// Loads the hobby for hobby_id into Item; on failure Item is left unchanged.
        /// </summary>
        private async Task GetGodHobbyMCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                // The service's result is assigned as it comes, so a null reply replaces the
                // previous Item with null.
                Item = await DataStore.GetUserHobbyMainAsync(hobby_id, true);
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
