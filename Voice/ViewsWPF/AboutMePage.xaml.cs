/*
 * Code-behind for a desktop profile page that shows either the signed-in user's own profile
 * (editable) or another user's profile (follow, chat, visit log). Each constructor and the
 * query-string setter set AboutMeViewModel.user_id and run GetUserCommand to load the profile.
 * OnAppearing compares the stored login id with _user_id to choose the own-profile or
 * other-profile controls. It then registers MessagingCenter handlers that turn view-model and
 * service results into avatar, follow-button and alert updates, and OnDisappearing removes them.
 * Tab taps switch between the info, found and skill panels, and leave edit mode when needed.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Voice.Models;
using Voice.ViewModels;
using Voice.Helpers;
using Voice.Services;

namespace Voice.ViewsWPF
{
	[QueryProperty("User_id", "user_id")]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AboutMePage : ContentPage
    {
        /// <summary>
        /// Bound as the page's BindingContext; every profile, follow and image command goes through
        /// it, using whatever user_id it holds at the moment.
        /// </summary>
        private AboutMeViewModel _viewModel;
        private InformationWPFViewModel _infoViewModel;
        /// <summary>
        /// Its hobby, user and user-data commands are re-run after a successful profile save so the
        /// home view shows the new values.
        /// </summary>
        public HomeViewModel viewModels;

        public List<AboutMeModel> CarouselViewSource { get; set; } = new List<AboutMeModel>();
        /// <summary>
        /// Set to 1 in OnAppearing when the viewed profile is the signed-in user's own; otherwise
        /// it keeps its default of 0.
        /// </summary>
        public int isMe;
        /// <summary>
        /// Filled from the stored login record in OnAppearing, so it is 0 until the page has
        /// appeared once; btnChat_Clicked passes it to ChatPage.
        /// </summary>
        public int cur_user_id;
        public int _user_id;
        /// <summary>
        /// DisplayTab only acts when this is 2, so a caller must set it before the page appears to
        /// open on the info tab.
        /// </summary>
        public int show_tab = 0;
        public WordsLibrary library;
        public ContentCheck check;
        /// <summary>
        /// Receives the "user_id" query value; int.Parse throws on non-numeric text, and the value
        /// replaces any id given to a constructor before the profile is reloaded.
        /// </summary>
        public string User_id
        {
            set
            {
                _user_id = int.Parse(Uri.UnescapeDataString(value));
                _viewModel.user_id = _user_id;
                _viewModel.GetUserCommand.Execute(null);
            }
        }

        /// <summary>
        /// Gates the "MyMSG_CONFIRM" handler: SaveData runs only when this is true, and the handler
        /// resets it afterwards.
        /// </summary>
        private bool IsAlert = false;
        /// <summary>
        /// Set by edit_Clicked; tab handlers check it to decide whether to call SetNoEditState and
        /// CompareDataDif.
        /// </summary>
        private bool IsEdit = false;
        public string img_path;
        private AlertPopPage AlertPopPages;
        /// <summary>
        /// An id of 0 (the default) loads the view model with user id 0; OnAppearing still compares
        /// it with the login id.
        /// </summary>
        public AboutMePage(int user_id = 0)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = _viewModel = new AboutMeViewModel();

            _user_id = user_id;
            _infoViewModel = new InformationWPFViewModel(null);

            viewModels = new HomeViewModel();
            _viewModel.user_id = _user_id;
            _viewModel.GetUserCommand.Execute(null);
        }

        /// <summary>
        /// Leaves _user_id at its field default of 0, so the profile is loaded for id 0 unless the
        /// User_id query property sets it later.
        /// </summary>
        public AboutMePage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = _viewModel = new AboutMeViewModel();
            _infoViewModel = new InformationWPFViewModel(null);
            viewModels = new HomeViewModel();

            _viewModel.user_id = _user_id;
            _viewModel.GetUserCommand.Execute(null);
        }

        /// <summary>
        /// 记录查看个人用户日志
        /// </summary>
        public async void InsertLog(int user_id, int to_user_id)
        {
            // Nothing is logged for id 0 or for viewing one's own profile; e.g. user 5 opening
            // user 5's page writes no record.
            if (to_user_id != 0 && to_user_id != user_id)
            {
                UserVisitDB log = new UserVisitDB
                {
                    user_id = user_id,
                    to_user_id = to_user_id,
                    create_time = Helper.GetUnixTimeFromDateTime(DateTime.Now),
                    target_type = 1,
                    target_value = 0
                };
                RelationService relationService = new RelationService();
                // The method is async void, so the page does not wait for the insert, and an
                // exception from it is not returned to OnAppearing.
                await relationService.InsertVisitLogAsync(log, true);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Rebuilt on each appearance from the current Settings.BlockWord value.
            library = new WordsLibrary(Settings.BlockWord);
            check = new ContentCheck(library);
            _viewModel.GetImageCommand.Execute(null);

            //模拟数据 
            CarouselViewSource.Add(new AboutMeModel() { Image = "image02.png" });
            // These entries are added each time the page appears, so the list grows by three on
            // every return to the page.
            CarouselViewSource.Add(new AboutMeModel() { Image = "image02.png" });
            CarouselViewSource.Add(new AboutMeModel() { Image = "image02.png" });

            //获取当前用户信息
            SqlDB sql = new SqlDB();
            // Both records are read from the local SqlDB; the handler below reads user info from
            // the same instance again.
            UserLoginDB user_login = sql.GetUserLogin();
            UserInfoDB user_info = sql.GetUserInfo();
            //当前用户id
            cur_user_id = user_login.user_id;

            // This id comparison is the only place that decides own-profile versus other-profile
            // controls.
            if (user_login.user_id == _user_id)
            {
                //是自己
                slNamingBG.IsVisible = false;
                isMe = 1;
                btnSave.IsVisible = true;
                chatbtn.IsVisible = false;
                slFocus.IsVisible = false;
                // Own profile only; the "myuserinfo" handler below applies the avatar state it
                // reports.
                _infoViewModel.GetUserInfoCommand.Execute(null);
            }
            else
            {
                //不是自己 记录查看日志
                btnEdit.IsVisible = false;
                // Other profiles only: a visit record from cur_user_id to _user_id, then a
                // follow-state query answered through "isFocused".
                InsertLog(cur_user_id, _user_id);
                //是否关注过
                _viewModel.IsFocusedCommand.Execute(null);
            }


            // Each subscription is removed before it is added so repeated appearances never leave
            // two handlers for one message.
            MessagingCenter.Unsubscribe<InformationWPFViewModel, UserInfoData>(this, "myuserinfo");
            MessagingCenter.Subscribe<InformationWPFViewModel, UserInfoData>(this, "myuserinfo", (sender, arg) =>
            {
                //判断是否有上传自定义头像
                if (arg.avatar_status == 1 && !string.IsNullOrEmpty(arg.avatar_url_tmp))
                {
                    ibAvatar.Source = arg.avatar_url_tmp;
                    lbStatus.IsVisible = true;
                    lbStatus.Text = "审核中";
                }
                else if (arg.avatar_status > 3)
                {
                    ibAvatar.Source = arg.avatar_url_tmp;
                    lbStatus.IsVisible = true;
                    lbStatus.Text = "审核不通过";
                }
                else if (arg.avatar_status == 3)
                {
                    ibAvatar.Source = arg.avatar_url_tmp;
                    lbStatus.IsVisible = true;
                    lbStatus.Text = "审核中";
                }
                else
                {
                    lbStatus.IsVisible = false;
                    // Reads the locally stored user record again at message time instead of using
                    // the copy taken at the start of OnAppearing.
                    UserInfoDB temp = sql.GetUserInfo();
                    ibAvatar.Source = temp.avatar_url;
                }
            });


            MessagingCenter.Unsubscribe<AboutMePage, string>(this, "praiseres");
            MessagingCenter.Subscribe<AboutMePage, string>(this, "praiseres", (sender, arg) => {
                // Only "delsuccess" shows the deleted message; any other value shows the success
                // message.
                if(arg == "delsuccess")
                {
                    Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "","点赞已删除"));
                }
                else
                {
                    Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "点赞成功"));
                }
               
            });

            MessagingCenter.Unsubscribe<AboutMeViewModel, int>(this, "setfocus_aboutme");
            MessagingCenter.Subscribe<AboutMeViewModel, int>(this, "setfocus_aboutme", (sender, arg) => {
                //设置是否关注
                if (arg == 1)
                {
                    btnAddFocus.Text = "已关注";
                    btnAddFocusBG.BackgroundColor = Color.FromHex("#97979f");
                }
                else if (arg == 2)
                {
                    btnAddFocus.Text = "+关注";
                    btnAddFocusBG.BackgroundColor = Color.FromHex("#2C9EFF");
                }
                else
                {
                    Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "关注失败"));
                }
                
            });
            MessagingCenter.Unsubscribe<AboutMeViewModel, bool>(this, "isFocused");
            MessagingCenter.Subscribe<AboutMeViewModel, bool>(this, "isFocused", (sender, arg) => {
                //设置是否关注
                if (arg)
                {
                    btnAddFocus.Text = "已关注";
                    btnAddFocusBG.BackgroundColor = Color.FromHex("#97979f");
                }
                else
                {
                    // Only the not-followed branch re-enables the follow button; the followed
                    // branch leaves IsEnabled unchanged.
                    btnAddFocus.Text = "+关注";
                    btnAddFocusBG.BackgroundColor = Color.FromHex("#2C9EFF");
                    btnAddFocus.IsEnabled = true;
                }
            });

            MessagingCenter.Unsubscribe<UserService, string>(this, "error_aboutme");
            MessagingCenter.Subscribe<UserService, string>(this, "error_aboutme", (sender, arg) => {
                // Only "nickexists" produces an alert; other error values are ignored.
                if (arg == "nickexists")
                {
                    Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "昵称已存在"));
                }
            });

            //设置用户，来自user_service
            MessagingCenter.Unsubscribe<UserService, string>(this, "setuserinfo_aboutme");
            MessagingCenter.Subscribe<UserService, string>(this, "setuserinfo_aboutme", (sender, arg) =>
            {
                // Any value other than "success" is treated as a failure.
                if (arg == "success")
                {
                    //保存图片
                    if (WPFHelper.IsSavaData)
                    {
                        WPFHelper.IsSavaData = false;
                    }

                    //跳转方式解决界面无法刷新问题
                    Navigation.PushAsync(new AboutMePage(_user_id));

                    //热门主页刷新信息
                    viewModels.GetHobbyCommand.Execute(null);
                    viewModels.GetUserCommand.Execute(null);
                    viewModels.GetUserDataCommand.Execute(null);
                 }
                 else
                 {
                    Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "设置用户信息失败"));
                 }
                // Runs on success and failure alike, restoring the edit button hidden while
                // editing.
                btnEdit.IsVisible = true;
            });

            //消息框
            MessagingCenter.Unsubscribe<AboutMePage, bool>(this, "MyMSG_CONFIRM");
            MessagingCenter.Subscribe<AboutMePage, bool>(this, "MyMSG_CONFIRM", (sender1, arg) =>
            {
                //如果窗口返回ok且是保存用户信息的询问框消息，则进行保存
                if (arg == true && IsAlert == true)
                {
                    SaveData();
                    IsAlert = false;
                }
            });
            // Runs after the handlers are registered, so an edit-mode exit triggered here sees the
            // current subscriptions.
            DisplayTab();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removes the same messages subscribed in OnAppearing so a page that is off screen no
            // longer reacts to them.
            MessagingCenter.Unsubscribe<AboutMePage, bool>(this, "MyMSG_CONFIRM");

            //设置用户，来自user_service
            MessagingCenter.Unsubscribe<UserService, string>(this, "setuserinfo_aboutme");
            MessagingCenter.Unsubscribe<AboutMeViewModel, bool>(this, "isFocused");
            MessagingCenter.Unsubscribe<AboutMeViewModel, int>(this, "setfocus_aboutme");
            MessagingCenter.Unsubscribe<AboutMePage, string>(this, "praiseres");
            MessagingCenter.Unsubscribe<UserService, string>(this, "error_aboutme");
            MessagingCenter.Unsubscribe<InformationWPFViewModel, UserInfoData>(this, "myuserinfo");
        }

        /// <summary>
        /// Applies the info-tab styling used by the info tab's tap handler, but targets the info
        /// frame by name instead of the sender.
        /// </summary>
        public void DisplayTab()
        {
            if(show_tab == 2)
            {
                InfoDel.IsVisible = true;
                SkillDel.IsVisible = false;
                infotext.TextColor = Color.FromHex("#ffffff");
                info.BackgroundColor = Color.FromHex("#2C9EFF");
                found.BackgroundColor = Color.FromHex("#e7eaf0");
                skill.BackgroundColor = Color.FromHex("#e7eaf0");
                foundtext.TextColor = Color.FromHex("#5f5f6b");
                skilltext.TextColor = Color.FromHex("#5f5f6b");
                // Leaves edit mode only when the edit button is hidden and IsEdit is set;
                // CompareDataDif is not called on this path.
                if (btnEdit.IsVisible == false)
                {
                    if (IsEdit)
                    {
                        SetNoEditState(true);
                    }
                }

                // The edit button is shown only on one's own profile, and the naming panel is
                // hidden there.
                if (isMe == 1)
                {
                    //自己是否可编辑
                    slNaming.IsVisible = false;
                    btnEdit.IsVisible = true;
                }
                else
                {
                    btnEdit.IsVisible = false;
                }
            }
        }
        /// <summary>
        /// 窗口返回方法
        /// </summary>
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        //编辑资料选项
        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            //按下后按钮变换状态

            InfoDel.IsVisible = true;
            SkillDel.IsVisible = false;
            infotext.TextColor = Color.FromHex("#ffffff");
            (sender as Frame).BackgroundColor = Color.FromHex("#2C9EFF");

            found.BackgroundColor = Color.FromHex("#e7eaf0");
            skill.BackgroundColor = Color.FromHex("#e7eaf0");
            foundtext.TextColor = Color.FromHex("#5f5f6b");
            skilltext.TextColor = Color.FromHex("#5f5f6b");

            // Same exit-from-edit rule as DisplayTab: SetNoEditState(true) is called only while
            // editing with the edit button hidden.
            if (btnEdit.IsVisible == false)
            {
                if (IsEdit)
                {
                    SetNoEditState(true);
                }
            }

            if (isMe == 1)
            {
                //自己是否可编辑
                slNaming.IsVisible = false;
                btnEdit.IsVisible = true;
            }
            else
            {
                btnEdit.IsVisible = false;
            }
        }

        //技能选项
        void TapGestureRecognizer_Tapped_1(System.Object sender, System.EventArgs e)
        {
            editsum.IsVisible = false;
            InfoDel.IsVisible = false;
            SkillDel.IsVisible = false;
            foundtext.TextColor = Color.FromHex("#ffffff");
            (sender as Frame).BackgroundColor = Color.FromHex("#2C9EFF");
            info.BackgroundColor = Color.FromHex("#e7eaf0");
            skill.BackgroundColor = Color.FromHex("#e7eaf0");
            infotext.TextColor = Color.FromHex("#5f5f6b");
            skilltext.TextColor = Color.FromHex("#5f5f6b");
            // The edit button is hidden on this tab for every user.
            btnEdit.IsVisible = false;

            // Leaving edit mode here passes false, unlike the info tab, and then runs
            // CompareDataDif.
            if (IsEdit)
            {
                SetNoEditState(false);
                CompareDataDif();
            }

            // Loads this tab's content through the view model each time the tab is tapped.
            _viewModel.SubFoundCommand.Execute(null);
        }

        //物品展示选项
        void TapGestureRecognizer_Tapped_2(System.Object sender, System.EventArgs e)
        {
            editsum.IsVisible = false;
            InfoDel.IsVisible = false;
            // Unlike the found tab, this tab keeps SkillDel visible.
            SkillDel.IsVisible = true;
            skilltext.TextColor = Color.FromHex("#ffffff");
            (sender as Frame).BackgroundColor = Color.FromHex("#2C9EFF");
            info.BackgroundColor = Color.FromHex("#e7eaf0");
            found.BackgroundColor = Color.FromHex("#e7eaf0");
            infotext.TextColor = Color.FromHex("#5f5f6b");
            foundtext.TextColor = Color.FromHex("#5f5f6b");
            btnEdit.IsVisible = false;
            // Same edit-mode exit as the found tab, but no view-model command is run afterwards.
            if (IsEdit)
            {
                SetNoEditState(false);
                CompareDataDif();
            }
        }


        void Player_Tapped(System.Object sender, System.EventArgs e)
        {
           
        }

        void lwHobbys_ItemAppearing(System.Object sender, Xamarin.Forms.ItemVisibilityEventArgs e)
        {
           
        }

        //技能说明
        void ImageButton_Clicked(System.Object sender, System.EventArgs e)
        {
            // The button's CommandParameter must be a UserHobbyInfoData; a different parameter
            // makes user_hobby null and the next line throws.
            UserHobbyInfoData user_hobby = (sender as ImageButton).CommandParameter as UserHobbyInfoData;
            SkillsSpecificationsPage skills = new SkillsSpecificationsPage();
            skills.user_id = user_hobby.user_id;
            // Opens the skill page as a separate 650 by 680 window through the platform IWPF
            // service instead of pushing it on this page's navigation stack.
            DependencyService.Get<IWPF>().OpenWindows(skills,650,680,0,1,0);
        }


        private void BtnAddFocus_Clicked(System.Object sender, System.EventArgs e)
        {
            // Although named like a button click, it expects TappedEventArgs whose Parameter text
            // is an integer user id.
            int user_id = Convert.ToInt32(((TappedEventArgs)e).Parameter.ToString());
            // Overwrites the view model's user_id with the tapped id, so later view-model commands
            // target that id.
            _viewModel.user_id = user_id;
            _viewModel.SetFocusCommand.Execute(null);
        }


        void Image_Tapped(object sender, System.EventArgs e)
        {
            ImageSource _target = (sender as Image).Source;
            BrowsePhotosPage browsephotos = new BrowsePhotosPage();
            // The image source's BindingContext must be a DynamicImage for the cast to succeed.
            browsephotos.dyImage = (DynamicImage)_target.BindingContext;
            Navigation.PushAsync(browsephotos);
        }

        void Video_Tapped(object sender, System.EventArgs e)
        {
            // The tap parameter is converted to the long dynamic id that FoundVideoPage loads.
            long dynamic_id = Convert.ToInt64(((TappedEventArgs)e).Parameter);
            FoundVideoPage browsephotos = new FoundVideoPage();
            browsephotos.dynamic_id = dynamic_id;
            Navigation.PushAsync(browsephotos);
        }

        void Avatar_Tapped(object sender, EventArgs e)
        {
            int user_id = Convert.ToInt32(((TappedEventArgs)e).Parameter);
            // Opens another profile page on the same navigation stack for the tapped user.
            Navigation.PushAsync(new AboutMePage(user_id));
        }

        void RewardPop(object sender, EventArgs e)
        {
            UserDynamicData userDynamic = (UserDynamicData)((TappedEventArgs)e).Parameter;
            RewardPopPage rewardPopPage = new RewardPopPage();
            rewardPopPage.userDynamic = userDynamic;
        }
        void CommentPop(object sender, EventArgs e)
        {
            UserDynamicData userDynamic = (UserDynamicData)((TappedEventArgs)e).Parameter;
            FoundePopPage foundePopPage = new FoundePopPage();
            foundePopPage.dynamic_id = userDynamic.dynamic_id;
            foundePopPage.userDynamic = userDynamic;
        }
        void PraisePop(object sender, EventArgs e)
        {
            UserDynamicData userDynamic = (UserDynamicData)((TappedEventArgs)e).Parameter;
        }

        void FoundVideo_Tapped(object sender, EventArgs e)
        {
            UserDynamicData userDynamic = (UserDynamicData)((TappedEventArgs)e).Parameter;
            FoundVideoPage browsephotos = new FoundVideoPage();
            browsephotos.userDynamic = userDynamic;
            Navigation.PushAsync(browsephotos);
        }

        private void btnChat_Clicked(object sender, EventArgs e)
        {
            // The chat button's CommandParameter carries the profile's UserInfoData, which
            // supplies both the chat partner and the window title.
            UserInfoData userinfo = (sender as Button).CommandParameter as UserInfoData;
            // The current window is closed through IWPF before the chat window is opened.
            DependencyService.Get<IWPF>().Close("", this, true);

            DependencyService.Get<IWPF>().OpenWindows(new ChatPage(cur_user_id, userinfo), 652, 682, 0, 1, 0);
            DependencyService.Get<IWPF>().SetWindowTitle(userinfo.nick_name);

        }

        /// <summary>
        /// Switches the controls first and only then marks the page as editing.
        /// </summary>
        void edit_Clicked(System.Object sender, System.EventArgs e)
        {
            SetEditState();
            IsEdit = true;
        }


        /// <summary>
        /// Swaps each read-only label for its editor and copies the current value across.
        /// </summary>
        public void SetEditState()
        {
            username.IsVisible = false;
            editusernameF.IsVisible = true;
            editusername.Text = username.Text;
            age.IsVisible = false;
            birthPicker.IsVisible = true;
            signature.IsVisible = false;
            signatureedit.IsVisible = true;
            signatureedits.BorderColor = Color.FromHex("#c9c9ce");
            signatureedit.Text = _viewModel.userInfo.autograph;
            chatbtn.IsVisible = false;
            editsum.IsVisible = true;
            TextSum.IsVisible = true;
            editinfo.IsVisible = true;
            btnEdit.IsVisible = false;
            sexselect.IsVisible = true;
            sex.IsVisible = false;
            // Any sexuality value other than 1 preselects the second option.
            sexselect.SelectedItem = _viewModel.userInfo.sexuality == 1 ? "男" : "女";
            // Keeps the avatar path shown in lbAvatar as the image path for the edit session.
            img_path = lbAvatar.Text;
            // lbBirthdateInt must hold an integer Unix time; an empty or non-numeric label makes
            // int.Parse throw before the picker is set.
            birthPicker.Date = Helper.GetDateTimeFromUnixTime(int.Parse(lbBirthdateInt.Text));
            saveFrame.BackgroundColor = Color.FromHex("#2C9EFF");
        }


        async void btnFab_Clicked(System.Object sender, System.EventArgs e)
        {
            await DisplayAlert("FAB Clicked!", "Congrats on creating your FAB!", "Thanks!");
        }

        async void Copy_Tapped(System.Object sender, EventArgs e)
        {
            // Copies the viewed profile's numeric id, not the signed-in user's, to the clipboard
            // as text.
            await Clipboard.SetTextAsync(_user_id.ToString());
        }


    }
}
