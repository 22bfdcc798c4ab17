/*
 * Shows one user's skills and lets the viewer follow, chat with, order from, report or block that
 * user, or edit the skills when the page is their own. The caller sets user_id (and optionally
 * show_hobby_name) before the page appears. OnAppearing compares user_id with the locally stored
 * user to pick the buttons, then subscribes to view-model messages that deliver the loaded skill
 * and follow results back to this page. The selected skill is kept in current_hobby and
 * current_hobby_id, which the tab taps, order and edit paths all read. Voice playback drives two
 * static animation views that are stopped in PlayComplete or Finaliza_Player.
 */
using Acr.UserDialogs;
using FFImageLoading.Forms;
using Plugins.Toast;
using Plugins.Toast.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Voice.ViewModels;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SkillsSpecificationsPage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and also used as the binding context; OnAppearing copies
        /// user_id into it before running its commands.
        /// </summary>
        private SkillsSpecificationsViewModel _viewModel;
        /// <summary>
        /// Id of the user whose skills are shown; the caller must set it before the page appears,
        /// because OnAppearing and ShowPerson compare it with the local user.
        /// </summary>
        public int user_id;
        public int current_hobby_id;
        public UserHobbyAllData show_hobby;
        /// <summary>
        /// When non-empty, a loaded skill triggers ChangeShowHobby, which selects the tab whose
        /// label text equals this name.
        /// </summary>
        public int show_hobby_id;
        public string show_hobby_name;
        /// <summary>
        /// Logged-in user's id, refreshed on every appearance and passed to ChatPage as the sender.
        /// </summary>
        public int cur_user_id;
        /// <summary>
        /// 1 when the shown user is the logged-in user, 0 otherwise; edit_Clicked branches on it.
        /// </summary>
        public int isme;
        /// <summary>
        /// Static, so the playing animation is shared by every instance of this page; it holds the
        /// view last started by TapPlayer_Tapped until playback ends.
        /// </summary>
        static AnimationView Animation;
        static AnimationView AnimationTwo;
        public UserHobbyAllData current_hobby;
        //技能声音路径
        private string hobby_voice;
        private int hobby_voice_length;
        /// <summary>
        /// Used for playback only on platforms other than Android and iOS; its FinishedPlaying
        /// event runs Finaliza_Player.
        /// </summary>
        private Plugin.AudioRecorder.AudioPlayer player;
        public SkillsSpecificationsPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);

            try
            {
                // Assigning both in one statement keeps the bound view model and _viewModel the
                // same object, so commands run here update the bound UI.
                this.BindingContext = _viewModel = new SkillsSpecificationsViewModel();
            }
            catch (Exception exc)
            {
                throw exc;
            }

            player = new Plugin.AudioRecorder.AudioPlayer();
            // Without this handler the animation would keep looping after non-mobile playback
            // ends.
            player.FinishedPlaying += Finaliza_Player;
        }
        void Finaliza_Player(object sender, EventArgs e)
        {
            CrossToastPopUp.Current.ShowToastMessage("播放完成", Plugins.Toast.Abstractions.ToastLength.Short);
            // Setting Progress to 1 leaves the animation on its last frame, and clearing the
            // static field stops later calls from touching this view.
            if (Animation != null)
            {
                Animation.IsPlaying = false;
                Animation.Progress = 1;
                Animation = null;
            }
            // Undoes the mute applied when mobile playback started, so remote call audio is heard
            // again.
            Xamarin.Agora.Full.Forms.AgoraService.Current?.MuteAllRemoteAudioStreams(false);
        }

        public async void InsertLog(int user_id, int to_user_id)
        {
            // Skips visits to one's own page and the 0 id, e.g. user 5 viewing user 5 writes no
            // log.
            if (to_user_id != 0 && to_user_id != user_id)
            {
                UserVisitDB model = new UserVisitDB();
                model.user_id = user_id;
                model.to_user_id = to_user_id;
                // Stored as Unix time from the local clock.
                model.create_time = Helper.GetUnixTimeFromDateTime(DateTime.Now);
                model.target_type = 2;//1=个人主页;2=技能规格;3=房间
                model.target_value = 0;//保留值
                RelationService _service = new RelationService();

                await _service.InsertVisitLogAsync(model);
            }

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (Device.OS == TargetPlatform.Android || Device.OS == TargetPlatform.iOS)
            {
                // Stops any voice still playing through the platform player so it does not
                // continue after leaving the page.
                IMediaPlayerService player = DependencyService.Get<IMediaPlayerService>();
                player.stopPlay();
            }
            // These four calls undo each subscription made in OnAppearing; otherwise a hidden page
            // would keep handling messages.
            MessagingCenter.Unsubscribe<SkillsSpecificationsViewModel, UserHobbyAllData>(this, "gethobby");
            MessagingCenter.Unsubscribe<SkillsSpecificationsViewModel, int>(this, "setfocus");
            MessagingCenter.Unsubscribe<SkillsSpecificationsViewModel, bool>(this, "isFocused");//是否关注
            MessagingCenter.Unsubscribe<MessageService, bool>(this, "PlayComplete");
            Xamarin.Agora.Full.Forms.AgoraService.Current?.MuteAllRemoteAudioStreams(false);
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            SqlDB sqlDB = new SqlDB();
            UserInfoDB userInfoDBs = sqlDB.GetUserInfo();
            // Refreshed on each appearance, so a change of the logged-in user is picked up before
            // the chat button is used.
            cur_user_id = userInfoDBs.user_id;//防bug
            _viewModel.user_id = user_id;
            // Another user's page shows the order, follow and chat controls; one's own page shows
            // the order and edit controls.
            if (user_id != userInfoDBs.user_id)
            {
                // VerStatus is read before GetUserHobbyCommand runs below, so it reflects whatever
                // the view model already holds.
                if (_viewModel.VerStatus == true)
                {
                    btmbg.IsVisible = true;
                    btnOrder.IsVisible = true;
                    btnEdit.IsVisible = true;
                    btnEdit.Text = "我要下单";
                }
                isme = 0;
                btmbg.IsVisible = true;
                btnAddFocus.IsVisible = true;
                btnChat.IsVisible = true;
            }
            else
            {
                btmbg.IsVisible = true;
                btnOrder.IsVisible = true;
                btnEdit.IsVisible = true;
                isme = 1;
            }

            // The loaded skill comes back asynchronously through the "gethobby" message subscribed
            // below.
            _viewModel.GetUserHobbyCommand.Execute(null);

            ShowPerson();
            // Each subscription is first removed so that repeated appearances do not register the
            // same handler twice and run it twice per message.
            MessagingCenter.Unsubscribe<SkillsSpecificationsViewModel, UserHobbyAllData>(this, "gethobby");
            MessagingCenter.Subscribe<SkillsSpecificationsViewModel, UserHobbyAllData>(this, "gethobby", (sender, arg) =>
            {
                // A null skill sends the user to the apply page and removes this page from the
                // stack, so Back does not return here.
                if (arg == null)
                {
                    Navigation.PushAsync(new ApplyBigGodPage());
                    Navigation.RemovePage(this);
                    return;
                }
                current_hobby_id = arg.hobby_id;
                current_hobby = arg;
                // Only when the caller named a skill is the selection moved from the loaded
                // default to that name.
                if (!String.IsNullOrEmpty(show_hobby_name))
                {
                    ChangeShowHobby();
                }

            });

            MessagingCenter.Unsubscribe<SkillsSpecificationsViewModel, int>(this, "setfocus");
            MessagingCenter.Subscribe<SkillsSpecificationsViewModel, int>(this, "setfocus", (sender, arg) =>
            {
                // 1 means now followed, 2 means now unfollowed; any other value is treated as a
                // failure and only toasts.
                if (1 == arg)
                {
                    btnAddFocus.Text = "已关注";
                    btnAddFocus.BackgroundColor = Color.FromHex("#97979f");
                }
                else if (2 == arg)
                {
                    btnAddFocus.Text = "+关注";
                    btnAddFocus.BackgroundColor = Color.FromHex("#9980fa");
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("设置关注失败", Plugins.Toast.Abstractions.ToastLength.Short);
                }
            });

            MessagingCenter.Unsubscribe<SkillsSpecificationsViewModel, bool>(this, "isFocused");
            // Sets the follow button's initial state from the check started by IsFocusedCommand
            // below.
            MessagingCenter.Subscribe<SkillsSpecificationsViewModel, bool>(this, "isFocused", (sender, arg) =>
            {
                if (arg == true)
                {
                    //已关注
                    btnAddFocus.Text = "已关注";
                    btnAddFocus.BackgroundColor = Color.FromHex("#97979f");
                }
                else
                {
                    btnAddFocus.Text = "+关注";
                    btnAddFocus.BackgroundColor = Color.FromHex("#9980fa");
                    btnAddFocus.IsEnabled = true;
                }
            });

            MessagingCenter.Unsubscribe<Voice.Services.MessageService, bool>(this, "PlayComplete");

            MessagingCenter.Subscribe<Voice.Services.MessageService, bool>(this, "PlayComplete", (sender, arg) =>
            {
                // The message's flag decides only whether the toast shows; the animations stop and
                // remote audio is unmuted either way.
                if (arg)
                {
                    CrossToastPopUp.Current.ShowToastMessage("播放完成", Plugins.Toast.Abstractions.ToastLength.Short);

                }

                PlayComplete();
                Xamarin.Agora.Full.Forms.AgoraService.Current?.MuteAllRemoteAudioStreams(false);


            });

            // The follow check only makes sense for someone else's page.
            if (user_id != userInfoDBs.user_id)
            {
                _viewModel.IsFocusedCommand.Execute(null);
            }

            // Not awaited, so the visit log is written in the background while the page continues
            // appearing.
            InsertLog(userInfoDBs.user_id, user_id);
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }

        public void PlayComplete()
        {
            if (Animation != null)
            {
                Animation.Loop = false;
                // With looping off, the large speed makes the animation reach its end almost at
                // once, and nulling the static field detaches it from later playback.
                Animation.Speed = 1000000;
                Animation = null;
            }
            if (AnimationTwo != null)
            {
                AnimationTwo.Loop = false;
                AnimationTwo.Speed = 1000000;
                AnimationTwo = null;
            }
        }

        /// <summary>
        /// The selected skill is the last entry of allHobbys whose name equals show_hobby_name; if
        /// none matches, current_hobby keeps its previous value.
        /// </summary>
        public void ChangeShowHobby()
        {
            var allchildren = slHobby.Children;
            foreach (var item in _viewModel.allHobbys)
            {
                if (item.hobby_name == show_hobby_name)
                {
                    current_hobby_id = item.hobby_id;
                    current_hobby = item;
                }
            }
            foreach (var item in allchildren)
            {
                // Each tab is a StackLayout holding the name Label at index 0 and the underline
                // BoxView at index 1; a different layout makes these casts throw.
                if (show_hobby_name == ((Label)((StackLayout)item).Children[0]).Text) //标签可自己更改
                {
                    ((Label)((StackLayout)item).Children[0]).TextColor = Color.FromHex("#2C9EFF");
                    ((BoxView)((StackLayout)item).Children[1]).IsVisible = true;
                }
                else
                {
                    ((Label)((StackLayout)item).Children[0]).TextColor = Color.FromHex("#97979f");
                    ((BoxView)((StackLayout)item).Children[1]).IsVisible = false;
                }
            }
            foreach (var item in slDetail.Children)
            {
                // Each detail block is a StackLayout whose Frame at index 1 holds the skill image;
                // the block is matched to the skill by image URL.
                string sourceUrl = ((CachedImage)((Frame)((StackLayout)item).Children[1]).Children[0]).Source.ToString();
                // A URI image source's string form begins with "Uri: ", so the prefix is added
                // before comparing; two skills with the same image URL would both show.
                if ("Uri: " + current_hobby.hobby_img == sourceUrl)
                {
                    item.IsVisible = true;
                }
                else
                {
                    item.IsVisible = false;
                }
            }
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        public List<SkillsSpecificationsModel> CarouselViewSource { get; set; } = new List<SkillsSpecificationsModel>();
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The tap parameter is the skill bound to the tapped tab; its sibling tabs are walked
            // through the tapped layout's parent.
            UserHobbyAllData pars = (UserHobbyAllData)((TappedEventArgs)e).Parameter;
            foreach (var item in ((StackLayout)((StackLayout)sender).Parent).Children)
            {
                if (pars.hobby_name == ((Label)((StackLayout)item).Children[0]).Text)
                {
                    current_hobby_id = pars.hobby_id;
                    current_hobby = pars;
                    // Remembering the tapped skill's voice lets edit_Clicked pass it to the edit
                    // page instead of the first skill's voice.
                    hobby_voice = pars.hobby_voice;
                    hobby_voice_length = pars.hobby_voice_length;
                    ((Label)((StackLayout)item).Children[0]).TextColor = Color.FromHex("#2C9EFF");
                    ((BoxView)((StackLayout)item).Children[1]).IsVisible = true;
                }
                else
                {
                    ((Label)((StackLayout)item).Children[0]).TextColor = Color.FromHex("#97979f");
                    ((BoxView)((StackLayout)item).Children[1]).IsVisible = false;
                }
            }
            foreach (var item in slDetail.Children)
            {
                string sourceUrl = ((CachedImage)((Frame)((StackLayout)item).Children[1]).Children[0]).Source.ToString();
                // Same image match as in ChangeShowHobby, but keyed on the tapped skill.
                if ("Uri: " + pars.hobby_img == sourceUrl)
                {
                    item.IsVisible = true;
                }
                else
                {
                    item.IsVisible = false;
                }
            }
        }

        private void edit_Clicked(object sender, EventArgs e)
        {
            // Taps within 400 ms of the previous one are ignored, so a double tap does not push
            // two pages.
            if (Helper.IsFastClick(400))
            {
                return;
            }


            if (isme == 1)
            {
                EditSkillsPage editSkillsPage = new EditSkillsPage(current_hobby_id);

                // With no tab tapped yet, hobby_voice is empty and the first skill's voice is
                // passed; with no skills at all, VoiceInfo is left unset.
                if (_viewModel.allHobbys.Count > 0)
                {
                    if (string.IsNullOrEmpty(hobby_voice))
                    {
                        editSkillsPage.VoiceInfo = new Tuple<string, int>(_viewModel.allHobbys[0].hobby_voice, _viewModel.allHobbys[0].hobby_voice_length);
                    }
                    else
                    {
                        editSkillsPage.VoiceInfo = new Tuple<string, int>(hobby_voice, hobby_voice_length);
                    }

                }
                Navigation.PushAsync(editSkillsPage);
            }
            else
            {
                // A null result, e.g. when no skill has been loaded yet, makes the tap do nothing.
                var tmpRoom = TransferData();
                if (tmpRoom != null)
                {

                    ObservableCollection<RoomQueueData> roomQueueDatas = new ObservableCollection<RoomQueueData>();
                    if (isme == 0)
                    {
                        tmpRoom.nick_name = lbNick.Text;
                        // The order page gets the nickname and avatar URL from the texts of these
                        // labels.
                        tmpRoom.avatar_url = lbAvatar.Text;
                        roomQueueDatas.Add(tmpRoom);
                    }

                    if (roomQueueDatas != null)
                    {
                        Navigation.PushAsync(new ConfirmAnOrderPage(roomQueueDatas, current_hobby_id));
                    }
                    else
                    {
                        CrossToastPopUp.Current.ShowToastMessage("没有找到下单的技能", ToastLength.Short);
                    }


                }

            }
        }

        #region 【带着房间排麦信息 点击头像跳转到个人页面，再点击下单， 将信息传递到下单页面，代表兄弟排麦,多一层跳转】
        /// <summary>
        /// TransferData
        /// </summary>
        /// <returns></returns>
        public RoomQueueData TransferData()
        {
            try
            {
                // The order item is built from the shown user, the selected skill and the view
                // model's user info; any exception, such as current_hobby still being null,
                // returns null instead.
                var tmpRoom = new RoomQueueData
                {
                    user_id = user_id
                };


                int tmp = current_hobby.hobby_price;
                // The integer price is stored as text, e.g. 30 becomes "30".
                tmpRoom.hobby_price = Convert.ToString((tmp).ToString());


                tmpRoom.hobby_id = current_hobby.hobby_id;
                tmpRoom.hobby_name = current_hobby.hobby_name;
                tmpRoom.hobby_unit = current_hobby.hobby_unit;

                tmpRoom.birthdate = _viewModel.UserInfoHobby.birthdate;
                tmpRoom.sexuality = _viewModel.UserInfoHobby.sexuality;

                return tmpRoom;


            }
            catch (Exception exc)
            {

                return null;
            }
        }
        #endregion

        #region 切换关注和发送私信
        public void ShowPerson()
        {
            SqlDB sqlDB = new SqlDB();
            UserInfoDB userInfoDBs = sqlDB.GetUserInfo();
            // The follow and chat area is shown only on another user's page.
            if (user_id != userInfoDBs.user_id)
            {
                slFocus.IsVisible = true;
            }
            else
            {
                slFocus.IsVisible = false;
            }
        }
        #endregion

        #region 播放声音
        private void TapPlayer_Tapped(object sender, EventArgs e)
        {
            string url = ((TappedEventArgs)e).Parameter.ToString();
            // Both animation views are found by name in the tapped frame's parent, so each voice
            // item must contain views named this way.
            AnimationView Animation2 = (AnimationView)((Frame)sender).Parent.FindByName("animationView");
            AnimationView AnimationTwo2 = (AnimationView)((Frame)sender).Parent.FindByName("animationViewTwo");

            // Stops the previous item's animations first, so two items do not animate at once.
            PlayComplete();//防止复用

            if (Animation != null)
            {
                Animation.Loop = false;
            }
            Animation2.Loop = true;
            Animation2.Play();
            Animation2.Speed = 1;
            Animation = Animation2;

            if (AnimationTwo != null)
            {
                AnimationTwo.Loop = false;
            }
            AnimationTwo2.Loop = true;
            AnimationTwo2.Play();
            AnimationTwo2.Speed = 1;
            AnimationTwo = AnimationTwo2;
            // On Android and iOS playback goes through the platform service, which reports the end
            // through the "PlayComplete" message; other platforms use the local player.
            if (Device.OS == TargetPlatform.Android || Device.OS == TargetPlatform.iOS)
            {
                String ret = String.Empty;
                DependencyService.Get<IMediaPlayerService>().startPlay<MessageService>(url, ref ret);

                // Remote call audio is muted while the voice plays; it is unmuted by the
                // completion handlers and in OnDisappearing.
                Xamarin.Agora.Full.Forms.AgoraService.Current?.MuteAllRemoteAudioStreams(true);
            }
            else
            {
                player.Play(url);
            }
        }
        #endregion

        #region 有关注时出动画
        /// <summary>
        /// 有关注时出动画
        /// </summary>
        private void SlDetail_BindingContextChanged(object sender, EventArgs e)
        {
            // The block's first child is a Label whose text is the flag; only the text "1" keeps
            // the block visible.
            StackLayout sl = (StackLayout)sender;
            var tmpsl = sl.Children[0];
            Label label = (Label)tmpsl;
            string text = label.Text;
            if (text == "1")
            {
                sl.IsVisible = true;
            }
            else
            {
                sl.IsVisible = false;
            }

        }
        #endregion

        #region 关注
        /// <summary>
        /// 关注
        /// </summary>
        private void BtnAddFocus_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(500))
            {
                return;
            }

            try
            {
                Button button = (Button)sender;
                // The button's parameter must convert to an integer user id; a parameter that does
                // not convert is swallowed by the empty catch, so the tap does nothing.
                int to_user_id = Convert.ToInt32(button.CommandParameter);
                // The follow result is delivered back through the "setfocus" message handled in
                // OnAppearing.
                _viewModel.user_id = to_user_id;
                _viewModel.SetFocusCommand.Execute(null);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region 跳转聊天页面
        /// <summary>
        /// 跳转聊天页面
        /// </summary>
        private void btnChat_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(500))
            {
                return;
            }

            try
            {
                // The loading mask covers the chat page's construction and is hidden on both the
                // success and the exception path.
                var Dialogs = UserDialogs.Instance;
                Dialogs.ShowLoading(null, MaskType.Clear);
                // The button's parameter must be the shown user's hobby data; its id, nickname,
                // avatar and iscs become the chat partner.
                UserInfoHobbyData toUserInfo = (UserInfoHobbyData)((Button)sender).CommandParameter;

                UserInfoData to_user = new UserInfoData { user_id = toUserInfo.user_id, nick_name = toUserInfo.nick_name, avatar_url = toUserInfo.avatar_url, iscs = toUserInfo.iscs };
                ChatPage chatPage = new ChatPage(cur_user_id, to_user);
                Dialogs.HideLoading();
                Navigation.PushAsync(chatPage);
            }
            catch (Exception)
            {
                UserDialogs.Instance.HideLoading();
            }
        }
        #endregion

        #region 更多
        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Cancelling returns the cancel text or null, which matches none of the branches
            // below, so nothing happens.
            string action = await DisplayActionSheet("更多", "取消", null, "举报", "拉黑");

            #region 举报
            if (action == "举报")
            {
                ChatReportPage chatReportPage = new ChatReportPage();
                chatReportPage.user_id = this.user_id;
                Navigation.PushAsync(chatReportPage);
            }
            #endregion

            #region 分享
            if (action == "分享")
            {
                var Dialogs = UserDialogs.Instance;
                Dialogs.ShowLoading(null, MaskType.Clear);
                // The floating button is hidden only while the screenshot is taken, so it does not
                // appear in the shared image.
                MainTabbedPage.ShowFloatButton(false);
                string screenShotPathURL = "";
                byte[] screenShotBytes = await Helper.GetCurrentScreenShotBytes();
                MainTabbedPage.ShowFloatButton(true);

                string channel = "";
                // The channel is the label of the tab whose underline is visible, i.e. the
                // selected skill.
                foreach (var item in slHobby.Children)
                {
                    if (((BoxView)((StackLayout)item).Children[1]).IsVisible == true)
                    {
                        channel = ((Label)((StackLayout)item).Children[0]).Text;
                    }
                }
                string url = "https://www.share.example";
                string shareTitle = _viewModel.UserInfoHobby.nick_name + "想和你一起" + channel + "上分";
                string shareContent = "陪你上分陪你玩>>";
                string uID = _viewModel.UserInfoHobby.user_id.ToString();
                ShareFriendHelper.ShareFriendType shareType = ShareFriendHelper.ShareFriendType.SkillsSpecificationsPage;

                //3、弹窗
                Dialogs.HideLoading();
                SharePopPage sharePopPage = new SharePopPage
                {
                    ShareTitle = shareTitle,
                    ShareContent = shareContent,
                    ShareMediaImageUrl = _viewModel.UserInfoHobby.avatar_url,
                    ScreenShotPathURL = screenShotPathURL,
                    ScreenShotBytes = screenShotBytes,
                    Dlink = url,
                    UID = uID,
                    ShareType = shareType

                };

                // Shown as a popup over this page rather than pushed onto the navigation stack.
                Navigation.PushPopupAsync(sharePopPage, true);

            }
            #endregion

            #region 拉黑
            if (action == "拉黑")
            {
                ChatSettingsPage chatSettingsPage = new ChatSettingsPage();
                // The settings page receives the shown user's id, which is the user the block
                // applies to.
                chatSettingsPage.user_id = this.user_id;
                Navigation.PushAsync(chatSettingsPage);
            }
            #endregion

        }
        #endregion

        #region FAB
        void Handle_FabClicked(object sender, EventArgs e)
        {
            // Shows a fixed alert and does nothing else.
            DisplayAlert("Floating Action Button", "You clicked the FAB!", "Awesome!");
        }
        #endregion

        #region 相册
        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            // The tap parameter is used as the image URL that the photo viewer opens.
            string pars = ((TappedEventArgs)e).Parameter.ToString();
            BrowsePhotosPage browsePhotosPage = new BrowsePhotosPage();
            browsePhotosPage.ImageUrl = pars;
            Navigation.PushAsync(browsePhotosPage);
        }
        #endregion

        #region 跳转到大神个人页面
        private void Avatar_Tapped(object sender, EventArgs e)
        {
            // Opens the profile of the user whose skills are shown, not the logged-in user's.
            AboutMePage aboutme = new AboutMePage(user_id);
            Navigation.PushAsync(aboutme);
        }
        #endregion
    }
}
