/*
 * Holds a bill-list envelope whose data is a list of UserBillData records, each pairing an order
 * id with its decimal amount, time, product and description. Nothing here is computed, and
 * plus_minus is text kept beside the amount.
 */
using System;
using System.Collections.Generic;

namespace Voice.Models
{
    public class UserBill
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public List<UserBillData> data { get; set; }
    }
    public class UserBillData
    {
        public int user_id { get; set; }
        public string order_id { get; set; }
        public int credit_type { get; set; }
        public int charge_type { get; set; }
        public int order_type { get; set; }
        public decimal amount { get; set; }
        public DateTime create_time { get; set; }
        public string product_name { get; set; }
        public int product_count { get; set; }
        public string bill_desc { get; set; }
        public string plus_minus { get; set; }
    }
}
