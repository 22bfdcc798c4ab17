using System;
using System.Threading.Tasks;
using Voice.Interface;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    /// <summary>
    /// Sign-in page: sends the SMS code, signs in with the code or with the password, or through
    /// Apple. mobile, mobilecode and password are set by the page before a command runs; the
    /// outcome reaches the pages through the service's messages.
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        public UserService DataStore;
        public string mobile;
        public string mobilecode;
        public string password;
        public Command SendCommand { get; set; }
        public Command RegisterCommand { get; set; }
        public Command LoginCommand { get; set; }
        public Command SignInWithAppleCommand { get; set; }

        IAppleSignInService appleSignInService;
        public bool IsAppleSignInAvailable => Device.RuntimePlatform == Device.iOS && appleSignInService != null && appleSignInService.IsAvailable;

        public LoginViewModel()
        {
            DataStore = new UserService();
            if (Device.RuntimePlatform == Device.iOS)
                appleSignInService = DependencyService.Get<IAppleSignInService>();
            SendCommand = new Command(async () => await SendCodeCommand());
            RegisterCommand = new Command(async () => await RegisterMobileCommand());
            LoginCommand = new Command(async () => await LoginPasswordCommand());
            SignInWithAppleCommand = new Command(async () => await SignInWithApple());
        }

        async Task SendCodeCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            var result = false;
            try
            {
                result = await DataStore.SendCodeBAsync(mobile, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                IsBusy = false;
            }
            MessagingCenter.Send(DataStore, "sendlogincode", result ? "success" : "fail");
        }

        async Task RegisterMobileCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                await DataStore.RegisterMobileCodeAsync(mobile, mobilecode);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task LoginPasswordCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // Type 1 is the mobile account, as for the code sign-in.
                await DataStore.LoginCodeBAsync(mobile, password, 1);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task SignInWithApple()
        {
            if (IsBusy || appleSignInService == null)
                return;
            IsBusy = true;
            try
            {
                var account = await appleSignInService.SignInAsync();
                if (account != null && !string.IsNullOrEmpty(account.UserId))
                    await DataStore.RegisterAppleAsync(account.UserId, account.Email, account.Name);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
