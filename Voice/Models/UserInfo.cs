/*
 * Holds the user-info envelope and its profile payload, which adds computed properties on top of
 * the stored fields. The zodiac is derived from birthdate through Helper unless a value has been
 * assigned. naming_money scales its stored value down on read, and the naming countdown is
 * recalculated against the clock on each read. The VIP price applies discount to hobby_price, and
 * verstatus reads the shared Settings.VerStatus value rather than storing its own.
 */
using System;
using Voice.Helpers;

namespace Voice.Models
{
    public class UserInfo
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public UserInfoData data { get; set; }
    }
    public class UserInfoData
    {
        public int user_id { get; set; }
        public string user_name { get; set; }
        public string nick_name { get; set; }
        public string avatar_url { get; set; }
        public string avatar_url_tmp { get; set; }
        public int avatar_status { get; set; }
        public string head_frame { get; set; }
        public string card_frame { get; set; }
        public int isgod { get; set; }
        public int iscs { get; set; }
        public string voice_url { get; set; }
        public int voice_url_length { get; set; }
        public string online_status { get; set; }
        public string last_online_time { get; set; }
        public int sexuality { get; set; }
        public int birthdate { get; set; }
        public string autograph { get; set; }
        public string naming { get; set; }
        public string hobby_like { get; set; }
        public int isset_hobby_like { get; set; }
        public int vip_level { get; set; }

        public string enter_frame { get; set; }
        public string pop_frame { get; set; }
        public string pop_border_color { get; set; }
        public string pop_back_color { get; set; }

        private int _age;
        public int age
        {
            get
            {
                return _age;
            }
            set
            {
                _age = value;
            }
        }

        private string _zodiac;
        /// <summary>
        /// A null backing field means the getter recomputes the sign on each read by passing
        /// birthdate through Helper.GetDateTimeFromUnixTime and then Helper.GetAtomFromBirthday.
        /// Assigning any non-null value, even an empty string, overrides that result, and assigning
        /// null brings the computation back.
        /// </summary>
        public string zodiac
        {
            get
            {
                if (_zodiac == null)
                { return Helper.GetAtomFromBirthday(Helper.GetDateTimeFromUnixTime(birthdate)); }
                else
                { return _zodiac; }
            }
            set
            { _zodiac = value; }
        }
        public int naming_begintime { get; set; }
        public int naming_user_id { get; set; }
        public int naming_type { get; set; }
        public string naming_icon { get; set; }

        private decimal _naming_money;
        /// <summary>
        /// The setter stores the raw value and the getter divides by 100: setting 1250 reads back
        /// 12.5. Writing a value read from here back into it divides again, so 12.5 would then read
        /// as 0.125.
        /// </summary>
        public decimal naming_money
        {
            get
            {
                return _naming_money / 100;
            }
            set
            {
                _naming_money = value;
            }
        }
        public int naming_endtime { get; set; }
        /// <summary>
        /// Empty when naming_endtime is 0 or less. Otherwise the gap between now and the end time
        /// goes through Duration, so past and future end times both give a positive span. Parts are
        /// not zero-padded: 1 day 3 h 5 m 9 s gives "1天3:5:9", and under a day the day part is
        /// omitted, as in "0:7:30".
        /// </summary>
        public string naming_endtime_value
        {
            get
            {
                string spansText = "";
                if (naming_endtime > 0)
                {
                    DateTime dTmp = Helper.GetDateTimeFromUnixTime(naming_endtime);
                    TimeSpan TStmp = new TimeSpan(dTmp.Ticks);
                    TimeSpan tBegin = new TimeSpan(DateTime.Now.Ticks);
                    TimeSpan m_spans = tBegin.Subtract(TStmp).Duration();
                    spansText = m_spans.Days > 0 ? (m_spans.Days + "天") : "";
                    spansText += m_spans.Hours + ":";
                    spansText += m_spans.Minutes + ":";
                    spansText += m_spans.Seconds;
                }
                return spansText;
            }
        }
        public int bill_count { get; set; }

        public string hb_name { get; set; }
        public string hb_unit { get; set; }
        public int hb_id { get; set; }

        public string rate { get; set; }

        public decimal discount { get; set; }

        public decimal hobby_price { get; set; }
        /// <summary>
        /// The discount applies only when it is strictly between 0 and 1: with a price of 30, a
        /// discount of 0.8 gives 24, while a discount of 0, 1 or 1.5 leaves 30.
        /// </summary>
        public decimal hobby_price_vip
        {
            get
            {
                decimal hobby_Price_vip = this.hobby_price;
                if (this.discount > 0 && this.discount < 1)
                {
                    hobby_Price_vip = this.hobby_price * this.discount;
                }
                return hobby_Price_vip;
            }
        }

        /// <summary>
        /// Not stored per instance; every read returns the current Settings.VerStatus, so all
        /// instances report the same value.
        /// </summary>
        public bool verstatus
        {
            get
            {
                return Settings.VerStatus;
            }
        }
    }
}
