/*
 * Reply models for search and recommendation. SearchRoot wraps a SearchData holding a paged user
 * result and a hobby list, while RecommendRoot carries users directly in data; both also have a
 * count.
 */
using System.Collections.Generic;

namespace Voice.Models
{
    public class SearchUsers
    {
        public int pageindex { get; set; }
        public int pagesize { get; set; }
        /// <summary>
        /// Kept as a string, unlike the integer page fields.
        /// </summary>
        public string totalrecords { get; set; }
        public List<UserInfoData> datas { get; set; }
    }

    public class SearchData
    {
        public SearchUsers users { get; set; }
        public List<Models.HobbyData> hobby { get; set; }
    }

    public class SearchRoot
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public SearchData data { get; set; }
        public int count { get; set; }
    }

    public class RecommendRoot
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public List<UserInfoData> data { get; set; }
        public int count { get; set; }
    }
}
