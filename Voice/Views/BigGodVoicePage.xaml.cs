/*
 * A page for recording a short voice clip for a hobby application, playing it back, uploading it
 * and moving on to BigGodDatumPage with applyData filled in. On iOS and Android, recording and
 * playback go through the platform IMediaPlayerService from DependencyService. On other platforms
 * they use Plugin.AudioRecorder's AudioRecorderService and AudioPlayer, plus a 500 ms countdown
 * timer. Pressing and releasing the record control checks storage and microphone permissions, then
 * starts or stops recording; release swaps recorderLayout for playerLayout and shows the length in
 * lbWavLength. OnAppearing subscribes to three MessagingCenter messages and OnDisappearing removes
 * them. The public fields hobby_id, hobbyname, applyData and IndividualResume are read when the
 * page appears or moves on.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using FFImageLoading.Forms;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.AudioRecorder;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Plugins.Toast;
using Voice.Controls;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Voice.App;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BigGodVoicePage : ContentPage
    {
        /// <summary>
        /// Receives the uploaded voice URL and length in Next_Clicked or the upload-result message,
        /// then is passed on to BigGodDatumPage.
        /// </summary>
        public UserApplyAuditData applyData;
        IUserDialogs Dialogs;

        private EditInfoItemViewModel viewModel;

        /// <summary>
        /// Recorder used by the non-iOS/Android paths and by Btn_Player_Clicked; its timeouts are
        /// set in the constructor.
        /// </summary>
        private AudioRecorderService recorder;
        /// <summary>
        /// Assigned a new AudioPlayer on each tap-to-play in TapGestureRecognizer_Tappeds.
        /// </summary>
        private AudioPlayer player;
        /// <summary>
        /// Path of the most recent clip, overwritten by each play or Next handler before use.
        /// </summary>
        public string filePath;
        public int hobby_id;
        public string hobbyname;
        /// <summary>
        /// Clip length in seconds, set on release and shown in lbWavLength; Next_Clicked copies
        /// this field into applyData.
        /// </summary>
        public int voicelength = 0;
        public string IndividualResume = string.Empty;
        /// <summary>
        /// Makes UmengOnPageStart run only on the first appearance, while UmengOnPageEnd runs on
        /// every disappearance.
        /// </summary>
        bool isFirst = true;

        /// <summary>
        /// False only while a non-mobile recording runs: StartVoiceRecordings clears it,
        /// StopVoiceRecordings sets it, and the timer ends once it is true.
        /// </summary>
        private bool IsVoiceAudioStop = true;
        /// <summary>
        /// Milliseconds left before the non-mobile recording is stopped, counted down by 500 on
        /// each timer tick.
        /// </summary>
        private int VoiceAudioTiming = 0;
        /// <summary>
        /// In StartVoiceRecordings, 15 seconds becomes 15000 ms, which is 30 ticks of 500 ms.
        /// </summary>
        public static readonly int VOICE_AUDIO_TIMEOUT_SECOND = 15;  //最长录音时间

        /// <summary>
        /// Static, so it is shared by every instance of the page; it holds the looping
        /// animationView during mobile playback so the PlayComplete handler can stop it.
        /// </summary>
        private static AnimationView Animation = null;
        public BigGodVoicePage()
        {
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true);
            Dialogs = UserDialogs.Instance;
            BindingContext = viewModel = new EditInfoItemViewModel();

            // The 15-second total here is a literal rather than VOICE_AUDIO_TIMEOUT_SECOND, so
            // changing one does not change the other.
            recorder = new AudioRecorderService
            {
                StopRecordingAfterTimeout = true,  //在超时后操作此属性将自动停止录音
                TotalAudioTimeout = TimeSpan.FromSeconds(15), //音频录制的总超时
                AudioSilenceTimeout = TimeSpan.FromSeconds(5) //检测单个静音的超时
            };
        }

        /// <summary>
        /// Attached to AudioPlayer.FinishedPlaying in TapGestureRecognizer_Tappeds; shows a
        /// "playback finished" toast.
        /// </summary>
        void Finaliza_Player(object sender, EventArgs e)
        {
            CrossToastPopUp.Current.ShowToastMessage("播放完成");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Stops any platform playback when leaving the page, but only on iOS and Android.
            if(Device.OS== TargetPlatform.iOS||Device.OS==TargetPlatform.Android) DependencyService.Get<IMediaPlayerService>().stopPlay();
            // Removes all three subscriptions made in OnAppearing, so their handlers cannot show
            // alerts or push pages while this page is hidden.
            MessagingCenter.Unsubscribe<MessageService, bool>(this, "PlayComplete");
            MessagingCenter.Unsubscribe<UserService, string>(this, "setresult_godvoice");
            MessagingCenter.Unsubscribe<UserService, string>(this, "setuploadresult_godvoice");
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            TopBarTitle.Text = hobbyname;
            // Unsubscribing first keeps a single handler per message even if OnAppearing runs
            // twice without an OnDisappearing in between.
            MessagingCenter.Unsubscribe<UserService, string>(this, "setuploadresult_godvoice");
            MessagingCenter.Subscribe<UserService, string>(this, "setuploadresult_godvoice", (sender, arg) =>
            {
                // The upload result counts as a URL only when it is longer than 20 characters; an
                // empty or short string such as an error code takes the failure branch.
                if (arg.Length>20)
                {
                    DisplayAlert("setresult", "设置用户声音成功", "confirm"); 
                    applyData.hobby_voiceurl = arg;
                    // Neither DisplayAlert nor PushAsync is awaited, so the alert and the
                    // navigation proceed together.
                    Navigation.PushAsync(new BigGodDatumPage() { hobbyid = hobby_id,hobbyname=hobbyname,applyData= applyData });
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("设置用户声音失败");
                }
            });
            MessagingCenter.Unsubscribe<UserService, string>(this, "setresult_godvoice");
            MessagingCenter.Subscribe<UserService, string>(this, "setresult_godvoice", (sender, arg) =>
            {
                // Only the exact string "success" counts; any other value, including case
                // variants, shows the failure toast.
                if (arg == "success")
                {
                    DisplayAlert("setresult", "设置用户声音成功", "confirm"); 
                    Navigation.PushAsync(new BigGodDatumPage() { hobbyid = hobby_id, hobbyname = hobbyname, applyData = applyData });
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("设置用户声音失败");
                }
            });
            MessagingCenter.Unsubscribe<MessageService, bool>(this, "PlayComplete");
            // PlayComplete comes from MessageService, the type passed to startPlay in
            // TapGestureRecognizer_Tapped. The toast appears only when arg is true, but the
            // animation stops looping in either case.
            MessagingCenter.Subscribe<MessageService, bool>(this, "PlayComplete", (sender, arg) =>
            {
                if (arg) CrossToastPopUp.Current.ShowToastMessage("播放完成");
                //动画赋值
                if (Animation != null)
                {
                    Animation.Loop = false;
                    Animation = null;
                }
            });
            if (isFirst)
            {
                isFirst = false;
                DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
            }
        }

        /// <summary>
        /// Requests storage permission, then microphone permission, one after the other; being
        /// async void, its caller cannot await it.
        /// </summary>
        public async void CheckStorage()
        {
            await Helper.CheckPermissions(Permission.Storage);
            await Helper.CheckPermissions(Permission.Microphone);
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        //播放录音
        async void Btn_Player_Clicked(object sender, EventArgs e)
        {
            // Reads the path from the recorder and plays it through the player field; any
            // exception is shown in an alert.
            try
            {
                filePath = recorder.GetAudioFilePath();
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
        //下一步
        async void Next_Clicked(object sender, EventArgs e)
        {
            // playerLayout is visible only after a release handler finished a recording and until
            // BtnClear_Clicked hides it, so it marks that a clip exists.
            if (!playerLayout.IsVisible)
            {
                CrossToastPopUp.Current.ShowToastMessage("您没录音，请录音！");
                return;
            }
            // Debounce: a second tap within the helper's fast-click window is ignored.
            if (Helper.IsFastClick())
            {
                return;
            }
            try
            {
                if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
                {
                    filePath = DependencyService.Get<IMediaPlayerService>().GetFileName();
                }
                else
                {
                    filePath = recorder.FilePath;
                }

                // An empty URL means the upload failed; that branch ends silently with no message.
                string file_url = await Upload.PutFile(filePath);
                if (file_url != "")
                {
                    int voiceLength = 0;
                    // The Android duration is treated as milliseconds and integer-divided, e.g.
                    // 7400 becomes 7; the iOS value is taken as seconds as is.
                    if (Device.OS == TargetPlatform.Android)
                    {
                        voiceLength = await DependencyService.Get<IMediaPlayerService>().GetDuration() / 1000;
                    }
                    else if (Device.OS == TargetPlatform.iOS)
                    {
                        voiceLength = await DependencyService.Get<IMediaPlayerService>().GetDuration();
                    }
                    else
                    {
                        voiceLength = Helper.GetVoiceDuration(filePath);
                    }
                    // Accepted lengths are 5 to 15 seconds inclusive: 4 is rejected as too short,
                    // 15 passes, 16 is rejected as too long.
                    if (voiceLength < 5)
                    {
                        CrossToastPopUp.Current.ShowToastMessage("上传语音太短，请上传超过5秒语音");
                        return;
                    }
                    else if (voiceLength > 15)
                    {
                        CrossToastPopUp.Current.ShowToastMessage("上传语音太长，请上传在15秒范围的语音");
                        return;
                    }
                    applyData.hobby_voiceurl = file_url;
                    applyData.hobby_voice_length = voicelength;
                    await Navigation.PushAsync(new BigGodDatumPage() { hobbyid = hobby_id, hobbyname = hobbyname, applyData = applyData,IndividualResume= IndividualResume });
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erro", ex.Message, "OK");
            }
        }
        /// <summary>
        /// Non-mobile stop: stops the recorder only if it is recording, toasts by whether a file
        /// path exists, and always sets IsVoiceAudioStop so the countdown timer ends on its next
        /// tick.
        /// </summary>
        private async Task StopVoiceRecordings()
        {
            if (recorder.IsRecording)
            {
                await recorder.StopRecording(true);
                if (!String.IsNullOrEmpty(recorder.GetAudioFilePath()))
                {
                    CrossToastPopUp.Current.ShowToastMessage("录音结束");
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("没有语音信号");
                }
            }
            IsVoiceAudioStop = true;
            // Blocks the calling thread for 600 ms before the task completes.
            System.Threading.Thread.Sleep(600);
        }

        /// <summary>
        /// Starts the recorder, then ticks every 500 ms from 15000 ms. After 30 ticks the count
        /// reaches 0, a stop runs on the thread pool with its exceptions swallowed, and the
        /// callback returns false.
        /// </summary>
        private async Task StartVoiceRecordings()
        {
            await recorder.StartRecording();
            IsVoiceAudioStop = false;
            VoiceAudioTiming = VOICE_AUDIO_TIMEOUT_SECOND * 1000;
            bool IsVoiceAudioTimeout = false;
            Xamarin.Forms.Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                VoiceAudioTiming -= 500;
                IsVoiceAudioTimeout = VoiceAudioTiming <= 0;
                if (IsVoiceAudioTimeout)
                {
                    Task.Run(async () =>
                    {
                        try
                        {
                            await StopVoiceRecording();
                        }
                        catch (System.Exception ex)
                        {

                        }
                    });
                }

                // Returning false ends Device.StartTimer, either after a manual stop or at
                // timeout.
                return (!IsVoiceAudioStop && !IsVoiceAudioTimeout);
            });
        }
        /// <summary>
        /// Non-mobile press: a recording still running is stopped before a new one starts.
        /// </summary>
        async void Voice_Presseds()
        {
            try
            {
                if (!IsVoiceAudioStop)
                {
                    await StopVoiceRecording();
                }
                await StartVoiceRecording();
                CrossToastPopUp.Current.ShowToastMessage("录音中...");
            }
            catch
            {
                CrossToastPopUp.Current.ShowToastMessage("录音失败");
            }
        }
        /// <summary>
        /// Non-mobile release: stops the recording, swaps the layouts and measures the length from
        /// recorder.FilePath with Helper.GetVoiceDuration.
        /// </summary>
        async void Voice_Releaseds()
        {
            try
            {
                if (!IsVoiceAudioStop)
                {
                    await StopVoiceRecording();
                }
                CrossToastPopUp.Current.ShowToastMessage("录音完成");
                recorderLayout.IsVisible = false;
                voicelength = Helper.GetVoiceDuration(recorder.FilePath);
                lbWavLength.Text = voicelength.ToString();
                playerLayout.IsVisible = true;
            }
            catch
            {
                CrossToastPopUp.Current.ShowToastMessage("录音失败");
            }
        }

        /// <summary>
        /// Creates a new AudioPlayer on each tap and hooks Finaliza_Player, then plays
        /// recorder.FilePath if it is set.
        /// </summary>
        async void TapGestureRecognizer_Tappeds()
        {
            try
            {
                player = new AudioPlayer();
                player.FinishedPlaying += Finaliza_Player;
                //播放录音
                filePath = recorder.FilePath;
                if (filePath != null)
                {
                    player.Play(filePath);
                }
            }
            catch (Exception e)
            {
                await DisplayAlert("Erro", e.Message, "OK");
            }
        }

        /// <summary>
        /// Platform dispatch: iOS and Android call the platform service's startRecord directly;
        /// everything else goes through the AudioRecorderService path.
        /// </summary>
        async Task StartVoiceRecording()
        {
            if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
            {
                DependencyService.Get<IMediaPlayerService>().startRecord();
            }
            else
            {
                // This call is not awaited, so exceptions from the recorder do not reach this
                // method's caller's catch.
                StartVoiceRecordings();
            }
        }
        /// <summary>
        /// Same platform split as StartVoiceRecording; only the non-mobile branch has anything to
        /// await.
        /// </summary>
        async Task StopVoiceRecording()
        {
            if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
            {
                DependencyService.Get<IMediaPlayerService>().stopRecord();
            }
            else
            {
                await StopVoiceRecordings();
            }
        }
        /// <summary>
        /// When a permission is missing, the press only requests it and returns without recording,
        /// so the user must press again after granting. Storage is checked before microphone.
        /// </summary>
        async void Voice_Pressed(object sender, EventArgs e)
        {
            if (await Helper.CheckPermissionsOnly(Permission.Storage) != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
            {
                await Helper.CheckPermissions(Permission.Storage);
                return;
            }
            if (await Helper.CheckPermissionsOnly(Permission.Microphone) != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
            {
                await Helper.CheckPermissions(Permission.Microphone);
                return;
            }

            if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
            {
                try
                {
                    // This loading overlay stays up until Voice_Released hides it.
                    Dialogs.ShowLoading("录音中...", MaskType.Black);
                    StartVoiceRecording();
                }
                catch
                {
                    CrossToastPopUp.Current.ShowToastMessage("录音失败");
                }
            }
            else
            {
                Voice_Presseds();
            }
        }
        /// <summary>
        /// Uses the same permission checks as the press, but returns silently without requesting,
        /// since the press handler already asked.
        /// </summary>
        async void Voice_Released(object sender, EventArgs e)
        {
            if (await Helper.CheckPermissionsOnly(Permission.Storage) != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
            {
                return;
            }
            if (await Helper.CheckPermissionsOnly(Permission.Microphone) != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
            {
                return;
            }
            if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
            {
                // Not awaited; on mobile the stop is the synchronous platform call inside
                // StopVoiceRecording.
                StopVoiceRecording();
                try
                {
                    Dialogs.HideLoading();
                    CrossToastPopUp.Current.ShowToastMessage("录音完成");
                    recorderLayout.IsVisible = false;
                    // Duration is queried twice; a negative value skips the update and leaves the
                    // previous voicelength. Example: Android 9500 ms gives 9, iOS 9 stays 9.
                    if (await DependencyService.Get<IMediaPlayerService>().GetDuration() >= 0)
                    {
                        int voiceLength = await DependencyService.Get<IMediaPlayerService>().GetDuration();
                        if (Device.OS == TargetPlatform.iOS)
                        {
                            voicelength = voiceLength;
                        }
                        else
                        {
                            voicelength = voiceLength / 1000;
                        }
                    }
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
        /// Resets the UI to the recorder view and stops mobile playback; no file is removed here.
        /// </summary>
        private void BtnClear_Clicked(object sender, EventArgs e)
        {
            playerLayout.IsVisible = false;
            recorderLayout.IsVisible = true;
            if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
            {
                DependencyService.Get<IMediaPlayerService>().stopPlay();
            }
        }

        /// <summary>
        /// Mobile playback: the animation loops only when the shown length is not "0", and is
        /// stored in Animation so the PlayComplete handler can stop it. On an exception, the UI
        /// falls back to the recorder view.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
            {
                try
                {
                    if (!lbWavLength.Text.Trim().Equals("0"))
                    {
                        animationView.Loop = true;
                        animationView.Play();
                        Animation = animationView;
                    }
                    var err = string.Empty;
                    //播放录音
                    filePath = DependencyService.Get<IMediaPlayerService>().GetFileName();
                    // The platform service reports completion through a PlayComplete message from
                    // MessageService, which OnAppearing subscribes to.
                    DependencyService.Get<IMediaPlayerService>().startPlay<MessageService>(filePath, ref err);
                }
                catch (Exception ex)
                {
                    CrossToastPopUp.Current.ShowToastMessage("播放失败");
                    playerLayout.IsVisible = false;
                    recorderLayout.IsVisible = true;

                }
            }
            else
            {
                TapGestureRecognizer_Tappeds();
            }
        }
    }
}
