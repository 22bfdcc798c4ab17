/*
 * View model that links a phone number to a QQ or WeChat account. Callers set mobile, type and
 * code before running the commands: BindPhoneCodeCommand requests a verification code and records
 * the outcome in coderes, and RegisterWQCommand submits the binding with the stored open id. Both
 * commands share IsBusy, so a call made while either is running returns at once.
 */
using Acr.UserDialogs;
using System;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class LoginBrowserViewModel : BaseViewModel
    {
        public UserService DataStore = new UserService();
        /// <summary>
        /// Becomes 1 when the service reports success and 0 when it reports failure; it keeps its
        /// old value if the call throws.
        /// </summary>
        public int coderes=0;//发送验证码返回
        public string mobile;
        public int type;//1 qq 2wechat
        public string password;
        public string code;
        private UserIndexData userdata;
        public UserIndexData UserData
        {
            get => userdata;
            set => SetProperty(ref userdata, value);
        }

        public Command BindPhoneCodeCommand { get; set; }
        public Command RegisterWQCommand { get; set; }
        public LoginBrowserViewModel() 
        {
            BindPhoneCodeCommand = new Command(async () => await BindCodeCommand());
            RegisterWQCommand = new Command(async () => await RegisterCodeWQCommand());
        }
        async Task BindCodeCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
           
            try
            {
                var result = await DataStore.SendCodeAsync(mobile,3,true);
                if (result)
                {
                    coderes = 1;
                }
                else
                {
                    coderes = 0;
                }
                return;

            }
            catch (Exception )
            {

            }
            finally
            {
                // Resetting in finally keeps a thrown call from blocking every later command.
                IsBusy = false;

            }
        }
        async Task RegisterCodeWQCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                 
                var OpenId="";
                // Only 2 selects the WeChat uid; any other value, including the default 0, selects
                // the QQ uid.
                if (type == 2)
                {
                    OpenId = Settings.WeiXinUid;
                }
                else
                {
                    OpenId = Settings.QQUid;
                }
                // The result is not kept, so callers get no outcome from this command.
                await DataStore.setBindPhoneWeiXinWpfAsync(mobile, code, OpenId, type,true);
                return;

            }
            catch (Exception )
            {

            }
            finally
            {
                IsBusy = false;

            }
        }

    }
}
