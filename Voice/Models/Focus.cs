/*
 * Reply shapes for two user lists, followed users and fans, each wrapped in a timestamp, code and
 * msg envelope. Focus and Fans carry the same fields but are separate types, so a change to one
 * does not reach the other.
 */
using System.Collections.Generic;

namespace Voice.Models
{
    public class Focus
    {
        public string user_id { get; set; }

        public string nick_name { get; set; }

        public string avatar_url { get; set; }

        public string vip_level { get; set; }

        public string sexuality { get; set; }

        public int age { get; set; }

        public string zodiac { get; set; }

        /// <summary>
        /// Online state arrives as a string rather than a bool, while age is already an integer.
        /// </summary>
        public string isonline { get; set; }
    }

    public class FocusList
    {
        public int timestamp { get; set; }

        public int code { get; set; }

        public string msg { get; set; }

        public List<Focus> data { get; set; }
    }

    public class Fans
    {
        public string user_id { get; set; }

        public string nick_name { get; set; }

        public string avatar_url { get; set; }

        public string vip_level { get; set; }

        public string sexuality { get; set; }

        public int age { get; set; }

        public string zodiac { get; set; }

        public string isonline { get; set; }
    }

    public class FansList
    {
        public int timestamp { get; set; }

        public int code { get; set; }

        public string msg { get; set; }

        public List<Fans> data { get; set; }
    }
}
