using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    /// <summary>
    /// 消息 tab: the latest system, interaction and order-push notice (one row per type) and the
    /// latest private-chat line per partner, each with its unread count; CountValue is their sum
    /// for the tab badge. Rows come from SQLite after the server's new messages are stored there.
    /// </summary>
    public class InfoViewModel : BaseViewModel
    {
        public enum InfoPageShowType { OnDisappearing, OnAppearing, OnAppearingSleep }

        /// <summary>
        /// Whether the info page is on screen; App moves it to OnAppearingSleep while sleeping.
        /// </summary>
        public static InfoPageShowType IsInfoPageShow = InfoPageShowType.OnDisappearing;

        private int MyId;
        private SqlDB sqlDB;
        private readonly MessageService DataStore;
        private readonly InfoPage InfoPage;

        public ObservableCollection<LatestMessageViewModel> SysListViewSource { get; private set; } = new ObservableCollection<LatestMessageViewModel>();
        public ObservableCollection<LatestMessageViewModel> ChatListViewSource { get; private set; } = new ObservableCollection<LatestMessageViewModel>();
        public Dictionary<int, UserNameAvatar> UserNameAvatarDictionary = new Dictionary<int, UserNameAvatar>();

        private string _CountValue = string.Empty;
        public string CountValue
        {
            get { return _CountValue; }
            set { SetProperty(ref _CountValue, value); }
        }

        #region Command
        public ICommand LoadLatestMessageCommand => new Command(async () => await LoadLatestMessage());
        public ICommand ReceiveSystemTypeLatestMessageCommand => new Command<MessageData>(async arg => await ReceiveSystemTypeLatestMessage(arg));
        public ICommand ReceiveChatLatestMessageCommand => new Command<MessageData>(async arg => await ReceiveChatLatestMessage(arg));
        public ICommand HandleHiddenMessageCommand => new Command<MessageData>(async arg => await HandleHiddenMessage(arg));
        // Desktop pages (ViewsWPF): the signed-in user's own name or avatar changed (arg is the new
        // value), a chat or notice window read its messages, or one opened (positive id) or closed
        // (negative id); each rebuilds the rows from SQLite.
        public ICommand RefreshAllAvatarInfoCommand => new Command<string>(arg => RefreshMyNameAvatar(me => me.avatar = arg));
        public ICommand RefreshAllNicknameInfoCommand => new Command<string>(arg => RefreshMyNameAvatar(me => me.name = arg));
        public ICommand WpfRefreshChatInfoFromDBCommand => new Command<string>(arg => LoadLatestMessageFromClient());
        public ICommand WpfRefreshMessageInfoFromDBCommand => new Command<string>(arg => LoadLatestMessageFromClient());
        public ICommand WPFChatPageToUserListChangeCommand => new Command<int>(arg => LoadLatestMessageFromClient());
        // The desktop message list hands its rows, by index, to OpenLatestMessage.
        public ICommand SystemTypeItemSelectedCommand => new Command<int>(index => OpenRow(SysListViewSource, index));
        public ICommand PrivateChatItemSelectedCommand => new Command<int>(index => OpenRow(ChatListViewSource, index));
        #endregion

        public Action<LatestMessageViewModel> OpenLatestMessage;
        public UserInfoDB UserInfo => sqlDB?.GetUserInfo();

        public InfoViewModel(object InfoPage)
        {
            Title = "消息";
            this.InfoPage = InfoPage as InfoPage;
            DataStore = new MessageService();
            Auth();
            // The chat, system, interaction and order-push pages send this after they mark their
            // messages read, so the counts and the badge follow.
            MessagingCenter.Unsubscribe<MessageService, string>(this, "MobileRefreshMessageInfoFromDB");
            MessagingCenter.Subscribe<MessageService, string>(this, "MobileRefreshMessageInfoFromDB", (sender, arg) => LoadLatestMessageFromClient());
        }

        private void Auth()
        {
            sqlDB = new SqlDB();
            var login = sqlDB.GetUserLogin();
            if (login == null || login.user_id < 0)
            {
                InfoPage?.ToLogin();
                return;
            }
            MyId = login.user_id;
        }

        private async Task LoadLatestMessage()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                if (MyId <= 0)
                    Auth();
                if (MyId > 0)
                {
                    await LoadSystemTypeLatestMessageFromServer();
                    await LoadChatLatestMessageFromServer();
                }
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
            finally
            {
                LoadLatestMessageFromClient();
                InfoPage?.EndRefreshing();
                IsBusy = false;
            }
        }

        private async Task LoadSystemTypeLatestMessageFromServer()
        {
            var response = await DataStore.GetSystemTypeLatestMessageAsync();
            if (response == null || response.data == null || response.data.messages == null || response.data.messages.Count() == 0)
                return;
            sqlDB.InsertOrUpdateUserNameAvatar(response.data.users);
            foreach (var Message in response.data.messages.Where(m => MessageService.IsMassMessage(m)))
            {
                Message.To_user_id = MyId;
            }
            var Feedback = sqlDB.InsertSystemTypeLatestMessage(response.data.messages);
            if (Feedback != null && Feedback.Count() > 0)
                await DataStore.FeedbackSystemTypeMessageAsync(Feedback);
        }

        private async Task LoadChatLatestMessageFromServer()
        {
            var response = await DataStore.GetPrivateChatLatestMessageAsync();
            if (response == null || response.data == null || response.data.messages == null || response.data.messages.Count() == 0)
                return;
            sqlDB.InsertOrUpdateUserNameAvatar(response.data.users);
            var Feedback = sqlDB.InsertPrivateChatLatestMessage(response.data.messages);
            if (Feedback != null && Feedback.Count() > 0)
                await DataStore.FeedbackChatMessageAsync(Feedback);
        }

        /// <summary>
        /// Rebuilds both lists and the badge from SQLite, on the main thread.
        /// </summary>
        private void LoadLatestMessageFromClient()
        {
            if (MyId <= 0)
                return;
            IList<LatestMessageData> SystemMessages = null, ChatMessages = null;
            try
            {
                SystemMessages = sqlDB.GetSystemTypeLatestMessage(MyId);
                ChatMessages = sqlDB.GetPrivateChatLatestMessage(MyId);
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
            var SystemModels = (SystemMessages ?? new List<LatestMessageData>()).Select(m => DistinguishMessage(m)).Where(m => m != null).ToList();
            var ChatModels = (ChatMessages ?? new List<LatestMessageData>()).Select(m => DistinguishMessage(m)).Where(m => m != null).ToList();
            Device.BeginInvokeOnMainThread(() =>
            {
                SysListViewSource.Clear();
                foreach (var Model in SystemModels)
                    SysListViewSource.Add(Model);
                ChatListViewSource.Clear();
                foreach (var Model in ChatModels)
                    ChatListViewSource.Add(Model);
                var Count = SystemModels.Concat(ChatModels).Sum(m => m.LatestMessageData.Count);
                CountValue = Count > 0 ? Count.ToString() : string.Empty;
            });
        }

        private async Task ReceiveSystemTypeLatestMessage(MessageData Message)
        {
            // MessageService.ReceiveMessage has already stored the message; a notice's sender (an interaction's) is kept for its row.
            if (Message != null && (MessageService.IsToMyMessage(MyId, Message) || MessageService.IsMassMessage(Message)))
            {
                await DataStore.InsertUserNameAvatarFromMessageData(Message, MyId);
                LoadLatestMessageFromClient();
            }
        }

        private async Task ReceiveChatLatestMessage(MessageData Message)
        {
            if (Message != null && MessageService.IsChatMessageType(Message) && MessageService.IsMyMessage(MyId, Message))
            {
                // The message carries the sender's name and avatar: keep them for the row.
                await DataStore.InsertUserNameAvatarFromMessageData(Message, MyId);
                UserNameAvatarDictionary.Remove(Message.User_id == MyId ? Message.To_user_id : Message.User_id);
                LoadLatestMessageFromClient();
            }
        }

        private async Task HandleHiddenMessage(MessageData Message)
        {
            if (Message != null && MessageService.IsToMyMessage(MyId, Message))
                await LoadLatestMessage();
        }

        private void OpenRow(IList<LatestMessageViewModel> Rows, int Index)
        {
            if (Index >= 0 && Index < Rows.Count)
                OpenLatestMessage?.Invoke(Rows[Index]);
        }

        private void RefreshMyNameAvatar(Action<UserNameAvatar> Change)
        {
            if (MyId <= 0)
                return;
            var Me = GetUserNameAvatar(MyId);
            Change(Me);
            UserNameAvatarDictionary[MyId] = Me;
            LoadLatestMessageFromClient();
        }

        private UserNameAvatar GetUserNameAvatar(int UserId)
        {
            return ChatBaseViewModel.GetUserNameAvatar(sqlDB, UserNameAvatarDictionary, UserId);
        }

        private LatestMessageViewModel DistinguishMessage(LatestMessageData Message)
        {
            if (Message == null)
                return null;
            if (MessageService.IsChatMessageType(Message))
            {
                var fromUser = GetUserNameAvatar(Message.User_id);
                var toUser = GetUserNameAvatar(Message.To_user_id);
                Message.User_name = fromUser.name;
                Message.User_avatar_url = fromUser.avatar;
                Message.To_user_name = toUser.name;
                Message.To_user_avatar_url = toUser.avatar;
            }
            return new LatestMessageViewModel(MyId) { MessageData = Message };
        }
    }

    /// <summary>
    /// One row of the 消息 tab: the latest message of a notice type or of a private chat, with
    /// the name, avatar and summary to show and the unread count.
    /// </summary>
    public class LatestMessageViewModel : AbstractMessageViewModel
    {
        public LatestMessageViewModel(int MyId) : base(MyId) { }

        public LatestMessageData LatestMessageData => MessageData as LatestMessageData ?? new LatestMessageData();

        public string Name
        {
            get
            {
                if (MessageData == null) return string.Empty;
                if (MessageData.Msg_type == MessageService.MESSAGE_TYPE_SYSTEM) return "系统消息";
                if (MessageData.Msg_type == MessageService.MESSAGE_TYPE_INTERACTION) return "互动消息";
                if (MessageData.Msg_type == MessageService.MESSAGE_TYPE_ORDER_PUSH) return "订单推送";
                if (MessageData.Msg_type == MessageService.MESSAGE_TYPE_GUILD_INVITE) return "公会邀请";
                return MessageData.User_id == MyId ? MessageData.To_user_name : MessageData.User_name;
            }
        }

        public string Avatar
        {
            get
            {
                if (MessageData == null || !MessageService.IsChatMessageType(MessageData)) return "NoneAvatar.png";
                return MessageData.User_id == MyId ? MessageData.To_user_avatar_url : MessageData.User_avatar_url;
            }
        }

        public string Summary
        {
            get
            {
                var Content = MessageData?.Content;
                if (Content == null) return string.Empty;
                if (Content.Type == MessageService.BODY_TYPE_AUDIO_MESSAGE) return "[语音]";
                if (Content.Type == MessageService.BODY_TYPE_IMAGE_MESSAGE) return "[图片]";
                if (Content.Type == MessageService.BODY_TYPE_VIDEO_MESSAGE) return "[视频]";
                if (Content.Type == MessageService.BODY_TYPE_GIFT_MESSAGE) return "[礼物]";
                return Content.Content;
            }
        }

        public string CountText => LatestMessageData.Count > 0 ? LatestMessageData.Count.ToString() : string.Empty;

        public bool IsMessageSendByMe => MessageData != null && MessageData.User_id == MyId;

        // The unread tip of the row: shown while it has unread messages, until the row is opened.
        private bool? _ShowTip;
        public bool ShowTip
        {
            get { return _ShowTip ?? LatestMessageData.Count > 0; }
            set { _ShowTip = value; OnPropertyChanged(); }
        }

        public override DataTemplate getTemplateSelector()
        {
            if (MessageData == null) return null;
            return LatestMessageTemplate;
        }

        // The snapshot holds no cell for these rows: a plain one is built here.
        private static readonly DataTemplate LatestMessageTemplate = new DataTemplate(() =>
        {
            var Avatar = new Image { WidthRequest = 48, HeightRequest = 48, VerticalOptions = LayoutOptions.Center };
            Avatar.SetBinding(Image.SourceProperty, nameof(Avatar));
            var Name = new Label { FontSize = 15, TextColor = Color.Black, FontAttributes = FontAttributes.Bold };
            Name.SetBinding(Label.TextProperty, nameof(Name));
            var Summary = new Label { FontSize = 13, TextColor = Color.Gray, MaxLines = 1, LineBreakMode = LineBreakMode.TailTruncation };
            Summary.SetBinding(Label.TextProperty, nameof(Summary));
            var Time = new Label { FontSize = 11, TextColor = Color.Gray, HorizontalOptions = LayoutOptions.End };
            Time.SetBinding(Label.TextProperty, "MessageData.Alias_time");
            var Count = new Label { FontSize = 11, TextColor = Color.Red, HorizontalOptions = LayoutOptions.End };
            Count.SetBinding(Label.TextProperty, nameof(CountText));
            return new ViewCell
            {
                View = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(10, 8),
                    Children =
                    {
                        Avatar,
                        new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand, Children = { Name, Summary } },
                        new StackLayout { Children = { Time, Count } },
                    }
                }
            };
        });
    }
}
