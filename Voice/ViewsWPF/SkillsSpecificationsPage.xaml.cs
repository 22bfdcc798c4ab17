/*
 * A Xamarin.Forms page shows one user's skills with price, voice clips and detail panels, and lets
 * a visitor follow, chat, place an order or open a naming bid, opening further windows through the
 * IWPF dependency service. OnAppearing reads the logged-in user from SqlDB, shows either the owner
 * or the visitor controls, runs view model commands and subscribes to the "gethobby", "setfocus"
 * and "isFocused" messages that carry their results back. OnDisappearing unsubscribes those
 * messages and detaches the content and binding context, and OnAppearing restores them. Selecting
 * a skill, by a tap or through show_hobby_name, sets current_hobby, recolors the skill chips,
 * rewrites the order button text and shows only the detail panel whose image matches. The edit and
 * order handlers then read that selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Plugin.AudioRecorder;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SkillsSpecificationsPage : ContentPage
    {
        /// <summary>
        /// Plays the voice clips. Its IsCompletePlay event is hooked in OnAppearing and unhooked in
        /// OnDisappearing, and playback is stopped when the page disappears.
        /// </summary>
        private IPcRecorder PcRecorder;

        private SkillsSpecificationsViewModel _viewModel;
        /// <summary>
        /// Id of the profile being shown. It is compared with the logged-in user to choose the
        /// owner or visitor layout, and it is passed to the view model, the visit log, orders and
        /// AboutMePage.
        /// </summary>
        public int user_id;
        public bool ComeFromAboutMePage;
        /// <summary>
        /// Id of the selected skill. It is set by the "gethobby" message, by a chip tap or by
        /// ChangeShowHobby, and edit_Clicked passes it to EditSkillsPage.
        /// </summary>
        public int current_hobby_id;

        public int cur_user_id;//当前登录的用户id
        /// <summary>
        /// When the "gethobby" handler runs and either of these two fields is set, it calls
        /// ChangeShowHobby. That method matches by show_hobby_name only.
        /// </summary>
        public int show_hobby_id;
        public string show_hobby_name;
        /// <summary>
        /// Set to 1 for the owner and 0 for a visitor in OnAppearing.
        /// </summary>
        public int isme=0;
        public UserHobbyAllData current_hobby;
        AudioPlayer player;
        /// <summary>
        /// Animation of the clip that is playing now. It is kept so that SetAnimationStatus can
        /// stop it when playback completes or another clip is tapped.
        /// </summary>
        AnimationView Animation;
        /// <summary>
        /// Holds the visual tree while OnDisappearing has detached it.
        /// </summary>
        private View _pageContent;
        
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Stops playback so audio does not continue after leaving. The handler is then
            // unhooked, so the recorder no longer calls SetAnimationStatus on this page.
            PcRecorder.Stop();
            PcRecorder.IsCompletePlay -= SetAnimationStatus;
            MessagingCenter.Unsubscribe<MessageService, bool>(this, "PlayComplete");
            MessagingCenter.Unsubscribe<SkillsSpecificationsViewModel, bool>(this, "isFocused");//取消订阅关注结果
            MessagingCenter.Unsubscribe<SkillsSpecificationsViewModel, int>(this, "setfocus");//设置关注事件结果通知
            MessagingCenter.Unsubscribe<SkillsSpecificationsViewModel, UserHobbyAllData>(this, "gethobby");

            // Clearing BindingContext and Content after unsubscribing detaches the view model and
            // visual tree while the page is off screen; OnAppearing puts them back.
            _pageContent = Content;
            BindingContext = null;
            Content = null;
        }
        public SkillsSpecificationsPage()
        {
            
                     
            // The named controls exist only after InitializeComponent. The view model is kept in
            // _viewModel so that OnAppearing can reattach it after OnDisappearing cleared
            // BindingContext.
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);

            try
            {
                BindingContext = _viewModel = new SkillsSpecificationsViewModel();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // OnAppearing copies user_id to the view model again once the caller has set the
            // field.
            _viewModel.user_id = user_id;
            player = new AudioPlayer();
        }
        public async void InsertLog(int user_id, int to_user_id)
        {

            // A visit is recorded only for a non-zero target that differs from the viewer. For
            // example, user 5 viewing 9 writes a row, while 5 viewing 5, or any view of id 0,
            // writes nothing.
            if (to_user_id != 0 && to_user_id != user_id)
            {
                //添加到最近来访记录
                UserVisitDB userVisit = new UserVisitDB();

                userVisit.user_id = user_id;
                userVisit.to_user_id = to_user_id;
                // The creation time is stored as Unix time from the local clock. OnAppearing calls
                // this method without awaiting, so the page does not wait for the write.
                userVisit.create_time = Helper.GetUnixTimeFromDateTime(DateTime.Now);
                userVisit.target_type = 2;
                userVisit.target_value = 0;

                RelationService relationService = new RelationService();
                await relationService.InsertVisitLogAsync(userVisit, true);


            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Restores the view only after OnDisappearing detached it. On the first appearance
            // Content comes from InitializeComponent and _pageContent is still null, so nothing is
            // swapped.
            if (Content == null && _pageContent != null)
            {
                Content = _pageContent;
                BindingContext = _viewModel;
            }
            // Hooked on each appearance and unhooked on each disappearance, so the handler stays
            // attached once.
            PcRecorder.IsCompletePlay += SetAnimationStatus;
            //获取自己的id
            SqlDB sql = new SqlDB();
            UserInfoDB userinfo = sql.GetUserInfo();
            cur_user_id = userinfo.user_id;
            // Visitor branch: it hides the edit button, shows follow and chat, and asks the view
            // model for the follow state, which comes back in the "isFocused" message.
            if (user_id != userinfo.user_id)
            {
                btnEdit.IsVisible = false;

                isme = 0;

                stkNotme.IsVisible = true;

                stkIsme.IsVisible = false;


                btnAddFocus.IsVisible = true;

                btnChat.IsVisible = true;
                _viewModel.user_id = user_id;
                _viewModel.IsFocusedCommand.Execute(null);
            }
            else
            {
                btnEdit.IsVisible = true;
               
                isme = 1;
                stkNotme.IsVisible = false;
                

                stkIsme.IsVisible = true;
                slNamingBG.IsVisible = false;
            }



            _viewModel.user_id = user_id;
            // The skill data comes back asynchronously through the "gethobby" message subscribed
            // below.
            _viewModel.GetUserHobbyCommand.Execute(null);
            ShowPerson();

            // Unsubscribing before subscribing keeps repeated OnAppearing calls from stacking
            // duplicate handlers. The same pattern is used for "setfocus" and "isFocused".
            MessagingCenter.Unsubscribe<SkillsSpecificationsViewModel, UserHobbyAllData>(this, "gethobby");//获取当前技能信息
            MessagingCenter.Subscribe<SkillsSpecificationsViewModel, UserHobbyAllData>(this, "gethobby", (sender, arg) =>
            {
                // With no skill data the page opens ApplyBigGodPage and removes itself from the
                // stack, so going back does not return here.
                if (arg == null)
                {
                    Navigation.PushAsync(new ApplyBigGodPage());
                    Navigation.RemovePage(this);
                }
                else
                {
                    current_hobby_id = arg.hobby_id;
                    current_hobby = arg;
                    // The button text is price, unit and the order label joined. For example,
                    // price 30 with unit "x" gives "30x下单".
                    btnOrder.Text = arg.hobby_price.ToString() + arg.hobby_unit + "下单";
                    if (show_hobby_id > 0 || show_hobby_name != "")
                    {
                        ChangeShowHobby();
                    }
                }
            });


            MessagingCenter.Unsubscribe<SkillsSpecificationsViewModel, int>(this, "setfocus");//设置关注事件结果通知
            // Any result other than 1 or 2 leaves the button unchanged and opens a modal failure
            // alert. 1 sets the grey followed style and 2 the blue follow style.
            MessagingCenter.Subscribe<SkillsSpecificationsViewModel, int>(this, "setfocus", (sender, arg) =>
            {
                if (arg == 1)//已关注
                {
                    btnAddFocus.Text = "已关注";
                    btnAddFocus.BackgroundColor = Color.FromHex("#97979f");
                }
                else if (arg == 2)//未关注
                {
                    btnAddFocus.Text = "+关注";
                    btnAddFocus.BackgroundColor = Color.FromHex("#2C9EFF");
                }
                else
                {
                   this.Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "关注失败")); 
                }
            });

            MessagingCenter.Unsubscribe<SkillsSpecificationsViewModel, bool>(this, "isFocused");//获取关注结果
            // Only the not-followed branch sets IsEnabled back to true.
            MessagingCenter.Subscribe<SkillsSpecificationsViewModel, bool>(this, "isFocused", (sender, arg) =>
            {
                
                    if (arg)//已关注
                    {
                        btnAddFocus.Text = "已关注";
                        btnAddFocus.BackgroundColor = Color.FromHex("#97979f");
                    }
                    else//未关注
                    {
                        btnAddFocus.Text = "+关注";
                        btnAddFocus.BackgroundColor = Color.FromHex("#2C9EFF");
                        btnAddFocus.IsEnabled = true;
                    }
              
            });

            // Runs after both branches, so stkIsme ends hidden even for the owner, whose branch
            // set it visible.
            stkIsme.IsVisible = false;
            InsertLog(userinfo.user_id, user_id);

        }
        public void SetAnimationStatus(bool IsCompletePlay)
        {
            // The parameter is not read. The method stops the stored animation only if it is still
            // playing, then forgets it so that a later call does nothing.
            if (Animation != null && Animation.IsPlaying)
            {
                Animation.PlaybackFinished();
                Animation = null;
            }
        }
        
        public void TopBarBack(Object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        public List<SkillsSpecificationsModel> CarouselViewSource { get; set; } = new List<SkillsSpecificationsModel>();

        

        /// <summary>
        /// 切换技能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

            // The tap parameter is the tapped skill. Each sibling chip is a Frame whose first
            // child Label holds a skill name.
            UserHobbyAllData uhobby = (UserHobbyAllData)((TappedEventArgs)e).Parameter;
            var allhobbys = _viewModel.allHobbys;
            foreach (View v in ((StackLayout)((Frame)sender).Parent).Children)
            {
            
                // Matching is by name, so chips with the same name as the tapped skill are all
                // highlighted blue and the rest are greyed.
                if (uhobby.hobby_name == ((Label)((Frame)v).Children[0]).Text)
                {
                    current_hobby_id = uhobby.hobby_id;
                    current_hobby = uhobby;
                    btnOrder.Text = uhobby.hobby_price.ToString() + uhobby.hobby_unit + "下单";
                    ((Frame)v).BackgroundColor = Color.FromHex("#2C9EFF");
                    ((Label)((Frame)v).Children[0]).TextColor = Color.FromHex("#ffffff");
                }
                else
                {
                    ((Label)((Frame)v).Children[0]).TextColor = Color.FromHex("#97979f");
                    ((Frame)v).BackgroundColor = Color.FromHex("#e7eaf0");
                }
                
            }
            // Each detail panel is a StackLayout whose second child Frame holds an Image. The
            // panel stays visible only when the image source's string form equals "Uri: " followed
            // by the skill's image address, so skills sharing an image show the same panels.
            foreach (View v in slDetail.Children)
            {              
                //需要改变的内容
                string source = ((Image)((Frame)((StackLayout)v).Children[1]).Children[0]).Source.ToString();
                if ("Uri: " + uhobby.hobby_img == source)
                {
                    v.IsVisible = true;
                }
                else
                {
                    v.IsVisible = false;
                }
            }
        }
        public void ChangeShowHobby()//通过点击头像进来进来，跳转到点击的技能项
        {
            StackLayout members = slHobby;
            var hobbys = members.Children;
            // The last skill whose name matches wins. If none matches, current_hobby keeps the
            // value set by the "gethobby" message.
            foreach(var hobby in _viewModel.allHobbys)
            {
                if (hobby.hobby_name == show_hobby_name)
                {
                    current_hobby_id = hobby.hobby_id;
                    current_hobby = hobby;
                }
            }
            foreach (View v in hobbys)
            {
                // The chip loop repeats the highlighting in TapGestureRecognizer_Tapped, but
                // compares chip labels with show_hobby_name instead of a tapped skill.
                if (show_hobby_name == ((Label)((Frame)v).Children[0]).Text)
                {
                    btnOrder.Text = current_hobby.hobby_price.ToString() + current_hobby.hobby_unit + "下单";
                    ((Frame)v).BackgroundColor = Color.FromHex("#2C9EFF");
                    ((Label)((Frame)v).Children[0]).TextColor = Color.FromHex("#ffffff");
                }
                else
                {
                    ((Label)((Frame)v).Children[0]).TextColor = Color.FromHex("#97979f");
                    ((Frame)v).BackgroundColor = Color.FromHex("#e7eaf0");
                }

            }
            foreach (View v in slDetail.Children)
            {
                //需要改变的内容

                string source = ((Image)((Frame)((StackLayout)v).Children[1]).Children[0]).Source.ToString();
                // Uses the same "Uri: " image comparison as a tap to choose the visible detail
                // panel.
                if ("Uri: " + current_hobby.hobby_img == source)
                {
                    v.IsVisible = true;
                }
                else
                {
                    v.IsVisible = false;
                }
            }
        }
        private void edit_Clicked(object sender, EventArgs e)
        {
            // Edits the skill chosen last, by message, tap or ChangeShowHobby.
            EditSkillsPage editSkillsPage = new EditSkillsPage(current_hobby_id);
            Navigation.PushAsync(editSkillsPage);
        }
        public void ShowPerson()
        {
            SqlDB sql = new SqlDB();
            UserInfoDB userinfo = sql.GetUserInfo();
            // Reads the logged-in user again and shows the follow area only to visitors.
            if (user_id != userinfo.user_id)
            {
                slFocus.IsVisible = true;
               

            }
            else
            {
               


                slFocus.IsVisible = false;
                
            }

        }
        private void TapPlayer_Tapped(object sender, EventArgs e)
        {
            // The tap parameter is the clip address. The sender StackLayout's first Frame contains
            // a StackLayout whose child 0 is the animation and child 1 is the duration label.
            string url = ((TappedEventArgs)e).Parameter.ToString();
            View animation = ((StackLayout)((Frame)((StackLayout)sender).Children[0]).Children[0]).Children[0];
            View Voicetime = ((StackLayout)((Frame)((StackLayout)sender).Children[0]).Children[0]).Children[1];
            AnimationView curAnimation = (AnimationView)animation;
            Label lblTime = (Label)Voicetime;
            // Stops any earlier animation first so that only one clip animates at a time.
            SetAnimationStatus(false);
            // A duration label of "0" skips the animation, but the file is still played below.
            if (!lblTime.Text.Trim().Equals("0"))
            {
                // Starts and remembers the animation if it is idle, otherwise stops it and clears
                // the reference.
                if (!curAnimation.IsPlaying)
                {
                    Animation = curAnimation;
                    curAnimation.Play();
                }
                else
                {
                    curAnimation.PlaybackFinished();
                    Animation = null;
                }
            }

            // Playback is requested in every case, whatever the animation branch did.
            PcRecorder.PlayFile<SkillsSpecificationsPage>(url);
        }

        private void SlDetail_BindingContextChanged(object sender, EventArgs e)
        {
            StackLayout views = (StackLayout)sender;
            // A panel is shown only when its first Label reads "1" when its binding context is
            // set. Taps and ChangeShowHobby later override this visibility.
            if (((Label)views.Children[0]).Text == "1")
            {
                views.IsVisible = true;
            }
            else
            {
                views.IsVisible = false;
            }
        }

        /// <summary>
        /// 关注事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAddFocus_Clicked(object sender, EventArgs e)
        {
            // The button's CommandParameter is converted to an int and replaces the view model's
            // user_id. The follow result arrives through the "setfocus" message.
            int id = System.Convert.ToInt32(((Button)sender).CommandParameter);
            _viewModel.user_id = id;
            _viewModel.SetFocusCommand.Execute(null);
            
        }

        /// <summary>
        /// 私聊按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnChat_Clicked(object sender, EventArgs e)
        {
            // The CommandParameter must be a UserInfoHobbyData. Its id, nick name, avatar and iscs
            // are copied into the UserInfoData that ChatPage takes.
            UserInfoHobbyData spdata = (UserInfoHobbyData)((Button)sender).CommandParameter;

            UserInfoData userData = new UserInfoData()
            {
                user_id = spdata.user_id,
                nick_name = spdata.nick_name,
                avatar_url = spdata.avatar_url,
                iscs = spdata.iscs
            };

            // The chat window is opened for the logged-in user, and the window title is then set
            // to the other user's nick name.
            DependencyService.Get<IWPF>().OpenWindows(new ChatPage(cur_user_id, userData, null),
                                                    652, 682, 0, 1, 0, -1, -1, false, "-1", true, false, false);
            DependencyService.Get<IWPF>().SetWindowTitle(userData.nick_name, false);
        }

        /// <summary>
        /// 更多操作，采用底部菜单弹出方式;
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            var action = await DisplayActionSheet("更多",
                                                      "取消",
                                                      null,
                                                      new string[] { "举报" });
        }
        /// <summary>
        /// 下单按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOrder_Clicked(object sender, EventArgs e)
        {
               // current_hobby must have been set by the "gethobby" message, a tap or
               // ChangeShowHobby before this runs.
               var obj = TransferData(current_hobby);
            ObservableCollection<RoomQueueData> m_GodList = new ObservableCollection<RoomQueueData>();

           
                // The nick name and avatar come from the lbNick and lbAvatar labels, and the list
                // is passed to ConfirmAnOrderPage with the skill id.
                if (obj.user_id == user_id)
                {
                    obj.nick_name = lbNick.Text;
                    obj.avatar_url = lbAvatar.Text;
                    m_GodList.Add(obj);
                }
                if (m_GodList != null)
                {
                    DependencyService.Get<IWPF>().OpenWindows(new Views.ConfirmAnOrderPage(m_GodList,current_hobby.hobby_id, null),
                                                            402, 612, 0, 1, 0, -1, -1, false, "-1", true, false, false);
                }
            
        }

        public RoomQueueData TransferData(UserHobbyAllData uhobby)
        {
            // Copies the page's user_id and the skill fields, turning the price into a string. The
            // nick name and avatar are left for the caller to fill.
            return new RoomQueueData()
            {
                user_id =user_id,
                hobby_price = uhobby.hobby_price.ToString(),
                hobby_id = uhobby.hobby_id,
                hobby_name = uhobby.hobby_name,
                hobby_unit = uhobby.hobby_unit
            };
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnClose(object sender, EventArgs e)
        {
            // Passes the page Title and the page itself to the IWPF host. BtnMin does the same for
            // minimizing.
            DependencyService.Get<IWPF>().Close(this.Title, this, true, false);
        }
        /// <summary>
        /// 最小化窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnMin(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Mini(this.Title, this, true, false);
        }




        /// <summary>
        /// 冠名
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNaming_Clicked(object sender, EventArgs e)
        {
            // The tap parameter is converted to the user id. The window title argument is "冠名"
            // followed by that id.
            int uid = System.Convert.ToInt32(((TappedEventArgs)e).Parameter);
            DependencyService.Get<IWPF>().OpenWindows(new NamingBidPage(uid, 1),
                                                        360, 660, 0, 1, 0, -1, -1, false, "冠名" + uid.ToString(), true, false, false);
        }
        private void Naming_Tapped(object sender, EventArgs e)
        {
            // Opens the same naming bid window as btnNaming_Clicked, for taps.
            int uid = System.Convert.ToInt32(((TappedEventArgs)e).Parameter);
            DependencyService.Get<IWPF>().OpenWindows(new NamingBidPage(uid, 1),
                                                        360, 660, 0, 1, 0, -1, -1, false, "冠名" + uid.ToString(), true, false, false);
        }
        private void Avatar_Tapped(object sender, EventArgs e)
        {
            // show_tab is set to 1 before AboutMePage opens in its own window.
            AboutMePage aboutme = new AboutMePage(user_id);
            aboutme.show_tab = 1;
            DependencyService.Get<IWPF>().OpenWindows(aboutme,
                                                            652, 682, 0, 1, 0, -1, -1, false, "-1", true, false, false);
        }
        private void TapGestureRecognizer_Tapped_Image(object sender, EventArgs e)
        {
            TappedEventArgs tappedEventArgs = e as TappedEventArgs;
            // Taps whose event is not a TappedEventArgs, or that carry no parameter, are ignored.
            // Otherwise the parameter's string form is opened in the image zoom window.
            if (tappedEventArgs != null && tappedEventArgs.Parameter != null)
            {
                DependencyService.Get<IWPF>().ShowImageZoomBrowseWindow(tappedEventArgs.Parameter.ToString(),
                                                                        652, 682, "");
            }
        }
    }
}
