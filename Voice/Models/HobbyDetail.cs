/*
 * Reply shape for hobby detail groups: each group has an id, a name, an integer selection_type and
 * a list of id and value pairs in hpd.
 */
using System.Collections.Generic;

namespace Voice.Models
{
    public class HobbyDetail
    {
        public int timestamp { get; set; }

        public int code { get; set; }

        public string msg { get; set; }

        public List<HobbyDetailData> data { get; set; }
    }

    public class HobbyDetailData
    {
        public string hp_id { get; set; }

        public string hp_name { get; set; }

        public int selection_type { get; set; }

        public List<HobbyDetailDataItem> hpd { get; set; }
    }

    public class HobbyDetailDataItem
    {
        public string hpd_id { get; set; }

        public string hpd_value { get; set; }
    }
}
