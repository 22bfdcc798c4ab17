/*
 * Ends a voice recording on the chat page through the platform recorder service. Voice_Released
 * stops recording and sends the recorded clip through the view model, while Voice_Stop only stops
 * recording. Both paths clear the shared recordstatus flag before stopping the recorder.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Voice.ViewModels;
using Xamarin.Forms;

using Acr.UserDialogs;
using Voice.Controls;
using System.IO;
using System.Net.Http;
using ImageCircle.Forms.Plugin.Abstractions;

using Rg.Plugins.Popup.Pages;
using Plugin.AudioRecorder;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using Voice.ViewModels;

namespace Voice.ViewsWPF
{
    public partial class ChatPage : ContentPage
    {
        public static readonly int VOICE_AUDIO_TIMEOUT_SECOND = 60;
        private static AnimationView Animation=null;
        private static AudioPlayer player = new AudioPlayer();
        /// <summary>
        /// Resolved once, when the class is first used, and shared by every ChatPage instance.
        /// </summary>
        private static IPcRecorder PcRecorder = DependencyService.Get<IPcRecorder>();


        // 录音结束: stop recording and send the clip.
        private async void Voice_Released()
        {
            await FinishTalking();
        }
        // 录音停止: stop recording, nothing is sent.
        private async void Voice_Stop()
        {
            await FinishTalking2();
        }

        private async Task FinishTalking()
        {
            // Any error from stopping is ignored, so the method still goes on to read the clip's
            // duration.
            try
            {
                recordstatus = false;
                PcRecorder.StopRec();
            }
            catch (Exception ex)
            {

            }
            string url = "record.wav";
            var mediaFile = new List<MediaFile>();
            mediaFile.Add(new MediaFile
            {
                Path = url,
                PreviewPath = url,
                Type =MediaFileType.Audio,
                durationWAV= PcRecorder.GetDuration(url)
            });
            foreach (var m in mediaFile) {
                // A clip measured at 0.6 shows the toast and returns before sending, so the text
                // box, the voice icon and the detail panel stay as they are.
                if (m.durationWAV < 1.0) {
                    Toast("语音时长太短");
                    return;
                }
            }
            // Only reached when the clip is at least 1.0 long; the input and voice controls are
            // reset after it is sent.
            ViewModel.SendMediaCommand.Execute(mediaFile);
            msgText.Text = "";
            ((Image)(Voice_Icon.Children[0])).Source = "Assets/tabVoiceIcon.png";
            Voice_detail.IsVisible = false;
        }
        private async Task FinishTalking2()
        {
            // This is the same stop step as FinishTalking, with no send and no reset of the UI.
            try
            {
                recordstatus = false;
                PcRecorder.StopRec();
            }
            catch (Exception ex)
            {

            }
        }



        private static bool is_play_gif = false;
        private static MyGifImage GifImage = null;
    }
}
