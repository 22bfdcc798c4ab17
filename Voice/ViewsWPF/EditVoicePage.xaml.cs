/*
 * Records a short voice clip while a control is held, plays it back, and hands the file path to
 * the view model to save. Pressing starts the recorder and a 500 ms countdown timer. Releasing, or
 * the countdown reaching zero, calls StopVoiceRecording, which sets IsVoiceAudioStop so the timer
 * ends on its next tick. After release the recorder layout is swapped for a player layout that
 * shows the clip's duration. OnAppearing listens once for a "setresult" message from
 * InformationPage to report whether the save worked.
 */
using Plugin.AudioRecorder;
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.ViewModels;
using Voice.Views;
using System.Threading.Tasks;

namespace Voice.ViewsWPF {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditVoicePage : ContentPage {
        EditInfoItemViewModel viewModel;
        AudioRecorderService recorder;
        AudioPlayer player;
        /// <summary>
        /// Only the page's own countdown uses this value; the recorder's TotalAudioTimeout is set
        /// to 15 seconds separately, so changing one does not change the other.
        /// </summary>
        public static readonly int VOICE_AUDIO_TIMEOUT_SECOND = 15;//设置录音时间15s
        public string filePath;
        private int VoiceAudioTiming; // 音频计时器
        private bool IsVoiceAudioStop;//是否停止录制
        public EditVoicePage() {
            // Starts true so the first press does not try to stop a recording that never began.
            IsVoiceAudioStop = true;
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new EditInfoItemViewModel();
            // The recorder can also end a recording by itself, after 15 seconds in total or after
            // 2 seconds of silence, regardless of the page timer.
            recorder = new AudioRecorderService {
                StopRecordingAfterTimeout = true,
                TotalAudioTimeout = TimeSpan.FromSeconds(15), // 时长15秒
                AudioSilenceTimeout = TimeSpan.FromSeconds(2) // 沉默2秒停止录音
            };
            player = new AudioPlayer();
            player.FinishedPlaying += Finaliza_Player;


        }


        private void Finaliza_Player(object sender, EventArgs e) { }
        //监听页面加载
        protected override void OnAppearing() {
            base.OnAppearing();
            MessagingCenter.Subscribe<InformationPage, string>(this, "setresult", (sender, arg) => {

                // The handler unsubscribes itself, so each subscription from OnAppearing handles
                // only the first message.
                MessagingCenter.Unsubscribe<InformationPage, string>(this, "setresult");
                if (arg == "success") {
                    DisplayAlert("setresult", "设置用户声音成功", "confirm");
                    CommonViewModel cvm = new CommonViewModel();
                    cvm.UserInfoCommand.Execute(null);
                } else {
                    DisplayAlert("setuserinfo", "设置用户声音失败", "confirm");
                }

            });




        }
        //返回上一步
        public void TopBarBack(object sender, EventArgs e) {
            Navigation.PopAsync();
        }
        //播放
        async void Btn_Player_Clicked(object sender, EventArgs e) {
            try {
                // The path is only played when it is not null.
                filePath = recorder.GetAudioFilePath();
                if (filePath != null) {
                    player.Play(filePath);
                }


            } catch (Exception ex) {
                await DisplayAlert("Erro", ex.Message, "OK");
            }
        }

        //编辑语音
        async void MoreButton_Clicked(object sender, EventArgs e) {

            try {
                filePath = recorder.GetAudioFilePath();
                // The path must be set before the command runs, so the command works on the
                // current recording.
                viewModel.voicepath = filePath;
                viewModel.EditVoiceCommand.Execute(null);

            } catch (Exception ex) {
                await DisplayAlert("Erro", ex.Message, "OK");
            }
        }

        //录制语音
        private async Task StartVoiceRecording() {
            // 开始录音
            await recorder.StartRecording();
            IsVoiceAudioStop = false;
            // 15 × 1000 = 15000 ms; each tick subtracts 500, so the 30th tick, about 15 seconds
            // in, reaches 0 and triggers the stop.
            VoiceAudioTiming = VOICE_AUDIO_TIMEOUT_SECOND * 1000; // 计时15秒
            bool IsVoiceAudioTimeout = false;

            Device.StartTimer(TimeSpan.FromMilliseconds(500), () => {
                VoiceAudioTiming -= 500;
                IsVoiceAudioTimeout = VoiceAudioTiming <= 0;
                // The stop runs on a background task, and any exception it throws is swallowed.
                if (IsVoiceAudioTimeout) {
                    // 计时结束，自动调用停止录音
                    Task.Run(async () => {
                        try {
                            await StopVoiceRecording();
                        } catch (Exception ex) {
                        }
                    });
                }
                // Repeats only while recording has not been stopped and time remains; after a
                // release sets IsVoiceAudioStop, the next tick returns false and the timer ends.
                return !IsVoiceAudioStop && !IsVoiceAudioTimeout; // you should return true for repeat;false for stop the timer.
            });
        }
        private async Task StopVoiceRecording() {
            // The recorder may already have stopped on its own timeout, so StopRecording is called
            // only while it is still recording.
            if (recorder.IsRecording) // 若是正在录制，则停止
            {
                await recorder.StopRecording(true);
                // 录制成功才能保存数据
                if (!String.IsNullOrEmpty(recorder.GetAudioFilePath())) {
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("录音结束");
                } else {
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("没有语音信号");
                }
            }
            // This is set even when nothing was recording, so a running timer still ends.
            IsVoiceAudioStop = true;
            // 600 ms is longer than the 500 ms tick, so the timer gets one tick to see the stop
            // flag; this blocks the calling thread.
            System.Threading.Thread.Sleep(600); // 等待UI线程计时结束并修改UI
        }
        private async void Voice_Pressed(object sender, EventArgs e) {
            try {
                // Stops any recording still in progress before a new one starts.
                if (!IsVoiceAudioStop) {
                    await StopVoiceRecording(); // 先把之前没录完的停了
                }
                // 开始录制
                await StartVoiceRecording();
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("录音中...");
            } catch (Exception ex) {
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("录音失败");
            }
        }

        private async void Voice_Released(object sender, EventArgs e) {
            try {
                if (!IsVoiceAudioStop) {
                    await StopVoiceRecording();
                }
                // 松手自动停止录音
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("录音完成");
                recorderLayout.IsVisible = false;
                // The duration shown is computed from the recorder's FilePath.
                lbWavLength.Text = Voice.Helpers.Helper.GetVoiceDuration(recorder.FilePath).ToString();
                playerLayout.IsVisible = true;
            } catch (Exception ex) {
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("录音失败");
            }
        }
        //播放语音
        private async void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e) {
            try {
                // Reads the recorder's FilePath property; Btn_Player_Clicked uses GetAudioFilePath
                // instead.
                filePath = recorder.FilePath;
                if (filePath != null) {
                    player.Play(filePath);
                }


            } catch (Exception ex) {
                await DisplayAlert("Erro", ex.Message, "OK");
            }
        }

        //录制好的语音清空

        private void BtnClear_Clicked(object sender, EventArgs e) {

            // Only the layouts are swapped back; filePath and the recorded file are left as they
            // are.
            playerLayout.IsVisible = false;
            recorderLayout.IsVisible = true;
        }
    }
}
