/*
 * Keeps a grouped, newest-first list of order push messages for the signed-in user and keeps it in
 * step with a local SqlDB store and a MessageService server. Messages reach the list three ways: a
 * page of up to 30 read from the local store, batches pulled from the server, and single messages
 * pushed in through ReceiveLatestMessageCommand. The last two paths both go through
 * AddOrderPushLatestMessageToClient, which places each message by its creation time. The view
 * model drives the OrderPushPage it was built with for scrolling, refresh state, grouping and
 * checkbox mode, and reports order-grab results and refreshes through MessagingCenter. MyId, set
 * by Auth in the constructor, scopes the local queries and decides which pushed messages are
 * accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Windows.Input;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using System.Resources;

namespace Voice.ViewModels
{
    /// <summary>
    /// View model behind the order push page. It owns the group list, the local store handle and
    /// the server service that the commands below work on.
    /// </summary>
    class OrderPushViewModel : BaseViewModel
    {
        /// <summary>
        /// Id of the signed-in user. It stays 0 when Auth finds no usable user and sends the page
        /// to login.
        /// </summary>
        public int MyId;
        SqlDB sqlDB;
        public MessageService DataStore;
        readonly OrderPushPage InfoPage;
        /// <summary>
        /// Backing list of groups. In both loading paths each group is created holding exactly one
        /// message, so group order is message order.
        /// </summary>
        private ObservableCollection<OrderPushMessageGroupViewModel> _OrderPushListGroup = new ObservableCollection<OrderPushMessageGroupViewModel>();
        public ObservableCollection<OrderPushMessageGroupViewModel> OrderPushListGroup { get => _OrderPushListGroup; set { _OrderPushListGroup = value; SetProperty(ref _OrderPushListGroup, value); } }
        /// <summary>
        /// Each read builds a new Command. The argument's text form must parse as an int room id,
        /// or int.Parse throws inside the async handler.
        /// </summary>
        public ICommand RobOrderCommand { get {
                return new Command(async arg => {
                    await ExecuteRobOrderCommand(int.Parse(arg.ToString()));
                });
            } }
        /// <summary>
        /// Works like RobOrderCommand but calls the system room queue and replies under the
        /// "ROB_SYSTEM_ORDER" key.
        /// </summary>
        public ICommand RobSystemOrderCommand
        {
            get
            {
                return new Command(async arg => {
                    await ExecuteRobSystemOrderCommand(int.Parse(arg.ToString()));
                });
            }
        }
        public ICommand SetCheckBoxSelectAllCommand
        {
            get
            {
                return new Command(async arg =>
                {
                    await SetCheckBoxSelectAll();
                });
            }
        }
        /// <summary>
        /// The bool argument shows or hides the checkbox on every message and unchecks all of them.
        /// </summary>
        public ICommand SetCheckBoxVisibilityCommand
        {
            get
            {
                return new Command<bool>(async arg =>
                {
                    await SetCheckBoxVisibility(arg);
                });
            }
        }
        public ICommand DeleteCheckBoxSelectedCommand
        {
            get
            {
                return new Command(async arg =>
                {
                    await DeleteCheckBoxSelected();
                });
            }
        }
        /// <summary>
        /// Rebuilds the list from the local store only, with no server call.
        /// </summary>
        public ICommand LoadMessageCommand
        {
            get
            {
                return new Command(async arg =>
                {
                    await LoadOrderPushMessageFromClient();
                });
            }
        }
        /// <summary>
        /// Pulls new messages from the server; calls made while a pull is running return at once.
        /// </summary>
        public ICommand LoadLatestMessageCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await LoadOrderPushLatestMessageFromServer();
                });
            }
        }
        public ICommand ReceiveLatestMessageCommand
        {
            get
            {
                return new Command<MessageData>(async arg =>
                {
                    await ReceiveOrderPushLatestMessage(arg);
                });
            }
        }
        public ICommand HandleHiddenMessageCommand
        {
            get
            {
                return new Command<Message>(async arg =>
                {
                    await HandleHiddenMessage(arg);
                });
            }
        }
        /// <summary>
        /// The Message argument is ignored; only the stored status for this user and type is
        /// cleared.
        /// </summary>
        public ICommand ClearOrderPushMessageStatusCommand
        {
            get
            {
                return new Command<Message>(async arg =>
                {
                    await ClearOrderPushMessageStatus();
                });
            }
        }
        /// <summary>
        /// Only writes the selected index to the console.
        /// </summary>
        public ICommand OrderPushMessageSelectedCommand
        {
            get
            {
                return new Command<int>(async arg =>
                {
                    await OrderPushMessageSelected(arg);
                });
            }
        }
        public ICommand ExecuteOrderPushMessageResultCommand
        {
            get
            {
                return new Command<OrderPushMessageViewModel>(async arg =>
                {
                    await ExecuteOrderPushMessageResult(arg);
                });
            }
        }
        /// <summary>
        /// These page wrappers use ?. so they do nothing when the view model was built without a
        /// page.
        /// </summary>
        void ToLogin()
        {
            InfoPage?.ToLogin();
        }
        void ScrollTo()
        {
            InfoPage?.ScrollTo();
        }
        void EndLoading()
        {
            InfoPage?.EndLoading();
        }
        void EndRefreshing()
        {
            InfoPage?.EndRefreshing();
        }
        void CancelCheckBoxSelected()
        {
            InfoPage?.CancelCheckBoxSelected();
        }
        /// <summary>
        /// Server timestamp from the most recent pull round that got a reply. It is passed to
        /// ClearUserSystemTypeMessageAvailable and stays 0 until a round returns data.
        /// </summary>
        long LatestTimestamp;
        /// <summary>
        /// Re-entry guard for LoadOrderPushLatestMessageFromServer; it is reset in that method's
        /// finally block.
        /// </summary>
        bool Updating;
        UserInfoDB userdata;
        public UserInfoDB UserData
        {
            get { return userdata; }
            set { SetProperty(ref userdata, value); }
        }
        public OrderPushViewModel(object InfoPage)
        {
            OrderPushListGroup = new ObservableCollection<OrderPushMessageGroupViewModel>();
            Title = "订单消息";
            // The argument must be an OrderPushPage or null; any other type makes this cast throw.
            this.InfoPage = (OrderPushPage)InfoPage;
            DataStore = new MessageService();
            Auth();
        }
        /// <summary>
        /// Reads the stored user from the local database. A missing user or a negative id sends the
        /// page to login and leaves MyId at 0.
        /// </summary>
        void Auth()
        {
            sqlDB = new SqlDB();
            UserData = sqlDB.GetUserInfo();
            if (UserData == null || UserData.user_id < 0)
            {
                ToLogin();
                return;
            }
            MyId = UserData.user_id;
        }
        /// <summary>
        /// Hidden messages draw no list entry. Only a message addressed to MyId with the update
        /// content type starts a server pull.
        /// </summary>
        async Task HandleHiddenMessage(Message Message)
        {
            if (MessageService.IsToMyMessage(MyId, Message))
            {
                if (Message.Content.Type == MessageService.BODY_TYPE_UPDATE_ORDER_PUSH_LATEST_MESSAGE)
                    await LoadOrderPushLatestMessageFromServer();
            }
        }
        /// <summary>
        /// Runs on a worker thread. It clears this user's order push status, passes LatestTimestamp
        /// and the "已过期" text to the availability update, then broadcasts
        /// "MobileRefreshMessageInfoFromDB" so other views reload from the database.
        /// </summary>
        Task ClearOrderPushMessageStatus()
        {
            return Task.Run(() =>
            {
                sqlDB?.ClearUserSystemTypeMessageStatus(MyId, MessageService.MESSAGE_TYPE_ORDER_PUSH);
                sqlDB?.ClearUserSystemTypeMessageAvailable(MyId, MessageService.MESSAGE_TYPE_ORDER_PUSH, LatestTimestamp, "已过期");
                MessagingCenter.Send<MessageService, string>(new MessageService(), "MobileRefreshMessageInfoFromDB", "1");
                return;
            });
        }
        async Task OrderPushMessageSelected(int ItemIndex)
        {
            Console.WriteLine(string.Format("------{0}:------", ItemIndex));
        }
        /// <summary>
        /// Pulls batches for up to ten rounds and stops early when the reply is null or holds no
        /// messages. Exceptions are swallowed, and the finally block always ends the page's refresh
        /// state and clears Updating, even after the early return to login.
        /// </summary>
        async Task LoadOrderPushLatestMessageFromServer()
        {
            if (Updating) return;
            Updating = true;
            try
            {
                for (int i = 0; i < 10; i++)
                {
                    var MessageDatas = await DataStore.GetSystemTypeLatestMessageAsync(MessageService.MESSAGE_TYPE_ORDER_PUSH);
                    if (MessageDatas == null)
                        break;
                    // A code of -1 ends the pull and sends the user to login; the finally block
                    // still runs.
                    if (MessageDatas.code == -1)
                    {
                        ToLogin();
                        return;
                    }
                    LatestTimestamp = MessageDatas.timestamp;
                    var MessageData = MessageDatas.data;
                    var Messages = MessageData.messages;
                    if (Messages == null || Messages.Count() == 0)
                        break;
                    // Sender names and avatars are cached before the messages are stored.
                    sqlDB.InsertOrUpdateUserNameAvatar(MessageData.users);
                    // Only messages the store reports as newly received are acknowledged to the
                    // server. The list update, however, gets the whole batch and drops duplicates
                    // itself.
                    var ReceiveMessages = sqlDB.InsertSystemTypeLatestMessage(Messages);
                    if (ReceiveMessages != null && ReceiveMessages.Count() > 0)
                    {
                        AddOrderPushLatestMessageToClient(Messages);
                        await DataStore.FeedbackSystemTypeMessageAsync(ReceiveMessages);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                EndRefreshing();
                Updating = false;
            }
        }
        /// <summary>
        /// Rebuilds the list from the local store. Store errors are swallowed and IsBusy is always
        /// reset.
        /// </summary>
        async Task LoadOrderPushMessageFromClient()
        {
            IsBusy = true;

            try
            {
                OrderPushListGroup.Clear();
                // The list was just cleared, so this lookup finds nothing and the cutoff below
                // falls back to int.MaxValue. The query therefore starts from the newest stored
                // message.
                var PrivateMessage = OrderPushListGroup?.LastOrDefault()?.LastOrDefault();
                var OlderMessageTimestamp = (PrivateMessage != null) && (PrivateMessage.MessageData != null) ? PrivateMessage.MessageData.Create_time : int.MaxValue;
                // Asks for at most 30 messages older than the cutoff, newest first. Adding them in
                // that order keeps index 0 as the newest group.
                var MessageDatas = sqlDB.GetUserSystemTypeMessageDescending(MyId, MessageService.MESSAGE_TYPE_ORDER_PUSH, OlderMessageTimestamp, 30);
                // With nothing stored, the page's loading indicator is ended and the list stays
                // empty.
                if (MessageDatas == null || MessageDatas.Count() == 0)
                {
                    EndLoading();
                    return;
                }
                foreach (var MessageData in MessageDatas)
                {
                    var PrivateMessageViewModel = DistinguishMessage(MessageData);
                    if (PrivateMessageViewModel != null)
                    {
                        var TitleContentViewModel = new OrderPushMessageGroupViewModel();
                        TitleContentViewModel.TitleCreateTime = PrivateMessageViewModel.MessageData.Alias_time;
                        TitleContentViewModel.TitleCreateTimeOrder = PrivateMessageViewModel.MessageData.Create_time;
                        TitleContentViewModel.Add(PrivateMessageViewModel);
                        OrderPushListGroup.Add(TitleContentViewModel);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// Handles one pushed message. It is accepted only if it is an order push and is either
        /// addressed to MyId or a mass message.
        /// </summary>
        async Task ReceiveOrderPushLatestMessage(MessageData Message)
        {
            if (MessageService.IsOrderPushMessageType(Message))
            {
                if (MessageService.IsToMyMessage(MyId, Message) || MessageService.IsMassMessage(Message))
                {
                    // A mass message is given this user as its recipient before it is stored, so
                    // later local queries by MyId find it.
                    if (MessageService.IsMassMessage(Message))
                        Message.To_user_id = MyId;
                    await DataStore.InsertUserNameAvatarFromMessageData(Message, MyId);
                    var UserSystemMessageData = new UserSystemMessageData(Message);
                    var PrivateMessageViewModel = DistinguishMessage(UserSystemMessageData);
                    // The list is updated and the server acknowledged only when the store accepts
                    // the message. A rejected duplicate still reaches the scroll and status
                    // clearing below.
                    if (PrivateMessageViewModel != null && sqlDB.InsertSystemTypeLatestMessage(Message))
                    {
                        IList<Message> Messages = new List<Message>();
                        Messages.Add(Message);
                        AddOrderPushLatestMessageToClient(Messages);
                        await DataStore.FeedbackSystemTypeMessageAsync(Messages);
                    }
                    ScrollTo();
                    ClearOrderPushMessageStatus();
                    Task.Delay(100).ContinueWith(t => PrivateChatRtnSummaryList.getIntance().RemovePrivateChatInfo(3));
                }
            }
        }
        /// <summary>
        /// Merges messages into the newest-first list, skipping ones already shown, and scrolls the
        /// page once at the end. InfoPage is used here without a null check.
        /// </summary>
        void AddOrderPushLatestMessageToClient(IEnumerable<Message> Messages)
        {
            // Oldest first, so each message is placed against groups that already include the
            // earlier ones from the same batch.
            foreach (var Message in Messages.OrderBy(m => m.Create_time))
            {
                UserSystemMessageData UserSystemMessageData = new UserSystemMessageData(Message);
                var PrivateMessageViewModel = DistinguishMessage(UserSystemMessageData);
                if (PrivateMessageViewModel != null)
                {
                    InfoPage.SetListViewIsGrouping(true);
                    // Candidates are the groups at or before the message's time, newest first.
                    // Example: groups at 300, 200, 100 and a message at 250 give candidates 200
                    // and 100.
                    var Items = OrderPushListGroup.Where(Item => Item.TitleCreateTimeOrder <= Message.Create_time).OrderByDescending(Item => Item.TitleCreateTimeOrder);
                    if (Items.Count() > 0)
                    {
                        // Index of the newest candidate; in the example, 1 for the group at 200.
                        int Index = OrderPushListGroup.IndexOf(Items.FirstOrDefault());
                        foreach (var Item in Items)
                        {
                            // Same time and EqualsTo on the group's message means it is already
                            // shown, so nothing is inserted.
                            if (Item.FirstOrDefault().MessageData.Create_time == Message.Create_time && Message.EqualsTo(Item.FirstOrDefault().MessageData))
                                break;
                            // A message at 250 meets the group at 200 here and is inserted at
                            // index 1, giving 300, 250, 200, 100. A message with the same time as
                            // a group but a different body moves on to the next older candidate
                            // and is still inserted at Index, just ahead of the equal-time group.
                            if (Item.FirstOrDefault().MessageData.Create_time < Message.Create_time)
                            {
                                // Index starts at the newest older group. Inserting at it places
                                // the new group just before that one; index 0 stays at 0.
                                var TargetIndex = Index > 0 ? Index : 0;
                                var TitleContentViewModel = new OrderPushMessageGroupViewModel();
                                TitleContentViewModel.TitleCreateTime = PrivateMessageViewModel.MessageData.Alias_time;
                                TitleContentViewModel.TitleCreateTimeOrder = PrivateMessageViewModel.MessageData.Create_time;
                                TitleContentViewModel.Add(PrivateMessageViewModel);
                                // While checkbox mode is on, the new entry shows its checkbox
                                // unchecked so it matches the rest of the list.
                                if (InfoPage.CheckBoxVisibility)
                                {
                                    PrivateMessageViewModel.IsVisible = InfoPage.CheckBoxVisibility;
                                    PrivateMessageViewModel.IsChecked = false;
                                }
                                OrderPushListGroup.Insert(TargetIndex, TitleContentViewModel);
                                break;
                            }
                        }
                        continue;
                    }
                    else
                    {
                        // When no group is at or before the message's time, the new group goes to
                        // index 0.
                        var TitleContentViewModel = new OrderPushMessageGroupViewModel();
                        TitleContentViewModel.TitleCreateTime = PrivateMessageViewModel.MessageData.Alias_time;
                        TitleContentViewModel.TitleCreateTimeOrder = PrivateMessageViewModel.MessageData.Create_time;
                        TitleContentViewModel.Add(PrivateMessageViewModel);
                        if (InfoPage.CheckBoxVisibility)
                        {
                            PrivateMessageViewModel.IsVisible = InfoPage.CheckBoxVisibility;
                            PrivateMessageViewModel.IsChecked = false;
                        }
                        OrderPushListGroup.Insert(0, TitleContentViewModel);
                    }
                }
            }
            ScrollTo();
        }
        /// <summary>
        /// Returns the cached name and avatar when either is set. Otherwise it fetches the user
        /// from UserService and caches the result. A failed fetch or any exception returns a
        /// placeholder carrying only the id and "NoneAvatar.png".
        /// </summary>
        public async Task<UserNameAvatar> GetUserNameAvatar(int UserId)
        {
            try
            {
                UserNameAvatar userNameAvatar = sqlDB.GetUserNameAvatar(UserId);
                if (userNameAvatar != null && ((userNameAvatar.name != null) || (userNameAvatar.avatar != null)))
                {
                    return userNameAvatar;
                }
                else
                {
                    UserService UserService = new UserService();
                    var UserInfoData = await UserService.GetUserInfoByUserIDAsync(UserId, true).ConfigureAwait(true);
                    if (UserInfoData != null)
                    {
                        userNameAvatar = new UserNameAvatar() { id = UserInfoData.user_id, name = UserInfoData.nick_name, avatar = UserInfoData.avatar_url };
                        sqlDB.InsertOrUpdateUserNameAvatar(userNameAvatar);
                        return userNameAvatar;
                    }
                }
            }
            catch (Exception)
            {
            }
            return new UserNameAvatar() { id = UserId, avatar = "NoneAvatar.png" };
        }
        /// <summary>
        /// Wraps a message in a fresh view model bound to MyId. It returns null only for a null
        /// message, and callers skip null results.
        /// </summary>
        OrderPushMessageViewModel DistinguishMessage(Message Message)
        {
            if (Message != null)
            {
                return new OrderPushMessageViewModel(MyId) { MessageData = new UserSystemMessageData(Message) };
            }
            return null;
        }
        /// <summary>
        /// Runs on a worker thread and resets IsChecked on every message whether they are shown or
        /// hidden.
        /// </summary>
        Task SetCheckBoxVisibility(bool IsVisible = false)
        {
            return Task.Run(() =>
            {
                foreach (var MessageGroupViewModel in OrderPushListGroup)
                {
                    if (MessageGroupViewModel.Count > 0)
                    {
                        foreach (var MessageViewModel in MessageGroupViewModel)
                        {
                            MessageViewModel.IsVisible = IsVisible;
                            MessageViewModel.IsChecked = false;
                        }
                    }
                }
                return;
            });
        }
        /// <summary>
        /// Checks every message in every group; visibility is left as it is.
        /// </summary>
        public Task SetCheckBoxSelectAll()
        {
            return Task.Run(() =>
            {
                foreach (var MessageGroupViewModel in OrderPushListGroup)
                {
                    if (MessageGroupViewModel.Count > 0)
                    {
                        foreach (var MessageViewModel in MessageGroupViewModel)
                        {
                            MessageViewModel.IsChecked = true;
                        }
                    }
                }
                return;
            });
        }
        /// <summary>
        /// The list changes run on the main thread. Checked messages are removed from a group only
        /// when the store delete succeeds, and removals wait until each loop ends because a
        /// collection cannot change while it is being enumerated.
        /// </summary>
        public Task DeleteCheckBoxSelected()
        {
            return Task.Run(() =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    IList<OrderPushMessageGroupViewModel> OrderPushMessageGroups = new List<OrderPushMessageGroupViewModel>();
                    foreach (var OrderPushMessageGroup in OrderPushListGroup)
                    {
                        if (OrderPushMessageGroup.Count > 0)
                        {
                            IList<OrderPushMessageViewModel> deleteMessageViewModels = new List<OrderPushMessageViewModel>();
                            foreach (var OrderPushMessage in OrderPushMessageGroup)
                            {
                                if (OrderPushMessage.IsChecked)
                                {
                                    if (sqlDB.DeleteSystemTypeMessage(OrderPushMessage.MessageData))
                                        deleteMessageViewModels.Add(OrderPushMessage);
                                }
                            }
                            foreach (var OrderPushMessage in deleteMessageViewModels)
                                OrderPushMessageGroup.Remove(OrderPushMessage);
                        }
                        // Any group left empty, including one that was already empty, is queued
                        // and removed after the outer loop.
                        if (OrderPushMessageGroup.Count == 0)
                            OrderPushMessageGroups.Add(OrderPushMessageGroup);
                    }
                    foreach (var OrderPushMessageGroup in OrderPushMessageGroups)
                    {
                        if (OrderPushMessageGroup != null)
                            OrderPushListGroup.Remove(OrderPushMessageGroup);
                    }
                });
                // When the list ends up empty, checkbox mode is turned off on the page.
                if (OrderPushListGroup.Count == 0)
                {
                    CancelCheckBoxSelected();
                }
            });
        }
        /// <summary>
        /// Passes the message to the store's result handling on a worker thread; a null argument or
        /// a missing store does nothing.
        /// </summary>
        public Task ExecuteOrderPushMessageResult(OrderPushMessageViewModel ViewMedol)
        {
            return Task.Run(() =>
            {
                if (ViewMedol != null)
                {
                    sqlDB?.ExecuteSystemTypeMessageResult(ViewMedol.MessageData);
                }
            });
        }

        /// <summary>
        /// Joins the system room queue for room_id and always reports the outcome under a key built
        /// from that id. IsBusy is reset even when the call throws.
        /// </summary>
        public async Task ExecuteRobSystemOrderCommand(int room_id)
        {
            IsBusy = true;

            try
            {
                RoomService RoomService = new RoomService();
                var RoomData = await RoomService.InSystemRoomQueueAsync(room_id, true);
                if (RoomData != null)
                {
                    // The reply goes out under the grabbed room's own key, so each grab's page
                    // handler gets its own result. A room id of 0 tells the subscriber that the
                    // queue request returned no room. An exception sends nothing.
                    MessagingCenter.Send<OrderPushViewModel, int>(this, "ROB_SYSTEM_ORDER" + room_id, RoomData.room_id);
                }
                else
                    MessagingCenter.Send<OrderPushViewModel, int>(this, "ROB_SYSTEM_ORDER" + room_id, 0);
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Same flow as ExecuteRobSystemOrderCommand, using the regular room queue and the
        /// "ROB_ORDER" key, with 0 sent when no room comes back.
        /// </summary>
        public async Task ExecuteRobOrderCommand(int room_id)
        {
            IsBusy = true;

            try
            {
                RoomService RoomService = new RoomService();
                var RoomData = await RoomService.InRoomQueueAsync(room_id, true);
                if (RoomData != null)
                {
                    MessagingCenter.Send<OrderPushViewModel, int>(this, "ROB_ORDER" + room_id, RoomData.room_id);
                }
                else
                    MessagingCenter.Send<OrderPushViewModel, int>(this, "ROB_ORDER" + room_id, 0);
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
        #region 测试
        public ICommand DeleteSwipeViewDeleteCommand
        {
            get
            {
                return new Command(async arg =>
                {
                    await DeleteSwipeViewDelete(arg);
                });
            }
        }
        /// <summary>
        /// Deletes a single swiped message using the same rules as DeleteCheckBoxSelected. The
        /// argument must be an OrderPushMessageViewModel, or the cast throws.
        /// </summary>
        public Task DeleteSwipeViewDelete(object arg)
        {
            return Task.Run(() =>
            {
                if (arg == null) return;
                var DeleteModel = (OrderPushMessageViewModel)arg;
                if (DeleteModel == null) return;
                Device.BeginInvokeOnMainThread(() =>
                {
                    IList<OrderPushMessageGroupViewModel> OrderPushMessageGroups = new List<OrderPushMessageGroupViewModel>();
                    foreach (var OrderPushMessageGroup in OrderPushListGroup)
                    {
                        // IndexOf finds the group that holds the swiped entry, so only that group
                        // is touched.
                        if (OrderPushMessageGroup.Count > 0 && OrderPushMessageGroup.IndexOf(DeleteModel) != -1)
                        {
                            if (sqlDB.DeleteSystemTypeMessage(DeleteModel.MessageData))
                                OrderPushMessageGroup.Remove(DeleteModel);
                        }
                        if (OrderPushMessageGroup.Count == 0)
                            OrderPushMessageGroups.Add(OrderPushMessageGroup);
                    }
                    foreach (var OrderPushMessageGroup in OrderPushMessageGroups)
                    {
                        if (OrderPushMessageGroup != null)
                            OrderPushListGroup.Remove(OrderPushMessageGroup);
                    }
                });
            });
        }
        #endregion
        /// <summary>
        /// One date group in the list. TitleCreateTime is the display text, and
        /// TitleCreateTimeOrder is the int creation time used for ordering and comparison against
        /// Message.Create_time.
        /// </summary>
        public class OrderPushMessageGroupViewModel : ObservableCollection<OrderPushMessageViewModel>
        {
            public string TitleCreateTime { get; set; }
            public int TitleCreateTimeOrder { get; set; }
        }
    }
}
