/*
 * Holds one lobby chat message for a list view, decoding the sender's and receiver's role badges
 * from the message's Extra JSON and choosing a cell template for it. The static ToMessageData and
 * MergeRoleNameplate helpers build a MessageData and write the room roles into Content.Extra as a
 * JSON array of LobbyRoleNameplate. The ToRoleNameplate overloads turn boss, host and queue
 * records into entries for that array. The MessageData setter later reads the array back and fills
 * UserRoleName, UserRoleBackgroundColor and their ToUser counterparts. getTemplateSelector
 * compares User_id and To_user_id with MyId, then Content.Type, to pick one of the shared static
 * DataTemplate instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Voice.CustomCells;
using Voice.Models;
using Xamarin.Forms;

namespace Voice.ViewModels {
    /// <summary>
    /// 大厅聊天
    /// </summary>
    public class LobbyChatMessageViewModel : AbstractMessageViewModel {
        /// <summary>
        /// 老板角色
        /// </summary>
        public static readonly int ROLE_BOSS = 0;
        /// <summary>
        /// 客服角色，主持人
        /// </summary>
        public static readonly int ROLE_SERVICER = 1;
        /// <summary>
        /// 大神
        /// </summary>
        public static readonly int ROLE_GOD = 2;
        /// <summary>
        /// 备选大神
        /// </summary>
        public static readonly int ROLE_WILLING = 3;

        /// <summary>
        /// These templates are static and shared by every instance, so each call to
        /// getTemplateSelector hands back one of these same objects rather than building a new
        /// template.
        /// </summary>
        private static readonly DataTemplate OrderChatSystemPublicDataTemplate =
            new DataTemplate(typeof(LobbyChatSystemPublicViewCell));

        private static readonly DataTemplate OrderChatSystemPrivateDataTemplate =
            new DataTemplate(typeof(LobbyChatSystemPrivateViewCell));

        private static readonly DataTemplate OrderChatFromPublicDataTemplate =
            new DataTemplate(typeof(OrderChatFromPublicViewCell));

        private static readonly DataTemplate OrderChatToPublicDataTemplate =
            new DataTemplate(typeof(OrderChatToPublicViewCell));

        private static readonly DataTemplate OrderChatMyImcomingDataTemplate =
            new DataTemplate(typeof(LobbyChatMyImcoingViewCell));

        private static readonly DataTemplate OrderChatMyOutgoingDataTemplate =
            new DataTemplate(typeof(LobbyChatMyOutgoingViewCell));

        private static readonly DataTemplate LobbyChatFromPublicEmojiDataTemplate =
            new DataTemplate(typeof(LobbyChatFromPublicEmojiViewCell));

        private static readonly DataTemplate LobbyChatToPublicEmojiDataTemplate =
            new DataTemplate(typeof(LobbyChatToPublicEmojiViewCell));

        private static readonly DataTemplate LobbyChatMyImcomingEmojiDataTemplate =
            new DataTemplate(typeof(LobbyChatMyImcoingEmojiViewCell));

        private static readonly DataTemplate LobbyChatMyOutgoingEmojiDataTemplate =
            new DataTemplate(typeof(LobbyChatMyOutgoingEmojiViewCell));

        private static readonly DataTemplate LobbyChatGiftDataTemplate =
            new DataTemplate(typeof(OrderChatGiftViewCell));

        private static readonly DataTemplate LobbyChatWelcomeTemplate =
            new DataTemplate(typeof(LobbyChatWelcomeViewCell));

        /// <summary>
        /// 发送这条消息的客户端生成的临时id，数据库中爱聊OrderChatDB的Id
        /// </summary>
        public int OrderChatDBId { get; set; } = -1;

        /// <summary>
        /// 临时私聊会话保存到数据库的会话ID，PrivateChatDB的id
        /// </summary>
        public int PrivateChatDBId { get; set; } = -1;

        public LobbyChatMessageViewModel(int MyId) : base(MyId) {
            this.MyId = MyId;
        }

        private string _UserRoleName;

        public string UserRoleName
        {
            get => _UserRoleName;
            set => SetProperty(ref _UserRoleName, value);
        }

        private string _UserRoleBackgroundColor;

        public string UserRoleBackgroundColor
        {
            get => _UserRoleBackgroundColor;
            set => SetProperty(ref _UserRoleBackgroundColor, value);
        }

        private string _ToUserRoleName;

        public string ToUserRoleName
        {
            get => _ToUserRoleName;
            set => SetProperty(ref _ToUserRoleName, value);
        }

        private string _ToUserRoleBackgroundColor;

        public string ToUserRoleBackgroundColor
        {
            get => _ToUserRoleBackgroundColor;
            set => SetProperty(ref _ToUserRoleBackgroundColor, value);
        }

        private string _MessageStatus = string.Empty;

        public string MessageStatus
        {
            get => _MessageStatus;
            set => SetProperty(ref _MessageStatus, value);
        }

        /// <summary>
        /// 传参为已经拼好角色的数据，角色值为null时可以使用默认角色渲染，角色值在构建方法中默认初始化了
        /// </summary>
        public MessageData MessageData
        {
            get => _MessageData;
            // A null value is ignored, and so is a value whose Content is null; in both cases
            // _MessageData keeps its previous value and no change is raised. The role properties
            // are set before SetProperty, so listeners notified of the new MessageData already
            // find the badge values in place.
            set
            {
                if (value != null)
                {
                    var MessageData = value;
                    if (MessageData.Content != null)
                    {
                        try
                        {
                            // Command and gift bodies skip role decoding, and so does any Extra of
                            // 10 characters or fewer. An empty list written by MergeRoleNameplate
                            // is "[]", which is two characters long, so it never reaches
                            // deserialization.
                            if (!string.IsNullOrWhiteSpace(MessageData.Content.Extra) &&
                                MessageData.Content.Type != "BODY_TYPE_COMMAND_MESSAGE" &&
                                MessageData.Content.Type != "BODY_TYPE_GIFT_MESSAGE" &&
                                MessageData.Content.Extra.Length > 10)
                            {
                                //如果扩展字段包含角色信息，则进入房间的用户角色id将被反序列化到这个变量中
                                IList<LobbyRoleNameplate> LobbyRoleNameplates =
                                    JsonConvert.DeserializeObject<IList<LobbyRoleNameplate>>(MessageData.Content
                                        .Extra);
                                // Only positive ids are looked up. An id of 0 or below, which
                                // getTemplateSelector treats as a system sender, leaves the sender
                                // badge untouched.
                                if (MessageData.User_id > 0)
                                {
                                    //查找出发送者是不是当前房间中存在的人
                                    var MyRoleNameplate = from LobbyRoleNameplate in LobbyRoleNameplates
                                        where LobbyRoleNameplate.UserId == MessageData.User_id
                                        select LobbyRoleNameplate;
                                    if (MyRoleNameplate.Count() > 0)
                                    {
                                        // The match is copied through the copying constructor
                                        // rather than used as is. Json.NET fills a nameplate
                                        // through its public parameterless constructor and public
                                        // setters, so RoleName stays null and the colour stays at
                                        // its default until the constructor's role switch runs
                                        // again on the copied values. Example: {UserId 7, Role 2,
                                        // Position 3, Sexuality 1} becomes "大神3" on "#68cfff".
                                        LobbyRoleNameplate RoleNameplate =
                                            new LobbyRoleNameplate(MyRoleNameplate.First());
                                        UserRoleName = RoleNameplate.GetRoleName();
                                        UserRoleBackgroundColor = RoleNameplate.GetRoleBackgroundColor();
                                    }
                                }

                                // The same lookup is done for the receiver. When several entries
                                // share one id, First takes the earliest one in the array.
                                if (MessageData.To_user_id > 0)
                                {
                                    //查找出接收者是不是当前房间中存在的人
                                    var ToUserRoleNameplate = from LobbyRoleNameplate in LobbyRoleNameplates
                                        where LobbyRoleNameplate.UserId == MessageData.To_user_id
                                        select LobbyRoleNameplate;
                                    if (ToUserRoleNameplate.Count() > 0)
                                    {
                                        LobbyRoleNameplate RoleNameplate =
                                            new LobbyRoleNameplate(ToUserRoleNameplate.First());
                                        ToUserRoleName = RoleNameplate.GetRoleName();
                                        ToUserRoleBackgroundColor = RoleNameplate.GetRoleBackgroundColor();
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                            //没有角色扩展数据
                        }

                        // This line is reached whether or not decoding succeeded. The catch above
                        // swallows the Json.NET exception for an Extra that is not a nameplate
                        // array, so bad role data never stops the message itself from being
                        // stored.
                        SetProperty(ref _MessageData, MessageData);
                    }
                }
            }
        }

        /// <summary>
        /// 生成聊天消息体json，外部调用生成消息假象数据时使用的方法，此方法用于不存在扩展字段的房间角色
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="UserName"></param>
        /// <param name="ToUserId"></param>
        /// <param name="ToUserName"></param>
        /// <param name="Content"></param>
        /// <param name="RoleNameplates"></param>
        /// <returns></returns>
        public static MessageData ToMessageData(int UserId, string UserName, int ToUserId, string ToUserName,
            string Content, params LobbyRoleNameplate[] RoleNameplates) {
            // Wraps plain text in a MessageBody whose other fields keep their defaults, then
            // passes it to the MessageBody overload.
            return ToMessageData(UserId, UserName, ToUserId, ToUserName, new MessageBody {
                Content = Content
            }, RoleNameplates);
        }

        /// <summary>
        /// 生成聊天消息体json，外部调用生成消息假象数据时使用的方法
        /// </summary>
        /// <param name="UserId"></param>
        /// <param name="UserName"></param>
        /// <param name="ToUserId"></param>
        /// <param name="ToUserName"></param>
        /// <param name="Body"></param>
        /// <param name="RoleNameplates"></param>
        /// <returns></returns>
        public static MessageData ToMessageData(int UserId, string UserName, int ToUserId, string ToUserName,
            MessageBody Body, params LobbyRoleNameplate[] RoleNameplates) {
            // A null body yields null without building a message, so callers must check the
            // result.
            if (Body != null)
            {
                MessageData MessageData = new MessageData {
                    User_id = UserId, User_name = UserName, To_user_id = ToUserId, To_user_name = ToUserName, Content = Body
                };
                // The role list is written after the message is built, which overwrites any Extra
                // the Body already carried.
                MergeRoleNameplate(MessageData, RoleNameplates);
                return MessageData;
            }

            return null;
        }

        /// <summary>
        /// 把角色信息拼到消息体中的扩展字段中，房间中大神的排位信息就是添加在这个方法之上的
        /// </summary>
        /// <param name="Message"></param>
        /// <param name="RoleNameplates"></param>
        public static void MergeRoleNameplate(Message Message, params LobbyRoleNameplate[] RoleNameplates) {
            // Does nothing when the message or its content is null. Otherwise Extra is replaced,
            // not appended to, by a JSON array of the given nameplates in the given order. With no
            // nameplates it becomes "[]".
            if (Message != null && Message.Content != null)
            {
                IList<LobbyRoleNameplate> Nameplates = new List<LobbyRoleNameplate>();
                foreach (LobbyRoleNameplate In in RoleNameplates)
                {
                    Nameplates.Add(In);
                }

                // Only the public properties (UserId, Role, Position, Vip, Sexuality) go into the
                // JSON. RoleName and the colour are private, so they are rebuilt from Role,
                // Position and Sexuality when the array is read back.
                Message.Content.Extra = JsonConvert.SerializeObject(Nameplates);
            }
        }

        /// <summary>
        /// 把房间的老板转换成消息扩展字段中的角色数据，这个方法将被用于批量创建大厅角色的时候使用
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public static LobbyRoleNameplate ToRoleNameplate(Boss Data) {
            if (Data != null)
            {
                // A boss is always role 0 at position 0, which the nameplate constructor renders
                // as "老板" on "#f1bc04".
                return new LobbyRoleNameplate(Data.user_id, ROLE_BOSS, 0, Data.sexuality,Data.vip_level);
            }

            return null;
        }

        /// <summary>
        /// 把房间的客服（主持人）转换成消息扩展字段中的角色数据，这个方法将被用于批量创建大厅角色的时候使用
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public static LobbyRoleNameplate ToRoleNameplate(Cs Data) {
            if (Data != null)
            {
                // A host maps to role 1 at position 0, which is rendered as "主持" on "#2C9EFF".
                return new LobbyRoleNameplate(Data.user_id, ROLE_SERVICER, 0, Data.sexuality,Data.vip_level);
            }

            return null;
        }

        /// <summary>
        /// 把房间的大神转换成消息扩展字段中的角色数据，这个方法将被用于批量创建大厅角色的时候使用
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public static LobbyRoleNameplate ToRoleNameplate(RoomQueueData Data) {
            if (Data == null)
            {
                return null;
            }

            // Role and Position stay -1 when neither seat value is set. The nameplate
            // constructor's default branch turns role -1 into the visitor badge "游客".
            int Role = -1;
            int Position = -1;
            // A seated position wins over a selected one. Position 3 gives ROLE_GOD and "大神3";
            // position 0 with selected_position 2 gives ROLE_WILLING and "备选2". Any value of 0 or
            // below counts as unset.
            if (Data.position > 0)
            {
                Role = ROLE_GOD;
                Position = Data.position;
            }
            else if (Data.selected_position > 0)
            {
                Role = ROLE_WILLING;
                Position = Data.selected_position;
            }

            return new LobbyRoleNameplate(Data.user_id, Role, Position, Data.sexuality, Data.vip_level);
        }

        /// <summary>
        /// 把房间的大神转换成消息扩展字段中的角色数据，这个方法将被用于批量创建大厅角色的时候使用
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public static LobbyRoleNameplate ToRoleNameplate(LobbyQueueData Data) {
            // Uses the same mapping as the RoomQueueData overload, applied to lobby queue records,
            // with the same -1 fallback when neither position is above 0.
            if (Data == null) {
                return null;
            }

            int Role = -1;
            int Position = -1;
            if (Data.position > 0) {
                Role = ROLE_GOD;
                Position = Data.position;
            } else if (Data.selected_position > 0) {
                Role = ROLE_WILLING;
                Position = Data.selected_position;
            }

            return new LobbyRoleNameplate(Data.user_id, Role, Position, Data.sexuality, Data.vip_level);
        }

        /// <summary>
        /// 判断一个消息是不是包含房间角色信息
        /// </summary>
        /// <param name="Message"></param>
        /// <returns></returns>
        public static bool HaveRoleNameplate(Message Message) {
            // A null message, null content or empty Extra counts as having no role data, and no
            // parsing is attempted.
            if (Message != null && Message.Content != null && !string.IsNullOrEmpty(Message.Content.Extra))
            {
                try
                {
                    //反序列化扩展字段，扩展字段中包含角色信息
                    if (Task.Run(() => JsonConvert.DeserializeObject<List<LobbyRoleNameplate>>(Message.Content.Extra)).Result
                            .Where(Item => Item.UserId == Message.User_id || Item.UserId == Message.To_user_id)
                            .Count() > 0)
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                    //扩展字段无法转换，没有角色信息
                }
            }

            return false;
        }

        /// <summary>
        /// 房间中显示各种样式的消息的方法在这里快捷的分支
        /// </summary>
        /// <returns></returns>
        public override DataTemplate getTemplateSelector() {
            //特殊处理空模型
            if (MessageData == null)
            {
                return null;
            }

            // Branches first on who sent the message, then on Content.Type. Custom or number emoji
            // bodies get an enlarged emoji cell, gift and room-entry bodies get the same gift and
            // welcome cells in every branch, and anything else gets the plain text cell for that
            // direction.
            int UserId = MessageData.User_id;
            int ToUserId = MessageData.To_user_id;
            // A positive sender id marks a user message. A sender id of 0 or below falls through
            // to the system-message checks after this block.
            if (UserId > 0)
            {
                //是我发出的消息
                if (UserId == MyId)
                {
                    //给谁
                    if (ToUserId > 0)
                    {
                        //自定义表情单页放大表情
                        if (MessageData.Content.Type.Equals("BODY_TYPE_CUSTOMEMOJI_MESSAGE") ||
                            MessageData.Content.Type.Equals("BODY_TYPE_NUMBEREMOJI_MESSAGE"))
                        {
                            return LobbyChatMyOutgoingEmojiDataTemplate;
                        }
                        else if (MessageData.Content.Type.Equals("BODY_TYPE_GIFT_MESSAGE"))
                        {
                            return LobbyChatGiftDataTemplate;
                        }
                        else if (MessageData.Content.Type.Equals("BODY_TYPE_INROOM_MESSAGE"))
                        {
                            return LobbyChatWelcomeTemplate;
                        }
                        else
                        {
                            return OrderChatMyOutgoingDataTemplate;
                        }
                    }
                    else
                    {
                        if (MessageData.Content.Type.Equals("BODY_TYPE_CUSTOMEMOJI_MESSAGE") ||
                            MessageData.Content.Type.Equals("BODY_TYPE_NUMBEREMOJI_MESSAGE"))
                        {
                            return LobbyChatToPublicEmojiDataTemplate;
                        }
                        else if (MessageData.Content.Type.Equals("BODY_TYPE_GIFT_MESSAGE"))
                        {
                            return LobbyChatGiftDataTemplate;
                        }
                        else if (MessageData.Content.Type.Equals("BODY_TYPE_INROOM_MESSAGE"))
                        {
                            return LobbyChatWelcomeTemplate;
                        }
                        else
                        {
                            return OrderChatToPublicDataTemplate;
                        }
                    }
                }
                else if (ToUserId == MyId)
                {
                    if (MessageData.Content.Type.Equals("BODY_TYPE_CUSTOMEMOJI_MESSAGE") ||
                        MessageData.Content.Type.Equals("BODY_TYPE_NUMBEREMOJI_MESSAGE"))
                    {
                        return LobbyChatMyImcomingEmojiDataTemplate;
                    }
                    else if (MessageData.Content.Type.Equals("BODY_TYPE_GIFT_MESSAGE"))
                    {
                        return LobbyChatGiftDataTemplate;
                    }
                    else if (MessageData.Content.Type.Equals("BODY_TYPE_INROOM_MESSAGE"))
                    {
                        return LobbyChatWelcomeTemplate;
                    }
                    else
                    {
                        return OrderChatMyImcomingDataTemplate;
                    }
                }
                else
                {
                    if (MessageData.Content.Type.Equals("BODY_TYPE_CUSTOMEMOJI_MESSAGE") ||
                        MessageData.Content.Type.Equals("BODY_TYPE_NUMBEREMOJI_MESSAGE"))
                    {
                        return LobbyChatFromPublicEmojiDataTemplate;
                    }
                    else if (MessageData.Content.Type.Equals("BODY_TYPE_GIFT_MESSAGE"))
                    {
                        return LobbyChatGiftDataTemplate;
                    }
                    else if (MessageData.Content.Type.Equals("BODY_TYPE_INROOM_MESSAGE"))
                    {
                        return LobbyChatWelcomeTemplate;
                    }
                    else
                    {
                        return OrderChatFromPublicDataTemplate;
                    }
                }
            }

            // Only system messages reach this point. One addressed to me uses the private system
            // cell and one with receiver 0 uses the public system cell. One addressed to any other
            // user returns null, just as a null MessageData does above.
            if (ToUserId == MyId)
            {
                return OrderChatSystemPrivateDataTemplate;
            }

            //系统发给人的系统消息
            if (ToUserId == 0)
            {
                return OrderChatSystemPublicDataTemplate;
            }

            return null;
        }
    }
}
