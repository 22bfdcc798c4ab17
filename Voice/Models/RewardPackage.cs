/*
 * Reply model for a reward package list: RewardPackage carries timestamp, code and msg with
 * RewardPackageItem entries giving each reward's id, type, reward_num, name, image, description,
 * fragment_total and product_usetype.
 */
using System.Collections.Generic;

namespace Voice.Models
{
    public class RewardPackage
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public List<RewardPackageItem> data { get; set; }
    }
    public class RewardPackageItem
    {
        public int reward_id { get; set; }
        public int reward_type { get; set; }
        public int reward_num { get; set; }
        public string reward_name { get; set; }
        public string reward_img { get; set; }
        // 这个描述是V9领奖红包提示信息
        public string reward_desc { get; set; }
        public int fragment_total { get; set; }
        public int product_usetype { get; set; }
    }
}
