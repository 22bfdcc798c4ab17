/*
 * Builds and reads role nameplates, which travel as a JSON array in a chat message's
 * Content.Extra, and picks the cell template for each order chat message. Static helpers turn
 * boss, servicer and queue records into RoleNameplate objects. When ToMessageData builds a
 * message, MergeRoleNameplate serializes those nameplates into Extra. Assigning a message to
 * OrderChatMessageViewModel.MessageData parses Extra back, rebuilds the sender's and recipient's
 * nameplates and exposes their labels and colours as bindable properties. getTemplateSelector then
 * chooses a view cell from the sender id, the recipient id, the viewer's own id and the body type.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms;
using Voice.Models;
using Voice.CustomCells;
using System.Threading.Tasks;

namespace Voice.ViewModels
{
    /// <summary>
    /// Carries a user's role, seat position and sexuality. Only the constructor that takes ids
    /// derives the display label and hex background colour from these values.
    /// </summary>
    public class RoleNameplate
    {
        public RoleNameplate()
        {

        }

        /// <summary>
        /// Copy constructor that runs the derivation again. Nameplates read from JSON need it,
        /// because deserialization goes through the parameterless constructor and leaves the label
        /// null and the colour at its default.
        /// </summary>
        public RoleNameplate(RoleNameplate Nameplate) : this(Nameplate.UserId, Nameplate.Role, Nameplate.Position, Nameplate.Sexuality)
        {

        }

        public RoleNameplate(int UserId, int Role, int Position = 0, int Sexuality = 0)
        {
            this.UserId = UserId;
            this.Role = Role;
            this.Position = Position;

            this.Sexuality = Sexuality;

            // Role picks the label. For gods and alternates the label gets Position appended, so
            // Role 2 with Position 3 gives the god label followed by "3". For those two roles,
            // Sexuality 0 picks the pink colour and any other value picks the blue one.
            switch (Role)
            {
                case (int)Roles.ROLE_BOSS:
                    RoleName = "老板";
                    RoleBackgroundColor = "#f1bc04";
                    break;
                case (int)Roles.ROLE_SERVICER:
                    RoleName = "管家";
                    RoleBackgroundColor = "#2C9EFF";
                    break;
                case (int)Roles.ROLE_GOD:
                    RoleName = "大神" + Position.ToString();
                    if (Sexuality == 0)
                    {
                        RoleBackgroundColor = "#ff6ca0";
                    }
                    else
                    {
                        RoleBackgroundColor = "#68cfff";
                    }
                    break;
                case (int)Roles.ROLE_WILLING:
                    RoleName = "备选" + Position.ToString();
                    if (Sexuality == 0)
                    {
                        RoleBackgroundColor = "#ff6ca0";
                    }
                    else
                    {
                        RoleBackgroundColor = "#68cfff";
                    }
                    break;
                // Any other role gets the default label and blue. This includes the -1 that
                // ToRoleNameplate produces for queue entries with no position.
                default:
                    RoleName = "好友";
                    RoleBackgroundColor = "#2C9EFF";
                    break;
            }
        }

        /// <summary>
        /// These values match the int ROLE_ constants on OrderChatMessageViewModel, which callers
        /// pass into the constructor.
        /// </summary>
        public enum Roles
        {
            ROLE_BOSS = 0,
            ROLE_SERVICER = 1,
            ROLE_GOD = 2,
            ROLE_WILLING = 3
        }

        public int UserId { get; set; }
        public int Role { get; set; }
        /// <summary>
        /// Private and get-only, so these can be assigned only in a constructor, are read through
        /// the two getter methods, and are not written into the JSON.
        /// </summary>
        private string RoleName { get; }
        /// <summary>
        /// This default is what remains when only the parameterless constructor runs, as it does on
        /// deserialization.
        /// </summary>
        private string RoleBackgroundColor { get; } = "#2C9EFF";
        public int Position { get; set; }

        public int Sexuality { get; set; }

        public string GetRoleName()
        {
            return RoleName;
        }

        public string GetRoleBackgroundColor()
        {
            return RoleBackgroundColor;
        }
    }

    public class OrderChatMessageViewModel : AbstractMessageViewModel
    {
        /// <summary>
        /// Same numbers as RoleNameplate.Roles, kept as plain ints for the RoleNameplate
        /// constructor.
        /// </summary>
        public static readonly int ROLE_BOSS = 0;
        public static readonly int ROLE_SERVICER = 1;
        public static readonly int ROLE_GOD = 2;
        public static readonly int ROLE_WILLING = 3;
        public int OrderChatDBId { get; set; } = -1;
        public int PrivateChatDBId { get; set; } = -1;
        private string _UserRoleName;
        private string _UserRoleBackgroundColor;
        private string _ToUserRoleName;
        private string _ToUserRoleBackgroundColor;
        private string _MessageStatus = string.Empty;
        /// <summary>
        /// The templates are static, so every message view model shares one DataTemplate per cell
        /// type.
        /// </summary>
        private static readonly DataTemplate OrderChatSystemPublicDataTemplate = new DataTemplate(typeof(OrderChatSystemPublicViewCell));
        private static readonly DataTemplate OrderChatSystemPrivateDataTemplate = new DataTemplate(typeof(OrderChatSystemPrivateViewCell));
        private static readonly DataTemplate OrderChatFromPublicDataTemplate = new DataTemplate(typeof(OrderChatFromPublicViewCell));
        private static readonly DataTemplate OrderChatToPublicDataTemplate = new DataTemplate(typeof(OrderChatToPublicViewCell));
        private static readonly DataTemplate OrderChatMyImcomingDataTemplate = new DataTemplate(typeof(OrderChatMyImcomingViewCell));
        private static readonly DataTemplate OrderChatMyOutgoingDataTemplate = new DataTemplate(typeof(OrderChatMyOutgoingViewCell));
        private static readonly DataTemplate OrderChatFromPublicEmojiDataTemplate = new DataTemplate(typeof(OrderChatFromPublicEmojiViewCell));
        private static readonly DataTemplate OrderChatToPublicEmojiDataTemplate = new DataTemplate(typeof(OrderChatToPublicEmojiViewCell));
        private static readonly DataTemplate OrderChatMyImcomingEmojiDataTemplate = new DataTemplate(typeof(OrderChatMyImcoingEmojiViewCell));
        private static readonly DataTemplate OrderChatMyOutgoingEmojiDataTemplate = new DataTemplate(typeof(OrderChatMyOutgoingEmojiViewCell));
        private static readonly DataTemplate OrderChatGiftDataTemplate = new DataTemplate(typeof(OrderChatGiftViewCell));
        private static readonly DataTemplate OrderChatWelcomeTemplate = new DataTemplate(typeof(OrderChatWelcomeViewCell));

        public OrderChatMessageViewModel(int MyId) : base(MyId)
        {
            this.MyId = MyId;
        }

        public string UserRoleName
        {
            get
            {
                return _UserRoleName;
            }
            set
            {
                SetProperty(ref _UserRoleName, value);
            }
        }

        public string UserRoleBackgroundColor
        {
            get
            {
                return _UserRoleBackgroundColor;
            }
            set
            {
                SetProperty(ref _UserRoleBackgroundColor, value);
            }
        }

        public string ToUserRoleName
        {
            get
            {
                return _ToUserRoleName;
            }
            set
            {
                SetProperty(ref _ToUserRoleName, value);
            }
        }

        public string ToUserRoleBackgroundColor
        {
            get
            {
                return _ToUserRoleBackgroundColor;
            }
            set
            {
                SetProperty(ref _ToUserRoleBackgroundColor, value);
            }
        }

        /// <summary>
        /// Hides the base MessageData. The setter ignores null and any message with null Content,
        /// which leaves the previous message in place. Every other message is stored after an
        /// attempt to fill in the role labels.
        /// </summary>
        public new MessageData MessageData
        {
            get
            {
                return _MessageData;
            }
            set
            {
                if (value != null)
                {
                    var TmpMessageData = value;
                    if (TmpMessageData.Content != null)
                    {
                        try
                        {
                            if (!string.IsNullOrWhiteSpace(TmpMessageData.Content.Extra))
                            {
                                // Extra holds the array written by MergeRoleNameplate. A parse
                                // error falls into the empty catch: the role properties keep their
                                // earlier values, and the message is still stored below.
                                var TmpNameplates = JsonConvert.DeserializeObject<IList<RoleNameplate>>(TmpMessageData.Content.Extra);
                                // An id of zero or less means no such user, so no lookup is made.
                                if (TmpMessageData.User_id > 0)
                                {
                                    var TmpQuery = TmpNameplates.Where(RoleNameplate => RoleNameplate.UserId == TmpMessageData.User_id);
                                    if (TmpQuery.Count() > 0)
                                    {
                                        // The first nameplate with a matching id wins. It is
                                        // copied so that the label and colour, left unset by
                                        // deserialization, are derived again. If nothing matches,
                                        // the earlier label and colour stay.
                                        var TmpNameplate = new RoleNameplate(TmpQuery.First());
                                        UserRoleName = TmpNameplate.GetRoleName();
                                        UserRoleBackgroundColor = TmpNameplate.GetRoleBackgroundColor();
                                    }
                                }
                                if (TmpMessageData.To_user_id > 0)
                                {
                                    var TmpQuery = TmpNameplates.Where(RoleNameplate => RoleNameplate.UserId == TmpMessageData.To_user_id);
                                    if (TmpQuery.Count() > 0)
                                    {
                                        var TmpNameplate = new RoleNameplate(TmpQuery.First());
                                        ToUserRoleName = TmpNameplate.GetRoleName();
                                        ToUserRoleBackgroundColor = TmpNameplate.GetRoleBackgroundColor();
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                        // Passes the property name explicitly so bindings on this hiding property
                        // are notified.
                        SetProperty(ref _MessageData, TmpMessageData, nameof(MessageData));
                    }
                }
            }
        }

        /// <summary>
        /// Shortcut that wraps plain text in a MessageBody and uses empty avatar URLs.
        /// </summary>
        public static MessageData ToMessageData(int UserId, string UserName, int ToUserId, string ToUserName, string Content, params RoleNameplate[] RoleNameplates)
        {
            return ToMessageData(UserId, UserName, ToUserId, ToUserName, new MessageBody { Content = Content }, "", "", RoleNameplates);
        }

        public static MessageData ToMessageData(int UserId, string UserName, int ToUserId, string ToUserName, string Content, string UserAvatarUrl, string ToUserAvatarUrl, params RoleNameplate[] RoleNameplates)
        {
            return ToMessageData(UserId, UserName, ToUserId, ToUserName, new MessageBody { Content = Content }, UserAvatarUrl, ToUserAvatarUrl, RoleNameplates);
        }

        /// <summary>
        /// Returns null when Body is null. Otherwise it builds the message and writes the given
        /// nameplates into Body.Extra.
        /// </summary>
        public static MessageData ToMessageData(int UserId, string UserName, int ToUserId, string ToUserName, MessageBody Body, string UserAvatarUrl, string ToUserAvatarUrl, params RoleNameplate[] RoleNameplates)
        {
            if (Body != null)
            {
                var TmpMessageData = new MessageData { User_id = UserId, User_name = UserName, User_avatar_url = UserAvatarUrl, To_user_id = ToUserId, To_user_name = ToUserName, To_user_avatar_url = ToUserAvatarUrl, Content = Body };
                MergeRoleNameplate(TmpMessageData, RoleNameplates);
                return TmpMessageData;
            }
            return null;
        }

        /// <summary>
        /// Overwrites any existing Extra with a JSON array of the nameplates in argument order;
        /// with no nameplates it writes an empty array. Only the public UserId, Role, Position and
        /// Sexuality reach the JSON, so readers must rebuild the label and colour.
        /// </summary>
        public static void MergeRoleNameplate(Message Message, params RoleNameplate[] RoleNameplates)
        {
            if (Message != null && Message.Content != null)
            {
                IList<RoleNameplate> TmpNameplates = new List<RoleNameplate>();
                foreach (RoleNameplate RoleNameplateItem in RoleNameplates)
                {
                    TmpNameplates.Add(RoleNameplateItem);
                }
                Message.Content.Extra = JsonConvert.SerializeObject(TmpNameplates);
            }
        }

        public static RoleNameplate ToRoleNameplate(Boss Data)
        {
            if (Data != null)
            {
                // Bosses always get position 0.
                return new RoleNameplate(Data.user_id, ROLE_BOSS,0, Data.sexuality);
            }
            return null;
        }

        public static RoleNameplate ToRoleNameplate(Cs Data)
        {
            if (Data != null)
            {
                return new RoleNameplate(Data.user_id, ROLE_SERVICER, 0, Data.sexuality);
            }
            return null;
        }

        /// <summary>
        /// A seated position above zero makes the user a god at that seat. Failing that, a selected
        /// position above zero makes them an alternate. With neither, Role and Position stay -1 and
        /// the default label is used. For example, position 0 with selected_position 2 gives role 3
        /// at position 2.
        /// </summary>
        public static RoleNameplate ToRoleNameplate(RoomQueueData Data)
        {
            if (Data == null)
            {
                return null;
            }
            int Role = -1;
            int Position = -1;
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
            return new RoleNameplate(Data.user_id, Role, Position,Data.sexuality);
        }

        /// <summary>
        /// Same mapping as the RoomQueueData overload, applied to lobby queue records.
        /// </summary>
        public static RoleNameplate ToRoleNameplate(LobbyQueueData Data)
        {
            if (Data == null)
            {
                return null;
            }
            int Role = -1;
            int Position = -1;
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
            return new RoleNameplate(Data.user_id, Role, Position, Data.sexuality);
        }

        /// <summary>
        /// Returns true when Extra parses and some nameplate matches the sender or recipient id.
        /// Missing content, an empty Extra or any parse error gives false.
        /// </summary>
        public static bool HaveRoleNameplate(Message Message)
        {
            if (Message != null &&Message.Content != null &&!string.IsNullOrEmpty(Message.Content.Extra))
            {
                try
                {
                    // The parse runs on a pool thread and this blocks on Result. A parse exception
                    // therefore arrives wrapped in an AggregateException, which the catch still
                    // turns into false.
                    var TmpNameplates = Task.Run(() => JsonConvert.DeserializeObject<List<RoleNameplate>>(Message.Content.Extra)).Result;
                    return TmpNameplates.Where((Item) => Item.UserId == Message.User_id || Item.UserId == Message.To_user_id).Count() > 0;
                }
                catch (Exception)
                {

                }
            }
            return false;
        }

        public string MessageStatus
        {
            get
            {
                return _MessageStatus;
            }
            set
            {
                SetProperty(ref _MessageStatus, value);
            }
        }

        /// <summary>
        /// Chooses the cell first by who sent the message relative to MyId, then by body type.
        /// Custom or number emoji pick the emoji variant, gift and in-room bodies pick the shared
        /// gift and welcome cells in every branch, and other types pick the plain variant.
        /// </summary>
        public override DataTemplate getTemplateSelector()
        {
            if (MessageData == null)
            {
                return null;
            }
            int UserId = MessageData.User_id;
            int ToUserId = MessageData.To_user_id;
            // A positive sender id means a user message. Zero or less means a system message,
            // which is handled in the final else.
            if (UserId > 0)
            {
                if (UserId == MyId)
                {
                    // My own message with a recipient uses the outgoing cells. With no recipient
                    // it is shown as a public message from me.
                    if (ToUserId > 0)
                    {
                        if (MessageData.Content.Type.Equals("BODY_TYPE_CUSTOMEMOJI_MESSAGE") ||
                        MessageData.Content.Type.Equals("BODY_TYPE_NUMBEREMOJI_MESSAGE"))
                        {
                            return OrderChatMyOutgoingEmojiDataTemplate;
                        }
                        else if (MessageData.Content.Type.Equals("BODY_TYPE_GIFT_MESSAGE"))
                        {
                            return OrderChatGiftDataTemplate;
                        }
                        else if (MessageData.Content.Type.Equals("BODY_TYPE_INROOM_MESSAGE"))
                        {
                            return OrderChatWelcomeTemplate;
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
                            return OrderChatToPublicEmojiDataTemplate;
                        }
                        else if (MessageData.Content.Type.Equals("BODY_TYPE_GIFT_MESSAGE"))
                        {
                            return OrderChatGiftDataTemplate;
                        }
                        else if (MessageData.Content.Type.Equals("BODY_TYPE_INROOM_MESSAGE"))
                        {
                            return OrderChatWelcomeTemplate;
                        }
                        else
                        {
                            return OrderChatToPublicDataTemplate;
                        }
                    }
                }
                else
                {
                    // Another user's message addressed to me uses the incoming cells. Any other
                    // recipient, including none, uses the public cells.
                    if (ToUserId == MyId)
                    {
                        if (MessageData.Content.Type.Equals("BODY_TYPE_CUSTOMEMOJI_MESSAGE") ||
              MessageData.Content.Type.Equals("BODY_TYPE_NUMBEREMOJI_MESSAGE"))
                        {
                            return OrderChatMyImcomingEmojiDataTemplate;
                        }
                        else if (MessageData.Content.Type.Equals("BODY_TYPE_GIFT_MESSAGE"))
                        {
                            return OrderChatGiftDataTemplate;
                        }
                        else if (MessageData.Content.Type.Equals("BODY_TYPE_INROOM_MESSAGE"))
                        {
                            return OrderChatWelcomeTemplate;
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
                            return OrderChatFromPublicEmojiDataTemplate;
                        }
                        else if (MessageData.Content.Type.Equals("BODY_TYPE_GIFT_MESSAGE"))
                        {
                            return OrderChatGiftDataTemplate;
                        }
                        else if (MessageData.Content.Type.Equals("BODY_TYPE_INROOM_MESSAGE"))
                        {
                            return OrderChatWelcomeTemplate;
                        }
                        else
                        {
                            return OrderChatFromPublicDataTemplate;
                        } 
                    }
                }
            }
            else
            {
                // For system messages, a message addressed to me gets the private cell and
                // recipient 0 gets the public cell. For example, MyId 7, User_id 0 and To_user_id
                // 7 give the private cell. Any other recipient returns null.
                if (ToUserId == MyId)
                {
                    return OrderChatSystemPrivateDataTemplate;
                }
                else if (ToUserId == 0)
                {
                    return OrderChatSystemPublicDataTemplate;
                }
            }
            return null;
        }
    }
}
