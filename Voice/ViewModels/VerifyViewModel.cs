/*
 * Drives the verification screen: two commands call UserService with the mobile and code fields,
 * which the view sets beforehand, and leave the outcome in coderes for the view to read.
 */
using System;

using Xamarin.Forms;

using Voice.Views;
using Voice.Models;
using Voice.Services;
using Rg.Plugins.Popup.Services;
using Acr.UserDialogs;

namespace Voice.ViewModels
{
    public class VerifyViewModel : BaseViewModel
    {
        public UserService DataStore = new UserService();
        public int coderes = 0;
        public string mobile;
        public string code;
        public Command RegisterCommand { get; set; }
        public Command PasswordCodeCommand { get; set; }
        public VerifyViewModel()
        {
            RegisterCommand = new Command(async () => await RegisterCodeCommand());
            PasswordCodeCommand = new Command(async () => await PwdCodeCommand());
        }

        async System.Threading.Tasks.Task RegisterCodeCommand()
        {
            // IsBusy drops repeated taps while a request is running.
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                // The three trailing arguments go as empty strings; an exception leaves coderes at
                // its previous value because the catch block is empty.
                coderes = await DataStore.RegisterCodeAsync(mobile, code, "", "", "");
            }
            catch (Exception ex)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
        async System.Threading.Tasks.Task PwdCodeCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                // Sends with type 1; success sets coderes to 1, failure sets it to 0, and an
                // exception leaves it unchanged.
                if (await DataStore.SendReCodeAsync(mobile, 1, true))
                {
                    coderes = 1;
                }
                else
                {
                    coderes = 0;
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
