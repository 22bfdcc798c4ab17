/*
 * Drives a multi-step skill application page: accept the agreement, pick a skill, fill in an
 * image, a description and a voice recording, then see a confirmation panel. Each step is a panel
 * (godprotocol, selectskills, kills, submitinfo, endkills) whose visibility the tap handlers and
 * message handlers switch. The answers are gathered into applyData, which is handed to the view
 * model just before its submit command runs. Results from other components arrive through
 * MessagingCenter subscriptions made in OnAppearing. Playback goes through PcRecorder, whose
 * completion event drives SetAnimationStatus.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Models;
using Voice.ViewModels;
using FFImageLoading;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Voice.Controls;
using Plugin.AudioRecorder;
using Voice.Controls.Touch;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MySkillsAddPage : ContentPage
    {
        /// <summary>
        /// Application record filled across the steps: image URL in Img_Tapped, voice URL and
        /// length from the "sound" message, and skill id, name and description in ThreeNext_Tapped.
        /// It is replaced by an empty record when step one is passed.
        /// </summary>
        private UserApplyAuditData applyData;
        /// <summary>
        /// Platform recorder used for playback, stopping playback and the microphone check.
        /// </summary>
        private IPcRecorder PcRecorder;
        /// <summary>
        /// Binding context; it runs the hobby, audit-check and submit commands. _viewModel supplies
        /// the Items that TwoNext_Tapped searches by skill name.
        /// </summary>
        MySkillsAddViewModel viewModel;
        ApplyBigGodViewModel _viewModel;
        /// <summary>
        /// Skill chosen in SelectGame_Tapped; stays null until a skill is tapped.
        /// </summary>
        private HobbyData hb;
        /// <summary>
        /// Local recording service used only by StartVoiceRecording and StopVoiceRecording.
        /// </summary>
        private AudioRecorderService recorder;
        private AudioPlayer player;
        public string filePath;
        private string outputFolder = "";
        private string outputFilePath = "D:\\aaa.wav";
        private bool closing;
        public int issetid = 0;
        public WordsLibrary libraryBlockWord;
        public ContentCheck checkBlockWord;
        /// <summary>
        /// Name and id of the selected skill, copied from hb for the check in TwoNext_Tapped; empty
        /// and 0 until a skill is tapped.
        /// </summary>
        private string hbname = string.Empty;
        private int hbid;
        /// <summary>
        /// Re-entry guard for Img_Tapped while the picker or upload is running; released on cancel,
        /// on failure, or two seconds after a successful upload.
        /// </summary>
        private bool IsFirstSelectImg;
        /// <summary>
        /// Milliseconds of recording left, lowered by 500 on each timer tick.
        /// </summary>
        private int VoiceAudioTiming;
        /// <summary>
        /// True whenever no recording is running; setting it ends the countdown timer.
        /// </summary>
        private bool IsVoiceAudioStop = true;

        public MySkillsAddPage()
        {
            // NewInstance gives the page its own recorder object rather than the shared one, so
            // its event subscription and Stop calls belong to this page.
            PcRecorder = DependencyService.Get<IPcRecorder>(DependencyFetchTarget.NewInstance);
            InitializeComponent();

            applyData = new UserApplyAuditData();
            BindingContext = viewModel = new MySkillsAddViewModel();
            _viewModel = new ApplyBigGodViewModel();

            // Directory.CreateDirectory does nothing if the folder already exists, so building the
            // page again is harmless.
            this.outputFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Programs), "NAudio");
            System.IO.Directory.CreateDirectory(outputFolder);
            this.outputFilePath = System.IO.Path.Combine(outputFolder, "recorded.wav");
            // Recording ends on its own after VOICE_AUDIO_TIMEOUT_SECOND seconds in total or after
            // 5 seconds of silence.
            recorder = new AudioRecorderService
            {
                StopRecordingAfterTimeout = true,
                TotalAudioTimeout = TimeSpan.FromSeconds(VOICE_AUDIO_TIMEOUT_SECOND),
                AudioSilenceTimeout = TimeSpan.FromSeconds(5)
            };


            // Sensitive-word checker built from the blocked-word list kept in settings;
            // ThreeNext_Tapped uses it to reject or clean the description.
            libraryBlockWord = new WordsLibrary(Helpers.Settings.BlockWord);
            checkBlockWord = new ContentCheck(libraryBlockWord);
        }

        private void Finaliza_Player(object sender, EventArgs e)
        {
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Stopping playback and detaching the handler keeps a late completion event from
            // touching a page that has left; the other subscriptions are reset on the next
            // OnAppearing.
            PcRecorder.Stop();
            PcRecorder.IsCompletePlay -= SetAnimationStatus;
            MessagingCenter.Unsubscribe<MySkillsAddViewModel, bool>(this, "checkhobbyauditres");
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Paired with the removal in OnDisappearing so the handler is attached once per
            // appearance.
            PcRecorder.IsCompletePlay += SetAnimationStatus;
            // Users without a bound identity are sent to BindIDPage, but the rest of this method
            // still runs.
            if (!Helpers.Settings.HasIdenty)
            {
                WPFHelper.InitMain(typeof(BindIDPage)).GetOnAppearing();
            }

            viewModel.GetHobbyCommand.Execute(false);

            SqlDB db = new SqlDB();
            db.GetUserInfo();
            // Fills _viewModel.Items, which TwoNext_Tapped searches.
            _viewModel.LoadItemsCommand.Execute(null);

            
            // Each subscription is removed before it is added, so repeated appearances never
            // register a handler twice; this handler is empty.
            MessagingCenter.Unsubscribe<MySkillsAddViewModel, int>(this, "getidbase");
            MessagingCenter.Subscribe<MySkillsAddViewModel, int>(this, "getidbase", (sender, arg) =>
            {

            });
            
            MessagingCenter.Unsubscribe<MySkillsAddPage, string>(this, "setresult");
            // "success" reveals the final panel (endkills); any other value shows an alert and
            // leaves the panels as they are.
            MessagingCenter.Subscribe<MySkillsAddPage, string>(this, "setresult", (sender, arg) =>
            {
                if (arg == "success")
                {
                    godprotocol.IsVisible = false;
                    selectskills.IsVisible = true;
                    kills.IsVisible = false;
                    submitinfo.IsVisible = false;
                    endkills.IsVisible = true;
                }
                else
                {
                    Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "技能申请已存在"));
                }

            });
            MessagingCenter.Unsubscribe<MySkillsAddPage, Dictionary<string, string>>(this, "sound");
            // The dictionary must hold "fileurl" and "filelength"; a missing key throws
            // KeyNotFoundException and "12" becomes 12. The record prompt is swapped for the
            // playback view and both labels show the length.
            MessagingCenter.Subscribe<MySkillsAddPage, Dictionary<string, string>>(this, "sound", (sender, arg) =>
            {

                applyData.hobby_voiceurl = arg["fileurl"];
                applyData.hobby_voice_length = Convert.ToInt32(arg["filelength"]);

                Before_Voice.IsVisible = false;
                After_Voice.IsVisible = true;
                lbWavLength.Text = applyData.hobby_voice_length.ToString();
                Before_Voice.Text = applyData.hobby_voice_length.ToString();
                ModifyVoice.IsVisible = true;

            });

            MessagingCenter.Unsubscribe<MySkillsAddViewModel, bool>(this, "checkhobbyauditres");
            // True means an application for this skill is already under audit, and the alert's OK
            // returns to the list page through PageResult. False opens the details step with
            // imgMaterial shown.
            MessagingCenter.Subscribe<MySkillsAddViewModel, bool>(this, "checkhobbyauditres", (sender, arg) =>
            {
                if (arg)
                {
                    AlertPopPage page = new AlertPopPage("MessageBox_OK", "","该技能正在审核中");
                    // Removing before adding keeps PageResult attached only once to this alert.
                    page.Result -= PageResult;
                    page.Result += PageResult;
                    Navigation.PushModalAsync(page);
                }
                else
                {
                    godprotocol.IsVisible = false;
                    selectskills.IsVisible = true;
                    kills.IsVisible = false;
                    submitinfo.IsVisible = true;
                    endkills.IsVisible = false;
                    imgMaterial.IsVisible = true;
                }
            });

            MessagingCenter.Unsubscribe<Voice.ViewModels.MySkillsAddViewModel, string>(this, "hbegpic");
            MessagingCenter.Subscribe<Voice.ViewModels.MySkillsAddViewModel, string>(this, "hbegpic", (sender, arg) =>
            {
                this.imgSkill.Source = arg;
                

            });
        }

        /// <summary>
        /// Only a confirmed (true) result leaves for MySkillsListPage.
        /// </summary>
        private void PageResult(object obj,bool result)
        {
            if (result)
            {
                WPFHelper.InitMain(typeof(MySkillsListPage)).GetOnAppearing();
            }
        }

        #region 播放语音控制动画
        /// <summary>
        /// Raised when PcRecorder finishes playing. It stops a running animation and clears
        /// Animation so the next tap starts a new one; the flag argument is not read.
        /// </summary>
        public void SetAnimationStatus(bool IsCompletePlay)
        {
            if (Animation != null)
            {
                if (Animation.IsPlaying)
                {
                    Animation.PlaybackFinished();
                    Animation = null;
                    return;
                }
            }
        }
        #endregion

        #region 步骤一的下一步
        /// <summary>
        /// Without the agreement box checked the tap does nothing. Passing clears any earlier
        /// answers by starting a new applyData.
        /// </summary>
        private void OneNext_Tapped(object sender, EventArgs e)
        {
            if (check.IsChecked)
            {
                godprotocol.IsVisible = false;
                selectskills.IsVisible = true;
                kills.IsVisible = true;
                submitinfo.IsVisible = false;
                endkills.IsVisible = false;
                applyData = new UserApplyAuditData();
            }
        }
        #endregion

        #region 步骤二的下一步
        /// <summary>
        /// A selected skill whose name matches an existing item with status_num other than 3 sends
        /// the user to the list page. With no match, or status 3, the id goes to CheckHobbyCommand,
        /// whose answer comes back on "checkhobbyauditres".
        /// </summary>
        private void TwoNext_Tapped(object sender, EventArgs e)
        {
            for (int i = 0; i < _viewModel.Items.Count; i++)
            {
                if (_viewModel.Items[i].hb_name.Equals(hbname))
                {
                    if (_viewModel.Items[i].status_num != 3)
                    {
                        WPFHelper.InitMain(typeof(MySkillsListPage)).GetOnAppearing();
                        return;
                    }
                }
            }
            viewModel.hb_id = hbid;
            viewModel.CheckHobbyCommand.Execute(null);
        }
        #endregion
        #region 步骤三的下一步
        /// <summary>
        /// Checks run in order: image, description, length, sensitive words, selected skill and
        /// recording. The first one that fails shows an alert and returns. Any playback is stopped
        /// first.
        /// </summary>
        private void ThreeNext_Tapped(object sender, EventArgs e)
        {
            PcRecorder.Stop();

            //判断图片是否选择
            if (string.IsNullOrEmpty(applyData.hobby_imgurl))
            {
                Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "请填上传技能图"));
                return;
            }

            //判断简介是否为空
            if (string.IsNullOrEmpty(aboutedittext.Text))
            {
                Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "请填写简介"));
                return;
            }

            //判断是否 不超过50 字符串
            if (!string.IsNullOrEmpty(aboutedittext.Text) && aboutedittext.Text.Length > 51)
            {
                Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "您填写的简介超过50字数，请修改"));
                return;
            }
            imgAudit.IsVisible = true;
            string desc = aboutedittext.Text;
            // Any sensitive word found blocks submission; otherwise the text from
            // SensitiveWordsReplace is what gets stored.
            List<string> st = checkBlockWord.FindSensitiveWords(desc);

            if (st != null && st.Count > 0)
            {
                Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "包含非法字符，请修改"));
                return;
            }
            string newdesc = checkBlockWord.SensitiveWordsReplace(desc);
            // hb is set only when a skill is tapped in step two; without one there is nothing to submit.
            if (hb == null)
            {
                Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "请选择技能"));
                return;
            }
            // hb_id is parsed with int.Parse outside the try, so a non-numeric id throws
            // FormatException here.
            applyData.hb_id = int.Parse(hb.hb_id);
            applyData.hb_name = hb.hb_name;
            applyData.hobby_desc = newdesc;

            try
            {
                applyData.hobby_desc = newdesc;//简介

                int getfromuserid = 0;
                // A null invite code counts as "0", and text that is not an integer leaves 0. For
                // example "123" gives 123 and "abc" gives 0.
                if (Helpers.Helper.IsInteger(lbInviteCode.Text == null ? "0" : lbInviteCode.Text))
                {
                    getfromuserid = int.Parse(lbInviteCode.Text == null ? "0" : lbInviteCode.Text);
                }
                viewModel.from_user_id = getfromuserid;//用户邀请码

                // The view model gets the record before the voice check, so an early return still
                // leaves it assigned.
                viewModel.applyData = applyData;


                //语音录制
                if (string.IsNullOrEmpty(applyData.hobby_voiceurl))
                {
                    Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "请上传录音"));
                    return;
                }

                // Submission is done by the view model command once every check has passed.
                viewModel.EditGodDescAllCommand.Execute(null);
            }
            catch
            {

            }


        }
        #endregion
        #region 步骤四的下一步
        /// <summary>
        /// Shows the agreement panel again and pushes a fresh instance of this page, which starts
        /// its own empty record.
        /// </summary>
        private void FourNext_Tapped(object sender, EventArgs e)
        {
            godprotocol.IsVisible = true;
            selectskills.IsVisible = false;
            Navigation.PushAsync(new MySkillsAddPage());
           
        }
        #endregion

        #region 选中技能
        /// <summary>
        /// The tap parameter is the skill's HobbyData. Every item in each group's FlexLayout (the
        /// second child of each StackLayout in slGameList) is dimmed to 0.4, then the tapped item
        /// is set to 1. Any other child layout throws InvalidCastException.
        /// </summary>
        private void SelectGame_Tapped(object sender, EventArgs e)
        {
            hb = (HobbyData)((TappedEventArgs)e).Parameter;

            //布局
            var stack = slGameList.Children;
            for (int i = 0; i < stack.Count; i++)
            {
                var fl = ((StackLayout)stack[i]).Children[1];
                var f = ((FlexLayout)fl).Children;
                foreach (StackLayout item in f)
                {
                    item.Opacity = 0.4;
                }
            }
            hbname = hb.hb_name;
            hbid = Convert.ToInt32(hb.hb_id);
            //选中的状态
            ((StackLayout)sender).Opacity = 1;


        }
        #endregion
        private void Select_Tapped(object sender, EventArgs e)
        {
        }
        #region 选择音频
        /// <summary>
        /// Stops playback, then opens the recording popup if a microphone exists, or else shows the
        /// no-microphone alert.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            PcRecorder.Stop();
            if (PcRecorder.HasMic())
            {
                RecordPopPage p = new RecordPopPage();
                p.ContentName = "MySkillsAddPage";
                Navigation.PushModalAsync(p);
            }
            else
            {
                Navigation.PushModalAsync(new AlertPopPage("NULLVOICE_CONFIRM", "", ""));
            }
        }
        #endregion
        #region 选择图片
        private async void Img_Tapped(object sender, EventArgs e)
        {
            // A second tap while a pick or upload is running is ignored.
            if (IsFirstSelectImg) return;
            string[] fileTypes = new string[]
            {

            "JPEG files (*.jpg)|*.jpg",
             "PNG files (*.png)|*.png"
            };

            try
            {
                FileData imgfile = null;
                if (!IsFirstSelectImg)
                {
                    IsFirstSelectImg = true;
                    imgfile = await CrossFilePicker.Current.PickFile(fileTypes);
                }

                if (imgfile == null)
                {
                    IsFirstSelectImg = false;
                    return;
                }

                var filePath = imgfile.FilePath;

                var text = Encoding.UTF8.GetString(imgfile.DataArray);


                ///// Upload 上传图片

                Random r = new Random();
                var file_type = System.IO.Path.GetExtension(imgfile.FilePath) ?? "";
                // The remote name is a yyyyMM folder, then UTC file-time ticks, a random integer
                // and the original extension, so two uploads in the same tick still differ.
                var remotepath = await Upload.PutFile(DateTime.Now.ToString("yyyyMM") + "/"
                    + DateTime.Now.ToFileTimeUtc().ToString() + r.Next().ToString() + file_type, filePath);
                // A null path means the upload failed; the guard flag is released so the user can
                // try again.
                if (remotepath == null)
                {
                    IsFirstSelectImg = false;
                    Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "技能图上传失败"));
                    return;
                }


                imgSkill.Source = new Uri(remotepath);
                imgSkill.IsVisible = true;

                applyData.hobby_imgurl = remotepath;

                // The guard is released two seconds later on a background continuation, so taps in
                // that window are ignored.
                Task.Delay(2000).ContinueWith(t =>
                {
                    IsFirstSelectImg = false;
                });
            }
            catch (Exception ex)
            {
                // Any exception from picking or uploading releases the guard and shows the
                // upload-failure alert.
                Console.WriteLine("Exception choosing file: " + ex.ToString());
                IsFirstSelectImg = false;
                Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "技能图上传失败"));
            }
        }
        #endregion

        #region 关闭窗口
        private void BtnClose(object sender, EventArgs e)
        {
            // Closing and minimizing go through the platform IWPF service with this page.
            DependencyService.Get<IWPF>().Close("我的设置", this, true, false);
        }
        #endregion
        #region 最小化窗口
        private void BtnMin(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Mini("我的设置", this, true, false);
        }
        #endregion
        private void MyGod_Tapped(object sender, EventArgs e)
        {
        }
        #region 语音录制计时
        /// <summary>
        /// Starts the recorder, then counts down from VOICE_AUDIO_TIMEOUT_SECOND * 1000 ms in 500
        /// ms ticks; a 30-second limit gives 30000 ms and 60 ticks.
        /// </summary>
        private async Task StartVoiceRecording()
        {
            await this.recorder.StartRecording();
            IsVoiceAudioStop = false;
            VoiceAudioTiming = VOICE_AUDIO_TIMEOUT_SECOND * 1000;
            bool IsVoiceAudioTimeout = false;
            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                VoiceAudioTiming -= 500;
                IsVoiceAudioTimeout = VoiceAudioTiming <= 0;

                if (IsVoiceAudioTimeout)
                {
                    // The stop runs on the thread pool because StopVoiceRecording blocks its
                    // thread for 600 ms.
                    Task.Run(async () =>
                    {
                        try
                        {
                            await this.StopVoiceRecording();
                        }
                        catch (Exception ex)
                        {

                        }
                    });
                }

                // Returning false ends the Device timer, so ticking goes on only while recording
                // is running and time remains.
                return IsVoiceAudioStop == false && IsVoiceAudioTimeout == false;
            });
        }
        #endregion

        #region 停止录音
        /// <summary>
        /// Stops only a running recording, but always marks recording as stopped and then blocks
        /// the calling thread for 600 ms.
        /// </summary>
        private async Task StopVoiceRecording()
        {
            if (this.recorder.IsRecording)
            {
                await this.recorder.StopRecording(true);

                this.recorder.GetAudioFilePath();
            }
            IsVoiceAudioStop = true;
            System.Threading.Thread.Sleep(600);
        }
        #endregion

        #region 显示语音录音录音
        /// <summary>
        /// With a recording present and a nonzero length, a tap toggles playback. Without one, the
        /// tap opens the recording popup in the same way as TapGestureRecognizer_Tapped.
        /// </summary>
        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            if (ModifyVoice.IsVisible)
            {
                if (!lbWavLength.Text.Trim().Equals("0"))
                {
                    // A tap plays the file with its animation; a tap while it plays stops both.
                    if (!animationView.IsPlaying)
                    {
                        Animation = animationView;
                        animationView.Play();
                    }
                    else
                    {
                        animationView.PlaybackFinished();
                        Animation = null;
                        PcRecorder.Stop();
                        return;
                    }
                    // Reached only on the start branch; the end of playback calls
                    // SetAnimationStatus.
                    PcRecorder.PlayFile<MySkillsAddPage>(applyData.hobby_voiceurl);
                }
            }
            else
            {
                if (PcRecorder.HasMic())
                {
                    RecordPopPage p = new RecordPopPage();
                    p.ContentName = "MySkillsAddPage";
                    Navigation.PushModalAsync(p);
                }
                else
                {
                    Navigation.PushModalAsync(new AlertPopPage("NULLVOICE_CONFIRM", "", ""));
                }
            }


        }

        #endregion

        private void aboutedittext_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Shows the current length over 50; for example 12 characters gives "12/50".
            this.TextSum.Text = ((Editor)sender).Text.Length.ToString() + "/50";
        }


        private void TouchEffect_TouchAction(object sender, TouchActionEventArgs args)
        {
            // Pressing shows imgsl only while no skill image is shown, and leaving hides it again.
            if (args.Type == TouchActionType.Pressed)
            {
                if (!imgSkill.IsVisible)
                {
                    imgsl.IsVisible = true;
                }
            }
            else if (args.Type == TouchActionType.Exited)
            {
                imgsl.IsVisible = false;
            }
        }
    }
}
