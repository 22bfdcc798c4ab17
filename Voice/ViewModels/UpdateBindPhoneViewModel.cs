/*
 * Handles changing the bound mobile number. BindCodeCommand sends a code to mobile,
 * ChangePhoneCommand submits password and code, and GetUserIndexCommand loads the account summary
 * into UserData. The page fills the public mobile, password and code fields first and reads
 * coderes afterwards: 1 for success, 0 for a false reply. All three commands check and set IsBusy,
 * so while one is running, further taps on any of them are dropped.
 */
using System;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Xamarin.Forms;


namespace Voice.ViewModels
{
    public class UpdateBindPhoneViewModel : BaseViewModel
    {
        public UserService DataStore;
        /// <summary>
        /// Outcome of the most recent code or change request. An exception leaves the previous
        /// value in place, so the page may read an earlier result.
        /// </summary>
        public int coderes;
        public string mobile;
        public string password;
        public string code;

        private UserIndexData userdata;
        public Command ChangePhoneCommand { get; set; }
        public Command  MobileBindCodeCommand { get; set; }
        public Command GetUserIndexCommand { get; set; }

        public UserIndexData UserData
        {
            get { return userdata; }
            set
            {
                SetProperty(ref userdata, value);
            }
        }

        public UpdateBindPhoneViewModel()
        {
            DataStore = new UserService();
            ChangePhoneCommand = new Command(async () => await ChangeMobileCommand());
            GetUserIndexCommand = new Command(async () => await UserIndexCommand());
            MobileBindCodeCommand = new Command(async () => await BindCodeCommand());
        }
        
        

        async Task ChangeMobileCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // mobile is not sent here. The change request carries only password and code.
                var res = await DataStore.ChangeMobileAsync(password, code, true);
                if (res == true)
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
                System.Diagnostics.Debug.WriteLine(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
        
        async Task BindCodeCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // Sends the literal 4 together with mobile. The reply is mapped to coderes the
                // same way as in ChangeMobileCommand.
                var res = await DataStore.SendCodeAsync(mobile, 4, true);
                if (res == true)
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
                System.Diagnostics.Debug.WriteLine(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// 获取账户信息
        /// </summary>
        async Task UserIndexCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // UserData is replaced only when the call succeeds. An exception leaves the
                // previous value in place.
                UserData = await DataStore.GetUserIndexAsync(true);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);

            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
