/*
 * Code-behind for the desktop home page. It connects message-center notifications to the home and
 * info view models, starts and stops the real-time messaging session and the SignalR connection as
 * the page appears and disappears, and opens order windows through the IWPF dependency service.
 * The constructor loads the stored user from SqlDB, builds the view models, starts messaging and
 * voice when a user is stored, and binds the system and chat message lists. OnAppearing
 * re-registers its subscriptions and reloads hobbies, user data and latest messages;
 * OnDisappearing removes most subscriptions and sets sessionEnded so the next appearance
 * reconnects. The order buttons check the Settings room ids to decide which window may open, and
 * the game tabs switch among the list views in Bottom by name.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using Plugin.Badge.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mime;
using System.Collections.Generic;
using System.Web;
using System.Text.RegularExpressions;


using Xamarin.Essentials;
using Xamarin.Forms;
using System.Xml.Serialization;
using Plugin.Calendars;
using Voice.Models;
using Voice.ViewModels;
using Voice.Services;
using Plugin.Settings;
using Voice.Controls.Touch;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using StackOrientation = Xamarin.Forms.StackOrientation;
using Voice.Helpers;
using Xamarin.Agora.Full.Forms;
using Button = Xamarin.Forms.Button;
using Voice.Views;
using Voice.Controls;
using DLToolkit.Forms.Controls;
using FFImageLoading.Forms;
using static Voice.ViewModels.InfoViewModel;
using Label = Xamarin.Forms.Label;
using Xamarin.Forms.Internals;
using FFImageLoading.Work;
using static Voice.Services.MessageService;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Xaml;
using System.CodeDom.Compiler;

namespace Voice.ViewsWPF
{
    [QueryProperty(nameof(User_id), "user_id")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {

        /// <summary>
        /// Static, so every HomePage shares it. Each constructed page replaces it, and the static
        /// CountValue property always reads the most recently created one.
        /// </summary>
        static ViewModels.HomeViewModel viewModel;
        static ViewModels.InfoViewModel infoViewModel;
        private FansViewModel _viewModel;
        static MainTabbedViewModel _MainTabbedViewModel;
        public int isMe, cur_user_id, _user_id;

        /// <summary>
        /// Filled from the "user_id" query parameter. The value is URI-unescaped and then parsed,
        /// so "%34%32" becomes "42" and then 42. Any non-numeric text makes Int32.Parse throw a
        /// FormatException.
        /// </summary>
        public string User_id
        {
            set
            {
                _user_id = Int32.Parse(Uri.UnescapeDataString(value));
            }
        }

        private UserInfoDB userinfodb;
        public int user_id;
        private TouchEffect TouchEffect;
        private object infopage;
        private static HubConnection _connection;
        /// <summary>
        /// Set by OnDisappearing after the SignalR connection and the RTM session are torn down.
        /// OnAppearing reads it to decide whether to start them again.
        /// </summary>
        private bool sessionEnded;

        /// <summary>
        /// A positive Settings room id means the user is currently in that kind of room. The system
        /// and lobby rooms block this order type, and each case shows its own alert.
        /// </summary>
        private void Enjoy_Orders(object sender, EventArgs e)
        {
            // Clicks that come within 400 ms of the previous one are ignored, so a double click
            // does not open two windows.
            if (Helper.IsFastClick(400)) { return; }
            if (Settings.HasSystemRoom > 0) {
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "您正在系统推荐房间，无法使用尊享下单"));
            } else if (Settings.HasLobbyRoom > 0) {
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "您正在聊天室内，无法使用尊享下单"));
            } else {
                // In this branch HasSystemRoom is already zero or less, so the floating home
                // button is hidden only when no premium room is open either.
                if (Settings.HasEnjoyRoom <= 0 && Settings.HasSystemRoom <= 0) { Float_Home.IsVisible = false; }
                var aa = new BossOrdersPage();
                // An existing premium room id is passed along so the window reopens that room
                // instead of starting a new order.
                if (Settings.HasEnjoyRoom > 0) { aa.room_id = Settings.HasEnjoyRoom; }
                DependencyService.Get<IWPF>().OpenWindows(aa, 1002, 682, 0, 1, 0, -1, -1);
            }
        }
        /// <summary>
        /// This mirrors Enjoy_Orders with the roles swapped: a premium room or a lobby room blocks
        /// the system order.
        /// </summary>
        private void System_Order(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) { return; }
            if (Settings.HasEnjoyRoom > 0) {
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "您正在尊享房间，无法使用系统推荐"));
            } else if (Settings.HasLobbyRoom > 0) {
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "您正在聊天室内，无法使用尊享下单"));
            } else {
                if (Settings.HasSystemRoom > 0) {
                    // HasSystemRoomPara holds the parameters of the open system room as a JSON
                    // object of string pairs. They are passed back to SystemOrdersPage so the room
                    // is restored.
                    var data = JsonConvert.DeserializeObject<Dictionary<string, string>>(Settings.HasSystemRoomPara);
                    DependencyService.Get<IWPF>().OpenWindows(new SystemOrdersPage(data, false), 1002, 682, 0, 1, 0, -1, -1);
                } else {
                    // No system room is open, so a new order window starts and gets its title set
                    // right after it is opened.
                    DependencyService.Get<IWPF>().OpenWindows(new SendOrdersPage(1), 1002, 682, 0, 1, 0, -1, -1);
                    DependencyService.Get<IWPF>().SetWindowTitle("系统推荐");
                }
            }
        }
        private void TopN_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new TopNPage());
        }

        private void GamesSort_Tapped(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// PC签名提示
        /// </summary>
        public void SetAutographToolTip()
        {
            // A single TouchEffect is created once and reused on every refresh. Only its Tooltip
            // text changes.
            if (TouchEffect == null)
            {
                TouchEffect = new TouchEffect();
            }
            TouchEffect.Capture = true;
            // The tooltip shows the autograph text of the user currently loaded in the view model.
            TouchEffect.Tooltip = viewModel.Userinfo.autograph;
            if (autograph.Effects.Count == 0)
            {
                autograph.Effects.Add(TouchEffect);
            }
            else
            {
                // Index 0 is taken to be the tooltip effect. Removing it before adding the new one
                // keeps autograph with exactly one such effect however often this method runs.
                autograph.Effects.RemoveAt(0);
                autograph.Effects.Add(TouchEffect);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // OnDisappearing tore down the SignalR connection and the RTM session: coming back to
            // the page starts them again, as the constructor did.
            if (sessionEnded)
            {
                sessionEnded = false;
                if (userinfo != null) { App.RTMInit(userinfo); }
                SignalInit();
            }
            // The view model calls back through this delegate when it needs the tooltip refreshed.
            // It is reassigned on every appearance.
            viewModel.SetAutographToolTip = SetAutographToolTip;

            InfoViewModel.IsInfoPageShow = InfoViewModel.InfoPageShowType.OnAppearing;

            // Each subscription below is removed before it is added. Without that, every return to
            // the page would register the handler once more and each message would be handled
            // several times.
            MessagingCenter.Unsubscribe<AboutMePage, string>(this, "head_url"); MessagingCenter.Subscribe<AboutMePage, string>(this, "head_url", (sender, arg) =>
            {
            // Only values longer than 10 characters are turned into a Uri, so short or empty
            // strings do not replace the avatar. The info view model is refreshed with the
            // argument either way.
            if (arg.Length > 10)
                {
                    head_url.Source = new Uri(arg);
                }

                infoViewModel.RefreshAllAvatarInfoCommand.Execute(arg);
            });



            #region 给主页编辑个人信息用

            MessagingCenter.Unsubscribe<AboutMePage, string>(this, "MyNicknameEdit_Refresh");
            MessagingCenter.Subscribe<AboutMePage, string>(this, "MyNicknameEdit_Refresh", (sender, arg) =>
            {
                infoViewModel.RefreshAllNicknameInfoCommand.Execute(arg);
            });
            #endregion

            #region 刷新信息接口
            // The message name matches the AboutMePage subscription above, but MessagingCenter
            // keys subscriptions by sender type too. The two stay separate: this one sets the
            // nickname label directly.
            MessagingCenter.Unsubscribe<InformationWPFViewModel, string>(this, "MyNicknameEdit_Refresh");//WPF信息列表头像页面
            MessagingCenter.Subscribe<InformationWPFViewModel, string>(this, "MyNicknameEdit_Refresh", (sender, arg) =>
            {
            lbNickName.Text = arg;

            });
            #endregion



            MessagingCenter.Unsubscribe<UserService, string>(this, "expirelogout"); MessagingCenter.Subscribe<UserService, string>(this, "expirelogout", (sender, arg) =>
            {
                // The logout runs only when the argument is exactly "exec". Any other value is
                // ignored.
                if (arg == "exec")
                {
                    Logout();
                }
            });


            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_NOTICE); MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_NOTICE, (sender, arg) =>
            {
                viewModel.SetMarqueeCommand.Execute(arg);
            });

            // The first list view is appended to Bottom only while Bottom is empty; the tab-tap
            // handler finds its lists by Name and casts every child of Bottom to LoadMoreListView.
            if (Bottom.Children.Count == 0)
            {
                LoadMoreListView NewlayoutMessagesHobby = CreateLoadMoreList(0);
                Bottom.Children.Add(NewlayoutMessagesHobby);
            }





            // HobbyNumb (4) is passed as the number of games the home page shows at first.
            viewModel.GetHobbyCommand.Execute(HobbyNumb);
            viewModel.GetUserCommand.Execute(null);
            viewModel.GetUserDataCommand.Execute(null);


            infoViewModel.LoadLatestMessageCommand.Execute(null);

            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_SYSTEM);
            // System, interaction and order-push messages all go to the same handler. Chat
            // messages use a separate command.
            MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_SYSTEM, (sender, arg) =>
            {
                infoViewModel.ReceiveSystemTypeLatestMessageCommand.Execute(arg);
            });

            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_INTERACTION);
            MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_INTERACTION, (sender, arg) =>
            {
                infoViewModel.ReceiveSystemTypeLatestMessageCommand.Execute(arg);
            });

            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_ORDER_PUSH);
            MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_ORDER_PUSH, (sender, arg) =>
            {
                infoViewModel.ReceiveSystemTypeLatestMessageCommand.Execute(arg);
            });

            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_CHAT);
            MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_CHAT, (sender, arg) =>
            {
                infoViewModel.ReceiveChatLatestMessageCommand.Execute(arg);
            });

            MessagingCenter.Unsubscribe<MessageService, string>(this, "WpfRefreshChatInfoFromDB");
            MessagingCenter.Subscribe<MessageService, string>(this, "WpfRefreshChatInfoFromDB", (sender, arg) =>
            {
                infoViewModel.WpfRefreshChatInfoFromDBCommand.Execute(arg);
            });

            MessagingCenter.Unsubscribe<MessageService, string>(this, "WpfRefreshMessageInfoFromDB");
            MessagingCenter.Subscribe<MessageService, string>(this, "WpfRefreshMessageInfoFromDB", (sender, arg) =>
            {
                infoViewModel.WpfRefreshMessageInfoFromDBCommand.Execute(arg);
            });

            MessagingCenter.Unsubscribe<MessageService, int>(this, "WPFChatPageToUserListChange");
            MessagingCenter.Subscribe<MessageService, int>(this, "WPFChatPageToUserListChange", (sender, arg) =>
            {
                infoViewModel.WPFChatPageToUserListChangeCommand.Execute(arg);
            });

            // HiddenSubscribes lists extra message names that are all routed to one handler. There
            // is no unsubscribe before this loop; OnDisappearing removes these subscriptions
            // instead.
            foreach (var item in HiddenSubscribes)
            {
                MessagingCenter.Subscribe<MessageService, MessageData>(this, item, (sender, arg) =>
                {
                    infoViewModel.HandleHiddenMessageCommand.Execute(arg);
                });
            }

            MessagingCenter.Unsubscribe<MyVipWpfViewModel, string>(this, "sethead"); MessagingCenter.Subscribe<MyVipWpfViewModel, string>(this, "sethead", (sender, arg) =>
            {
                // The head frame is read back from the local database rather than from the message
                // argument. This local userinfo is separate from the page's field.
                var sql = new SqlDB();
                var userinfo = sql.GetUserInfo();
                imgHeadFrame.Source = userinfo.head_frame;
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The flag tells InfoViewModel that the page is no longer showing.
            InfoViewModel.IsInfoPageShow = InfoViewModel.InfoPageShowType.OnDisappearing;
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_NOTICE);




            // The connection and the RTM session are ended here, and sessionEnded is set
            // afterwards, so the next OnAppearing reconnects both.
            OnDisconnectSignal();
            var rtmService = AgoraServiceRTM.Current;
            if (rtmService != null) { rtmService.EndSession(); }
            sessionEnded = true;

            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_SYSTEM);
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_INTERACTION);
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_ORDER_PUSH);
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_CHAT);
            MessagingCenter.Unsubscribe<MessageService, string>(this, "WpfRefreshChatInfoFromDB");
            MessagingCenter.Unsubscribe<MessageService, string>(this, "WpfRefreshMessageInfoFromDB");
            MessagingCenter.Unsubscribe<AboutMePage, string>(this, "head_url");
            MessagingCenter.Unsubscribe<AboutMePage, string>(this, "MyNicknameEdit_Refresh");
            MessagingCenter.Unsubscribe<InformationWPFViewModel, string>(this, "MyNicknameEdit_Refresh");
            MessagingCenter.Unsubscribe<UserService, string>(this, "expirelogout");
            MessagingCenter.Unsubscribe<MessageService, int>(this, "WPFChatPageToUserListChange");
            // The "sethead" subscription is not in this list. It stays registered until the next
            // OnAppearing replaces it.
            foreach (var item in HiddenSubscribes)
            {
                MessagingCenter.Unsubscribe<MessageService, MessageData>(this, item);
            }
        }


        /// <summary>
        /// This needs a constructed HomePage, because it goes through the static viewModel. The
        /// setter skips assigning when the value is unchanged.
        /// </summary>
        public static string CountValue
        {
            get => viewModel.CountValue;
            set
            {
                if (viewModel.CountValue == value)
                    return;
                viewModel.CountValue = value;
            }
        }
        public List<HomeItemModel> CarouselViewSource { get; set; } = new List<HomeItemModel>();
        /// <summary>
        /// One more than the last game index shown. TapGestureRecognizer_Tapped compares the tapped
        /// index against it.
        /// </summary>
        private int HobbyNumb = 4;//一開始首頁展示遊戲數量

        public bool HaveMoreList { get; set; } = true;
        public bool HaveMoreFansList { get; set; } = true;
        public bool HaveMoreList_visitor { get; set; } = true;

        /// <summary>
        /// The page is reported to the WPF host before InitializeComponent runs. The view model is
        /// created before the XAML loads, and the binding context is set after it.
        /// </summary>
        public HomePage()
        {
            DependencyService.Get<IWPF>().LoginSuccess(350, 810, this);
            viewModel = new ViewModels.HomeViewModel();
            InitializeComponent();


            NavigationPage.SetHasNavigationBar(this, false);

            // The stored user can be null when none is saved. In that case messaging and voice are
            // not started, but SignalInit still runs.
            userinfo = new SqlDB().GetUserInfo();
            BindingContext = viewModel;
            _MainTabbedViewModel = new MainTabbedViewModel();

            infoViewModel = new ViewModels.InfoViewModel(this);


            if (userinfo != null) { /*连接声网*/
                if (userinfo.user_name != null || userinfo.user_name != "")
                {
                    App.RTMInit(userinfo);
                    App.VoiceInit(userinfo);
                }
            }
            SignalInit();

            // The system messages fill a bindable layout, while the chat messages use a list
            // view's ItemsSource; both come from infoViewModel.
            BindableLayout.SetItemsSource(layoutMessagesSystem, infoViewModel.SysListViewSource);
            layoutMessagesChat.ItemsSource = infoViewModel.ChatListViewSource;
        }



        /// <summary>
        /// A premium room takes priority over a system room. Unlike the order buttons, this opens
        /// the room inside the page's navigation stack, not in a separate window.
        /// </summary>
        private void Float_Home_Clicked(object sender, EventArgs e)
        {
            if (Settings.HasEnjoyRoom > 0)
            {
                var BossOrdersPage = new BossOrdersPage();
                BossOrdersPage.room_id = Settings.HasEnjoyRoom;
                Navigation.PushAsync(BossOrdersPage);
            }
            else if (Settings.HasSystemRoom > 0)
            {
                var data = JsonConvert.DeserializeObject<Dictionary<string, string>>(Settings.HasSystemRoomPara);
                Navigation.PushAsync(new SystemOrdersPage(data, false));
            }
            // The floating button is hidden once neither room id is positive, so it only shows
            // while a room can be resumed.
            if (Settings.HasEnjoyRoom <= 0 && Settings.HasSystemRoom <= 0) { Float_Home.IsVisible = false; }
        }
        private void Float_System_Order_Clicked(object sender, EventArgs e)
        {
        }
        private void lb_Idname_Completed(object sender, EventArgs e)
        {
        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The tap parameter is the HobbyData of the tapped entry. Its position in
            // viewModel.Games is used as the index into the layout children and the list-view
            // names.
            HobbyData now = (HobbyData)((TappedEventArgs)e).Parameter;
            IList<View> games = layoutGamesList.Children;
            int now_idc = viewModel.Games.IndexOf(now);
            // Tapping the entry whose index equals HobbyNumb leaves the underline and
            // PubSelected_index as they were.
            if (now_idc != HobbyNumb)
            {
                viewModel.PubSelected_index = now_idc;
                // Each child of layoutGamesList is treated as a StackLayout whose third child is
                // the BoxView underline, with children in the same order as Games. For example,
                // tapping index 2 shows the underline under child 2 and hides all the others.
                foreach (var item in games)
                {
                    var inxc = games.IndexOf(item);

                    if (inxc == now_idc)
                    {
                        (((StackLayout)item).Children[2] as BoxView).IsVisible = true;
                    }
                    else
                    {
                        (((StackLayout)item).Children[2] as BoxView).IsVisible = false;
                    }
                }
            }

            if (now != null)
            {
                // The entry with hb_id "-1" opens the category selection window instead of
                // switching lists.
                if (now.hb_id == "-1")
                {
                    SelectGamesPage gotoSelectGames = new SelectGamesPage();
                    gotoSelectGames.jumptype = "game";
                    DependencyService.Get<IWPF>().OpenWindows(gotoSelectGames, 1000, 680, 0, 1, 0, -1, -1);
                    DependencyService.Get<IWPF>().SetWindowTitle("更多分类", false);
                }
                else
                {
                    // Each game's list is named "ItemsListView_" plus its index, for example
                    // "ItemsListView_2". The matching list is shown and every other child of
                    // Bottom is hidden.
                    string str = "ItemsListView_" + now_idc;
                    bool aa = false;
                    foreach (LoadMoreListView f in Bottom.Children)
                    {
                        if (f.Name.Equals(str))
                        {
                            f.IsVisible = true;
                            aa = true;
                        }
                        else
                        {
                            f.IsVisible = false;
                        }
                    }
                    // When no list matches, loadGames builds and loads one for this game and
                    // index.
                    if (!aa)
                    {
                        loadGames(now, now_idc);
                    }
                }
            }
        }
    }
}
