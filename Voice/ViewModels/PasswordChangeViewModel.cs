/*
 * Runs account security actions against UserService: sending verification codes, changing the
 * password or mobile-linked password, cancelling the account and loading the user index. Callers
 * set the public mobile, password and code fields before running a command, then read coderes, or
 * listen for the MessagingCenter messages, to learn the outcome. Every command is guarded by
 * IsBusy, so a second command started while one is running returns at once.
 */
using System;
using Voice.Models;
using Xamarin.Forms;
using System.Threading.Tasks;
using Voice.Services;

namespace Voice.ViewModels
{
    public class PasswordChangeViewModel : BaseViewModel
    {
        /// <summary>
        /// Shared service instance used by every command.
        /// </summary>
        public UserService DataStore;
        private UserIndexData userdata;
        public UserIndexData UserData
        {
            get { return userdata; }
            set { SetProperty(ref userdata, value); }
        }
        public Command PasswordCodeCommand { get; set; }
        public Command PasswordCodeSetCommand { get; set; }
        public Command GetUserIndexCommand { get; set; }
        public Command ChangePasswordCommand { get; set; }
        public Command ChangeNewPasswordCommand { get; set; }
        public Command CancelUserAccountCommand { get; set; }
        /// <summary>
        /// 1 on success, 0 on failure. An exception sets 0 when changing the password or cancelling the account; elsewhere it leaves the previous value in place.
        /// </summary>
        public int coderes;
        /// <summary>
        /// Input fields read by the commands; they are not validated before being sent.
        /// </summary>
        public string mobile;
        public string token;
        public string password;
        public string code;

        public PasswordChangeViewModel()
        {
            DataStore = new UserService();
            GetUserIndexCommand = new Command(async () => await UserIndexCommand());
            PasswordCodeCommand = new Command(async () => await PwdCodeCommand());
            PasswordCodeSetCommand = new Command(async () => await PwdCodeSetCommand());
            ChangePasswordCommand = new Command(async () => await ChangePwdCommand());
            ChangeNewPasswordCommand = new Command(async () => await ChangeNewPwdCommand());
            CancelUserAccountCommand = new Command(async () => await CancelAccCommand());
        }
        /// <summary>
        /// Calls ChangeNewPasswordAsync with mobile, password and code. An exception leaves coderes
        /// unchanged.
        /// </summary>
        private async Task ChangeNewPwdCommand() // 换手机号
        {
            if (IsBusy) return;
            IsBusy = true;
            try
            {
                if (await DataStore.ChangeNewPasswordAsync(mobile, password, code, true))
                    coderes = 1;
                else
                    coderes = 0;
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
        private async Task ChangePwdCommand() // 修改密码
        {
            if (IsBusy) return;
            IsBusy = true;
            try
            {
                // Needs only password and code; mobile is not sent.
                if (await DataStore.ChangePasswordAsync(password, code, true))
                    coderes = 1;
                else
                    coderes = 0;
            }
            catch (Exception)
            {
                coderes = 0;
            }
            finally
            {
                IsBusy = false;
            }
        }
        private async Task PwdCodeCommand() // 修改密码code
        {
            if (IsBusy) return;
            IsBusy = true;
            try
            {
                // Differs from PwdCodeSetCommand only in the second argument passed to
                // SendCodeAsync.
                if (await DataStore.SendCodeAsync(mobile, 2, true))
                    coderes = 1;
                else
                    coderes = 0;
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
        private async Task PwdCodeSetCommand() // 发送新手机号验证码
        {
            if (IsBusy) return;
            IsBusy = true;
            try
            {
                if (await DataStore.SendCodeAsync(mobile, 7, true))
                    coderes = 1;
                else
                    coderes = 0;
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Loads the user index, stores it in UserData and broadcasts it as "getuserdata", even
        /// when the result is null. An exception skips the broadcast.
        /// </summary>
        private async Task UserIndexCommand()
        {

            if (IsBusy) return;
            IsBusy = true;
            try
            {
                UserData = await DataStore.GetUserIndexAsync(true);
                MessagingCenter.Send<PasswordChangeViewModel, UserIndexData>(this, "getuserdata", UserData);
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }

        }
        private async Task CancelAccCommand()
        {
            if (IsBusy) return;
            IsBusy = true;
            try
            {
                // On failure, coderes is set to 0 and the failure is also reported through the
                // "cancelresult" message.
                if (await DataStore.CancelAccountAsync(code, true))
                    coderes = 1;
                else
                {
                    coderes = 0;
                    MessagingCenter.Send<PasswordChangeViewModel, string>(this, "cancelresult", "验证码错误");
                }

            }
            catch (Exception)
            {
                coderes = 0;
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
