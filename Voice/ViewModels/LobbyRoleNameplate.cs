/*
 * Describes one user's role badge in a lobby chat message. The role number, seat position,
 * sexuality and VIP level travel with the message as JSON, and the constructor derives the display
 * name and background colour from them. The name and colour are private and can only be read
 * through GetRoleName and GetRoleBackgroundColor. A nameplate made with the parameterless
 * constructor, as Json.NET makes it, has a null name and the default colour.
 */
namespace Voice.ViewModels {
    /// <summary>
    /// 大厅聊天的角色，大厅角色是随着消息一起发送的，因为数据库中缺少保存大厅用户角色的地顶
    /// 存在数据可能出现【A发送消息时B是普通大众，B领导权限后A接受消息时B是老板】
    /// </summary>
    public class LobbyRoleNameplate {
        /// <summary>
        /// 大厅聊天默认角色数据
        /// RoleBackgroundColor，默认背景色
        /// </summary>
        private string RoleBackgroundColor { get; } = "#2C9EFF";
        
        /// <summary>
        /// Json.NET uses this constructor when it reads nameplates back from Extra. It leaves
        /// RoleName null and the colour at "#2C9EFF".
        /// </summary>
        public LobbyRoleNameplate() {
        }

        /// <summary>
        /// 对象复原构造
        /// </summary>
        /// <param name="Nameplate"></param>
        public LobbyRoleNameplate(LobbyRoleNameplate Nameplate) : this(Nameplate.UserId, Nameplate.Role, Nameplate.Position, Nameplate.Sexuality, Nameplate.Vip) {
        }

        /// <summary>
        /// 生成一个角色
        /// </summary>
        /// <param name="UserId"></param>
        public LobbyRoleNameplate(int UserId, int Role, int Position = 0, int Sexuality = 0, int vip = 0) {
            this.UserId = UserId;
            this.Role = Role;
            this.Position = Position;
            this.Sexuality = Sexuality;
            this.Vip = vip;

            // Role numbers match the ROLE_ constants in LobbyChatMessageViewModel and the order of
            // the Roles enum, in which ROLE_LOBBY is 4. Roles 2 and 3 append the position to the
            // name and pick the colour from Sexuality: 0 gives "#ff6ca0" and any other value gives
            // "#68cfff". Role 4 and every other value, including the -1 fallback, become "游客" on
            // "#2C9EFF".
            switch (Role) {
                    //创建老板
                    case 0:
                        RoleName = "老板";
                        RoleBackgroundColor = "#f1bc04";
                        break;
                    //创建客服
                    case 1:
                        RoleName = "主持";
                        RoleBackgroundColor = "#2C9EFF";
                        break;
                    //创建大神
                    case 2:
                        RoleName = "大神" + Position.ToString();
                        RoleBackgroundColor = Sexuality == 0 ? "#ff6ca0" : "#68cfff";
                        break;
                    //创建备选大神
                    case 3:
                        RoleName = "备选" + Position.ToString();
                        RoleBackgroundColor = Sexuality == 0 ? "#ff6ca0" : "#68cfff";
                        break;
                    //创建游客
                    case 4:
                        RoleName = "游客";
                        RoleBackgroundColor = "#2C9EFF";
                        break;
                        //创建游客
                    default:
                        RoleName = "游客";
                        RoleBackgroundColor = "#2C9EFF";
                        break;
                }
        }            

        /// <summary>
        /// The constructor switches on the int Role and does not read this enum; its members line
        /// up with cases 0 to 4.
        /// </summary>
        public enum Roles {
            /// <summary>
            /// 老板角色
            /// </summary>
            ROLE_BOSS,
            /// <summary>
            /// 客服角色
            /// </summary>
            ROLE_SERVICER,
            /// <summary>
            /// 大神角色
            /// </summary>
            ROLE_GOD,
            /// <summary>
            /// 备选角色
            /// </summary>
            ROLE_WILLING,
            /// <summary>
            /// 普通成员
            /// </summary>
            ROLE_LOBBY
        }

        /// <summary>
        /// 当前角色绑定的用户
        /// </summary>
        public int UserId { get; set; }
        /// <summary>
        /// 当前角色枚举
        /// </summary>
        public int Role { get; set; }
        /// <summary>
        /// 角色名称
        /// </summary>
        private string RoleName { get; }
        /// <summary>
        /// 角色位置，如果是大神角色会有位置
        /// </summary>
        public int Position { get; set; }
        /// <summary>
        /// vip
        /// </summary>
        public int Vip { get; set; }
        /// <summary>
        /// 性别 0 女，1男
        /// </summary>
        public int Sexuality { get; set; }

        /// <summary>
        /// 获取角色名称
        /// </summary>
        /// <returns></returns>
        public string GetRoleName() {
            // Returns null for an instance that never ran the constructor's role switch.
            return RoleName;
        }

        /// <summary>
        /// 获取角色颜色
        /// </summary>
        /// <returns></returns>
        public string GetRoleBackgroundColor() {
            return RoleBackgroundColor;
        }
    }
}
