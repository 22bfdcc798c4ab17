/*
 * Records a short voice clip with a press-and-hold control, lets the user replay it, and uploads
 * it as the audio sample for an application record before moving to the next page. Pressing starts
 * the recorder and a half-second countdown timer. Releasing, the countdown running out, or the
 * recorder's own timeouts end the recording, after which the clip length is shown and the player
 * panel replaces the recorder panel. Next uploads the file, rejects short clips, and stores the
 * URL and length in applyData before pushing the details page. Two message subscriptions react to
 * results the user service sends, and they stay active only while the page is shown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Voice.ViewsWPF;
using Plugin.AudioRecorder;
using Voice.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BigGodVoicePage : ContentPage
    {
        /// <summary>
        /// Set by the page that creates this one, and read by the upload and message handlers.
        /// Those handlers write the voice URL and length into it and pass it on to the next page.
        /// </summary>
        public UserApplyAuditData applyData;
        private EditInfoItemViewModel viewModel;
        AudioRecorderService recorder;
        AudioPlayer player;
        public string filePath;
        public int hobby_id;
        public string hobbyname;
        /// <summary>
        /// Clip length as returned by Helper.GetVoiceDuration, set when the record button is
        /// released and copied into applyData on Next.
        /// </summary>
        public int voicelength;

        /// <summary>
        /// Milliseconds left before recording is stopped, counted down by 500 on each timer tick.
        /// </summary>
        int VoiceAudioTiming;
        /// <summary>
        /// True while no recording is in progress. A tick sees it go true and stops the countdown
        /// timer on that tick.
        /// </summary>
        bool IsVoiceAudioStop;
        public static readonly int VOICE_AUDIO_TIMEOUT_SECOND = 15;

        public BigGodVoicePage()
        {
            // Starts in the stopped state, so the first press does not try to stop a recording
            // that does not exist.
            IsVoiceAudioStop = true;

            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);

            this.BindingContext = viewModel = new EditInfoItemViewModel();
            // The recorder stops itself after 15 seconds in total, or after 15 / 3 = 5 seconds of
            // silence (integer division).
            recorder = new AudioRecorderService
            {
                StopRecordingAfterTimeout = true,
                TotalAudioTimeout = TimeSpan.FromSeconds(VOICE_AUDIO_TIMEOUT_SECOND),
                AudioSilenceTimeout = TimeSpan.FromSeconds(VOICE_AUDIO_TIMEOUT_SECOND / 3)
            };
        }

        void Finaliza_Player(object sender, EventArgs e)
        {
            this.Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "播放完成"));

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            TopBarTitle.Text = hobbyname;

            // Removing the handler before adding it keeps repeated appearances from registering
            // the same callback twice.
            MessagingCenter.Unsubscribe<UserService, string>(this, "setuploadresult_godvoice");
            MessagingCenter.Subscribe<UserService, string>(this, "setuploadresult_godvoice", (sender, arg) =>
            {
                // Any result longer than 20 characters counts as success and is stored as the
                // voice URL. Shorter strings are treated as failure.
                if (arg.Length > 20)
                {
                    this.DisplayAlert("setresult", "设置用户声音成功", "confirm");
                    applyData.hobby_voiceurl = arg;
                    this.Navigation.PushAsync(new BigGodDatumPage() { hobbyid = hobby_id, hobbyname = hobbyname, applyData = applyData });
                }
                else
                {
                    this.Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "设置用户声音失败"));
                }
            });


            MessagingCenter.Unsubscribe<UserService, string>(this, "setresult_godvoice");
            MessagingCenter.Subscribe<UserService, string>(this, "setresult_godvoice", (sender, arg) =>
            {
                if (arg == "success")
                {
                    this.DisplayAlert("setresult", "设置用户声音成功", "confirm");
                    this.Navigation.PushAsync(new BigGodDatumPage() { hobbyid = hobby_id, hobbyname = hobbyname, applyData = applyData });
                }
                else
                {
                    this.Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "设置用户声音失败"));
                }
            });

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Both subscriptions are dropped here, so messages arriving while the page is hidden
            // are ignored.
            MessagingCenter.Unsubscribe<UserService, string>(this, "setresult_godvoice");
            MessagingCenter.Unsubscribe<UserService, string>(this, "setuploadresult_godvoice");
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            this.Navigation.PopAsync();
        }

        private async void Btn_Player_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The player is created once and then reused on later clicks. Nothing plays if the
                // recorder reports no file.
                filePath = recorder.GetAudioFilePath();

                if (filePath != null)
                {
                    if (player == null)
                    {
                        player = new AudioPlayer();
                        player.FinishedPlaying += Finaliza_Player;
                    }
                    player.Play(filePath);
                }

            }
            catch (Exception erro)
            {
                await DisplayAlert("Erro", erro.Message, "OK");
            }
        }

        private async void Next_Clicked(object sender, EventArgs e)
        {
            try
            {
                filePath = recorder.FilePath;

                // The file is uploaded before its length is checked. An empty URL leaves the page
                // unchanged.
                string fileUrl = await Controls.Upload.PutFile(filePath);
                if (fileUrl != "")
                {
                    // Clips shorter than 4 units are rejected after upload, and applyData is not
                    // updated.
                    if (Helper.GetVoiceDuration(filePath) < 4)
                    {
                        this.Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "上传语音太短，请上传超过5秒语音"));
                        return;
                    }
                    applyData.hobby_voiceurl = fileUrl;
                    applyData.hobby_voice_length = voicelength;
                    await this.Navigation.PushAsync(new BigGodDatumPage() { hobbyid = hobby_id, hobbyname = hobbyname, applyData = applyData });
                }
            }
            catch (Exception erro)
            {
                await DisplayAlert("Erro", erro.Message, "OK");
            }
        }
        async Task StartVoiceRecording()
        {
            //录音
            await recorder.StartRecording();

            IsVoiceAudioStop = false;

            // 15 × 1000 = 15000 ms, so the countdown reaches zero after 30 ticks of 500 ms.
            VoiceAudioTiming = VOICE_AUDIO_TIMEOUT_SECOND * 1000;

            bool IsVoiceAudioTimeout = false;

            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {

                VoiceAudioTiming -= 500;

                IsVoiceAudioTimeout = VoiceAudioTiming <= 0;

                if (IsVoiceAudioTimeout)
                {
                    // The stop runs on a background task, and any exception from it is swallowed.
                    Task.Run(async () =>
                    {
                        try
                        {
                            await StopVoiceRecording();
                        }
                        catch (Exception)
                        {
                            // ignored
                        }
                    });
                }

                // Returning false ends Device.StartTimer, so ticking continues only while
                // recording is active and the countdown has not expired.
                return !IsVoiceAudioStop && !IsVoiceAudioTimeout;
            });
        }

        async Task StopVoiceRecording()
        {
            // If the recorder is still running, it is stopped and an alert is shown depending on
            // whether a file path was produced.
            if (recorder.IsRecording)
            {
                IsVoiceAudioStop = true;
                await recorder.StopRecording(true);

                if (!string.IsNullOrEmpty(recorder.GetAudioFilePath()))
                {
                    //録音成功
                    this.Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "录音结束"));
                }
                else
                {
                    //录音文件不存在
                    this.Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "没有语音信号"));
                }
            }
            else
            {
                // Even when the recorder has already stopped, the flag is set so a pending tick
                // ends the timer. The 600 ms wait is slightly longer than one 500 ms tick.
                IsVoiceAudioStop = true;
                Thread.Sleep(600);
            }
        }
        //开始录音
        private async void Voice_Pressed(object sender, EventArgs e)
        {
            try
            {
                // A recording left running is stopped first, so the recorder and timer restart
                // from a clean state.
                if (!IsVoiceAudioStop)
                {
                    await StopVoiceRecording();
                }
                await StartVoiceRecording();
            }
            catch (Exception)
            {
            }
        }

        //第一次停止录音
        private async void Voice_Released(object sender, EventArgs e)
        {
            try
            {
                if (!IsVoiceAudioStop)
                {
                    await StopVoiceRecording();
                }
                recorderLayout.IsVisible = false;
                // The length is measured from the recorder's file and shown as a number. The
                // recorder panel is then swapped for the player panel.
                voicelength = Helper.GetVoiceDuration(recorder.FilePath);
                lbWavLength.Text = voicelength.ToString();
                playerLayout.IsVisible = true;
            }
            catch (Exception ) { }
        }

        /// <summary>
        /// Swaps the panels back so the user can record again. The earlier file path stays in the
        /// recorder until the next recording.
        /// </summary>
        private void BtnClear_Clicked(object sender, EventArgs e)
        {
            playerLayout.IsVisible = false;
            recorderLayout.IsVisible = true;
        }

        //播放
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Unlike Btn_Player_Clicked, this handler creates a new player and attaches the
                // finished handler on every tap.
                player = new AudioPlayer();
                player.FinishedPlaying += Finaliza_Player;
                filePath = recorder.FilePath;

                if (filePath != null)
                {
                    player.Play(filePath);
                }
            }
            catch (Exception erro)
            {
                await DisplayAlert("Erro", erro.Message, "OK");
            }
        }
    }
}
