/*
 * A Xamarin.Forms page for replacing a user's voice clip: it shows the existing clip from
 * VoiceInfo, lets the user clear it, record a new one, play it back and upload it. On Android and
 * iOS, recording, playback and duration go through the IMediaPlayerService dependency service; on
 * other platforms an AudioRecorderService and AudioPlayer are used, with a 500 ms timer ending
 * recording after 15 seconds. Which of recorderLayout and playerLayout is visible tells whether a
 * clip exists, and lbWavLength holds its length in seconds, which is checked before upload. The
 * upload outcome arrives as a "setresult_editvoice" message and the end of playback as
 * "PlayComplete"; both are subscribed in OnAppearing and unsubscribed in OnDisappearing.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Plugin.AudioRecorder;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Plugins.Toast;
using Voice.Controls;
using Voice.Helpers;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditVoicePage : ContentPage
    {
        /// <summary>
        /// Also the page's BindingContext; upload paths fill voicepath and voicelength on it before
        /// running EditVoiceCommand.
        /// </summary>
        private EditInfoItemViewModel viewModel;
        private AudioRecorderService recorder;
        private AudioPlayer player;
        private IUserDialogs Dialogs;

        public string filePath;
        /// <summary>
        /// Item1 is the existing clip's path and Item2 its length in seconds; it must be set before
        /// the page appears, because OnAppearing dereferences it.
        /// </summary>
        public Tuple<string, int> VoiceInfo;
        /// <summary>
        /// Invoked directly with the uploaded link and length on the Android/iOS upload path, so it
        /// must be assigned before that path runs.
        /// </summary>
        public Action<Tuple<string, int>> ActionChangeVoiceInfo;

        /// <summary>
        /// Path of the clip handed in through VoiceInfo; BtnClickAsync sets it to "" so that mobile
        /// playback switches to the freshly recorded file.
        /// </summary>
        string FromOtherfilePath;

        bool IsFirst { get; set; }

        /// <summary>
        /// Set by Voice_Pressed; MoreButton_Clicked uploads only when it is true, and otherwise
        /// closes the page keeping the existing clip.
        /// </summary>
        bool IsOperate { get; set; }
        /// <summary>
        /// Used for both recorder timeouts and the countdown in StartVoiceRecording; the upload
        /// length check uses its own literal 15.
        /// </summary>
        public static readonly int VOICE_AUDIO_TIMEOUT_SECOND = 15;
        /// <summary>
        /// Static, so it is shared by every instance of the page; holds the animation started for
        /// playback so the PlayComplete handler can stop it.
        /// </summary>
        private static global::Voice.Views.AnimationView Animation = null;
        /// <summary>
        /// Milliseconds left before the recording times out, counted down by the timer in
        /// StartVoiceRecording.
        /// </summary>
        private int VoiceAudioTiming;
        /// <summary>
        /// True whenever no timed recording is running; it ends the countdown timer and tells press
        /// and release handlers whether a stop is needed.
        /// </summary>
        private bool IsVoiceAudioStop;
        /// <summary>
        /// Length in seconds of the latest recording, sent with the upload.
        /// </summary>
        int voicelength = 0;
        public EditVoicePage()
        {
            IsFirst = true;
            IsVoiceAudioStop = true;
            InitializeComponent();
            
            NavigationPage.SetHasNavigationBar(this, true);
            Dialogs = UserDialogs.Instance;
            this.BindingContext = viewModel = new EditInfoItemViewModel();
            // Total and silence timeouts are both 15 seconds, so the recorder stops itself even if
            // the timer does not.
            recorder = new AudioRecorderService
            {
                StopRecordingAfterTimeout = true,
                TotalAudioTimeout = TimeSpan.FromSeconds(VOICE_AUDIO_TIMEOUT_SECOND),
                AudioSilenceTimeout = TimeSpan.FromSeconds(VOICE_AUDIO_TIMEOUT_SECOND)
            };
            player = new AudioPlayer();
            player.FinishedPlaying += Finaliza_Player;

        }

        void Finaliza_Player(object sender, EventArgs e)
        {

        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if ((Device.OS == TargetPlatform.Android)||( Device.OS == TargetPlatform.iOS)) {
                DependencyService.Get<IMediaPlayerService>().stopPlay();
            }
            // Pairs with the subscriptions made in OnAppearing, so the handlers do not fire after
            // the page is gone.
            MessagingCenter.Unsubscribe<MessageService, bool>(this, "PlayComplete");
            MessagingCenter.Unsubscribe<UserService, string>(this, "setresult_editvoice");
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());

        }

        /// <summary>
        /// Storage permission is checked only when microphone permission was not already granted; a
        /// denial shows an alert but the storage check still runs.
        /// </summary>
        public async void CheckMicrophone()//麦克风权限弹框
        {
            var ms = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Microphone).ConfigureAwait(continueOnCapturedContext: true);
            if (ms != PermissionStatus.Granted)
            {
                var rs = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Microphone });
                // Takes the first entry of the result dictionary, which is the microphone since
                // only it was requested.
                var s = rs.Values.ElementAt(0);
                if (s == PermissionStatus.Denied)
                {
                    DisplayAlert("麦克风权限", "手机麦克风未授权，请授权后再进行操作！", "OK");
                }
                await HelperCheckPermission.CheckPermissionsAsync(Permission.Storage);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            recorderLayout.IsVisible = false;
            // A visible player panel means a clip is available; the label shows the length handed
            // in.
            lbWavLength.Text = VoiceInfo.Item2.ToString();
            playerLayout.IsVisible = true;
            FromOtherfilePath = VoiceInfo.Item1;
            // Unsubscribing first keeps repeated appearances from registering the handler twice.
            MessagingCenter.Unsubscribe<UserService, string>(this, "setresult_editvoice");
            MessagingCenter.Subscribe<UserService, string>(this, "setresult_editvoice", (UserService sender, string arg) =>
            {
                if (arg=="success")
                {
                    CrossToastPopUp.Current.ShowToastMessage($"音频上传成功", Plugins.Toast.Abstractions.ToastLength.Short);
                    // Refreshes user info through a new CommonViewModel, then closes the page.
                    CommonViewModel commonViewModel = new CommonViewModel() { };
                    commonViewModel.UserInfoCommand.Execute(null);
                    Navigation.PopAsync();
                }
                else
                {
                    DisplayAlert("setuserinfo", "设置用户声音失败", "confirm");
                }
            } ,null);
            MessagingCenter.Unsubscribe<MessageService, bool>(this, "PlayComplete");
            MessagingCenter.Subscribe<MessageService, bool>(this, "PlayComplete", (MessageService sender, bool arg) =>
           {
                if (arg)
                {
                    CrossToastPopUp.Current.ShowToastMessage("播放完成", Plugins.Toast.Abstractions.ToastLength.Short);
                }
                //暂停播放动画
                if (Animation != null)
                {
                    Animation.Loop = false;
                    Animation = null;
                }
            }, null);
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());

        }

        public void TopBarBack(System.Object sender, System.EventArgs e)
        {
            Navigation.PopAsync();
        }


        async void Btn_Player_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                // Plays the non-mobile recorder's last file, if it has one.
                filePath = recorder.GetAudioFilePath();
                if (filePath != null)
                    player.Play(filePath);
            }
            catch (Exception ex) { await DisplayAlert("Erro", ex.Message, "OK"); }
        }
        /// <summary>
        /// Upload path for platforms other than Android and iOS: it uploads the recorder's file
        /// without the length checks of MoreButton_Clicked and without invoking
        /// ActionChangeVoiceInfo.
        /// </summary>
        async void MoreButton_Clickeds()
        {
          
            try
            {
                filePath = recorder.FilePath;
                string paths = await Upload.PutFile(filePath);
                if (paths != null)
                {
                    viewModel.voicepath = paths;
                    viewModel.voicelength = voicelength;
                    viewModel.EditVoiceCommand.Execute(null);
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage($"音频设置错误", Plugins.Toast.Abstractions.ToastLength.Short);
                }
            }
            catch (Exception ex) { await DisplayAlert("Erro", ex.Message, "OK"); }
        }

        /// <summary>
        /// Checks run in order: no clip, length below 5, above 15, then upload. For example label
        /// "3" is too short, "16" too long, and 5 through 15 pass.
        /// </summary>
        async void MoreButton_Clicked(System.Object sender, System.EventArgs e)
        {
            if (Device.OS == TargetPlatform.Android || Device.OS == TargetPlatform.iOS)
            {
                // The recorder panel is visible after the clip was cleared and nothing was
                // recorded since.
                if (recorderLayout.IsVisible)
                {
                    CrossToastPopUp.Current.ShowToastMessage("未录音，请录音！", Plugins.Toast.Abstractions.ToastLength.Short);
                }
                else if (Convert.ToInt32(lbWavLength.Text) < 5)
                {
                    CrossToastPopUp.Current.ShowToastMessage("上传语音太短，请上传超过5秒语音", Plugins.Toast.Abstractions.ToastLength.Short);
                }
                else if (Convert.ToInt32(lbWavLength.Text) > 15)
                {
                    CrossToastPopUp.Current.ShowToastMessage("上传语音太长，请上传在15秒范围的语音", Plugins.Toast.Abstractions.ToastLength.Short);
                }
                else if (IsOperate)
                {
                    filePath = DependencyService.Get<IMediaPlayerService>().GetFileName();//录制的文件名
                    string paths = await Upload.PutFile(filePath);//录制的文件上传后获取的 链接
                    if (paths != null)
                    {
                        viewModel.voicepath = paths;
                        viewModel.voicelength = voicelength;
                        ActionChangeVoiceInfo (new Tuple<string, int>(paths, voicelength)); 
                        viewModel.EditVoiceCommand.Execute(null);
                    }
                    else
                    {
                        CrossToastPopUp.Current.ShowToastMessage($"音频设置错误", Plugins.Toast.Abstractions.ToastLength.Short);
                    }
                }
                else
                {
                    // No new recording was made during this visit, so the existing clip is kept
                    // and nothing is uploaded.
                    CrossToastPopUp.Current.ShowToastMessage("音频上传成功", Plugins.Toast.Abstractions.ToastLength.Short);
                    Navigation.PopAsync();
                }
                }
                else
            {
                MoreButton_Clickeds();

            }
        }

        /// <summary>
        /// After StartRecording the countdown starts at 15 × 1000 = 15000 ms; each 500 ms tick
        /// subtracts 500, so on the 30th tick it reaches 0 and a stop is queued. The timer callback
        /// returns false, ending the timer, once a stop has happened or time ran out.
        /// </summary>
        private async Task StartVoiceRecording()
        {
            await recorder.StartRecording();

            IsVoiceAudioStop = false;

            VoiceAudioTiming = EditVoicePage.VOICE_AUDIO_TIMEOUT_SECOND * 1000;

            bool IsVoiceAudioTimeout = false;

            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                VoiceAudioTiming -= 500;
                IsVoiceAudioTimeout = VoiceAudioTiming <= 0;


                if (IsVoiceAudioTimeout)
                {
                    // Stops the recording from a background task, not inside the timer callback;
                    // any exception there is discarded.
                    Task.Run(async () =>
                   {
                       try { await StopVoiceRecording(); } catch (Exception e) { }
                   });
                }
                return !(IsVoiceAudioStop || IsVoiceAudioTimeout);
            });
        }

     /// <summary>
     /// Stops only a recording that is running, toasts whether a file was produced, then marks the
     /// recording stopped and blocks the calling thread for 600 ms before returning.
     /// </summary>
     async Task StopVoiceRecording()
        {
            if (recorder.IsRecording)
            {
                await recorder.StopRecording(true);
                if (!string.IsNullOrEmpty(recorder.GetAudioFilePath()))
                {
                    CrossToastPopUp.Current.ShowToastMessage("录音结束", Plugins.Toast.Abstractions.ToastLength.Short);
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("没有语音信号", Plugins.Toast.Abstractions.ToastLength.Short);
                }
            }
            IsVoiceAudioStop = true;

            Thread.Sleep(600);
        }

        /// <summary>
        /// 语音录制按下事件
        /// </summary>
        /// <returns></returns>
        async void Voice_Presseds()
        {
            try
            {
                // A recording still running is stopped first so a new one does not start on top of
                // it.
                if (!IsVoiceAudioStop)
                {
                    await StopVoiceRecording();
                }
                await StartVoiceRecording();
                CrossToastPopUp.Current.ShowToastMessage("录音中...", Plugins.Toast.Abstractions.ToastLength.Short);
            }
            catch (Exception e)
            {
                CrossToastPopUp.Current.ShowToastMessage("录音失败", Plugins.Toast.Abstractions.ToastLength.Short);
            }
        }

      

        /// <summary>
        /// On Android and iOS the native service records under a loading overlay; other platforms
        /// use the timed recorder.
        /// </summary>
        async void Voice_Pressed(System.Object sender, System.EventArgs e)
        {
            if (Device.OS == TargetPlatform.Android || Device.OS == TargetPlatform.iOS)
            {
                try
                {
                    Dialogs.ShowLoading("录音中...", MaskType.None);
                    DependencyService.Get<IMediaPlayerService>().startRecord();
                }
                catch { CrossToastPopUp.Current.ShowToastMessage("录音失败"); }
            }
            else
            {
                Voice_Presseds();
            }

            // Set even when starting the recording failed, so a later upload attempt will try the
            // mobile file.
            IsOperate = true;
        }


        async void Voice_Releaseds()
        {
            try
            {
                if (!IsVoiceAudioStop)
                {
                    await StopVoiceRecording();
                }

                CrossToastPopUp.Current.ShowToastMessage("录音完成", Plugins.Toast.Abstractions.ToastLength.Short);
                recorderLayout.IsVisible = false;
                // voicelength is the Convert.ToInt32 of the helper's duration, while the label
                // shows the helper's value without conversion.
                voicelength = Convert.ToInt32(Helper.GetVoiceDuration(recorder.FilePath));
                lbWavLength.Text = Helper.GetVoiceDuration(recorder.FilePath).ToString();
                playerLayout.IsVisible = true;
            }
            catch (Exception e)
            {
                CrossToastPopUp.Current.ShowToastMessage("录音失败", Plugins.Toast.Abstractions.ToastLength.Short);
            }
        }


        async void Voice_Released(System.Object sender, System.EventArgs e)
        {
            if (Device.OS == TargetPlatform.Android || Device.OS == TargetPlatform.iOS)
            {
                // Recording is stopped before the overlay is hidden and the duration is read.
                DependencyService.Get<IMediaPlayerService>().stopRecord();
                try
                {
                    Dialogs.HideLoading();
                    CrossToastPopUp.Current.ShowToastMessage("录音完成", Plugins.Toast.Abstractions.ToastLength.Short);
                    recorderLayout.IsVisible = false;
                    // A negative duration leaves voicelength unchanged. iOS returns seconds; the
                    // other branch divides by 1000, so 7300 becomes 7.
                    if (await DependencyService.Get<IMediaPlayerService>().GetDuration("") >= 0)
                    {
                        if (Device.OS == TargetPlatform.iOS)
                        {
                            int durations = await DependencyService.Get<IMediaPlayerService>().GetDuration("");
                            voicelength = durations;
                        }
                        else
                        {
                            int durations = await DependencyService.Get<IMediaPlayerService>().GetDuration("");
                            voicelength = durations / 1000;
                        }
                    }
                    recorderLayout.IsVisible = false;
                    lbWavLength.Text = voicelength.ToString();
                    playerLayout.IsVisible = true;
                }
                catch
                {
                    CrossToastPopUp.Current.ShowToastMessage("录音失败");
                }
            }
            else
            {
                Voice_Releaseds();
            }
        }

        /// <summary>
        /// Non-mobile playback: storage permission is requested if missing, but the result is not
        /// checked; the recording is copied over "tt.wav" in the temp folder and the copy is
        /// played.
        /// </summary>
        async void TapGestureRecognizer_Tappeds()
        {
            if (await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage) != PermissionStatus.Granted)
            {
                var rs = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Storage });
                var s = rs[Permission.Storage];
            }
            filePath = recorder.FilePath;
            if (filePath != null)
            {
                try
                {
                    var path = Path.Combine(Path.GetTempPath(), "tt.wav");
                    File.Copy(filePath, path, true);
                    player.Play(path);
                }
                catch (Exception)
                {
                    CrossToastPopUp.Current.ShowToastMessage($"播放失败", Plugins.Toast.Abstractions.ToastLength.Short);
                }
            }
        }


        /// <summary>
        /// Plays the handed-in clip unless it was cleared, otherwise the native service's recorded
        /// file; the animation starts only when the length label is not "0".
        /// </summary>
        async void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            if (Device.OS == TargetPlatform.Android || Device.OS == TargetPlatform.iOS)
            {
                try
                {
                    if (FromOtherfilePath != "")
                    {
                        filePath = FromOtherfilePath;
                    }
                    else
                    {
                        filePath = DependencyService.Get<IMediaPlayerService>().GetFileName();
                    }

                    if (!lbWavLength.Text.Trim().Equals("0"))
                    {
                        animationView.Loop = true;
                        animationView.Play();
                        Animation = animationView;
                    }
                    string str = string.Empty;
                    DependencyService.Get<IMediaPlayerService>().startPlay<MessageService>(filePath, ref str);
                }
                catch(Exception ex){ CrossToastPopUp.Current.ShowToastMessage($"播放失败", Plugins.Toast.Abstractions.ToastLength.Short);
                    // After a playback failure the page switches to the recorder panel so the user
                    // can record anew.
                    playerLayout.IsVisible = false;
                    recorderLayout.IsVisible = true;
                }
            }
            else
            {
                TapGestureRecognizer_Tappeds();
            }
        }

        void BtnClear_Clicked(System.Object sender, System.EventArgs e)
        {
            BtnClickAsync();
        }

        /// <summary>
        /// Returns without changing anything unless both storage and microphone permission are
        /// granted; otherwise it forgets the handed-in clip and, on the main thread, swaps to the
        /// recorder panel and stops any mobile playback.
        /// </summary>
        async void BtnClickAsync()
        {
            var r = await Helper.CheckPermissions(Permission.Storage);
            if (r != PermissionStatus.Granted)
            {
                return;
            }
            r = await Helper.CheckPermissions(Permission.Microphone);

            if (r != PermissionStatus.Granted)
            {
                return;
            }

            FromOtherfilePath = "";

            Device.BeginInvokeOnMainThread(() =>
            {
                playerLayout.IsVisible = false;
                recorderLayout.IsVisible = true;
                if (Device.OS == TargetPlatform.Android || Device.OS == TargetPlatform.iOS)
                {
                    DependencyService.Get<IMediaPlayerService>().stopPlay();
                }

            });
        }
    }
}
