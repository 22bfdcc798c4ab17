/*
 * Drives the screens that set and check the adolescent password. Each command calls the user
 * service and reports its boolean result through an Action callback instead of a bindable
 * property. Callers assign pwd and the callbacks they want before running a command; a null
 * callback is skipped. Each command returns at once if IsBusy is already set. IsBusy is cleared
 * before the callback runs, so a handler can start another command straight away.
 */
using System;
using Xamarin.Forms;
using Voice.Services;
using System.Threading.Tasks;
using Voice.Models;

namespace Voice.ViewModels
{
    public class AdolescentSetPasswordViewModel : BaseViewModel
    {
        public UserService DataStore;
        /// <summary>
        /// Sent unchanged by the save and check commands; it is empty until a caller sets it.
        /// </summary>
        public string pwd = "";
        /// <summary>
        /// Receives the boolean returned by the check request.
        /// </summary>
        public Action<bool> IsCheckPwdDefferent;
        public Action<bool> IsSetPwd;
        public Action<bool> IsSaveAdolescentPwd;
        public Command SaveAdolescentPwdCommand { get; set; }
        public Command CheckAdolescentPwdCommand { get; set; }
        public Command IsSetAdolescentCommand { get; set; }
        public AdolescentSetPasswordViewModel()
        {
            DataStore = new UserService();

            SaveAdolescentPwdCommand = new Command(async () => await SaveAdolescentPwd());
            CheckAdolescentPwdCommand = new Command(async () => await CheckAdolescentPwd());
            IsSetAdolescentCommand = new Command(async () => await IsSetAdolescentPwd());
        }
        /// <summary>
        /// Unlike the other two commands, a save that throws still reports false, so once the
        /// request starts the caller gets an answer either way.
        /// </summary>
        private async Task SaveAdolescentPwd()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                var result = await DataStore.SaveAdolescentPwd(pwd, true);
                // Cleared before the callback so that a handler starting another command passes
                // the busy check; the finally block then clears it again.
                IsBusy = false;
                if (result)
                {

                    if (IsSaveAdolescentPwd != null)
                    {
                        IsSaveAdolescentPwd(true);
                    }
                }
                else
                {
                    if (IsSaveAdolescentPwd != null)
                    {
                        IsSaveAdolescentPwd(false);
                    }
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                if (IsSaveAdolescentPwd != null)
                {
                    IsSaveAdolescentPwd(false);
                }
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Sends pwd to the check request and passes the result to IsCheckPwdDefferent; on failure
        /// the callback is not called.
        /// </summary>
        private async Task CheckAdolescentPwd()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                var result = await DataStore.CheckAdolescentPwd(pwd, true);
                IsBusy = false;
                if (result)
                {

                    if (IsCheckPwdDefferent != null)
                    {
                        IsCheckPwdDefferent(true);
                    }
                }
                else
                {
                    if (IsCheckPwdDefferent != null)
                    {
                        IsCheckPwdDefferent(false);
                    }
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
        /// Asks whether a password is already set and passes the answer to IsSetPwd; on failure
        /// IsSetPwd is not called.
        /// </summary>
        private async Task IsSetAdolescentPwd()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                var result = await DataStore.IsSetAdolescentPwd(true);
                IsBusy = false;
                if (result)
                {

                    if (IsSetPwd != null)
                    {
                        IsSetPwd(true);
                    }
                }
                else
                {
                    if (IsSetPwd != null)
                    {
                        IsSetPwd(false);
                    }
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
