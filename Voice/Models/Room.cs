/*
 * Models for a room reply: RoomData holds the room id, the boss and cs seats, and the queue of
 * RoomQueueData entries. Boss and RoomQueueData share their display fields. Both have a birthdate
 * getter that returns an age instead of the stored value, and both give audiomute_globa and the
 * pop colours defaults. Seat pairs an index with a RoomQueueData user.
 */
using System.Collections.Generic;

namespace Voice.Models
{
    public class Room
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public RoomData data { get; set; }
    }

    public class RoomData
    {
        public int room_id { get; set; }
        public Boss boss { get; set; }
        public Cs cs { get; set; }
        public List<RoomQueueData> queue { get; set; }
        public int hb_id { get; set; }
        public int chat_enable { get; set; }
    }

    public class Boss
    {
        public int voice_uid { get; set; }
        public int user_id { get; set; }
        public string nick_name { get; set; }
        public string avatar_url { get; set; }
        public int sexuality { get; set; }
        public int vip_level { get; set; }
        public string head_frame { get; set; }
        public string card_frame { get; set; }
        private int _birthdate;
        /// <summary>
        /// The setter stores the raw integer, but the getter converts it with
        /// GetDateTimeFromUnixTime and returns GetAgeByBirthdate of the result. Writing a value and
        /// reading it back therefore gives an age, and a serializer reading this property writes
        /// the age too.
        /// </summary>
        public int birthdate
        {
            get { return Helpers.Helper.GetAgeByBirthdate(Helpers.Helper.GetDateTimeFromUnixTime(this._birthdate)); }
            set { _birthdate = value; }
        }
        /// <summary>
        /// 是否用户在位在线的信号
        /// </summary>
        public int audiomute_globa { get => _audiomute_globa; set => _audiomute_globa = value; }

        public string enter_frame { get; set; }
        public string pop_frame { get; set; }
        /// <summary>
        /// Both colours start from the field defaults below and keep them until assigned;
        /// audiomute_globa likewise starts at 1.
        /// </summary>
        public string pop_border_color { get => _pop_border_color; set => _pop_border_color = value; }
        public string pop_back_color { get => _pop_back_color; set => _pop_back_color = value; }

        // 默认值
        private int _audiomute_globa = 1;
        private string _pop_border_color = "#008e9eff";
        private string _pop_back_color = "#26989dfa";
    }


    /// <summary>
    /// The customer-service seat of a room: the same fields as the boss seat.
    /// </summary>
    public class Cs : Boss
    {
    }

    public class RoomQueueData
    {
        public int index { get; set; }
        public int position { get; set; }
        public int voice_uid { get; set; }
        public int user_id { get; set; }
        public string nick_name { get; set; }
        /// <summary>
        /// A queue entry whose avatar_url is never assigned reports this image name.
        /// </summary>
        private string _avatar_url = "nullIcon.png";
        public string avatar_url { get => _avatar_url; set => _avatar_url = value; }
        public int selected_position { get; set; }
        public int hobby_id { get; set; }
        public string hobby_name { get; set; }
        public string hobby_price { get; set; }
        public string hobby_unit { get; set; }
        public string hobby_icon { get; set; }
        public string hobby_img { get; set; }
        public string hobby_voice { get; set; }
        public int sexuality { get; set; }
        public int vip_level { get; set; }
        public string head_frame { get; set; }
        public string card_frame { get; set; }
        private int _birthdate;
        /// <summary>
        /// Same as Boss.birthdate: the stored integer goes in and an age comes out.
        /// </summary>
        public int birthdate
        {
            get { return Helpers.Helper.GetAgeByBirthdate(Helpers.Helper.GetDateTimeFromUnixTime(this._birthdate)); }
            set { _birthdate = value; }
        }
        private int _audiomute_globa = 1;
        /// <summary>
        /// 是否用户在位在线的信号
        /// </summary>
        public int audiomute_globa { get => _audiomute_globa; set => _audiomute_globa = value; }
        public int is_selected { get; set; }
        public int role { get; set; }
        public string naming { get; set; }
        /// <summary>
        /// 1-头像左下角，2-头像右下角，3-头像右上角
        /// </summary>
        public string naming_icon { get; set; }
        /// <summary>
        /// 1图片，2文字
        /// </summary>
        public int naming_type { get; set; }

        public string enter_frame { get; set; }
        public string pop_frame { get; set; }
        public string pop_border_color { get => _pop_border_color; set => _pop_border_color = value; }
        public string pop_back_color { get => _pop_back_color; set => _pop_back_color = value; }
        private string _pop_border_color = "#008e9eff";
        private string _pop_back_color = "#26989dfa";
    }

    /// <summary>
    /// Pairs a seat index with a queue entry.
    /// </summary>
    public class Seat
    {
        public int index { get; set; }
        public RoomQueueData user { get; set; }
    }
}
