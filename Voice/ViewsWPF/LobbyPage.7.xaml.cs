/*
 * Shows a picker of emojis and reports the chosen one to the rest of the app. Load_Data fills one
 * list from an API call and another from JSON kept in settings, falling back to a default list.
 * Each tap or touch release sends an index and file string through MessagingCenter, then pops the
 * top popup.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using System.Threading.Tasks;
using Plugin.Settings;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Voice.Helpers;
using Voice.Helpers.Custom;
using Voice.Helpers.GlobalVariables;
using Voice.Helpers.Interface;
using Voice.Views;
using DLToolkit.Forms.Controls;
using FFImageLoading.Transformations;
using Plugin.Calendars.Abstractions;
using FFImageLoading.Work;
using Rg.Plugins.Popup.Services;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyPage : ContentPage
    {



        private IMyApiRequest MyApiRequest = GlobalUtils.MyApiRequest;

        public LobbyPage()
        {
            InitializeComponent();
            // Load_Data is not awaited, so the constructor returns before the API result arrives
            // and the lists fill in later.
            Load_Data();

        }

        private void Emoji_Tapped(object sender, EventArgs e)
        {
            // Taps publish only while GlobalVariables.VideoViewDisable is true.
            if (GlobalVariables.VideoViewDisable)
            {
                // The tap's CommandParameter must parse as an int; a non-numeric value makes
                // int.Parse throw. The file is sent as an empty string.
                MessagePublish(int.Parse(((sender as View).GestureRecognizers[0] as TapGestureRecognizer).CommandParameter.ToString()), "");
            }

        }


        private void Emoji_Custom_Tapped(object sender, EventArgs e)
        {
            if (GlobalVariables.VideoViewDisable)
            {
                // Custom emojis send index -1 and pass the parameter text as the file.
                MessagePublish(-1, ((sender as View).GestureRecognizers[0] as TapGestureRecognizer).CommandParameter.ToString());
            }
        }

        public void ShowEmojis(int idx)
        {
            CircleGridView.SelectedIndex = idx;
        }
        private void TouchEffect_TouchAction(object sender, Controls.Touch.TouchActionEventArgs args)
        {

            try
            {
                if (args.Type == Controls.Touch.TouchActionType.Released)
                {
                    // On release, the file comes from the first child's first tap recognizer.
                    MessagePublish(-1, ((sender as StackLayout).Children[0].GestureRecognizers[0] as TapGestureRecognizer).CommandParameter.ToString());
                }
            }
            catch (Exception ex)
            {
                // Any exception here is caught, and a toast shows the touch type instead.
                GlobalUtils.Toast(args.Type.ToString());
            }
        }

        private void MessagePublish(int idx, string file)
        {
            // Receivers get the payload as an object whose list holds the index first and the file
            // second.
            object sendValue = new List<object>() { idx, file };
            MessagingCenter.Send((Application)Application.Current, GlobalVariables.HandleEmojiSelected, sendValue);
            PopupNavigation.PopAsync();
        }
        private async Task Load_Data()
        {
            EmojisList.ItemsSource = await MyApiRequest.GetEmojis();
            // The saved JSON is deserialized into OptionTerm items.
            CircleGridView.ItemsSource = JsonConvert.DeserializeObject<List<OptionTerm>>(CrossSettings.Current.GetValueOrDefault(GlobalVariables.HandleEmojiSet, GlobalUtils.DefaultEmojiListForTeacher));
        }
    }
}
