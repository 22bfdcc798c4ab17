/*
 * Shapes for two server replies, each an envelope of timestamp, code and msg around a typed data
 * object: one carries a bargain record tied to an order and a user, the other a nickname and money
 * amount tied to an order.
 */
namespace Voice.Models
{
    public class Bargain
    {
        public int timestamp { get; set; }

        public int code { get; set; }

        public string msg { get; set; }

        public BargainData data { get; set; }
    }

    public class BargainData
    {
        public int bargain_id { get; set; }

        public string order_id { get; set; }

        public int user_id { get; set; }

        public string user_name { get; set; }

        public int create_time { get; set; }

        /// <summary>
        /// Amounts use decimal, so values such as 0.1 are held exactly rather than with binary
        /// floating-point rounding.
        /// </summary>
        public decimal bill_amount { get; set; }

        public int is_new { get; set; }

        public int optimum_index { get; set; }
    }

    public class BargainMoney
    {
        public int timestamp { get; set; }

        public int code { get; set; }

        public string msg { get; set; }

        public BargainMoneyData data { get; set; }
    }

    public class BargainMoneyData
    {
        public string nick_name { get; set; }

        public decimal money { get; set; }

        public string order_id { get; set; }
    }
}
