/*
 * Reply models for the promotion list and the promotion statistics, nested inside Promotion so
 * they are named Promotion.Promotions, Promotion.PromotionItem and so on. Promotions carries a
 * list of PromotionItem entries and PromotionsStat a single PromotionStatItem, each beside
 * timestamp, code, count and msg.
 */
using System;
using System.Collections.Generic;
namespace Voice.Models
{

    public class Promotion
    {
        public class Promotions
        {
            public int timestamp { get; set; }
            public int code { get; set; }
            public int count { get; set; }
            public string msg { get; set; }
            public List<PromotionItem> data { get; set; }
        }

        /// <summary>
        /// Money amounts use decimal, create_time is an integer with no DateTime view here, and the
        /// is_ flags are integers, not bool.
        /// </summary>
        public class PromotionItem
        {
            public int user_id { get; set; }
            public int to_user_id { get; set; }
            public String to_user_name { get; set; }
            public String to_user_avatar { get; set; }
            public int pay_num { get; set; }
            public int reward_id { get; set; }
            public decimal first_pay { get; set; }
            public int promotion_num { get; set; }
            public decimal promotion_total { get; set; }
            public int create_time { get; set; }
            public int is_bind { get; set; }
            public int is_get_pay { get; set; }
            public int is_get_promotion { get; set; }
        }

        public class PromotionsStat
        {
            public int timestamp { get; set; }
            public int code { get; set; }
            public int count { get; set; }
            public string msg { get; set; }
            public PromotionStatItem data { get; set; }
        }

        public class PromotionStatItem
        {
            public int join_user { get; set; }
            public int pay_num { get; set; }
            public decimal money { get; set; }
            public decimal money_left { get; set; }
            public int last_time { get; set; }
            public decimal receive_money { get; set; }
            public decimal money_total { get; set; }
        }
    }
}
