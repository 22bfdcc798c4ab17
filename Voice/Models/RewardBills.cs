using System.Collections.Generic;

namespace Voice.Models
{
    /// <summary>
    /// Response envelope for claimed reward packets; count sits beside the list rather than inside
    /// it.
    /// </summary>
    public class RewardBills
    {
        public int timestamp { get; set; }
        public int code { get; set; }

        public int count { get; set; }
        public string msg { get; set; }
        public List<RewardBillsItem> data { get; set; }
    }
    public class RewardBillsItem
    {
        /// <summary>
        /// 本次领取奖励红包id
        /// </summary>
        public int record_id { get; set; }
        public int user_id { get; set; }
        public string nick_name { get; set; }
        /// <summary>
        /// 奖励红包的id
        /// </summary>
        public int reward_id { get; set; }
        /// <summary>
        /// 红包类型 76 未知类型（不显示在此页）78 未实名38岁以下 79 未实名38岁及以上 80 实名38岁以下 81 实名38岁及以上
        /// </summary>
        public int reward_type { get; set; }
        /// <summary>
        /// Unlike other models, create_time below is a formatted date string, not Unix seconds.
        /// </summary>
        public string reward_name { get; set; }
        /// <summary>
        /// 福袋价值数量 1000 - 彩虹币 20000 - 福袋
        /// </summary>
        public int reward_num { get; set; }
        /// <summary>
        /// Wk_enroll表中participant.add_time,举例"2018-09-11 19:33:18"
        /// </summary>
        public string create_time { get; set; }
    }
}
