/*
 * Requests a verification code for the number in mobile through UserService and records the
 * outcome in coderes, with IsBusy blocking overlapping requests. The remaining fields are plain
 * state filled by the view.
 */
using System;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class BindPhoneViewModel : BaseViewModel
    {
        public UserService DataStore;
        public int coderes;
        public string mobile;
        public string token;
        public string password;
        public string code;
        public int type;//1：注册玩家，2：注册大神，3绑定手机

        private UserIndexData userdata;
        public UserIndexData UserData
        {
            get => userdata;
            set => SetProperty(ref userdata, value);
        }

        public BindPhoneViewModel()
        {
            DataStore = new UserService();
            BindPhoneCodeCommand = new Command(async () => await BindCodeCommand());
        }
        public Command BindPhoneCodeCommand { get; set; }
        // 账户安全-修改密码
        public Command ChangePasswordCommand { get; set; }
        private async Task BindCodeCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                // coderes becomes 1 when the service reports success and 0 when it reports
                // failure; if the call throws, coderes keeps its previous value.
                if(await DataStore.SendCodeAsync(mobile, 3, true))
                    coderes = 1;
                else
                    coderes = 0;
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
