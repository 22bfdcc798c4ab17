using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using Voice.CustomCells;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Xamarin.Agora.Full.Forms;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    /// <summary>
    /// A tournament group chat: a lobby without seats (room_type 1) whose members chat through
    /// the lobby's RTM channel and message/sendlobbychatbyredis. The rooms entered are kept in
    /// SQLite (ChatRoomList) for the room switcher and for sharing a match into them.
    /// </summary>
    public class MatchChatViewModel : LobbyViewModel
    {
        private readonly MatchChatPage ChatPage;
        private List<ChatRoomListDB> _ChatRoomList = new List<ChatRoomListDB>();
        public List<ChatRoomListDB> ChatRoomList { get { return _ChatRoomList; } set { SetProperty(ref _ChatRoomList, value); } }
        /// <summary>
        /// The first members, for the room's detail page.
        /// </summary>
        public ObservableCollection<LobbyQueueList> QueueListDetail { get; private set; } = new ObservableCollection<LobbyQueueList>();

        public ICommand initMatchGroupChatCommand => new Command(() => ChatRoomList = sqlDB.GetChatRooms());
        public ICommand PageAppearingInitCommand => new Command(() => Auth());
        public ICommand loadHistoryMessageCommand => new Command<object>(async arg => await LoadHistoryMessage(arg as Dictionary<string, int>));
        public ICommand SendMediaCommand => new Command<object>(async arg => await SendMedia(arg as IEnumerable<MediaFile>));
        public ICommand SelectedImagesCommand => new Command(async () => await SelectedImages());

        public MatchChatViewModel(MatchChatPage page, string groupID) : base(int.TryParse(groupID, out int id) ? id : 0, "", page)
        {
            ChatPage = page;
            RoomType = 1;
        }

        /// <summary>
        /// Entering also keeps the room in the local room list.
        /// </summary>
        protected override void JoinChannels()
        {
            base.JoinChannels();
            if (Lobby != null)
            {
                sqlDB.InsertChatRoom(Lobby_ID.ToString(), Lobby.lobby_name, 1);
                ChatRoomList = sqlDB.GetChatRooms();
            }
        }

        /// <summary>
        /// Follows or unfollows a member of the list.
        /// </summary>
        public async void SetUserFocusCommand(LobbyQueueList item)
        {
            if (item == null || item.user_id == MyId)
                return;
            try
            {
                var result = await new UserService().SaveUserFocusAsync(item.user_id, true);
                if (result == 1 || result == 2)
                {
                    item.hasfocus = result == 1 ? 1 : 0;
                    await GetLobbyQueueList(QueueList.Count > 0 ? QueueList.Count : 50);
                }
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
        }

        protected override async Task GetLobbyQueueList(int size)
        {
            await base.GetLobbyQueueList(size);
            Device.BeginInvokeOnMainThread(() =>
            {
                QueueListDetail.Clear();
                foreach (var item in QueueList.Take(6))
                    QueueListDetail.Add(item);
            });
        }

        protected override AbstractMessageViewModel NewMessageViewModel()
        {
            return new MatchGroupChatMessageViewModel(MyId);
        }

        /// <summary>
        /// The page asks for pages of PageSize from PageIndex on; older lines go on top.
        /// </summary>
        private async Task LoadHistoryMessage(Dictionary<string, int> paras)
        {
            var pageIndex = 0;
            var pageSize = 10;
            if (paras != null)
            {
                paras.TryGetValue("PageIndex", out pageIndex);
                if (!paras.TryGetValue("PageSize", out pageSize))
                    pageSize = 10;
            }
            try
            {
                var history = await MessageStore.GetRoomLatestMessageAsync(MyId.ToString(), Lobby_ID.ToString(), pageIndex, pageSize);
                var models = (history?.data ?? new List<string>())
                    .Select(raw => MessageStore.AssembleXGPushTextMessage(raw))
                    .Where(m => m != null && !BlackList.Contains(m.User_id))
                    .OrderBy(m => m.Create_time)
                    .Select(DistinguishMessage).Where(m => m != null).ToList();
                Device.BeginInvokeOnMainThread(() =>
                {
                    for (int i = models.Count - 1; i >= 0; i--)
                    {
                        var data = (models[i] as AbstractMessageViewModel).MessageData;
                        if (!ChatMessages.OfType<AbstractMessageViewModel>().Any(m => m.MessageData != null && m.MessageData.EqualsTo(data)))
                            ChatMessages.Insert(0, models[i]);
                    }
                    if (pageIndex == 0)
                        ChatPage?.ScrollTo();
                });
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
        }

        protected override Task LoadMessage()
        {
            return LoadHistoryMessage(new Dictionary<string, int> { { "PageIndex", 0 }, { "PageSize", 10 } });
        }

        /// <summary>
        /// A kick of the signed-in user leaves the room; the other commands refresh it.
        /// </summary>
        protected override void ReceiveCommandMessage(Message message)
        {
            if (message?.Content == null)
                return;
            if (message.Content.Content == MessageCommandType.Kick.ToString() && message.To_user_id == MyId)
            {
                LeaveChannels();
                Device.BeginInvokeOnMainThread(() => ChatPage?.Kicked());
                return;
            }
            if (message.Content.Content == MessageCommandType.Chat_Revoke.ToString())
            {
                if (long.TryParse(message.Content.Extra, out long TotalMilliseconds))
                    RemoveMessage(TotalMilliseconds);
                return;
            }
            if (message.Content.Content == MessageCommandType.Chat_Clear.ToString())
            {
                Device.BeginInvokeOnMainThread(() => ChatMessages.Clear());
                return;
            }
            base.ReceiveCommandMessage(message);
        }

        /// <summary>
        /// As in the chat room, the line is shown and goes to the channel once the server took it;
        /// a refused line (the chat locked, the sender silenced) is told as a failed send.
        /// </summary>
        protected override async Task<bool> SendMessage(MessageData message)
        {
            try
            {
                var response = await MessageStore.SendLobbyChatMessageRedisAsync(Lobby_ID.ToString(), message);
                if (response == null || response.code != 1)
                {
                    Device.BeginInvokeOnMainThread(() => MatchChatPage.Toast("发送失败"));
                    return false;
                }
                AddMessage(message, false);
                Device.BeginInvokeOnMainThread(() => ChatPage?.ScrollTo());
                var payload = Helper.EncodeBase64(JsonConvert.SerializeObject(message), "utf-8");
                AgoraServiceRTM.Current?.sendMessage(payload);
                return true;
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
            return false;
        }

        private Task SendMedia(IEnumerable<MediaFile> files)
        {
            if (MyId <= 0)
                return Task.CompletedTask;
            return SendMedia(files, content => SendMessage(NewMessage(content)));
        }

        private async Task SelectedImages()
        {
            await SendMedia(await PickImage());
        }
    }

    /// <summary>
    /// One line of a tournament group chat; a shared match room travels as JSON in Extra.
    /// </summary>
    public class MatchGroupChatMessageViewModel : AbstractMessageViewModel
    {
        public MatchGroupChatMessageViewModel(int MyId) : base(MyId) { }

        public MatchRoom MatchRoomData
        {
            get
            {
                if (MessageData?.Content == null || MessageData.Content.Type != MessageService.BODY_TYPE_MATCH_SHAREPK1V1 || string.IsNullOrEmpty(MessageData.Content.Extra))
                    return null;
                try
                {
                    return JsonConvert.DeserializeObject<MatchRoom>(MessageData.Content.Extra);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public override DataTemplate getTemplateSelector()
        {
            if (MessageData?.Content == null)
                return null;
            var type = MessageData.Content.Type ?? string.Empty;
            var outgoing = MessageData.User_id == MyId;
            if (type == MessageService.BODY_TYPE_AUDIO_MESSAGE)
                return outgoing ? OutgoingAudioTemplate : ImcomingAudioTemplate;
            if (type == MessageService.BODY_TYPE_VIDEO_MESSAGE)
                return outgoing ? OutgoingVideoTemplate : ImcomingVideoTemplate;
            if (type == MessageService.BODY_TYPE_CUSTOMEMOJI_MESSAGE || type == MessageService.BODY_TYPE_NUMBEREMOJI_MESSAGE)
                return outgoing ? OutgoingEmojiTemplate : ImcomingEmojiTemplate;
            if (!outgoing)
                return ImcomingTemplate;
            if (type == MessageService.BODY_TYPE_IMAGE_MESSAGE)
                return OutgoingImageTemplate;
            if (type == MessageService.BODY_TYPE_GIFT_MESSAGE)
                return OutgoingGiftTemplate;
            if (type == MessageService.BODY_TYPE_MATCH_SHAREPK1V1)
                return OutgoingShareTemplate;
            return OutgoingTemplate;
        }

        private static readonly DataTemplate OutgoingTemplate = new DataTemplate(typeof(MatchGroupChatOutgoingViewCell));
        private static readonly DataTemplate OutgoingAudioTemplate = new DataTemplate(typeof(MatchGroupChatOutgoingAudioViewCell));
        private static readonly DataTemplate OutgoingEmojiTemplate = new DataTemplate(typeof(MatchGroupChatOutgoingEmojiViewCell));
        private static readonly DataTemplate OutgoingGiftTemplate = new DataTemplate(typeof(MatchGroupChatOutgoingGiftViewCell));
        private static readonly DataTemplate OutgoingImageTemplate = new DataTemplate(typeof(MatchGroupChatOutgoingImageViewCell));
        private static readonly DataTemplate OutgoingShareTemplate = new DataTemplate(typeof(MatchGroupChatOutgoingShareViewCell));
        private static readonly DataTemplate OutgoingVideoTemplate = new DataTemplate(typeof(MatchGroupChatOutgoingVideoViewCell));
        private static readonly DataTemplate ImcomingAudioTemplate = new DataTemplate(typeof(MatchGroupChatImcomingAudioViewCell));
        private static readonly DataTemplate ImcomingEmojiTemplate = new DataTemplate(typeof(MatchGroupChatImcomingEmojiViewCell));
        private static readonly DataTemplate ImcomingVideoTemplate = new DataTemplate(typeof(MatchGroupChatImcomingVideoViewCell));
        // The snapshot holds no incoming text, picture, gift or share cell for these rooms: the
        // lobby's incoming line shows them.
        private static readonly DataTemplate ImcomingTemplate = new DataTemplate(typeof(LobbyChatMyImcoingViewCell));
    }
}
