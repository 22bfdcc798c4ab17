/*
 * Reply envelopes that share timestamp, code and msg and differ only in the type of data: an
 * object with a user id, two tokens and user info, a plain string, an integer, or init settings.
 * BaseInitData adds one derived value, helpurl, on top of the fields it receives.
 */
namespace Voice.Models
{
    public class Base
    {
        public int timestamp { get; set; }

        public int code { get; set; }

        public string msg { get; set; }

        public BaseData data { get; set; }

    }

    public class BaseData
    {
        public int userid { get; set; }

        public string token { get; set; }
        public string xgtoken { get; set; }

        public UserInfoData userinfo { get; set; }
    }

    public class BaseString
    {
        public int timestamp { get; set; }

        public int code { get; set; }

        public string msg { get; set; }

        public string data { get; set; }

    }

    public class BaseInt
    {
        public int timestamp { get; set; }

        public int code { get; set; }

        public string msg { get; set; }

        public int data { get; set; }
    }

    public class BaseInit
    {
        public int timestamp { get; set; }

        public int code { get; set; }

        public string msg { get; set; }

        public BaseInitData data { get; set; }
    }

    public class BaseInitData
    {
        public int status { get; set; }

        public string extend { get; set; }

        public string platform { get; set; }

        public string csurl { get; set; }

        public string helpurl
        {
            get
            {
                // Read-only: returns csurl when it has at least one character, otherwise a fixed
                // built-in address, so a null or empty csurl never reaches callers of helpurl.
                return csurl == null || csurl.Length <= 0 ? "https://wpa1.qq.com/YOUR_WPA_ID?_type=wpa&qidian=true" : csurl;
            }
        }
    }

}
