using System;
using System.Threading.Tasks;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    /// <summary>
    /// Shared account commands: sign in or bind with the WeChat or QQ code the SDK handed back
    /// (wecode, qqcode), and reload the signed-in user's profile into SQLite. The outcome reaches
    /// the pages through the service's messages.
    /// </summary>
    public class CommonViewModel : BaseViewModel
    {
        public UserService DataStore;
        public string wecode;
        public string qqcode;
        public Command WeChatCommand { get; set; }
        public Command WeChatBindCommand { get; set; }
        public Command QQCommand { get; set; }
        public Command QQBindCommand { get; set; }
        public Command UserInfoCommand { get; set; }

        public CommonViewModel()
        {
            DataStore = new UserService();
            WeChatCommand = new Command(async () => await Run(() => DataStore.WeChatAsync(wecode, true)));
            WeChatBindCommand = new Command(async () => await Run(() => DataStore.WeChatBindingAsync(wecode, true)));
            QQCommand = new Command(async () => await Run(() => DataStore.QQAsync(qqcode, true)));
            QQBindCommand = new Command(async () => await Run(() => DataStore.QQBindingAsync(qqcode, true)));
            UserInfoCommand = new Command(async () => await Run(() => DataStore.GetUserInfoAsync(true)));
        }

        async Task Run(Func<Task> action)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                await action();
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
