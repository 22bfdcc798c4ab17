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
    /// Private 1:1 chat between the signed-in user and the other party of the seed message. The
    /// conversation is kept in SQLite under the pair's room key; a message sent here goes to the
    /// peer through RTM and to the server (message/sendchat), and is stored and shown at once.
    /// </summary>
    public class ChatPageViewModel : ChatBaseViewModel
    {
        private readonly ChatPage Page;
        private readonly MessageData RawMessage;
        private readonly MessageService DataStore = new MessageService();
        private bool ViewSized;
        public int MyId;
        public int OtherId;
        public string Room;
        public int is_cs;

        private UserInfoData _ToUserData;
        public UserInfoData ToUserData { get { return _ToUserData; } set { SetProperty(ref _ToUserData, value); } }
        private RoomQueueData _ChatHobbyDetail;
        public RoomQueueData ChatHobbyDetail { get { return _ChatHobbyDetail; } set { SetProperty(ref _ChatHobbyDetail, value); } }
        /// <summary>
        /// The last order between the two (bill/getlastbill), for the order button.
        /// </summary>
        private PayBillsItem _LastOrder;
        public PayBillsItem LastOrder { get { return _LastOrder; } set { SetProperty(ref _LastOrder, value); } }

        public ObservableCollection<PrivateChatMessageViewModel> ChatListViewSource { get; private set; } = new ObservableCollection<PrivateChatMessageViewModel>();
        public ObservableCollection<CheckedProductData> Gifts { get; private set; } = new ObservableCollection<CheckedProductData>();
        /// <summary>
        /// Set by the page: true when the chat is blocked, so nothing may be sent.
        /// </summary>
        public Func<bool> IsBlackListItem;

        #region Command
        public ICommand PageAppearingInitCommand => new Command(() => Auth());
        public ICommand LoadChatHobbyDetailFromServerCommand => new Command(async () => await LoadChatHobbyDetailFromServer());
        public ICommand LoadMessageFromClientDBCommand => new Command<object>(async arg => await LoadMessageFromClientDB(arg is bool first && first));
        public ICommand LoadNewMessageFromClientDBCommand => new Command(async () => await LoadNewMessageFromClientDB());
        public ICommand LoadLatestMessageCommand => new Command(async () => await LoadLatestMessageFromServer());
        public ICommand LoadUserDataCommand => new Command(async () => await LoadUserData());
        public ICommand ReceiveLatestChatMessageCommand => new Command<MessageData>(async arg => await ReceiveLatestChatMessage(arg));
        public ICommand HandleHiddenMessageCommand => new Command<MessageData>(async arg => await HandleHiddenMessage(arg));
        public ICommand ReceiveHeadUrlUpdateCommand => new Command<string>(arg => ReceiveHeadUrlUpdate(arg));
        public ICommand ClearPrivateChatMessageStatusCommand => new Command(() => ClearPrivateChatMessageStatus());
        public ICommand AboutMeCommand => new Command(() => Page?.ToAboutMePage(OtherId));
        public ICommand SendCommand => new Command(async () => await SendText());
        public ICommand SendBlackClientCommand => new Command(() => SendBlackClient());
        public ICommand SendMediaCommand => new Command<object>(async arg => await SendMedia(arg as IEnumerable<MediaFile>));
        public ICommand SelectedImagesCommand => new Command(async () => await SelectedImages());
        public ICommand LoadGiftsCommand => new Command<object>(async arg => await LoadGifts(arg is int type ? type : 2));
        public ICommand SetGiftsCheckedCommand => new Command<CheckedProductData>(arg => SetGiftsChecked(arg));
        public ICommand SendGiftCommand => new Command(async () => await SendGift(false));
        public ICommand SendMatchCommand => new Command(async () => await SendGift(true));
        public ICommand SendAppointCSMessageToCSCommand => new Command(async () => await SendAppointCSMessageToCS());
        public ICommand SendAppointCSHiddenCommandCommand => new Command<object>(async arg => await SendAppointCSCancel(arg));
        // Desktop chat (ViewsWPF/ChatPage): new order with the chat's game, chat settings, a photo
        // from the camera, the signed-in user's new avatar or nickname on their own messages, and
        // whether scrolling to the top may load older messages (cleared by the page while one loads).
        public ICommand OrderClickedCommand => new Command(() => { if (ChatHobbyDetail != null) Page?.ToConfirmAnOrderPage(ChatHobbyDetail); });
        public ICommand ChatSettingCommand => new Command(() => Page?.ToChatSettingPage(OtherId));
        public ICommand TakePhotosCommand => new Command(async () => await SelectedImages(true));
        public ICommand RefreshAllAvatarInfoCommand => new Command<string>(arg => ReceiveHeadUrlUpdate(arg));
        public ICommand RefreshAllNicknameInfoCommand => new Command<string>(arg => ReceiveNicknameUpdate(arg));
        public bool CanWPFListScroll = true;
        #endregion

        public ChatPageViewModel(Page Page, MessageData Message, RoomQueueData ChatHobbyDetail = null, bool sendMessage = false, int is_cs = 0)
        {
            // The desktop chat page (ViewsWPF) is handed in too; only the phone page gets the callbacks.
            this.Page = Page as ChatPage;
            RawMessage = Message;
            this.ChatHobbyDetail = ChatHobbyDetail;
            this.is_cs = is_cs;
            Auth();
            OtherId = Message.User_id == MyId ? Message.To_user_id : Message.User_id;
            Room = MessageService.GetMessageRoom(MyId, OtherId);
            var Other = GetUserNameAvatar(OtherId);
            ToUserData = new UserInfoData
            {
                user_id = OtherId,
                nick_name = Message.User_id == MyId ? (Message.To_nick_name ?? Message.To_user_name ?? Other.name) : (Message.User_name ?? Other.name),
                avatar_url = Message.User_id == MyId ? (Message.To_user_avatar_url ?? Other.avatar) : (Message.User_avatar_url ?? Other.avatar),
                iscs = is_cs
            };
            Title = ToUserData.nick_name;
            Task.Run(async () =>
            {
                try
                {
                    ClientTimeSubtractServerTime = Helper.GetUnixTimeFromDateTimeMilliseconds(DateTime.Now) - await DataStore.GetServertime();
                }
                catch (Exception E) { Console.WriteLine(E.Message); }
            });
        }

        private void Auth()
        {
            var login = sqlDB.GetUserLogin();
            if (login == null || login.user_id <= 0)
            {
                Page?.ToLogin();
                return;
            }
            MyId = login.user_id;
            UserData = sqlDB.GetUserInfo() ?? new UserInfoDB { user_id = MyId };
        }

        private PrivateChatMessageViewModel DistinguishMessage(Message Message)
        {
            if (Message == null || Message.Content == null)
                return null;
            var fromUser = GetUserNameAvatar(Message.User_id);
            var toUser = GetUserNameAvatar(Message.To_user_id);
            var Data = Message as MessageData;
            // Names the message itself carries win over an empty cache entry.
            return new PrivateChatMessageViewModel(MyId)
            {
                MessageData = new MessageData(Message)
                {
                    User_name = string.IsNullOrEmpty(fromUser.name) ? Data?.User_name : fromUser.name,
                    User_avatar_url = string.IsNullOrEmpty(fromUser.name) && !string.IsNullOrEmpty(Data?.User_avatar_url) ? Data.User_avatar_url : fromUser.avatar,
                    To_user_name = string.IsNullOrEmpty(toUser.name) ? Data?.To_user_name : toUser.name,
                    To_user_avatar_url = string.IsNullOrEmpty(toUser.name) && !string.IsNullOrEmpty(Data?.To_user_avatar_url) ? Data.To_user_avatar_url : toUser.avatar,
                }
            };
        }

        #region Loading
        private async Task LoadChatHobbyDetailFromServer()
        {
            try
            {
                var Service = new UserService();
                if (ChatHobbyDetail == null && OtherId > 0)
                    ChatHobbyDetail = await Service.GetChatHobbyAsync(OtherId);
                if (OtherId > 0)
                    LastOrder = await Service.GetUserInfoLastOrderAsync(OtherId);
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
            if (ChatHobbyDetail == null && !ViewSized)
            {
                ViewSized = true;
                Device.BeginInvokeOnMainThread(() => Page?.iniViewSize());
            }
        }

        /// <summary>
        /// Puts the next 20 older stored messages above the shown ones; first marks the first
        /// load, which scrolls to the end and shows the unread gifts.
        /// </summary>
        private Task LoadMessageFromClientDB(bool first)
        {
            return Task.Run(() =>
            {
                try
                {
                    var Oldest = ChatListViewSource.FirstOrDefault();
                    var CreateTime = Oldest != null ? Oldest.MessageData.Create_time : int.MaxValue;
                    var Messages = sqlDB.GetPrivateChatMessageDescending(Room, CreateTime, 0, 20);
                    var Models = (Messages ?? new List<Message>()).Select(DistinguishMessage).Where(m => m != null).Reverse().ToList();
                    if (Models.Count == 0)
                        Page?.EndRefreshed();
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // AddMessagesToClient, run at the same time, may show some of them already.
                        for (int i = Models.Count - 1; i >= 0; i--)
                            if (!ChatListViewSource.Any(Item => Item.EqualsTo(Models[i])))
                                ChatListViewSource.Insert(0, Models[i]);
                        CanWPFListScroll = Models.Count > 0;
                        Page?.EndRefreshing();
                        if (first)
                            Page?.ScrollTo();
                    });
                    if (first)
                        Page?.ToGiftShowPage(Models);
                }
                catch (Exception E) { Console.WriteLine(E.Message); }
            });
        }

        private Task LoadNewMessageFromClientDB()
        {
            return Task.Run(() =>
            {
                try
                {
                    var Newest = ChatListViewSource.LastOrDefault();
                    var BeginTime = Newest != null ? Newest.MessageData.Create_time - 1 : 0;
                    var Messages = sqlDB.GetPrivateChatMessageDescending(Room, int.MaxValue, BeginTime, -1);
                    AddMessagesToClient(Messages);
                }
                catch (Exception E) { Console.WriteLine(E.Message); }
            });
        }

        private async Task LoadLatestMessageFromServer()
        {
            try
            {
                var response = await DataStore.GetPrivateChatLatestMessageAsync(OtherId);
                if (response == null || response.data == null || response.data.messages == null || response.data.messages.Count == 0)
                    return;
                if (response.code == -1)
                {
                    Page?.ToLogin();
                    return;
                }
                sqlDB.InsertOrUpdateUserNameAvatar(response.data.users);
                var Feedback = sqlDB.InsertPrivateChatLatestMessage(response.data.messages);
                AddMessagesToClient(response.data.messages.Where(m => m.Room == Room || MessageService.GetMessageRoom(m.User_id, m.To_user_id) == Room));
                if (Feedback != null && Feedback.Count() > 0)
                    await DataStore.FeedbackChatMessageAsync(Feedback);
                ClearPrivateChatMessageStatus();
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
        }

        /// <summary>
        /// Adds the messages not shown yet, in time order, and scrolls to the newest.
        /// </summary>
        private void AddMessagesToClient(IEnumerable<Message> Messages)
        {
            if (Messages == null)
                return;
            var Models = Messages.OrderBy(m => m.Create_time).Select(DistinguishMessage).Where(m => m != null).ToList();
            if (Models.Count == 0)
                return;
            Device.BeginInvokeOnMainThread(() =>
            {
                PrivateChatMessageViewModel Last = null;
                foreach (var Model in Models)
                {
                    if (ChatListViewSource.Any(Item => Item.EqualsTo(Model)))
                        continue;
                    // A line older than those shown (the first opening shows the newest stored) goes in its place.
                    var Index = ChatListViewSource.Count;
                    while (Index > 0 && ChatListViewSource[Index - 1].MessageData.Create_time > Model.MessageData.Create_time)
                        Index--;
                    ChatListViewSource.Insert(Index, Model);
                    Last = Model;
                }
                if (Last != null)
                    Page?.ScrollTo(Last);
            });
        }

        private async Task LoadUserData()
        {
            try
            {
                var Service = new UserService();
                var Other = await Service.GetUserInfoByUserIDAsync(OtherId, true);
                if (Other != null && Other.user_id > 0)
                {
                    ToUserData = Other;
                    sqlDB.InsertOrUpdateUserNameAvatar(new UserNameAvatar { id = Other.user_id, name = Other.nick_name, avatar = Other.avatar_url });
                    UserNameAvatarDictionary.Remove(Other.user_id);
                }
                // Keeps the local block table in step with the server for this partner.
                await Service.IsBlackListEachAsync(OtherId);
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
        }
        #endregion

        #region Receiving
        private async Task ReceiveLatestChatMessage(MessageData Message)
        {
            if (Message == null || MessageService.GetMessageRoom(Message.User_id, Message.To_user_id) != Room)
                return;
            // MessageService.ReceiveMessage (or the sender here) has already stored it.
            AddMessagesToClient(new[] { Message });
            if (MessageService.IsToMyMessage(MyId, Message))
            {
                ClearPrivateChatMessageStatus();
                try
                {
                    await DataStore.FeedbackChatMessageAsync(Message);
                }
                catch (Exception E) { Console.WriteLine(E.Message); }
                if (Message.Content != null && Message.Content.Type == MessageService.BODY_TYPE_GIFT_MESSAGE)
                {
                    var Model = DistinguishMessage(Message);
                    if (Model != null)
                        Device.BeginInvokeOnMainThread(() => Page?.ToGiftShowPage(new List<PrivateChatMessageViewModel> { Model }));
                }
            }
        }

        private async Task HandleHiddenMessage(MessageData Message)
        {
            if (MessageService.IsToMyMessage(MyId, Message) && Message.Content != null && Message.Content.Type == MessageService.BODY_TYPE_UPDATE_PRIVATE_CHAT_LATEST_MESSAGE)
                await LoadLatestMessageFromServer();
        }

        private void ReceiveHeadUrlUpdate(string HeadUrl)
        {
            if (string.IsNullOrEmpty(HeadUrl) || UserData == null)
                return;
            UserData.avatar_url = HeadUrl;
            foreach (var Item in ChatListViewSource.Where(m => m.MessageData.User_id == MyId))
                Item.MessageData.User_avatar_url = HeadUrl;
        }

        private void ReceiveNicknameUpdate(string Nickname)
        {
            if (string.IsNullOrEmpty(Nickname) || UserData == null)
                return;
            UserData.nick_name = Nickname;
            foreach (var Item in ChatListViewSource.Where(m => m.MessageData.User_id == MyId))
                Item.MessageData.User_name = Nickname;
        }

        private void ClearPrivateChatMessageStatus()
        {
            try
            {
                if (sqlDB.ClearPrivateChatMessageStatus(Room))
                    MessagingCenter.Send(new MessageService(), "MobileRefreshMessageInfoFromDB", "1");
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
        }
        #endregion

        #region Sending
        private MessageData NewMessage(MessageBody Content)
        {
            return NewMessage(Content, new MessageData
            {
                User_id = MyId,
                To_user_id = OtherId,
                To_user_name = ToUserData?.nick_name,
                To_user_avatar_url = ToUserData?.avatar_url,
                Msg_type = MessageService.MESSAGE_TYPE_CHAT,
                Room = Room,
                Status = 0,
            });
        }

        private bool IsBlocked()
        {
            return IsBlackListItem != null && IsBlackListItem();
        }

        /// <summary>
        /// Stores and shows the message, then hands it to the peer through RTM and to the server.
        /// A failure is shown in the message's time line, as the order reminders do.
        /// </summary>
        private async Task<bool> SendMessage(MessageData Message, bool Gift = false)
        {
            sqlDB.InsertPrivateChatLatestMessage(Message);
            AddMessagesToClient(new[] { Message });
            MessagingCenter.Send(new MessageService(), "MobileRefreshMessageInfoFromDB", "1");
            var Error = "";
            try
            {
                var Payload = Helper.EncodeBase64(JsonConvert.SerializeObject(Message), "utf-8");
                if (AgoraServiceRTM.Current != null)
                    AgoraServiceRTM.Current.sendMessageToPeer((uint)OtherId, Payload, 0);
                var Response = Gift ? await DataStore.SendPrivateChatGiftMessageAsync(Message) : await DataStore.SendPrivateChatMessageAsync(Message);
                if (Response != null && Response.code == 1)
                    return true;
                if (Response != null && Response.code == -1)
                {
                    Page?.ToLogin();
                    return false;
                }
                Error = Response == null ? "no response" : Response.code.ToString();
            }
            catch (Exception E)
            {
                Error = E.Message;
            }
            Device.BeginInvokeOnMainThread(() => Page?.ShowTip(Error));
            return false;
        }

        private async Task SendText()
        {
            var Text = OutGoingText;
            if (string.IsNullOrWhiteSpace(Text) || MyId <= 0 || IsBlocked())
                return;
            OutGoingText = string.Empty;
            await SendMessage(NewMessage(new MessageBody { Content = Text }));
        }

        /// <summary>
        /// The block notice is shown in this chat only.
        /// </summary>
        private void SendBlackClient()
        {
            var Text = OutGoingText;
            OutGoingText = string.Empty;
            var Message = NewMessage(new MessageBody { Content = Text, Type = MessageService.BODY_TYPE_BlackList_NO_MESSAGE });
            AddMessagesToClient(new[] { Message });
        }

        private Task SendMedia(IEnumerable<MediaFile> Files)
        {
            if (MyId <= 0 || IsBlocked())
                return Task.CompletedTask;
            return SendMedia(Files, Content => SendMessage(NewMessage(Content)), () => Device.BeginInvokeOnMainThread(() => Page?.ShowTip("upload")));
        }

        private async Task SelectedImages(bool IsCamera = false)
        {
            await SendMedia(await PickImage(IsCamera));
        }
        #endregion

        #region Gifts
        private async Task LoadGifts(int ProductType)
        {
            try
            {
                var Products = await new RoomService().GetGifts(ProductType, true);
                Device.BeginInvokeOnMainThread(() =>
                {
                    Gifts.Clear();
                    foreach (var Product in Products)
                        Gifts.Add(new CheckedProductData(Product));
                });
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
        }

        private void SetGiftsChecked(CheckedProductData Checked)
        {
            foreach (var Gift in Gifts)
                Gift.IsChecked = ReferenceEquals(Gift, Checked);
        }

        /// <summary>
        /// Pays the checked gift to the partner (bill/sendgift, or bill/sendmatchbalance for the
        /// tournament props) and sends the gift message.
        /// </summary>
        private async Task SendGift(bool Match)
        {
            var Checked = Gifts.FirstOrDefault(g => g.IsChecked);
            if (Checked == null || Checked.ProductData == null || MyId <= 0 || IsBlocked())
                return;
            try
            {
                var Product = Checked.ProductData;
                var Service = new RoomService();
                var Result = Match
                    ? await Service.SendMatchGifts(OtherId.ToString(), Product.product_id, 1, 0, true)
                    : await Service.SendGift(OtherId.ToString(), Product.product_id, 1, 0, 0, true);
                // "1" when it was paid; "0" when the balance is too low, told in the pay page's words.
                if (Result != "1")
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (Result == "0")
                            ChatPage.Toast("小鱼干不足，请先充值");
                        else
                            Page?.ShowTip(Result ?? "gift");
                    });
                    return;
                }
                await SendMessage(NewMessage(new MessageBody
                {
                    Type = MessageService.BODY_TYPE_GIFT_MESSAGE,
                    Title = Product.product_name,
                    Content = Product.product_name,
                    Link = Product.product_img,
                    Extra = Product.product_swf,
                }), true);
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
        }
        #endregion

        #region Customer-service appointed order
        /// <summary>
        /// Opens a premium order room and invites the partner (a customer-service user) into it;
        /// the room id goes out as "SendAppointCSMessage_Success" (0 when it failed).
        /// </summary>
        private async Task SendAppointCSMessageToCS()
        {
            var RoomId = 0;
            try
            {
                var RoomData = await new RoomService().GetRoomAsync();
                if (RoomData != null && RoomData.room_id > 0)
                {
                    RoomId = RoomData.room_id;
                    Settings.HasEnjoyRoom = RoomId;
                    await new OrderRemindMessage().SendAppointCSMessage(OtherId.ToString(), OrderRemindMessage.PAYOrderStatus.Enjoy_AppointCS_BossAsk, RoomId.ToString());
                }
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
            MessagingCenter.Send(new MessageService(), "SendAppointCSMessage_Success", RoomId);
        }

        private async Task SendAppointCSCancel(object RoomId)
        {
            try
            {
                await new OrderRemindMessage().SendAppointCSMessage(OtherId.ToString(), OrderRemindMessage.PAYOrderStatus.Enjoy_AppointCS_BossCancel, RoomId?.ToString());
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
        }
        #endregion
    }

    /// <summary>
    /// One message of a private chat; the cell follows the direction and the body type.
    /// </summary>
    public class PrivateChatMessageViewModel : AbstractMessageViewModel
    {
        public PrivateChatMessageViewModel(int MyId) : base(MyId) { }

        public override DataTemplate getTemplateSelector()
        {
            if (MessageData == null || MessageData.Content == null)
                return null;
            var Type = MessageData.Content.Type ?? string.Empty;
            var Outgoing = MessageData.User_id == MyId;
            if (Type == MessageService.BODY_TYPE_BlackList_NO_MESSAGE)
                return BlackListTemplate;
            if (Type == MessageService.BODY_TYPE_ENJOY_APPOINT_CS)
                return AppointCSTemplate;
            if (Type == MessageService.BODY_TYPE_ACCOMPANY_SYSTEM_ORDER)
                return OrderPushTemplate;
            if (Type == MessageService.BODY_TYPE_AUDIO_MESSAGE)
                return Outgoing ? OutgoingAudioTemplate : ImcomingAudioTemplate;
            if (Type == MessageService.BODY_TYPE_IMAGE_MESSAGE)
                return Outgoing ? OutgoingImageTemplate : ImcomingImageTemplate;
            if (Type == MessageService.BODY_TYPE_VIDEO_MESSAGE)
                return Outgoing ? OutgoingVideoTemplate : ImcomingVideoTemplate;
            if (Type == MessageService.BODY_TYPE_GIFT_MESSAGE)
                return Outgoing ? OutgoingGiftTemplate : ImcomingGiftTemplate;
            if (Type == MessageService.BODY_TYPE_CUSTOMEMOJI_MESSAGE || Type == MessageService.BODY_TYPE_NUMBEREMOJI_MESSAGE)
                return Outgoing ? OutgoingEmojiTemplate : ImcomingEmojiTemplate;
            return Outgoing ? OutgoingTemplate : ImcomingTemplate;
        }

        private static readonly DataTemplate OutgoingTemplate = new DataTemplate(typeof(PrivateChatOutgoingViewCell));
        private static readonly DataTemplate ImcomingTemplate = new DataTemplate(typeof(PrivateChatImcomingViewCell));
        private static readonly DataTemplate OutgoingAudioTemplate = new DataTemplate(typeof(PrivateChatOutgoingAudioViewCell));
        private static readonly DataTemplate ImcomingAudioTemplate = new DataTemplate(typeof(PrivateChatImcomingAudioViewCell));
        private static readonly DataTemplate OutgoingImageTemplate = new DataTemplate(typeof(PrivateChatOutgoingImageViewCell));
        private static readonly DataTemplate ImcomingImageTemplate = new DataTemplate(typeof(PrivateChatImcomingImageViewCell));
        private static readonly DataTemplate OutgoingVideoTemplate = new DataTemplate(typeof(PrivateChatOutgoingVideoViewCell));
        private static readonly DataTemplate ImcomingVideoTemplate = new DataTemplate(typeof(PrivateChatImcomingVideoViewCell));
        private static readonly DataTemplate OutgoingGiftTemplate = new DataTemplate(typeof(PrivateChatOutgoingGiftViewCell));
        private static readonly DataTemplate ImcomingGiftTemplate = new DataTemplate(typeof(PrivateChatImcomingGiftViewCell));
        private static readonly DataTemplate OutgoingEmojiTemplate = new DataTemplate(typeof(PrivateChatOutgoingEmojiViewCell));
        private static readonly DataTemplate ImcomingEmojiTemplate = new DataTemplate(typeof(PrivateChatImcomingEmojiViewCell));
        private static readonly DataTemplate BlackListTemplate = new DataTemplate(typeof(PrivateChatBlackListViewCell));
        private static readonly DataTemplate AppointCSTemplate = new DataTemplate(typeof(PrivateChatAppointCSViewCell));
        private static readonly DataTemplate OrderPushTemplate = new DataTemplate(typeof(PrivateChatOrderPushViewCell));
    }
}
