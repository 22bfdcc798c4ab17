using System;
using System.Collections.Generic;
using System.Linq;
using Plugins.Toast;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;

namespace Voice.Views
{
    /// <summary>
    /// The chat-room lobby (聊天室): the constructor, fields and page events that the other pieces
    /// of LobbyPage use, following the desktop page (ViewsWPF/LobbyPage) without its window calls.
    /// Entering goes through LobbyViewModel (lobby/createlobby, then the Agora voice and RTM channels
    /// of the lobby); Settings.HasLobbyRoom keeps the room for the floating button.
    /// </summary>
    public partial class LobbyPage : ContentPage
    {
        public LobbyViewModel viewModel;
        public int Lobby_ID;
        int iScrollCount = 0;
        bool CanRefreshing = true;

        AnimationView animationView;
        private List<MessageData> giftShowingArr = new List<MessageData>();
        private bool isShowing = false;
        private int iShowingStatusTime = 0;

        private List<MessageData> giftShowingFloatArr = new List<MessageData>();
        private object giftfloatOjbect = new object();
        private bool isShowingFloat = false;

        private bool isEnterShowing = false;
        private List<MessageData> enterAnimationArr = new List<MessageData>();
        AnimationView animationEffectView;
        private List<MessageData> enterEffectArr = new List<MessageData>();
        private bool isEffectShowing = false;

        public LobbyPage(int lobby_id)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            BindableLayout.SetItemTemplate(boss, CreateBossSeatTemplate());
            BindableLayout.SetItemTemplate(play, new DataTemplate(LoadSeatTemplate));
            giftBubbleListView.ItemTemplate = new DataTemplate(new GiftTemplate().LoadDataTemplate);

            BindingContext = viewModel = new LobbyViewModel(lobby_id, Settings.HasLobbyRoom == lobby_id ? Settings.HasLobbyRoomName : string.Empty, this);
            viewModel.Orders.CollectionChanged += (sender, e) => ShowSeats();
            // 锁屏禁言 follows the room's chat lock as the server gives it (chat_enable 0: 禁言中).
            viewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(LobbyViewModel.Lobby) && viewModel.Lobby != null)
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Nobtn.Text = viewModel.Lobby.chat_enable == 0 ? "禁言中" : "锁屏禁言";
                        Nobtn.BackgroundColor = Color.FromHex(viewModel.Lobby.chat_enable == 0 ? "22134b" : "FFC582");
                    });
            };
            Lobby_ID = lobby_id;
            // Entering another room than the one kept marks a first entry; the room is kept at once.
            if (Settings.HasLobbyRoom != Lobby_ID)
            {
                viewModel.IsFirstEnter = true;
            }
            Settings.HasLobbyRoom = Lobby_ID;

            viewModel.Lobby_ID = Lobby_ID;
            viewModel.initLobbyCommand.Execute(null);
            LobbyHeartBeatHelper.Instant().HeartBeatInit(viewModel.Lobby_Name, this);
        }

        /// <summary>
        /// The room's first seats (as many as the lobby's bosses) go to the boss seats, the rest to
        /// the seats below them.
        /// </summary>
        void ShowSeats()
        {
            var seats = viewModel.Orders.ToList();
            var bossCount = Math.Min(viewModel.Lobby?.boss?.Count ?? 0, seats.Count);
            BindableLayout.SetItemsSource(boss, seats.Take(bossCount).ToList());
            BindableLayout.SetItemsSource(play, seats.Skip(bossCount).ToList());
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            MainTabbedPage.ShowFloatButton(false);
            if (Device.RuntimePlatform == Device.Android)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    DependencyService.Get<IStatusBarStyleManager>()?.SetLightTheme();
                });
            }

            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_ORDER_CHAT);
            MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_ORDER_CHAT, (sender, arg) =>
            {
                viewModel.ReceiveLatestMessageCommand.Execute(arg);
            });
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_COMMAND);
            MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_COMMAND, (sender, arg) =>
            {
                viewModel.ReceiveCommandMessageCommand.Execute(arg);
            });
            // The gift and entry message names carry the lobby id, so the page only shows its own
            // room's gifts and arrivals.
            MessagingCenter.Unsubscribe<LobbyViewModel, MessageData>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_" + Lobby_ID.ToString());
            MessagingCenter.Subscribe<LobbyViewModel, MessageData>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_" + Lobby_ID.ToString(), (sender, arg) =>
            {
                GiftShowMessageCommand.Execute(arg);
            });
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, "BODY_TYPE_INROOM_MESSAGE_SHOW_" + Lobby_ID.ToString());
            MessagingCenter.Subscribe<MessageService, MessageData>(this, "BODY_TYPE_INROOM_MESSAGE_SHOW_" + Lobby_ID.ToString(), (sender, arg) =>
            {
                EnterShowMessageCommand.Execute(arg);
            });

            MessagingCenter.Unsubscribe<LobbyGiftsPopViewModel, int>(this, "SENDGIFT_SUCCESS");
            MessagingCenter.Subscribe<LobbyGiftsPopViewModel, int>(this, "SENDGIFT_SUCCESS", (sender, arg) =>
            {
                // 1 is a sent gift; -13 and -10 have their own messages, any other result asks
                // for a top-up.
                if (arg == 1)
                    return;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (arg == -13)
                        CrossToastPopUp.Current.ShowToastMessage("大厅里面没有人可以收到您的礼物", Plugins.Toast.Abstractions.ToastLength.Short);
                    else if (arg == -10)
                        CrossToastPopUp.Current.ShowToastMessage("礼物数量不足", Plugins.Toast.Abstractions.ToastLength.Short);
                    else if (await DisplayAlert("", "您的小鱼干不足，请先充值", "确定", "取消"))
                    {
                        // The gift panel is closed first, as its own 充值 does, so the top-up page
                        // is not opened underneath it.
                        if (PopupNavigation.Instance.PopupStack.Count > 0)
                            await Navigation.PopPopupAsync();
                        await Navigation.PushAsync(new TopUpPage());
                    }
                });
            });

            // A reconnect enters the lobby again once the user is known.
            MessagingCenter.Unsubscribe<MessageService, int>(this, "RECONNECTION_STATUS_HOME");
            MessagingCenter.Subscribe<MessageService, int>(this, "RECONNECTION_STATUS_HOME", (sender, arg) =>
            {
                if (arg == 1 && viewModel.UserData != null)
                    viewModel.initLobbyCommand.Execute(null);
            });

            Helper.AppGiftShowingStatusChanged -= AppResumeSwithStatus;
            Helper.AppGiftShowingStatusChanged += AppResumeSwithStatus;
        }

        /// <summary>
        /// Leaving the page keeps the room (the floating button brings it back); only leaveHome
        /// leaves it.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Helper.AppGiftShowingStatusChanged -= AppResumeSwithStatus;
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_ORDER_CHAT);
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_COMMAND);
            MessagingCenter.Unsubscribe<LobbyViewModel, MessageData>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_" + Lobby_ID.ToString());
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, "BODY_TYPE_INROOM_MESSAGE_SHOW_" + Lobby_ID.ToString());
            MessagingCenter.Unsubscribe<LobbyGiftsPopViewModel, int>(this, "SENDGIFT_SUCCESS");
            MessagingCenter.Unsubscribe<MessageService, int>(this, "RECONNECTION_STATUS_HOME");
        }

        /// <summary>
        /// 上麦: the boss/god choice popup (its OK joins the wait queue and opens LobbyPopPage).
        /// </summary>
        void Microphone_Clicked(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            Navigation.PushPopupAsync(new MCPopPage(MCPopPage.LobbyPopType.UPMIC, Lobby_ID, BindingContext));
        }

        /// <summary>
        /// The gift popup for everyone on the seats and the host (send type 2: lobby seats).
        /// </summary>
        void GiftClicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) return;
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            if (viewModel.Lobby == null) return;
            Navigation.PushPopupAsync(new LobbyGiftsPopPage(viewModel.Orders, viewModel.CsInfo, viewModel.Lobby.lobby_id, 2));
        }

        /// <summary>
        /// 控麦: while the button reads "控麦中", a tap on a seat mutes or unmutes it; leaving the
        /// mode puts every seat back to full opacity.
        /// </summary>
        void Show_Clicked(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            if (control.Text == "控麦")
            {
                control.Text = "控麦中";
                control.BackgroundColor = Color.FromHex("e32330");
            }
            else
            {
                control.Text = "控麦";
                control.BackgroundColor = Color.FromHex("36c67d");
                boss.Opacity = 1;
                foreach (View item in play.Children)
                {
                    item.Opacity = 1;
                }
            }
        }

        /// <summary>
        /// 锁屏禁言: the host turns the room's chat off and on again.
        /// </summary>
        void Nobtn_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) return;
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            if (Nobtn.Text.Equals("锁屏禁言"))
            {
                Nobtn.BackgroundColor = Color.FromHex("22134b");
                Nobtn.Text = "禁言中";
                viewModel.setChatEnableCommand.Execute(0);
            }
            else
            {
                Nobtn.BackgroundColor = Color.FromHex("FFC582");
                Nobtn.Text = "锁屏禁言";
                viewModel.setChatEnableCommand.Execute(1);
            }
        }
    }
}
