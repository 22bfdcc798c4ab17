/*
 * Runs a one-to-one chat screen for the pair of users named by a MessageData's User_id and
 * To_user_id. Every constructor except the parameterless one funnels into the MessageData
 * constructor, which builds a ChatPageViewModel and makes it the binding context. UI events are
 * mostly forwarded to view model commands, and the page itself navigates to order, payment,
 * profile, settings and top-up pages. OnAppearing wires MessagingCenter subscriptions and
 * keyboard, recorder and picker handlers after a short delay, and OnDisappearing removes most of
 * them and stops audio when Animation reports playing. The chat topic puts the smaller user id
 * first, so both directions of a conversation share one channel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;
using System.Collections.ObjectModel;
using Acr.UserDialogs;
using Plugins.Toast;
using Plugins.Toast.Abstractions;

using Voice.Controls;
using Voice.Models;
using Voice.ViewModels;

using System.Linq;
using Voice.Helpers;
using Plugin.Media;
using DLToolkit.Forms.Controls;
using Rg.Plugins.Popup.Extensions;

using Xamarin.Agora.Full.Forms;
using Newtonsoft.Json;
using Voice.Views;
using Voice.Interface;
using Plugin.AudioRecorder;
using System.Security.Cryptography;
using Voice.Services;
using Plugin.Permissions;
using Xamarin.Essentials;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatPage : ContentPage
    {
        /// <summary>
        /// ViewModel
        /// </summary>
        public ChatPageViewModel ViewModel;


        /// <summary>
        /// The message the page was built from; its two user ids form the chat topic in OnAppearing
        /// and OnDisappearing, and it stays null after the parameterless or null-message
        /// construction.
        /// </summary>
        private readonly Message RawMessage;

        /// <summary>
        /// Assigned from UserDialogs.Instance in OnAppearing, so the settings-page callback that
        /// shows loading depends on the page having appeared first.
        /// </summary>
        private IUserDialogs Dialogs;

        /// <summary>
        /// Starts true; once EndRefreshed clears it, pull-to-refresh only ends the spinner instead
        /// of loading older messages.
        /// </summary>
        private bool CanRefreshing = true;

        // 正则库
        public WordsLibrary library;

        // 敏感字库
        public ContentCheck check;

        // 是否加载完成
        bool isHadOnappearLoadOver;

        // 音频计时器
        private int VoiceAudioTiming;

        // 语音播放停止
        bool IsVoiceAudioStop = true;
        int iCurrentTimeOfShowGiftWin = 0;
        /// <summary>
        /// Gift messages queued for display; TopBarBack empties it before leaving the page.
        /// </summary>
        List<MessageData> showGiftList = new List<MessageData>(); //新增送礼物的数据源
        int CellRoom_ID = 0;
        RoomService roomService = new RoomService();
        MessageData cellMessageData = new MessageData();
        LobbyService lobbyService = new LobbyService();
        OrderRemindMessage orderRemindMessage = new OrderRemindMessage();
        private Action<bool> OkCancelResultAction;

        /// <summary>
        /// Skips InitializeComponent and leaves ViewModel null, so OnAppearing pops the page
        /// straight away.
        /// </summary>
        public ChatPage()
        {
        }

        /// <summary>
        /// chaHeight is the space reserved outside the message scroll area; it starts at 210 and
        /// iniViewSize may reduce it later.
        /// </summary>
        public ChatPage(MessageData Message, RoomQueueData ChatHobbyDetail = null, bool sendMessage = false, int is_cs = 0)
        {
            Console.WriteLine("----------chat page: load begin1:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:FFF") + "--------------------");
            chaHeight = 210;

            InitializeComponent();
            // The gift list is a BindableLayout, so its item template is assigned in code rather
            // than through an ItemsView.
            BindableLayout.SetItemTemplate(list, CreateGiftItemTemplate());
            NavigationPage.SetHasNavigationBar(this, false);
            // Keeps iOS content out of the notch and home-indicator areas.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            // With a null message the page pops itself and returns early, leaving ViewModel and
            // RawMessage null; OnAppearing and OnDisappearing check for this.
            if (Message == null)
            {
                Navigation.PopAsync();
                return;
            }
            RawMessage = Message;
            // The view model is handed this page as well as the message, skill detail, sendMessage
            // flag and customer-service flag.
            BindingContext = ViewModel = new ChatPageViewModel(this, Message, ChatHobbyDetail, sendMessage, is_cs);

            Console.WriteLine("----------chat page: load end--888888:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:FFF") + "--------------------");
        }

        /// <summary>
        /// Builds a bare message holding only the two ids, so nicknames and avatars are not known
        /// at construction.
        /// </summary>
        public ChatPage(int userId, int ToUserId, RoomQueueData ChatHobbyDetail = null) : this(new MessageData()
        {
            User_id = userId,
            To_user_id = ToUserId
        }, ChatHobbyDetail)
        {
        }

        /// <summary>
        /// ToUser must be non-null because its fields are read while building the message; its iscs
        /// value becomes the is_cs argument.
        /// </summary>
        public ChatPage(int userId, UserInfoData ToUser, RoomQueueData ChatHobbyDetail = null) : this(new MessageData()
        {
            User_id = userId,
            To_user_id = ToUser.user_id,
            To_nick_name = ToUser.nick_name,
            To_user_avatar_url = ToUser.avatar_url
        }, ChatHobbyDetail, is_cs: ToUser.iscs)
        {
        }

        /// <summary>
        /// With no skill detail the reserved area shrinks by 80, e.g. chaHeight 210 becomes 130 and
        /// a content height of 800 gives a scroll height of 670; each call subtracts again, and it
        /// relies on nowContentHeight being measured in OnAppearing.
        /// </summary>
        public void iniViewSize()
        {
            if (ViewModel.ChatHobbyDetail == null)
            {
                chaHeight -= 80;
                scrollView.HeightRequest = nowContentHeight - chaHeight;

            }
        }
        
        public void ToLogin()
        {
            Navigation.PushAsync(new LoginBPage());
        }

        void AboutMe_Clicked(object sender, System.EventArgs e)
        {
            ViewModel.AboutMeCommand.Execute(null);
        }

        /// <summary>
        /// Opens the skill page for the user, hobby id and hobby name held in the loaded skill
        /// detail; clicks before that detail arrives are ignored.
        /// </summary>
        void AboutGod_Clicked(object sender, System.EventArgs e)
        {
            if (ViewModel == null || ViewModel.ChatHobbyDetail == null)
            {
                return;
            }
            Navigation.PushAsync(new SkillsSpecificationsPage()
            {
                user_id = ViewModel.ChatHobbyDetail.user_id,
                show_hobby_id = ViewModel.ChatHobbyDetail.hobby_id,
                show_hobby_name = ViewModel.ChatHobbyDetail.hobby_name
            });
        }

        /// <summary>
        /// Ids of zero or less are ignored.
        /// </summary>
        public void ToAboutMePage(int UserId)
        {
            if (UserId > 0)
            {
                Navigation.PushAsync(new AboutMePage(UserId));
            }
        }

        public static void ToBrowsePhotosPage(Message Message)
        {
        }

        /// <summary>
        /// Routes an order button by the PayBillsItem in its CommandParameter: no item opens order
        /// confirmation; the item's own user gets the payment popup at status 0, the order centre
        /// tab 1 at status 1, 2 or 9, and confirmation otherwise; any other user gets order centre
        /// tab 2 at status 1 or 2 and confirmation otherwise.
        /// </summary>
        void Order_Clicked(object sender, System.EventArgs e)
        {
            var btn = (Button)sender;
            var item = (PayBillsItem)btn.CommandParameter;
            if(item == null)
            {
                ToConfirmAnOrderPage();
                return;
            }

            // Compares the order's user with the signed-in user to decide which side of the order
            // this chat belongs to.
            if (item.user_id == ViewModel.UserData.user_id)
            {
                if (item.status == 0)
                {
                    // Status 0 with an empty order_id leaves the method without navigating.
                    string order_id = item.order_id;
                    if (!string.IsNullOrEmpty(order_id))
                    {
                        // The payment page receives the current time as a string and the order id,
                        // and is shown as a popup over the chat.
                        var page = new PayPage(null , DateTime.Now.ToString(),1,1,"",order_id);
                        Navigation.PushPopupAsync(page, true);
                        return;
                    }
                }
                else if (item.status == 1 || item.status == 2 || item.status == 9)
                {
                    global::Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new OrderCenterPage(1));
                    return;
                }
                else
                {
                    ToConfirmAnOrderPage();
                    return;
                }
            }
            else
            {
                // For example, an item from the other user with status 2 opens OrderCenterPage(2),
                // the same page as status 1.
                if (item.status == 1)
                {
                    global::Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new OrderCenterPage(2));
                    return;
                }
                else if (item.status == 2)
                {
                    global::Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new OrderCenterPage(2));
                    return;
                }
                else
                {
                    ToConfirmAnOrderPage();
                    return;
                }
            }
        }
        private void ToConfirmAnOrderPage()
        {
            ObservableCollection<RoomQueueData> RoomQueueData = new ObservableCollection<RoomQueueData>();
            // ChatHobbyDetail is dereferenced for hobby_id, so this overload does nothing until
            // the skill detail is loaded.
            RoomQueueData data = ViewModel.ChatHobbyDetail;
            if (data == null) return;
            RoomQueueData.Add(data);
            Navigation.PushAsync(new ConfirmAnOrderPage(RoomQueueData, data.hobby_id));
        }

        /// <summary>
        /// Wraps a single queue item in a collection for ConfirmAnOrderPage, passing its hobby_id;
        /// a null item does nothing.
        /// </summary>
        public void ToConfirmAnOrderPage(RoomQueueData RoomQueueData)
        {
            if (RoomQueueData != null)
            {
                ObservableCollection<RoomQueueData> list = new ObservableCollection<RoomQueueData>();
                list.Add(RoomQueueData);
                Navigation.PushAsync(new ConfirmAnOrderPage(list, RoomQueueData.hobby_id));
            }
        }

        void ToTopUpPage()
        {
            Navigation.PushAsync(new TopUpPage(),true);
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The tap gesture's CommandParameter must be a CheckedProductData, otherwise the cast
            // throws.
            CheckedProductData CheckedProductData = (CheckedProductData)((TappedEventArgs)e).Parameter;
            ViewModel.SetGiftsCheckedCommand.Execute(CheckedProductData);//把选中的信息新存到这条消息当中去  
        }

        void BtnCharge_Clicked(object sender, EventArgs e)
        {
            ToTopUpPage();
        }
        /// <summary>
        /// Opens chat settings for the other user, ignoring taps within 500 ms of the last one.
        /// </summary>
        void ChatSetting_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(500))
            {
                return;
            }

            var page = new ChatSettingsPage();

            // When the settings page reports true, the page shows loading, leaves other rooms,
            // sends the appoint message and waits for the success reply.
            page.FindCSCreateOrderResult += (e1, sender1) =>
            {
                if (sender1)
                {
                    Dialogs.ShowLoading();
                    QuitAllOtherRoomDeal();
                    ViewModel.SendAppointCSMessageToCSCommand.Execute(null);
                    // Removing any earlier subscription first keeps a repeated result from
                    // stacking handlers.
                    MessagingCenter.Unsubscribe<MessageService, int>(this, "SendAppointCSMessage_Success");
                    MessagingCenter.Subscribe<MessageService, int>(this, "SendAppointCSMessage_Success", (sender2,room_id)=>{
                        // The handler removes itself on the first reply, so only one success
                        // message is handled per request.
                        MessagingCenter.Unsubscribe<MessageService, int>(this, "SendAppointCSMessage_Success");
                        Dialogs.HideLoading();
                        // Only a positive room id opens the waiting popup; otherwise the loading
                        // indicator simply closes.
                        if (room_id > 0)
                        {
                            // The reply can arrive off the UI thread, so the popup is pushed
                            // directly only when already on the main thread and dispatched
                            // otherwise.
                            if (MainThread.IsMainThread)
                            {
                                var WaitPage = new ActionPopPage(ActionPopPage.ActionPopType.EnjoyAppointCSBossWaitAlert, room_id);
                                Navigation.PushPopupAsync(WaitPage, true);
                            }
                            else
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    var WaitPage = new ActionPopPage(ActionPopPage.ActionPopType.EnjoyAppointCSBossWaitAlert, room_id);
                                    Navigation.PushPopupAsync(WaitPage, true);
                                });
                            }
                        }
                    });
                }
            };

            // user_id is set after the handler is attached and before the page is pushed.
            page.user_id = ViewModel.ToUserData.user_id;
            Navigation.PushAsync(page);
        }

        /// <summary>
        /// Opens settings for a positive user id without the customer-service callback that
        /// ChatSetting_Clicked attaches.
        /// </summary>
        public void ToChatSettingPage(int UserId)
        {
            if (UserId > 0)
            {
                var page = new ChatSettingsPage();
                page.user_id = UserId;
                Navigation.PushAsync(page);
            }
        }

        /// <summary>
        /// 点击返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TopBarBack(object sender, EventArgs e)
        {
            // Ignores back taps within 400 ms of the previous one.
            if (Helper.IsFastClick(400))
            {
                return;
            }
            // Audio is stopped only when Animation exists and is playing; iOS and Android stop
            // both playback and recording through the media service, other platforms pause player,
            // and any exception is only logged.
            if (Animation != null && Animation.IsPlaying)
            {
                try
                {
                    if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
                    {
                        //停止录制
                        DependencyService.Get<IMediaPlayerService>().stopPlay();
						DependencyService.Get<IMediaPlayerService>().stopRecord();
					}
                    else
                    {
                        player.Pause();
                    }
                }
                catch (Exception e1)
                {
                    Console.WriteLine(e1.ToString());
                }
            }
            showGiftList.Clear();
            // The pop waits 50 ms and then runs on the main thread.
            Task.Delay(50).ContinueWith((t) => Device.BeginInvokeOnMainThread(() => {
                Navigation.PopAsync();
            }));
        }

        private void MyListView_OnItemTapped(object sender, ItemTappedEventArgs e)
        {
        }

        /// <summary>
        /// When refreshing is allowed it resets the chat view, drops input focus and asks the view
        /// model for older messages from the local database; otherwise it only ends the refresh
        /// indicator.
        /// </summary>
        void MessagesListView_Refreshing(object sender, EventArgs e)
        {
            if (CanRefreshing)
            {
                initChatView();
                InputUnfocused(null, null);
                ViewModel.LoadMessageFromClientDBCommand.Execute(null);
            }
            else
                EndRefreshing();
        }

        /// <summary>
        /// Once called, later pull gestures only stop the spinner because CanRefreshing is false.
        /// </summary>
        public void EndRefreshed()
        {
            CanRefreshing = false;
        }

        public void EndRefreshing()
        {
            // Dispatched to the main thread so the view model can end a refresh from a background
            // continuation.
            Device.BeginInvokeOnMainThread(() =>
            {
                MessagesListView.EndRefresh();
            });

        }

        public void ShowTip(string tip)
        {
            // Wraps the given reason in a short load-failure toast.
            CrossToastPopUp.Current.ShowToastMessage("加载失败(" + tip + ")", ToastLength.Short);
        }

        /// <summary>
        /// Does nothing when ItemsSource is not an IList or is empty; with no model it targets the
        /// last item, e.g. index 29 of 30 items.
        /// </summary>
        public void ScrollTo(object Model = null, ScrollToPosition startOrEnd = ScrollToPosition.End)
        {
            var ItemSource = (MessagesListView.ItemsSource as IList);
            if (ItemSource != null && ItemSource.Count > 0)
            {
                if (Model == null)
                {
                    Model = ItemSource[ItemSource.Count - 1];
                }
                // Both branches wait 50 ms and scroll on the main thread; the Android one also
                // logs a timestamp.
                if (Device.RuntimePlatform == "iOS")
                {
                    Task.Delay(50).ContinueWith((t) => Device.BeginInvokeOnMainThread(() =>
                    {
                        MessagesListView.ScrollTo(Model, startOrEnd, false);
                    }));
                }
                else
                {
                    Task.Delay(50).ContinueWith((t) => Device.BeginInvokeOnMainThread(() =>
                    {
                        Console.WriteLine("----------chat page: LoadMessageFromClientDB scroll To:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:FFF") + "--------------------");
                        MessagesListView.ScrollTo(Model, startOrEnd, false);
                    }));
                }
            }
        }

        /// <summary>
        /// Scrolls without the 50 ms delay; a null model is ignored, and platforms other than iOS
        /// and Android do nothing.
        /// </summary>
        public void ScrollToInTimely(object Model = null, ScrollToPosition startOrEnd = ScrollToPosition.End)
        {
            if (Model != null)
            {
                if ("iOS" == Device.RuntimePlatform)
                {
                    // iOS always queues the scroll on the main thread, even when already there.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        MessagesListView.ScrollTo(Model, startOrEnd, false);
                    });
                }
                else if ("Android" == Device.RuntimePlatform)
                {
                    // Android scrolls at once when on the main thread and dispatches otherwise.
                    if (MainThread.IsMainThread)
                    {
                        MessagesListView.ScrollTo(Model, startOrEnd, false);
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            MessagesListView.ScrollTo(Model, startOrEnd, false);
                        });
                    }
                }
            }
        }

        protected override void OnAppearing()
        {
            Console.WriteLine("----------chat page: OnAppearing begin:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:FFF") + "--------------------");
            base.OnAppearing();
            if (ViewModel == null)
            {
                Navigation.PopAsync();
                return;
            }
            // Dialogs is set before the delayed setup so later callbacks can use it.
            Dialogs = UserDialogs.Instance;
            // The skill detail request starts immediately rather than waiting for the delayed
            // setup.
            ViewModel.LoadChatHobbyDetailFromServerCommand.Execute(null);
            // Setup runs 250 ms later on a main thread continuation, so handlers and scroll sizing
            // are wired only after the page has laid out; Content.Bounds.Height read below is
            // taken at that point rather than during OnAppearing itself.
            Task.Delay(250).ContinueWith(async t =>
            {
                ViewModel.PageAppearingInitCommand.Execute(null);

                // Detaching before attaching keeps exactly one handler across repeated
                // appearances; the same pattern is used for the picker, keyboard and record-button
                // handlers.
                ChatEntry.KeyBoardReturnKeyAction -= ChatEntry_KeyBoardReturnKeyAction;
                ChatEntry.KeyBoardReturnKeyAction += ChatEntry_KeyBoardReturnKeyAction;
                MainTabbedPage.ShowFloatButton(true);
                // The name and avatar cache is cleared each time the page appears.
                ViewModel.UserNameAvatarDictionary.Clear();
                ViewModel.IsBlackListItem = GetBlackListItem;
                // The first appearance loads the stored history, and later ones load only messages
                // newer than those already shown.
                if (!isHadOnappearLoadOver)
                {
                    ViewModel.LoadMessageFromClientDBCommand.Execute(true);
                    isHadOnappearLoadOver = true;
                }
                else
                {
                    ViewModel.LoadNewMessageFromClientDBCommand.Execute(null);
                }
                ViewModel.LoadLatestMessageCommand.Execute(null);
                ViewModel.LoadUserDataCommand.Execute(null);
                InitAudioSet();
                Helper.CallBack -= ImagePickerCancel;
                Helper.CallBack += ImagePickerCancel;
                // For users 42 and 7 the topic is MESSAGE_CHAT followed by ":7:42", whichever of
                // them sent the message.
                int lowerUserId = Math.Min(RawMessage.User_id, RawMessage.To_user_id);
                int higherUserId = Math.Max(RawMessage.User_id, RawMessage.To_user_id);
                // This subscription is not removed first here; OnDisappearing removes it by
                // rebuilding the same topic.
                MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_CHAT + ":" + lowerUserId.ToString() + ":" + higherUserId.ToString(), (sender, arg) =>
                {
                    ViewModel.ReceiveLatestChatMessageCommand.Execute(arg);
                });

                MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_UPDATE_PRIVATE_CHAT_LATEST, (sender, arg) =>
                {
                    ViewModel.HandleHiddenMessageCommand.Execute(arg);
                });

                //monitor user  head_url
                MessagingCenter.Unsubscribe<EditInfoPage, string>(this, "Head_url_ToChat");
                // Head_url_ToChat is not removed in OnDisappearing; this Unsubscribe before
                // Subscribe keeps it to one handler.
                MessagingCenter.Subscribe<EditInfoPage, string>(this, "Head_url_ToChat", (sender, arg) =>
                {
                    ViewModel.ReceiveHeadUrlUpdateCommand.Execute(arg);
                });

                MessagingCenter.Unsubscribe<MessageService, bool>(this, "PlayComplete");
                MessagingCenter.Subscribe<MessageService, bool>(this, "PlayComplete", (sender, arg) =>
                {
                    AnimationPlayComplete();
                });

                MessagingCenter.Unsubscribe<MessageService, int>(this, "AppointCS_BOSS_Cancel");
                MessagingCenter.Subscribe<MessageService, int>(this, "AppointCS_BOSS_Cancel", (sender, arg) =>
                {
                    ViewModel.SendAppointCSHiddenCommandCommand.Execute(arg);
                });

                // Returning false makes the timer fire once, clearing private chat message status
                // about 100 ms after setup.
                Xamarin.Forms.Device.StartTimer(TimeSpan.FromMilliseconds(100), () =>
                {
                    ViewModel.ClearPrivateChatMessageStatusCommand.Execute(null);
                    return false;
                });
                var kHelper = KeyBoardHelperAction.getIntance();
                kHelper.KeyboardHeight -= KeyboardHeightChange;
                kHelper.KeyboardHeight += KeyboardHeightChange;

                nowKeyboardHight = Settings.KeyBoardHeight;
                nowKeyboardHightOffset = Settings.KeyBoardHeightOffset;
                // With a measured content height of 800 and chaHeight 210, the message scroll area
                // is requested at 590.
                nowContentHeight = (int)Content.Bounds.Height;
                scrollView.HeightRequest = nowContentHeight - chaHeight;

                //话筒相关
                btn_Record.ActionCanceled -= EventHandlerSendButtonCancel;
                // The record button's cancel, move and outside events drive the voice-recording
                // handlers, and each handler is detached before being attached again.
                btn_Record.ActionMoved -= EventHandlerSendButtonMover;
                btn_Record.ActionOutsided -= EventHandlerSendButtonOutside;

                btn_Record.ActionCanceled += EventHandlerSendButtonCancel;
                btn_Record.ActionMoved += EventHandlerSendButtonMover;
                btn_Record.ActionOutsided += EventHandlerSendButtonOutside;
                Console.WriteLine("----------chat page: OnAppearing end:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:FFF") + "--------------------");
            }, TaskScheduler.FromCurrentSynchronizationContext());


            // Page-start analytics call through ICommonTools, paired with UmengOnPageEnd in
            // OnDisappearing.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }

        /// <summary>
        /// Called through Helper.CallBack when image picking is cancelled, restoring the floating
        /// button.
        /// </summary>
        private void ImagePickerCancel()
        {
            MainTabbedPage.ShowFloatButton(true);
        }

        /// <summary>
        /// The keyboard's return key sends the current input; the integer argument is ignored.
        /// </summary>
        private void ChatEntry_KeyBoardReturnKeyAction(int obj)
        {
            ReturnSendChat();
        }

        protected override void OnDisappearing()
        {
            // A page built with a null message subscribed to nothing, so only the base call is
            // needed.
            if (RawMessage == null)
            {
                base.OnDisappearing();
                return;
            }
            // The topic must be rebuilt with the same smaller-id-first order used in OnAppearing,
            // or the subscription would stay active.
            int lowerUserId = Math.Min(RawMessage.User_id, RawMessage.To_user_id);
            int higherUserId = Math.Max(RawMessage.User_id, RawMessage.To_user_id);
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_CHAT + ":" + lowerUserId.ToString() + ":" + higherUserId.ToString());
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_UPDATE_PRIVATE_CHAT_LATEST);
            MessagingCenter.Unsubscribe<MessageService, bool>(this, "PlayComplete");
            InputUnfocused(null, null);
            Helper.CallBack -= ImagePickerCancel;
            var kHelper = KeyBoardHelperAction.getIntance();
            kHelper.KeyboardHeight -= KeyboardHeightChange;

            MessagingCenter.Unsubscribe<MessageService, int>(this, "AppointCS_BOSS_Cancel");
            base.OnDisappearing();
            if (Animation != null && Animation.IsPlaying)
            {
                try
                {
                    if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
                    {
                        //停止录制
                        DependencyService.Get<IMediaPlayerService>().stopPlay();
                        DependencyService.Get<IMediaPlayerService>().stopRecord();
                    }
                    else
                    {
                        player.Pause();
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }
            }
            //话筒相关
            btn_Record.ActionCanceled -= EventHandlerSendButtonCancel;
            btn_Record.ActionMoved -= EventHandlerSendButtonMover;
            btn_Record.ActionOutsided -= EventHandlerSendButtonOutside;
            // The null-conditional call unmutes remote audio streams only when an AgoraService
            // instance exists.
            AgoraService.Current?.MuteAllRemoteAudioStreams(false);
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }
    }
}
