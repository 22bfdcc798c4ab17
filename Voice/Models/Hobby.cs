/*
 * Reply shape for a list of hobby entries, each with ids, names, image paths, type, unit, a hot
 * flag, a suggested price and a list of named search ranges.
 */
using System.Collections.Generic;

namespace Voice.Models
{
    public class Hobby
    {
        public int timestamp { get; set; }

        public int code { get; set; }

        public string msg { get; set; }

        public List<HobbyData> data { get; set; }

    }

    public class HobbyData
    {
        public int index { get; set; }

        public string hb_id { get; set; }

        public string hb_name { get; set; }

        public string hb_image { get; set; }
        public string hb_type { get; set; }

        public string hb_icon { get; set; }

        public string hb_unit { get; set; }

        public int is_hot { get; set; }

        public string hb_suggest_price { get; set; }

        public string hb_eg_image { get; set; }

        public List<HbSearchRange> hb_search_range { get; set; }
    }

    public class HbSearchRange
    {
        public string range_name { get; set; }

        /// <summary>
        /// Range bounds are integers while hb_suggest_price is a string, so comparing the two needs
        /// a parse first.
        /// </summary>
        public int min { get; set; }

        public int max { get; set; }
    }
}
