/*
 * Defines chat message data in three layers: JSON-mapped payloads (a message list with its users,
 * Message with its nested MessageBody), view data that extends Message with sender profile, popup
 * and gift-combo fields, and SQLite row types that persist a Message with its body kept as JSON
 * text. Each view class has a converting constructor that starts from the Message-level fields,
 * and a Copy method that chains through base.Copy, with each level adding its own fields, so a
 * full copy needs the most derived Copy. Message.EqualsTo hands the body comparison to
 * MessageBody.EqualsTo. Rows convert back through ToMessage, which yields null when the stored
 * body cannot be parsed.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Voice.Helpers;
using SQLite;

namespace Voice.Models
{
    /// <summary>
    /// 发送私聊消息，点击【赠送】，如果赠送一级礼物，消息结构如下：
    /// {
    ///     "room":"",
    ///     "display_time":0,
    ///     "content":{
    ///         "type":"PersonalChat",(固定字符串,不可变)
    ///         "title":"",(发送消息人昵称)
    ///         "content":"",(发送信息内容)
    ///         "fragment":"",(接收信息人ID值)
    ///         "link":"",(发送信息人ID值)
    ///         "extra":{
    ///            "type":1,(礼物类型，普通礼物1，魔法表情2，热门礼物3。不可变)
    ///            "receive_user_id":3036,(赠送给谁用、id值隔开)
    ///            "gift_user_id":998877,(礼物ID)
    ///            "gift_user_name":"礼物昵称",
    ///            "gift_user_pic":"/jjs/luobotu.png",(礼物图片Url)
    ///            "gift_speed_value":1,(礼物模式(1为礼貌、2为标准、3为热情))
    ///            "gift_speed":"礼貌",
    ///            "gift_count":1,(赠送数量)
    ///            "gift_line_count":5,(魔法表情专用字段发送数量)
    ///            "gift_ticket":"20",(已赠送消耗的书券数量)
    ///            "gift_integral":""(已赠送消耗的积分数量)
    ///        }
    ///    }
    /// }
    /// </summary>
    public class MessagesDatas : Base
    {
        /// <summary>
        /// Holds the parsed payload, so users and messages arrive together in one response.
        /// </summary>
        public MessagesData data { get; set; }
    }

    public class MessagesData
    {
        /// <summary>
        /// Profiles are listed beside the messages rather than inside them; each entry pairs an id
        /// with a name and avatar, and UserNameAvatarDB.ToUserNameAvatarDB turns one into a
        /// storable row.
        /// </summary>
        public IList<UserNameAvatar> users { get; set; }
        public IList<Message> messages { get; set; }
    }

    public class UserNameAvatar
    {
        public int id { get; set; }
        /// <summary>
        /// Empty-string defaults mean a field absent from the JSON reads as empty text rather than
        /// null.
        /// </summary>
        public string name { get; set; } = string.Empty;
        public string avatar { get; set; } = string.Empty;
    }

    /// <summary>
    /// Core message record shared by the wire format, the view classes below and the database rows.
    /// Every property setter goes through SetProperty; the head_frame field is also public, so
    /// writing it directly skips that path.
    /// </summary>
    public class Message : NotifyPropertyChanged
    {
        private int user_id;
        private int create_time;
        /// <summary>
        /// Left null by the parameterless constructor until deserialization or a setter provides a
        /// body.
        /// </summary>
        private MessageBody content;
        private int to_user_id;
        private int status;
        private int msg_type;
        private string room;
        private int display_time;
        private string room_name;
        private string message_extra;
        /// <summary>
        /// Backs Head_frame, the one property in this class without a JsonProperty attribute.
        /// </summary>
        public string head_frame;

        /// <summary>
        /// Each JsonProperty name matches the private field name, giving the snake_case keys seen
        /// in the summary's sample, such as room and display_time.
        /// </summary>
        [JsonProperty("user_id")]
        public int User_id
        {
            get { return user_id; }
            set { SetProperty(ref user_id, value); }
        }

        [JsonProperty("create_time")]
        public int Create_time
        {
            get { return create_time; }
            set { SetProperty(ref create_time, value); }
        }

        [JsonProperty("content")]
        public MessageBody Content
        {
            get { return content;}
            set { SetProperty(ref content, value); }
        }

        [JsonProperty("to_user_id")]
        public int To_user_id
        {
            get { return to_user_id; }
            set { SetProperty(ref to_user_id, value); }
        }

        [JsonProperty("status")]
        public int Status
        {
            get { return status;}
            set { SetProperty(ref status, value); }
        }

        [JsonProperty("msg_type")]
        public int Msg_type
        {
            get { return msg_type; }
            set { SetProperty(ref msg_type, value); }
        }

        [JsonProperty("room")]
        public string Room
        {
            get { return room; }
            set { SetProperty(ref room, value); }
        }

        [JsonProperty("room_name")]
        public string Room_name
        {
            get { return room_name; }
            set { SetProperty(ref room_name, value); }
        }

        //小于零：持续时间永久
        //等于零：获取服务器配置
        //大于零：指定持续时间
        [JsonProperty("display_time")]
        public int Display_time
        {
            get { return display_time; }
            set { SetProperty(ref display_time, value); }
        }

        [JsonProperty("message_extra")]
        public string Message_extra
        {
            get { return message_extra; }
            set { SetProperty(ref message_extra, value); }
        }

        public string Head_frame
        {
            get { return head_frame; }
            set { SetProperty(ref head_frame, value); }
        }

        /// <summary>
        /// Leaves every field at its default; deserialization and the object initializer in
        /// MessageDB.ToMessage fill it afterwards.
        /// </summary>
        public Message()
        {

        }

        /// <summary>
        /// Shallow copy: Content is shared with the source, and Message_extra and Head_frame are
        /// not copied.
        /// </summary>
        public Message(Message Message)
        {
            User_id = Message.User_id;
            Create_time = Message.Create_time;
            Content = Message.Content;
            To_user_id = Message.To_user_id;
            Status = Message.Status;
            Msg_type = Message.Msg_type;
            Room = Message.Room;
            Room_name = Message.Room_name;
            Display_time = Message.Display_time;
        }

        /// <summary>
        /// Identity is sender, receiver, create time, type and body; Status, Room and Display_time
        /// are ignored. Content must not be null on this side.
        /// </summary>
        public bool EqualsTo(Message Message)
        {
            if (this == Message) return true;
            if (Message == null) return false;
            if (User_id != Message.User_id) return false;
            if (To_user_id != Message.To_user_id) return false;
            if (Create_time != Message.Create_time) return false;
            if (Msg_type != Message.Msg_type) return false;
            // Compared last, after the cheap integer checks; a null Content on the other message
            // makes MessageBody.EqualsTo return false here.
            if (!Content.EqualsTo(Message.Content)) return false;
            return true;
        }

        /// <summary>
        /// Unlike the copy constructor, this makes a fresh MessageBody, so later edits to either
        /// body don't leak across.
        /// </summary>
        public void Copy(Message Message)
        {
            // A null source returns with nothing changed.
            if (Message != null)
            {
                // A null source Content leaves this fresh body at its empty defaults, because
                // MessageBody.Copy ignores null, so after this Copy the Content is never null.
                var content = new MessageBody();
                content.Copy(Message.Content);

                User_id = Message.User_id;
                Create_time = Message.Create_time;
                Content = content;
                To_user_id = Message.To_user_id;
                Status = Message.Status;
                Msg_type = Message.Msg_type;
                Room = Message.Room;
                Room_name = Message.Room_name;
                Display_time = Message.Display_time;
            }
        }
    }

    /// <summary>
    /// 基于消息扩展消息内容（主要用于私聊消息）
    /// </summary>
    public class MessageData : Message
    {
        private string alias_time = string.Empty; //序列化中发送时间（yyyy-MM-dd HH:mm:ss）
        private string user_name;
        private string user_avatar_url;
        private string to_user_name;
        private string to_user_avatar_url;
        private string to_nick_name;
        private int vip;//vip等级（0:非VIP）
        private int sexuality;//性别（1：男，0：女）
        private int birthdate;//年龄
        private string naming;//三符牌照
        private string naming_icon;//三符牌照图标url
        private int naming_type;//三符牌照档次
        private string enter_frame;
        private string pop_frame;

        /// <summary>
        /// These defaults stay in place until a setter or Copy replaces them; the converting
        /// constructor from Message does not touch them.
        /// </summary>
        private string pop_border_color = "#008e9eff";//弹出提示框边框颜色
        private string pop_back_color = "#26989dfa";//弹出提示框背景色

        public string Alias_time
        {
            get { return alias_time; }
            set{ SetProperty(ref alias_time, value); }
        }

        public string User_name
        {
            get { return user_name; }
            set { SetProperty(ref user_name, value); }
        }

        public string User_avatar_url
        {
            get { return user_avatar_url; }
            set { SetProperty(ref user_avatar_url, value); }
        }

        public string To_user_name
        {
            get { return to_user_name; }
            set { SetProperty(ref to_user_name, value); }
        }

        public string To_user_avatar_url
        {
            get { return to_user_avatar_url; }
            set { SetProperty(ref to_user_avatar_url, value); }
        }

        public int Vip
        {
            get { return vip; }
            set { SetProperty(ref vip, value); }
        }

        public string To_nick_name
        {
            get { return to_nick_name; }
            set { SetProperty(ref to_nick_name, value); }
        }

        public int Age
        {
            get { return birthdate; }
            set { SetProperty(ref birthdate, value); }
        }

        public int Sexuality
        {
            get { return sexuality; }
            set { SetProperty(ref sexuality, value); }
        }

        public string Naming
        {
            get { return naming; }
            set { SetProperty(ref naming, value); }
        }

        public string Naming_icon
        {
            get { return naming_icon; }
            set { SetProperty(ref naming_icon, value); }
        }

        public int Naming_type
        {
            get { return naming_type; }
            set { SetProperty(ref naming_type, value); }
        }

        public string Enter_frame
        {
            get { return enter_frame; }
            set { SetProperty(ref enter_frame, value); }
        }

        public string Pop_frame
        {
            get { return pop_frame; }
            set { SetProperty(ref pop_frame, value); }
        }

        public string Pop_border_color
        {
            get { return pop_border_color; }
            set { SetProperty(ref pop_border_color, value); }
        }

        public string Pop_back_color
        {
            get { return pop_back_color; }
            set { SetProperty(ref pop_back_color, value); }
        }

        public MessageData()
        {
        }

        /// <summary>
        /// Only the Message-level fields come over; even when the source is a MessageData, its
        /// profile, naming and popup fields are not read.
        /// </summary>
        public MessageData(Message Message) : base(Message)
        {
        }

        /// <summary>
        /// Copies the base fields first, then the profile and display fields, including
        /// Message_extra and Head_frame that the base copy skips.
        /// </summary>
        public void Copy(MessageData Data)
        {
            // A null source is ignored; base.Copy runs first, so the body is already cloned before
            // the profile fields are written.
            if (Data != null)
            {
                base.Copy(Data);

                Alias_time = Data.Alias_time;
                User_name = Data.User_name;
                User_avatar_url = Data.User_avatar_url;
                To_user_name = Data.To_user_name;
                To_user_avatar_url = Data.To_user_avatar_url;
                Vip = Data.Vip;
                To_nick_name = Data.to_nick_name;
                Age = Data.Age;
                Sexuality = Data.Sexuality;
                Naming = Data.Naming;
                Naming_icon = Data.Naming_icon;
                Naming_type = Data.Naming_type;
                Message_extra = Data.Message_extra;
                Enter_frame = Data.Enter_frame;
                Pop_frame = Data.Pop_frame;
                Pop_back_color = Data.Pop_back_color;
                Pop_border_color = Data.Pop_border_color;
                Head_frame = Data.Head_frame;
            }
        }
    }

    /// <summary>
    /// 同一时间档内，如果多连击发送礼物，用于气泡发送礼物（连击数量在同一个气泡窗口上累计显示，就是说客户端要将连击数量进行倍数累加）
    /// </summary>
    public class LatestMessageData : MessageData
    {
        /// <summary>
        /// Combo count for gift bubbles; this class only stores and copies it, so callers do the
        /// accumulating and, for bubbles, then call RefreshCount.
        /// </summary>
        private int count;

        public int Count
        {
            get { return count; }
            set { SetProperty(ref count, value); }
        }

        public LatestMessageData()
        {

        }

        /// <summary>
        /// Count starts at zero, since it is not a Message field and there is nothing to take it
        /// from.
        /// </summary>
        public LatestMessageData(Message Message) : base(Message)
        {

        }

        /// <summary>
        /// Adds only the combo Count on top of the MessageData copy.
        /// </summary>
        public void Copy(LatestMessageData Data)
        {
            if (Data != null)
            {
                base.Copy(Data);

                Count = Data.Count;
            }
        }
    }

    /// <summary>
    /// Gift bubble view data; a combo count is accumulated in Count and split into per-digit
    /// strings for display.
    /// </summary>
    public class GiftBubbleMessageData : LatestMessageData
    {
        /// <summary>
        /// Digit strings for the bubble, empty until RefreshCount or Copy fills them.
        /// </summary>
        private string countQ = "";
        private string countB = "";
        private string countS = "";
        private string countG = "";
        /// <summary>
        /// Display state kept by callers; this class only stores and copies it.
        /// </summary>
        private bool isShowed = false;
        private long _ShowingBeginTime = 0;
        public string CountQ
        {
            get { return countQ; }
            set { SetProperty(ref countQ, value); }
        }
        public string CountB
        {
            get { return countB; }
            set { SetProperty(ref countB, value); }
        }
        public string CountS
        {
            get { return countS; }
            set { SetProperty(ref countS, value); }
        }
        public string CountG
        {
            get { return countG; }
            set { SetProperty(ref countG, value); }
        }
        public bool IsShowed
        {
            get { return isShowed; }
            set { SetProperty(ref  isShowed, value); }
        }

        public long ShowingBeginTime
        {
            get { return _ShowingBeginTime; }
            set { SetProperty(ref  _ShowingBeginTime, value); }
        }

        public GiftBubbleMessageData()
        {
        }

        /// <summary>
        /// Although the source is a MessageData, the chain of converting constructors ends in
        /// Message's copy constructor, so only Message-level fields arrive; Count is zero and the
        /// digit strings stay empty until RefreshCount runs.
        /// </summary>
        public GiftBubbleMessageData(MessageData Message) : base(Message)
        {
        }

        /// <summary>
        /// Call after changing Count; the digit properties are not updated by the Count setter.
        /// </summary>
        public void RefreshCount()
        {
            // Splits Count into thousands, hundreds, tens and units digit strings for the bubble,
            // e.g. 374 gives Q "", B "3", S "7", G "4".
            if (Count.ToString().Length == 1)
            {
                CountQ = "";
                CountB = "";
                CountS = "";
                // Zero gives G "0" with the other three empty.
                CountG = Count.ToString();
            }
            else if (Count.ToString().Length == 2)
            {
                CountQ = "";
                CountB = "";
                CountS = Count.ToString().Substring(0, 1);
                CountG = Count.ToString().Substring(1, 1);
            }
            else if (Count.ToString().Length == 3)
            {
                CountQ = "";
                CountB = Count.ToString().Substring(0, 1);
                CountS = Count.ToString().Substring(1, 1);
                CountG = Count.ToString().Substring(2, 1);
            }
            else if (Count.ToString().Length == 4)
            {
                CountQ = Count.ToString().Substring(0, 1);
                CountB = Count.ToString().Substring(1, 1);
                CountS = Count.ToString().Substring(2, 1);
                CountG = Count.ToString().Substring(3, 1);
            }
            else
            {
                // Five or more characters, e.g. 12345, cap the display at 9999 instead of showing
                // a cut-off number.
                CountQ = "9";
                CountB = "9";
                CountS = "9";
                CountG = "9";
            }
        }

        /// <summary>
        /// IsShowed and ShowingBeginTime travel with the copy so a copied bubble keeps its display
        /// timing.
        /// </summary>
        public void Copy(GiftBubbleMessageData Data)
        {
            if (Data != null)
            {
                base.Copy(Data);
                // Digits are copied as they stand, not recomputed by RefreshCount; Count itself
                // has already come over in base.Copy.
                CountQ = Data.countQ;
                CountB = Data.CountB;
                CountS = Data.CountS;
                CountG = Data.CountG;
                IsShowed = Data.IsShowed;
                ShowingBeginTime = Data.ShowingBeginTime;
            }
        }
    }

    /// <summary>
    /// 基于消息扩展消息内容（主要用于系统消息）
    /// </summary>
    public class UserSystemMessageData : MessageData
    {
        private int execute;//客户端是否需要立即执行（0、不执行，1、执行）
        private string execute_result;//执行结果语句

        public int Execute
        {
            get { return execute; }
            set { SetProperty(ref execute, value); }
        }

        public string Execute_result
        {
            get { return execute_result; }
            set { SetProperty(ref execute_result, value); }
        }

        /// <summary>
        /// Filled only by the converting constructor from parsed Fragment text; it stays null when
        /// the source had no fragment text or the text did not parse.
        /// </summary>
        private List<HobbyDetailDataItem> _hobbyDetails;

        public List<HobbyDetailDataItem> HobbyDetails
        {
            get { return _hobbyDetails; }
            set { SetProperty(ref _hobbyDetails, value); }
        }

        public UserSystemMessageData()
        {
        }

        public UserSystemMessageData(Message Message) : base(Message)
        {
            // Execute fields and hobby details come over only when the source is itself system
            // message data; the base copy takes the shared message fields.
            if (Message is UserSystemMessageData)
            {
                Execute = ((UserSystemMessageData)Message).Execute;
                Execute_result = ((UserSystemMessageData)Message).Execute_result;

                // Fragment is read here as a JSON list of hobby details; it must not be null, and
                // text that fails to parse leaves HobbyDetails null instead of throwing.
                if (((UserSystemMessageData)Message).Content.Fragment.Length > 0)
                {
                    try
                    {
                        var details = JsonConvert.DeserializeObject<List<HobbyDetailDataItem>>(((UserSystemMessageData)Message).Content.Fragment);
                        HobbyDetails = details;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the converting constructor, this does not parse Fragment; HobbyDetails is taken
        /// as the source already holds it.
        /// </summary>
        public void Copy(UserSystemMessageData Data)
        {
            if (Data != null)
            {
                base.Copy(Data);
                Execute = Data.Execute;
                Execute_result = Data.Execute_result;
                // The hobby list is shared, not cloned.
                HobbyDetails = Data.HobbyDetails;
            }
        }
    }
    
    /// <summary>
    /// Wire body of a message, nested under content. Its string fields default to empty, so absent
    /// JSON keys read as empty text, while the integer profile fields default to zero.
    /// </summary>
    public class MessageBody : NotifyPropertyChanged
    {
        private string type = string.Empty;//类型：1:普通文本2:图片消息3:名片列表
        private string title = string.Empty;
        private string content = string.Empty;
        private string fragment = string.Empty;
        private string link = string.Empty;
        private string extra = string.Empty;
        private string gift_extra = string.Empty;
        private string gift_extra_pc = string.Empty;
        private long totalMilliseconds;

        private int vip;//vip等级（0:非VIP）
        private int sexuality;//性别（1：男，0：女）
        private int birthdate;//年龄
        private string naming;//三符牌照
        private string naming_icon;//三符牌照图标url
        private int naming_type;//三符牌照档次
        private int gift_send_user_type;//送礼人的身份（1:普通用户 2:超级嘉宾 99:系统）

        /// <summary>
        /// 消息类型（string：PersonalChat（私聊）、GivingGift（送礼））
        /// </summary>
        [JsonProperty("type")]
        public string Type
        {
            get { return type; }
            set { SetProperty(ref type, value); }
        }

        /// <summary>
        /// 发送消息人昵称
        /// </summary>
        [JsonProperty("title")]
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        /// <summary>
        /// 发送信息内容
        /// </summary>
        [JsonProperty("content")]
        public string Content
        {
            get { return content; }
            set { SetProperty(ref content, value); }
        }
        
        /// <summary>
        /// 接收信息人ID值
        /// </summary>
        [JsonProperty("fragment")]
        public string Fragment
        {
            get { return fragment; }
            set { SetProperty(ref fragment, value); }
        }

        /// <summary>
        /// 发送信息人ID值
        /// </summary>
        [JsonProperty("link")]
        public string Link
        {
            get { return link; }
            set { SetProperty(ref link, value); }
        }

        [JsonProperty("extra")]
        public string Extra
        {
            get { return extra; }
            set { SetProperty(ref extra, value); }
        }

        [JsonProperty("totalMilliseconds")]
        public long TotalMilliseconds
        {
            get { return totalMilliseconds; }
            // The only setter in this class that assigns its field directly instead of going
            // through SetProperty.
            set { totalMilliseconds = value; }
        }

        [JsonProperty("vip")]
        public int Vip
        {
            get { return vip; }
            set { SetProperty(ref vip, value); }
        }

        /// <summary>
        /// The JSON key is birthdate while the property is Age; MessageData uses the same field and
        /// property pair.
        /// </summary>
        [JsonProperty("birthdate")]
        public int Age
        {
            get { return birthdate; }
            set { SetProperty(ref birthdate, value); }
        }

        [JsonProperty("sexuality")]
        public int Sexuality
        {
            get { return sexuality; }
            set { SetProperty(ref sexuality, value); }
        }

        [JsonProperty("naming")]
        public string Naming
        {
            get { return naming; }
            set { SetProperty(ref naming, value); }
        }

        [JsonProperty("naming_icon")]
        public string Naming_icon
        {
            get { return naming_icon; }
            set { SetProperty(ref naming_icon, value); }
        }

        [JsonProperty("naming_type")]
        public int Naming_type
        {
            get { return naming_type; }
            set { SetProperty(ref naming_type, value); }
        }

        [JsonProperty("gift_extra")]
        public string Gift_extra
        {
            get { return gift_extra; }
            set { SetProperty(ref gift_extra, value); }
        }

        [JsonProperty("gift_send_user_type")]
        public int Gift_send_user_type
        {
            get { return gift_send_user_type; }
            set { SetProperty(ref gift_send_user_type, value); }
        }

        [JsonProperty("gift_extra_pc")]
        public string Gift_extra_PC
        {
            get { return gift_extra_pc; }
            set { SetProperty(ref gift_extra_pc, value); }
        }

        /// <summary>
        /// Field-by-field value comparison used by Message.EqualsTo; identical references short-cut
        /// to true.
        /// </summary>
        public bool EqualsTo(MessageBody Body)
        {
            if (this == Body) return true;
            if (Body == null) return false;
            if (Type != Body.Type) return false;
            if (Title != Body.Title) return false;
            if (Content != Body.Content) return false;
            // C# strings compare by value with !=, so two separately deserialized bodies with the
            // same text count as equal.
            if (Fragment != Body.Fragment) return false;
            if (Link != Body.Link) return false;
            if (Extra != Body.Extra) return false;
            if (TotalMilliseconds != Body.TotalMilliseconds) return false;
            if (Vip != Body.Vip) return false;
            if (Age != Body.Age) return false;
            if (Sexuality != Body.Sexuality) return false;
            if (Naming != Body.Naming) return false;
            if (Naming_icon != Body.Naming_icon) return false;
            if (Naming_type != Body.Naming_type) return false;
            if (Gift_extra != Body.gift_extra) return false;
            if (Gift_send_user_type != Body.Gift_send_user_type) return false;
            if (Gift_extra_PC != Body.Gift_extra_PC) return false;
            return true;
        }

        /// <summary>
        /// Copies every serialized field; a null source leaves this body unchanged.
        /// </summary>
        public void Copy(MessageBody Body)
        {
            if (Body != null)
            {
                Type = Body.Type;
                Title = Body.Title;
                Content = Body.Content;
                Fragment = Body.Fragment;
                Link = Body.Link;
                Extra = Body.Extra;
                TotalMilliseconds = Body.TotalMilliseconds;
                Vip = Body.Vip;
                Sexuality = Body.Sexuality;
                Age = Body.Age;
                Naming = Body.Naming;
                Naming_icon = Body.Naming_icon;
                Naming_type = Body.Naming_type;
                Gift_extra = Body.gift_extra;
                Gift_send_user_type = Body.Gift_send_user_type;
                Gift_extra_PC = Body.Gift_extra_PC;
            }
        }
    }

    /// <summary>
    /// Holds one message as an unparsed string.
    /// </summary>
    public class MessageRaw
    {
        public string Raw { get; set; }
    }

    /// <summary>
    /// Pairs a target user id with a MessageCommandType value.
    /// </summary>
    public class MessageCommand
    {
        public int ToUserID { get; set; }

        public MessageCommandType Command { get; set; }
    }

    /// <summary>
    /// Transport envelope with both a byte payload and a text payload, tagged by EnumMessageType
    /// and an ID; IsOffline starts false.
    /// </summary>
    public class RTMMessage
    {
        public bool IsOffline { get; set; } = false;

        public long ServerReceivedTs { get; }

        public byte[] Data { get; set; }

        public string Text { get; set; }

        public EnumMessageType Type { get; set; }

        public long ID { get; set; }
    }

    /// <summary>
    /// The lowercase property names match the JSON keys directly, without JsonProperty attributes.
    /// </summary>
    public class NoticeMessage
    {
        public int type { get; set; }
        public string url { get; set; }
        public string content { get; set; }
        public string color { get; set; }
    }

    /// <summary>
    /// Response whose data is a list of plain strings, not parsed Message objects, with count and a
    /// timestamp alongside.
    /// </summary>
    public class MessageHistorty : Base
	{
		public int timestamp { get; set; }
		public int code { get; set; }
		public string msg { get; set; }
		public int count { get; set; }
		public List<string> data { get; set; }
	}

    /// <summary>
    /// Abstract base for the message tables. Each concrete subclass names its own table, and all of
    /// them share these columns, which mirror Message with the body held as text.
    /// </summary>
    public abstract class MessageDB
    {
        /// <summary>
        /// 策略：app client提供消息ID主键，无法添加缺省值（服务器也添加为主键）
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("_id")]
        public int _id { get; set; }
        public int user_id { get; set; }
        public int create_time { get; set; }
        public string content { get; set; }
        public int to_user_id { get; set; }
        public int status { get; set; }
        public int msg_type { get; set; }
        public string room { get; set; }
        public int display_time { get; set; }

        /// <summary>
        /// Parameterless construction lets the SQLite library create the concrete row types when it
        /// reads rows back.
        /// </summary>
        public MessageDB()
        {

        }

        /// <summary>
        /// Message must not be null. Room_name and head frame are not stored, so they are lost on a
        /// round trip.
        /// </summary>
        public MessageDB(Message Message)
        {
            // _id is not set here, so it stays zero unless a subclass constructor assigns it.
            user_id = Message.User_id;
            create_time = Message.Create_time;
            // Content is kept as serialized JSON text because the table column is a string;
            // ToMessage parses it back.
            content = JsonConvert.SerializeObject(Message.Content);
            to_user_id = Message.To_user_id;
            status = Message.Status;
            msg_type = Message.Msg_type;
            room = Message.Room;
            display_time = Message.Display_time;
        }

        /// <summary>
        /// Produces a plain Message, never a subclass. Stored text "null", which is written for a
        /// Message whose Content was null, parses without error and gives back a null Content.
        /// </summary>
        public Message ToMessage()
        {
            try
            {
                return new Message()
                {
                    User_id = user_id,
                    Create_time = create_time,
                    Content = JsonConvert.DeserializeObject<MessageBody>(content),
                    To_user_id = to_user_id,
                    Status = status,
                    Msg_type = msg_type,
                    Room = room,
                    Display_time = display_time
                };
            }
            catch (Exception)
            {

            }
            // Null means the stored content JSON could not be read back into a MessageBody.
            return null;
        }
    }

    /// <summary>
    /// Private chat rows; this type differs from UserOrderChatDB only in its table name.
    /// </summary>
    [Table("UserPrivateChatDB")]
    public class UserPrivateChatDB : MessageDB
    {

        public UserPrivateChatDB()
        {

        }

        /// <summary>
        /// _id is left at zero, and the key is marked AutoIncrement.
        /// </summary>
        public UserPrivateChatDB(Message Message) : base(Message)
        {

        }

        /// <summary>
        /// Sets _id after the field copy so the record maps to that row.
        /// </summary>
        public UserPrivateChatDB(int _id, Message Message) : this(Message)
        {
            this._id = _id;
        }
    }

    [Table("UserOrderChatDB")]
    public class UserOrderChatDB : MessageDB
    {
        public UserOrderChatDB()
        {

        }

        public UserOrderChatDB(Message Message) : base(Message)
        {

        }

        /// <summary>
        /// Same two-step pattern as the private chat row: this(Message) copies the fields, then the
        /// row id is set.
        /// </summary>
        public UserOrderChatDB(int _id, Message Message) : this(Message)
        {
            this._id = _id;
        }
    }

    /// <summary>
    /// Adds two execute columns on top of the shared message columns.
    /// </summary>
    [Table("UserSystemMessageDB")]
    public class UserSystemMessageDB : MessageDB
    {
        public int execute { get; set; }
        public string execute_result { get; set; } = string.Empty;

        public UserSystemMessageDB()
        {
        }

        /// <summary>
        /// A plain Message source leaves execute at zero and execute_result empty.
        /// </summary>
        public UserSystemMessageDB(Message Message) : base(Message)
        {
            if (Message is UserSystemMessageData)
            {
                execute = ((UserSystemMessageData)Message).Execute;
                execute_result = ((UserSystemMessageData)Message).Execute_result;
            }
        }

        /// <summary>
        /// Hides MessageDB.ToMessage with new, so a call through a MessageDB reference still
        /// returns a plain Message without the execute fields. base.ToMessage yields a plain
        /// Message, so the converting constructor's type check fails and HobbyDetails stays null;
        /// Execute and Execute_result come from the stored columns instead.
        /// </summary>
        public new UserSystemMessageData ToMessage()
        {
            try
            {
                // base.ToMessage returns null on bad stored JSON, and the constructor then throws
                // on the null source; the catch turns that into a null result.
                return new UserSystemMessageData(base.ToMessage())
                {
                    Execute = execute,
                    Execute_result = execute_result
                };
            }
            catch (Exception)
            {

            }
            return null;
        }
    }

    /// <summary>
    /// Profile table kept apart from the message rows, holding one row per user id.
    /// </summary>
    [Table("UserNameAvatarDB")]
    public class UserNameAvatarDB
    {
        /// <summary>
        /// Keyed by user id without auto increment, so saving the same id again targets the same
        /// row.
        /// </summary>
        [PrimaryKey, Column("_id")]
        public int _id { get; set; }
        public string name { get; set; }
        public string avatar { get; set; }

        /// <summary>
        /// Returns null for a null input so callers can filter missing users.
        /// </summary>
        public static UserNameAvatarDB ToUserNameAvatarDB(UserNameAvatar UserNameAvatar)
        {
            if (UserNameAvatar != null)
            {
                return new UserNameAvatarDB()
                {
                    _id = UserNameAvatar.id,
                    name = UserNameAvatar.name,
                    avatar = UserNameAvatar.avatar,
                };
            }
            return null;
        }
    }

    /// <summary>
    /// Plain record of four strings with no behaviour and no JSON or table attributes.
    /// </summary>
    public class Monkey
    {
        public string Name { get; set; }
        public string Location { get; set; }
        public string Details { get; set; }
        public string ImageUrl { get; set; }
    }
}
