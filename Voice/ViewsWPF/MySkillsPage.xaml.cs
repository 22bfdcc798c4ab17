/*
 * Shows and edits the signed-in user's skill (hobby) entry: price, service hours, description,
 * voice sample and picture, plus switching order taking on. The constructor gets a recorder, two
 * view models and a sensitive-word checker built from the blocked-word setting. OnAppearing loads
 * the user id from the local database, runs the hobby-loading commands and subscribes to
 * MessagingCenter messages that show popups, hide the overgod panel or highlight the chosen hobby
 * tile. OnDisappearing stops the recorder and removes most of those subscriptions. Edit_Tapped
 * switches between view and edit mode, checking price and description before SaveSkillCommand
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;
using Voice.ViewModels;
using Voice.Models;
using Voice.Helpers;
using Voice.Services;

namespace Voice.ViewsWPF {
    
    
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MySkillsPage : ContentPage {
        
        /// <summary>
        /// Binding context of the page; it receives the edited values and runs the save,
        /// hobby-change and switch commands.
        /// </summary>
        private MySkillsViewModel _viewModel;

        private UserApplyAuditData applyData;
        /// <summary>
        /// Separate view model whose GetHobbyCommand runs with false on every OnAppearing.
        /// </summary>
        private EditSkillSettingViewModel viewModel;

        /// <summary>
        /// Fetched with NewInstance, so each page gets its own recorder; its IsCompletePlay event
        /// is attached in OnAppearing and detached in OnDisappearing.
        /// </summary>
        IPcRecorder PcRecorder;

        /// <summary>
        /// Set from the local user record in OnAppearing and copied to the view model before its
        /// commands run.
        /// </summary>
        public int user_id = 0;
        public int hobby_id = 0;

        public WordsLibrary library;
        /// <summary>
        /// Checker over the blocked-word library; Edit_Tapped uses it to reject a description that
        /// contains any listed word.
        /// </summary>
        public ContentCheck check;

        /// <summary>
        /// Voice file path delivered by the "sound" message; starts empty.
        /// </summary>
        private string fileurl;

        /// <summary>
        /// Re-entry guard for Image_Tapped: set before the picker opens, cleared when the picker
        /// returns nothing and two seconds after a successful upload.
        /// </summary>
        private bool IsFirstSelectImg;

        /// <summary>
        /// Only ever set to false here, when the entered price is outside the suggested range.
        /// </summary>
        public bool isPrice = true;

        /// <summary>
        /// Static, so one animation reference is shared by every instance of this page.
        /// </summary>
        private static AnimationView Animation;

        public MySkillsPage() {
            // The recorder is obtained before InitializeComponent and is used from OnAppearing
            // onward.
            PcRecorder = DependencyService.Get<IPcRecorder>(DependencyFetchTarget.NewInstance);
            fileurl = string.Empty;

            this.InitializeComponent();
            // Assigning BindingContext right after InitializeComponent makes the XAML bindings
            // resolve against _viewModel.
            BindingContext = _viewModel = new MySkillsViewModel();
            viewModel = new EditSkillSettingViewModel();
            // The word library is built once per page from the blocked-word setting.
            library = new WordsLibrary(Helpers.Settings.BlockWord);
            check = new ContentCheck(library);
            
        }
        protected override void OnAppearing() {
            base.OnAppearing();

            // Paired with the -= in OnDisappearing so repeated appear/disappear cycles do not
            // stack handlers.
            PcRecorder.IsCompletePlay += SetAnimationStatus;

            var _hasIdenty = global::Voice.Helpers.Settings.HasIdenty;
            Voice.Models.SqlDB sqldb = new Models.SqlDB();
            Models.UserInfoDB data = sqldb.GetUserInfo();
            // The user id must be in place before the commands below run, since the view model
            // reads it.
            user_id = data.user_id;
            _viewModel.user_id = user_id;


            _viewModel.GetUserHobbyCommand.Execute(null);

            viewModel.GetHobbyCommand.Execute(false);

            // Each message is unsubscribed before it is subscribed, so OnAppearing running many
            // times still leaves exactly one handler per message.
            MessagingCenter.Unsubscribe<MessageService, string>(this, "seteditresult");
            // "success" and "audit" get their own popups; any other value, null included, shows
            // the generic saved message.
            MessagingCenter.Subscribe<MessageService, string>(this, "seteditresult", (sender, arg) => {
                if (arg == "success") {
                    Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "设置技能已经保存"));

                } else if (arg == "audit") {
                    Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "设置技能已经提交，请等待审核"));
                } else {
                    Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "保存成功"));
                }
            });

            MessagingCenter.Unsubscribe<MessageService, string>(this, "setsettingresult");
            // Only "success" hides the overgod panel; any other value shows the failure popup and
            // leaves the panel visible.
            MessagingCenter.Subscribe<MessageService, string>(this, "setsettingresult", (sender, arg) => {
                if (arg == "success") {

                    Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "完善技能成功"));
                    overgod.IsVisible = false;
                }
                else {
                    Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "完善技能失败"));
                }
            });

            //更改接单状态
            MessagingCenter.Unsubscribe<MessageService, string>(this, "switch");
            MessagingCenter.Subscribe<MessageService, string>(this, "switch", (sender, arg) => {
                // The argument has to hold at least two '|'-separated parts, or str[1] throws
                // IndexOutOfRangeException.
                string[] str = arg.Split('|');
                _ = str[1] == "1";
            });

            MessagingCenter.Unsubscribe<MessageService, string>(this, "gethobby");
            MessagingCenter.Subscribe<MessageService, string>(this, "gethobby", (sender, arg) => {
                // A null argument opens MySkillsAddPage through WPFHelper and runs its appearing
                // logic; any non-null value does nothing.
                if (arg == null) {
                    var temp = WPFHelper.InitMain(typeof(MySkillsAddPage));
                    temp.GetOnAppearing();
                }

            });

            MessagingCenter.Unsubscribe<MySkillsViewModel, UserHobbyAllData>(this, "gethobbydata");

            MessagingCenter.Subscribe<MySkillsViewModel, UserHobbyAllData>(this, "gethobbydata", (sender, arg) => {

                // Every tile is first reset to margin (0,0,24,0) with grey text, then the matching
                // tile gets a top margin of 16 and dark text, so the selected tile sits 16 units
                // lower than the others.
                var children = FlexGameList.Children;
                
                //页面带参数恢复
                if (!string.IsNullOrEmpty(Settings.ToHobbyName)) {
                    foreach (var v in children) {
                        var tittle = v.FindByName<Label>("lb_hbname");
                        v.Margin = new Thickness(0, 0, 24, 0);
                        tittle.TextColor = Color.FromHex("#b1b1be");
                        if (tittle.Text == Settings.ToHobbyName) {
                            v.Margin = new Thickness(0, 16, 24, 0);
                            tittle.TextColor = Color.FromHex("#141418");
                        }
                    }

                    // Every hobby whose name matches is passed to ChangeHobbyCommand, so duplicate
                    // names run the command more than once.
                    foreach (var v in _viewModel.allHobbys) {
                        if (v.hobby_name == Settings.ToHobbyName) {
                            _viewModel.ChangeHobbyCommand.Execute(v);
                        }
                    }
                    // Clearing it makes the next message fall back to arg.hobby_name.
                    Settings.ToHobbyName = "";

                } else {
                    foreach (var v in children) {
                        var tittle = v.FindByName<Label>("lb_hbname");
                        v.Margin = new Thickness(0, 0, 24, 0);
                        tittle.TextColor = Color.FromHex("#b1b1be");
                        // Without a pending name, the tile whose label equals the hobby name in
                        // the message is highlighted.
                        if (tittle.Text == arg.hobby_name) {
                            v.Margin = new Thickness(0, 16, 24, 0);
                            tittle.TextColor = Color.FromHex("#141418");
                        }
                    }

                }
            });

            MessagingCenter.Unsubscribe<MessageService, string>(this, "setresult");
            MessagingCenter.Subscribe<MessageService, string>(this, "setresult", (sender, arg) => {
                if (arg == "success") overgod.IsVisible = false;
            });

            MessagingCenter.Unsubscribe<MySkillsPage, Dictionary<string, string>>(this, "sound");
            // The dictionary must contain "fileurl" and "filelength"; the length is trimmed and
            // parsed, e.g. " 12 " becomes "12", while non-numeric text throws FormatException.
            MessagingCenter.Subscribe<MySkillsPage, Dictionary<string, string>>(this, "sound", (sender, arg) => {
                fileurl = arg["fileurl"];
                lbVoice.Text = fileurl;
                lbWavLength.Text = Convert.ToInt32(arg["filelength"].Trim()).ToString();
            });
        }

        /// <summary>
        /// The argument is ignored; the shared animation is finished and cleared only when it
        /// exists and is playing.
        /// </summary>
        public void SetAnimationStatus(bool IsCompletePlay) {
            if (Animation != null && Animation.IsPlaying) {
                //恢复动画
                Animation.PlaybackFinished();
                Animation = null;
            }
        }

        protected override void OnDisappearing() {
            base.OnDisappearing();


            // Playback is stopped before the event handler is detached.
            PcRecorder.Stop();

            PcRecorder.IsCompletePlay -= SetAnimationStatus;

            // "sound" is not removed here; the unsubscribe/subscribe pair in OnAppearing replaces
            // it instead.
            MessagingCenter.Unsubscribe<MessageService, string>(this, "setresult");
            MessagingCenter.Unsubscribe<MessageService, string>(this, "gethobby");
            MessagingCenter.Unsubscribe<MySkillsViewModel, UserHobbyAllData>(this, "gethobbydata");
            MessagingCenter.Unsubscribe<MessageService, string>(this, "switch");
            MessagingCenter.Unsubscribe<MessageService, string>(this, "setsettingresult");
            MessagingCenter.Unsubscribe<MessageService, string>(this, "seteditresult");


        }

        /// <summary>
        /// Styles the tapped label dark, bold and size 22 and shows mygodDetail; nothing here turns
        /// that styling back.
        /// </summary>
        private void MyGod_Tapped(object sender, EventArgs e)
        {
            ((Label)sender).TextColor = Color.FromHex("#141418");
            ((Label)sender).FontAttributes = FontAttributes.Bold;
            ((Label)sender).FontSize = 22;
            mygodDetail.IsVisible = true;
        }

        private void Game1_Tapped(object sender, EventArgs e)
        {

            // The sender must be a StackLayout inside a FlexLayout or the casts throw; all
            // siblings are reset and the tapped one is pushed down 16.
            var children = ((FlexLayout)(((StackLayout)sender).Parent)).Children;
            foreach (var v in children)
            {
                v.Margin = new Thickness(0, 0, 24, 0);
            }
            ((StackLayout)sender).Margin = new Thickness(0, 16, 24, 0);


        }

        private void Game2_Tapped(object sender, EventArgs e)
        {


            // Same reset-and-push-down behaviour as Game1_Tapped.
            var children = ((FlexLayout)(((StackLayout)sender).Parent)).Children;
            foreach (var v in children)
            {
                v.Margin = new Thickness(0, 0, 24, 0);
            }
            ((StackLayout)sender).Margin = new Thickness(0, 16, 24, 0);


        }

        private void Game3_Tapped(object sender, EventArgs e)
        {


            // Same reset-and-push-down behaviour as Game1_Tapped.
            var children = ((FlexLayout)(((StackLayout)sender).Parent)).Children;
            foreach (var v in children)
            {
                v.Margin = new Thickness(0, 0, 24, 0);
            }
            ((StackLayout)sender).Margin = new Thickness(0, 16, 24, 0);


        }


        private void Edit_Tapped(object sender, EventArgs e)
        {

               
            // The mode comes from the button text: the edit label enters edit mode, and any other
            // text runs the save path.
            if (editon.Text == "编辑")
            {
                

                pic.BorderColor = Color.FromHex("#c9c9ce");
                pic.BackgroundColor = Color.FromHex("#f4f6fa");

                // The current price is copied to the display label before the entry replaces it.
                picnum.Text = entertext.Text;
                picnum.IsVisible = false;
                entertext.IsVisible = true;

                starttime.BorderColor = Color.FromHex("#c9c9ce");
                starttime.BackgroundColor = Color.FromHex("#f4f6fa");
                try
                {
                    // Accepts "H.M", "H:M" or "H,M"; "09:30:00" splits on ':' and uses only the
                    // first two parts, giving 9:30. Parse errors are swallowed and leave the
                    // picker unchanged.
                    if (starttimetext.Text.Contains(".") == true)
                    {
                        starttimepicker.Time = new TimeSpan(Int32.Parse(starttimetext.Text.Split('.')[0]), Int32.Parse(starttimetext.Text.Split('.')[1]), 0);
                    }
                    else if (starttimetext.Text.Contains(":") == true)
                    {
                        starttimepicker.Time = new TimeSpan(Int32.Parse(starttimetext.Text.Split(':')[0]), Int32.Parse(starttimetext.Text.Split(':')[1]), 0);

                    }
                    else if (starttimetext.Text.Contains(",") == true)
                    {
                        starttimepicker.Time = new TimeSpan(Int32.Parse(starttimetext.Text.Split(',')[0]), Int32.Parse(starttimetext.Text.Split(',')[1]), 0);
                    }
                }
                catch (Exception)
                {
                    
                }
                starttimetext.IsVisible = false;
                starttimepicker.IsVisible = true;

                endtime.BorderColor = Color.FromHex("#c9c9ce");
                endtime.BackgroundColor = Color.FromHex("#f4f6fa");
                try
                {
                    // The separator is chosen from the start-time text, so the end-time text has
                    // to use the same separator.
                    if (starttimetext.Text.Contains(".") == true)
                    {
                        endtimepicker.Time = new TimeSpan(Int32.Parse(endtimetext.Text.Split('.')[0]), Int32.Parse(endtimetext.Text.Split('.')[1]), 0);
                    }
                    else if (starttimetext.Text.Contains(":") == true)
                    {
                        endtimepicker.Time = new TimeSpan(Int32.Parse(endtimetext.Text.Split(':')[0]), Int32.Parse(endtimetext.Text.Split(':')[1]), 0);

                    }
                    else if (starttimetext.Text.Contains(",") == true)
                    {
                        endtimepicker.Time = new TimeSpan(Int32.Parse(endtimetext.Text.Split(',')[0]), Int32.Parse(endtimetext.Text.Split(',')[1]), 0);
                    }
                }
                catch (Exception)
                {
                    
                }

                endtimetext.IsVisible = false;
                endtimepicker.IsVisible = true;

                about.BorderColor = Color.FromHex("#c9c9ce");
                about.BackgroundColor = Color.FromHex("#f4f6fa");
                abouttext.Text = abouteditor.Text;
                abouttext.IsVisible = false;
                abouteditor.IsVisible = true;
                abouteditor.Focus();
                editon.Text = "保存";
                ImgHead.IsEnabled = true;
                this.ModifyVoice.IsVisible = true;
                // Returning here skips the block at the end that switches the controls back to
                // view mode.
                return;

            }
            else
            {
                // The voice button is hidden and the image is locked as soon as a save is
                // attempted, even if validation then fails.
                this.ModifyVoice.IsVisible = false;
                ImgHead.IsEnabled = false;
                // No return follows this popup, so the page still drops back to view mode below
                // without saving.
                if (string.IsNullOrEmpty(this.abouteditor.Text))
                {
                    Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "请填写简介"));
                }
                else
                {
                    if (!string.IsNullOrEmpty(entertext.Text))
                    {
                        // The price must be an integer inside the inclusive "min~max" range of
                        // hb_suggest_price; with "10~50", 5 is rejected and 50 is accepted. Each
                        // rejection returns and stays in edit mode.
                        if (Helper.IsInteger(entertext.Text))
                        {
                            var str=_viewModel.firstHobby.hb_suggest_price.Split('~');
                            if (Convert.ToInt32(entertext.Text) < Convert.ToInt32(str[0]) || Convert.ToInt32(entertext.Text) > Convert.ToInt32(str[1]))
                            {
                                isPrice = false;
                                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请根据价格区间设置价格!!"));
                                return;
                            }
                           
                        }
                        else
                        {
                            Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请根据价格区间设置价格"));
                            return;
                        }
                    }
                    else
                    {
                        Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请根据价格区间设置价格"));
                        return;
                    }

                    // The hobby id comes from the hidden label lb_hobby_id and must be integer
                    // text.
                    _viewModel.hobby_id = Int32.Parse(lb_hobby_id.Text);
                    _viewModel.hobby_img = lb_img_hobby.Text;

                    string tempurl="";
                    
                    if(tempurl.Length>10)
                    {
                        _viewModel.hobby_voice = tempurl;
                    }
                    else
                    {
                        // lbVoice holds the path set by the "sound" message.
                        _viewModel.hobby_voice = lbVoice.Text;
                    }


                    // The length label must hold integer text, or Convert.ToInt32 throws.
                    _viewModel.hobby_voice_length = Convert.ToInt32(lbWavLength.Text);

                    try
                    {
                        // Formats the picker times as zero-padded "HH:mm", e.g. 9 hours 5 minutes
                        // becomes "09:05".
                        _viewModel.start_hour = starttimepicker.Time.Hours.ToString().PadLeft(2, '0') + ":" + starttimepicker.Time.Minutes.ToString().PadLeft(2, '0');
                        _viewModel.stop_hour = endtimepicker.Time.Hours.ToString().PadLeft(2, '0') + ":" + endtimepicker.Time.Minutes.ToString().PadLeft(2, '0');

                    }
                    catch (Exception)
                    {
                        
                    }


                    // The trimmed description is checked, and any hit aborts the save with a
                    // popup.
                    List<string> sensitiveList = check.FindSensitiveWords(abouteditor.Text.Trim());
                    if (sensitiveList != null && sensitiveList.Count > 0)
                    {
                        Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "包含非法字符"));
                        return;
                    }

                    // The untrimmed text is stored, even though the trimmed text was checked.
                    _viewModel.hobby_desc = this.abouteditor.Text;

                    // The price entry is non-empty by this point because empty input returned
                    // earlier.
                    _viewModel.hobby_price = int.Parse((entertext.Text == null ? "0" : entertext.Text));

                    // The page switches back to view mode right after the command is issued,
                    // without waiting for the save result.
                    _viewModel.SaveSkillCommand.Execute(null);
                }

            }

            // Back to view mode: the edited values are copied into the display labels and the
            // input controls are hidden.
            pic.BorderColor = Color.Transparent;
            pic.BackgroundColor = Color.Transparent;

            picnum.Text = entertext.Text;
            picnum.IsVisible = true;
            entertext.IsVisible = false;

            starttime.BorderColor = Color.Transparent;
            starttime.BackgroundColor = Color.Transparent;
            // TimeSpan.ToString gives "hh:mm:ss", e.g. "09:30:00", which the ':' branch parses
            // again on the next edit.
            starttimetext.Text = starttimepicker.Time.ToString();
            starttimetext.IsVisible = true;
            starttimepicker.IsVisible = false;

            endtime.BorderColor = Color.Transparent;
            endtime.BackgroundColor = Color.Transparent;
            endtimetext.Text = endtimepicker.Time.ToString();
            endtimetext.IsVisible = true;
            endtimepicker.IsVisible = false;

            about.BorderColor = Color.FromHex("c9c9ce");
            about.BackgroundColor = Color.FromHex("f4f6fa");
            abouttext.Text = abouteditor.Text;
            abouttext.IsVisible = true;
            abouteditor.IsVisible = false;

            editon.Text = "编辑";
        }

        private void Game_Tapped(object sender, EventArgs e)
        {
                // The sender's parent has to be a StackLayout whose children are StackLayouts with
                // a Label at index 1; every Label is greyed before the tapped one is darkened.
                var children = ((StackLayout)(((StackLayout)sender).Parent)).Children;
                foreach (var v in children)
                {
                    
                    ((StackLayout)v).Margin = new Thickness(0, 0, 24, 0);
                    ((Label)((StackLayout)v).Children[1]).TextColor = Color.FromHex("#b1b1be");
                }
                StackLayout stack = (StackLayout)sender;
                stack.Margin = new Thickness(0, 16, 24, 0);
                ((Label)stack.Children[1]).TextColor = Color.FromHex("#141418");
                // The tap parameter must be a UserHobbyAllData; it becomes the current hobby
                // through ChangeHobbyCommand.
                var idd = (UserHobbyAllData)((TappedEventArgs)e).Parameter;
                _viewModel.ChangeHobbyCommand.Execute(idd);

            }

        private async void Image_Tapped(object sender, EventArgs e)
        {
            // Taps that arrive while a pick or upload is in progress are dropped.
            if (IsFirstSelectImg)
            {
                return;
            }
            var idd = (UserHobbyAllData)((TappedEventArgs)e).Parameter;
            // Picker filters in "description|pattern" form limit the choice to JPEG and PNG files.
            string[] supportedTypesImg = new string[] { "JPEG files (*.jpg)|*.jpg", "PNG files (*.png)|*.png" };
            try
            {
                FileData fileData = null;
                if (!IsFirstSelectImg)
                {
                    IsFirstSelectImg = true;
                    fileData = await Plugin.FilePicker.CrossFilePicker.Current.PickFile(supportedTypesImg);

                }
                if (fileData == null)
                {
                    IsFirstSelectImg = false;
                    return;
                }

                string fileName = fileData.FilePath;
                string contents = System.Text.Encoding.UTF8.GetString(fileData.DataArray);
               
                Random ran = new Random();
                // The key is the year and month, a slash, the current UTC file time, a random
                // number and the original extension, so repeated uploads get different keys.
                string key = DateTime.Now.ToString("yyyyMM") + "/" + DateTime.Now.ToFileTimeUtc().ToString() + ran.Next().ToString() + System.IO.Path.GetExtension(fileData.FilePath) ?? string.Empty;

                // The local file path is uploaded under the key; a null URL is treated as failure.
                string url = await Controls.Upload.PutFile(key, fileName);
                if (null == url)
                {
                    Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "技能图上传失败"));
                    return;
                }
                this.img_hobby.Source = new Uri(url);
                // The hidden label keeps the uploaded URL, and Edit_Tapped reads it into hobby_img
                // when saving.
                lb_img_hobby.Text = url;
              

                // The guard clears two seconds after a successful upload, which spaces out
                // repeated picks.
                Task.Delay(2000).ContinueWith(_ => { IsFirstSelectImg = false; }); ;
            }
            catch (Exception ex)
            {
                // Exceptions from picking or uploading are only written to the console; no popup
                // is shown.
                Console.WriteLine("Exception choosing file: " + ex.ToString());
            }
        }



        //关闭弹窗
        private void BtnClose(object sender, System.EventArgs e) {
            // Closes the hosting window through the IWPF service, identified by its title.
            DependencyService.Get<IWPF>().Close("我的设置", this, true, false);
        }

        //最小化弹窗
        private void BtnMin(object sender, System.EventArgs e) {
            // Minimises the hosting window through the IWPF service, identified by the same title.
            DependencyService.Get<IWPF>().Mini("我的设置", this, true, false);
        }

        //开启接单
        private void btnOpenOrder_Clicked(object sender, System.EventArgs e) {
            // The current hobby id is read from the hidden label, and switchon = 1 asks
            // ChangeSwitchCommand to turn order taking on.
            _viewModel.hobby_id = Int32.Parse(lb_hobby_id.Text);
            _viewModel.switchon = 1;
            _viewModel.ChangeSwitchCommand.Execute(null);
            // The local hobby is marked available right away, without waiting for the command
            // result; the tapped button turns green and the sibling at index 2 of its parent
            // StackLayout turns grey.
            _viewModel.firstHobby.isavailable = 1;
            ((Button)sender).BackgroundColor = Color.FromHex("#37e392");
            ((Button)(((StackLayout)((Button)sender).Parent).Children[2])).BackgroundColor = Color.FromHex("#5f5f6b");

        }
    }
}
