/*
 * Local tables mapped with the sqlite-net attributes: Table sets each table's name, and PrimaryKey
 * plus Column mark the key column. Keyed tables hold at most one row per key, so an
 * insert-or-replace by key overwrites the earlier row. UserVisitDB and TimelineDB have no key, so
 * they accept duplicate rows, and sqlite-net cannot update or delete their rows by object. The
 * classes share no state and call nothing, so their only coupling is through the column names.
 */
using SQLite;
using System;

namespace Voice.Models
{
    //用户索引数据库
    [Table("UserIndexDB")]
    public class UserIndexDB
    {
        /// <summary>
        /// One row per user. balance is an int here, so a decimal balance from UserDataData must be
        /// converted before it is stored.
        /// </summary>
        [PrimaryKey, Column("user_id")]
        public int user_id { get; set; }
        public int fans_count { get; set; }
        public int focus_count { get; set; }
        public int balance { get; set; }
        public int vip_level { get; set; }
        public int bill_count { get; set; }
        public int rate { get; set; }
    }
    //用户登录数据库
    [Table("UserLoginDB")]
    public class UserLoginDB
    {
        [PrimaryKey, Column("user_id")]
        public int user_id { get; set; }
        public string token { get; set; }
        public string xgtoken { get; set; }
    }
    [Table("UserVisitDB")]
    public class UserVisitDB
    {
        /// <summary>
        /// With no primary key, the same visit can be inserted twice and both rows remain.
        /// </summary>
        public int user_id { get; set; }
        public int to_user_id { get; set; }
        public double create_time { get; set; }
        public int target_type { get; set; }
        public int target_value { get; set; }
    }
    //动态数据库
    [Table("DynamicDB")]
    public class DynamicDB
    {
        /// <summary>
        /// Keyed by subscribe_id rather than dynamic_id, so the same dynamic_id can appear in
        /// several rows.
        /// </summary>
        [PrimaryKey, Column("subscribe_id")]
        public int subscribe_id { get; set; }
        public int subscribe_user_id { get; set; }
        public long dynamic_id { get; set; }
        public int user_id { get; set; }
        public string nick_name { get; set; }
        public string avatar_url { get; set; }
        public string img_url { get; set; }
        public string video_url { get; set; }
        public string dynamic_txt { get; set; }
        public long create_time { get; set; }
        public decimal local_longitude { get; set; }
        public decimal local_latitude { get; set; }
        public string local_name { get; set; }
        public int hb_id { get; set; }
        public string hb_name { get; set; }
        public string hb_unit { get; set; }
        public int img_count { get; set; }
        public int sexuality { get; set; }
        public long birthdate { get; set; }
        public int vip_level { get; set; }
        public int dynamic_type { get; set; }
        public int bill_count { get; set; }
        public int rate { get; set; }
        public int hot_type { get; set; }
        public int comment_count { get; set; }
        public int praise_count { get; set; }
        public int gift_count { get; set; }
        public string naming { get; set; }
        public string naming_type { get; set; }
        public int width { get; set; }
        public int height { get; set; }
        public string thumbnail_img { get; set; }
        public string thumbnail_img_dynamic { get; set; }
    }
    //时间数据库
    [Table("TimelineDB")]
    public class TimelineDB
    {
        /// <summary>
        /// Keyless single-column table; each insert adds a new row and leaves earlier ones in
        /// place.
        /// </summary>
        public double timeline { get; set; }
    }
    //用户设置数据库
    [Table("UserSettingDB")]
    public class UserSettingDB
    {
        [PrimaryKey, Column("user_id")]
        public int user_id { get; set; }
        public int msg_notifiy { get; set; }
        public int msg_notify_detail { get; set; }
        public int msg_chat_notify { get; set; }
        public int msg_vibration { get; set; }
        public int msg_sound { get; set; }
        public int msg_push { get; set; }
    }
    //搜索关键词数据库
    [Table("SearchKeyWordDB")]
    public class SearchKeyWordDB
    {
        /// <summary>
        /// The keyword text itself is the key, so saving an existing keyword collides with its row;
        /// a plain insert fails, while insert-or-replace refreshes its create_time.
        /// </summary>
        [PrimaryKey, Column("keyword")]
        public string keyword { get; set; }
        public DateTime create_time { get; set; }
    }
    [Table("SetBlackTable")]
    public class SetBlackTable
    {
        [PrimaryKey, Column("user_id")]
        public int user_id { get; set; }
        public bool IsBlack { get; set; }
    }
    [Table("SettingTable")]
    public class SettingTable
    {
        /// <summary>
        /// Keyed by an explicit ID, so any number of rows can exist, one per ID value.
        /// </summary>
        [PrimaryKey, Column("ID")]
        public int ID { get; set; }
        public bool IsAutoStartUpApp { get; set; }
        public bool IsAutoLoginApp { get; set; }
        public bool IsCloseMainPage { get; set; }
        public bool IsNewMessageSoundWarn { get; set; }
        public bool IsOrderPush { get; set; }
    }
    [Table("UserLoginStateRecorde")]
    public class UserLoginStateRecorde
    {
        /// <summary>
        /// LoginTime is stored as text, so any ordering by it follows string order, not time order.
        /// </summary>
        [PrimaryKey, Column("ID")]
        public int ID { get; set; }
        public bool IsRememberPwd { get; set; }
        public bool IsAutoLoginApp { get; set; }
        public bool LoginState { get; set; }
        public string LoginTime { get; set; }
        public string LoginAccount { get; set; }
        public string LoginPwd { get; set; }
        public bool IsPwdLogin { get; set; }
        public bool IsLastLogin { get; set; }
    }
    [Table("ChatRoomListDB")]
    public class ChatRoomListDB
    {
        /// <summary>
        /// is_selected is an int flag rather than a bool.
        /// </summary>
        [PrimaryKey, Column("lobby_id")]
        public string lobby_id { get; set; }
        public string lobby_name { get; set; }
        public DateTime create_time { get; set; }
        public int is_selected { get; set; }
    }
}
