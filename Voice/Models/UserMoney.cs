/*
 * Holds a withdrawal-list envelope whose data is a list of UserMoneyData records, each with an
 * order id, status, type, decimal amount, time and a plus_minus text kept beside the amount.
 */
using System;
using System.Collections.Generic;

namespace Voice.Models
{
    public class UserMoney
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public List<UserMoneyData> data { get; set; }
    }
    public class UserMoneyData
    {
        public int user_id { get; set; }
        public string withdraw_order_id { get; set; }
        public int status { get; set; }
        public int type { get; set; }
        public decimal amount { get; set; }
        public DateTime create_time { get; set; }
        public string bill_desc { get; set; }
        public string plus_minus { get; set; }
    }
}
