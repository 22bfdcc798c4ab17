using System;
using System.Linq;
using System.Threading.Tasks;
using Voice.Services;
using Voice.Views;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    /// <summary>
    /// Verifies the signed-in user's phone before a refund or an account change: sends the SMS
    /// code to mobile and checks the code entered. Results go out as "checkresult" (and "send"
    /// for the withdraw-account page, which listens with its own type as sender).
    /// </summary>
    public class PhoneVerifyViewModel : BaseViewModel
    {
        public UserService DataStore;
        public string mobile;
        public string code;
        public Command PayCodeCommand { get; set; }
        public Command CheckPayCommand { get; set; }
        public Command CheckPayAddAccountCommand { get; set; }

        public PhoneVerifyViewModel()
        {
            DataStore = new UserService();
            PayCodeCommand = new Command(async () => await SendPayCode());
            CheckPayCommand = new Command(async () =>
            {
                var result = await CheckPayCode();
                if (result != null)
                    MessagingCenter.Send(this, "checkresult", result);
            });
            CheckPayAddAccountCommand = new Command(async () =>
            {
                var result = await CheckPayCode();
                var page = WithdrawPage();
                if (result != null && page != null)
                    MessagingCenter.Send(page, "checkresult", result);
            });
        }

        static PhoneVerifyWithdrawPage WithdrawPage()
        {
            return Application.Current?.MainPage?.Navigation?.NavigationStack?.OfType<PhoneVerifyWithdrawPage>().LastOrDefault();
        }

        async Task SendPayCode()
        {
            var result = false;
            try
            {
                // Type 5 is the phone check; on success the service itself sends
                // "sendverifyphonecode".
                result = await DataStore.SendCodeAsync(mobile, 5, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            if (!result)
                MessagingCenter.Send(DataStore, "sendverifyphonecode", "fail");
            var page = WithdrawPage();
            if (page != null)
                MessagingCenter.Send(page, "send", result ? "success" : "fail");
        }

        async Task<string> CheckPayCode()
        {
            // A check already running answers for this tap too.
            if (IsBusy)
                return null;
            IsBusy = true;
            try
            {
                return await DataStore.CheckPayCodeAsync(code, true) ? "success" : "fail";
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return "fail";
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
