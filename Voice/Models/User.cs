/*
 * Types that pair a response envelope of timestamp, code and msg with a typed data payload for
 * user account, identity, hobby, audit, comment, frame, VIP and profile data. Payloads nest:
 * UserHobbyAll carries one UserInfoHobbyData whose user_hobby list holds UserHobbyAllData items,
 * and each of those holds its own UserCommentData list. UserAbout combines UserInfoData from
 * UserInfo.cs with UserDataData and a UserHobbyInfoData list. The only computed member is
 * UserHobbyAllData.comment_count; every other member returns exactly what was assigned to it.
 */
using System;
using System.Collections.Generic;

namespace Voice.Models
{
    /// <summary>
    /// The header fields are repeated in every envelope class in this file rather than inherited,
    /// so a change to them has to be made in each class.
    /// </summary>
    public class UserBase
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public UserBaseData data { get; set; }
    }
    /// <summary>
    /// Flags such as isbindcard are ints rather than bools, so any integer can be stored, not only
    /// 0 and 1.
    /// </summary>
    public class UserBaseData
    {
        public int user_id { get; set; }
        public int isbindcard { get; set; }
        public string identitycard { get; set; }
        public string identityname { get; set; }
        public string wx_nick_name { get; set; }
        public string wx_avatar_url { get; set; }
        public string qq_nick_name { get; set; }
        public string qq_avatar_url { get; set; }
    }
    /// <summary>
    /// Same header as UserBase, but its payload adds the two card image fields and identity_status
    /// to the identity fields.
    /// </summary>
    public class UserBaseIdentity
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public UserIDData data { get; set; }
    }
    public class UserIDData
    {
        public int user_id { get; set; }
        public int isbindcard { get; set; }
        public string identitycard { get; set; }
        public string identityname { get; set; }
        public string identycard_front { get; set; }
        public string identycard_back { get; set; }
        public int identity_status { get; set; }
    }
    /// <summary>
    /// Wraps a single hobby entry, where the envelopes below wrap lists or whole profiles.
    /// </summary>
    public class UserHobby
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public UserHobbyData data { get; set; }
    }
    public class UserHobbyData
    {
        public int user_id { get; set; }
        public int hobby_id { get; set; }
        public string hobby_desc { get; set; }
        public int hobby_price { get; set; }
        public string hobby_voice { get; set; }
        public string hobby_img { get; set; }
        public int isaudit { get; set; }
    }
    /// <summary>
    /// The payload is one user's profile, and that user's hobbies are nested inside it rather than
    /// returned as the top-level list.
    /// </summary>
    public class UserHobbyAll
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public UserInfoHobbyData data { get; set; }
    }
    /// <summary>
    /// Shares many field names with UserInfoData but is a separate type with no computed members,
    /// so zodiac, hobby_price_vip and the naming countdown are not available here.
    /// </summary>
    public class UserInfoHobbyData
    {
        public int user_id { get; set; }
        public string user_name { get; set; }
        public string nick_name { get; set; }
        public string avatar_url { get; set; }
        public string head_frame { get; set; }
        public string card_frame { get; set; }
        public int isgod { get; set; }
        public int iscs { get; set; }
        public string voice_url { get; set; }
        public string online_status { get; set; }
        public string last_online_time { get; set; }
        public int sexuality { get; set; }
        public int birthdate { get; set; }
        public int age { get; set; }
        public string autograph { get; set; }
        public string naming { get; set; }
        public int naming_type { get; set; }
        public string hobby_like { get; set; }
        public int vip_level { get; set; }
        public int fans_count { get; set; }
        public int focus_count { get; set; }
        public string rate { get; set; }
        /// <summary>
        /// Stays null unless assigned; code that walks this list must handle that case.
        /// </summary>
        public List<UserHobbyAllData> user_hobby { get; set; }
    }
    public class UserHobbyAllData
    {
        public int rownum { get; set; }
        public int user_id { get; set; }
        public int hobby_id { get; set; }
        public string hobby_name { get; set; }
        public string hobby_icon { get; set; }
        public string hobby_detail_id { get; set; }
        public string hobby_desc { get; set; }
        public int hobby_price { get; set; }
        public string hobby_unit { get; set; }
        public string hobby_voice { get; set; }
        public int hobby_voice_length { get; set; }
        public string hb_suggest_price { get; set; }
        public string hobby_img { get; set; }
        public string start_hour { get; set; }
        public string stop_hour { get; set; }
        public int isavailable { get; set; }
        public int rate { get; set; }
        public int bill_count { get; set; }
        public int isaudit { get; set; }
        /// <summary>
        /// Computed on every read from hobby_comment.Count, so it always matches the current list;
        /// with three comments it returns 3, and it throws NullReferenceException while
        /// hobby_comment is null.
        /// </summary>
        public int comment_count => hobby_comment.Count;
        public List<UserCommentData> hobby_comment { get; set; }
    }
    /// <summary>
    /// Its data list holds UserHobbyData items, the same type that UserHobby wraps singly.
    /// </summary>
    public class UserHobbyDetail
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public List<UserHobbyData> data { get; set; }
    }
    /// <summary>
    /// Same fields as UserHobbyData plus an int hobby_detail_id.
    /// </summary>
    public class UserHobbyDetailData
    {
        public int user_id { get; set; }
        public int hobby_id { get; set; }
        public int hobby_detail_id { get; set; }
        public string hobby_desc { get; set; }
        public int hobby_price { get; set; }
        public string hobby_voice { get; set; }
        public string hobby_img { get; set; }
        public int isaudit { get; set; }
    }
    public class UserAudit
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public List<UserAuditData> data { get; set; }
    }
    /// <summary>
    /// status, status_color and status_num are carried side by side; nothing here keeps them
    /// consistent with one another or with isaudit.
    /// </summary>
    public class UserAuditData
    {
        public int audit_id { get; set; }
        public int user_id { get; set; }
        public int hb_id { get; set; }
        public string hb_name { get; set; }
        public string hb_icon { get; set; }
        public DateTime create_time { get; set; }
        public string status { get; set; }
        public string status_color { get; set; }
        public int status_num { get; set; }
        public int isaudit { get; set; }
        public string audit_reason { get; set; }
    }
    /// <summary>
    /// Has no envelope header; it carries only the content of an audit application: the hobby ids,
    /// image and voice URLs, voice length and description.
    /// </summary>
    public class UserApplyAuditData
    {
        public int user_id { get; set; }
        public int hb_id { get; set; }
        public string hb_name { get; set; }
        public string hobby_imgurl { get; set; }
        public string hobby_voiceurl { get; set; }
        public int hobby_voice_length { get; set; }
        public string hobby_desc { get; set; }
    }
    /// <summary>
    /// Its payload is a single string instead of an object.
    /// </summary>
    public class UserApplyUploadData
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public string data { get; set; }
    }
    /// <summary>
    /// Its payload is a single bool instead of an object.
    /// </summary>
    public class UserPromote
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public bool data { get; set; }
    }
    public class UserComment
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public List<UserCommentData> data { get; set; }
    }
    /// <summary>
    /// The same type fills UserComment.data and UserHobbyAllData.hobby_comment, so a change here
    /// affects both.
    /// </summary>
    public class UserCommentData
    {
        public int id { get; set; }
        public int user_id { get; set; }
        public int hobby_id { get; set; }
        public int to_user_id { get; set; }
        public string order_id { get; set; }
        public DateTime create_time { get; set; }
        public string content { get; set; }
        public int rate { get; set; }
        public string user_avatar { get; set; }
    }
    public class UserData
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public UserDataData data { get; set; }
    }
    /// <summary>
    /// Money fields are decimal and counts are int. The type is also reused as
    /// UserAboutData.userdata.
    /// </summary>
    public class UserDataData
    {
        public int user_id { get; set; }
        public int fans_count { get; set; }
        public int focus_count { get; set; }
        public int visitor_count { get; set; }
        public int visited_count { get; set; }
        public decimal balance { get; set; }
        public decimal balance_income { get; set; }
        public int vip_level { get; set; }
        public int bill_count { get; set; }
        public int rate { get; set; }

        public int refund_count { get; set; }
        public decimal deposit_total { get; set; }
        public decimal consume_total { get; set; }


        public decimal match_balance { get; set; }
        public decimal match_total { get; set; }
        public decimal match_promotion_balance { get; set; }
        public decimal match_promotion_total { get; set; }
        public decimal match_battle_balance { get; set; }
    }
    public class UserFrame
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public UserFrameType data { get; set; }
    }
    /// <summary>
    /// Ten independent lists, one per frame category; each stays null unless it is assigned.
    /// </summary>
    public class UserFrameType
    {
        public List<UserFrameData> headgod { get; set; }
        public List<UserFrameData> headvip { get; set; }
        public List<UserFrameData> headchip { get; set; }
        public List<UserFrameData> cardgod { get; set; }
        public List<UserFrameData> cardvip { get; set; }
        public List<UserFrameData> cardchip { get; set; }
        public List<UserFrameData> popvip { get; set; }
        public List<UserFrameData> popgod { get; set; }
        public List<UserFrameData> entervip { get; set; }
        public List<UserFrameData> entergod { get; set; }
    }
    /// <summary>
    /// product_cost is decimal, while product_count is held as a string.
    /// </summary>
    public class UserFrameData
    {
        public int product_id { get; set; }
        public string product_name { get; set; }
        public int product_type { get; set; }
        public string product_img { get; set; }
        public string product_swf { get; set; }
        public decimal product_cost { get; set; }
        public int product_usetype { get; set; }
        public int product_vip { get; set; }
        public int product_owntype { get; set; }
        public string product_desc { get; set; }
        public string product_count { get; set; }
    }
    public class UserVisit
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public List<UserVisitData> data { get; set; }
    }
    public class UserVip
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public UserVipData data { get; set; }
    }
    /// <summary>
    /// progress_bar is stored as assigned; it is not computed here from cur_level_need,
    /// next_level_need or consume_total.
    /// </summary>
    public class UserVipData
    {
        public int user_id { get; set; }
        public int vip_level { get; set; }
        public int cur_level { get; set; }
        public decimal cur_level_need { get; set; }
        public int next_level { get; set; }
        public decimal next_level_need { get; set; }
        public decimal consume_total { get; set; }
        public decimal progress_bar { get; set; }
    }
    public class UserAbout
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public UserAboutData data { get; set; }
    }
    /// <summary>
    /// Groups three payloads that also appear elsewhere, so changes to UserInfoData, UserDataData
    /// or UserHobbyInfoData alter this shape too.
    /// </summary>
    public class UserAboutData
    {
        public UserInfoData userinfo { get; set; }
        public UserDataData userdata { get; set; }
        public List<UserHobbyInfoData> userhobby { get; set; }
    }
    /// <summary>
    /// Mirrors UserHobbyAllData without voice length, suggested price or comments, so it has no
    /// comment_count.
    /// </summary>
    public class UserHobbyInfoData
    {
        public int rownum { get; set; }
        public int user_id { get; set; }
        public int hobby_id { get; set; }
        public string hobby_name { get; set; }
        public string hobby_icon { get; set; }
        public string hobby_detail_id { get; set; }
        public string hobby_desc { get; set; }
        public int hobby_price { get; set; }
        public string hobby_unit { get; set; }
        public string hobby_voice { get; set; }
        public string hobby_img { get; set; }
        public string start_hour { get; set; }
        public string stop_hour { get; set; }
        public int isavailable { get; set; }
        public int rate { get; set; }
        public int bill_count { get; set; }
        public int isaudit { get; set; }
    }
}
