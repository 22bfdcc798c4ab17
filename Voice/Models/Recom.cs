/*
 * Reply model for a recommendation list: Recom wraps timestamp, code and msg around RecomDetail
 * entries, each an image with its link, title, type id and order_id.
 */
using System.Collections.Generic;

namespace Voice.Models
{
    public class Recom
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public List<RecomDetail> data { get; set; }
    }

    public class RecomDetail
    {
        public int id { get; set; }
        public int recommend_type_id { get; set; }
        public string img_url { get; set; }
        public string img_link { get; set; }
        public int order_id { get; set; }
        public double create_time { get; set; }
        public string title { get; set; }
    }
}
