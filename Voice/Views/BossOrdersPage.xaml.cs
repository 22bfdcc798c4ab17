using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Plugin.Badge.Abstractions;
using Plugin.Permissions.Abstractions;
using Plugins.Toast.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Device = Xamarin.Forms.Device;
using Page = Xamarin.Forms.Page;
using Application = Xamarin.Forms.Application;
using Color = Xamarin.Forms.Color;
using Acr.UserDialogs;
using System.Windows.Input;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BossOrdersPage : ContentPage
    {
        public BossOrderViewModel viewModel;
        public int room_id;
        public string Room_User_Type = "boss";
        private IUserDialogs Dialogs;
        bool CanRefreshing;
        bool _isAnimate;
        List<MessageData> giftShowingArr = new List<MessageData>();
        object giftOjbect = new object();
        bool isShowing = false;
        int iShowingStatusTime = 0;
        static AnimationView animationView;
        public BossOrdersPage(int _room_id = 0,string Room_User_Type = "boss")
        {
            CanRefreshing = true; 
            InitializeComponent();
            NavigationPage currentNavPage = Application.Current.MainPage as NavigationPage;
            IStatusBarStyleManager statusBarStyleManager = Xamarin.Forms.DependencyService.Get<IStatusBarStyleManager>();
            
            
            
            // Android gets the light status bar style and iOS the dark one; the direct calls below
            // then run first and set the dark style, and the queued calls run afterwards.
            if (Device.RuntimePlatform == Device.iOS)
            {

                Device.BeginInvokeOnMainThread(() =>
                {
                    currentNavPage.BarBackgroundColor = Color.White;
                    statusBarStyleManager.SetDarkTheme();
                });
            }

            if (Device.RuntimePlatform == Device.Android)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    currentNavPage.BarBackgroundColor = Color.White;
                    statusBarStyleManager.SetLightTheme();
                });

            }

            currentNavPage.BarBackgroundColor = Color.White;
            statusBarStyleManager.SetDarkTheme();

            if (Settings.HasSystemRoom > 0)
            {
                //您正在系统推荐房间，无法使用尊享下单
                DisplayAlert("", "您正在系统推荐房间，无法使用尊享下单", "确定");
                // The early returns leave BindingContext and viewModel unset and no subscriptions
                // in place, so the page stays empty; code that runs later must not assume
                // viewModel exists.
                return;
            }
            if (Settings.HasLobbyRoom > 0)
            {
                //您正在聊天室，无法使用尊享下单
                DisplayAlert("", "您正在聊天室，无法使用尊享下单", "确定");
                return;
            }

            BindingContext = viewModel = new BossOrderViewModel(null,this);
            NavigationPage.SetHasNavigationBar(this, false);

            On<iOS>().SetUseSafeArea(true);


            // Not awaited; the microphone permission request runs alongside room loading.
            CheckPermissionsAndStart();
            Dialogs = UserDialogs.Instance;
            // The loading dialog is hidden only by ROOM_IS_READY, ROOM_IS_NULL, ROOM_IS_CREATED or
            // CSINQUEUE_NO_CREATEROOM; if none arrives it stays up.
            Dialogs.ShowLoading();
            room_id = _room_id;
            viewModel.Room_ID = room_id;
            viewModel.initRoomCommand.Execute(null);
            //加载前解绑
            MessagingCenter.Unsubscribe<BossOrderViewModel, MessageData>(this,"BODY_TYPE_GIFT_SHOW_MESSAGE_" + room_id.ToString());
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_ORDER_CHAT);
            MessagingCenter.Unsubscribe<RoomService, int>(this, "CSQUEUE_EMPTY_CREATEROOM");
            MessagingCenter.Unsubscribe<RoomService>(this, "BOSS_LOGOUT_QUEUE");
            MessagingCenter.Unsubscribe<BossOrderViewModel>(this, "ROOM_IS_KICKING");
            MessagingCenter.Unsubscribe<RoomService>(this, "CSINQUEUE_NO_CREATEROOM");
            MessagingCenter.Unsubscribe<BossOrderViewModel>(this, "ROOM_IS_READY");

            //监听在客服队列中不能创建
            MessagingCenter.Subscribe<RoomService>(this, "CSINQUEUE_NO_CREATEROOM", (sender) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Dialogs.HideLoading();
                    this.Navigation.PushPopupAsync(new BaseAlertPopPage("ErrorAlert", "在客服队列不允许享受尊享下单服务"), true);
                    Navigation.PopModalAsync();
                    Navigation.PopToRootAsync();
                });
            });

            MessagingCenter.Subscribe<BossOrderViewModel>(this, "ROOM_IS_NULL", (BossOrderViewModel sender) =>
            {
                MessagingCenter.Unsubscribe<BossOrderViewModel>(this, "ROOM_IS_NULL");
                Settings.HasEnjoyRoom = 0;
                Device.BeginInvokeOnMainThread(() =>
                {
                    DisplayAlert("", "您访问的房间已关闭", "确定", "取消");
                    Dialogs.HideLoading();
                    Navigation.PopToRootAsync();

                    try
                    {
                        Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();
                    }
                    catch { }

                    viewModel.EndSessionCommand.Execute(null);
                });
            });
            

            //接收完成情况
            MessagingCenter.Subscribe<BossOrderViewModel>(this, "ROOM_IS_READY", (BossOrderViewModel sender) =>
            {
                               
                //客服身份显示boss
                InitRoomData();
                // The gift channel name includes room_id, so it is rebound here after the room is
                // ready; InitRoomData may have changed room_id, and the old key is dropped first
                // so a page never holds two gift handlers.
                MessagingCenter.Unsubscribe<BossOrderViewModel, MessageData>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_" + room_id.ToString());
                MessagingCenter.Subscribe<BossOrderViewModel,MessageData>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_" + room_id.ToString(), (sender1, arg1) =>
                {
                    GiftShowMessageCommand.Execute(arg1);
                });

            });

            MessagingCenter.Unsubscribe<LobbyGiftsPopViewModel, int>(this, "SENDGIFT_SUCCESS");
            MessagingCenter.Subscribe<LobbyGiftsPopViewModel, int>(this, "SENDGIFT_SUCCESS", (sender, arg) => {

                // A result of 1 means success and shows nothing; -13 and -10 have their own
                // messages and every other non-1 value is reported as not enough balance.
                if (arg != 1)
                {
                    if(arg == -13)
                    {
                        Toast("大厅里面没有人可以收到您的礼物");
                    }
                    else if (arg == -10)
                    {
                        Toast("礼物数量不足");
                    }
                    else
                    {
                        Toast("您的小鱼干不足，请先充值");
                    }
                }
            });

            // This channel is not cleared again right before subscribing, so it depends on the
            // unsubscribe block above having run.
            MessagingCenter.Subscribe<MessageService,MessageData>(this, MessageService.MESSAGE_ORDER_CHAT, (sender,arg) => {

                viewModel.ReceiveLatestMessageCommand.Execute(arg);
            });

            MessagingCenter.Unsubscribe<BossOrderViewModel, int>(this, "ROOM_IS_CREATED");
            //创建房间成功
            MessagingCenter.Subscribe<BossOrderViewModel, int>(this, "ROOM_IS_CREATED", (sender, arg) =>
            {
                // Unsubscribes before handling so only the first creation result shows the queue
                // popup; a later ROOM_IS_CREATED for this page is ignored.
                MessagingCenter.Unsubscribe<BossOrderViewModel, int>(this, "ROOM_IS_CREATED");
                Device.BeginInvokeOnMainThread(() =>
                {

                    ActionPopPage popPage = new ActionPopPage(ActionPopPage.ActionPopType.QueueAlert, arg);
                    this.Navigation.PushPopupAsync(popPage, true);

                    Dialogs.HideLoading();
                });
                
            });

            //老板退出队列
            MessagingCenter.Subscribe<RoomService>(this, "BOSS_LOGOUT_QUEUE", (sender) =>
            {
                Settings.HasEnjoyRoom = 0;
                leaveHome();
                Device.BeginInvokeOnMainThread(() =>
                {
                    Navigation.PopToRootAsync();
                });
                
            });


            //客服踢出房间
            MessagingCenter.Subscribe<BossOrderViewModel>(this, "ROOM_IS_KICKING", (sender) =>
            {

                leaveHome();
                Settings.HasEnjoyRoom = 0;
                Device.BeginInvokeOnMainThread(() =>
                {
                    DisplayAlert("", "您被管家踢出了房间", "确定");
                    Navigation.PopToRootAsync();
                });

            });


            MainTabbedPage.ShowFloatButton(false);
            MainTabbedPage.FloatButtonShowingStatus = false;

            // Removes a page titled for the agent's order room from the stack, so back navigation
            // cannot return to it from here.
            var testPage = Navigation.NavigationStack.FirstOrDefault(p => p.Title == "客服接单房间");
            if(testPage != null)
            {
                Navigation.RemovePage(testPage);
            }
            
        }



        protected override void OnAppearing()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {

                Device.BeginInvokeOnMainThread(() =>
                {
                    NavigationPage currentNavPage = Application.Current.MainPage as NavigationPage;
                    IStatusBarStyleManager statusBarStyleManager = Xamarin.Forms.DependencyService.Get<IStatusBarStyleManager>();
                    currentNavPage.BarBackgroundColor = Color.White;
                    statusBarStyleManager.SetDarkTheme();
                });
            }

            if (Device.RuntimePlatform == Device.Android)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    NavigationPage currentNavPage = Application.Current.MainPage as NavigationPage;
                    IStatusBarStyleManager statusBarStyleManager = Xamarin.Forms.DependencyService.Get<IStatusBarStyleManager>();
                    currentNavPage.BarBackgroundColor = Color.White;
                    statusBarStyleManager.SetLightTheme();
                });
            }

            base.OnAppearing();
            Xamarin.Forms.DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());

        }

        protected override void OnDisappearing()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    NavigationPage currentNavPage = Application.Current.MainPage as NavigationPage;
                    IStatusBarStyleManager statusBarStyleManager = Xamarin.Forms.DependencyService.Get<IStatusBarStyleManager>();
                    statusBarStyleManager.SetDarkTheme();
                });
            }
            if (Device.RuntimePlatform == Device.iOS)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    NavigationPage currentNavPage = Application.Current.MainPage as NavigationPage;
                    IStatusBarStyleManager statusBarStyleManager = Xamarin.Forms.DependencyService.Get<IStatusBarStyleManager>();
                    currentNavPage.BarBackgroundColor = Color.White;
                    statusBarStyleManager.SetLightTheme();
                });
            }

            base.OnDisappearing();
            Xamarin.Forms.DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());

        }

        public ICommand CheckUserCanFirstRechargeCommand
        {
            // The command is a new instance on every get, and the task is neither awaited nor
            // observed, so errors from the activity check are lost.
            get { return new Command(async () => CheckUserCanFirstRecharge()); }
        }

        async Task CheckUserCanFirstRecharge()
        {
            var canFirst = await new UserService().CheckUserActivity(102, true);
            // Only a result of 0 marks the user as able to make a first top-up; any other value
            // clears the flag without hiding the button.
            if (canFirst == 0)
            {
                //首充金额
                Settings.CanFirstCharge = true;
                SetFirstRechargeButton(true);
            }
            else
            {
                Settings.CanFirstCharge = false;
            }

        }

        public void SetFirstRechargeButton(bool isShow)
        {
            if (isShow)
            {
                firstpay.IsVisible = true;
                // A new tap handler is added on each call with true, so repeated calls make one
                // tap open several popups unless IsFastClick drops them.
                var gestureRecognizer = new TapGestureRecognizer();
                gestureRecognizer.Tapped += (senders, es) =>
                {
                    //处理点击方法
                    if (Helper.IsFastClick())
                    {
                        return;
                    }

                    AlertPopPage popPage = new AlertPopPage("FirstPay", "");
                    popPage.Result += (object sender, bool e) =>
                    {
                        if (e)
                        {
                            Navigation.PushAsync(new TopUpPage());
                        }
                    };

                    Navigation.PushPopupAsync(popPage);
                };
                firstpay.GestureRecognizers.Add(gestureRecognizer);
            }
            else
            {
                firstpay.IsVisible = false;
            }
        }

        /// <summary>
        /// Both branches wait 300 ms and then show the toast on the main thread; a null message is
        /// ignored without notice.
        /// </summary>
        public static void Toast(string Info, ToastLength Duration = ToastLength.Short)
        {
            if (Info != null)
            {

                if (Device.RuntimePlatform == Device.iOS)
                {
                    Task.Delay(300).ContinueWith(t =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Plugins.Toast.CrossToastPopUp.Current.ShowToastSuccess(Info, Duration);
                            return;
                        });
                    });
                }
                else
                {
                    Task.Delay(300).ContinueWith(t =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Plugins.Toast.CrossToastPopUp.Current.ShowToastSuccess(Info, Duration);
                            return;
                        });
                    });
                }

            }
        }




        async Task CheckPermissionsAndStart()
        {
            await Helper.CheckPermissions(Permission.Microphone);

        }


        private void InitRoomData()
        {

            // The new objects are replaced at once by the XAML elements; only those elements are
            // shown and added to the header.
            StackLayout stack = new StackLayout();
            stack = layout_cs;
            stack.IsVisible = true;

            BoxView line = new BoxView();
            line = layout_line;
            line.IsVisible = true;

            StackLayout boss = new StackLayout();
            boss = layout_boss;
            boss.IsVisible = true;
            // When the current user is the agent, the agent block comes first; otherwise the boss
            // block leads, with the divider always in the middle.
            if (viewModel.CsInfo != null && viewModel.CsInfo.user_id == viewModel.UserData.user_id)
            {
                layout_CSControl.IsVisible = true;

                this.layout_header.Children.Add(stack);
                this.layout_header.Children.Add(line);
                this.layout_header.Children.Add(boss);
                layout_CSControl.IsVisible = true;
            }
            else
            {
                this.layout_header.Children.Add(boss);
                this.layout_header.Children.Add(line);
                this.layout_header.Children.Add(stack);
            }

            //boss在客服队列中
            if (viewModel.BossInfo != null && viewModel.BossInfo.user_id == viewModel.UserData.user_id)
            {
                btnOneOrder.IsVisible = true;
            }


            // A missing queue clears the premium-room flag but the page stays open.
            if (viewModel.RoomQueue == null)
            {
                Settings.HasEnjoyRoom = 0;
            }
            // room_id falls back in order: the user's own id, then the loaded room's id when
            // positive, then the requested Room_ID when positive, so a requested id always wins.
            room_id = viewModel.UserData.user_id;
            if (viewModel.Room != null && viewModel.Room.room_id > 0)
            {
                room_id = viewModel.Room.room_id;
            }
            if (viewModel.Room_ID > 0)
            {
                room_id = viewModel.Room_ID;
            }

            Dialogs.HideLoading();

        }



        public void leaveHome()
        {

            if (Device.RuntimePlatform == Device.Android)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    NavigationPage currentNavPage = Application.Current.MainPage as NavigationPage;
                    IStatusBarStyleManager statusBarStyleManager = Xamarin.Forms.DependencyService.Get<IStatusBarStyleManager>();
                    statusBarStyleManager.SetDarkTheme();
                });
            }
            if (Device.RuntimePlatform == Device.iOS)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    NavigationPage currentNavPage = Application.Current.MainPage as NavigationPage;
                    IStatusBarStyleManager statusBarStyleManager = Xamarin.Forms.DependencyService.Get<IStatusBarStyleManager>();
                    currentNavPage.BarBackgroundColor = Color.White;
                    statusBarStyleManager.SetLightTheme();
                });
            }
            // Any exception, including a null viewModel or UserData, is swallowed, so settings
            // reset after the failing step may be skipped.
            try
            {
                //加载前解绑
                MessagingCenter.Unsubscribe<BossOrderViewModel, MessageData>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_" + room_id.ToString());
                MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_ORDER_CHAT);
                MessagingCenter.Unsubscribe<RoomService, int>(this, "CSQUEUE_EMPTY_CREATEROOM");
                MessagingCenter.Unsubscribe<RoomService>(this, "BOSS_LOGOUT_QUEUE");
                MessagingCenter.Unsubscribe<BossOrderViewModel>(this, "ROOM_IS_KICKING");
                MessagingCenter.Unsubscribe<RoomService>(this, "CSINQUEUE_NO_CREATEROOM");
                MessagingCenter.Unsubscribe<BossOrderViewModel>(this, "ROOM_IS_READY");
                MessagingCenter.Unsubscribe<BossOrderViewModel, int>(this, "ROOM_IS_CREATED");
                MessagingCenter.Unsubscribe<LobbyGiftsPopViewModel, int>(this, "SENDGIFT_SUCCESS");


                Settings.HasSystemRoom = 0;
                Settings.HasEnjoyRoom = 0;
                Settings.HasLobbyRoom = 0;
                Settings.IsMicMute = false;
                Settings.HasLobbyRoomQueue = false;
                Dictionary<string, int> dic = new Dictionary<string, int>();
                dic.Add("user_id", viewModel.UserData.user_id);
                // is_kick is 0 here, whether the leave comes from a kick or from leaving the
                // queue.
                dic.Add("is_kick", 0);
                viewModel.leaveRoomCommand.Execute(dic);
            }
            catch (Exception)
            {

            }
        }


        void BtnOneOrder_Clicked(System.Object sender, System.EventArgs e)
        {
            BossPayPopPage popPage = new BossPayPopPage(this.BindingContext);
            Navigation.PushPopupAsync(popPage, true);
        }

        public void EndRefreshing()
        {

            Device.BeginInvokeOnMainThread(() =>
            {
                MessagesListView.EndRefresh();
            });
        }

        public void ClosePushModelPage()
        {
            Device.BeginInvokeOnMainThread(() =>
            {


                // Clears the whole popup stack, not only the action popup, when any ActionPopPage
                // is open; PopAllAsync may run once for each such popup, as it is not awaited
                // inside the loop.
                if(Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                {
                 
                    
                    foreach(Rg.Plugins.Popup.Pages.PopupPage page in Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack)
                    {
                        if(typeof(Views.ActionPopPage).IsInstanceOfType(page))
                        {
                            try
                            {
                                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();
                            }
                            catch { }
                        }
                        
                    }
                    
                }
            });
        }


        public void EndRefreshed()
        {
            CanRefreshing = false;
        }

        public async void ToLogin()
        {


            Helper.IsLogin();


        }



        /// <summary>
        /// ListView定位到最新的信息
        /// </summary>
        public void ScrollTo(object Model = null)
        {
            // Does nothing when the list is empty or its source is not an IList.
            var tempMessages = MessagesListView.ItemsSource as IList;
            if (tempMessages != null && tempMessages.Count > 0)
            {
                if (Model == null)
                {
                    Model = tempMessages[tempMessages.Count - 1];
                }
                // Waits 100 ms so the new item is laid out before scrolling, then scrolls on the
                // main thread with no animation.
                Task.Delay(100).ContinueWith(t =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        MessagesListView.ScrollTo(item: Model, position: ScrollToPosition.End, false);
                    });
                });
            }
        }
    }
}
