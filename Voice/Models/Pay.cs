/*
 * Models for the payment, withdrawal, account and product replies, plus a selectable product
 * wrapper for the UI. Pay, PayBills, BillStats, Withdraw, Account and Product share timestamp,
 * code and msg, and carry their payload in data. Some payload members are computed on every read
 * instead of stored. WithdrawData turns its integer times into DateTime values, AccountData builds
 * a masked account label, and ProductData parses product_count as a JSON list. CheckedProductData
 * wraps a ProductData and sends its check state and count text through SetProperty.
 */
using System;
using System.Collections.Generic;
namespace Voice.Models
{
    public class PayLaunchMini
    {
        public int miniprogramType { get; set; }
        public string appid { get; set; }
        public string path { get; set; }
        public string ghid { get; set; }
    }

    /// <summary>
    /// Unlike the other envelopes here, data stays an unparsed string, so any structure inside it
    /// is left for the caller to read.
    /// </summary>
    public class Pay
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public string data { get; set; }
    }

    public class PayData
    {
        public string order_id { get; set; }
        public string content { get; set; }
        public DateTime CreateTime { get; set; }

    }

    public class PayBills
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public List<PayBillsItem> data { get; set; }
    }

    public class BillStatsData
    {
        public string order_id { get; set; }
        public string result { get; set; }
        public int user_id { get; set; }
    }

    public class BillStats
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public BillStatsData data { get; set; }
    }
    public class IAPContent
    {
        public string batch_order_id { get; set; }
        public string product_key { get; set; }
    }

    public class WithdrawData
    {
        public string order_id { get; set; }
        public int status { get; set; }
        public int user_id { get; set; }
        public int create_time { get; set; }
        public decimal amount_ori { get; set; }
        public decimal amount { get; set; }
        public decimal amount_get { get; set; }
        public int charge_fee { get; set; }
        public int trade_type { get; set; }
        public int pay_type { get; set; }
        public string card_no { get; set; }
        public string card_username { get; set; }
        public string tradeno { get; set; }
        /// <summary>
        /// Recomputed from create_time through Helpers.Helper.GetDateTimeFromUnixTime on every
        /// read, so it follows the latest assigned value; audit_time_dt and affirm_time_dt below
        /// work the same way.
        /// </summary>
        public DateTime create_time_dt
        {
            get { return Helpers.Helper.GetDateTimeFromUnixTime(this.create_time); }
        }
        public int audit_time { get; set; }
        
        public DateTime audit_time_dt
        {
            get { return Helpers.Helper.GetDateTimeFromUnixTime(this.audit_time); }
        }
        public int affirm_time { get; set; }
        public DateTime affirm_time_dt
        {
            get { return Helpers.Helper.GetDateTimeFromUnixTime(this.affirm_time); }
        }

    }

    public class Withdraw
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public WithdrawData data { get; set; }
    }

    public class Account
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public List<AccountData> data { get; set; }
    }

    public class AccountData
    {
        public int acc_id { get; set; }
        public int user_id { get; set; }
        public int pay_type { get; set; }
        public string card_username { get; set; }
        public string card_no { get; set; }
        public string card_bankname { get; set; }
        public string card_phone { get; set; }
        /*
        * 2银行卡, 3彩虹币 6提现到彩虹币
        */
        public string displayCard
        {
            // Chooses the label by pay_type; any value other than 2, 3 or 6 falls to the last
            // branch, which masks card_no either as an email address or as a digit string.
            get {
                string output = "";
                if (this.pay_type == 2)
                {
                    // Shows the bank name with the last four characters of card_no, for example
                    // 6222000011112222 gives the bank name followed by 2222 in brackets.
                    output = $"{this.card_bankname}（{this.card_no.Substring(this.card_no.Length - 4, 4)})";
                }
                else if (this.pay_type == 3 || this.pay_type == 6)
                {
                    output = "彩虹币";
                }
                else
                {
                    if (Helpers.Helper.IsEmail(this.card_no))
                    {
                        output = $"支付宝（{System.Text.RegularExpressions.Regex.Replace(card_no, @"\w{3}(?=@\w+?.com)", "***")})";
                    }
                    else
                    {
                        // Stars the middle five of the first eleven-digit run, so 13812345678
                        // becomes 138*****678; text without such a run is shown unchanged.
                        output = $"支付宝（{System.Text.RegularExpressions.Regex.Replace(card_no, @"(\d{3})\d{5}(\d{3})", "$1*****$2")})";
                    }
                }
               
                return output;
            }
        }
    }

    public class BankInfo
    {
        public string bank { get; set; }
        public string cardType { get; set; }//借记卡：DC
        public string key { get; set; }
        public List<string> messages { get; set; }
        public string stat { get; set; }
        public string validated { get; set; }
    }

    public class Bank
    {
        public string shortname { get; set; }
        public string bankname { get; set; }
    }

    public class Product
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public List<ProductData> data { get; set; }
    }

    public class ProductData
    {
        public int product_id { get; set; }
        public string product_name { get; set; }
        public string product_name_sub { get; set; }
        public int product_type { get; set; } //1钻石 2头像框 3贵族 4礼物 5进场特效 6爵位
        public string product_img { get; set; }
        public string product_swf { get; set; }
        public Decimal product_cost { get; set; } // 彩虹币价格
        public int product_usetype { get; set; }
        public int product_vip { get; set; } // 贵族价格
        public int product_owntype { get; set; }
        public string product_desc { get; set; }
        public string product_count { get; set; }
        public List<int> product_count_list
        {
            // Parses product_count again on each read and returns a new list each time; null or
            // empty text gives null, and text that isn't a JSON integer array makes JsonConvert
            // throw. For example, [1,10,99] yields 1, 10 and 99.
            get
            {
                if (this.product_count != null && this.product_count.Length > 0)
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<List<int>>(this.product_count);
                }
                return null;
            }
        }
        public int product_width { get; set; }
        public int product_height { get; set; }
        public string product_img_pc { get; set; } 
        public Decimal product_rate { get; set; }  // 彩虹币兑换人民币汇率
    }
                // 勾选商品
    public class CheckedProductData : NotifyPropertyChanged
    {
        public CheckedProductData()
        {

        }

        public CheckedProductData(ProductData Data)
        {
            this.ProductData = Data;
            this.product_count_Desc = Data.product_count;
        }

        /// <summary>
        /// ProductData raises no notification of its own, so after its product_count changes this
        /// copies the value again through SetProperty; ProductData must not be null here.
        /// </summary>
        public void RefreshOptions()
        {
            this.product_count_Desc = this.ProductData.product_count;
        }

        private string _product_count_Desc = "";

        public bool _IsChecked = false;
        /// <summary>
        /// Reads and writes both use the public _IsChecked field; only writes made through this
        /// property go through SetProperty.
        /// </summary>
        public bool IsChecked
        {
            get => _IsChecked;
            set
            {
                SetProperty(ref _IsChecked, value); 
            }
        }

        public string product_count_Desc
        {
            get => _product_count_Desc;
            set
            {
                SetProperty(ref _product_count_Desc, value);
            }
        }

        public ProductData ProductData { get; set; }
    }
}
