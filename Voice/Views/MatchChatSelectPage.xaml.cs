/*
 * Lets the user pick a lobby chat room and share this page's MatchRoom into it as a PK1V1 chat
 * message. The constructor loads the client/server clock offset and the user's id, and OnAppearing
 * asks the view model for the room list. Tapping a room opens a confirm popup. On confirm,
 * SendMessageToRoom joins that room's RTM channel, waits for JoinChannelSuccess through
 * joinChannelTcs, builds the message, fills in names and avatars via DistinguishMessage and
 * GetUserNameAvatar, sends it and leaves the channel. A second popup then either opens
 * MatchChatPage for that room or pops back.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.ViewModels;
using FFImageLoading.Transformations;
using System.CodeDom.Compiler;
using Rg.Plugins.Popup.Extensions;
using Voice.Models;
using Voice.Services;
using Acr.UserDialogs;
using Voice.Helpers;
using System.Linq;
using Newtonsoft.Json;
using Plugins.Toast;
using Xamarin.Agora.Full.Forms;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MatchChatSelectPage : ContentPage
    {
        IUserDialogs Dialogs;
        public MatchRoom matchRoomData;
        public MatchChatSelectViewModel viewModel;
        SqlDB sqlDB;
        /// <summary>
        /// Stays 0 if Auth finds no stored login or user info.
        /// </summary>
        int MyId;//记录本人id
        /// <summary>
        /// Subtracting this from a local time gives an estimate of server time. It stays 0 until
        /// iniPageData finishes, so a message sent earlier is stamped with raw local time.
        /// </summary>
        long ClientTimeSubtractServerTime;//客户机时间-服务器时间（多一个函数，本地时间算毫秒时间所差）
        /// <summary>
        /// Cache of names and avatars by user id, filled by GetUserNameAvatar from the local
        /// database or the server and kept for the page's lifetime.
        /// </summary>
        public Dictionary<int, UserNameAvatar> UserNameAvatarDictionary = new Dictionary<int, UserNameAvatar>();
        /// <summary>
        /// Created anew by each JoinMatchGroupChat and completed by OnJoinRTMChannelSuccess. It
        /// stays null when no RTM client exists, and then SendMessageToRoom does not wait.
        /// </summary>
        TaskCompletionSource<bool> joinChannelTcs;//等待进群成功

        public MatchChatSelectPage(MatchRoom matchRoom)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            matchRoomData = matchRoom;
            Dialogs = UserDialogs.Instance;
            // iniPageData is started without awaiting, so the constructor returns before the
            // server time arrives.
            iniPageData();
            Auth();
            BindingContext = viewModel = new MatchChatSelectViewModel();
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.GetChatRoomListCommand.Execute(null);//查询搜索
        }
        private async Task iniPageData()
        {
            long servertime = await new MessageService().GetServertime();//请求服务器时间
            // Example: a local clock of 1,000,005,000 ms and a server reply of 1,000,000,000 ms
            // give an offset of 5000, which later stamps are reduced by.
            ClientTimeSubtractServerTime = Helper.GetUnixTimeFromDateTimeMilliseconds(System.DateTime.Now) - servertime;//客户机时间-服务器时间（多一个函数，本地时间算毫秒时间所差）
        }
        void ibtnClear_Clicked(System.Object sender, System.EventArgs e)
        {
        }

        void lbSearchKeyWord_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        void TopBarBack(System.Object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(400))//防止不停点击
                return;
            Navigation.PopAsync();
        }
        void lb_Idname_Completed(System.Object sender, System.EventArgs e)
        {
        }

        void Auth()
        {
            sqlDB = new SqlDB();
            UserLoginDB userLoginDB = sqlDB.GetUserLogin();
            UserInfoDB userInfoDB = sqlDB.GetUserInfo();
            // Without both a login record and a user info record, MyId is left at 0 and messages
            // go out with User_id 0.
            if (userLoginDB == null || userInfoDB == null)
            {
                return;
            }
            MyId = userLoginDB.user_id;
        }
        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            //发布到语音大厅
            LobbysDataItem ChatRoom = (LobbysDataItem)((TappedEventArgs)e).Parameter;
            // The tap parameter is cast directly, so it must be a LobbysDataItem or null. Null
            // does nothing.
            if (ChatRoom != null)
            {
                string Roomid = ChatRoom.lobby_id.ToString();
                // The popup only shows the lobby's name and icon. The shared match data comes from
                // matchRoomData at send time.
                AlertPopPage alert = new AlertPopPage("MatchShareRoomConfirm", new MatchRoom() { RoomName = ChatRoom.lobby_name, RoomIcon = ChatRoom.lobby_icon });
                alert.Result += (object popup, bool confirm) =>
                {
                    if (confirm)
                    {
                        // Not awaited, so the handler returns while loading, joining and sending
                        // go on.
                        SendMessageToRoom(Roomid);
                    }
                };
                Navigation.PushPopupAsync(alert);
            }
        }

        //发送信息到房间
        private async Task SendMessageToRoom(string Roomid)
        {
            //消息体编码
            Dialogs.ShowLoading(null, MaskType.Black);
            JoinMatchGroupChat(Roomid);
            // JoinMatchGroupChat has just replaced joinChannelTcs. If the join never reports
            // success, this await does not finish and the loading mask stays up.
            if (joinChannelTcs != null)
                await joinChannelTcs.Task;
            Message Message = new Message();
            Message.User_id = MyId;//消息的主人            
            Message.To_user_id = 0;//0为大厅官方群聊
            MessageBody messageBody = new MessageBody();
            messageBody.Type = MessageService.BODY_TYPE_MATCH_SHAREPK1V1;
            messageBody.Content = "[PK1V1]";

            // The whole MatchRoom given to the constructor travels as JSON in Extra. The Content
            // text is only a label.
            messageBody.Extra = JsonConvert.SerializeObject(matchRoomData);

            // Example: a local time of 2,000,005,000 ms with an offset of 5000 gives
            // 2,000,000,000, the estimated server time in milliseconds.
            messageBody.TotalMilliseconds = Helper.GetUnixTimeFromDateTimeMilliseconds(DateTime.Now) - ClientTimeSubtractServerTime;
            Message.Content = messageBody;
            Message.Msg_type = MessageService.MESSAGE_TYPE_CHAT; //1为聊天消息
            Message.Room = MessageService.GetMessageRoom(MyId, 0);//官方聊天大厅 1 对应的聊天室但无chat_id
            // Seconds version of the same correction. The integer division drops the sub-second
            // part, so an offset of 5999 ms subtracts 5 s.
            Message.Create_time = (Int32)Helper.GetUnixTimeFromDateTime(System.DateTime.Now) - (Int32)(ClientTimeSubtractServerTime / 1000);//消息创建时间

            // Null if enrichment throws, in which case SendPrivateChatMessageToServer returns
            // false without sending.
            MatchGroupChatMessageViewModel NewModel = await DistinguishMessage(Message);
            // 向服务器传播消息
            SendPrivateChatMessageToServer(NewModel, Roomid);
            // Leaves the channel right after sending, before any send result comes back. The
            // send-result handlers are detached there as well.
            LeaveMatchGroupChat(null);
            Dialogs.HideLoading();
            AlertPopPage alert = new AlertPopPage("MatchShareConfirm", "");
            alert.Result += (object sender, bool confirm) =>
            {
                if (confirm) //跳转到房间
                {
                    MatchChatPage MatchChatPage = new MatchChatPage("0", Roomid);
                    Navigation.PushAsync(MatchChatPage);
                    // Every MatchChatSelectPage in the stack is removed, so going back from
                    // MatchChatPage skips this page. Each removal is posted to the main thread
                    // after the push has started.
                    var page = Navigation.NavigationStack.Where(p => p is MatchChatSelectPage);
                    foreach (var item in page)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Navigation.RemovePage(item);
                        });
                    }
                }
                else //返回语音大厅
                {
                    Navigation.PopAsync();
                }
            };
            Navigation.PushPopupAsync(alert);
        }
        // 向服务器传播消息
        private bool SendPrivateChatMessageToServer(MatchGroupChatMessageViewModel NewModel, string Roomid)
        {
            // Returns false for missing data or any exception, otherwise true, even when no RTM
            // client exists or the RTM send returns nonzero.
            if (NewModel == null || NewModel.MessageData == null)
                return false;
            try
            {
                Message message = NewModel.MessageData;
                var jsonmessage = JsonConvert.SerializeObject(message);
                // Sent over RTM as Base64 of the message's UTF-8 JSON.
                var Base64Message = Helper.EncodeBase64(jsonmessage, "utf-8");
                if (AgoraServiceRTM.Current != null)
                    if (AgoraServiceRTM.Current.sendMessage(Base64Message) == 0)
                    {
                        MessageService messageService = new MessageService();
                        messageService.SendLobbyChatMessageRedisAsync(Roomid, message);
                    }
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }
        /// <summary>
        /// 总的消息处理函数，解析消息，把消息转为正确的消息模型
        /// </summary>
        /// <param name="Message"></param>
        /// <returns></returns>
        public async Task<MatchGroupChatMessageViewModel> DistinguishMessage(Message Message)
        {
            // A null input or any exception while looking up users yields null.
            if (Message != null)
            {
                try
                {
                    var result = new MatchGroupChatMessageViewModel(MyId);
                    var User = await GetUserNameAvatar(Message.User_id);
                    // For lobby messages To_user_id is 0, so this lookup runs through the cache,
                    // database and server for id 0 and may end in the placeholder.
                    var To_User = await GetUserNameAvatar(Message.To_user_id);
                    result.MessageData = new MessageData(Message);
                    result.MessageData.User_name = User.name;
                    result.MessageData.User_avatar_url = User.avatar;
                    // The receiver name falls back to an empty string and the avatar to
                    // NoneAvatar.png. The sender fields are copied as returned, which can be a
                    // null name from the placeholder.
                    result.MessageData.To_user_name = string.IsNullOrEmpty(To_User.name) ? "" : To_User.name;
                    if (string.IsNullOrEmpty(To_User.avatar) == false)
                        result.MessageData.To_user_avatar_url = To_User.avatar;
                    else
                        result.MessageData.To_user_avatar_url = "NoneAvatar.png";
                    return result;
                }
                catch (Exception)
                {
                }
            }
            return null;
        }
        // 获取会话的名字和头像
        private async Task<UserNameAvatar> GetUserNameAvatar(int UserId)
        {
            // Runs on a thread-pool thread. Lookup order is the in-memory dictionary, then the
            // local database, then the server, and a server hit is written back to both caches.
            return await Task.Run(async () =>
            {
                try
                {
                    if (UserNameAvatarDictionary.ContainsKey(UserId))
                    {
                        return UserNameAvatarDictionary[UserId];
                    }

                    //再从数据库里找        
                    UserNameAvatar und = sqlDB.GetUserNameAvatar(UserId);
                    if (und != null)
                    {
                        // A database row with both name and avatar null counts as a miss and falls
                        // through to the server.
                        if (und.name != null || und.avatar != null)
                        {
                            // Dictionary.Add throws if another lookup stored the same id first,
                            // and the catch then returns the placeholder.
                            UserNameAvatarDictionary.Add(UserId, und);
                            return und;
                        }
                    }
                    UserInfoData userInfo = await new UserService().GetUserInfoByUserIDAsync(UserId, true).ConfigureAwait(true);
                    if (userInfo != null)
                    {
                        und = new UserNameAvatar() { id = userInfo.user_id, name = userInfo.nick_name, avatar = userInfo.avatar_url };
                        UserNameAvatarDictionary.Add(UserId, und);
                        sqlDB.InsertOrUpdateUserNameAvatar(und);
                        return und;
                    }
                }
                catch (Exception)
                {
                }
                // Reached on a server miss or any exception. The placeholder has no name and is
                // not cached, so the next call tries again.
                return new UserNameAvatar() { id = UserId, avatar = "NoneAvatar.png" };
            });
        }
        private void JoinMatchGroupChat(string ChatChannelID)
        {
            //进群
            joinChannelTcs = null;
            if (AgoraServiceRTM.Current != null)
            {
                // All handlers on the four events are cleared, then this page's handlers are
                // detached and attached again, so each is attached once even after repeated
                // shares.
                Helper.ClearAllEvents(AgoraServiceRTM.Current, nameof(AgoraServiceRTM.Current.onSendChannelMessageResult));
                Helper.ClearAllEvents(AgoraServiceRTM.Current, nameof(AgoraServiceRTM.Current.JoinChannelSuccess));
                Helper.ClearAllEvents(AgoraServiceRTM.Current, nameof(AgoraServiceRTM.Current.onMessageReceived));
                Helper.ClearAllEvents(AgoraServiceRTM.Current, nameof(AgoraServiceRTM.Current.onSendMessageResult));
                AgoraServiceRTM.Current.onSendChannelMessageResult -= onSendChannelMessageResult;
                AgoraServiceRTM.Current.JoinChannelSuccess -= OnJoinRTMChannelSuccess;
                AgoraServiceRTM.Current.onMessageReceived -= onMessageReceived;
                AgoraServiceRTM.Current.onSendMessageResult -= onSendMessageResult;

                AgoraServiceRTM.Current.onSendChannelMessageResult += onSendChannelMessageResult;
                AgoraServiceRTM.Current.JoinChannelSuccess += OnJoinRTMChannelSuccess;
                AgoraServiceRTM.Current.onMessageReceived += onMessageReceived;
                AgoraServiceRTM.Current.onSendMessageResult += onSendMessageResult;

                // Joins the tapped lobby's channel. The message is sent once the join succeeds.
                joinChannelTcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                AgoraServiceRTM.Current.JoinChannel(ChatChannelID);
            }
        }
        //退群
        private void LeaveMatchGroupChat(object param)
        {
            //清除自己参加的所有频道
            if (AgoraServiceRTM.Current != null)
            {
                try
                {
                    // Detaching before LeaveChannel stops this page from reacting to events from
                    // the channel it is leaving. Any exception is ignored so the share flow goes
                    // on.
                    AgoraServiceRTM.Current.onSendChannelMessageResult -= onSendChannelMessageResult;
                    AgoraServiceRTM.Current.JoinChannelSuccess -= OnJoinRTMChannelSuccess;
                    AgoraServiceRTM.Current.onMessageReceived -= onMessageReceived;
                    AgoraServiceRTM.Current.onSendMessageResult -= onSendMessageResult;
                    AgoraServiceRTM.Current.LeaveChannel();
                }
                catch (Exception) { }
            }
        }
        private void onSendChannelMessageResult(uint arg1, int arg2)
        {

        }

        private void OnJoinRTMChannelSuccess(uint obj)
        {
            // TrySetResult ignores a second success for the same join. The null check covers a
            // success that arrives when no join is pending.
            joinChannelTcs?.TrySetResult(true);
        }

        private void onSendMessageResult(uint arg1, int arg2)
        {

        }

        private void onMessageReceived(uint arg1, string message, uint servertime)
        {

        }
    }
}
