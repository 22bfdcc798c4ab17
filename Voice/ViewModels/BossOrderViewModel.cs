/*
 * Runs a voice order room screen: it loads or creates a room through RoomService, maps the
 * returned queue onto eight seats, two selected slots and eight waiting slots, and sets the local
 * user's type, client role and microphone state on AgoraService. Every room load calls Init to
 * join the voice and message channels, then RefreshQueue to rebuild the derived lists. Later
 * changes arrive as channel join or leave events and as command messages, and these re-run
 * getRoomQueueCommand. Chat goes through SendCommand: the message is shown and stored in the local
 * database, then sent over AgoraServiceRTM and the message service, with timestamps corrected by a
 * server clock offset measured at construction. The inherited IsBusy flag keeps the room commands
 * from overlapping. Mute has two layers: a personal choice saved in Settings.IsMicMute, and
 * AudioMute_GLOBA, which wins whenever it is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Xamarin.Agora.Full.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using Xamarin.Forms.PlatformConfiguration;

namespace Voice.ViewModels
    {
    /// <summary>
    /// IsBusy, Title and SetProperty come from BaseViewModel. IsBusy is the single guard shared by
    /// the room commands below, so a handler that wants a follow-up refresh must clear it before
    /// executing getRoomQueueCommand.
    /// </summary>
    public class BossOrderViewModel : BaseViewModel
        {
        #region 文章模块
        /// <summary>
        /// Room service used for every room request. It is created in the constructor, so all
        /// commands read it without a null check.
        /// </summary>
        public RoomService DataStore;
        public MessageService MessageService;
        #endregion
        #region 文章模块属性

        /// <summary>
        /// Replaced rather than changed in place by RefreshQueue whenever a response carries a
        /// queue. Seats, wait slots, Orders and the chat target picker are all derived from it. A
        /// response with a null queue keeps the earlier entries.
        /// </summary>
        public ObservableCollection<RoomQueueData> RoomQueue { get; set; } = new ObservableCollection<RoomQueueData>();

        private RoomData _Room;
        /// <summary>
        /// The local user as a queue entry. It starts with only user_id from UserData, and
        /// ChatsPickerSelector replaces it with the fuller boss, Cs or queue record whenever the
        /// user appears there, so outgoing messages carry nickname and frame fields. It stays null
        /// without UserData, and then SendCommand does nothing.
        /// </summary>
        private RoomQueueData MyRoomQueueData;
        private uint StreamId;
        /// <summary>
        /// Assigning a different object first calls Unsubcriber for the old room id when it is
        /// positive, then Subcriber for the new id, and only then stores the value. The comparison
        /// is by reference, so a fresh RoomData for the same id still goes through both calls.
        /// </summary>
        public RoomData Room
            {
            get => _Room;
            set
                {
                if (Room != null && Room != value)
                    {
                    int RoomId = Room.room_id;
                    if (RoomId > 0)
                        Unsubcriber(RoomId);
                    }
                if (value != null && value.room_id > 0)
                    Subcriber(value.room_id);

                SetProperty(ref _Room, value);
                }
            }
        public Command getRoomCommand { get; set; }
        public Command getRoomQueueCommand { get; set; }
        public Command inRoomCommand { get; set; }
        public Command leaveRoomCommand { get; set; }
        public Command<int> selectedCommand { get; set; }
        public Command initRoomCommand { get; set; }
        public Command inSeatCommand { get; set; }
        /// <summary>
        /// Room to open. A value of 0 makes the load commands create a room via GetRoomAsync(0);
        /// any other value is copied into Room.room_id and loaded with GetRoomQueueAsync.
        /// </summary>
        public int Room_ID { get; set; }
        private Boss boss;
        private Cs cs;
        private ObservableCollection<Seat> seats;
        private ObservableCollection<Seat> selected;
        private ObservableCollection<Seat> wait;
        private ObservableCollection<RoomQueueData> order;
        private UserInfoDB userdata;
        private Command showUserCard;
        /// <summary>
        /// The page passed to the constructor. Scrolling, refresh-end, login and room-close calls
        /// all go through it with null checks, so the view model still runs without a page.
        /// </summary>
        private BossOrdersPage ClosePage;//关闭链接，清除数据。
        private SqlDB sqlDB { get; set; }
        /// <summary>
        /// Client clock minus server clock in milliseconds. A background task in the constructor
        /// sets it, and it reads 0 until that task finishes. Outgoing timestamps subtract it in
        /// whole seconds: with the client 3,500 ms ahead, 3,500 / 1000 = 3 seconds are removed.
        /// </summary>
        private long ClientTimeSubtractServerTime;
        /// <summary>
        /// Lets only one page of chat history load at a time. It is separate from IsBusy, so
        /// history can load while a room command runs.
        /// </summary>
        private bool Loading;
        public Boss BossInfo
            {
            get { return boss; }
            set
                {
                SetProperty(ref boss, value);
                }
            }

        public Cs CsInfo
            {
            get { return cs; }
            set
                {
                SetProperty(ref cs, value);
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

        public ObservableCollection<Seat> Seats
            {
            get { return seats; }
            set { SetProperty(ref seats, value); }
            }

        public ObservableCollection<Seat> Selecteds
            {
            get { return selected; }
            set { SetProperty(ref selected, value); }
            }

        public ObservableCollection<Seat> Waits
            {
            get { return wait; }
            set { SetProperty(ref wait, value); }
            }

        public ObservableCollection<RoomQueueData> Orders
            {
            get { return order; }
            set { SetProperty(ref order, value); }
            }

        public Command ShowUserCard => showUserCard;

        /// <summary>
        /// Takes the tapped user id as any object whose text parses as an int. Null, or an id of 0
        /// or below, is ignored; text that is not numeric throws from int.Parse.
        /// </summary>
        public void OnUserTabpped(object s)
            {
            if (s == null || int.Parse(s.ToString()) <= 0)
                return;
            CardPopPage _cardPopPage = new CardPopPage(int.Parse(s.ToString()), this);
            _cardPopPage.PopUserCard();
            }

        public Command setAudioMuteCommand { get; set; }
        /// <summary>
        /// Voice channel uids, added by OnUserJoinedChannel and removed by OnDisconnected.
        /// Duplicates are not checked, so a repeated join adds the uid again.
        /// </summary>
        public ObservableCollection<uint> UsersOnCall { get; set; } = new ObservableCollection<uint>();
        private int user_type;

        public int User_Type
            {
            get { return user_type; }
            set
                {
                SetProperty(ref user_type, value);
                }
            }
        public List<EmojiList> EmojiList { get; private set; }
        public List<EmojiCustomList> EmojiListCustom { get; private set; }
        private bool _chat_enable = true;

        private bool isShowGiftBubbleLayoutShow;

        public bool IsShowGiftBubbleLayoutShow
            {
            get { return isShowGiftBubbleLayoutShow; }
            set
                {
                SetProperty(ref isShowGiftBubbleLayoutShow, value);
                }
            }
        /// <summary>
        /// 房间跑马灯
        /// </summary>
        public ObservableCollection<MessageBody> marqueeSource = new ObservableCollection<MessageBody>();
        /// <summary>
        /// Filled only by SetMarqueeSources, on the main thread. Each item is the Content body of a
        /// passed-in message.
        /// </summary>
        public ObservableCollection<MessageBody> MarqueeSource
            {
            get
                {
                return marqueeSource;
                }
            set
                {
                SetProperty(ref marqueeSource, value);
                }
            }
        public Command SetMarqueeCommand { get; set; }
        #endregion

        #region 语音文章构造器
        /// <summary>
        /// Builds every command, the fixed seat slots and the local user record. page must be a
        /// BossOrdersPage or null, because it is cast directly; any other type throws
        /// InvalidCastException.
        /// </summary>
        public BossOrderViewModel(string title = null, object page = null)
            {
            DataStore = new RoomService();
            Title = title;


            // Each command's lambda awaits its work, but Execute returns at once. Callers such as
            // OnUserJoinedChannel and ReceiveCommandLatestMessage therefore do not wait for the
            // reload to finish.
            getRoomCommand = new Command(async () => await ExecuteGetRoomCommand());
            getRoomQueueCommand = new Command(async () => await ExecuteRoomQueueCommand());
            inRoomCommand = new Command(async () => await ExecuteInRoomCommand());
            selectedCommand = new Command<int>(ExecuteSelectedCommand);//on_mic
            // leaveRoomCommand and setAudioMuteCommand both expect a Dictionary<string,int> as
            // their parameter.
            leaveRoomCommand = new Command(async (arg) => await ExecuteLeaveRoomCommand(arg));//off_mic
            inSeatCommand = new Command(async () => await ExecuteInSeatCommand());
            initRoomCommand = new Command(async () => await ExecuteInitRoomCommand());
            setAudioMuteCommand = new Command(async (arg) => await ExecuteSetAudioMuteCommand(arg));
            #region Room基础数据
            // This assignment goes through the Room setter. From here on Room is never null, so
            // the load commands can write Room.room_id before the first response arrives.
            Room = new RoomData();
            EndSessionCommand = new Command(OnEndSession);
            AudioMuteCommand = new Command(OnAudioMute);
            VideoMuteCommand = new Command(OnVideoMute);
            SpeakerCommand = new Command(OnSpeaker);
            SwitchCameraCommand = new Command(SwitchCamera);
            VideoEnableCommand = new Command(EnableVideo);
            #endregion

            #region SeatData 基础数据
            // Slot indexes are 1-based. RefreshQueue matches them against each entry's position
            // for seats 1 to 8 and selected_position for slots 1 and 2. The eight wait slots cap
            // how many waiting users are shown.
            Seats = new ObservableCollection<Seat>();
            for (int i = 1; i <= 8; i++)
                {
                Seats.Add(new Seat() { index = i, user = null });
                }
            Selecteds = new ObservableCollection<Seat>();
            for (int i = 1; i <= 2; i++)
                {
                Selecteds.Add(new Seat() { index = i, user = null });
                }
            Waits = new ObservableCollection<Seat>();
            for (int i = 1; i <= 8; i++)
                {
                Waits.Add(new Seat() { index = i, user = null });
                }
            Orders = new ObservableCollection<RoomQueueData>();
            sqlDB = new SqlDB();
            // UserData is null when the local database has no user record. Init, RefreshQueue, the
            // audio handlers and SendMessage read UserData.user_id directly.
            UserData = sqlDB?.GetUserInfo();
           
            #endregion

            showUserCard = new Command(OnUserTabpped);
            ClosePage = (BossOrdersPage)page;
            // Without UserData, MyRoomQueueData stays null. SendCommand then returns early, and
            // ChatsPickerSelector and DistinguishMessage read it without a check.
            if (UserData != null)
                {
                MyRoomQueueData = new RoomQueueData() { user_id = UserData.user_id };
                }

            MessageService = new MessageService();
            Emoji Emojis = new Emoji();
            EmojiList = Emojis.Emojis;
            EmojiListCustom = Emojis.EmojisCustom;


            #region 跑马灯======================
            SetMarqueeCommand = new Command(async (arg) => await SetMarqueeSources(arg));
            #endregion

            Speakers = new List<string>();
            SpeakersMy = new List<string>();
            // The offset is measured once, off the UI thread, and the task is discarded. Messages
            // built before it completes use an offset of 0, and an exception inside it is never
            // observed here.
            _ = Task.Run(async () =>
                    {
                        long ServerTime = await new MessageService().GetServertime();
                        this.ClientTimeSubtractServerTime = Helper.GetUnixTimeFromDateTimeMilliseconds(DateTime.Now) - ServerTime;
                    });
            }
        #endregion

        #region 数据处理
        /// <summary>
        /// Expects a Dictionary&lt;string,int&gt; with "user_id" and "is_kick"; a missing key reads
        /// as 0. After the server call, the local user ends the voice session if they left or were
        /// kicked themselves; for anyone else the queue is reloaded. The returned bool is the
        /// server result, and it is false when busy or on error.
        /// </summary>
        private async Task<bool> ExecuteLeaveRoomCommand(object paras)//离开队列（mic下麦）
            {
            if (IsBusy)
                return false;
            IsBusy = true;
            bool return_value = false;
            try
                {
                // Only negative ids are turned away here, so a room id of 0 still reaches the
                // server.
                if (Room.room_id >= 0)
                    {
                    int user_id = 0;
                    int is_kick = 0;
                    // Any other parameter type throws here and is caught below, so the command
                    // returns false without contacting the server.
                    Dictionary<string, int> dic = (Dictionary<string, int>)paras;
                    dic.TryGetValue("user_id", out user_id);
                    dic.TryGetValue("is_kick", out is_kick);//0为离开，1为踢人

                    return_value = await DataStore.LeaveRoomQueueAsync(Room.room_id, user_id, is_kick, true);
                    // A self-leave, or a kick aimed at the local user with a positive id, ends the
                    // session instead of reloading a queue the user is no longer in.
                    if (is_kick == 0 && user_id == UserData.user_id)
                        {
                        EndSessionCommand.Execute(false);
                        }
                    else if (is_kick == 1 && user_id == UserData.user_id && user_id > 0)
                        {
                        EndSessionCommand.Execute(false);
                        }
                    else
                        {
                        // IsBusy is cleared first because ExecuteRoomQueueCommand returns at once
                        // while it is set. Without this, the refresh after kicking someone else
                        // would be skipped.
                        IsBusy = false;
                        getRoomQueueCommand.Execute(false);
                        }


                    }
                }
            catch (Exception ex)
                {

                }
            finally
                {
                IsBusy = false;
                }
            return return_value;
            }

        /// <summary>
        /// First room load, which reports its outcome over MessagingCenter. A response is accepted
        /// only when it has a boss. Init then joins the channels, RefreshQueue fills the seats, and
        /// Settings.HasEnjoyRoom remembers the room id. Unlike the other loads, it does not check
        /// IsBusy before starting, though it sets and clears the flag.
        /// </summary>
        public async Task<bool> ExecuteInitRoomCommand()
            {
            IsBusy = true;
            try
                {
                object model;
                if (Room_ID == 0)
                    {//创建并加入
                    // On the create path, a result without a boss falls through to return false.
                    // It sends no ROOM_IS_NULL and leaves HasEnjoyRoom as it was.
                    model = await DataStore.GetRoomAsync(0);
                    if (model != null && ((RoomData)model).boss != null)
                        {
                        Room = (RoomData)model;
                        // Init runs before RefreshQueue, so the client role Init sets uses the
                        // User_Type from the previous refresh: None on a first load, which gives
                        // role 2. RefreshQueue then raises the boss, the Cs and queued users to
                        // role 1.
                        Init();
                        RefreshQueue((RoomData)model);
                        Settings.HasEnjoyRoom = Room.room_id;
                        MessagingCenter.Send(this, "ROOM_IS_READY");//主题房间已就绪
                        MessagingCenter.Send(this, "ROOM_IS_CREATED", Room.room_id); //可以通知大厅显示房间图标
                        return true;
                        }
                    }
                else
                    {
                    Room.room_id = Room_ID;
                    model = await DataStore.GetRoomQueueAsync(Room.room_id, true);
                    if (model != null && ((RoomData)model).boss != null)
                        {
                        Room = (RoomData)model;
                        Init();
                        RefreshQueue((RoomData)model);
                        Settings.HasEnjoyRoom = Room.room_id;
                        MessagingCenter.Send(this, "ROOM_IS_READY");//主题房间已就绪
                        return true;
                        }
                    else
                        {
                        // A failed lookup of an existing room clears the remembered room and sends
                        // ROOM_IS_NULL. The catch below does the same for exceptions on either
                        // path.
                        Settings.HasEnjoyRoom = 0;
                        MessagingCenter.Send(this, "ROOM_IS_NULL");
                        return false;
                        }
                    }
                }
            catch (Exception ex)
                {
                Settings.HasEnjoyRoom = 0;
                MessagingCenter.Send(this, "ROOM_IS_NULL");

                }
            finally
                {
                IsBusy = false;
                }
            return false;
            }
        /// <summary>
        /// Same load as ExecuteInitRoomCommand, but guarded by IsBusy, silent on MessagingCenter,
        /// and accepting any non-null response whether or not it has a boss. Exceptions leave
        /// HasEnjoyRoom unchanged.
        /// </summary>
        async Task ExecuteGetRoomCommand()
            {
            if (IsBusy)
                return;
            IsBusy = true;
            try
                {
                object model;
                if (Room_ID == 0)
                    {//创建并加入
                    model = await DataStore.GetRoomAsync(0);
                    }
                else
                    {
                    Room.room_id = Room_ID;
                    model = await DataStore.GetRoomQueueAsync(Room.room_id, true);
                    }
                if (model != null)
                    {
                    Room = (RoomData)model;
                    Init();
                    RefreshQueue((RoomData)model);
                    Settings.HasEnjoyRoom = Room.room_id;
                    }
                else
                    {
                    Settings.HasEnjoyRoom = 0;
                    }
                }
            catch (Exception ex)
                {

                }
            finally
                {
                IsBusy = false;
                }
            }

        /// <summary>
        /// Reloads the current Room.room_id. It is the common refresh after joins, leaves, kicks
        /// and commands. It does not call Init, so channel membership stays as it is.
        /// </summary>
        async Task ExecuteRoomQueueCommand()
            {

            if (IsBusy)
                return;
            IsBusy = true;
            try
                {
                RoomData model = await DataStore.GetRoomQueueAsync(Room.room_id, true);
                if (model != null)
                    {
                    Room = model;
                    // A Cs with a positive id but an empty or null queue is taken as the end of
                    // the room. The page is asked to close and ROOM_IS_READY is sent, and
                    // RefreshQueue still runs on the same data.
                    if (model.cs != null
                        && model.cs.user_id > 0
                        && (model.queue == null || model.queue.Count == 0))
                        {
                        //房间解散。
                        this.ClosePage?.ClosePushModelPage();
                        MessagingCenter.Send(this, "ROOM_IS_READY");
                        }


                    RefreshQueue(model);
                    IsBusy = false;
                    }
                }
            catch (Exception ex)
                {

                }
            finally
                {
                IsBusy = false;
                }
            }
        /// <summary>
        /// Has no IsBusy guard, so it can overlap other room commands. A successful join re-runs
        /// Init, which re-attaches the channel handlers and joins the room's channels, before the
        /// seats refresh.
        /// </summary>
        async Task ExecuteInRoomCommand()//加入队列（伪）
            {
            try
                {
                RoomData model = await DataStore.InRoomQueueAsync(Room.room_id, true);
                if (model != null)
                    {
                    Room = model;
                    Init();
                    RefreshQueue(model);
                    }
                }
            catch (Exception ex)
                {

                }
            }

        /// <summary>
        /// async void, so callers cannot await it; exceptions end in the catch. It requires a
        /// positive room id and applies only a response that carries a queue.
        /// </summary>
        async void ExecuteSelectedCommand(int user_id)//上麦
            {
            if (IsBusy)
                return;
            IsBusy = true;
            try
                {
                if (Room.room_id > 0)
                    {
                    RoomData model = await DataStore.SelectedAsync(Room.room_id, user_id, true);
                    if (model != null && model.queue != null)
                        {
                        Room = model;
                        RefreshQueue(model);
                        }
                    }
                }
            catch (Exception ex)
                {

                }
            finally
                {
                IsBusy = false;
                }
            }

        /// <summary>
        /// Asks the server for a seat for the local user. A non-null response replaces Room and
        /// refreshes the lists; a null one changes nothing.
        /// </summary>
        async Task ExecuteInSeatCommand()//抢麦
            {
            if (IsBusy)
                return;
            IsBusy = true;
            try
                {
                RoomData model = await DataStore.GetInSeatAsync(Room.room_id, true);
                if (model != null)
                    {
                    Room = model;
                    RefreshQueue(model);
                    }
                }
            catch (Exception ex)
                {

                }
            finally
                {
                IsBusy = false;
                }
            }
        #endregion

        /// <summary>
        /// 刷新队列。
        /// </summary>
        /// <param name="items"></param>
        private void RefreshQueue(RoomData items)
            {
            // Rebuilds every derived list from items: seats by position, selected slots by
            // selected_position, and wait slots from entries with neither. It then sets the local
            // user's type, client role and mute state, the sorted Orders list and the chat target
            // picker. The dissolved-room check reads Room, which every caller assigns to the same
            // data just before.
            System.Console.WriteLine("|RefreshQueue|");
            //房间已经被解散
            if (Room.boss == null && Room.cs == null)
                {
                Settings.HasEnjoyRoom = 0;
                MessagingCenter.Send(this, "ROOM_IS_NULL");
                return;
                }

            // With a null queue, the lists below are rebuilt from the earlier RoomQueue entries.
            if (items.queue != null)
                {
                RoomQueue = new ObservableCollection<RoomQueueData>(items.queue);
                }

            BossInfo = items.boss;
            CsInfo = items.cs;

            //更新座位
            ObservableCollection<Seat> Seat_tem = new ObservableCollection<Seat>(Seats);
            // The temporary collection holds the same Seat objects as Seats, so setting m.user
            // changes those objects. Assigning a new collection to Seats raises a change
            // notification, and clearing Seat_tem afterwards leaves Seats untouched. Example: an
            // entry with position 3 lands in the third slot, whose index is 3, and gets role 2.
            Seat_tem.ForEach(m =>
            {
                RoomQueueData UserTem = RoomQueue.FirstOrDefault(n => n.position == m.index);
                if (UserTem != null)
                    {
                    // Role 2 marks seated entries and 4 marks selected ones. Orders sorts on this
                    // value, so seated users come before selected ones.
                    UserTem.role = 2;
                    m.user = UserTem;
                    }
                else
                    m.user = null;
            });
            Seats = new ObservableCollection<Seat>(Seat_tem);
            Seat_tem.Clear();

            //更新多麦位
            ObservableCollection<Seat> Selected_tem = new ObservableCollection<Seat>(Selecteds);
            // Selected slots are matched the same way, on selected_position. An entry that has
            // both a seat and a selected slot ends with role 4, because this pass runs second.
            Selected_tem.ForEach(m =>
            {
                RoomQueueData UserTem = RoomQueue.FirstOrDefault(n => n.selected_position == m.index);
                if (UserTem != null)
                    {
                    UserTem.role = 4;
                    m.user = UserTem;
                    }
                else
                    m.user = null;
            });
            Selecteds = new ObservableCollection<Seat>(Selected_tem);
            Selected_tem.Clear();


            //更新待麦列表 
            ObservableCollection<Seat> Wait_tem = new ObservableCollection<Seat>(Waits);
            // All wait slots are emptied first, then filled in queue order by entries with no
            // seat, no selected slot and a positive user_id; a user already placed is skipped.
            // Example: a queue of A (0,0), B (position 3), C (0,0) gives wait slot 1 = A and slot
            // 2 = C. A ninth waiting user is not shown, because index stops at Wait_tem.Count.
            Wait_tem.ForEach(m => m.user = null);
            int index = 0;
            RoomQueue.ForEach(n =>
            {
                if (n.position == 0 && n.selected_position == 0 && n.user_id > 0)
                    {
                    Seat UserTem = Wait_tem.FirstOrDefault(m => m.user != null && m.user.user_id == n.user_id);
                    if (UserTem == null && index < Wait_tem.Count)
                        {
                        Wait_tem[index].user = n;
                        index++;
                        }
                    }
            });
            Waits = new ObservableCollection<Seat>(Wait_tem);
            Wait_tem.Clear();

            //当Cs不在房间时，清空聊天记录
            if (CsInfo != null
                && CsInfo.user_id <= 0)
                {
                // Calls the parameterless DeleteOrderChatMessage on the local database whenever
                // the Cs record has no positive user id. ChatMessages on screen is not touched.
                ClearChatMessages();
                }
            //更新当前用户在麦序中的身份
            User_Type = (int)AgoraUserTypes.None;//默认正常用户,2没上麦
            if (CsInfo != null && CsInfo.user_id == UserData.user_id)
                {
                User_Type = (int)AgoraUserTypes.Cs;//客服上麦
                SetClientRole(1);//自己发布
                }
            else if (BossInfo != null && BossInfo.user_id == UserData.user_id)
                {
                User_Type = (int)AgoraUserTypes.Boss;
                SetClientRole(1);
                //房主音频全局静音时，禁用房主的音频订阅
                if (BossInfo.audiomute_globa != 1)
                    {
                    // Only an audiomute_globa value of exactly 1 counts as muted. In the unmuted
                    // boss case, the engine call is left to InitAudioMute below.
                    AudioMute_GLOBA = false;
                    }
                else
                    {
                    AudioMute_GLOBA = true;
                    AgoraService.Current?.SetAudioMute(true);
                    }

                }
            else
                {
                Chat_Enable = Room.chat_enable == 1 ? true : false;

                //用户静音设置
                var _user = RoomQueue.FirstOrDefault(n => n.user_id == UserData.user_id);
                // Any queue entry counts, including waiting ones. A user who only waits in line
                // therefore also gets OnMic and client role 1.
                if (_user != null)
                    {
                    User_Type = (int)AgoraUserTypes.OnMic;
                    SetClientRole(1);

                    if (_user.audiomute_globa != 1)
                        {
                        AudioMute_GLOBA = false;
                        AgoraService.Current?.SetAudioMute(false);
                        }
                    else
                        {
                        AudioMute_GLOBA = true;
                        AgoraService.Current?.SetAudioMute(true);
                        }

                    }
                }

            // Applies the final mute: AudioMute_GLOBA if set, otherwise the saved personal choice
            // from Settings.IsMicMute.
            InitAudioMute();

            // Only seated or selected entries go into Orders, sorted by role, then
            // selected_position, then position. Example: seat 3 (role 2), seat 1 (role 2) and
            // selected 2 (role 4) come out as seat 1, seat 3, selected 2.
            IOrderedEnumerable<RoomQueueData> roomQueue = RoomQueue.Where(m => m != null && (m.position > 0 || m.selected_position > 0)).OrderBy(m => m.role).ThenBy(m => m.selected_position).ThenBy(m => m.position);
            Orders.Clear();
            Orders = new ObservableCollection<RoomQueueData>(roomQueue);

            // ChatsPicker is rebuilt on the main thread because RefreshQueue can also be reached
            // from code started inside Task.Run, such as ReceiveCommandLatestMessage.
            Device.BeginInvokeOnMainThread(() =>
            {
                ChatsPickerSelector();
            });
            }
        /// <summary>
        /// 刷新聊天对象列表
        /// </summary>
        private void ChatsPickerSelector()
            {
            // Lists who the local user can address: the boss, the Cs, then seated and selected
            // queue entries by selected_position and position, with an everyone entry (user_id 0)
            // put first. When the local user turns up in any of these sources, that record
            // replaces MyRoomQueueData instead of being listed, so the last match wins.
            // MyRoomQueueData must already be set.
            ChatsPicker.Clear();
            int MyId = MyRoomQueueData.user_id;
            if (BossInfo != null && BossInfo.user_id > 0)
                {
                RoomQueueData NewData = ToRoomQueueData(BossInfo);
                if (MyId != BossInfo.user_id)
                    {
                    ChatsPicker.Add(NewData);
                    }
                else
                    {
                    MyRoomQueueData = NewData;
                    }
                }
            if (CsInfo != null && CsInfo.user_id > 0)
                {
                RoomQueueData NewData = ToRoomQueueData(CsInfo);
                if (MyId != CsInfo.user_id)
                    {
                    ChatsPicker.Add(NewData);
                    }
                else
                    {
                    MyRoomQueueData = NewData;
                    }
                }

            RoomQueue.Where(Data => Data.position != 0 || Data.selected_position != 0).OrderBy(Data => Data.selected_position).ThenBy(Data => Data.position).ForEach(Item =>
            {
                if (Item.user_id != MyId)
                    {
                    ChatsPicker.Add(Item);
                    }
                else
                    {
                    MyRoomQueueData = Item;
                    }
            });
            // Count() is at least 0, so the everyone entry is always at the front. SendCommand
            // broadcasts to the whole channel for this user_id of 0.
            if (ChatsPicker.Count() >= 0)
                {
                ChatsPicker.Insert(0, new RoomQueueData
                    {
                    user_id = 0,
                    nick_name = "所有人"
                    });
                }
            }
        /// <summary>
        /// 把Boss 返回 RoomQueueData
        /// </summary>
        /// <param name="boss"></param>
        /// <returns></returns>
        private RoomQueueData ToRoomQueueData(Boss boss)
            {
            // Copies the profile and decoration fields a chat message needs. Role, positions and
            // mute flags keep their defaults. A null boss gives null.
            if (boss != null)
                {
                return new RoomQueueData
                    {
                    user_id = boss.user_id,
                    nick_name = boss.nick_name,
                    sexuality = boss.sexuality,
                    vip_level = boss.vip_level,
                    voice_uid = boss.voice_uid,
                    avatar_url = boss.avatar_url,
                    head_frame = boss.head_frame,
                    card_frame = boss.card_frame,
                    birthdate = boss.birthdate,
                    enter_frame = boss.enter_frame,
                    pop_back_color = boss.pop_back_color,
                    pop_frame = boss.pop_frame,
                    pop_border_color = boss.pop_border_color,
                    };
                }
            return null;
            }
        /// <summary>
        /// 把Cs 返回 RoomQueueData
        /// </summary>
        /// <param name="cs"></param>
        /// <returns></returns>
        private RoomQueueData ToRoomQueueData(Cs cs)
            {
            // Same copy for the Cs record, with the same null rule.
            if (cs != null)
                {
                return new RoomQueueData
                    {
                    user_id = cs.user_id,
                    nick_name = cs.nick_name,
                    sexuality = cs.sexuality,
                    vip_level = cs.vip_level,
                    voice_uid = cs.voice_uid,
                    avatar_url = cs.avatar_url,
                    head_frame = cs.head_frame,
                    card_frame = cs.card_frame,
                    birthdate = cs.birthdate,
                    enter_frame = cs.enter_frame,
                    pop_back_color = cs.pop_back_color,
                    pop_frame = cs.pop_frame,
                    pop_border_color = cs.pop_border_color,
                    };
                }
            return null;
            }
        #region 基础数据 vircore 
        private List<string> _speakers;

        public List<string> Speakers
            {
            get { return _speakers; }
            set { SetProperty(ref _speakers, value); }
            }

        private List<string> _speakersmy;

        public List<string> SpeakersMy
            {
            get { return _speakersmy; }
            set { SetProperty(ref _speakersmy, value); }
            }
        private bool _isEnded = false;

        private bool _isAudioMute;
        /// <summary>
        /// Room-level mute for the local user. It is set from the server record, the Cs
        /// video-enable event or command messages. While true, it overrides IsAudioMute in
        /// OnAudioMute and InitAudioMute. It is a plain field, so changing it raises no
        /// notification.
        /// </summary>
        public bool AudioMute_GLOBA = false;
        /// <summary>
        /// The personal mute choice. Every set also saves it to Settings.IsMicMute, which
        /// InitAudioMute reads back, so the choice carries over between rooms.
        /// </summary>
        public bool IsAudioMute
            {
            get { return _isAudioMute; }
            set
                {
                SetProperty(ref _isAudioMute, value);
                Settings.IsMicMute = value;
                }
            }

        private bool _isVideoMute;
        public bool IsVideoMute
            {
            get { return _isVideoMute; }
            set { SetProperty(ref _isVideoMute, value); }
            }

        private bool _isSpeakerEnabled;
        public bool IsSpeakerEnabled
            {
            get { return _isSpeakerEnabled; }
            set { SetProperty(ref _isSpeakerEnabled, value); }
            }

        private bool _isCameraSwitched;
        public bool IsCameraSwitched
            {
            get { return _isCameraSwitched; }
            set { SetProperty(ref _isCameraSwitched, value); }
            }
        private bool _isVideoEnable;
        public bool IsVideoEnable
            {
            get { return _isVideoEnable; }
            set { SetProperty(ref _isVideoEnable, value); }
            }
        public bool Chat_Enable
            {
            get { return _chat_enable; }
            set { SetProperty(ref _chat_enable, value); }
            }
        public Command EndSessionCommand { get; }
        public Command AudioMuteCommand { get; }
        public Command VideoMuteCommand { get; }
        public Command SpeakerCommand { get; }
        public Command SwitchCameraCommand { get; }
        public Command VideoEnableCommand { get; }
        #endregion
        #region commands handling
        /// <summary>
        /// The flag flips even when AgoraService.Current is null; only the engine call is skipped.
        /// </summary>
        private void SwitchCamera(object param)
            {
            IsCameraSwitched = !IsCameraSwitched;
            AgoraService.Current?.ToggleCamera();
            }

        /// <summary>
        /// The new IsSpeakerEnabled value is passed unchanged to MuteAllRemoteAudioStreams.
        /// </summary>
        private void OnSpeaker(object param)
            {
            IsSpeakerEnabled = !IsSpeakerEnabled;
            AgoraService.Current?.MuteAllRemoteAudioStreams(IsSpeakerEnabled);
            }

        /// <summary>
        /// Toggles the personal choice, but the engine gets true whenever AudioMute_GLOBA is set.
        /// Example: under a global mute, tapping unmute saves false yet the engine stays muted; the
        /// saved false applies once the global mute lifts and InitAudioMute runs.
        /// </summary>
        private void OnAudioMute(object param)
            {
            IsAudioMute = !IsAudioMute;
            bool value = AudioMute_GLOBA == true ? AudioMute_GLOBA : IsAudioMute;//如果有全局静音，按全局静音来设置，否则，按本人静音状态设置
            AgoraService.Current?.SetAudioMute(value);
            }
        /// <summary>
        /// Reapplies mute after every role or state change. Without a global mute, it also resets
        /// IsAudioMute from Settings.IsMicMute, so the flag and the engine match the saved choice.
        /// </summary>
        private void InitAudioMute()
            {
            if (AudioMute_GLOBA)
                {
                AgoraService.Current?.SetAudioMute(AudioMute_GLOBA);
                }
            else
                {
                IsAudioMute = Settings.IsMicMute;
                AgoraService.Current?.SetAudioMute(IsAudioMute);
                }
            }
        /// <summary>
        /// Only the flag changes; no engine call is made for video mute.
        /// </summary>
        private void OnVideoMute(object param)
            {
            IsVideoMute = !IsVideoMute;
            }

        private void EnableVideo(object param)
            {
            IsVideoEnable = !IsVideoEnable;
            }

        /// <summary>
        /// Detaches every handler Init attached and leaves both the voice and message channels. The
        /// argument is ignored. Each service has its own try, so a failure in the first still lets
        /// the second leave.
        /// </summary>
        private void OnEndSession(object param)
            {
            if (AgoraService.Current != null)
                {
                try
                    {
                    AgoraService.Current.JoinChannelSuccess -= OnJoinChannelSuccess;
                    AgoraService.Current.OnDisconnected -= OnDisconnected;
                    AgoraService.Current.OnNewStream -= OnNewStream;
                    AgoraService.Current.OnInfoUpdate -= OnInfoUpdate;
                    AgoraService.Current.onMuteAudio -= onMuteAudio;
                    AgoraService.Current.onEnableVideo -= onEnableVideo;

                    AgoraService.Current.OnUserJoinedChannel -= OnUserJoinedChannel;
                    AgoraService.Current.onStreamMessageReceive -= onStreamMessageReceive;
                    AgoraService.Current.onConnectionNetWorkStateChanged -= onConnectionNetWorkStateChanged;
                    AgoraService.Current.onAudioVolumeIndication -= onAudioVolumeIndication;
                    AgoraService.Current.onMyAudioVolumeIndication -= onMyAudioVolumeIndication;

                    AgoraService.Current.LeaveChannel();
                    }
                catch (Exception e)
                    {
                    }
                }

            if (AgoraServiceRTM.Current != null)
                {
                try
                    {
                    AgoraServiceRTM.Current.onSendChannelMessageResult -= onSendChannelMessageResult;
                    AgoraServiceRTM.Current.JoinChannelSuccess -= OnJoinRTMChannelSuccess;
                    AgoraServiceRTM.Current.onMessageReceived -= onMessageReceived;
                    AgoraServiceRTM.Current.onSendMessageResult -= onSendMessageResult;

                    AgoraServiceRTM.Current.LeaveChannel();
                    }
                catch (Exception e)
                    {
                    }
                }
            }
        /// <summary>
        /// Joins the voice channel and the message channel named after Room.room_id, with the local
        /// user_id as the voice uid. Room and UserData are read without checks. Each service is
        /// handled only if its Current instance exists.
        /// </summary>
        public void Init()
            {
            _isEnded = false;
            // The named events are passed to Helper.ClearAllEvents before this instance attaches
            // its handlers. Because Init runs on every room load, this step comes before the +=
            // lines, so repeated loads do not leave the same handler attached more than once.
            if (AgoraService.Current != null)
                {
                //清除原来的事件
                Helper.ClearAllEvents(AgoraService.Current, "JoinChannelSuccess");
                Helper.ClearAllEvents(AgoraService.Current, "OnDisconnected");
                Helper.ClearAllEvents(AgoraService.Current, "OnNewStream");
                Helper.ClearAllEvents(AgoraService.Current, "OnInfoUpdate");
                Helper.ClearAllEvents(AgoraService.Current, "onMuteAudio");
                Helper.ClearAllEvents(AgoraService.Current, "onEnableVideo");
                Helper.ClearAllEvents(AgoraService.Current, "OnUserJoinedChannel");
                Helper.ClearAllEvents(AgoraService.Current, "onStreamMessageReceive");
                Helper.ClearAllEvents(AgoraService.Current, "onConnectionNetWorkStateChanged");
                Helper.ClearAllEvents(AgoraService.Current, "onAudioVolumeIndication");
                Helper.ClearAllEvents(AgoraService.Current, "onMyAudioVolumeIndication");
                //初始化事件
                AgoraService.Current.JoinChannelSuccess += OnJoinChannelSuccess;
                AgoraService.Current.OnDisconnected += OnDisconnected;
                AgoraService.Current.OnNewStream += OnNewStream;
                AgoraService.Current.OnInfoUpdate += OnInfoUpdate;
                AgoraService.Current.onMuteAudio += onMuteAudio;
                AgoraService.Current.onEnableVideo += onEnableVideo;

                AgoraService.Current.OnUserJoinedChannel += OnUserJoinedChannel;
                AgoraService.Current.onStreamMessageReceive += onStreamMessageReceive;
                AgoraService.Current.onConnectionNetWorkStateChanged += onConnectionNetWorkStateChanged;
                AgoraService.Current.onAudioVolumeIndication += onAudioVolumeIndication;
                AgoraService.Current.onMyAudioVolumeIndication += onMyAudioVolumeIndication;

                // The first JoinChannel argument is null on Android and an empty string elsewhere,
                // passed as is.
                string StartingPoint = Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.Android
                    ? null
                    : "";
                //Open audio module, turn on audio evaluation
                AgoraService.Current.enableAudioVolumeIndication(500, 1, true);
                // The user id cast to uint is also the uid that onEnableVideo compares with
                // CsInfo.user_id.
                AgoraService.Current.JoinChannel(StartingPoint, Room.room_id.ToString(), (uint)(UserData.user_id));

                //Set the default sound route to the speaker
                AgoraService.Current.SetSpeakerEnabled(true);
                // User_Type here comes from the previous RefreshQueue, because every load calls
                // Init before RefreshQueue.
                if (User_Type == (int)AgoraUserTypes.Boss || User_Type == (int)AgoraUserTypes.Cs)
                    {
                    AgoraService.Current.setClientRole(1);//直播音频互动
                    }
                else
                    {
                    AgoraService.Current.setClientRole(2);//直播音频互动
                    }

                InitAudioMute();


                }
            if (AgoraServiceRTM.Current != null)
                {
                //清除原来的事件
                Helper.ClearAllEvents(AgoraServiceRTM.Current, "onSendChannelMessageResult");
                Helper.ClearAllEvents(AgoraServiceRTM.Current, "JoinChannelSuccess");
                Helper.ClearAllEvents(AgoraServiceRTM.Current, "onMessageReceived");
                Helper.ClearAllEvents(AgoraServiceRTM.Current, "onSendMessageResult");
                //初始化事件 
                AgoraServiceRTM.Current.onSendChannelMessageResult += onSendChannelMessageResult;
                AgoraServiceRTM.Current.JoinChannelSuccess += OnJoinRTMChannelSuccess;
                AgoraServiceRTM.Current.onMessageReceived += onMessageReceived;
                AgoraServiceRTM.Current.onSendMessageResult += onSendMessageResult;
                AgoraServiceRTM.Current.JoinChannel(Room.room_id.ToString());
                }
            }

        /// <summary>
        /// Keeps the local user id in SpeakersMy while the first entry of speakers, trimmed, is
        /// "1", and removes it otherwise. The list is changed in place, so no notification is
        /// raised until onAudioVolumeIndication replaces Speakers.
        /// </summary>
        private void onMyAudioVolumeIndication(List<string> speakers, int totalVolume)
            {
            if (speakers.FindIndex(a => a.Trim() == "1") == 0)
                {
                if (!SpeakersMy.Contains(UserData.user_id.ToString()))
                    SpeakersMy.Add(UserData.user_id.ToString());
                }
            else
                {
                SpeakersMy.Remove(UserData.user_id.ToString());
                }
            }

        /// <summary>
        /// Union drops duplicates, so the local id appears once even if the remote report already
        /// includes it. A new list is assigned each time, which raises a change for the view.
        /// </summary>
        private void onAudioVolumeIndication(List<string> speakers, int totalVolume)
            {
            Speakers = speakers.Union(SpeakersMy).ToList();
            }

        private void onSendChannelMessageResult(uint arg1, int arg2)
            {

            }

        private void onSendMessageResult(uint arg1, int arg2)
            {

            }

        /// <summary>
        /// Decodes a payload from the message channel. Command bodies go to
        /// ReceiveCommandLatestMessage and everything else to ReceiveOrderChatLatestMessage, each
        /// through a Command built on that property read. A null decode is dropped.
        /// </summary>
        private void onMessageReceived(uint arg1, string message, uint servertime)
            {
            MessageData messageBody = MessageService.AssembleXGPushTextMessage(message);
            if (messageBody != null)
                {
                if (messageBody.Content.Type.Equals("BODY_TYPE_COMMAND_MESSAGE"))
                    {
                    ReceiveCommandMessageCommand.Execute(messageBody);
                    }
                else
                    {
                    ReceiveLatestMessageCommand.Execute(messageBody);
                    }

                }
            }

        private void OnJoinRTMChannelSuccess(uint obj)
            {
            }

        private void OnInfoUpdate(string obj)
            {
            }

        private void OnJoinChannelSuccess(uint obj)
            {
            }

        /// <summary>
        /// Each remote join is recorded and triggers a queue reload, so seat changes show up.
        /// </summary>
        private void OnUserJoinedChannel(uint uid, int elapsed)
            {
            UsersOnCall.Add(uid);
            getRoomQueueCommand.Execute(false);
            }

        private void OnNewStream(uint uid, int width = 0, int height = 0)
            {
            }
        private void onMuteAudio(uint uid, bool muted)
            {
            }
        /// <summary>
        /// Works as the Cs mute signal. When the event's uid is the Cs and the local user is
        /// neither boss nor Cs, muted becomes both the global and the personal mute and is applied
        /// at once. BossInfo and UserData must be set whenever a Cs is present.
        /// </summary>
        private void onEnableVideo(uint uid, bool muted)
            {
            if (CsInfo != null)
                {
                if (CsInfo.user_id == uid && UserData.user_id != BossInfo.user_id && UserData.user_id != CsInfo.user_id)
                    {
                    AudioMute_GLOBA = muted;
                    IsAudioMute = muted;
                    AgoraService.Current.SetAudioMute(muted);
                    }
                }
            }
        /// <summary>
        /// Role 1 goes to the boss, the Cs and queued users, and after unmute and seat commands.
        /// Role 2 goes to other users, and after mute, out-of-seat, queue and kick commands.
        /// Nothing happens without an engine.
        /// </summary>
        public void SetClientRole(int role)
            {
            if (AgoraService.Current != null)
                {
                AgoraService.Current.setClientRole(role);
                }
            }
        private void onStreamMessageReceive(uint uid, int streamId, byte[] data)
            {
            }
        private void onConnectionNetWorkStateChanged(string state, string reason)
            {
            // Only a reason string equal to "3" clears Settings.HasEnjoyRoom; other state changes
            // are ignored.
            if (reason == "3")
                {
                //被动离开。 conning, connected, reconnecting, failed, disconnected
                Settings.HasEnjoyRoom = 0;
                }
            }
        /// <summary>
        /// Removes the uid and reloads the queue. Remove does nothing for an unknown uid.
        /// </summary>
        private void OnDisconnected(uint uid)
            {
            UsersOnCall.Remove(uid);
            getRoomQueueCommand.Execute(false);
            }
        #endregion

        #region 聊天相关

        /// <summary>
        /// Each read builds a new Command that pages older history in from the local database.
        /// </summary>
        public ICommand LoadMessageCommand
            {
            get
                {
                return new Command<object>(async (arg) => await LoadOrderChatMessageFromClient());
                }
            }
        /// <summary>
        /// Takes a Message. onMessageReceived passes it the decoded MessageData.
        /// </summary>
        public ICommand ReceiveLatestMessageCommand
            {
            get
                {
                return new Command<Message>(async (arg) => await ReceiveOrderChatLatestMessage(arg));
                }
            }

        public ICommand ReceiveCommandMessageCommand
            {
            get
                {
                return new Command<Message>(async (arg) => await ReceiveCommandLatestMessage(arg));
                }
            }

        /// <summary>
        /// Each helper does nothing when no page was given to the constructor.
        /// </summary>
        private void ScrollTo() => ClosePage?.ScrollTo(null);
        private void EndRefreshing() => ClosePage?.EndRefreshing();
        private void EndRefreshed() => ClosePage?.EndRefreshed();
        private void ToLogin() => ClosePage?.ToLogin();
        /// <summary>
        /// Shown chat, oldest first. New messages are appended at the end, and history pages are
        /// inserted at the top.
        /// </summary>
        public ObservableCollection<OrderChatMessageViewModel> ChatMessages { get; private set; } = new ObservableCollection<OrderChatMessageViewModel>();
        public ObservableCollection<RoomQueueData> ChatsPicker { get; private set; } = new ObservableCollection<RoomQueueData>();
        private string _OutgoingText = string.Empty;
        public string OutGoingText
            {
            get => _OutgoingText;
            set
                {
                SetProperty(ref _OutgoingText, value);
                }
            }
        /// <summary>
        /// Defaults to the everyone target, user_id 0, so messages go to the whole channel until a
        /// user is picked.
        /// </summary>
        private RoomQueueData _PickerSelectedItem = new RoomQueueData() { user_id = 0, nick_name = "所有人" };
        public RoomQueueData PickerSelectedItem
            {
            get => _PickerSelectedItem;
            set
                {
                SetProperty(ref _PickerSelectedItem, value);
                }
            }
        public ICommand SendCommand
            {
            get
                {
                // && binds tighter than ||, so sending stops when there is no text and no body
                // argument, or when MyRoomQueueData is null. A given MessageBody replaces the
                // typed text. A null picker selection falls back to an everyone target.
                return new Command<MessageBody>(arg =>
                {
                    if (string.IsNullOrEmpty(OutGoingText) && arg == null || MyRoomQueueData == null)
                        return;

                    RoomQueueData To_User;
                    if (PickerSelectedItem != null)
                        To_User = PickerSelectedItem;
                    else
                        {
                        To_User = new RoomQueueData();
                        To_User.user_id = 0;
                        To_User.nick_name = "所有人";
                        }

                    MessageBody content = new MessageBody { Content = OutGoingText };
                    if (arg != null)
                        content = arg;

                    // Create_time below is local Unix seconds minus ClientTimeSubtractServerTime /
                    // 1000, each cast to int before subtracting. After a successful send,
                    // SendOrderChatMessageToServerAsync overwrites it with the server's time.
                    MessageData message = new MessageData();

                    // Sender fields come from the queue-derived record when it has a nickname.
                    // Otherwise they come from the stored UserData profile, which is the case
                    // while MyRoomQueueData still holds only the user_id set in the constructor.
                    if (!string.IsNullOrEmpty(MyRoomQueueData.nick_name))
                        {
                        message = new MessageData
                            {
                            User_id = MyRoomQueueData.user_id,
                            User_name = MyRoomQueueData.nick_name,
                            To_user_id = To_User.user_id,
                            To_user_name = To_User.nick_name,
                            Content = content,
                            Msg_type = MessageService.MESSAGE_TYPE_ORDER_CHAT,
                            Room = Room.room_id + "",
                            Vip = MyRoomQueueData.vip_level,
                            Sexuality = MyRoomQueueData.sexuality,
                            Enter_frame = MyRoomQueueData.enter_frame,
                            Pop_frame = MyRoomQueueData.pop_frame,
                            Pop_back_color = MyRoomQueueData.pop_back_color,
                            Pop_border_color = MyRoomQueueData.pop_border_color,
                            Create_time = (int)Helper.GetUnixTimeFromDateTime(DateTime.Now) - (int)(ClientTimeSubtractServerTime / 1000),
                            };
                        }
                    else
                        {
                        message = new MessageData
                            {
                            User_id = MyRoomQueueData.user_id,
                            User_name = this.userdata.nick_name,
                            To_user_id = To_User.user_id,
                            To_user_name = To_User.nick_name,
                            Content = content,
                            Msg_type = MessageService.MESSAGE_TYPE_ORDER_CHAT,
                            Room = Room.room_id + "",
                            Vip = this.userdata.vip_level,
                            Sexuality = this.userdata.sexuality,
                            Enter_frame = this.userdata.enter_frame,
                            Pop_frame = this.userdata.pop_frame,
                            Pop_back_color = this.userdata.pop_back_color,
                            Pop_border_color = this.userdata.pop_border_color,
                            Create_time = (int)Helper.GetUnixTimeFromDateTime(DateTime.Now) - (int)(ClientTimeSubtractServerTime / 1000),
                            };
                        }
                    // Attaches role nameplates for both sender and receiver. The boss and Cs get
                    // theirs from BossInfo and CsInfo, not from the queue record.
                    OrderChatMessageViewModel.MergeRoleNameplate(message, ToRoleNameplate(MyRoomQueueData), ToRoleNameplate(To_User));
                    OrderChatMessageViewModel NewMessage = new OrderChatMessageViewModel(MyRoomQueueData.user_id) { MessageData = message };
                    // The input is cleared before sending. A failed send shows up only through the
                    // message's MessageStatus.
                    OutGoingText = string.Empty;
                    // Number emoji messages go to the server only and are never added to the local
                    // list here. All other messages are shown and stored locally first, then sent.
                    if (content.Type == "BODY_TYPE_NUMBEREMOJI_MESSAGE")
                        {
                        SendOrderNumberEmojiToServerAsync(NewMessage);
                        }
                    else
                        {
                        SendOrderChatMessageToClient(NewMessage);
                        SendOrderChatMessageToServerAsync(NewMessage);
                        }
                });
                }
            }

        /// <summary>
        /// Prefers the boss and Cs records over the queue record for those two users. If BossInfo
        /// or CsInfo is null when reached, the comparison throws and the catch returns null, so the
        /// message gets no nameplate for that side.
        /// </summary>
        private RoleNameplate ToRoleNameplate(RoomQueueData Data)
            {
            if (Data == null)
                    return null;
            try
                {
                if (Data.user_id == BossInfo.user_id)
                    return OrderChatMessageViewModel.ToRoleNameplate(BossInfo);
                else if (Data.user_id == CsInfo.user_id)
                    return OrderChatMessageViewModel.ToRoleNameplate(CsInfo);
                else
                    return OrderChatMessageViewModel.ToRoleNameplate(Data);
                }
            catch (Exception) { }
           
            return null;
            }


        #region 聊天数据的互动
        private void Subcriber(int RoomId)
            {
            }

        private void Unsubcriber(int RoomId)
            {
            }

        /// <summary>
        /// Per-instance cache of database lookups. Only found entries are cached, so an unknown
        /// user is looked up again on every call.
        /// </summary>
        private Dictionary<int, UserNameAvatar> UserNameAvatarDictionary = new Dictionary<int, UserNameAvatar>();

        /// <summary>
        /// Never returns null. An unknown user gets a placeholder that carries only the id.
        /// </summary>
        private UserNameAvatar GetUserNameAvatar(int UserId)
            {
            if (UserNameAvatarDictionary.ContainsKey(UserId))
                return UserNameAvatarDictionary[UserId];
            else
                {
                var UserNameAvatar = sqlDB.GetUserNameAvatar(UserId);
                if (UserNameAvatar != null)
                    {
                    UserNameAvatarDictionary.Add(UserId, UserNameAvatar);
                    return UserNameAvatar;
                    }
                }
            return new UserNameAvatar { id = UserId };
            }

        /// <summary>
        /// The Message must really be a MessageData, because it is cast directly. The result is
        /// built with MyRoomQueueData.user_id, which must be set.
        /// </summary>
        private OrderChatMessageViewModel DistinguishMessage(Message message)
            {
            if (message != null)
                {
                return new OrderChatMessageViewModel(MyRoomQueueData.user_id) { MessageData = (MessageData)message };
                }
            return null;
            }

        /// <summary>
        /// Lobby页面接收到最新消息时，添加到Client页面
        /// </summary>
        /// <param name="message"></param>
        private async Task ReceiveOrderChatLatestMessage(Message message)
            {
            // Filters by room, comparing the room id as text, and hands matching messages to the
            // main thread. There SendOrderChatMessageToClient appends them and also stores them in
            // the local database.
            await Task.Run(() =>
            {
                if (message.Room == (Room.room_id + ""))
                    {
                    var NewMessage = DistinguishMessage(message);
                    if (NewMessage != null)
                        Device.BeginInvokeOnMainThread(() => SendOrderChatMessageToClient(NewMessage));
                    }
            });
            }
        /// <summary>
        /// 添加到Client页面
        /// </summary>
        /// <param name="InfoModel"></param>
        private async Task AddOrderChatLatestMessageToClient(OrderChatMessageViewModel InfoModel)
            {
            // Places a message among the shown ones by Create_time and skips an exact duplicate.
            // Example: times 10, 20, 30 and a new 25 give candidates 20, 10; posi is 1 and 20 <
            // 25, so it goes in at 2. A new 20 that differs from the existing 20 goes in after it.
            // When every shown message is newer, the new one goes to the top.
            if (InfoModel == null
                || InfoModel.MessageData == null)
                return;

            await Task.Run(() =>
            {
                Message Message = InfoModel.MessageData;
                var Items = ChatMessages.Where(Item => Item.MessageData.Create_time <= Message.Create_time).OrderByDescending(Item => Item.MessageData.Create_time);
                if (Items.Count() > 0)
                    {
                    var Item = Items.FirstOrDefault();
                    int posi = ChatMessages.IndexOf(Item);
                    foreach (var Tem in Items)
                        {
                        if (Tem.MessageData.Create_time == Message.Create_time && Message.EqualsTo(Tem.MessageData))
                            {
                            break;
                            }
                        //新消息比当前消息晚时，插入srever的数据(posi + 1)才能使新数据排在老数据的下面
                        if (Tem.MessageData.Create_time < Message.Create_time)
                            {
                            ChatMessages.Insert(((posi < 0 ? 0 : posi + 1)), InfoModel);
                            break;
                            }
                        }
                    }
                else
                    {
                    ChatMessages.Insert(0, InfoModel);
                    }
                ScrollTo();
            });
            }
        /// <summary>
        /// 添加到Client页面
        /// </summary>
        /// <param name="InfoModel"></param>
        private async Task SendOrderChatMessageToClient(OrderChatMessageViewModel InfoModel, bool SaveToClientDB = true)
            {
            // The static lock serializes appends across all instances. With SaveToClientDB true,
            // the message is stored first and its row id kept in OrderChatDBId, which the server
            // send later updates or deletes. The message always goes to the end of ChatMessages.
            // Nothing is awaited, so the method completes synchronously.
            lock (objLobbyLock)
                {
                if (InfoModel != null
                 && InfoModel.MessageData != null)
                    {
                    var Message = InfoModel.MessageData;
                    MessageData NewMessage = new MessageData();
                    NewMessage.Copy(Message);

                    if (SaveToClientDB)
                        {
                        InfoModel.OrderChatDBId = sqlDB.InsertOrderChatMessage(Message);
                        if (InfoModel.OrderChatDBId > 0
                            && InfoModel.MessageData.Create_time > 0)
                            {
                            //取出当前时间的消息数据
                            var Items = ChatMessages.Where(Item => Item.MessageData.Create_time == Message.Create_time);
                            //对比结果中是否已存在
                            if (Items.Count() > 0)
                                {
                                foreach (var Tem in Items)
                                    {
                                    if (Message.EqualsTo(Tem.MessageData))
                                        {
                                        break;
                                        }
                                    }
                                }
                            }
                        }
                    ChatMessages.Add(InfoModel);
                    ScrollTo();

                    //继续处理小喇叭播放
                    if (MessageService.IsChatGiftMessageType(NewMessage))
                        {
                        // Gift-type messages are also published on a room-specific MessagingCenter
                        // key: BODY_TYPE_GIFT_SHOW_MESSAGE_ followed by the room id.
                        MessagingCenter.Send(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_" + Room.room_id, NewMessage);
                        }
                    }
                }
            }

        /// <summary>
        /// 在Lobby页面发送消息到服务器
        /// </summary>
        /// <param name="NewModel"></param>
        private async void SendOrderChatMessageToServerAsync(OrderChatMessageViewModel NewModel)
            {
            // Sends over the message channel first. The message service is called only when the
            // channel send returns 0. Code -1 goes to login and returns. Code 1 saves the returned
            // users and aligns the stored row with the server's Create_time. Every other path,
            // including a failed channel send or a null response, deletes the local row and marks
            // the message failed. An exception skips both outcomes.
            if (NewModel == null
                || NewModel.MessageData == null)
                return;
            try
                {
                Message Message = NewModel.MessageData;
                // The payload is the message's JSON, Base64-encoded as UTF-8, the same format
                // SendMessage uses for commands.
                string jsonString = Helper.EncodeBase64(JsonConvert.SerializeObject(Message), "utf-8");

                //用IM推送聊天消息
                if (AgoraServiceRTM.Current != null)
                    {
                    uint resault = uint.Parse("1");
                    // A positive To_user_id goes to that user alone. The everyone target, 0, goes
                    // to the whole channel.
                    if (Message.To_user_id > 0)
                        resault = AgoraServiceRTM.Current.sendMessageToPeer(uint.Parse(Message.To_user_id.ToString()), jsonString, 0);
                    else
                        resault = AgoraServiceRTM.Current.sendMessage(jsonString);
                    if (resault == 0)
                        {
                        //发送聊天消息
                        //添加聊天消息
                        MessagesDatas Data = await MessageService.SendBossOrderChatMessageAsync(Message);
                        if (Data != null)
                            {
                            //verify token
                            if (Data.code == -1)
                                {
                                ToLogin();
                                return;
                                }
                            //处理
                            else if (Data.code == 1)
                                {
                                IEnumerable<UserNameAvatar> items = Data.data.users;
                                sqlDB.InsertOrUpdateUserNameAvatar(items);
                                IList<Message> Messages = Data.data.messages;
                                if (Messages != null && Messages.Count > 0)
                                    {
                                    Message msg = Messages.FirstOrDefault();
                                    // Only the first returned message is used, and only its
                                    // Create_time. When no row id was kept, the message is
                                    // inserted now instead of updated.
                                    Message.Create_time = msg.Create_time;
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
                if (NewModel.OrderChatDBId > 0)
                    {
                    sqlDB.DeleteOrderChatMessage(NewModel.OrderChatDBId, NewModel.MessageData);
                    }
                NewModel.MessageStatus = "发送失败";
                }
            catch (Exception e)
                {

                }
            }

        /// <summary>
        /// 在Client页面发送数字弹幕消息到服务器
        /// </summary>
        /// <param name="NewModel"></param>
        private async void SendOrderNumberEmojiToServerAsync(OrderChatMessageViewModel NewModel)
            {
            // Sent to the message service only, never over the message channel, and not stored
            // locally. Code 1 means success, -1 sends the user to login, and anything else,
            // including a null response, marks the message failed.
            if (NewModel == null
                || NewModel.MessageData == null)
                return;
            try
                {
                Message Message = NewModel.MessageData;
                string jsonString = Helper.EncodeBase64(JsonConvert.SerializeObject(Message), "utf-8");
                //发送聊天消息
                //添加聊天消息
                MessagesDatas Data = await MessageService.SendNumberMessageAsync(Message);
                if (Data != null)
                    {
                    //verify token
                    if (Data.code == -1)
                        {
                        ToLogin();
                        return;
                        }
                    else if (Data.code == 1)
                        {
                        return;
                        }
                    }
                NewModel.MessageStatus = "发送失败，请重新登录";
                }
            catch (Exception e)
                {

                }
            }

        /// <summary>
        /// 从本地数据库加载更早的聊天消息
        /// </summary>
        private async Task LoadOrderChatMessageFromClient()
            {
            // Pages older history from the local database. The cursor is the first shown message's
            // Create_time, or int.MaxValue when the list is empty, and up to 30 older messages
            // come back newest first. Inserting each at index 0 reverses them to oldest first: 50,
            // 40, 30 end up as 30, 40, 50 above the existing list.
            if (Loading)
                return;
            Loading = true;
            await Task.Run(() =>
            {
                try
                    {
                    var FirstMessage = ChatMessages.FirstOrDefault();
                    int CreateTime = FirstMessage != null && FirstMessage.MessageData != null ? FirstMessage.MessageData.Create_time : int.MaxValue;
                    IEnumerable<Message> Messages = sqlDB.GetOrderChatMessageDescending(CreateTime, 30);
                    if (Messages == null || Messages.Count() == 0)
                        {
                        // EndRefreshed signals that no older messages remain. The finally block
                        // still calls EndRefreshing and resets Loading after this return.
                        EndRefreshed();
                        return;
                        }
                    foreach (var Item in Messages)
                        {
                        var NewMessage = DistinguishMessage(Item);
                        // Each insert is queued to the main thread in loop order, which keeps the
                        // reversal intact.
                        if (NewMessage != null)
                            Device.BeginInvokeOnMainThread(() => ChatMessages.Insert(0, NewMessage));
                        }
                    }
                catch (Exception e)
                    {

                    }
                finally
                    {
                    EndRefreshing();
                    Loading = false;
                    }
            });
            }

        /// <summary>
        /// Calls the parameterless DeleteOrderChatMessage on the local database. RefreshQueue uses
        /// it when the Cs slot has no user. The on-screen list stays as it is.
        /// </summary>
        public void ClearChatMessages()
            {
            sqlDB?.DeleteOrderChatMessage();
            }

        /// <summary>
        /// Acts only on command messages for this room sent by the Cs or by user id 1000. A command
        /// whose To_user_id is 0 or above but not the local id, including 0, only reloads the
        /// queue. Commands for the local user, or with a negative target, are parsed by enum name
        /// and applied. An unknown name returns without a reload; every handled command ends with
        /// one.
        /// </summary>
        private async Task ReceiveCommandLatestMessage(Message Message)
            {
            await Task.Run(() =>
            {
                if (MessageService.IsCommandMessageType(Message))
                    {
                    if (Message.Room == (Room.room_id + ""))
                        {
                        if ((Room.cs == null || Message.User_id != Room.cs.user_id) && !Message.User_id.ToString().Equals("1000"))
                            return;

                        if (Message.To_user_id >= 0 && Message.To_user_id != UserData.user_id) //非特定用户发送的指令，刷新数据
                            {
                            getRoomQueueCommand.Execute(false);
                            return;
                            }
                        if (!Enum.TryParse(Message.Content.Content, out MessageCommandType command))
                            return;
                        switch (command)
                            {
                            // Mute drops the local user to role 2 and mutes the engine. Like the
                            // other cases, it runs only when an engine exists.
                            case MessageCommandType.Mute:
                                if (AgoraService.Current != null)
                                    {
                                    AudioMute_GLOBA = true;
                                    SetClientRole(2);
                                    AgoraService.Current?.SetAudioMute(true);
                                    }
                                break;
                            // UnMute clears the global mute, restores role 1 and reapplies the
                            // saved personal choice.
                            case MessageCommandType.UnMute:
                                if (AgoraService.Current != null)
                                    {
                                    AudioMute_GLOBA = false;
                                    SetClientRole(1);
                                    InitAudioMute();
                                    }
                                break;
                            case MessageCommandType.InSite_Boss:
                                if (AgoraService.Current != null)
                                    {
                                    AudioMute_GLOBA = false;
                                    SetClientRole(1);
                                    InitAudioMute();
                                    }
                                break;
                            // InSite_God first does the same as UnMute, then mutes the engine. The
                            // user speaks from role 1 but stays muted until the next InitAudioMute
                            // or a personal toggle.
                            case MessageCommandType.InSite_God:
                                if (AgoraService.Current != null)
                                    {
                                    AudioMute_GLOBA = false;
                                    SetClientRole(1);
                                    InitAudioMute();
                                    AgoraService.Current?.SetAudioMute(true);
                                    }
                                break;
                            case MessageCommandType.Chat_Enable:
                                Chat_Enable = true;
                                break;
                            case MessageCommandType.Chat_Disable:
                                Chat_Enable = false;
                                break;
                            // OutSite and InQueue set the global mute and role 2 without calling
                            // SetAudioMute. The reload below applies it through InitAudioMute,
                            // unless the reloaded queue record resets AudioMute_GLOBA first.
                            case MessageCommandType.OutSite:
                                if (AgoraService.Current != null)
                                    {
                                    AudioMute_GLOBA = true;
                                    SetClientRole(2);
                                    }
                                break;
                            case MessageCommandType.InQueue:
                                if (AgoraService.Current != null)
                                    {
                                    AudioMute_GLOBA = true;
                                    SetClientRole(2);
                                    }
                                break;
                            // Kick clears all three saved room ids and the saved personal mute. It
                            // ends the session when an engine exists and always sends
                            // ROOM_IS_KICKING. The queue reload after the switch still runs.
                            case MessageCommandType.Kick:
                                Settings.HasSystemRoom = 0;
                                Settings.HasEnjoyRoom = 0;
                                Settings.HasLobbyRoom = 0;
                                Settings.IsMicMute = false;

                                if (AgoraService.Current != null)
                                    {
                                    AudioMute_GLOBA = true;
                                    SetClientRole(2);
                                    EndSessionCommand.Execute(false);
                                    }
                                MessagingCenter.Send(this, "ROOM_IS_KICKING");
                                break;
                            case MessageCommandType.Notice:
                                break;
                            case MessageCommandType.Selected:
                                break;
                            }
                        getRoomQueueCommand.Execute(false);
                        }
                    }
            }).ConfigureAwait(false);
            }

        #endregion

        #endregion
        /// <summary>
        /// 静音处理
        /// </summary>
        /// <param name="paras"></param>
        /// <returns></returns>
        private async Task ExecuteSetAudioMuteCommand(object paras)//MUTE
            {
            // paras must be a Dictionary<string,int>; it is cast outside the try, so another type
            // throws to the caller. TryGetValue leaves a variable at 0 when its key is absent,
            // MuteType included, so without a "MuteType" entry the UnMute command is sent. After a
            // non-null server result, the target is told through a command message.
            int user_id = 0;
            int user_type = 0;
            int MuteType = 1;
            Dictionary<string, int> dic = (Dictionary<string, int>)paras;
            dic.TryGetValue("user_id", out user_id);
            dic.TryGetValue("user_type", out user_type);
            dic.TryGetValue("MuteType", out MuteType);//1静音/开启

            try
                {
                var return_value = await DataStore.SetAudioMuteAsync(Room.room_id, user_id, user_type, MuteType, true);
                if (return_value != null)
                    {
                    if (MuteType == 1)
                        {
                        //设置用户静音
                        sendMessageCommand(user_id, MessageCommandType.Mute);
                        }
                    else
                        {
                        //设置用户开启
                        sendMessageCommand(user_id, MessageCommandType.UnMute);
                        }
                    }
                }
            catch (Exception ex)
                {

                }
            }

        /// <summary>
        /// Each read wraps SendMessage in a new Command.
        /// </summary>
        public ICommand SendCommandMessageCommand
            {
            get
                {
                return new Command<MessageCommand>(async (arg) => await SendMessage(arg));
                }
            }
        //发送命令
        public void sendMessageCommand(int user_id, MessageCommandType commandType)
            {
            // Other clients act on this only when the target is their own id and the sender is the
            // Cs or user id 1000, as checked in ReceiveCommandLatestMessage.
            MessageCommand messageCommand = new MessageCommand { ToUserID = user_id, Command = commandType };
            //发送确认信息
            SendCommandMessageCommand.Execute(messageCommand);
            }

        /// <summary>
        /// 发送指令
        /// </summary>
        /// <param name="command"></param>
        public async Task SendMessage(MessageCommand command)
            {
            // Builds a hidden command message whose body text is the enum name, timestamps it with
            // the server offset, and broadcasts it to the whole channel. Targeting relies on
            // receivers checking To_user_id. Nothing is sent without a message-channel service,
            // and errors are swallowed.
            await Task.Run(() =>
            {
                try
                    {
                    MessageData message = new MessageData
                        {
                        User_id = UserData.user_id,
                        User_name = UserData.nick_name,
                        To_user_id = command.ToUserID,
                        To_user_name = "",
                        Content = new MessageBody { Content = command.Command.ToString(), Type = MessageService.MESSAGE_TYPE_COMMAND_MESSAGE },
                        Msg_type = MessageService.MESSAGE_TYPE_HIDDEN,
                        Room = Room.room_id + "",
                        Create_time = (int)Helper.GetUnixTimeFromDateTime(DateTime.Now) - (int)(ClientTimeSubtractServerTime / 1000),
                        };

                    LobbyChatMessageViewModel NewMessage = new LobbyChatMessageViewModel(UserData.user_id) { MessageData = message };
                    string jsonString = Helper.EncodeBase64(JsonConvert.SerializeObject(NewMessage.MessageData), "utf-8");

                    if (AgoraServiceRTM.Current != null)
                        AgoraServiceRTM.Current.sendMessage(jsonString);
                    }
                catch (Exception e)
                    {

                    }
                });
            }
        #region 跑马灯处理
        /// <summary>
        /// The argument must be a Message. Its Content is appended to MarqueeSource on the main
        /// thread; nothing is awaited.
        /// </summary>
        private async Task SetMarqueeSources(object message)
            {
            Message mes = (Message)message;
            Device.BeginInvokeOnMainThread(() =>
            {
                MarqueeSource.Add(mes.Content);
            });
            }
        #endregion

        /// <summary>
        /// Public way for the page to scroll the chat list through ClosePage.
        /// </summary>
        public void ScrollWPF()
            {
            ScrollTo();
            }
        /// <summary>
        /// Static, so one lock covers SendOrderChatMessageToClient across every instance of this
        /// view model.
        /// </summary>
        static object objLobbyLock = new object();
        }
    }
