/*
 * Reply models for sharing: ShareFriendOfDynamicTap and ShareFriendOfGetCommandContent each wrap
 * timestamp, code and msg around their own data payload, while ShareFriend has no members.
 */
namespace Voice.Models
{
    /// <summary>
    /// 用于啊表情加好友
    /// </summary>
    public class ShareFriend
    {
        public ShareFriend()
        {
        }
    }

    public class ShareFriendOfDynamicTap
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public ShareFriendDynamicTapData data { get; set; }
    }
    public class ShareFriendDynamicTapData
    {
        public string rtype { get; set; }
        public string content { get; set; }
    }

    public class ShareFriendOfGetCommandContent
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public ShareFriendGetCommandContentData data { get; set; }
    }

    /// <summary>
    /// Every field here is text, including type and passid.
    /// </summary>
    public class ShareFriendGetCommandContentData
    {
        public string command { get; set; }
        public string content { get; set; }
        public string type { get; set; }
        public string link { get; set; }
        public string passid { get; set; }
        /// <summary>
        /// 普通分享携带的额外参数
        /// </summary>
        public string param { get; set; }
    }
}
