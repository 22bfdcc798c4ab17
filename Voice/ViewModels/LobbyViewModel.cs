using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Xamarin.Agora.Full.Forms;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    /// <summary>
    /// A chat-room lobby (聊天室): entering it (lobby/createlobby) gives the room with its host
    /// (cs), the bosses and gods on the seats; the room's chat goes through the RTM channel of
    /// the lobby and message/sendlobbychat. User_Type is 3 for the room's host or owner.
    /// </summary>
    public class LobbyViewModel : ChatBaseViewModel
    {
        protected readonly LobbyService DataStore = new LobbyService();
        protected readonly MessageService MessageStore = new MessageService();
        protected readonly Page Page;
        /// <summary>
        /// 0 for a chat-room lobby; tournament group chats enter with their own type.
        /// </summary>
        protected int RoomType = 0;
        public int Lobby_ID;
        public string Lobby_Name;
        public bool IsFirstEnter;

        private LobbyData _Lobby;
        public LobbyData Lobby { get { return _Lobby; } set { SetProperty(ref _Lobby, value); } }
        private Cs _CsInfo;
        public Cs CsInfo { get { return _CsInfo; } set { SetProperty(ref _CsInfo, value); } }
        private int _User_Type;
        public int User_Type { get { return _User_Type; } set { SetProperty(ref _User_Type, value); } }
        private bool _IsShowGiftBubbleLayoutShow;
        public bool IsShowGiftBubbleLayoutShow { get { return _IsShowGiftBubbleLayoutShow; } set { SetProperty(ref _IsShowGiftBubbleLayoutShow, value); } }

        public ObservableCollection<TemplateSelectorViewModel> ChatMessages { get; private set; } = new ObservableCollection<TemplateSelectorViewModel>();
        /// <summary>
        /// The seats: the bosses, then the gods, as the room holds them.
        /// </summary>
        public ObservableCollection<SeatLobby> Orders { get; private set; } = new ObservableCollection<SeatLobby>();
        public ObservableCollection<LobbyQueueList> Waits { get; private set; } = new ObservableCollection<LobbyQueueList>();
        public ObservableCollection<LobbyQueueList> LobbyBossQueueNoSeat { get; private set; } = new ObservableCollection<LobbyQueueList>();
        public ObservableCollection<LobbyQueueList> QueueList { get; private set; } = new ObservableCollection<LobbyQueueList>();
        private int _QueueList_Count, _LobbyQueue_Count, _LobbyBossQueue_Count;
        public int QueueList_Count { get { return _QueueList_Count; } set { SetProperty(ref _QueueList_Count, value); } }
        public int LobbyQueue_Count { get { return _LobbyQueue_Count; } set { SetProperty(ref _LobbyQueue_Count, value); } }
        public int LobbyBossQueue_Count { get { return _LobbyBossQueue_Count; } set { SetProperty(ref _LobbyBossQueue_Count, value); } }
        /// <summary>
        /// Users the signed-in user has blocked: their lines are not shown.
        /// </summary>
        public List<int> BlackList { get; private set; } = new List<int>();

        #region Command
        public ICommand initLobbyCommand => new Command(async () => await InitLobby());
        public ICommand LoadMessageCommand => new Command(async () => await LoadMessage());
        public ICommand SendCommand => new Command<object>(async arg => await Send(arg as MessageBody));
        public ICommand ReceiveLatestMessageCommand => new Command<Message>(arg => ReceiveLatestMessage(arg));
        public ICommand ReceiveCommandMessageCommand => new Command<Message>(arg => ReceiveCommandMessage(arg));
        public ICommand outlobbyCommand => new Command<object>(async arg => await OutLobby(arg as Dictionary<string, int>));
        public ICommand leaveLobbyCommand => new Command<object>(async arg => await LeaveLobby(arg as Dictionary<string, int>));
        public ICommand setAudioMuteCommand => new Command<object>(async arg => await SetAudioMute(arg as Dictionary<string, int>));
        public ICommand bossInLobbyCommand => new Command(async () => await InLobbyQueue(true));
        public ICommand godInLobbyCommand => new Command(async () => await InLobbyQueue(false));
        public ICommand csInLobbyCommand => new Command(async () => await CSInLobby());
        public ICommand getLobbyQueueListCommand => new Command<object>(async arg => await GetLobbyQueueList(arg is int size ? size : 50));
        public ICommand setChatEnableCommand => new Command<object>(async arg => await SetChatEnable(arg is int enable ? enable : 1));
        public ICommand setChatDisableCommand => new Command<object>(async arg => await SetChatDisable(arg as Dictionary<string, int>));
        public ICommand setChatClearCommand => new Command(async () => await SetChatClear());
        public ICommand setChatRevokeCommand => new Command<object>(async arg => await SetChatRevoke(arg as Message));
        public ICommand getBlackListCommand => new Command(async () => await GetBlackList());
        // Desktop lobby (ViewsWPF/LobbyPage, LobbyQueueWPFPage): the wait lists one at a time, the
        // user reloaded from SQLite, the notice marquee, and the microphone and speaker volumes
        // (0 to 100, kept in Settings; 0 mutes, the only volume control the voice SDK offers here).
        public ICommand getLobbyGodWaitListCommand => new Command(async () => await GetGodWaitList());
        public ICommand getLobbyBossWaitListCommand => new Command(async () => await GetBossWaitList());
        public ICommand getUserInfoCommand => new Command(() => Auth());
        public ObservableCollection<MessageBody> MarqueeSource { get; private set; } = new ObservableCollection<MessageBody>();
        public ICommand SetMarqueeCommand => new Command<object>(arg =>
        {
            if (arg is Message mes && mes.Content != null)
                Device.BeginInvokeOnMainThread(() => MarqueeSource.Add(mes.Content));
        });
        private int _AppAudioMuteVolumn = Settings.AppAgoraAudioMuteVolumn;
        public int AppAudioMuteVolumn { get { return _AppAudioMuteVolumn; } set { SetProperty(ref _AppAudioMuteVolumn, value); } }
        private int _AppSpeakerVolumn = Settings.AppAgoraSpeakerVolumn;
        public int AppSpeakerVolumn { get { return _AppSpeakerVolumn; } set { SetProperty(ref _AppSpeakerVolumn, value); } }
        public ICommand AudioMuteCommand => new Command(() => ApplyAudioMuteVolumn());
        public ICommand AudioMuteChangeVolumnCommand => new Command(() => ApplyAudioMuteVolumn());
        public ICommand SpeakerCommand => new Command(() => ApplySpeakerVolumn());
        public ICommand SpeakerChangeVolumnCommand => new Command(() => ApplySpeakerVolumn());

        private void ApplyAudioMuteVolumn()
        {
            Settings.AppAgoraAudioMuteVolumn = AppAudioMuteVolumn;
            AgoraService.Current?.SetAudioMute(AppAudioMuteVolumn == 0);
        }

        private void ApplySpeakerVolumn()
        {
            Settings.AppAgoraSpeakerVolumn = AppSpeakerVolumn;
            AgoraService.Current?.MuteAllRemoteAudioStreams(AppSpeakerVolumn == 0);
        }
        #endregion

        public LobbyViewModel()
        {
            Auth();
        }

        public LobbyViewModel(int lobby_id, string lobby_name, Page page) : this()
        {
            Lobby_ID = lobby_id;
            Lobby_Name = lobby_name;
            Title = lobby_name;
            Page = page;
        }

        protected void Auth()
        {
            UserData = sqlDB.GetUserInfo();
            if (UserData == null)
                Helper.IsLogin();
        }

        protected int MyId => UserData?.user_id ?? 0;

        /// <summary>
        /// Opens the card of the tapped user (a positive id).
        /// </summary>
        public void OnUserTabpped(object s)
        {
            if (s == null || !int.TryParse(s.ToString(), out int user_id) || user_id <= 0)
                return;
            new CardPopPage(user_id, this).PopUserCard();
        }

        #region Entering and leaving
        /// <summary>
        /// Enters the lobby and takes in its state, then joins its voice and RTM channels.
        /// </summary>
        protected async Task InitLobby()
        {
            try
            {
                if (MyId <= 0)
                    Auth();
                ClientTimeSubtractServerTime = Helper.GetUnixTimeFromDateTimeMilliseconds(DateTime.Now) - await MessageStore.GetServertime();
                var lobby = await DataStore.InitLobbyQueueAsync(Lobby_ID, RoomType) ?? await DataStore.GetLobbyAsync(Lobby_ID, true);
                if (lobby == null || lobby.lobby_id <= 0)
                    return;
                SetLobby(lobby);
                if (RoomType == 0)
                {
                    Settings.HasLobbyRoom = Lobby_ID;
                    Settings.HasLobbyRoomName = Lobby.lobby_name;
                }
                JoinChannels();
                if (IsFirstEnter)
                    SendEntry();
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
        }

        /// <summary>
        /// A first entry is told to the room's channel (BODY_TYPE_INROOM_MESSAGE) with what its welcome row
        /// and entry banner read: the user's name, VIP level, sex, naming and entry frame.
        /// </summary>
        protected void SendEntry()
        {
            IsFirstEnter = false;
            var message = NewMessage(new MessageBody { Type = MessageService.BODY_TYPE_INROOM_MESSAGE });
            message.Naming = UserData?.naming;
            message.Naming_type = UserData?.naming_type ?? 0;
            message.Enter_frame = UserData?.enter_frame ?? string.Empty;
            AddMessage(message, false);
            AgoraServiceRTM.Current?.sendMessage(Helper.EncodeBase64(JsonConvert.SerializeObject(message), "utf-8"));
        }

        protected void SetLobby(LobbyData lobby)
        {
            Lobby = lobby;
            Lobby_Name = lobby.lobby_name;
            CsInfo = lobby.cs;
            var owner = (lobby.lobby_owner ?? "").Split(',').Contains(MyId.ToString()) || lobby.lobby_admin_user_id == MyId;
            User_Type = (CsInfo != null && CsInfo.user_id == MyId) || owner ? UserType.LobbyOwner : UserType.NORMAL;
            var seats = (lobby.boss ?? new ObservableCollection<LobbyQueueData>()).Concat(lobby.queue ?? new ObservableCollection<LobbyQueueData>()).ToList();
            Device.BeginInvokeOnMainThread(() =>
            {
                Orders.Clear();
                for (int i = 0; i < seats.Count; i++)
                    Orders.Add(new SeatLobby { index = i, user = seats[i] });
            });
        }

        protected virtual void JoinChannels()
        {
            if (AgoraService.Current != null && RoomType == 0)
            {
                AgoraService.Current.JoinChannel(null, Lobby_ID.ToString(), (uint)MyId);
                AgoraService.Current.SetSpeakerEnabled(true);
            }
            if (AgoraServiceRTM.Current != null)
            {
                Helper.ClearAllEvents(AgoraServiceRTM.Current, nameof(AgoraServiceRTM.Current.onMessageReceived));
                AgoraServiceRTM.Current.onMessageReceived += onMessageReceived;
                AgoraServiceRTM.Current.JoinChannel(Lobby_ID.ToString());
            }
        }

        protected void LeaveChannels()
        {
            if (AgoraServiceRTM.Current != null)
            {
                AgoraServiceRTM.Current.onMessageReceived -= onMessageReceived;
                AgoraServiceRTM.Current.LeaveChannel();
            }
            if (AgoraService.Current != null && RoomType == 0)
                AgoraService.Current.LeaveChannel();
        }

        /// <summary>
        /// user_id leaves the lobby (is_kick 1 when the host removes them).
        /// </summary>
        protected async Task LeaveLobby(Dictionary<string, int> values)
        {
            try
            {
                var user_id = MyId;
                var is_kick = 0;
                if (values != null)
                {
                    values.TryGetValue("user_id", out user_id);
                    values.TryGetValue("is_kick", out is_kick);
                }
                var result = await DataStore.LeaveLobbyQueueAsync(Lobby_ID, user_id, is_kick, RoomType);
                if (result && user_id == MyId)
                {
                    LeaveChannels();
                    if (RoomType == 0)
                    {
                        Settings.HasLobbyRoom = 0;
                        Settings.HasLobbyRoomQueue = false;
                    }
                }
                else if (result)
                    await RefreshLobby();
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
        }

        /// <summary>
        /// user_id gets off the seat or out of the wait queue of lobby_id (this one when 0).
        /// </summary>
        protected async Task OutLobby(Dictionary<string, int> values)
        {
            try
            {
                var user_id = 0;
                var lobby_id = 0;
                if (values != null)
                {
                    values.TryGetValue("user_id", out user_id);
                    values.TryGetValue("lobby_id", out lobby_id);
                }
                if (await DataStore.OutLobbyQueueAsync(lobby_id == 0 ? Lobby_ID : lobby_id, user_id, true))
                {
                    if (user_id == MyId)
                        Settings.HasLobbyRoomQueue = false;
                    await RefreshLobby();
                }
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
        }

        protected async Task RefreshLobby()
        {
            var lobby = await DataStore.GetLobbyAsync(Lobby_ID, true);
            if (lobby != null && lobby.lobby_id > 0)
                SetLobby(lobby);
        }
        #endregion

        #region Seats and queues
        /// <summary>
        /// Joins the boss or the god wait queue; "BOSSINLOBBYQUEUE"/"GODINLOBBYQUEUE" tell the
        /// popup that the queue can be shown.
        /// </summary>
        protected async Task InLobbyQueue(bool boss)
        {
            try
            {
                var queue = boss ? await DataStore.BossInLobbyAsync(Lobby_ID, true) : await DataStore.GodInLobbyAsync(Lobby_ID, true);
                if (queue == null)
                    return;
                Settings.HasLobbyRoomQueue = true;
                await GetWaitLists();
                MessagingCenter.Send(this, boss ? "BOSSINLOBBYQUEUE" : "GODINLOBBYQUEUE");
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
        }

        protected async Task CSInLobby()
        {
            try
            {
                var lobby = await DataStore.CSInLobbyAsync(Lobby_ID, true);
                if (lobby != null && lobby.lobby_id > 0)
                    SetLobby(lobby);
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
        }

        protected async Task GetWaitLists()
        {
            await GetGodWaitList();
            await GetBossWaitList();
        }

        protected async Task GetGodWaitList()
        {
            var gods = await DataStore.GetLobbyGodWaitAsync(Lobby_ID, true);
            Device.BeginInvokeOnMainThread(() =>
            {
                Waits.Clear();
                foreach (var item in gods?.data ?? Enumerable.Empty<LobbyQueueList>())
                    Waits.Add(item);
                LobbyQueue_Count = Waits.Count;
            });
        }

        protected async Task GetBossWaitList()
        {
            var bosses = await DataStore.GetLobbyBossWaitAsync(Lobby_ID, true);
            Device.BeginInvokeOnMainThread(() =>
            {
                LobbyBossQueueNoSeat.Clear();
                foreach (var item in bosses?.data ?? Enumerable.Empty<LobbyQueueList>())
                    LobbyBossQueueNoSeat.Add(item);
                LobbyBossQueue_Count = LobbyBossQueueNoSeat.Count;
            });
        }

        /// <summary>
        /// The members in the room, up to size.
        /// </summary>
        protected virtual async Task GetLobbyQueueList(int size)
        {
            try
            {
                var queue = await DataStore.GetLobbyQueueListAsync(Lobby_ID, true, 0, size);
                var items = queue?.data?.ToList() ?? new List<LobbyQueueList>();
                Device.BeginInvokeOnMainThread(() =>
                {
                    QueueList.Clear();
                    foreach (var item in items)
                        QueueList.Add(item);
                    QueueList_Count = queue?.count ?? items.Count;
                });
                if (RoomType == 0)
                    await GetWaitLists();
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
        }

        /// <summary>
        /// values: user_id, user_type and MuteType (1 mutes).
        /// </summary>
        protected async Task SetAudioMute(Dictionary<string, int> values)
        {
            if (values == null)
                return;
            try
            {
                values.TryGetValue("user_id", out int user_id);
                values.TryGetValue("user_type", out int user_type);
                values.TryGetValue("MuteType", out int mute);
                await DataStore.SetAudioMuteAsync(Lobby_ID, user_id, user_type, mute, true);
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
        }

        /// <summary>
        /// postData: lobby_id, user_id and notice.
        /// </summary>
        public async Task<bool> ExecuteNoticeAddCommand(Dictionary<string, string> postData)
        {
            try
            {
                postData.TryGetValue("notice", out string notice);
                if (await DataStore.NoticeAddAsync(Lobby_ID, MyId, notice))
                {
                    if (Lobby != null)
                    {
                        Lobby.notice = notice;
                        OnPropertyChanged(nameof(Lobby));
                    }
                    return true;
                }
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
            return false;
        }
        #endregion

        #region Host's chat settings
        protected async Task SetChatEnable(int enable)
        {
            try
            {
                if (await DataStore.SetChatEnableAsync(Lobby_ID, enable, true) && Lobby != null)
                {
                    Lobby.chat_enable = enable;
                    OnPropertyChanged(nameof(Lobby));
                }
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
        }

        /// <summary>
        /// values: user_id (the one silenced) and time (hours).
        /// </summary>
        protected async Task SetChatDisable(Dictionary<string, int> values)
        {
            if (values == null)
                return;
            try
            {
                values.TryGetValue("user_id", out int to_user_id);
                values.TryGetValue("time", out int time);
                await DataStore.SetChatDisableAsync(Lobby_ID, to_user_id, time);
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
        }

        protected async Task SetChatClear()
        {
            try
            {
                if (await DataStore.SetChatClearAsync(Lobby_ID))
                    Device.BeginInvokeOnMainThread(() => ChatMessages.Clear());
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
        }

        protected async Task SetChatRevoke(Message message)
        {
            if (message?.Content == null)
                return;
            try
            {
                if (await DataStore.SetChatRevokeAsync(Lobby_ID, message.Content.TotalMilliseconds.ToString()))
                    RemoveMessage(message.Content.TotalMilliseconds);
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
        }

        protected void RemoveMessage(long TotalMilliseconds)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                foreach (var item in ChatMessages.OfType<AbstractMessageViewModel>().Where(m => m.MessageData?.Content?.TotalMilliseconds == TotalMilliseconds).ToList())
                    ChatMessages.Remove(item);
            });
        }

        protected async Task GetBlackList()
        {
            try
            {
                var list = await new UserService().GetUserBlacklistAsync(0, 200, true);
                BlackList = list?.Select(b => b.user_id).ToList() ?? new List<int>();
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
        }
        #endregion

        #region Wait queues to seats (LobbyPopPage)
        public ICommand inGodSeatCommand => new Command<object>(async arg => await InSeat(arg as LobbyQueueList, false));
        public ICommand inBossSeatCommand => new Command<object>(async arg => await InSeat(arg as LobbyQueueList, true));
        public ICommand outlobbyWaitCommand => new Command<object>(async arg => await OutLobbyWait());

        /// <summary>
        /// The host puts a waiting god (lobby/inseatgod) or boss (lobby/inseatboss) on a seat.
        /// </summary>
        protected async Task InSeat(LobbyQueueList item, bool boss)
        {
            if (item == null)
                return;
            try
            {
                var done = boss ? await DataStore.BossInSeatAsync(Lobby_ID, item.user_id, true) : await DataStore.GodInSeatAsync(Lobby_ID, item.user_id, true);
                if (done)
                {
                    await RefreshLobby();
                    await GetWaitLists();
                }
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
        }

        /// <summary>
        /// The signed-in user leaves the wait queue (lobby/outlobbywait).
        /// </summary>
        protected async Task OutLobbyWait()
        {
            try
            {
                if (await DataStore.OutLobbyWaitQueueAsync(Lobby_ID, true))
                {
                    Settings.HasLobbyRoomQueue = false;
                    await GetWaitLists();
                }
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
        }
        #endregion

        #region Chat
        /// <summary>
        /// The line with the sender's name and avatar where it carries none, in the cell model
        /// of NewMessageViewModel.
        /// </summary>
        protected TemplateSelectorViewModel DistinguishMessage(Message message)
        {
            if (message?.Content == null)
                return null;
            // A line received through the channel carries the sender's name and avatar: keep them.
            var data = message as MessageData ?? new MessageData(message);
            var from = GetUserNameAvatar(message.User_id);
            if (string.IsNullOrEmpty(data.User_name))
                data.User_name = from.name;
            if (string.IsNullOrEmpty(data.User_avatar_url))
                data.User_avatar_url = from.avatar;
            var model = NewMessageViewModel();
            model.MessageData = data;
            return model;
        }

        protected virtual AbstractMessageViewModel NewMessageViewModel()
        {
            return new LobbyChatMessageViewModel(MyId);
        }

        protected bool IsThisRoom(Message message)
        {
            return message != null && message.Room == Lobby_ID.ToString();
        }

        /// <summary>
        /// Lines that come through the room's own channel or history need no room check.
        /// </summary>
        protected void AddMessage(Message message, bool checkRoom = true)
        {
            if (message == null || (checkRoom && !IsThisRoom(message)) || BlackList.Contains(message.User_id))
                return;
            var model = DistinguishMessage(message);
            if (model == null)
                return;
            Device.BeginInvokeOnMainThread(() =>
            {
                if (ChatMessages.OfType<AbstractMessageViewModel>().Any(m => m.MessageData != null && m.MessageData.EqualsTo(message)))
                    return;
                ChatMessages.Add(model);
            });
            if (MessageService.IsChatGiftMessageType(message))
                MessagingCenter.Send(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_" + Lobby_ID, new MessageData(message));
            if (MessageService.IsChatInRoomMessageType(message))
                MessagingCenter.Send(MessageStore, "BODY_TYPE_INROOM_MESSAGE_SHOW_" + Lobby_ID, message as MessageData);
        }

        protected void onMessageReceived(uint arg1, string message, uint servertime)
        {
            var data = MessageStore.AssembleXGPushTextMessage(message, (int)servertime);
            if (data?.Content == null)
                return;
            if (data.Content.Type == MessageService.MESSAGE_TYPE_COMMAND_MESSAGE)
                ReceiveCommandMessage(data);
            else
                AddMessage(data, false);
        }

        protected virtual void ReceiveLatestMessage(Message message)
        {
            AddMessage(message);
        }

        /// <summary>
        /// Room commands (a change of the room's seats, notice or chat lock): the room is reloaded.
        /// A Mute or UnMute aimed at the signed-in user also mutes or unmutes his voice.
        /// </summary>
        protected virtual void ReceiveCommandMessage(Message message)
        {
            if (!IsThisRoom(message))
                return;
            var command = message.Content?.Content;
            if (message.To_user_id == MyId && (command == MessageCommandType.Mute.ToString() || command == MessageCommandType.UnMute.ToString()))
                AgoraService.Current?.SetAudioMute(command == MessageCommandType.Mute.ToString());
            Task.Run(async () => await RefreshLobby());
        }

        /// <summary>
        /// The room's recent lines from the server (message/getmessagehistory), older first.
        /// </summary>
        protected virtual async Task LoadMessage()
        {
            try
            {
                var history = await MessageStore.GetRoomLatestMessageAsync(MyId.ToString(), Lobby_ID.ToString(), 0, 20);
                foreach (var raw in (history?.data ?? new List<string>()).AsEnumerable().Reverse())
                {
                    var data = MessageStore.AssembleXGPushTextMessage(raw);
                    if (data != null)
                        AddMessage(data, false);
                }
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
            // The one page of history is loaded: the indicator ends, and a later pull only ends it.
            (Page as LobbyPage)?.EndRefreshed();
            (Page as ViewsWPF.LobbyPage)?.EndRefreshed();
            (Page as LobbyPage)?.EndRefreshing();
            (Page as ViewsWPF.LobbyPage)?.EndRefreshing();
        }

        protected MessageData NewMessage(MessageBody content)
        {
            return NewMessage(content, new MessageData
            {
                User_id = MyId,
                To_user_id = 0,
                Msg_type = MessageService.MESSAGE_TYPE_ORDER_CHAT,
                Room = Lobby_ID.ToString(),
                Vip = UserData?.vip_level ?? 0,
                Sexuality = UserData?.sexuality ?? 0,
            });
        }

        /// <summary>
        /// Sends OutGoingText, or the given body (an emoji), to the room.
        /// </summary>
        protected async Task Send(MessageBody body)
        {
            if (MyId <= 0 || (body == null && string.IsNullOrWhiteSpace(OutGoingText)))
                return;
            if (Lobby != null && Lobby.chat_enable == 0 && User_Type != UserType.LobbyOwner)
            {
                DisableChat();
                return;
            }
            var message = NewMessage(body ?? new MessageBody { Content = OutGoingText });
            if (body == null)
                OutGoingText = string.Empty;
            await SendMessage(message);
        }

        /// <summary>The room's page (the phone's, or the room list's desktop page) tells the chat is closed.</summary>
        void DisableChat()
        {
            (Page as LobbyPage)?.DisableChat();
            (Page as ViewsWPF.LobbyPage)?.DisableChat();
        }

        /// <summary>
        /// The line is shown and goes to the room's channel once the server took it; a refused
        /// line (the chat locked, the sender silenced) is told as Send tells a locked chat.
        /// </summary>
        protected virtual async Task<bool> SendMessage(MessageData message)
        {
            try
            {
                var response = await MessageStore.SendLobbyChatMessageAsync(message);
                if (response == null || response.code != 1)
                {
                    Device.BeginInvokeOnMainThread(DisableChat);
                    return false;
                }
                AddMessage(message, false);
                var payload = Helper.EncodeBase64(JsonConvert.SerializeObject(message), "utf-8");
                AgoraServiceRTM.Current?.sendMessage(payload);
                return true;
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
            return false;
        }
        #endregion
    }

    /// <summary>
    /// The signed-in user's part in a lobby, as User_Type holds it.
    /// </summary>
    public static class UserType
    {
        public const int NORMAL = 0;
        public const int LobbyOwner = 3;
    }
}
