/*
 * Holds the user-index envelope. Its payload keeps user_id and create_time as strings, unlike the
 * int user_id in the other user models, so comparing the two needs a conversion.
 */
namespace Voice.Models
{
    public class UserIndex
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public UserIndexData data { get; set; }
    }
    public class UserIndexData
    {
        public string user_id { get; set; }
        public string user_name { get; set; }
        public string nick_name { get; set; }
        public string create_imei { get; set; }
        public string create_time { get; set; }
        public string weixin { get; set; }
        public string qq { get; set; }
        public string apple { get; set; }
        public int guild_id { get; set; }
    }
}
