/*
 * Backs the system-message page by keeping a newest-first list of one-message groups. It fills the
 * list from the local database through SqlDB, pulls newer messages from the server through
 * MessageService, and handles deletion and check-box selection. Server and pushed messages are
 * stored locally before being shown and acknowledged back to the server.
 * AddSystemLatestMessageToClient places them by Create_time and skips duplicates, while the local
 * load appends in the order the database returns. The constructor runs Auth, which sets sqlDB and
 * MyId, before anything else can use them.
 */
using Voice.CustomCells;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    /*
     * 系统消息.
     */
    public class SystemMsgsViewModel : BaseViewModel
    {
        /// <summary>
        /// These wrappers forward to the page and do nothing when no page was given.
        /// </summary>
        private void ScrollTo()
        {
            InfoPage?.ScrollTo();
        }

        private void EndLoading()
        {
            InfoPage?.EndLoading();
        }

        private void EndRefreshing()
        {
            InfoPage?.EndRefreshing();
        }

        /// <summary>
        /// Set once in the constructor from an untyped argument cast to SystemMsgsPage; a non-null
        /// object of another type throws there.
        /// </summary>
        private readonly SystemMsgsPage InfoPage;
        public MessageService DataStore;

        private ObservableCollection<SystemMessageGroupViewModel> _SysListViewSourceGroup = new ObservableCollection<SystemMessageGroupViewModel>();
        /// <summary>
        /// Each group is a header plus its messages; as built in this class, every group holds
        /// exactly one message.
        /// </summary>
        public ObservableCollection<SystemMessageGroupViewModel> SysListViewSourceGroup
        {
            get { return this._SysListViewSourceGroup; }
            set
            {
                this._SysListViewSourceGroup = value;
                SetProperty(ref this._SysListViewSourceGroup, value);
            }
        }

        /// <summary>
        /// Each command getter builds a new Command object on every read, so the bound control
        /// keeps whichever instance it read.
        /// </summary>
        public ICommand LoadMessageCommand
        {
            get
            {
                return new Command(async (Object arg) => {
                    await LoadSystemMessageFromClient();
                });
            }
        }

        public ICommand LoadLatestMessageCommand
        {
            get
            {
                return new Command(async () => {
                    await LoadSystemLatestMessageFromServer();
                });
            }
        }

        public ICommand ReceiveLatestMessageCommand
        {
            get
            {
                return new Command<MessageData>(async (MessageData arg) => {
                    await ReceiveSystemLatestMessage(arg);
                });
            }
        }

        public ICommand HandleHiddenMessageCommand
        {
            get
            {
                return new Command<Message>(async (Message arg) => {
                    await HandleHiddenMessage(arg);
                });
            }
        }

        public ICommand ClearSystemMessageStatusCommand
        {
            get
            {
                // The Message argument is ignored; the status is cleared for the signed-in user's
                // system messages.
                return new Command<Message>(async (Message arg) => {
                    await ClearSystemMessageStatus();
                });
            }
        }

        public ICommand SystemMessageSelectedCommand
        {
            get
            {
                return new Command<Int32>(async (Int32 arg) => {
                    await SystemMessageSelected(ItemIndex: arg);
                });
            }
        }

        public ICommand SetCheckBoxVisibilityCommand
        {
            get
            {
                return new Command<Boolean>(async (Boolean arg) => {
                    await SetCheckBoxVisibility(IsVisible: arg);
                });
            }
        }

        public ICommand DeleteCheckBoxSelectedCommand
        {
            get
            {
                return new Command(async (Object arg) => {
                    await DeleteCheckBoxSelected();
                });
            }
        }

        public ICommand DeleteSwipeViewDeleteCommand
        {
            get
            {
                return new Command(async (Object arg) => {
                    await DeleteSwipeViewDelete(arg);
                });
            }
        }

        public ICommand SetCheckBoxSelectAllCommand
        {
            get
            {
                return new Command(async (Object arg) => {
                    await SetCheckBoxSelectAll();
                });
            }
        }
        /// <summary>
        /// Created in Auth, so every database call depends on the constructor having run Auth.
        /// </summary>
        private SqlDB sqlDB;

        /// <summary>
        /// Stays at 0 when Auth finds no usable login.
        /// </summary>
        private int MyId;
        /// <summary>
        /// Marked true at the start of a server load and reset in that load's finally block.
        /// </summary>
        private Boolean Updating;

        public UserLoginDB UserLogin { get; private set; }
        private void ToLogin()
        {
            InfoPage?.ToLogin();
        }

        private void CancelCheckBoxSelected()
        {
            InfoPage?.CancelCheckBoxSelected();
        }
        /// <summary>
        /// Auth runs before the collection is assigned, so a missing login sends the page to login
        /// but the view model is still fully constructed.
        /// </summary>
        public SystemMsgsViewModel(Object InfoPage)
        {
            Title = "系统消息";

            this.InfoPage = (SystemMsgsPage)InfoPage;

            DataStore = new MessageService();

            this.Auth();

            // 会话列表-会话消息数据源.
            this.SysListViewSourceGroup = new ObservableCollection<SystemMessageGroupViewModel>();
        }

        /// <summary>
        /// A null login or a negative user_id sends the user to the login page and returns early,
        /// leaving MyId unchanged.
        /// </summary>
        void Auth()
        {
            this.sqlDB = new SqlDB();
            var UserLogin = sqlDB.GetUserLogin();
            if (UserLogin == null || UserLogin.user_id < 0)
            {
                ToLogin();
                return;
            }
            this.MyId = UserLogin.user_id;
        }

        /// <summary>
        /// The work is queued onto the main thread because it changes collections bound to the
        /// list. The returned task completes once that work is queued, not when the deletions
        /// finish.
        /// </summary>
        public Task DeleteCheckBoxSelected()
        {
            return Task.Run(() => {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Removals are collected first and applied after each loop, because removing
                    // from an ObservableCollection while enumerating it throws.
                    IList<SystemMessageGroupViewModel> GroupsToBeRemove = new List<SystemMessageGroupViewModel>();
                    foreach (var GroupItem in SysListViewSourceGroup)
                    {
                        if (GroupItem.Count > 0)
                        {
                            IList<SystemMessageViewModel> ItemsToBeRemove = new List<SystemMessageViewModel>();
                            foreach (var MessageItem in GroupItem)
                            {
                                if (MessageItem.IsChecked)
                                {
                                    // A checked message leaves the list only if the database
                                    // delete reports success, so a failed delete stays visible and
                                    // checked.
                                    if (sqlDB.DeleteSystemTypeMessage(MessageItem.MessageData))
                                    {
                                        ItemsToBeRemove.Add(MessageItem);
                                    }
                                }
                            }
                            foreach (var MessageItem in ItemsToBeRemove)
                            {
                                GroupItem.Remove(MessageItem);
                            }
                        }
                        // Groups that end up empty are dropped, including ones that were already
                        // empty.
                        if (GroupItem.Count == 0)
                        {
                            GroupsToBeRemove.Add(GroupItem);
                        }
                    }
                    foreach (var GroupItem in GroupsToBeRemove)
                    {
                        if (GroupItem != null)
                        {
                            SysListViewSourceGroup.Remove(GroupItem);
                        }
                    }
                });
            });
        }

        /// <summary>
        /// Removes one swiped message. It is deleted from the database only for the group that
        /// contains it, and removed from that group only if the delete succeeds.
        /// </summary>
        public Task DeleteSwipeViewDelete(Object arg)
        {
            return Task.Run(() => {
                if (arg == null) return;
                // A non-null argument of another type makes this cast throw, faulting the returned
                // task.
                var DeleteModel = (SystemMessageViewModel)arg;
                if (DeleteModel == null) return;
                Device.BeginInvokeOnMainThread(() =>
                {
                    IList<SystemMessageGroupViewModel> GroupsToBeRemove = new List<SystemMessageGroupViewModel>();
                    foreach (var GroupItem in SysListViewSourceGroup)
                    {
                        if (GroupItem.Count > 0)
                        {
                            if (GroupItem.IndexOf(DeleteModel) != -1)
                            {
                                if (sqlDB.DeleteSystemTypeMessage(DeleteModel.MessageData))
                                {
                                    GroupItem.Remove(DeleteModel);
                                }
                            }
                        }
                        if (GroupItem.Count == 0)
                        {
                            GroupsToBeRemove.Add(GroupItem);
                        }
                    }
                    foreach (var GroupItem in GroupsToBeRemove)
                    {
                        if (GroupItem != null)
                        {
                            SysListViewSourceGroup.Remove(GroupItem);
                        }
                    }
                });
            });
        }

        /// <summary>
        /// Marks every message checked; it runs on a worker thread, not through the main-thread
        /// dispatcher used by the delete methods.
        /// </summary>
        public Task SetCheckBoxSelectAll()
        {
            return Task.Run(() => {
                foreach (var GroupItem in SysListViewSourceGroup)
                {
                    if (GroupItem.Count > 0)
                    {
                        foreach (var MessageItem in GroupItem)
                        {
                            MessageItem.IsChecked = true;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Showing or hiding the check boxes also clears every check, so entering or leaving
        /// selection mode starts with nothing selected.
        /// </summary>
        private Task SetCheckBoxVisibility(bool IsVisible = false)
        {
            return Task.Run(() => {
                foreach (var GroupItem in SysListViewSourceGroup)
                {
                    if (GroupItem.Count > 0)
                    {
                        foreach (var MessageItem in GroupItem)
                        {
                            MessageItem.IsVisible = IsVisible;
                            MessageItem.IsChecked = false;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// A server reload starts only for a hidden message that is addressed to this user and has
        /// the update-system-latest type; other messages are ignored.
        /// </summary>
        async Task HandleHiddenMessage(Message Message)
        {
            if ((MessageService.IsToMyMessage(MyId, Message))
                   && Message.Content.Type == MessageService.BODY_TYPE_UPDATE_SYSTEM_LATEST_MESSAGE)
            {
                await LoadSystemLatestMessageFromServer();
            }
        }

        /// <summary>
        /// Contains no await, so it runs synchronously. After clearing the stored status, it
        /// broadcasts a refresh request through MessagingCenter with a new MessageService as
        /// sender.
        /// </summary>
        async Task ClearSystemMessageStatus()
        {
            sqlDB.ClearUserSystemTypeMessageStatus(MyId: this.MyId, Type: MessageService.MESSAGE_TYPE_SYSTEM);
            MessagingCenter.Send<MessageService, String>(new MessageService(), "MobileRefreshMessageInfoFromDB", "1");
        }

        async Task SystemMessageSelected(int ItemIndex)
        {
            Console.WriteLine($"------{ItemIndex}:------");
        }

        /// <summary>
        /// Fetches up to 10 batches in a row, stopping early on a null response or an empty batch.
        /// Each batch updates cached user names and avatars and is stored; if the store accepted
        /// any message, the whole batch goes to the list while only the accepted ones are
        /// acknowledged. Errors are swallowed, and the finally block always ends the
        /// pull-to-refresh and clears Updating, including after the early returns.
        /// </summary>
        async Task LoadSystemLatestMessageFromServer()
        {
            if (!Updating)
            {
                Updating = true;
            }
            try
            {
                for (int i = 0; i < 10; i++)
                {
                    var MessagesDatas = await DataStore.GetSystemTypeLatestMessageAsync(MessageService.MESSAGE_TYPE_SYSTEM);
                    if (MessagesDatas == null) break;
                    // A code of -1 sends the user to login and stops fetching.
                    if (MessagesDatas.code == -1)
                    {
                        // 掉线处理：账号在其它设备登录.
                        ToLogin();
                        return;
                    }
                    MessagesData MessagesData = MessagesDatas.data;
                    IEnumerable<Message> Messages = MessagesData.messages;
                    if (Messages == null || Messages.Count() == 0) break;
                    // 冗余用户数据.
                    sqlDB.InsertOrUpdateUserNameAvatar(MessagesData.users);
                    // 存储消息.
                    IEnumerable<Message> SuccessMessages = sqlDB.InsertSystemTypeLatestMessage(Messages);
                    // 客户端载入消息.
                    if (SuccessMessages != null && SuccessMessages.Count() > 0)
                    {
                        // The full batch is passed, not only the stored messages; the placement
                        // method skips a message equal to the first one in a group with the same
                        // Create_time.
                        AddSystemLatestMessageToClient(Messages);
                        // 一件已读消息.
                        await DataStore.FeedbackSystemTypeMessageAsync(SuccessMessages);
                    }
                }
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                EndRefreshing();
                Updating = false;
            }
        }

        /// <summary>
        /// Rebuilds the list from the local database with up to 30 system messages older than
        /// StartIndex. They arrive in the descending order the query returns and each is appended
        /// as its own group, so the newest sits at index 0.
        /// </summary>
        async Task LoadSystemMessageFromClient()
        {
            IsBusy = true;

            try
            {
                SysListViewSourceGroup.Clear();

                // The list was cleared just above, so LastInGroup is null here and StartIndex is
                // int.MaxValue, which makes the query start from the newest stored message.
                var LastInGroup = SysListViewSourceGroup?.LastOrDefault()?.LastOrDefault();

                int StartIndex = LastInGroup != null && LastInGroup.MessageData != null
                     ? LastInGroup.MessageData.Create_time
                    : int.MaxValue;

                IEnumerable<Message> Messages
                    = sqlDB.GetUserSystemTypeMessageDescending(MyId, MessageService.MESSAGE_TYPE_SYSTEM, CreateTime: StartIndex, Count: 30);

                // An empty result ends the load-more indicator and leaves the list empty.
                if (Messages == null || Messages.Count() == 0)
                {
                    EndLoading();
                    return;
                }

                foreach (Message Message in Messages)
                {
                    SystemMessageViewModel MessageGroup = DistinguishMessage(Message);
                    if (MessageGroup != null)
                    {
                        SystemMessageGroupViewModel NewGroup = new SystemMessageGroupViewModel();

                        NewGroup.TitleCreateTime = MessageGroup.MessageData.Alias_time;
                        NewGroup.TitleCreateTimeOrder = MessageGroup.MessageData.Create_time;

                        NewGroup.Add(MessageGroup);
                        SysListViewSourceGroup.Add(NewGroup);
                    }
                }

                return;

            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Handles one pushed message; only system-type messages addressed to this user or sent to
        /// everyone are taken.
        /// </summary>
        async Task ReceiveSystemLatestMessage(MessageData Message)
        {
            // 新消息.
            if (MessageService.IsSystemMessageType(Message))
            {
                if (MessageService.IsToMyMessage(MyId, Message) || MessageService.IsMassMessage(Message))
                {

                    // A mass message is rewritten as addressed to MyId before it is stored and
                    // shown.
                    if (MessageService.IsMassMessage(Message))
                    {
                        Message.To_user_id = MyId;
                    }

                    await DataStore.InsertUserNameAvatarFromMessageData(Message, MyId);

                    // DistinguishMessage returns null only for a null message, so the insert
                    // result decides here; a message the insert rejects is neither shown nor
                    // acknowledged.
                    if (DistinguishMessage(Message) != null
                            && sqlDB.InsertSystemTypeLatestMessage(Message))
                    {
                        IList<Message> NewMessage = new List<Message>();
                        NewMessage.Add(Message);
                        // 客户端添加显示消息.
                        AddSystemLatestMessageToClient(NewMessage);
                        // 反馈消息.
                        await DataStore.FeedbackSystemTypeMessageAsync(NewMessage);
                    }
                    // These steps run for every accepted message even if it was not stored. The
                    // status clear is not awaited, and the private-chat summary entry 1 is removed
                    // after about 100 ms on a background continuation.
                    ScrollTo();
                    ClearSystemMessageStatus();
                    Task.Delay(100).ContinueWith(t => {
                        PrivateChatRtnSummaryList.getIntance().RemovePrivateChatInfo(1);
                    });
                }
            }
        }

        /// <summary>
        /// Places messages oldest first, so each later, newer message can land above the one
        /// before. For each message, it looks at the groups whose TitleCreateTimeOrder is at or
        /// before the message time, newest first. Example: with groups at times 50, 40 and 30, a
        /// message at 45 has candidates 40 and 30; the 40 group is at index 1 and older, so a new
        /// group is inserted at 1, giving 50, 45, 40, 30.
        /// </summary>
        void AddSystemLatestMessageToClient(IEnumerable<Message> Messages)
        {
            foreach (var Message in Messages.OrderBy(m => m.Create_time))
            {
                SystemMessageViewModel MessageGroup = DistinguishMessage(Message);
                if (MessageGroup != null)
                {
                    // Unlike the other page calls this one is not null-guarded, so it needs a
                    // page.
                    InfoPage.SetListViewIsGrouping(true);
                    var SameTimeGroups = SysListViewSourceGroup
                            .Where(Item => Item.TitleCreateTimeOrder <= Message.Create_time)
                            .OrderByDescending(Item => Item.TitleCreateTimeOrder);
                    if (SameTimeGroups.Count() > 0)
                    {
                        // 消息相同消息时间.
                        int TimeItemIndex = SysListViewSourceGroup.IndexOf(SameTimeGroups.FirstOrDefault());
                        bool HasFound = false;
                        foreach (var MessageItem in SameTimeGroups)
                        {
                            if (HasFound) break;
                            // Comparisons use each group's first message, and a group with the
                            // same time and an equal message means a duplicate, so nothing is
                            // added. Same time with different content moves on to the next, older
                            // group. The insert still uses the index of the first candidate, which
                            // places the message above the equal-time group.
                            if (MessageItem.FirstOrDefault().MessageData.Create_time == Message.Create_time)
                            {
                                // 内部去重(某些情况下会多次下拉读取数据).
                                if (Message.EqualsTo(MessageItem.FirstOrDefault().MessageData))
                                {
                                    HasFound = true;
                                    break;
                                }
                            }
                            if (MessageItem.FirstOrDefault().MessageData.Create_time < Message.Create_time)
                            {
                                SystemMessageGroupViewModel NewGroup = new SystemMessageGroupViewModel();

                                NewGroup.TitleCreateTime = MessageGroup.MessageData.Alias_time;
                                NewGroup.TitleCreateTimeOrder = MessageGroup.MessageData.Create_time;
                                NewGroup.Add(MessageGroup);

                                // Example: if the newest older group is at index 3, the new group
                                // is inserted at 3, just before it. At index 0 it goes to 0.
                                SysListViewSourceGroup.Insert(TimeItemIndex > 0 ? TimeItemIndex : 0, NewGroup);
                                HasFound = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // No group is at or before the message time, which covers an empty list
                        // and a list whose groups are all newer; either way the new group goes to
                        // index 0.
                        SystemMessageGroupViewModel NewGroup = new SystemMessageGroupViewModel();

                        NewGroup.TitleCreateTime = MessageGroup.MessageData.Alias_time;
                        NewGroup.TitleCreateTimeOrder = MessageGroup.MessageData.Create_time;
                        NewGroup.Add(MessageGroup);

                        SysListViewSourceGroup.Insert(0, NewGroup);
                    }
                }
            }
            ScrollTo();
        }

        /// <summary>
        /// Returns null only for a null message; otherwise it wraps a fresh MessageData built from
        /// the message, tagged with MyId.
        /// </summary>
        SystemMessageViewModel DistinguishMessage(Message Message)
        {
            return Message != null ? new SystemMessageViewModel(MyId) { MessageData = new MessageData(Message) } : null;
        }

        /// <summary>
        /// TitleCreateTime holds the Alias_time shown as the header, and TitleCreateTimeOrder holds
        /// the numeric Create_time used to position groups.
        /// </summary>
        public class SystemMessageGroupViewModel : ObservableCollection<SystemMessageViewModel>
        {
            public string TitleCreateTime { get; set; }
            public int TitleCreateTimeOrder { get; set; }
            public SystemMessageGroupViewModel() { }
        }
    }
}
