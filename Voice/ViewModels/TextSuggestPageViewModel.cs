/*
 * Submits feedback text and an image URL through UserService and hands the boolean reply to
 * whatever was assigned to Complete. The page sets Content and ImageUrl first, then executes
 * SaveSuggestCommand, which ignores taps while a save is running.
 */
using System;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class TextSuggestPageViewModel : BaseViewModel
    {
        public UserService DataStore;
        public System.Action<bool> Complete;
        public string Content = string.Empty;
        public string ImageUrl = string.Empty;
        public Command SaveSuggestCommand { get; set; }
        public TextSuggestPageViewModel()
        {
            DataStore = new UserService();
            SaveSuggestCommand = new Command(async () =>
            {
                await ExecuteSaveSuggestCommand();
            });
        }
        private async Task ExecuteSaveSuggestCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                var responseResult = await DataStore.SaveSuggest(Content, ImageUrl, true);
                // Complete is optional. When the save throws, Complete is not called at all, so
                // the page gets no reply.
                if (Complete != null)
                    Complete(responseResult);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());

            }
            finally
            {
                IsBusy = false;
            }

        }
    }
}
