/*
 * Binds a mobile number using a verification code and a stored uid chosen by type. The boolean
 * reply from UserService is kept in coderes, and repeat taps are ignored while a request runs.
 */
using System;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;
using Voice.Views;

namespace Voice.ViewModels
{
    public class VerifyBindViewModel : BaseViewModel
    {
        public UserService DataStore;
        public bool coderes;
        public string mobile;
        public int type;
        public string code;

        public Command RegisterWQCommand { get; set; }
        public VerifyBindViewModel()
        {
            DataStore = new UserService();
            RegisterWQCommand = new Command(async () => await RegisterCodeWQCommand());

        }

        async Task RegisterCodeWQCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                string keyuid = "";
                // A type of 2 uses Settings.WeiXinUid and 3 uses Settings.QQUid. Any other value
                // falls back to Settings.AppleUid. type itself is also sent along.
                if (type == 2)
                {
                    keyuid = Settings.WeiXinUid;
                }
				else if (type == 3)
				{
					keyuid = Settings.QQUid;
				}
				else
				{
					keyuid = Settings.AppleUid;
				}
				
                // On an exception coderes is not assigned and keeps its previous value.
                coderes = await DataStore.setBindPhoneWeiXinAsync(mobile, code, keyuid, type, "", "", "");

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
