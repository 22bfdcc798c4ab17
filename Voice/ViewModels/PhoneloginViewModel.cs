/*
 * Sends a login verification code to the mobile set by the caller and stores the service's success
 * flag in code. The flag keeps its old value if the call throws.
 */
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Net.Http;

namespace Voice.ViewModels
{
    public class PhoneloginViewModel:BaseViewModel
    {

        public UserService DataStore;
        public Command FoundCommand { get; set; }
        public bool code;
        public string mobile;
        public PhoneloginViewModel()
        {
            DataStore = new UserService();
            FoundCommand = new Command(async () => await SendCodeCommand());
           
        }

        private async Task SendCodeCommand()
        {
            
            if (IsBusy)
                return;
            IsBusy = true;

            try
            {
                code = await DataStore.SendCodeAsync(mobile, true);

            }
            catch (System.Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }

        }

    }
}
