/*
 * Holds a coupon-list envelope and the coupon record, which adds display properties derived on
 * every read from its stored end date and amounts.
 */
using System;
using System.Collections.Generic;

namespace Voice.Models
{
    public class UserCoupon
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public List<UserCouponData> data { get; set; }
    }
    public class UserCouponData
    {
        public int id { get; set; }
        public int user_id { get; set; }
        public string coupon_id { get; set; }
        public string coupon_name { get; set; }
        public int status { get; set; }
        public int type { get; set; }
        public decimal money { get; set; }
        public decimal need_money { get; set; }
        public DateTime begin_time { get; set; }
        public DateTime end_time { get; set; }
        public int hobby_id { get; set; }
        public int display_type { get; set; }
        public string desc { get; set; }
        /// <summary>
        /// ToString("d") uses the current culture's short date pattern and drops the time.
        /// </summary>
        public string expired_time => end_time.ToString("d");
        /// <summary>
        /// Convert.ToInt32 rounds a decimal to the nearest whole number, and halves go to the even
        /// neighbour: 2.5 shows as 2 and 3.5 as 4. Values outside int range throw
        /// OverflowException.
        /// </summary>
        public int show_money => Convert.ToInt32(money);
        public int show_need_money => Convert.ToInt32(need_money);
    }
}
