using System.Collections.Generic;
using Newtonsoft.Json;
using Voice.Helpers;

namespace Voice.Models
{
    /// <summary>Reply of the black-list requests: the users this user has blocked.</summary>
    public class BlackList
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public List<BlackListData> data { get; set; } = new List<BlackListData>();
    }

    public class BlackListData
    {
        public int user_id { get; set; }
        public string nick_name { get; set; }
        public string avatar_url { get; set; }
        public int sexuality { get; set; }
        /// <summary>Unix time of the birthday.</summary>
        public long birthdate { get; set; }

        [JsonIgnore]
        public int age => birthdate == 0 ? 0 : Helper.GetAgeByBirthdate(Helper.GetDateTimeFromUnixTime(birthdate));
    }

    /// <summary>Reply of user/getuserimage: the photos a user shows on the profile.</summary>
    public class UserImage
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public List<UserImageData> data { get; set; } = new List<UserImageData>();
    }

    public class UserImageData
    {
        public int id { get; set; }
        public int user_id { get; set; }
        public string img_url { get; set; }
    }

    /// <summary>Reply of user/getusersetting: the message settings (1 on, 0 off).</summary>
    public class UserSetting
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public UserSettingData data { get; set; }
    }

    public class UserSettingData
    {
        public int user_id { get; set; }
        public int msg_notifiy { get; set; }
        public int msg_notify_detail { get; set; }
        public int msg_chat_notify { get; set; }
        public int msg_vibration { get; set; }
        public int msg_sound { get; set; }
        public int msg_push { get; set; }
    }

    /// <summary>Reply of user/getuserhobbydetail: the options a user picked for a skill.</summary>
    public class UserHobbyValue
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public List<UserHobbyValueData> data { get; set; } = new List<UserHobbyValueData>();
    }

    public class UserHobbyValueData
    {
        public int user_id { get; set; }
        public int hobby_id { get; set; }
        public int hobby_detail_id { get; set; }
    }

    /// <summary>Reply of user/getuserhobbyedit: a user's skills.</summary>
    public class UserHobbys
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public List<UserHobbyInfoData> data { get; set; } = new List<UserHobbyInfoData>();
    }

    /// <summary>A skill shown on a profile, with whether the profile is the signed-in user's own (isme 1).</summary>
    public class UserHobbyInfoMeData : UserHobbyInfoData
    {
        public int isavalilable { get; set; }
        public int isme { get; set; }
    }
}
