/*
 * Drives a page that lists interaction messages newest first in InteractListViewSource. The
 * constructor reads the logged-in user id from SqlDB, and that id filters pushed messages and
 * scopes local reads and deletes. Rows arrive three ways: older pages read from the local
 * database, server batches that are stored, merged and then acknowledged, and single pushed
 * messages that go through the same store, merge and acknowledge steps. DistinguishMessage turns
 * each Message into an InteractionMessageViewModel with cached sender and receiver names and
 * avatars. Much of the work runs in Task.Run, every add, insert and remove on the list is made
 * under ListLock, and page actions go through InfoPage.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Voice.CustomCells;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    internal class InteractViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by Auth; stays 0 when no usable login exists, in which case the page has already
        /// been sent to login.
        /// </summary>
        private int MyId;
        private SqlDB sqlDB;
        private readonly MessageService DataStore;
        private readonly InteractPage InfoPage;
        private bool Updating;
        /// <summary>
        /// Serialises adds, inserts and removals on InteractListViewSource, which are made from
        /// thread-pool tasks started by the commands.
        /// </summary>
        private readonly object ListLock = new object();

        #region Command
        /// <summary>
        /// Each read of these properties builds a new Command whose lambda starts the async method,
        /// so the bound control's call returns before the work finishes.
        /// </summary>
        public ICommand SetCheckBoxSelectAllCommand => new Command(async arg => await SetCheckBoxSelectAll());
        public ICommand SetCheckBoxVisibilityCommand => new Command<bool>(async arg => await SetCheckBoxVisibility(arg));
        public ICommand DeleteCheckBoxSelectedCommand => new Command(async arg => await DeleteCheckBoxSelected());

        public ICommand LoadMessageCommand => new Command(async arg => await LoadMessage());
        public ICommand LoadLatestMessageCommand => new Command(async () => await LoadInteractLatestMessageFromServer());
        public ICommand ReceiveLatestMessageCommand => new Command<MessageData>(async arg => await ReceiveInteractLatestMessage(arg));
        public ICommand HandleHiddenMessageCommand => new Command<Message>(async arg => await HandleHiddenMessage(arg));

        public ICommand ClearInteractionMessageStatusCommand => new Command<Message>(async arg => await ClearInteractionMessageStatus());
        public ICommand InteractionMessageSelectedCommand => new Command<int>(async arg => await InteractionMessageSelected(arg));
        #endregion

        private void ScrollTo()
        {
            InfoPage?.ScrollTo(null);
        }

        private void EndLoading()
        {
            InfoPage?.EndLoading();
        }

        private void EndRefreshing()
        {
            InfoPage?.EndRefreshing();
        }

        private void ToLogin()
        {
            InfoPage?.ToLogin();
        }

        private void CancelCheckBoxSelected()
        {
            InfoPage?.CancelCheckBoxSelected();
        }

        /// <summary>
        /// Ordered by Create_time, newest at index 0; both the paging cursor and the merge in
        /// AddInteractLatestMessageToClient depend on that order.
        /// </summary>
        public ObservableCollection<InteractionMessageViewModel> InteractListViewSource { get; private set; } = new ObservableCollection<InteractionMessageViewModel>();
        /// <summary>
        /// Holds only users found in the database, so a user that got the placeholder is looked up
        /// again on the next call.
        /// </summary>
        private Dictionary<int, UserNameAvatar> UserNameAvatarDictionary = new Dictionary<int, UserNameAvatar>();
        /// <summary>
        /// The argument is cast to InteractPage: null gives a null page, so every InfoPage?. helper
        /// becomes a no-op, while any other type throws.
        /// </summary>
        public InteractViewModel(object InfoPage)
        {
            Title = "互动消息";
            this.InfoPage = (InteractPage)InfoPage;
            this.DataStore = new MessageService();
            Auth();
        }

        /// <summary>
        /// A missing login or a negative user_id sends the page to login and leaves MyId at its
        /// default.
        /// </summary>
        private void Auth()
        {
            sqlDB = new SqlDB();
            var login = sqlDB.GetUserLogin();
            if (login == null || login.user_id < 0)
            {
                ToLogin();
                return;
            }
            MyId = login.user_id;
        }

        private async Task LoadMessage()
        {
            await LoadInteractMessageFromClient();
        }

        /// <summary>
        /// Only a hidden message addressed to this user with the update-interaction content type
        /// starts a server reload; everything else is ignored.
        /// </summary>
        private async Task HandleHiddenMessage(Message Message)
        {
            if (MessageService.IsToMyMessage(MyId, Message) && Message.Content.Type == MessageService.BODY_TYPE_UPDATE_INTERACTION_LATEST_MESSAGE)
            {
                await LoadInteractLatestMessageFromServer();
            }
        }

        /// <summary>
        /// After the database update, the MessagingCenter message with key
        /// MobileRefreshMessageInfoFromDB lets subscribers reload their counts from the database.
        /// </summary>
        private Task ClearInteractionMessageStatus()
        {
            return Task.Run(() =>
            {
                sqlDB.ClearUserSystemTypeMessageStatus(MyId, MessageService.MESSAGE_TYPE_INTERACTION);
                MessagingCenter.Send(new MessageService(), "MobileRefreshMessageInfoFromDB", "1");
            });
        }

        /// <summary>
        /// The index comes from the list view; an out-of-range index or a row without MessageData
        /// does nothing, otherwise the page opens the message's content link.
        /// </summary>
        private Task InteractionMessageSelected(int ItemIndex)
        {
            return Task.Run(() =>
            {
                if (ItemIndex >= 0 && ItemIndex < InteractListViewSource.Count())
                {
                    var Model = InteractListViewSource[ItemIndex];
                    if (Model != null && Model.MessageData != null)
                    {
                        InfoPage.ToContentPage(Model.MessageData.Content.Link);
                    }
                }
            });
        }

        /// <summary>
        /// Pulls interaction messages from the server in up to ten rounds, storing users and
        /// messages in SqlDB, merging stored ones into the list and acknowledging them, and ends
        /// the refresh indicator in finally whatever the outcome.
        /// </summary>
        private async Task LoadInteractLatestMessageFromServer()
        {
            Updating = true;
            try
            {
                for (var i = 0; i < 10; i++)
                {
                    var response = await DataStore.GetSystemTypeLatestMessageAsync(MessageService.MESSAGE_TYPE_INTERACTION);
                    if (response == null || response.data == null)
                    {
                        break;
                    }
                    // Code -1 leaves through return, but the finally block still ends refreshing
                    // and clears Updating.
                    if (response.code == -1)
                    {
                        ToLogin();
                        return;
                    }
                    var messagesData = response.data;
                    var messages = messagesData.messages;
                    if (messages == null || messages.Count() == 0)
                    {
                        break;
                    }
                    sqlDB.InsertOrUpdateUserNameAvatar(messagesData.users);
                    // The returned collection holds what was newly stored; when it is empty
                    // nothing is shown or acknowledged and the loop asks again.
                    var Feedback = sqlDB.InsertSystemTypeLatestMessage(messages);
                    if (Feedback != null && Feedback.Count() > 0)
                    {
                        // The whole batch is passed on; rows already in the list are skipped by
                        // the duplicate check in the merge.
                        await AddInteractLatestMessageToClient(messages);
                        await DataStore.FeedbackSystemTypeMessageAsync(Feedback);
                    }
                }
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
            finally
            {
                EndRefreshing();
                Updating = false;
            }
        }

        /// <summary>
        /// Appends the next page of older messages from the local database to the bottom of the
        /// list.
        /// </summary>
        private Task LoadInteractMessageFromClient()
        {
            return Task.Run(() =>
            {
                IsBusy = true;
                try
                {
                    var ClientLast = InteractListViewSource.LastOrDefault();
                    // The bottom row is the oldest shown, so its time is the cursor for the next
                    // page; an empty list uses int.MaxValue, e.g. the first call passes 2147483647
                    // and later calls pass the time of the last row added.
                    var LastCreateTime = ClientLast != null && ClientLast.MessageData != null ? ClientLast.MessageData.Create_time : int.MaxValue;
                    var RawMessages = sqlDB.GetUserSystemTypeMessageDescending(MyId, MessageService.MESSAGE_TYPE_INTERACTION, LastCreateTime, 30);
                    if (RawMessages != null && RawMessages.Count() > 0)
                    {
                        foreach (var Message in RawMessages)
                        {
                            var Model = DistinguishMessage(Message);
                            if (Model != null)
                            {
                                lock (ListLock) InteractListViewSource.Add(Model);
                            }
                        }
                    }
                    else
                    {
                        // An empty page means the database has nothing more, so the page stops its
                        // load-more indicator.
                        EndLoading();
                    }
                }
                catch (Exception E) { Console.WriteLine(E.Message); }
                finally
                {
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Handles one pushed message: only interaction messages addressed to this user or sent to
        /// everyone are stored, merged into the list and acknowledged.
        /// </summary>
        private async Task ReceiveInteractLatestMessage(MessageData Message)
        {
            if (MessageService.IsInteractionMessageType(Message))
            {
                if (MessageService.IsToMyMessage(MyId, Message) || MessageService.IsMassMessage(Message))
                {
                    if (MessageService.IsMassMessage(Message))
                    {
                        // A mass message is rewritten as addressed to this user before it is
                        // stored and shown.
                        Message.To_user_id = MyId;
                    }
                    await DataStore.InsertUserNameAvatarFromMessageData(Message, MyId);
                    // The model is built here only as a check that the message converts;
                    // AddInteractLatestMessageToClient builds its own.
                    var Model = DistinguishMessage(Message);
                    if (Model != null)
                    {
                        // A false return skips showing and acknowledging the message.
                        if (sqlDB.InsertSystemTypeLatestMessage(Message))
                        {
                            IList<Voice.Models.Message> List = new List<Voice.Models.Message>();
                            List.Add(Message);
                            await AddInteractLatestMessageToClient(List);
                            await DataStore.FeedbackSystemTypeMessageAsync(List);
                        }
                    }
                    // Scrolling, clearing the status and the delayed call run whether or not the
                    // message was newly stored; ClearInteractionMessageStatus is started without
                    // being awaited.
                    ScrollTo();
                    ClearInteractionMessageStatus();
                    Task.Delay(100).ContinueWith(t =>
                    {
                        PrivateChatRtnSummaryList.getIntance().RemovePrivateChatInfo(2);
                    });
                }
            }
        }

        /// <summary>
        /// Merges messages into the descending list: they are handled oldest first, and each goes
        /// just above the newest shown row that is strictly older, unless the same message is
        /// already present.
        /// </summary>
        private Task AddInteractLatestMessageToClient(IEnumerable<Message> Messages)
        {
            return Task.Run(() =>
            {
                foreach (var Message in Messages.OrderBy(m => m.Create_time))
                {
                    var Model = DistinguishMessage(Message);
                    lock (ListLock)
                    if (Model != null)
                    {
                        var First = InteractListViewSource.FirstOrDefault();
                        if (First != null)
                        {
                            // The new row copies the checkbox visibility of the top row so it
                            // matches the current selection mode.
                            Model.IsVisible = First.IsVisible;
                        }
                        // For example, with shown times 50, 40, 30 and a new message at 45, this
                        // yields 40 then 30, Index is 1, 40 is older, and the list becomes 50, 45,
                        // 40, 30.
                        var List = InteractListViewSource.Where(Item => Item.MessageData.Create_time <= Message.Create_time).OrderByDescending(Item => Item.MessageData.Create_time);
                        if (List.Count() > 0)
                        {
                            // IndexOf returns -1 when the item is not found, which the insert
                            // below clamps to 0.
                            var Index = InteractListViewSource.IndexOf(List.FirstOrDefault());
                            foreach (var Item in List)
                            {
                                // A row with the same time that EqualsTo the message counts as a
                                // duplicate and ends the search without inserting.
                                if (Item.MessageData.Create_time == Message.Create_time && Message.EqualsTo(Item.MessageData))
                                {
                                    break;
                                }
                                else if (Item.MessageData.Create_time < Message.Create_time)
                                {
                                    InteractListViewSource.Insert(Index <= 0 ? 0 : Index, Model);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            InteractListViewSource.Insert(0, Model);
                        }
                    }
                }
                ScrollTo();
            });
        }

        /// <summary>
        /// Returns the cached entry, else the database entry, else a placeholder with only the id
        /// and NoneAvatar.png; database errors are logged and also give the placeholder.
        /// </summary>
        private UserNameAvatar GetUserNameAvatar(int UserId)
        {
            if (UserNameAvatarDictionary.ContainsKey(UserId))
            {
                return UserNameAvatarDictionary[UserId];
            }
            try
            {
                var fromUser = sqlDB.GetUserNameAvatar(UserId);
                if (fromUser != null)
                {
                    UserNameAvatarDictionary.Add(UserId, fromUser);
                    return fromUser;
                }
            }
            catch (Exception E) { Console.WriteLine(E.Message); }
            return new UserNameAvatar { id = UserId, avatar = "NoneAvatar.png" };
        }

        /// <summary>
        /// Returns null for a null message or when building the row throws, and every caller skips
        /// null.
        /// </summary>
        private InteractionMessageViewModel DistinguishMessage(Message Message)
        {
            if (Message != null)
            {
                try
                {
                    var fromUser = GetUserNameAvatar(Message.User_id);
                    var toUser = GetUserNameAvatar(Message.To_user_id);
                    return new InteractionMessageViewModel(MyId)
                    {
                        MessageData = new MessageData(Message)
                        {
                            User_name = fromUser.name,
                            User_avatar_url = fromUser.avatar,
                            To_user_name = toUser.name,
                            To_user_avatar_url = toUser.avatar,
                        }
                    };
                }
                catch (Exception E) { Console.WriteLine(E.Message); }
            }
            return null;
        }

        /// <summary>
        /// Hiding the checkboxes also unchecks every row, so entering selection mode again starts
        /// with nothing selected.
        /// </summary>
        private Task SetCheckBoxVisibility(bool IsVisible = false)
        {
            return Task.Run(() =>
            {
                foreach (var Model in InteractListViewSource)
                {
                    Model.IsVisible = IsVisible;
                    if (!IsVisible)
                    {
                        Model.IsChecked = false;
                    }
                }
            });
        }

        private Task SetCheckBoxSelectAll()
        {
            return Task.Run(() =>
            {
                foreach (var Model in InteractListViewSource)
                {
                    Model.IsChecked = true;
                }
            });
        }

        /// <summary>
        /// Only rows whose database delete returned true are removed from the list; if that leaves
        /// the list empty, selection mode is cancelled on the page.
        /// </summary>
        public Task DeleteCheckBoxSelected()
        {
            return Task.Run(() =>
            {
                try
                {
                    var Items = InteractListViewSource.Where(Item => Item.IsChecked);
                    if (Items != null && Items.Count() > 0)
                    {
                        // The lazy Where query is copied to a separate list first, since removing
                        // from the collection while the query still enumerates it would throw.
                        IList<InteractionMessageViewModel> RemoveList = new List<InteractionMessageViewModel>();
                        foreach (var Item in Items)
                        {
                            if (sqlDB.DeleteSystemTypeMessage(Item.MessageData))
                            {
                                RemoveList.Add(Item);
                            }
                        }
                        lock (ListLock)
                        foreach (var Item in RemoveList)
                        {
                            InteractListViewSource.Remove(Item);
                        }
                        if (InteractListViewSource.Count() == 0)
                        {
                            CancelCheckBoxSelected();
                        }
                    }
                }
                catch (Exception E) { Console.WriteLine(E.Message); }
            });
        }
    }

    public class InviteFriends
    {
        public string Name { get; set; }
        public string Location { get; set; }
        public string Details { get; set; }
        public string ImageUrl { get; set; }
    }

    /// <summary>
    /// One list row: its display properties read from MessageData and return null while no message
    /// is set.
    /// </summary>
    public class InteractionMessageViewModel : AbstractCheckedMessageViewModel
    {
        /// <summary>
        /// The getter reads the base field and the setter goes through base.MessageData, so any
        /// logic in the base setter still runs.
        /// </summary>
        public MessageData MessageData
        {
            get { return _MessageData; }
            set { base.MessageData = value; }
        }
        /// <summary>
        /// Starts at -1 from the constructor.
        /// </summary>
        public int _Id { set; get; }

        // The row of InteractPage: who did it, what it says and when.
        public string MessageIcon => MessageData?.User_avatar_url;
        public string Typename => MessageData?.User_name;
        public string TagMenuType => MessageData?.Content?.Content;
        public string Time => MessageData?.Alias_time;

        public InteractionMessageViewModel(int MyId) : base(MyId)
        {
            _Id = -1;
        }

        /// <summary>
        /// No template is returned until MessageData is set; after that every row shares one static
        /// template built on InteractionPlainMessageViewCell.
        /// </summary>
        public override DataTemplate getTemplateSelector()
        {
            if (MessageData == null) return null;
            return InteractionDataMessageTemplate;
        }
        private static readonly DataTemplate InteractionDataMessageTemplate = new DataTemplate(typeof(InteractionPlainMessageViewCell));

        /// <summary>
        /// Hides the base method and only forwards to it, so callers get the base behaviour through
        /// either type.
        /// </summary>
        public new void RefreshOptions()
        {
            base.RefreshOptions();
        }
    }
}
