/*
 * Lets the user record, replay and save a voice clip for one hobby skill, then hands the saved
 * path back to the EditSkillsPage that opened it. The press handler opens a recording popup, and a
 * "sound" message carrying the clip's URL and length fills applyData and swaps the recorder layout
 * for the player layout. Saving copies applyData into the view model and runs its command. The
 * UserService "setuploadresult_skillvoice" message then decides success: it writes the path into
 * ESPage and closes the page. Both subscriptions live only while the page is shown.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Voice.Services;
using Xamarin.Forms.Xaml;
using Plugins.Toast;
using Plugin.AudioRecorder;
using System.Threading;
using System.Threading.Tasks;
using Voice.ViewsWPF;
using Voice.ViewModels;
using Voice.Models;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditSkillsVoicePage : ContentPage
    {
        public UserApplyAuditData applyData;
        /// <summary>
        /// Seconds counted down by StartVoiceRecording. It matches the recorder's TotalAudioTimeout
        /// but is a separate value, so changing one leaves the other as it was.
        /// </summary>
        public static readonly int VOICE_AUDIO_TIMEOUT_SECOND = 15;

        private EditSkillsVoiceViewModel viewModel;
        private AudioRecorderService recorder;
        private Plugin.AudioRecorder.AudioPlayer player;
        public string filePath;
        public int hobby_id;
        public String hobbyname;
        public string voice_path;
        public EditSkillsPage ESPage;
        /// <summary>
        /// Starts true so no countdown timer is running. StopVoiceRecording sets it again, which
        /// makes the timer's next tick return false and end.
        /// </summary>
        private bool IsVoiceAudioStop = true;
        /// <summary>
        /// Milliseconds left in the current recording countdown, reduced by 500 on each timer tick.
        /// </summary>
        private int VoiceAudioTiming;

        public EditSkillsVoicePage(EditSkillsPage pp)
        {
            IsVoiceAudioStop = true;
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new EditSkillsVoiceViewModel();
            this.ESPage = pp;
            // The recorder stops by itself after 15 seconds in total, or after 5 seconds of
            // silence.
            recorder = new AudioRecorderService
            {
                //录几秒
                StopRecordingAfterTimeout = true,
                TotalAudioTimeout = TimeSpan.FromSeconds(15),

                AudioSilenceTimeout = TimeSpan.FromSeconds(5)
            };

            //播放
            player = new Plugin.AudioRecorder.AudioPlayer();
            player.FinishedPlaying += Finaliza_Player;
        }

        /// <summary>
        /// Leaves the recorder, player, view model and ESPage null.
        /// </summary>
        public EditSkillsVoicePage()
        {
        }

        private void Finaliza_Player(object sender, EventArgs e)
        {
            CrossToastPopUp.Current.ShowToastMessage("播放完成");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            this.TopBarTitle.Text = hobbyname;

            // Unsubscribing first keeps a page that appears more than once from getting duplicate
            // handlers.
            MessagingCenter.Unsubscribe<UserService, string>(this, "setuploadresult_skillvoice");
            MessagingCenter.Subscribe<UserService, string>(this, "setuploadresult_skillvoice", (sender, arg) =>
            {
                // Any reply longer than 20 characters counts as an uploaded path; shorter replies,
                // including an empty one, count as failure.
                if (arg.Length > 20)
                {
                    CrossToastPopUp.Current
                    .ShowToastMessage("设置用户声音成功");
                    ESPage.voice_path = arg;
                    Navigation.PopAsync();
                }
                else
                {
                    CrossToastPopUp.Current
                    .ShowToastMessage("设置用户声音失败");
                }
            });

            //录音成功消息
            MessagingCenter.Unsubscribe<EditSkillsVoicePage, Dictionary<string, string>>(this, "sound");
            // The handler expects "fileurl" and "filelength" keys, with "filelength" holding an
            // integer; a missing key or a non-numeric length throws here.
            MessagingCenter.Subscribe<EditSkillsVoicePage, Dictionary<string, string>>(this, "sound", (sender, arg) =>
            {
                applyData = new UserApplyAuditData();
                applyData.hobby_voiceurl = arg["fileurl"];
                applyData.hobby_voice_length = Convert.ToInt32(arg["filelength"]);
                recorderLayout.IsVisible = false;
                lbWavLength.Text = arg["filelength"];
                playerLayout.IsVisible = true;
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removes both handlers so a hidden page no longer reacts to upload results or new
            // recordings.
            MessagingCenter.Unsubscribe<UserService, string>(this, "setuploadresult_skillvoice");
            MessagingCenter.Unsubscribe<EditSkillsVoicePage, Dictionary<string, string>>(this, "sound");
        }

        //返回
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        //播放
        private async void BtnPlayer_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Plays the URL from the "sound" message, or the recorder's own file if none has
                // arrived. A null path plays nothing.
                filePath = applyData != null ? applyData.hobby_voiceurl : recorder.FilePath;

                if (filePath != null)
                {
                    player.Play(filePath);
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "OK");
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Same lookup as the play button, so tapping and clicking play the same clip.
                filePath = applyData != null ? applyData.hobby_voiceurl : recorder.FilePath;

                if (filePath != null)
                {
                    player.Play(filePath);
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "OK");
            }
        }
        private async Task StartVoiceRecording()
        {
            await recorder.StartRecording();
            IsVoiceAudioStop = false;

            // 15 × 1000 = 15000 ms, which reaches 0 after 30 ticks of 500 ms.
            VoiceAudioTiming = VOICE_AUDIO_TIMEOUT_SECOND * 1000;

            bool IsVoiceAudioTimeout = false;
            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                VoiceAudioTiming -= 500;

                IsVoiceAudioTimeout = VoiceAudioTiming <= 0;

                if (IsVoiceAudioTimeout)
                {
                    // The stop runs on the thread pool, so the timer callback can return without
                    // waiting for it; any exception it throws is discarded.
                    Task.Run(async () =>
                    {
                        try
                        {
                            await StopVoiceRecording();
                        }
                        catch (Exception ex)
                        {

                        }
                    });
                }
                // Returning false ends the timer, either after a manual stop or when the countdown
                // runs out.
                return !IsVoiceAudioStop && !IsVoiceAudioTimeout;
            });
        }

        private async Task StopVoiceRecording()
        {
            if (recorder.IsRecording)
            {
                await recorder.StopRecording(true);

                // An empty file path after stopping is reported as no voice signal.
                if (!string.IsNullOrEmpty(recorder.GetAudioFilePath()))
                {
                    CrossToastPopUp.Current
                    .ShowToastMessage("录音结束");
                }
                else
                {
                    CrossToastPopUp.Current
                    .ShowToastMessage("没有语音信号");
                }
            }
            IsVoiceAudioStop = true;
            Thread.Sleep(600);
        }

        //录音点击
        private async void Voice_Pressed(object sender, EventArgs e)
        {
            var hasMic = DependencyService.Get<IPcRecorder>().HasMic();
            if (!hasMic)
            {
                // Without a microphone, an alert popup opens instead of the recording popup.
                Navigation.PushModalAsync(new AlertPopPage("NULLVOICE_CONFIRM", "", ""));
            }
            else
            {
                var pp = new RecordPopPage();
                // The popup receives the name of this page.
                pp.ContentName = "EditSkillsVoicePage";
                Navigation.PushModalAsync(pp);
            }
        }

        //录音点击松开
        private async void Voice_Released(object sender, EventArgs e)
        {
        }

        //重新录制
        private void BtnClear_Clicked(object sender, EventArgs e)
        {
             // Only swaps the layouts back. applyData keeps the last clip, so play still uses it
             // until a new "sound" message replaces it.
             playerLayout.IsVisible = false;
             recorderLayout.IsVisible = true;
        }

        //保存
        private async void MoreButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                filePath = recorder.FilePath;

                // If no "sound" message has arrived, applyData is null; the resulting exception is
                // caught below and shown in an alert.
                viewModel.voicepath = applyData.hobby_voiceurl;
                viewModel.voicelength = applyData.hobby_voice_length;
                viewModel.hobby_id = hobby_id;
                // Only runs the command; success or failure is reported later through the
                // "setuploadresult_skillvoice" message.
                viewModel.EditGodVoicePathCommand.Execute(null);
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "OK");
            }
        }
    }
}
