/*
 * Backs a one-to-one chat screen: the constructors build a ChatPageViewModel from a MessageData,
 * bind it, and pass the page itself so the view model can call back into its public navigation,
 * scrolling and refresh methods. OnAppearing waits 200 ms, then subscribes to MessagingCenter
 * topics for incoming messages, avatar and nickname changes and playback completion, loads
 * messages and user data, and schedules focus and unread clearing. OnDisappearing removes those
 * subscriptions and stops recording and playback. Voice bubbles play through the static
 * PcRecorder, with the static Animation and GifImage fields tracking which bubble is active so a
 * second tap on it stops playback. Secondary windows such as orders, skills and top-up open
 * through the IWPF dependency service.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.ViewModels;
using System.Threading.Tasks;
using Plugin.AudioRecorder;
using PanCardView;
using System.Collections.ObjectModel;
using System.Linq;
using Voice.Models;
using Voice.Controls;
using Voice.Services;
using Voice.Helpers;
using ImageCircle.Forms.Plugin.Abstractions;
using Image = Xamarin.Forms.Image;

namespace Voice.ViewsWPF
{
    //聊天详情页面
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatPage : ContentPage
    {
        /// <summary>
        /// Null until the message constructor runs with a non-null message; iniViewSize,
        /// OnAppearing and OnDisappearing test for null before using it.
        /// </summary>
        public ChatPageViewModel ViewModel = null;
        /// <summary>
        /// The message the page was opened with; its User_id and To_user_id build the chat topic
        /// used both to subscribe and to unsubscribe.
        /// </summary>
        readonly Message RawMessage = null;//传入的一级参数

        public WordsLibrary library;
        public ContentCheck check;

        /// <summary>
        /// Cleared by EndRefreshed. Once it is false, pulling the list only ends the refresh
        /// spinner and no longer loads older messages.
        /// </summary>
        private bool CanRefreshing = true;

        /// <summary>
        /// Makes the client-database history load in OnAppearing happen on the first appearance
        /// only; later appearances load just the latest messages.
        /// </summary>
        private bool isHadOnappearLoadOver = false; //是否在OnAppearing结束时加载过消息

        #region room变量定义
        /// <summary>
        /// Remaining recording time in milliseconds, set in Voice_Pressed from
        /// VOICE_AUDIO_TIMEOUT_SECOND and reduced by 1000 on each timer tick.
        /// </summary>
        private int VoiceAudioTiming;
        /// <summary>
        /// recordstatus is true while recording; the countdown timer in Voice_Pressed stops on its
        /// next tick once this is false.
        /// </summary>
        private bool recordstatus = false, IsVoiceAudioStop = true; //录音状态
        private List<MessageData> showGiftList = new List<MessageData>();//投放礼物列表
        RoomService roomService = new RoomService();
        MessageData cellMessageData = new MessageData();//选择的礼物信息
        OrderRemindMessage orderRemindMessage = new OrderRemindMessage();
        #endregion

        int iCurrentTimeOfShowGiftWin = 0;//记录当前推送礼物包的时间

        AlertPopPage AlertPopPages = null;

        Action<bool> OkCancelResultAction = null;

        private int CellRoom_ID = 0;


        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ChatPage()
        {
            InitializeComponent();
            MyKeyEventPublish.myKeyEventPublish.OnKeyDown += OnKeyDownCallBack;
            NavigationPage.SetHasNavigationBar(this, false);
        }
        /// <summary>
        /// Main constructor; the other overloads route into it, so every fully built page has
        /// RawMessage and ViewModel set from one non-null MessageData.
        /// </summary>
        public ChatPage(MessageData Message, RoomQueueData ChatHobbyDetail = null, bool sendMessage = false, int is_cs = 0)
        {
            InitializeComponent();
            MyKeyEventPublish.myKeyEventPublish.OnKeyDown += OnKeyDownCallBack;
            NavigationPage.SetHasNavigationBar(this, false);

            // With no message the page pops itself and returns early, leaving RawMessage and
            // ViewModel null; OnAppearing and OnDisappearing check for this.
            if (Message == null)
            {
                Navigation.PopAsync();
                return;
            }

            RawMessage = Message;
            // The binding context and ViewModel are the same object, so XAML bindings and the
            // commands run from code-behind act on one shared state.
            this.BindingContext = ViewModel = new ChatPageViewModel(this, Message, ChatHobbyDetail,sendMessage,is_cs);

        }
        /// <summary>
        /// Reads the partner id from the view model's ToUserData, so it needs ViewModel to be set.
        /// </summary>
        public int toUserID
        {
            get
            {
                return ViewModel.ToUserData.user_id;
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="ToUser"></param>
        public ChatPage(int userId, UserInfoData ToUser, RoomQueueData ChatHobbyDetail = null)
            : this(new MessageData()
            {
                User_id = userId,
                To_user_id = ToUser.user_id,
                To_nick_name = ToUser.nick_name,
                To_user_avatar_url = ToUser.avatar_url
            }, ChatHobbyDetail, false,ToUser.iscs)
        { }
        #endregion

        #region 修改控件大小
        /// <summary>
        /// Adds 78 to the list's requested height when no hobby detail is shown; for example, a
        /// request of 400 becomes 478. Each call adds another 78.
        /// </summary>
        public void iniViewSize()
        {
            if (ViewModel == null || ViewModel.ChatHobbyDetail == null)
            {
                MessagesListView.HeightRequest = MessagesListView.HeightRequest + 78;
            }
        }
        #endregion

        #region 登录
        /// <summary>
        /// 登录
        /// </summary>
        public void ToLogin()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
            });
        }

        #endregion

        #region 点击头像跳转方法；
        /// <summary>
        /// APP圆形点击跳转大神详情方法（废弃）
        /// </summary>
        private void AboutMe_Clicked(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Opens the skills page for the user and hobby held in ChatHobbyDetail as a 650 by 680
        /// window; ChatHobbyDetail must be non-null when this runs.
        /// </summary>
        private void AboutGod_Clicked(object sender, EventArgs e)
        {
            SkillsSpecificationsPage SkillsSpecifications = new SkillsSpecificationsPage();
            SkillsSpecifications.user_id = ViewModel.ChatHobbyDetail.user_id;
            SkillsSpecifications.show_hobby_id = ViewModel.ChatHobbyDetail.hobby_id;
            SkillsSpecifications.show_hobby_name = ViewModel.ChatHobbyDetail.hobby_name;

            DependencyService.Get<IWPF>().OpenWindows(SkillsSpecifications, 650, 680, 0, 1, 0, -1, -1, false, "-1", true, false, false);
        }
        /// <summary>
        /// 打开头像详情
        /// </summary>
        /// <param name="UserId"></param>
        public void ToAboutMePage(int UserId)
        {
            // Ids of zero or below are ignored. The push is queued onto the UI thread, so callers
            // may invoke this from a background thread.
            if (UserId > 0)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.Navigation.PushAsync(new AboutMePage(UserId));
                });
            }
        }
        #endregion

        /// <summary>
        /// 打开查看全部图片
        /// </summary>
        public static void ToBrowsePhotosPage(Message Message)
        {
            if (Message != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                });
            }
        }

        #region 点击订单跳转订单界面
        /// <summary>
        /// 点击订单跳转订单界面（废弃）
        /// </summary>
        private void Order_Clicked(object sender, EventArgs e)
        {
            // With no PayBillsItem as the tap parameter, the view model's order command handles
            // the tap. If the order's user_id is the current user, every status opens
            // OrderCenterPage, except status 0 with an empty order_id, which opens nothing. Orders
            // from the other party open OrderCenterAcceptPage whatever their status; for example,
            // status 2 from the partner opens the accept page.
            var data = (e as TappedEventArgs).Parameter as PayBillsItem;
            if (data == null)
            {
                ViewModel.OrderClickedCommand.Execute(null);
            }
            else
            {
                if (data.user_id == ViewModel.UserData.user_id)
                {
                    if (data.status == 0)
                    {
                        if (!String.IsNullOrEmpty(data.order_id))
                        {
                            DependencyService.Get<IWPF>().OpenWindows(WPFHelper.InitMain(typeof(OrderCenterPage)), 1002, 682, 0, 1, 0, -1, -1, false, "-1", true, false, false);

                            return;
                        }
                    }
                    else if (data.status == 1 || data.status == 2 || data.status == 9)
                    {
                        DependencyService.Get<IWPF>().OpenWindows(WPFHelper.InitMain(typeof(OrderCenterPage)), 1002, 682, 0, 1, 0, -1, -1, false, "-1", true, false, false);
                    }
                    else
                    {
                        DependencyService.Get<IWPF>().OpenWindows(WPFHelper.InitMain(typeof(OrderCenterPage)), 1002, 682, 0, 1, 0, -1, -1, false, "-1", true, false, false);
                    }
                }
                else
                {
                    if (data.status == 1)
                    {
                        DependencyService.Get<IWPF>().OpenWindows(WPFHelper.InitMain(typeof(OrderCenterAcceptPage)), 1002, 682, 0, 1, 0, -1, -1, false, "-1", true, false, false);
                    }
                    else if (data.status == 2)
                    {
                        DependencyService.Get<IWPF>().OpenWindows(WPFHelper.InitMain(typeof(OrderCenterAcceptPage)), 1002, 682, 0, 1, 0, -1, -1, false, "-1", true, false, false);
                    }
                    else
                    {
                        DependencyService.Get<IWPF>().OpenWindows(WPFHelper.InitMain(typeof(OrderCenterAcceptPage)), 1002, 682, 0, 1, 0, -1, -1, false, "-1", true, false, false);
                    }
                }
            }
        }
        #endregion

        #region 编辑订单跳转下单界面
        /// <summary>
        /// 编辑订单跳转下单界面
        /// </summary>
        public void ToConfirmAnOrderPage(RoomQueueData RoomQueueData)
        {
            // A null queue entry does nothing. Otherwise the entry is wrapped in a one-item
            // ObservableCollection, the form ConfirmAnOrderPage's constructor takes, and passed
            // together with its hobby_id.
            if (RoomQueueData != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    ObservableCollection<RoomQueueData> ConfirmAnOrderData = new ObservableCollection<RoomQueueData>();
                    ConfirmAnOrderData.Add(RoomQueueData);
                    DependencyService.Get<IWPF>().OpenWindows(new Views.ConfirmAnOrderPage(ConfirmAnOrderData,RoomQueueData.hobby_id), 402, 612, 0, 1, 0, -1, -1, false, "-1", true, false, false);
                });
            }
        }
        #endregion

        #region 跳转充值界面按钮点击方法
        private void ToTopUpPage()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PushModalAsync(new TopUpPage(), true);
            });
        }
        #endregion

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The tap parameter is the tapped product's CheckedProductData, which is passed as-is
            // to SetGiftsCheckedCommand.
            var data = (e as TappedEventArgs).Parameter as CheckedProductData;
            ViewModel.SetGiftsCheckedCommand.Execute(data);
        }

        private void BtnCharge_Clicked(object sender, EventArgs e)
        {
            TopUpPage TopUp = new TopUpPage();

            // Opens the top-up page as a 652 by 682 window.
            DependencyService.Get<IWPF>().OpenWindows(TopUp, 652, 682, 0, 1, 2, -1, -1, false, "-1", true, false, false);
        }

        private void ChatSetting_Clicked(object sender, EventArgs e)
        {
            ViewModel.ChatSettingCommand.Execute(null);
        }

        #region 跳转聊天设置界面
        /// <summary>
        /// 跳转聊天设置界面
        /// </summary>
        /// <param name="UserId"></param>
        public void ToChatSettingPage(int UserId)
        {
            // Ids of zero or below are ignored; the settings page receives the id through its
            // user_id property before it is pushed on the UI thread.
            if (UserId > 0)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.Navigation.PushAsync(new ChatSettingsPage()
                    {
                        user_id = UserId
                    });
                });
            }
        }
        #endregion

        #region 顶部返回按钮点击方法
        /// <summary>
        /// 返回按钮点击方法
        /// </summary>
        private void TopBarBack(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                this.Navigation.PopAsync();
            });
        }
        #endregion
        /// <summary>
        /// 清除列表选中项
        /// </summary>
        private void MyListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Resetting SelectedItem after each tap keeps the tapped message row from staying
                // selected.
                MessagesListView.SelectedItem = null;
            });
        }

        #region 下拉刷新
        /// <summary>
        /// 下拉刷新
        /// </summary>
        private void MessagesListView_Refreshing(object sender, EventArgs e)
        {
            // While CanRefreshing holds, a pull loads more messages from the local database. After
            // EndRefreshed, the pull must still call EndRefreshing, or the list would stay in its
            // refreshing state.
            if (CanRefreshing)
            {
                ViewModel.LoadMessageFromClientDBCommand.Execute(null);
            }
            else
            {
                EndRefreshing();
            }
        }
        /// <summary>
        /// Nothing on this page sets CanRefreshing back to true, so once this is called,
        /// pull-to-refresh stays inert for the page's lifetime.
        /// </summary>
        public void EndRefreshed()
        {
            CanRefreshing = false;
        }
        /// <summary>
        /// 刷新结束
        /// </summary>
        public void EndRefreshing()
        {
            // Marshalled to the UI thread so the view model can end the refresh from a background
            // load.
            Device.BeginInvokeOnMainThread(() =>
            {
                MessagesListView.EndRefresh();
            });
        }
        #endregion

        #region 滚动方法
        public void ShowTip(string tip)
        {
        }

        /// <summary>
        /// 滚动到某个位置
        /// </summary>
        /// <param name="Model">Model</param>
        /// <param name="startOrEnd">起始还是末尾</param>
        public void ScrollTo(object Model = null, ScrollToPosition startOrEnd = ScrollToPosition.End)
        {
            // With no model given, the target is the last item of ItemsSource. The source must be
            // an IList, and an empty or non-list source does nothing. The scroll runs on the UI
            // thread after a 10 ms delay and uses ScrollToPosition.End without animation.
            var list = MessagesListView.ItemsSource as IList;
            if (list != null && list.Count > 0)
            {
                if (Model == null)
                {
                    Model = list[list.Count - 1];
                }


                Task.Delay(10).ContinueWith(t =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        MessagesListView.ScrollTo(Model, ScrollToPosition.End, false);
                    });
                });


            }
        }

        /// <summary>
        /// 实时滚动
        /// </summary>
        /// <param name="Model"></param>
        /// <param name="startOrEnd"></param>
        public void ScrollToInTimely(object Model = null, ScrollToPosition startOrEnd = ScrollToPosition.End)
        {
            // Scrolls immediately on the UI thread with the requested position; a null model does
            // nothing.
            if (Model != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    MessagesListView.ScrollTo(Model, startOrEnd, false);
                });
            }
        }
        #endregion

        private void OnKeyDownCallBack(int keyCode)
        {
            // Writes every key code it receives to the console.
            Console.WriteLine("keycode:" + keyCode.ToString());
            switch (keyCode)
            {
                case 13://Enter
                    break;
            }
        }

        #region 页面出现时
        /// <summary>
        /// 页面出现时
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A page built with no message has no view model, so appearance does nothing beyond
            // the base call.
            if (ViewModel == null)
            {
                return;
            }
            ViewModel.LoadChatHobbyDetailFromServerCommand.Execute(null);
            // The rest of the setup runs 200 ms later in a task continuation off the UI thread;
            // the UI work inside is routed through BeginInvokeOnMainThread or Device timers.
            Task.Delay(200).ContinueWith((t) =>
            {
                ViewModel.PageAppearingInitCommand.Execute(null);
                // Clears the cached names and avatars on every appearance.
                ViewModel.UserNameAvatarDictionary.Clear();

                // The ids are ordered, so both participants derive the same topic: users 12 and 7
                // give MESSAGE_CHAT + ":7:12" whichever of them is the sender.
                var Topic = MessageService.MESSAGE_CHAT + ":" + Math.Min(RawMessage.User_id, RawMessage.To_user_id) + ":" + Math.Max(RawMessage.User_id, RawMessage.To_user_id);
                // This subscription and the next one are not preceded by Unsubscribe; they depend
                // on OnDisappearing having removed them before the next appearance.
                MessagingCenter.Subscribe<MessageService, MessageData>(this, Topic, (sender, arg) =>
                {
                    ViewModel.ReceiveLatestChatMessageCommand.Execute(arg);
                });

                // Updates to the latest private message are handed to HandleHiddenMessageCommand.
                MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_UPDATE_PRIVATE_CHAT_LATEST, (sender, arg) =>
                {
                    ViewModel.HandleHiddenMessageCommand.Execute(arg);
                });
                if (!isHadOnappearLoadOver)
                {
                    ViewModel.LoadMessageFromClientDBCommand.Execute(true);
                    isHadOnappearLoadOver = true;
                }
                // The latest messages and user data are loaded on every appearance, after the
                // one-time history load.
                ViewModel.LoadLatestMessageCommand.Execute(null);
                ViewModel.LoadUserDataCommand.Execute(null);


                InitAudioSet();
                // Unsubscribing before each Subscribe keeps a single handler per topic even if the
                // page appears again without disappearing in between.
                MessagingCenter.Unsubscribe<AboutMePage, string>(this, "head_url");
                MessagingCenter.Subscribe<AboutMePage, string>(this, "head_url", (sender, arg) =>
                {
                    ViewModel.RefreshAllAvatarInfoCommand.Execute(arg);
                });
                MessagingCenter.Unsubscribe<AboutMePage, string>(this, "MyNicknameEdit_Refresh");
                MessagingCenter.Subscribe<AboutMePage, string>(this, "MyNicknameEdit_Refresh", (sender, arg) =>
                {
                    ViewModel.RefreshAllNicknameInfoCommand.Execute(arg);
                });
                MessagingCenter.Unsubscribe<MessageService, bool>(this, "PlayComplete");
                // When playback completes, looping stops and the shared Animation reference is
                // dropped, so the next tap starts a new playback instead of toggling off.
                MessagingCenter.Subscribe<MessageService, bool>(this, "PlayComplete", (sender, arg) =>
                {
                    if (Animation != null)
                    {
                        Animation.Loop = false;
                        Animation = null;
                    }
                });
                MessagingCenter.Unsubscribe<MessageService, int>(this, "AppointCS_BOSS_Cancel");
                MessagingCenter.Subscribe<MessageService, int>(this, "AppointCS_BOSS_Cancel", (sender, arg) =>
                {
                    ViewModel.SendAppointCSHiddenCommandCommand.Execute(arg);
                });

                // Focuses the input box after 40 ms. Returning false makes each of these Device
                // timers fire only once.
                Device.StartTimer(TimeSpan.FromMilliseconds(40), () =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ChatEntry.Focus();
                    });
                    return false;
                });
                // After 100 ms the chat is marked read, this partner's summary entry is removed,
                // and the partner id is broadcast. OnDisappearing broadcasts the same id negated,
                // so partner 25 is sent as 25 on appearing and as -25 on leaving.
                Device.StartTimer(TimeSpan.FromMilliseconds(100), () =>
                {
                    ViewModel.ClearPrivateChatMessageStatusCommand.Execute(null);
                    PrivateChatRtnSummaryList.getIntance().RemovePrivateChatInfo(toUserID);
                    MessagingCenter.Send(new MessageService(), "WPFChatPageToUserListChange", ViewModel.ToUserData.user_id);
                    return false;
                });

                // Removing the handler before adding it keeps exactly one SetAnimationStatus
                // handler on IsCompletePlay across repeated appearances.
                PcRecorder.IsCompletePlay -= SetAnimationStatus;
                PcRecorder.IsCompletePlay += SetAnimationStatus;

            });
        }
        #endregion

        #region 离开页面延时操作
        /// <summary>
        /// 离开页面延时操作
        /// </summary>
        protected override void OnDisappearing()
        {
            // A page without a view model still lets the base class handle disappearing.
            if (ViewModel == null)
            {
                base.OnDisappearing();
                return;
            }
            ViewModel.ClearPrivateChatMessageStatusCommand.Execute(null);
            // The topic must be built exactly as in OnAppearing for the Unsubscribe to match the
            // earlier Subscribe.
            var Topic = MessageService.MESSAGE_CHAT + ":" + Math.Min(RawMessage.User_id, RawMessage.To_user_id) + ":" + Math.Max(RawMessage.User_id, RawMessage.To_user_id);
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, Topic);
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_UPDATE_PRIVATE_CHAT_LATEST);
            MessagingCenter.Unsubscribe<AboutMePage, string>(this, "head_url");
            MessagingCenter.Unsubscribe<AboutMePage, string>(this, "MyNicknameEdit_Refresh");
            MessagingCenter.Unsubscribe<MessageService, bool>(this, "PlayComplete");
            MessagingCenter.Send(new MessageService(), "WPFChatPageToUserListChange", 0 - ViewModel.ToUserData.user_id);
            MessagingCenter.Unsubscribe<MessageService, int>(this, "AppointCS_BOSS_Cancel");
            base.OnDisappearing();

            // Stopping recording and playback can throw; errors are only logged, so the cleanup
            // after the try block still runs.
            try
            {
                Voice_Stop();
                if (Animation != null && Animation.IsPlaying)
                {
                    Animation.Pause();
                }
                PcRecorder.Stop();
            }
            catch (Exception E)
            {
                Console.WriteLine(E.Message.ToString());
            }
            showGiftList.Clear();
            // PcRecorder.Stop is called again outside the try, so the recorder is stopped even if
            // Voice_Stop or the animation pause threw.
            PcRecorder.Stop();
            // Detaching the handler stops this page instance from receiving completion events once
            // it is gone.
            PcRecorder.IsCompletePlay -= SetAnimationStatus;
        }
        #endregion

        #region 初始化音频设置
        /// <summary>
        /// 初始化音频设置
        /// </summary>
        private void InitAudioSet()
        {
            // Hooks Finaliza_Player to the player's finish event so the active animation is reset
            // when playback ends.
            player.FinishedPlaying += Finaliza_Player;
        }
        #endregion

        #region 播放音频
        /// <summary>
        /// 播放音频
        /// </summary>
        public static void Audio_Player(Message Message, AnimationView NewAnimation)
        {
            // Fast repeated taps are ignored. Tapping the bubble whose animation is already active
            // stops playback and clears Animation. Tapping a different bubble first finishes the
            // old animation and stops the recorder, then plays the new one. Animation is assigned
            // only after PlayFile returns, so a failed start never leaves it pointing at the new
            // view.
            if (Helper.IsFastClick())
            {
                return;
            }
            if (Message != null)
            {
                try
                {
                    if (Message.Content != null && Message.Content.Link != null)
                    {
                        if (Animation != null)
                        {
                            if (Animation == NewAnimation)
                            {
                                Animation.PlaybackFinished();
                                Animation = null;
                                PcRecorder.Stop();
                                return;
                            }
                            else
                            {
                                Animation.PlaybackFinished();
                                Animation = null;
                                PcRecorder.Stop();
                            }
                        }
                        NewAnimation.Play();
                        PcRecorder.PlayFile<ChatPage>(Message.Content.Link);
                        Animation = NewAnimation;
                    }
                }
                catch (Exception Error)
                {
                    // On failure the new animation stops looping and a toast reports the failure.
                    NewAnimation.Loop = false;
                    Toast("播放失败");
                }
            }
        }

        /// <summary>
        /// 播放GIF
        /// </summary>
        /// <param name="Message"></param>
        /// <param name="NewAnimation"></param>
        public static void Audio_Player_GIF(Message Message, MyGifImage NewAnimation)
        {
            // Toggle with is_play_gif. Tapping A while idle sets GifImage to A and starts it.
            // Tapping A again finds the flag true, restores the played icon, stops the recorder
            // and returns. Tapping B while A plays resets A's icon and clears the flag, so B then
            // starts normally.
            if (Helper.IsFastClick())
            {
                return;
            }
            if (Message != null)
            {
                try
                {
                    if (Message.Content != null && Message.Content.Link != null)
                    {
                        if (GifImage != null)
                        {
                            if (GifImage != NewAnimation)
                            {
                                is_play_gif = false;
                                GifImage.Source = "voiceplayed.png";
                                GifImage = null;
                            }
                        }

                        GifImage = NewAnimation;

                        if (GifImage != null && is_play_gif)
                        {
                            NewAnimation.Source = "voiceplayed.png";

                            PcRecorder.Stop();
                            is_play_gif = false;
                            return;
                        }

                        is_play_gif = true;
                        NewAnimation.Source = "voiceplaying.gif";
                        PcRecorder.PlayFile<ChatPage>(Message.Content.Link);
                    }
                }
                catch (Exception Error)
                {
                    NewAnimation.IsAnimationPlaying = false;
                    Toast("播放失败");
                }
            }
        }

        /// <summary>
        /// On completion the GIF flag and icon are reset. Whatever the flag's value, any Animation
        /// still playing is finished and released.
        /// </summary>
        public void SetAnimationStatus(bool IsCompletePlay)
        {
            if (IsCompletePlay)
            {
                is_play_gif = false;

                if (GifImage != null)
                {
                    GifImage.Source = "voiceplayed.png";
                    GifImage = null;
                }
            }
            if (Animation != null && Animation.IsPlaying)
            {
                Animation.PlaybackFinished();
                Animation = null;
            }
        }

        /// <summary>
        /// 停止方法
        /// </summary>
        static void Finaliza_Player(object sender, EventArgs e)
        {
            // Parks the finished animation on its last frame with Progress 1 and releases the
            // shared reference.
            if (Animation != null)
            {
                Animation.IsPlaying = false;
                Animation.Progress = 1f;
                Animation = null;
            }
        }
        #endregion

        #region 录音状态
        /// <summary>
        /// 录音按下
        /// </summary>
        async Task Voice_Pressed()
        {
            // Recording starts with the timing at VOICE_AUDIO_TIMEOUT_SECOND times 1000 ms. Each
            // one-second tick subtracts 1000; if the constant were 60, the sixtieth tick reaches 0
            // and ends the recording through Voice_Released on the UI thread. If recordstatus is
            // cleared first, the timer ends on its next tick.
            recordstatus = true;
            try
            {
                PcRecorder.SetFileName("record.wav");
                PcRecorder.StartRec();
                VoiceAudioTiming = VOICE_AUDIO_TIMEOUT_SECOND * 1000;
                Console.WriteLine("-----voice--begin:" + VoiceAudioTiming.ToString() + "; now:" + DateTime.Now.ToString());
                Device.StartTimer(TimeSpan.FromMilliseconds(1000), () =>
                {
                    if (!recordstatus)
                    {
                        return false;
                    }
                    VoiceAudioTiming -= 1000;
                    if (VoiceAudioTiming <= 0)
                    {
                        Console.WriteLine("-----voice--end:" + VoiceAudioTiming.ToString() + "; now:" + DateTime.Now.ToString());

                        recordstatus = false;
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Voice_Released();
                        });
                        msgText.Text = "结束录音";
                        return false;
                    }
                    return true;
                });

            }
            catch (Exception ex)
            {
            }
        }
        #endregion
        #region
        public static void Toast(string Info)
        {
        }
        #endregion

        #region 录音取消按钮点击方法
        /// <summary>
        /// 录音取消按钮点击方法
        /// </summary>
        private void offbtn_Clicked(object sender, EventArgs e)
        {
            // Clears the prompt text, hides the voice panel and restores the voice tab icon.
            msgText.Text = "";
            Voice_detail.IsVisible = false;
            ((Image)Voice_Icon.Children[0]).Source = "Assets/tabVoiceIcon.png";
        }
        #endregion
        #region    录音结束按钮点击方法
        private void escbtn_Clicked(object sender, EventArgs e)
        {
            // Stops recording through Voice_Stop, then resets the prompt, icon and panel the same
            // way as the cancel button.
            Voice_Stop();
            msgText.Text = "";
            ((Image)Voice_Icon.Children[0]).Source = "Assets/tabVoiceIcon.png";
            Voice_detail.IsVisible = false;
        }
        #endregion
        #region 录音提交按钮点击方法
        /// <summary>
        /// 录音提交按钮点击方法
        /// </summary>
        private async void okbtn_Clicked(object sender, EventArgs e)
        {
            // When GetBlackListItem returns true, the recording is not submitted and
            // Voice_Released is not called.
            if (GetBlackListItem())//黑名单
            {
                return;
            }
            Voice_Released();
        }
        #endregion
    }
}
