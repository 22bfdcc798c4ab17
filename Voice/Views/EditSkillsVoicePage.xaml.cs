/*
 * Lets the user replay an existing voice clip for a skill, record a new one and upload it, then
 * hands the uploaded path and its length in seconds back to the caller. On iOS and Android,
 * recording and playback go through the IMediaPlayerService dependency service. On other platforms
 * they use the Plugin.AudioRecorder recorder and player. The caller must set VoiceInfo, hobbyname,
 * hobby_id and ActionChangeVoiceInfo before the page appears. Visibility of recorderLayout versus
 * playerLayout marks the mode, and lbWavLength holds the clip length in seconds, which gates the
 * upload. Upload results arrive through the "setuploadresult_skillvoice" message, whose handler
 * writes voice_path back to ESPage and closes the page.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Voice.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Controls;
using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.AudioRecorder;
using Plugins.Toast;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System.IO;
using Xamarin.Forms.Internals;

namespace Voice.Views
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditSkillsVoicePage : ContentPage
    {
        #region 数据
        /// <summary>
        /// Holds the animation view that loops during native playback so the PlayComplete handler
        /// can stop it. It is static, so it is shared by every instance of the page.
        /// </summary>
        private static AnimationView Animation = null;
        public UserApplyAuditData applyData;
		private IUserDialogs Dialogs;

        EditSkillsVoiceViewModel viewModel;

        AudioRecorderService recorder;
        AudioPlayer player;
        public string filePath;
        public int hobby_id;
        public string hobbyname;
        public string voice_path;
        private string FromOtherfilePath;

        /// <summary>
        /// Receives (uploaded path, length in seconds) after an upload; it is invoked without a
        /// null check, so it must be set before uploading.
        /// </summary>
        public Action<Tuple<string, int>> ActionChangeVoiceInfo;

        /// <summary>
        /// True while no plugin recording is running; the countdown timer in StartVoiceRecording
        /// keeps ticking only while this is false.
        /// </summary>
        private bool IsVoiceAudioStop = true;

        public EditSkillsPage ESPage;
        /// <summary>
        /// Starting clip as (path, length in seconds); OnAppearing reads it without a null check.
        /// </summary>
        public Tuple<string, int> VoiceInfo;

        /// <summary>
        /// Used both as the recorder's total timeout and as the countdown start; MoreButton_Clicked
        /// checks the same 15-second upper bound with a literal.
        /// </summary>
        public static readonly int VOICE_AUDIO_TIMEOUT_SECOND = 15;
        /// <summary>
        /// Remaining recording time in milliseconds, counted down by the timer.
        /// </summary>
        private int VoiceAudioTiming = 0;
        /// <summary>
        /// Seconds measured by the native service in Voice_Released; it stays at its previous value
        /// when the reported duration is negative.
        /// </summary>
        private int voicelength = 0;
        /// <summary>
        /// Set once the record button is pressed; MoreButton_Clicked uploads only when it is true,
        /// otherwise it just closes the page.
        /// </summary>
        private bool IsOperate;
        #endregion
        /// <summary>
        /// Leaves viewModel, recorder, player and ESPage null, so the handlers that use them need
        /// the other constructor.
        /// </summary>
        public EditSkillsVoicePage()
        {
            InitializeComponent();
        }

        public EditSkillsVoicePage(EditSkillsPage pp)
        {
            this.IsVoiceAudioStop = true;
            InitializeComponent();
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true);
            this.BindingContext = viewModel = new EditSkillsVoiceViewModel();
            // Kept so the upload-result handler can write voice_path back to it. The recorder
            // below, used only off iOS and Android, stops by itself after 15 seconds in total or
            // after 5 seconds of silence.
            this.ESPage = pp;
            // 初始化
            recorder = new AudioRecorderService
            {
                StopRecordingAfterTimeout = true,
                TotalAudioTimeout = TimeSpan.FromSeconds(VOICE_AUDIO_TIMEOUT_SECOND),
                AudioSilenceTimeout = TimeSpan.FromSeconds(5),
            };

            player = new AudioPlayer();
            // Only the plugin player raises this; native playback completion arrives as the
            // PlayComplete message instead.
            player.FinishedPlaying += Finaliza_Player;
        }

        private void Finaliza_Player(object sender, EventArgs e)
        {
            CrossToastPopUp.Current.ShowToastMessage("播放完成");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Stops native playback and drops both subscriptions so a hidden page no longer reacts
            // to playback or upload messages.
            if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
            {

                DependencyService.Get<IMediaPlayerService>().stopPlay();

            }
            MessagingCenter.Unsubscribe<MessageService, bool>(this, "PlayComplete");
            MessagingCenter.Unsubscribe<UserService, string>(this, "setuploadresult_skillvoice");
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());

        }

        public async void CheckMicrophone()
        {
            // Asks for the microphone only when it is not yet granted; only an explicit Denied
            // answer shows the alert.
            var Permissionstatus = await CrossPermissions.Current.CheckPermissionStatusAsync<MicrophonePermission>();
            if (Permissionstatus != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionAsync<MicrophonePermission>();
                if (results == Plugin.Permissions.Abstractions.PermissionStatus.Denied)
                {
                    DisplayAlert("麦克风权限", "手机麦克风未授权，请授权后再进行操作！", "OK");
                    return;
                }


            }
        }
        protected override void OnAppearing()
        {
            // Dialogs is first assigned here, so Voice_Pressed relies on the page having appeared.
            Dialogs = UserDialogs.Instance;
            base.OnAppearing();
            this.TopBarTitle.Text = this.hobbyname;
            recorderLayout.IsVisible = false;
            lbWavLength.Text = VoiceInfo.Item2.ToString();

            // Playback uses this existing clip until BtnClear_Clicked sets it to an empty string.
            this.FromOtherfilePath = VoiceInfo.Item1;
            playerLayout.IsVisible = true;


            // Unsubscribing first keeps repeated appearances from registering the handler twice.
            MessagingCenter.Unsubscribe<UserService, string>(this, "setuploadresult_skillvoice");
            MessagingCenter.Subscribe<UserService, string>(this, "setuploadresult_skillvoice", (sender, arg) =>
            {
                // Any result of 20 characters or fewer counts as a failure; a longer one is stored
                // as ESPage's voice path before the page closes.
                if (arg.Length > 20)
                {
                    CrossToastPopUp.Current.ShowToastMessage("设置用户声音成功");

                    ESPage.voice_path = arg;

                    Navigation.PopAsync();

                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("设置用户声音失败");
                }
            });
            MessagingCenter.Unsubscribe<MessageService, bool>(this, "PlayComplete");
            

            // The native player sends this with the MessageService sender type that startPlay is
            // called with; true shows the finished toast, and either value stops the looping
            // animation.
            MessagingCenter.Subscribe<MessageService, bool>(this, "PlayComplete", (sender, arg) => 
            {
                if (arg == true)
                {
                    CrossToastPopUp.Current.ShowToastMessage("播放完成");


                }
                if (Animation != null)
                {
                    Animation.Loop = false;
                    Animation = null;
                }
            });
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());

            
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        async void BtnPlayer_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Plays the plugin recorder's last file; when nothing has been recorded the path
                // is null and nothing plays.
                filePath = recorder.FilePath;
                if (filePath != null)
                    player.Play(filePath);


            }
            catch (Exception ee)
            {
                await DisplayAlert("Erro", ee.Message, "OK");
            }
        }
        /// <summary>
        /// Same plugin playback as BtnPlayer_Clicked, called from TapGestureRecognizer_Tapped on
        /// platforms other than iOS and Android.
        /// </summary>
        async void TapGestureRecognizer_Tappeds()
        {
            try
            {

                filePath = recorder.FilePath;

                if (filePath != null)

                    player.Play(filePath);
            }

            catch (Exception ee)

            {
                await DisplayAlert("Erro", ee.Message, "OK");

            }

        }

        /// <summary>
        /// 播放录音
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
            {
                try
                {
                    // After BtnClear_Clicked empties FromOtherfilePath, the file from the native
                    // recorder is played instead of the starting clip.
                    if (FromOtherfilePath != "")
                    {
                        filePath = FromOtherfilePath;
                    }
                    else
                    {
                        filePath = DependencyService.Get<IMediaPlayerService>().GetFileName();//MP3文件

                    }
                    // The animation starts only when the length label is not "0"; playback is
                    // still attempted either way.
                    if (lbWavLength.Text.Trim().Equals("0"))
                    {

                    }
                    else
                    {
                        animationView.Loop = true;
                        animationView.Play();
                        Animation = animationView;
                    }
             
                    string talkid = string.Empty;
                    DependencyService.Get<IMediaPlayerService>().startPlay<MessageService>(filePath, ref talkid);

                }
                catch (Exception)
                {
                    // On failure the page switches to the recorder layout so the user can record
                    // again.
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

        /// <summary>
        /// Counts down from 15 × 1000 = 15000 ms, subtracting 500 ms per 500 ms tick. After 30
        /// ticks the count reaches 0 and the recording is stopped on a background task. The timer
        /// callback returns false to end the timer once recording is stopped or timed out.
        /// </summary>
        async Task StartVoiceRecording()
        {
            await recorder.StartRecording();

            IsVoiceAudioStop = false;
            VoiceAudioTiming = Convert.ToInt32(VOICE_AUDIO_TIMEOUT_SECOND * 1000);
            Boolean IsVoiceAudioTimeout = false;
            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                VoiceAudioTiming = Convert.ToInt32(VoiceAudioTiming - 500);
                IsVoiceAudioTimeout = VoiceAudioTiming <= 0;
                if (IsVoiceAudioTimeout)
                {
                    // Exceptions from stopping here are swallowed; the recorder's own
                    // TotalAudioTimeout also ends the recording.
                    Task.Run(async () =>
                    {
                        try
                        {
                            await StopVoiceRecording();
                        }
                        catch (Exception e)
                        {
                        }
                    });
                }
                return !IsVoiceAudioStop && !IsVoiceAudioTimeout;
            });
        }

        async Task StopVoiceRecording()
        {
            if (recorder.IsRecording)
            {
                await recorder.StopRecording(true);

                // An empty file path after stopping is reported as no voice signal.
                if (!string.IsNullOrEmpty(recorder.GetAudioFilePath()))
                {
                    CrossToastPopUp.Current.ShowToastMessage("录音结束");
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("没有语音信号");
                }
            }
            IsVoiceAudioStop = true;
            // Blocks the calling thread for 600 ms before returning to the caller.
            System.Threading.Thread.Sleep(600);
        }

        async void Voice_Presseds()
        {
            try
            {
                // Stops a running recording first, so a second press restarts recording instead of
                // overlapping it.
                if (!IsVoiceAudioStop)
                {
                    await StopVoiceRecording();
                }
                await StartVoiceRecording();
                CrossToastPopUp.Current.ShowToastMessage("录音中...");


            }
            catch (Exception ee)
            {
                CrossToastPopUp.Current.ShowToastMessage("录音失败");
            }
        }
        /// <summary>
        /// On iOS and Android this shows a loading overlay and starts the native recorder;
        /// elsewhere it uses the plugin recorder. IsOperate is set even when starting fails.
        /// </summary>
        private async void Voice_Pressed(object sender, EventArgs e)
        {
            if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
            {
                try
                {
                    Dialogs.ShowLoading("录音中...", MaskType.Gradient);
                    DependencyService.Get<IMediaPlayerService>().startRecord();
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

                CrossToastPopUp.Current.ShowToastMessage("录音完成");

                recorderLayout.IsVisible = false;
                // The label takes the plugin file's duration, which MoreButton_Clicked later
                // parses as whole seconds.
                lbWavLength.Text = (Helper.GetVoiceDuration(recorder.FilePath)).ToString();


                playerLayout.IsVisible = true;
            }
            catch (Exception ee)
            {
                CrossToastPopUp.Current.ShowToastMessage("录音失败");
            }
        }
        private async void Voice_Released(object sender, EventArgs e)
        {
            if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
            {
                DependencyService.Get<IMediaPlayerService>().stopRecord();

                try
                {
                    Dialogs.HideLoading();
                    CrossToastPopUp.Current.ShowToastMessage("录音完成");

                    recorderLayout.IsVisible = false;


                    // GetDuration is queried with an empty path, so the native service reports its
                    // own last recording; a negative value leaves voicelength unchanged.
                    if (await DependencyService.Get<IMediaPlayerService>().GetDuration("") >= 0)
                    {
                        int duration;
                        // iOS reports seconds, while the other branch reports milliseconds and
                        // uses integer division, so 7450 ms becomes 7 s.
                        if (Device.OS == TargetPlatform.iOS)
                        {
                            duration = await DependencyService.Get<IMediaPlayerService>().GetDuration("");
                            voicelength = Convert.ToInt32(duration);

                        }
                        else
                        {
                            duration = await DependencyService.Get<IMediaPlayerService>().GetDuration("");

                            voicelength = Convert.ToInt32(duration / 1000);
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
        private async void BtnClear_Clicked(object sender, EventArgs e)
        {
            // Both storage and microphone permissions must be granted; otherwise the page returns
            // silently without changing mode.
            var status = await Helpers.Helper.CheckPermissions(Permission.Storage);

            if (status != PermissionStatus.Granted)
            {

                return;
            }
            var status2 = await Helpers.Helper.CheckPermissions(Permission.Microphone);

            if (status2 != PermissionStatus.Granted)
            {

                return;
            }
            Device.BeginInvokeOnMainThread(() => {
                // Clearing the starting path makes later playback use the new recording; the page
                // switches to the recorder layout and stops any native playback.
                FromOtherfilePath = "";
                playerLayout.IsVisible = false;
                recorderLayout.IsVisible = true;
                if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
                {

                    DependencyService.Get<IMediaPlayerService>().stopPlay();

                }
            });

        }

        async void MoreButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // A visible recorder layout means no clip is loaded or recorded yet.
                if (recorderLayout.IsVisible)
                {
                    CrossToastPopUp.Current.ShowToastMessage("未录音，请录音！");
  
                    return;
                }
                // The length must be 5 to 15 seconds inclusive: "4" and "16" are rejected, while
                // "5" and "15" pass. Non-numeric text throws and is shown in the catch alert.
                if (Convert.ToInt32(lbWavLength.Text) < 5)
                {
                    CrossToastPopUp.Current.ShowToastMessage("上传语音太短，请上传超过5秒语音");

                    return;
                }
                if (Convert.ToInt32(lbWavLength.Text) > 15)
                {
                    CrossToastPopUp.Current.ShowToastMessage("上传语音太长，请上传在15秒范围的语音");

                    return;
                }


                if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
                {
                    // Without a new recording on this visit, the existing clip is kept and the
                    // page simply closes.
                    if (IsOperate == true)
                    {
                        filePath = DependencyService.Get<IMediaPlayerService>().GetFileName();


                        // Uploads the native recorder's file. The returned path goes to the
                        // callback and the view model, and this branch does not close the page;
                        // closing happens only in the setuploadresult_skillvoice handler.
                        var returnpath = await Upload.PutFile(filePath);
                        viewModel.voicepath = returnpath;
                        viewModel.voicelength = voicelength;
                        viewModel.hobby_id = hobby_id;


                        ActionChangeVoiceInfo.Invoke(Tuple.Create(returnpath, voicelength));

                        viewModel.EditGodVoicePathCommand.Execute(null);

                    }
                    else
                    {
                        CrossToastPopUp.Current.ShowToastMessage("设置用户声音成功");
                        this.Navigation.PopAsync();
                    }
                    return;
                }
                else
                {
                    if (IsOperate != true)
                    {
                        CrossToastPopUp.Current.ShowToastMessage("设置用户声音成功");
                        this.Navigation.PopAsync();
                        return;
                    }
                    filePath = recorder.FilePath;
                    Random rd = new Random();
                    var extension = Path.GetExtension(filePath) ?? string.Empty;
                    // The remote name is a year-month folder in yyyyMM form, then the UTC file
                    // time, a random number and the local file's extension.
                    var returnpath = await Upload.PutFile(DateTime.Now.ToString("yyyyMM") + "/" + DateTime.Now.ToFileTimeUtc().ToString() + rd.Next().ToString() + extension, filePath);
                    // This path reads the length from the label, unlike the iOS and Android path,
                    // which reports voicelength.
                    int stamp = Convert.ToInt32(lbWavLength.Text);
                    viewModel.voicepath = returnpath;
                    viewModel.voicelength = stamp;
                    viewModel.hobby_id = hobby_id;

                    ActionChangeVoiceInfo.Invoke(Tuple.Create(returnpath, stamp));

                    viewModel.EditGodVoicePathCommand.Execute(null);
                }



            }
            catch (Exception ee)
            {
                await DisplayAlert("Erro", ee.Message, "OK");
            }
        }       
    }
}
