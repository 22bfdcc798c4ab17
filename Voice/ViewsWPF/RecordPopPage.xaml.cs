/*
 * A popup that records a short audio clip through the platform recorder from DependencyService,
 * plays it back, uploads it and hands the uploaded name and length to the page named in
 * ContentName through MessagingCenter. The recorder reports progress by calling GetCurrTime
 * through the GetCurrTimes delegate, which updates the timer label and may end recording itself.
 * The handlers move the page through its states by switching which of the five button containers
 * are visible: start, then stop, then reset, play and confirm. LocalFileName is filled by the stop
 * callback and is what confirm uploads in local mode.
 */
using System;
using System.Threading.Tasks;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Voice;
using Voice.Controls;
using System.Collections.Generic;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecordPopPage : PopupPage
    {
        private IPcRecorder PcRecorder = DependencyService.Get<IPcRecorder>();

        /// <summary>
        /// Holds GetCurrTime so the same delegate can be passed to StartRec; its parameters are the
        /// formatted time, elapsed seconds, whether recording (not playback) is running, and
        /// whether this is the stop notice.
        /// </summary>
        private System.Action<string, int, bool, bool> GetCurrTimes;

        private string outputFolder = "";          
        /// <summary>
        /// Both branches of btnConfirm_Clicked assign this before it is read, so this starting
        /// value is never uploaded.
        /// </summary>
        private string outputFilePath = "D:\\aaa.wav";              

        public string ContentName = string.Empty;
        public bool IsLocalRecordAudio = true;
        private string LocalFileName = string.Empty;
        private bool recordstatus = true;
        private bool IsPlay = false;

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            PcRecorder.Stop();
        }

        public RecordPopPage()
        {
            InitializeComponent();
            GetCurrTimes = GetCurrTime;           
        }      

        void btnPlay_Clicked(object sender, EventArgs e)
        {
            if (IsPlay == true)
            {
                Record_Play.Source = ImageSource.FromFile("Assets/Record_PlayIcon.png");
                IsPlay = false;
            }
            else
            {
                Record_Play.Source = ImageSource.FromFile("Assets/Record_PauseIcon.png");
                IsPlay = true;
            }

            PcRecorder.PlayFile<RecordPopPage>("record.wav");
        }      

        /// <summary>
        /// Countdown base; the label shows TotalTime minus elapsed seconds while recording.
        /// </summary>
        private int TotalTime = 16;

        /// <summary>
        /// Formats seconds as mm:ss with two-digit fields, e.g. 75 gives "01:15", 120 gives "02:00"
        /// and 9 gives "00:09".
        /// </summary>
        public string TimeFormat(int value)
        {
            var CurrMinute = string.Empty;
            var CurrSecond = string.Empty;
            var CurrTime = string.Empty;


            if (value >= 60)
            {
                if ((value) % 60 == 0)
                {
                    CurrTime = (value / 60).ToString().PadLeft(2, '0') + ":" + "00";
                }
                else
                {
                    CurrSecond = (value % 60).ToString().PadLeft(2, '0');
                    CurrTime = (value / 60).ToString().PadLeft(2, '0') + ":" + CurrSecond;
                }
            }
            else
            {
                CurrSecond = "00:" + value.ToString().PadLeft(2, '0');
                CurrTime = CurrSecond;
            }

            return CurrTime;
        }

        /// <summary>
        /// Marshals to the UI thread because the recorder may call this from a background thread.
        /// </summary>
        public void GetCurrTime(string CurrFormatTime, int CurrTime, bool IsRecord = true, bool IsStop = false)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (IsStop)
                {
                    // The stop notice shows the finished clip's length as the total, e.g. "
                    // 00:00/00:12".
                    int LenSecs = PcRecorder.GetDuration("record.wav");
                    lbTimer.Text = " 00:00/" + TimeFormat(LenSecs);
                    if (IsLocalRecordAudio == true)
                    {
                        // In local mode the first argument of the stop notice carries the file
                        // name that confirm will upload.
                        LocalFileName = CurrFormatTime;
                    }

                    return;
                }

                if (IsRecord == true)
                {
                    // At 15 elapsed seconds the label shows "00:01" (16 minus 15) and recording is
                    // ended from here rather than by the user.
                    if (CurrTime >= 15)
                    {
                        lbTimer.Text = " " + TimeFormat(TotalTime - CurrTime);                       
                        stopRecord();
                    }
                    else
                    {
                        lbTimer.Text = " " + TimeFormat(TotalTime - CurrTime);
                    }                   
                }
                else
                {
                    if (CurrTime >= 15)
                    {
                        lbTimer.Text = " " + CurrFormatTime;
                        stopRecord();
                    }
                    else
                    {
                        lbTimer.Text = " " + CurrFormatTime;
                        // During playback the text is expected as "elapsed/total"; when both
                        // halves match, playback has reached the end and the button goes back to
                        // the play icon, ready for the next click.
                        if (lbTimer.Text.Split('/')[0].Trim() == lbTimer.Text.Split('/')[1].Trim())
                        {
                            Record_Play.Source = ImageSource.FromFile("Assets/Record_PlayIcon.png");
                            IsPlay = false;
                        }
                    }                   
                }
            });
        }      

        async void btnRecord_Clicked(object sender, System.EventArgs e) {        

            // The file name is set before StartRec so the recording is written to the same
            // record.wav that playback and duration checks read.
            PcRecorder.SetFileName("record.wav");
            PcRecorder.StartRec(GetCurrTimes, IsLocalRecordAudio);

            recordstatus = true;

            StartRecord.IsVisible = false;
            StopRecord.IsVisible = true;
            ResetRecord.IsVisible = false;
            PlayRecord.IsVisible = false;
            ConfirmRecord.IsVisible = false;
        }

        /// <summary>
        /// Called from the timer callback at the time limit; leaves the page in the same state as
        /// the stop button.
        /// </summary>
        void stopRecord()
        {
            recordstatus = false;
            PcRecorder.StopRec();

            StartRecord.IsVisible = false;
            StopRecord.IsVisible = false;
            ResetRecord.IsVisible = true;
            PlayRecord.IsVisible = true;
            ConfirmRecord.IsVisible = true;
        }

        public async Task<int> WaitOneSecondAsync(int i)
        {
            await Task.Delay(TimeSpan.FromMilliseconds(1000));
            return i;
        }        

        async void btnStopRecord_Clicked(object sender, System.EventArgs e) {
            recordstatus = false;
            PcRecorder.StopRec();

            StartRecord.IsVisible = false;
            StopRecord.IsVisible = false;
            ResetRecord.IsVisible = true;
            PlayRecord.IsVisible = true;
            ConfirmRecord.IsVisible = true;
        }

        /// <summary>
        /// Returns the page to its first state: stops the recorder, restores the play icon, shows
        /// only the start button and shrinks the progress bar to zero width with the ball at its
        /// left edge.
        /// </summary>
        void btnResetRecord_Clicked(object sender, System.EventArgs e) {
            PcRecorder.Stop();
            
            Record_Play.Source = ImageSource.FromFile("Assets/Record_PlayIcon.png");
            IsPlay = false;

            StartRecord.IsVisible = true;
            StopRecord.IsVisible = false;
            ResetRecord.IsVisible = false;
            PlayRecord.IsVisible = false;
            ConfirmRecord.IsVisible = false;

            AbsoluteLayout.SetLayoutBounds(boxBar, new Rectangle(0, 0.5, 0, 4));
            AbsoluteLayout.SetLayoutBounds(boxBall, new Rectangle(0, 0.5, 6, 6));

            lbTimer.Text = " 00:00";

        }
      
        async void btnConfirm_Clicked(object sender, System.EventArgs e) {

            // 上传选择文件或录音
            if (IsLocalRecordAudio == true)
            {
                outputFilePath = LocalFileName;
            }
            else
            {
                outputFilePath = "record.wav";
            }

            string file_path = outputFilePath;
            Random rd = new Random();

            // The upload key is a year-month folder plus the UTC file time and a random number,
            // keeping the source extension, e.g. "record.wav" yields a key ending in ".wav".
            var exten = Path.GetExtension(outputFilePath) ?? string.Empty;
            var key = DateTime.Now.ToString("yyyyMM") + "/" + DateTime.Now.ToFileTimeUtc() + rd.Next() + exten;

            var filename = await Upload.PutFile(key, file_path);
            // A null result means the upload failed; an alert is shown and nothing is sent to the
            // caller.
            if (filename == null) {
                this.Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "音频文件上传失败"));
                return;
            }

            // The length always comes from record.wav, in both modes, and is checked only after
            // the upload has finished.
            int LenSecs = PcRecorder.GetDuration("record.wav");

            if (LenSecs < 5)
            { // 录音少于5秒
                this.Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "上传语音太短，请上传超过5秒语音"));
                return;
            }

            Dictionary<string, string> ValDict = new Dictionary<string, string>();           
            ValDict.Add("fileurl", filename);
            ValDict.Add("filelength", LenSecs.ToString());

            // The message is sent with a new instance of the target page as sender; subscribers
            // filter on that type and the "sound" key. If ContentName matches none of these names,
            // no message is sent but the popup still closes.
            if (ContentName.Equals("EditSkillsVoicePage"))
            {
                MessagingCenter.Send(new EditSkillsVoicePage(), "sound", ValDict);
            }
            else if (ContentName.Equals("MySkillsAddPage"))
            {
                MessagingCenter.Send(new MySkillsAddPage(), "sound", ValDict);
            }
            else if (ContentName.Equals("MySkillsPage"))
            {
                MessagingCenter.Send(new MySkillsPage(), "sound", ValDict);
            }

            this.Navigation.PopModalAsync();

        }

        /// <summary>
        /// Ends both recording and playback before closing so the recorder is not left running.
        /// </summary>
        void btnClose_Clicked(object sender, System.EventArgs e) {
            PcRecorder.StopRec();
            PcRecorder.Stop();

            base.Navigation.PopModalAsync();
        }
            
    }
}
