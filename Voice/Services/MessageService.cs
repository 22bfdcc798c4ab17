/*
 * Wraps one HttpClient aimed at the app backend to fetch and post chat, system and lobby messages
 * as JSON. It also decodes incoming push payloads, stores them through SqlDB and rebroadcasts them
 * over Xamarin.Forms MessagingCenter. Each network method checks IsConnected first and returns
 * null when offline or when its try block throws, so callers must treat null as no result.
 * MessagingCenter keys are colon-joined strings built from the prefix, the numeric Msg_type and
 * optionally a body type or room pair, so subscribers must build the same strings. Static helpers
 * classify messages by type, content type and participant ids. Settings.AccessToken and
 * App.ApiBackendUrl are read once in the constructor, so they must be set before an instance is
 * created.
 */
using Plugin.Settings.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.Models;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace Voice.Services
{
	public class MessageService 
	{
        /// <summary>
        /// Shared by every request of this instance; its default headers and base address are fixed
        /// in the constructor and never changed afterwards.
        /// </summary>
        readonly System.Net.Http.HttpClient client;

        /// <summary>
        /// Numeric Msg_type values. Type 0 marks hidden and command messages, and type 21 is stored
        /// alongside the system types in ReceiveMessage.
        /// </summary>
        public static readonly int MESSAGE_TYPE_HIDDEN = 0;
        public static readonly int MESSAGE_TYPE_SYSTEM = 1;
        public static readonly int MESSAGE_TYPE_INTERACTION = 2;
        public static readonly int MESSAGE_TYPE_ORDER_PUSH = 3;
        public static readonly int MESSAGE_TYPE_CHAT = 4;
        public static readonly int MESSAGE_TYPE_ORDER_CHAT = 5;
        public static readonly int MESSAGE_TYPE_NOTICE = 6;
        public static readonly int MESSAGE_TYPE_GUILD_INVITE = 21;

        /// <summary>
        /// Prefix of every MessagingCenter key that ReceiveMessage sends.
        /// </summary>
        public static readonly string XG_PUSH_TEXT_MESSAGE = "XGPushTextMessage";

        /// <summary>
        /// Each key equals the one ReceiveMessage builds for that Msg_type. For example,
        /// MESSAGE_CHAT is the prefix plus ":4", which is the key sent for every incoming type-4
        /// message.
        /// </summary>
        public static readonly string MESSAGE_HIDDEN = XG_PUSH_TEXT_MESSAGE + ":" + MESSAGE_TYPE_HIDDEN.ToString();
        public static readonly string MESSAGE_SYSTEM = XG_PUSH_TEXT_MESSAGE + ":" + MESSAGE_TYPE_SYSTEM.ToString();
        public static readonly string MESSAGE_INTERACTION = XG_PUSH_TEXT_MESSAGE + ":" + MESSAGE_TYPE_INTERACTION.ToString();
        public static readonly string MESSAGE_ORDER_PUSH = XG_PUSH_TEXT_MESSAGE + ":" + MESSAGE_TYPE_ORDER_PUSH.ToString();
        public static readonly string MESSAGE_CHAT = XG_PUSH_TEXT_MESSAGE + ":" + MESSAGE_TYPE_CHAT.ToString();
        public static readonly string MESSAGE_ORDER_CHAT = XG_PUSH_TEXT_MESSAGE + ":" + MESSAGE_TYPE_ORDER_CHAT.ToString();
        public static readonly string MESSAGE_NOTICE = XG_PUSH_TEXT_MESSAGE + ":" + MESSAGE_TYPE_NOTICE.ToString();

        public static readonly string BODY_TYPE_UPDATE_SYSTEM_LATEST_MESSAGE = "BODY_TYPE_UPDATE_SYSTEM_LATEST_MESSAGE";
        public static readonly string BODY_TYPE_UPDATE_INTERACTION_LATEST_MESSAGE = "BODY_TYPE_UPDATE_INTERACTION_LATEST_MESSAGE";
        public static readonly string BODY_TYPE_UPDATE_ORDER_PUSH_LATEST_MESSAGE = "BODY_TYPE_UPDATE_ORDER_PUSH_LATEST_MESSAGE";
        public static readonly string BODY_TYPE_UPDATE_PRIVATE_CHAT_LATEST_MESSAGE = "BODY_TYPE_UPDATE_PRIVATE_CHAT_LATEST_MESSAGE";

        /// <summary>
        /// These match the content-type key that ReceiveMessage sends when a type-0 message carries
        /// the named body type, because the key is the prefix, ":0", ":" and then Content.Type.
        /// </summary>
        public static readonly string MESSAGE_UPDATE_SYSTEM_LATEST = MESSAGE_HIDDEN + ":" + BODY_TYPE_UPDATE_SYSTEM_LATEST_MESSAGE;
        public static readonly string MESSAGE_UPDATE_INTERACTION_LATEST = MESSAGE_HIDDEN + ":" + BODY_TYPE_UPDATE_INTERACTION_LATEST_MESSAGE;
        public static readonly string MESSAGE_UPDATE_ORDER_PUSH_LATEST = MESSAGE_HIDDEN + ":" + BODY_TYPE_UPDATE_ORDER_PUSH_LATEST_MESSAGE;
        public static readonly string MESSAGE_UPDATE_PRIVATE_CHAT_LATEST = MESSAGE_HIDDEN + ":" + BODY_TYPE_UPDATE_PRIVATE_CHAT_LATEST_MESSAGE;

        /// <summary>
        /// Values compared against Content.Type. The gift and in-room values are tested by the
        /// helpers below, and the gift value also triggers room filling in ReceiveMessage.
        /// </summary>
        public static readonly string BODY_TYPE_AUDIO_MESSAGE = "BODY_TYPE_AUDIO_MESSAGE";
        public static readonly string BODY_TYPE_VIDEO_MESSAGE = "BODY_TYPE_VIDEO_MESSAGE";
        public static readonly string BODY_TYPE_IMAGE_MESSAGE = "BODY_TYPE_IMAGE_MESSAGE";
        public static readonly string BODY_TYPE_GIFT_MESSAGE = "BODY_TYPE_GIFT_MESSAGE";
        public static readonly string BODY_TYPE_GUILD_INVITE = "BODY_TYPE_GUILD_INVITE";
        public static readonly string BODY_TYPE_MATCH_SHAREPK1V1 = "BODY_TYPE_MATCH_SHAREPK1V1";
        public static readonly string BODY_TYPE_BlackList_NO_MESSAGE = "BODY_TYPE_BlackList_NO_MESSAGE";
        public static readonly string BODY_TYPE_CUSTOMEMOJI_MESSAGE = "BODY_TYPE_CUSTOMEMOJI_MESSAGE";
        public static readonly string BODY_TYPE_ACCOMPANY_SYSTEM_ORDER = "BODY_TYPE_ACCOMPANY_SYSTEM_ORDER";
        public static readonly string BODY_TYPE_ENJOY_APPOINT_CS = "BODY_TYPE_ENJOY_APPOINT_CS";

        /// <summary>
        /// MESSAGE_COMMAND is the key ReceiveMessage produces for a type-0 message whose
        /// Content.Type is this value.
        /// </summary>
        public static readonly string MESSAGE_TYPE_COMMAND_MESSAGE = "BODY_TYPE_COMMAND_MESSAGE";
        public static readonly string MESSAGE_COMMAND = MESSAGE_HIDDEN + ":" + MESSAGE_TYPE_COMMAND_MESSAGE;

        public static readonly string BODY_TYPE_INROOM_MESSAGE = "BODY_TYPE_INROOM_MESSAGE";
        public static readonly string BODY_TYPE_NUMBEREMOJI_MESSAGE = "BODY_TYPE_NUMBEREMOJI_MESSAGE";


        /// <summary>
        /// Re-entry flag for DealMessageDatas. It is set before the queue is drained and cleared
        /// after, so a second call made meanwhile returns false at once.
        /// </summary>
        private bool isDoing;

        /// <summary>
        /// Evaluated on every access, so each request sees the current network state rather than a
        /// cached one.
        /// </summary>
        bool IsConnected
        {
            get
            {
                return IsConnectedNetwork();
            }
        }

        /// <summary>
        /// On WPF it asks Helper.CheckNetWorkStatus using this client. Elsewhere only
        /// NetworkAccess.Internet counts as online, so constrained or local-only access is treated
        /// as offline.
        /// </summary>
        public bool IsConnectedNetwork()
        {
            bool isOnline = false;
            if (Device.RuntimePlatform == Device.WPF)
            {
                isOnline = Helper.CheckNetWorkStatus(client);
            }
            else
            {
                isOnline = Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet;
            }
            return isOnline;
        }

        /// <summary>
        /// Pending chat messages, which DealMessageDatas consumes front to back.
        /// </summary>
        List<MessageData> waitDealMessageDatas = new List<MessageData>();
        public MessageService()
		{
            // Enables gzip and deflate decompression so compressed responses reach the JSON parser
            // already decoded.
            var unsafeHandler = new HttpClientHandler
            {
                AutomaticDecompression =
                             System.Net.DecompressionMethods.Deflate
                        | System.Net.DecompressionMethods.GZip
            };

            client = new HttpClient(unsafeHandler);
            // Basic scheme with the access token as its parameter. The token is captured here, so
            // a later change to Settings.AccessToken does not reach this client.
            var header = new AuthenticationHeaderValue("Basic", Settings.AccessToken);
            client.DefaultRequestHeaders.Authorization = header;
            // The trailing slash lets relative paths such as "message/send/" append to the base
            // path instead of replacing its last segment under standard URI resolution.
            client.BaseAddress = new Uri(App.ApiBackendUrl + "/");

            try
            {
                // Commas in the agent string are replaced with spaces before it is added. If
                // building or adding the header throws, the error is written to the console and
                // the client works without a custom agent.
                string ua = Helper.GetUA();
                ua = ua.Replace(",", " ");
                client.DefaultRequestHeaders.Add("user-agent", ua);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Builds a path from MsgType, so the default gives "message/systemlatest/msg_type/-1".
        /// GetStringAsync sits outside the try, so transport or status errors reach the caller,
        /// while a body that fails to parse yields null.
        /// </summary>
        public async Task<MessagesDatas> GetSystemTypeLatestMessageAsync(int MsgType = -1)
        {
            if (IsConnected)
            {
                var json = await client.GetStringAsync(
                    string.Format("message/systemlatest/msg_type/{0}", MsgType));
                try
                {
                    // The JSON is parsed on a thread-pool thread, and the awaited result is
                    // returned directly.
                    return await Task.Run(() =>
                    {
                        return JsonConvert.DeserializeObject<MessagesDatas>(json);
                    });
                }
                catch (Exception)
                {

                }
            }
            return null;
        }

        /// <summary>
        /// Returns null without any request when forceRefresh is false. For example, OtherId 42
        /// requests "message/chatlatest/other_id/42". Both request and parse errors are swallowed
        /// and give null.
        /// </summary>
        public async Task<MessagesDatas> GetPrivateChatLatestMessageAsync(int OtherId = 0, bool forceRefresh = true)
        {
            if ((forceRefresh) && IsConnected)
            {
                try
                {
                    var json = await client.GetStringAsync(
                        string.Format("message/chatlatest/other_id/{0}", OtherId));
                    return await Task.Run(() =>
                    {
                        return JsonConvert.DeserializeObject<MessagesDatas>(json);
                    });
                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Posts the MessageData as JSON in a StringContent, which defaults to text/plain UTF-8,
        /// and parses the reply as a single Message. The post is outside the try, so send failures
        /// propagate, while parse failures give null.
        /// </summary>
        public async Task<Message> SendMessageAsync(MessageData Message)
        {
            if (IsConnected && Message != null)
            {
                HttpContent httpcontent = new StringContent(JsonConvert.SerializeObject(Message));
                HttpResponseMessage Response = await client.PostAsync("message/send/", httpcontent);
                try
                {
                    return await Task.Run(() =>
                    {
                        // The response status is not inspected; whatever body arrives is parsed.
                        return JsonConvert.DeserializeObject<Message>(Response.Content.ReadAsStringAsync().Result);
                    });
                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike most senders, it parses the reply on the calling thread. A parse failure is
        /// logged to the console and yields null, and the outer catch covers failures of the post
        /// itself.
        /// </summary>
        public async Task<MessagesDatas> SendPrivateChatMessageAsync(Message Message)
        {
            if (IsConnected && Message != null)
            {
                try
                {
                    HttpContent httpcontent = new StringContent(JsonConvert.SerializeObject(Message));
                    var Response = await client.PostAsync("message/sendchat/", httpcontent);
                    var msgdata = new MessagesDatas();
                    try
                    {
                        return JsonConvert.DeserializeObject<MessagesDatas>(Response.Content.ReadAsStringAsync().Result);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("-------<send message>" + e.ToString() + "---------");
                        return null;
                    }
                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Posts to the gift endpoint. Request and parse errors are both caught separately and end
        /// in null.
        /// </summary>
        public async Task<MessagesDatas> SendPrivateChatGiftMessageAsync(Message Message)
        {
            if (IsConnected && Message != null)
            {
                try
                {
                    HttpContent httpcontent = new StringContent(JsonConvert.SerializeObject(Message));
                    var Response = await client.PostAsync("message/sendchatgift/", httpcontent);

                    try
                    {
                        return await Task.Run(() =>
                        {
                            return JsonConvert.DeserializeObject<MessagesDatas>(Response.Content.ReadAsStringAsync().Result);
                        });
                    }
                    catch (Exception)
                    {
                    }
                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Same shape as the other chat senders, against the system-order endpoint. Any error
        /// within the try gives null.
        /// </summary>
        public async Task<MessagesDatas> SendSystemOrderChatMessageAsync(Message Message)
        {
            if (IsConnected && Message != null)
            {
                try
                {
                    HttpContent httpcontent = new StringContent(JsonConvert.SerializeObject(Message));
                    var Response = await client.PostAsync("message/sendsystemorderchat/", httpcontent);

                    return await Task.Run(() =>
                    {
                        return JsonConvert.DeserializeObject<MessagesDatas>(Response.Content.ReadAsStringAsync().Result);
                    });

                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Same shape as the other chat senders, against the boss-order endpoint.
        /// </summary>
        public async Task<MessagesDatas> SendBossOrderChatMessageAsync(Message Message)
        {
            if (IsConnected && Message != null)
            {
                try
                {
                    HttpContent httpcontent = new StringContent(JsonConvert.SerializeObject(Message));
                    var Response = await client.PostAsync("message/sendbossorderchat/", httpcontent);

                    return await Task.Run(() =>
                    {
                        return JsonConvert.DeserializeObject<MessagesDatas>(Response.Content.ReadAsStringAsync().Result);
                    });

                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Posts to the number-chat endpoint and parses the reply as MessagesDatas.
        /// </summary>
        public async Task<MessagesDatas> SendNumberMessageAsync(Message Message)
        {
            if (IsConnected && Message != null)
            {
                try
                {
                    HttpContent httpcontent = new StringContent(JsonConvert.SerializeObject(Message));
                    var Response = await client.PostAsync("message/sendnumberchat/", httpcontent);
                    var resu = Response.Content.ReadAsStringAsync().Result;
                    return await Task.Run(() =>
                    {
                        // The content is buffered by PostAsync, so reading it again here returns
                        // the same text as the earlier read.
                        return JsonConvert.DeserializeObject<MessagesDatas>(Response.Content.ReadAsStringAsync().Result);
                    });

                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Sends a copy whose Content is replaced by an empty MessageBody, so the body text is not
        /// posted. Only the copy's Content is replaced; the caller's object keeps its own Content.
        /// </summary>
        public async Task<MessagesDatas> FeedbackSystemTypeMessageAsync(Message Message)
        {
            if (IsConnected && Message != null)
            {
                Message TempMessage = new Message();
                TempMessage.Copy(Message);
                TempMessage.Content = new MessageBody();
                try
                {
                    HttpContent httpcontent = new StringContent(JsonConvert.SerializeObject(TempMessage));
                    var Response = await client.PostAsync("message/feedbacksystem/", httpcontent);

                    return await Task.Run(() =>
                    {
                        return JsonConvert.DeserializeObject<MessagesDatas>(Response.Content.ReadAsStringAsync().Result);
                    });
                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Batch form that posts a JSON array of stripped copies. A non-null but empty sequence
        /// still sends a request with the body "[]".
        /// </summary>
        public async Task<MessagesDatas> FeedbackSystemTypeMessageAsync(IEnumerable<Message> Messages)
        {
            if (IsConnected && Messages != null)
            {
                IList<Message> MessagesTemp = new List<Message>();
                foreach (Message temp in Messages)
                {
                    Message TempMessage = new Message();
                    TempMessage.Copy(temp);
                    TempMessage.Content = new MessageBody();
                    MessagesTemp.Add(TempMessage);
                }
                try
                {
                    HttpContent httpcontent = new StringContent(JsonConvert.SerializeObject(MessagesTemp));
                    var Response = await client.PostAsync("message/feedbacksystems/", httpcontent);

                    return await Task.Run(() =>
                    {
                        return JsonConvert.DeserializeObject<MessagesDatas>(Response.Content.ReadAsStringAsync().Result);
                    });
                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Single-message chat acknowledgement, stripped of its body in the same way as the system
        /// form.
        /// </summary>
        public async Task<MessagesDatas> FeedbackChatMessageAsync(Message Message)
        {
            if (IsConnected && Message != null)
            {
                Message TempMessage = new Message();
                TempMessage.Copy(Message);
                TempMessage.Content = new MessageBody();
                try
                {
                    HttpContent httpcontent = new StringContent(JsonConvert.SerializeObject(TempMessage));
                    var Response = await client.PostAsync("message/feedbackchat/", httpcontent);

                    return await Task.Run(() =>
                    {
                        return JsonConvert.DeserializeObject<MessagesDatas>(Response.Content.ReadAsStringAsync().Result);
                    });

                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Batch chat acknowledgement. As with the system batch, an empty sequence posts "[]".
        /// </summary>
        public async Task<MessagesDatas> FeedbackChatMessageAsync(IEnumerable<Message> Messages)
        {
            if (IsConnected && Messages != null)
            {
                IList<Message> MessagesTemp = new List<Message>();
                foreach (Message temp in Messages)
                {
                    Message TempMessage = new Message();
                    TempMessage.Copy(temp);
                    TempMessage.Content = new MessageBody();
                    MessagesTemp.Add(TempMessage);
                }
                try
                {
                    HttpContent httpcontent = new StringContent(JsonConvert.SerializeObject(MessagesTemp));
                    var Response = await client.PostAsync("message/feedbackchats/", httpcontent);
                    // Logs the raw reply. The buffered content lets the deserializer below read
                    // the same text again.
                    Console.WriteLine("message/feedbackchat/-----------FeedbackChatMessageAsync--1111111111111111111111111(From Server)--->>>>" + Response.Content.ReadAsStringAsync().Result);
                    return await Task.Run(() =>
                    {
                        return JsonConvert.DeserializeObject<MessagesDatas>(Response.Content.ReadAsStringAsync().Result);
                    });
                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike the feedback batches, an empty sequence returns null without a request. Count()
        /// and the loop each enumerate Messages, so the sequence is walked twice.
        /// </summary>
        public async Task<MessagesDatas> DeleteSystemTypeMessageAsync(IEnumerable<Message> Messages)
        {
            if (IsConnected && Messages != null && Messages.Count() > 0)
            {
                IList<Message> MessagesTemp = new List<Message>();
                foreach (Message temp in Messages)
                {
                    Message TempMessage = new Message();
                    TempMessage.Copy(temp);
                    TempMessage.Content = new MessageBody();
                    MessagesTemp.Add(TempMessage);
                }
                try
                {
                    HttpContent httpcontent = new StringContent(JsonConvert.SerializeObject(MessagesTemp));
                    var Response = await client.PostAsync("message/delete/", httpcontent);
                    Console.WriteLine("message/delete/-----------DeleteSystemTypeMessageAsync----->>>>" + Response.Content.ReadAsStringAsync().Result);
                    return await Task.Run(() =>
                    {
                        return JsonConvert.DeserializeObject<MessagesDatas>(Response.Content.ReadAsStringAsync().Result);
                    });
                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Posts a command message and parses the reply. Any error gives null.
        /// </summary>
        public async Task<MessagesDatas> SendCommandMessageAsync(Message Message)
        {
            if (IsConnected && Message != null)
            {
                try
                {
                    HttpContent httpcontent = new StringContent(JsonConvert.SerializeObject(Message));
                    var Response = await client.PostAsync("message/sendcommand/", httpcontent);

                    return await Task.Run(() =>
                    {
                        return JsonConvert.DeserializeObject<MessagesDatas>(Response.Content.ReadAsStringAsync().Result);
                    });
                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Decodes the Base64 text as UTF-8 through Helper.DecodeBase64 and parses it as
        /// MessageData. A positive ServerTime overwrites Create_time, while 0 keeps the payload's
        /// value. Empty input, empty decoded text or a parse error all give null.
        /// </summary>
        public MessageData AssembleXGPushTextMessage(string Message, int ServerTime = 0)
        {
            if (string.IsNullOrEmpty(Message))
            {
                return null;
            }

            var msg = Helper.DecodeBase64(Message, "utf-8");

            if(!string.IsNullOrEmpty(msg))
            {
                try
                {
                    // Runs the parse on the thread pool and blocks on Result, so the method stays
                    // synchronous for callers such as ReceiveNotification.
                    var messageData = Task.Run(() =>
                    {
                        return JsonConvert.DeserializeObject<MessageData>(msg);
                    }).Result;
                    if (ServerTime > 0)
                    {
                        messageData.Create_time = ServerTime;
                    }
                    return messageData;
                }
                catch (Exception)
                {

                }
            }
            return null;
        }

        /// <summary>
        /// Fills Room only when it is null or empty, so a room already set is kept.
        /// </summary>
        public static void SetMessageRoom(Message Message)
        {
            if (Message != null && string.IsNullOrEmpty(Message.Room))
            {
                Message.Room = GetMessageRoom(Message.User_id, Message.To_user_id);
            }
        }

        /// <summary>
        /// The smaller id comes first, so both directions share one name. For example, ids 7 and 3
        /// give "3-7", and so do ids 3 and 7.
        /// </summary>
        public static string GetMessageRoom(int UserId, int ToUserId)
        {
            return string.Format("{0}-{1}", Math.Min(UserId, ToUserId), Math.Max(UserId, ToUserId));
        }

        /// <summary>
        /// Covers types 1, 2 and 3 only. Type 21 is not included here even though ReceiveMessage
        /// stores it with them.
        /// </summary>
        public static bool IsSystemType(Message Message)
        {
            return Message != null && IsSystemType(Message.Msg_type);
        }

        public static bool IsSystemType(int Type)
        {
            return Type == MESSAGE_TYPE_SYSTEM || Type == MESSAGE_TYPE_INTERACTION || Type == MESSAGE_TYPE_ORDER_PUSH;
        }

        public static bool IsSystemMessageType(Message Message)
        {
            return Message != null && Message.Msg_type == MESSAGE_TYPE_SYSTEM;
        }

        public static bool IsInteractionMessageType(Message Message)
        {
            return Message != null && Message.Msg_type == MESSAGE_TYPE_INTERACTION;
        }

        public static bool IsOrderPushMessageType(Message Message)
        {
            return Message != null && Message.Msg_type == MESSAGE_TYPE_ORDER_PUSH;
        }

        public static bool IsChatMessageType(Message Message)
        {
            return Message != null && Message.Msg_type == MESSAGE_TYPE_CHAT;
        }

        public static bool IsOrderChatMessageType(Message Message)
        {
            return Message != null && Message.Msg_type == MESSAGE_TYPE_ORDER_CHAT;
        }

        /// <summary>
        /// True when MyId is either the sender or the recipient.
        /// </summary>
        public static bool IsMyMessage(int MyId, Message NewData)
        {
            return IsFromMyMessage(MyId, NewData) || IsToMyMessage(MyId, NewData);
        }

        public static bool IsFromMyMessage(int MyId, Message NewData)
        {
            return NewData != null && NewData.User_id == MyId;
        }

        public static bool IsToMyMessage(int MyId, Message NewData)
        {
            return NewData != null && NewData.To_user_id == MyId;
        }

        /// <summary>
        /// Compares the two unordered id pairs, so (3,7) against (7,3) is true. Both arguments must
        /// be non-null because neither is checked before use.
        /// </summary>
        public static bool IsPrivateChat(Message RawData, Message NewData)
        {
            return IsPrivateChat(RawData.User_id, RawData.To_user_id, NewData.User_id, NewData.To_user_id);
        }

        public static bool IsPrivateChat(int RawUserId, int RawToUserId, int NewUserId, int NewToUserId)
        {
            return Math.Min(RawUserId, RawToUserId) == Math.Min(NewUserId, NewToUserId) && Math.Max(RawUserId, RawToUserId) == Math.Max(NewUserId, NewToUserId);
        }

        /// <summary>
        /// A To_user_id of -1 marks a message sent to everyone. ReceiveMessage replaces it with the
        /// login user before storing it.
        /// </summary>
        public static bool IsMassMessage(Message Message)
        {
            return Message != null && Message.To_user_id == -1;
        }

        /// <summary>
        /// Command messages share the hidden type 0 rather than having a type of their own.
        /// </summary>
        public static bool IsCommandMessageType(Message Message)
        {
            return Message != null && Message.Msg_type == MESSAGE_TYPE_HIDDEN;
        }
        public static bool IsNoticeMessageType(Message Message)
        {
            return Message != null && Message.Msg_type == MESSAGE_TYPE_NOTICE;
        }
        /// <summary>
        /// The null check covers only the message, so Content must be non-null for this and the
        /// in-room test.
        /// </summary>
        public static bool IsChatGiftMessageType(Message Message)
        {
            return Message != null && Message.Content.Type == BODY_TYPE_GIFT_MESSAGE;
        }
        public static bool IsChatInRoomMessageType(Message Message)
        {
            return Message != null && Message.Content.Type == BODY_TYPE_INROOM_MESSAGE;
        }
        /// <summary>
        /// Runs on the thread pool. It collects the sender and the recipient only when the id is
        /// positive, differs from MyId, and both name and avatar are non-blank. The list, even if
        /// empty, is handed to InsertOrUpdateUserNameAvatar, and exceptions surface through the
        /// returned task.
        /// </summary>
        public Task InsertUserNameAvatarFromMessageData(MessageData Message, int MyId)
        {
            return Task.Run(() =>
            {
                if (Message != null)
                {
                    IList<UserNameAvatar> NameAvatars = new List<UserNameAvatar>();
                    if (Message.User_id > 0 && Message.User_id != MyId && !string.IsNullOrWhiteSpace(Message.User_name) && !string.IsNullOrWhiteSpace(Message.User_avatar_url))
                    {
                        NameAvatars.Add(new UserNameAvatar() { id = Message.User_id, name = Message.User_name, avatar = Message.User_avatar_url });
                    }
                    if (Message.To_user_id > 0 && Message.To_user_id != MyId && !string.IsNullOrWhiteSpace(Message.To_user_name) && !string.IsNullOrWhiteSpace(Message.To_user_avatar_url))
                    {
                        NameAvatars.Add(new UserNameAvatar() { id = Message.To_user_id, name = Message.To_user_name, avatar = Message.To_user_avatar_url });
                    }
                    new SqlDB().InsertOrUpdateUserNameAvatar(NameAvatars);
                }
            });
        }

        /// <summary>
        /// Parses Custom as MessageRaw and decodes its Raw field through AssembleXGPushTextMessage
        /// with no server time. All errors are swallowed inside the task.
        /// </summary>
        public Task ReceiveNotification(string Custom)
        {
            return Task.Run(() =>
            {
                try
                {
                    var customData = JsonConvert.DeserializeObject<MessageRaw>(Custom);
                    if (customData != null)
                    {
                        var messageData = AssembleXGPushTextMessage(customData.Raw, 0);
                        if (messageData != null && !string.IsNullOrEmpty(messageData.Content.Link))
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                            });
                        }
                    }
                }
                catch (Exception)
                {

                }
            });

        }

        /// <summary>
        /// Decodes the payload, handles block and unblock notices, stores chat and system-type
        /// messages, then broadcasts up to three MessagingCenter keys. MessagingCenter calls
        /// subscribers on the caller's thread.
        /// </summary>
        public async Task ReceiveMessage(string Message, int ServerTime = 0)
        {
            SqlDB sqlDB = new SqlDB();
            var content = Helper.DecodeBase64(Message, "utf-8");
            var messageData = AssembleXGPushTextMessage(Message, ServerTime);

            if (messageData != null)
            {
                // For "blacked" and "unblacked" titles, Extra holds the user id. These update the
                // black table and return before any storing or broadcast, and int.Parse runs
                // outside the try, so a non-numeric Extra throws to the caller.
                if(messageData.Content.Title == "blacked")
                {
                    sqlDB.SetOrUpdateBlackTableMethod(new Models.SetBlackTable()
                    {
                        user_id = int.Parse(messageData.Content.Extra),
                        IsBlack = true,
                    }, false);
                    return;
                }
                else if(messageData.Content.Title == "unblacked")
                {
                    sqlDB.SetOrUpdateBlackTableMethod(new Models.SetBlackTable()
                    {
                        user_id = int.Parse(messageData.Content.Extra),
                        IsBlack = false,
                    }, false);
                    return;
                }

                try
                {
                    // Type-level key. For example, Msg_type 4 gives the prefix plus ":4", which
                    // equals MESSAGE_CHAT.
                    var _MsgTypeMessage = XG_PUSH_TEXT_MESSAGE + ":" + messageData.Msg_type;
                    Console.WriteLine(string.Format("----------------------XGMessageReceiver-----------------send--------->>>{0} ; {1}; {2}",
                        messageData.Create_time,
                        messageData.Content.TotalMilliseconds,
                        JsonConvert.SerializeObject(messageData.Content)
                        ));
                    // Only type 4 goes to the private-chat table. A gift whose Room is "0" first
                    // gets a computed room, so users 12 and 5 give "5-12".
                    if (messageData.Msg_type == MESSAGE_TYPE_CHAT)
                    {
                        if (messageData.Content.Type == BODY_TYPE_GIFT_MESSAGE && (messageData.Room == "0"))
                        {
                            messageData.Room = GetMessageRoom(messageData.User_id, messageData.To_user_id);
                        }
                        sqlDB.InsertPrivateChatLatestMessage(messageData);
                    }
                    else if (messageData.Msg_type == MESSAGE_TYPE_SYSTEM || messageData.Msg_type == MESSAGE_TYPE_INTERACTION
                        || messageData.Msg_type == MESSAGE_TYPE_ORDER_PUSH || messageData.Msg_type == MESSAGE_TYPE_GUILD_INVITE)
                    {
                        // Types 1, 2, 3 and 21 are stored as system-type messages. A mass message
                        // is first readdressed to Settings.LoginUserID.
                        if (IsMassMessage(messageData))
                        {
                            messageData.To_user_id = Settings.LoginUserID;
                        }
                        sqlDB.InsertSystemTypeLatestMessage(messageData);
                    }
                    // Sent for every decoded message, including types that were not stored above,
                    // such as 0, 5 and 6.
                    MessagingCenter.Send(this, _MsgTypeMessage, messageData);

                    if (IsChatMessageType(messageData))
                    {
                        // Conversation-scoped key. For example, a type-4 message between users 12
                        // and 5 gives the prefix plus ":4:5:12", so one chat view hears only its
                        // own room.
                        var _PrivateChatMessage = (_MsgTypeMessage + ":" + Math.Min(messageData.User_id, messageData.To_user_id) + ":" + Math.Max(messageData.User_id, messageData.To_user_id));
                        MessagingCenter.Send(this, _PrivateChatMessage, messageData);
                    }
                    if (!string.IsNullOrWhiteSpace(messageData.Content.Type))
                    {
                        // Content-type key. For example, a type-0 command body yields the same
                        // string as MESSAGE_COMMAND.
                        var _MessageContentType = _MsgTypeMessage + ":" + messageData.Content.Type;
                        MessagingCenter.Send(this, _MessageContentType, messageData);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Inserts queued messages from the front, removing each only after its insert succeeds. An
        /// insert result of -1 stops the loop and leaves that item first for the next call. It
        /// returns false only when a drain is already in progress.
        /// </summary>
        private async Task<bool> DealMessageDatas()
        {
            if (isDoing) return false;
            isDoing = true;
            SqlDB db = new SqlDB();
            while (waitDealMessageDatas.Count > 0)
            {
                MessageData item = waitDealMessageDatas[0];
                if (db.InsertPrivateChatLatestMessage(waitDealMessageDatas[0]) == -1)
                {
                    Console.WriteLine(" DealMessageDatas  999999999999999999999");
                    break;
                }                
                waitDealMessageDatas.Remove(item);
            }
            isDoing = false;
            return true;

        }

        /// <summary>
        /// Posts to the lobby-chat endpoint and parses the reply. Any error gives null.
        /// </summary>
        public async Task<MessagesDatas> SendLobbyChatMessageAsync(Message Message)
        {
            if (IsConnected && Message != null)
            {
                try
                {
                    HttpContent httpcontent = new StringContent(JsonConvert.SerializeObject(Message));
                    var Response = await client.PostAsync("message/sendlobbychat/", httpcontent);

                    return await Task.Run(() =>
                    {
                        return JsonConvert.DeserializeObject<MessagesDatas>(Response.Content.ReadAsStringAsync().Result);
                    });
                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Returns 0 when offline, when code is not 1, or when parsing fails. For example, data
        /// "12345" with code 1 gives 12345. GetStringAsync is outside the try, so request errors
        /// propagate.
        /// </summary>
        public async Task<long> GetServertime()
        {
            var msgdata = new BaseString();
            long time = 0;
            if (IsConnected)
            {
                var json = await client.GetStringAsync("message/getservertime");
                try
                {
                    msgdata = await Task.Run(() =>
                    {
                        return JsonConvert.DeserializeObject<BaseString>(json);
                    });

                    if (msgdata.code == 1)
                    {
                        time = long.Parse(msgdata.data);
                    }
                }
                catch (Exception)
                {
                    time = 0;
                }
            }
            return time;
        }


        /// <summary>
        /// The path is built from all four arguments, so the defaults give
        /// "message/getmessagehistory/user//channel//pageindex/0/pagesize/10". Errors give null.
        /// </summary>
        public async Task<MessageHistorty> GetRoomLatestMessageAsync(string user = "", string channel = "", int pageindex = 0, int pagesize = 10)
        {
            if (IsConnected)
            {
                try
                {
                    var json = await client.GetStringAsync(
                        string.Format("message/getmessagehistory/user/{0}/channel/{1}/" +
                        "pageindex/{2}/pagesize/{3}", user, channel, pageindex, pagesize));
                    return await Task.Run(() =>
                    {
                        return JsonConvert.DeserializeObject<MessageHistorty>(json);
                    });
                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// The lobby id and Content.TotalMilliseconds go into the path, so "8" and 250 give
        /// ".../lobby_id/8/totalmilliseconds/250". A null Content throws inside the try, which
        /// makes the method return null.
        /// </summary>
        public async Task<MessagesDatas> SendLobbyChatMessageRedisAsync(string lobby_id, Message Message)
        {
            if (IsConnected && Message != null)
            {
                try
                {
                    HttpContent httpcontent = new StringContent(JsonConvert.SerializeObject(Message));
                    var Response = await client.PostAsync("message/sendlobbychatbyredis/lobby_id/" + lobby_id + "/totalmilliseconds/" + Message.Content.TotalMilliseconds.ToString(), httpcontent);

                    return await Task.Run(() =>
                    {
                        return JsonConvert.DeserializeObject<MessagesDatas>(Response.Content.ReadAsStringAsync().Result);
                    });
                }
                catch (Exception)
                {
                }
            }
            return null;
        }
    }
}
