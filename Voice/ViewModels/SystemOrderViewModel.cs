/*
 * Runs the page for a system order room. It loads the room and its queue through RoomService,
 * spreads the queued users over eight seats, two selected slots, eight waiting slots and a sorted
 * order list, and runs a private chat between the room's boss and each queued user. Every room
 * reload ends in RefreshQueue. Its assignment to Room swaps the MessagingCenter chat
 * subscriptions, and its assignment to BossInfo sets MyId and, the first time, starts loading
 * stored chat history. Outgoing messages are stored locally, shown, sent over Agora RTM and then
 * posted to the server; incoming ones arrive through the subscriptions, are stored, inserted by
 * time and acknowledged. The room commands share the IsBusy flag, so a call made while it is set
 * returns at once, while history loading has its own Loading flag.
 */
using System;
using Xamarin.Forms.Internals;
using System.Linq;
using Xamarin.Forms;
using System.Windows.Input;
using System.Collections.Generic;
using Voice.Models;
using Voice.Services;
using Voice.Helpers;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Voice.Views;
using Plugins.Toast;
using Xamarin.Agora.Full.Forms;
using Newtonsoft.Json;

namespace Voice.ViewModels
{
    /// <summary>
    /// The seat, wait and order collections are replaced with new instances on each refresh rather
    /// than edited in place, so SetProperty sees a new reference and raises a change for bindings.
    /// </summary>
    public class SystemOrderViewModel : BaseViewModel
    {
        /// <summary>
        /// Serves every room call made here: queue fetch, order send, selection and leaving.
        /// </summary>
        public RoomService DataStore = new RoomService();
        public MessageService MessageService;
        private RoomData _Room;
        private SystemOrdersPage InfoPage;
        private SqlDB sqlDB;
        /// <summary>
        /// Id of the boss being shown, copied from BossInfo. It stays zero until a boss arrives,
        /// and SendCommand refuses to send while it is not positive.
        /// </summary>
        private int MyId;
        private Boss boss;
        private ObservableCollection<Seat> seats;
        private ObservableCollection<Seat> selected;
        private ObservableCollection<Seat> wait;
        ObservableCollection<RoomQueueData> order;
        private UserInfoDB userdata;
        /// <summary>
        /// A plain auto-property with no change notification, so replacing it in RefreshQueue is
        /// seen only through Seats, Selecteds, Waits and Orders, which are rebuilt from it.
        /// </summary>
        public ObservableCollection<RoomQueueData> RoomQueue { get; set; } = new ObservableCollection<RoomQueueData>();

        private Command showUserCard;

        private List<string> _speakers;

        private IAgoraRTMService _agoraRTMService;

        private RoomQueueData _PickerSelectedItem;

        /// <summary>
        /// Guards LoadOrderChatMessageFromClient apart from IsBusy, so history loading never blocks
        /// or is blocked by the room commands.
        /// </summary>
        private bool Loading;
        #region 財神爺
        /// <summary>
        /// Setting the room also moves the chat subscriptions: one MessagingCenter subscription per
        /// queued user, keyed by the pair of that user and the boss.
        /// </summary>
        public RoomData Room
        {
            get => _Room;
            set
            {
                // Old subscriptions are dropped only when a different instance replaces a room
                // that has a boss. Assigning the same instance again skips this step but still
                // runs the subscribe step below.
                if (Room != null && !ReferenceEquals(Room, value) && Room.boss!=null)
                {
                    int BossUserId = Room.boss.user_id;
                    if (BossUserId > 0)
                    {
                        Room?.queue?.ForEach(item =>
                        {
                            if (item.user_id > 0)
                            {
                                Unsubcriber(BossUserId, item.user_id);
                            }
                        });
                    }
                }
                // Pairs are subscribed only for a room with a boss whose id is positive, and only
                // for queue entries with a positive user_id, so empty seats get no subscription.
                if (value != null && value.boss != null)
                {
                    int BossUserId = value.boss.user_id;
                    if (BossUserId > 0)
                    {
                        value?.queue?.ForEach(item =>
                        {
                            if (item.user_id > 0)
                            {
                                Console.WriteLine(BossUserId.ToString() + "<---1-Subcriber---->" + item.user_id.ToString());
                                Subcriber(BossUserId, item.user_id);
                            }
                        });
                    }
                }
                // The field is stored last, so the unsubscribe step above still reads the previous
                // room through the getter.
                SetProperty(ref _Room, value);
            }
        }
        public Int32 Room_ID { set; get; }
        public Command sendSystemOrderAsyncCommand { get; set; }
        public Command getRoomQueueCommand { get; set; }
        public Command inRoomCommand { get; set; }
        public Command leaveRoomCommand { get; set; }
        public Command<int> selectedCommand { get; set; }
        /// <summary>
        /// Setting a non-null boss updates MyId at once, even when SetProperty later finds nothing
        /// changed.
        /// </summary>
        public Boss BossInfo
        {
            get { return boss; }
            set
            {
                if (value != null)
                {
                    MyId = value.user_id;

                    // boss is still the old value here because SetProperty runs afterwards, so
                    // chat history is loaded only on the first non-null boss with a positive id
                    // and not on later room refreshes.
                    if (boss == null && MyId > 0)
                    {
                        this.LoadMessageCommand.Execute(null);
                    }
                }
                SetProperty(ref boss, value);
            }
        }

        public ObservableCollection<Seat> Seats
        {
            get { return seats; }
            set
            {
                SetProperty(ref seats, value);
            }
        }
        public ObservableCollection<Seat> Selecteds
        {
            get { return selected; }
            set
            {
                SetProperty(ref selected, value);
            }
        }
        public ObservableCollection<Seat> Waits
        {
            get { return wait; }
            set
            {
                SetProperty(ref wait, value);
            }
        }
        public ObservableCollection<RoomQueueData> Orders
        {
            get { return order; }
            set
            {
                SetProperty(ref order, value);
            }
        }
        public UserInfoDB UserData
        {
            get { return userdata; }
            set
            {
                SetProperty(ref userdata, value);
            }
        }
        public Command ShowUserCard { get { return showUserCard; } }
        #region 点击事件，点击头像弹出用户卡片
        /// <summary>
        /// s must be the text of an integer, since int.Parse throws otherwise. A card opens only
        /// for a positive id, and this view model is passed to the card.
        /// </summary>
        public void OnUserTabpped(object s)
        {
            if (s != null && int.Parse(s.ToString()) > 0)
            {
                new CardPopPage(int.Parse(s.ToString()), this).PopUserCard();
            }
        }
        #endregion
        public List<string> Speakers
        {
            get { return _speakers; }
            set
            {
                SetProperty(ref _speakers, value);

            }
        }

        public List<EmojiList> EmojiList { get; private set; }
        public List<EmojiCustomList> EmojiListCustom { get; private set; }
        public ObservableCollection<MessageBody> MarqueeSource
        {
            get { return marqueeSource; }
            set
            {
                SetProperty(ref marqueeSource, value);
            }
        }
        public Command SetMarqueeCommand { get; set; }
        #region 短信息
        public ObservableCollection<MessageBody> marqueeSource = new ObservableCollection<MessageBody>();
        #endregion
        #endregion

        public ObservableCollection<OrderChatMessageViewModel> ChatMessages { get; private set; } = new ObservableCollection<OrderChatMessageViewModel>();
        public ObservableCollection<RoomQueueData> ChatsPicker { get; private set; } = new ObservableCollection<RoomQueueData>();

        private string _OutgoingText = string.Empty;

        /// <summary>
        /// InfoPage must be a SystemOrdersPage or null. The page callbacks below all use ?. so a
        /// null page just skips scrolling and refresh feedback.
        /// </summary>
        public SystemOrderViewModel(string title = null, object InfoPage = null)
        {
            Title = title;
            this.InfoPage = (SystemOrdersPage)InfoPage;

            getRoomQueueCommand = new Command(async () => await ExecuteRoomSystemQueueCommand());
            sendSystemOrderAsyncCommand = new Command(async (object agr) => await ExecuteSendSystemOrderAsyncCommand(agr));
            selectedCommand = new Command<int>(ExecuteSelectedCommand);
            
            leaveRoomCommand = new Command(async (object agr) => await ExecuteLeaveRoomCommand((int)agr));
            // Room starts as an empty RoomData so RefreshQueue and the commands can read
            // Room.room_id before any data arrives.
            Room = new RoomData();

            Seats = new ObservableCollection<Seat>();
            // Seat indexes start at 1, so a queue entry with position 0 matches no seat and counts
            // as waiting. The eight seats, two selected slots and eight waiting slots fix how many
            // users each area can show.
            for (int i = 1; i <= 8; i++)
            {
                Seats.Add(new Seat { index = i, user = null });
            }
            Selecteds = new ObservableCollection<Seat>();
            for (int i = 1; i <= 2; i++)
            {
                Selecteds.Add(new Seat { index = i, user = null });
            }
            Waits = new ObservableCollection<Seat>();
            for (int i = 1; i <= 8; i++)
            {
                Waits.Add(new Seat { index = i, user = null });
            }
            Orders = new ObservableCollection<RoomQueueData>();
            sqlDB = new SqlDB();
            UserData = sqlDB.GetUserInfo();
            showUserCard = new Xamarin.Forms.Command(OnUserTabpped);
            Speakers = new List<string>();
            var emoji = new Emoji();
            EmojiList = emoji.Emojis;
            EmojiListCustom = emoji.EmojisCustom;
            SetMarqueeCommand = new Command(async (arg) => await SetMarqueeSources(arg));
            _agoraRTMService = AgoraServiceRTM.Current;
        }

        #region 異步指令
        /// <summary>
        /// 財神爺離開飛機場，並給予飛機場ID，有，離開指定飛機場
        /// </summary>
        /// <param name="user_id"></param>
        /// <returns></returns>
        private async Task<bool> ExecuteLeaveRoomCommand(int user_id = 0)
        {
            // Every room command returns at once while another holds IsBusy, so the leave request
            // is dropped rather than queued.
            if (IsBusy)
                return false;

            IsBusy = true;
            bool return_value = false;

            try
            {
                // A room_id of 0 still sends the leave request, unlike ExecuteSelectedCommand,
                // which needs a positive id.
                if (Room.room_id >= 0)
                {
                    return_value = await DataStore.LeaveSystemRoomAsync(Room.room_id, user_id);
                }

            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
            // The queue is reloaded after leaving, once IsBusy is cleared.
            if (Room.room_id >= 0)
                getRoomQueueCommand.Execute(false);
            // The result is false when the call was dropped as busy, when the service threw, since
            // the empty catch swallows the exception, or when the service reported false.
            return return_value;
        }

        /// <summary>
        /// 執行取得飛機場佇列，
        /// </summary>
        /// <returns></returns>
        private async Task ExecuteRoomSystemQueueCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                object room_data = new object();
                // The fetch needs no room id. Only a non-null result replaces the room, so a
                // failed fetch leaves the seats as they were.
                room_data = await DataStore.GetSystemRoomQueueAsync(true);
                if (room_data != null)
                {
                    RefreshQueue((RoomData)room_data);
                    // Sent after RefreshQueue so any "GetTitle" subscriber reads the updated room
                    // from this view model.
                    MessagingCenter.Send(this, "GetTitle", this);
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
        /// async void, so callers cannot await it. An exception is caught here, and IsBusy is
        /// always cleared in finally.
        /// </summary>
        async void ExecuteSelectedCommand(int user_id)
        {
            if (IsBusy)
                return;
            IsBusy = true;

            try
            {
                // Selection needs a positive room id; with the empty initial RoomData the call is
                // skipped.
                if (Room.room_id > 0)
                {

                    RoomData room_data = await DataStore.SystemSelectedAsync(Room.room_id, user_id, true);
                    if (room_data != null)
                    {
                        RefreshQueue(room_data);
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
        /// datas must be a Dictionary&lt;string, string&gt;, or the cast throws and the empty catch
        /// drops the request.
        /// </summary>
        private async Task ExecuteSendSystemOrderAsyncCommand(object datas)
        {
            if (IsBusy)
                return;
            IsBusy = true;

            try
            {
                object room_data = new object();
                string Hpid = "0";
                string SerarchRange_Min = "";
                string SerarchRange_Max = "";
                string Hdps = "";
                string Sex = "0";
                string Refresh = "";
                string Desc = "";
                Dictionary<string, string> datasC = (Dictionary<string, string>)datas;
                // TryGetValue writes null into the variable when a key is missing, so the initial
                // values such as "0" do not survive a missing key. The id is read from the "Hbid"
                // key.
                datasC.TryGetValue("Hbid", out Hpid);
                datasC.TryGetValue("Hdps", out Hdps);
                datasC.TryGetValue("Sex", out Sex);
                datasC.TryGetValue("SerarchRange_Max", out SerarchRange_Max);
                datasC.TryGetValue("SerarchRange_Min", out SerarchRange_Min);
                datasC.TryGetValue("Desc", out Desc);
                datasC.TryGetValue("Refresh", out Refresh);
                // Sex, SerarchRange_Min and SerarchRange_Max must be present and numeric.
                // int.Parse throws on null or other text, and the catch then drops the request
                // before anything is sent.
                room_data = await DataStore.SendSystemOrderAsync(Room.room_id, Hpid, Hdps, int.Parse(SerarchRange_Min), int.Parse(SerarchRange_Max), int.Parse(Sex), Refresh, Desc, true);
                if (room_data != null)
                {
                    RefreshQueue((RoomData)room_data);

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
        /// 根據當前專機場訊息來決定隊列
        /// </summary>
        private void RefreshQueue(RoomData items)
        {
            // A refresh is skipped when Equals reports the same room, which is reference identity
            // unless RoomData overrides Equals.
            if ((Room.Equals(items)))
            {
                return;
            }
            // This assignment runs the Room setter, which unsubscribes the old queue's chat pairs
            // and subscribes the new ones before any seat is rebuilt.
            Room = items;
            Settings.HasSystemRoom = Room.room_id;
            ObservableCollection<RoomQueueData> tmp = new ObservableCollection<RoomQueueData>();
            // items.queue must not be null, or the foreach throws. Every caller runs this inside a
            // try with an empty catch, so the refresh would stop part way.
            foreach (RoomQueueData model in items.queue)
            {
                tmp.Add(model);
            }
            RoomQueue = new ObservableCollection<RoomQueueData>(tmp);
            tmp.Clear();
            // RoomQueue is filled before BossInfo is set, so a first history load started by the
            // BossInfo setter can resolve chat partners against the new queue.
            BossInfo = items.boss;
            // The copy holds the same Seat objects, so setting m.user updates them in place.
            // Wrapping them in a new collection is what makes SetProperty raise a change. For
            // example, an entry with position 3 fills the seat with index 3, and when two entries
            // share a position, FirstOrDefault keeps the first.
            ObservableCollection<Seat> s_tmp = new ObservableCollection<Seat>(Seats);
            s_tmp.ForEach(delegate (Seat m)
            {
                var result = RoomQueue.FirstOrDefault((n) => n.position == m.index);
                if (result != null)
                {
                    m.user = result;
                }
                else
                {
                    m.user = null;
                }
            });
            Seats = new ObservableCollection<Seat>(s_tmp);
            s_tmp.Clear();
            ObservableCollection<Seat> s2_tmp = new ObservableCollection<Seat>(Selecteds);
            s2_tmp.ForEach(delegate (Seat m)
            {
                // Works like the seat pass but matches selected_position against slot indexes 1
                // and 2; an entry whose selected_position is outside that range is not shown here.
                var result = RoomQueue.FirstOrDefault((n) => n.selected_position == m.index);
                if (result != null)
                {
                    m.user = result;
                }
                else
                {
                    m.user = null;
                }
            });
            Selecteds = new ObservableCollection<Seat>(s2_tmp);
            s2_tmp.Clear();
            ObservableCollection<Seat> Wait_tem = new ObservableCollection<Seat>(Waits);
            int index = 0;
            // All waiting slots are cleared first because they are filled by order of arrival, not
            // matched by index.
            Wait_tem.ForEach(m => m.user = null);
            // Waiting users are those with neither a seat nor a selected slot and a positive
            // user_id, placed in queue order. The same user_id is placed once, and users past the
            // eighth are not shown. For example, the queue A(0,0), B(pos 2), C(0,0), A(0,0) gives
            // Waits[0]=A and Waits[1]=C.
            RoomQueue.ForEach(delegate (RoomQueueData n)
            {
                if (n.position == 0 && n.selected_position == 0 && n.user_id > 0)
                {
                    var tmp_result = Wait_tem.FirstOrDefault((m) => m.user != null && m.user.user_id == n.user_id);
                    if (tmp_result == null && index < Wait_tem.Count)
                    {
                        Wait_tem[index].user = n;
                        index++;
                    }
                }
            });
            Waits = new ObservableCollection<Seat>(Wait_tem);
            Wait_tem.Clear();

            // Orders holds every real user, those with selected_position 2 before 1 before 0, and
            // within each group the higher seat position first. For example, (sel 0, pos 5), (sel
            // 1, pos 0) and (sel 0, pos 0) are ordered (sel 1, pos 0), (sel 0, pos 5), (sel 0, pos
            // 0).
            Orders = new ObservableCollection<RoomQueueData>(RoomQueue.Where(m => m.user_id > 0).OrderByDescending(m => m.selected_position).ThenByDescending(m => m.position));
        }
        #endregion

        /// <summary>
        /// Both properties build a new Command on every read. Executing one just starts its async
        /// method without awaiting it.
        /// </summary>
        public ICommand LoadMessageCommand => new Command(async (arg) => await LoadOrderChatMessageFromClient());
        public ICommand ReceiveLatestMessageCommand => new Command(async (arg) => await ReceiveOrderChatLatestMessage((Message)arg));

        void ScrollTo()
        {
            InfoPage?.ScrollTo(null);
        }

        void EndRefreshing()
        {
            InfoPage?.EndRefreshing();
        }
        void EndRefreshed()
        {
            InfoPage?.EndRefreshed();
        }

        void ToLogin()
        {
            InfoPage?.ToLogin();
        }

        public string OutGoingText
        {
            get => _OutgoingText;
            set => SetProperty(ref _OutgoingText, value);
        }

        public RoomQueueData PickerSelectedItem
        {
            get { return _PickerSelectedItem; }
            set { SetProperty(ref _PickerSelectedItem, value); }
        }

        /// <summary>
        /// arg, when given, replaces OutGoingText as the message body. The message goes from the
        /// boss (MyId) to the partner picked in PickerSelectedItem.
        /// </summary>
        public ICommand SendCommand => new Command(arg =>
        {
         
            var userId = MyId;

            var chat =PickerSelectedItem;
            // Without a picked partner or a known boss, a toast is shown and nothing is sent.
            if (chat == null || userId <= 0)
            {
                CrossToastPopUp.Current.ShowToastMessage("请选择对谁说");
                return;
            }
            // An empty text with no arg sends nothing.
            if (string.IsNullOrEmpty(OutGoingText) && arg == null)
            {
                return;
            }

            //如果有图文混合的情形
            if (arg != null)
            {
                OutGoingText = arg.ToString();

            }

            OrderChatMessageViewModel NewModel = new OrderChatMessageViewModel(userId)
            {
                MessageData = OrderChatMessageViewModel.ToMessageData(boss.user_id, boss.nick_name, chat.user_id, chat.nick_name, OutGoingText, boss.avatar_url, chat.avatar_url, new RoleNameplate[] { OrderChatMessageViewModel.ToRoleNameplate(boss), OrderChatMessageViewModel.ToRoleNameplate(chat) })
            };

            NewModel.MessageData.Msg_type = MessageService.MESSAGE_TYPE_CHAT;
            DateTime v_date_time = DateTime.Now.ToLocalTime();
            // Create_time is whole seconds since the Unix epoch, parsed back to Int32 from the
            // helper's result.
            NewModel.MessageData.Create_time = Int32.Parse(Helper.GetUnixTimeFromDateTime(v_date_time).ToString());
            // The room key puts the smaller id first, so both sides agree. For example, boss 12
            // and partner 7 give "7-12".
            NewModel.MessageData.Room = boss.user_id < chat.user_id ? boss.user_id.ToString() + "-" + chat.user_id.ToString() : chat.user_id.ToString() + "-" + boss.user_id.ToString();
            // Runs off the UI thread in order: the local store and list insert finish first, so
            // the server step sees the OrderChatDBId it needs to update or delete the stored copy.
            Task.Run(async () =>
            {
                await SendOrderChatMessageToClient(NewModel);

                await SendOrderChatMessageToServerAsync(NewModel);

            });
        });
        #region 訂閱與取消訂閱
        public void Subcriber(int UserId, int ToUserId)
        {
            // The ids are sorted, so Subcriber(12, 7) and Subcriber(7, 12) build the same key, and
            // Unsubcriber below can rebuild it exactly.
            string key = string.Format("{0}:{1}:{2}", MessageService.MESSAGE_CHAT, Math.Min(UserId, ToUserId), Math.Max(UserId, ToUserId));
            // Each chat message for the pair is handled as an incoming message and then triggers a
            // queue reload, which is dropped if another room command holds IsBusy.
            MessagingCenter.Subscribe<MessageService, MessageData>(this, key, (sender, arg) =>
            {
                ReceiveLatestMessageCommand.Execute(arg);

                getRoomQueueCommand.Execute(false);
            });
        }

        public void Unsubcriber(int UserId, int ToUserId)
        {
            string key = string.Format("{0}:{1}:{2}", MessageService.MESSAGE_CHAT, Math.Min(UserId, ToUserId), Math.Max(UserId, ToUserId));
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, key);
        }

        public void Unsubcriber()
        {
            // Drops every pair subscription of the current queue using the current boss id, the
            // same pairs that the Room setter subscribed.
            Room?.queue?.ForEach(item =>
            {
                if(item.user_id >0 && BossInfo!=null && BossInfo.user_id > 0)
                Unsubcriber(BossInfo.user_id, item.user_id);
            });

        }
        #endregion

        #region 訊息相關

        /// <summary>
        /// 判別消息顯示姓名
        /// </summary>
        private OrderChatMessageViewModel DistinguishMessage(Message Message)
        {
            // Only messages involving MyId are shown. The partner is the sender when the message
            // is addressed to MyId and the recipient otherwise.
            if (MessageService.IsMyMessage(MyId, Message))
            {
                // The partner must still be in RoomQueue. A message with someone no longer queued
                // yields null and is left out of the list.
                RoomQueueData Chat = RoomQueue.Where(Item => Item.user_id == (MessageService.IsToMyMessage(MyId, Message) ? Message.User_id : Message.To_user_id)).FirstOrDefault();
                if (Chat != null)
                {
                    // Nameplates are merged only when the message carries none, using the current
                    // boss and the queue entry.
                    if (!OrderChatMessageViewModel.HaveRoleNameplate(Message))
                    {
                        OrderChatMessageViewModel.MergeRoleNameplate(Message, new RoleNameplate[] { OrderChatMessageViewModel.ToRoleNameplate(boss), OrderChatMessageViewModel.ToRoleNameplate(Chat) });
                    }
                    string Name, ToName;
                    if (MessageService.IsFromMyMessage(MyId, Message))
                    {
                        Name = boss.nick_name;
                        ToName = Chat.nick_name;
                    }
                    else
                    {
                        Name = Chat.nick_name;
                        ToName = boss.nick_name;
                    }
                    return new OrderChatMessageViewModel(MyId)
                    {
                        MessageData = new MessageData(Message) { User_name = Name, To_user_name = ToName }
                    };
                }
            }
            // Null tells callers to skip the message.
            return null; ;
        }

        /// <summary>
        /// 接收最新訊息，如果是發給自己的，加入訊息欄
        /// </summary>
        /// <param name="NewMessage"></param>
        /// <returns></returns>
        private async Task ReceiveOrderChatLatestMessage(Message NewMessage)
        {
            // A message must be a chat message, addressed to MyId and with a partner in the queue
            // before anything is stored or shown.
            if (MessageService.IsChatMessageType(NewMessage))
            {
                if (MessageService.IsToMyMessage(MyId, NewMessage))
                {
                    OrderChatMessageViewModel InfoModel = DistinguishMessage(NewMessage);
                    if (InfoModel != null)
                    {
                        InfoModel.PrivateChatDBId = sqlDB.InsertPrivateChatLatestMessage(NewMessage);
                        // The private chat insert must return a positive id. Otherwise the message
                        // is neither shown nor stored in the order chat nor acknowledged.
                        if (InfoModel.PrivateChatDBId > 0)
                        {
                            // After the read state of that conversation is cleared, the message is
                            // inserted into the list, stored in the order chat, acknowledged to
                            // the server, and then the queue is reloaded on the main thread.
                            await ClearPrivateChatMessageStatus(NewMessage);
                            await AddOrderChatLatestMessageToClient(InfoModel);
                            InfoModel.OrderChatDBId = sqlDB.InsertOrderChatLatestMessage(NewMessage);
                            await new MessageService().FeedbackChatMessageAsync(NewMessage);
                            Device.BeginInvokeOnMainThread(() => {
                                getRoomQueueCommand.Execute(false);
                            });
                        }
                    }
                }
            }
        }

        private async Task ClearPrivateChatMessageStatus(Message Message)
        {
            if (Message != null)
            {

                await Task.Run(() =>
                {
                    // The conversation key comes from the sender and recipient ids and selects
                    // which stored conversation is cleared.
                    string Room = MessageService.GetMessageRoom(Message.User_id, Message.To_user_id);

                    sqlDB?.ClearPrivateChatMessageStatus(Room);

                });
            }
        }
        /// <summary>
        /// 最新消息已讀，但此時已在訂單室，因此需要將訊息插入訊息欄，
        /// 將最新訊息，置入目前為訊息窗格
        /// 需要排序過，到順序相同塞入

        /// </summary>
        /// <param name="InfoModel"></param>
        /// <returns></returns>
        private async Task AddOrderChatLatestMessageToClient(OrderChatMessageViewModel InfoModel)
        {
            if (InfoModel == null || InfoModel.MessageData == null)
            {
                return;
            }
            await Device.InvokeOnMainThreadAsync(() =>
            {
                Message Message = InfoModel.MessageData;
                //找出時間不晚於此訊息的
                IOrderedEnumerable<OrderChatMessageViewModel> vOrderList = ChatMessages.Where(Item => Item.MessageData.Create_time <= Message.Create_time).OrderByDescending(Item => Item.MessageData.Create_time);

                // ChatMessages runs from oldest at index 0 to newest, which is how history loading
                // reads it. The new message goes after the latest entry that is not newer than it;
                // if every entry is newer, it goes to the front.
                if (vOrderList.Count() > 0)
                {
                    // Example with times [10, 20, 30] and a new message at 25: the candidates are
                    // 20 and 10, index is 1, and 20 < 25 inserts at 2, giving [10, 20, 25, 30].
                    int index = ChatMessages.IndexOf(vOrderList.FirstOrDefault());
                    foreach (var Item in vOrderList)
                    {
                        //如果訊息時間相同並且內容相同就捨棄
                        if (Item.MessageData.Create_time == Message.Create_time && Message.EqualsTo(Item.MessageData))
                        {
                            // An entry with the same time and equal content means the message is
                            // already shown, so nothing is inserted.
                            break;
                        }
                        if (Item.MessageData.Create_time < Message.Create_time)
                        {
                            // index still points at the first candidate, so a message whose time
                            // equals that entry's but whose content differs lands just after it.
                            int i = index < 0 ? 0 : ++index;
                            ChatMessages.Insert(i, InfoModel);
                            break;
                        }
                    }
                }
                else
                {
                    //最新訊息
                    ChatMessages.Insert(0, InfoModel);
                }
                ScrollTo();
            });
        }
        /// <summary>
        /// 發送私人訊息至客户端
        /// Send private chat message to client
        /// </summary>
        /// <param name="InfoModel"></param>
        /// <param name="SaveToClientDB"></param>
        /// <returns></returns>
        private async Task SendOrderChatMessageToClient(OrderChatMessageViewModel InfoModel, bool SaveToClientDB = true)
        {
            await Task.Run(() =>
            {
                // With SaveToClientDB the message is written to both the order chat and the
                // private chat stores. Otherwise the caller's OrderChatDBId is used.
                if (InfoModel != null && InfoModel.MessageData != null)
                {
                    MessageData Message = InfoModel.MessageData;
                    if (SaveToClientDB)
                    {
                        InfoModel.OrderChatDBId = sqlDB.InsertOrderChatMessage(Message);
                        InfoModel.PrivateChatDBId = sqlDB.InsertPrivateChatMessage(Message);
                    }
                    // Only a message stored in the order chat, with a positive id, is shown.
                    if (InfoModel.OrderChatDBId > 0)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (InfoModel.MessageData.Create_time > 0)
                            {
                                // A message with the same Create_time and equal content is already
                                // in the list, so this one is not added twice.
                                IEnumerable<OrderChatMessageViewModel> vOrderList = ChatMessages.Where(Item => Item.MessageData.Create_time == Message.Create_time);
                                if (vOrderList != null && vOrderList.Count() > 0)
                                {
                                    foreach (var Item in vOrderList)
                                    {
                                        if (Message.EqualsTo(Item.MessageData))
                                        {
                                            return;
                                        }
                                    }
                                }
                            }
                            // Appending keeps the list ordered from oldest to newest, since a
                            // newly sent message carries the current time.
                            ChatMessages.Add(InfoModel);
                            ScrollTo();
                        });
                    }
                }
            });
        }
        /// <summary>
        /// 發送私人訊息至服務器
        /// </summary>
        /// <param name="NewModel"></param>
        /// <returns></returns>
        private async Task SendOrderChatMessageToServerAsync(OrderChatMessageViewModel NewModel)
        {
            if (NewModel == null || NewModel.MessageData == null)
            {
                return;
            }

            try
            {
                Message Message = NewModel.MessageData;
                // The message is serialized to JSON and Base64 encoded as UTF-8 before going over
                // RTM.
                var v_sign = Helper.EncodeBase64((JsonConvert.SerializeObject(Message)), "utf-8");

                if (_agoraRTMService != null)
                {
                    // The start value only matters if neither send branch runs; both branches
                    // replace it with the service's result.
                    var x = UInt32.Parse("1");
                    if (Message.To_user_id > 0)
                    {
                        x = _agoraRTMService.sendMessageToPeer(UInt32.Parse(Message.To_user_id.ToString()), v_sign);
                    }
                    else
                    {
                        x = _agoraRTMService.sendMessage(v_sign);
                    }
                    // A zero result from the RTM send is treated as success, and only then is the
                    // message posted to the server.
                    if (x == 0)
                    {
                        
                        var messages = await new MessageService().SendPrivateChatMessageAsync(Message);
                        if (messages != null)
                        {
                            // Code -1 sends the user to the login page and returns without
                            // deleting the local copy or marking the message.
                            if (messages.code == -1)
                            {
                                ToLogin();
                                return;
                            }
                            // Code 1 stores the returned users' names and avatars and adopts the
                            // server's Create_time from the first returned message. It then
                            // updates the stored copy, or inserts one if none was stored.
                            if (messages.code == 1)
                            {
                                var v_user = messages.data.users;
                                sqlDB.InsertOrUpdateUserNameAvatar(v_user);
                                var v_messages = messages.data.messages;
                                if (v_messages != null && v_messages.Count > 0)
                                {
                                    var v_message = v_messages.FirstOrDefault();
                                    Message.Create_time = v_message.Create_time;
                                    if (NewModel.OrderChatDBId > 0)
                                    {
                                        sqlDB.UpdateOrderChatMessage(NewModel.OrderChatDBId, Message);
                                    }
                                    else
                                    {
                                        sqlDB.InsertOrderChatMessage(Message);
                                    }
                                }
                                return;
                            }
                        }
                    }
                }
                // Every other outcome ends here: no RTM service, a nonzero send result, a null
                // response or another code. The local copy is deleted and the message is marked
                // with the failure status text.
                if(NewModel.OrderChatDBId>0)
                    sqlDB.DeleteOrderChatMessage(NewModel.OrderChatDBId, NewModel.MessageData);
                NewModel.MessageStatus = "发送失败";
        }
            catch (Exception)
            {
                // A throw anywhere above, including on a reply whose data is missing, gets the
                // same delete and failure status.
                if (NewModel.OrderChatDBId > 0)
                    sqlDB.DeleteOrderChatMessage(NewModel.OrderChatDBId, NewModel.MessageData);
                NewModel.MessageStatus = "发送失败";
            }
        }

        /// <summary>
        /// 訊息Detail
        /// </summary>
        /// <returns></returns>
        private async Task LoadOrderChatMessageFromClient()
        {
            if (Loading)
            {
                return;
            }

            Loading = true;

            await Task.Run(() =>
            {
                try
                {
                    OrderChatMessageViewModel OldestModel = ChatMessages.FirstOrDefault();
                    // The oldest shown message's time is the bound for older history. With an
                    // empty list, Int32.MaxValue lets the store return from the newest stored
                    // message down.
                    int OldestTime = OldestModel != null && OldestModel.MessageData != null ? OldestModel.MessageData.Create_time : Int32.MaxValue;
                    IEnumerable<Message> Messages = sqlDB.GetOrderChatMessageDescending(OldestTime);
                    // With nothing older, the page is told history is finished. The finally block
                    // still ends refreshing and clears Loading.
                    if (Messages == null || Messages.Count() == 0)
                    {
                        EndRefreshed();
                        return;
                    }
                    // Each fetched message is inserted at index 0. Fetched newest first, they end
                    // up oldest first above what was already shown, and messages whose partner is
                    // not in RoomQueue are skipped.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        foreach (Message Message in Messages)
                        {
                            OrderChatMessageViewModel vChatModel = DistinguishMessage(Message);
                            if (vChatModel != null)
                            {
                                ChatMessages.Insert(0, vChatModel);
                            }
                        }
                    });

                }
                catch (Exception)
                {
                }
                finally
                {
                    // Loading is cleared on the main thread, in a callback queued after the
                    // insertion callback, so the next load reads the oldest entry only after this
                    // batch is in the list.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        EndRefreshing();
                        Loading = false;
                    });
                }
            });
        }

        /// <summary>
        /// 清除聊天信息
        /// </summary>

        public void ClearChatMessages()
        {
            // Only the stored order chat is deleted. Messages already in ChatMessages stay on
            // screen.
            sqlDB?.DeleteOrderChatMessage();
        }
        private async Task SetMarqueeSources(object message)
        {
            // message must be a Message, or the cast throws. Its Content is added to the marquee
            // on the main thread.
            var mes = (Message)message;
            Device.BeginInvokeOnMainThread(() =>
            {
                MarqueeSource.Add(mes.Content);
            });
        }

        #endregion
    }
}
