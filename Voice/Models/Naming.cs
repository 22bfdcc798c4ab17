/*
 * Data classes for naming records and the responses that carry them. Naming wraps a list of items,
 * and NamingList wraps one current naming_info plus a naming_list of items. NamingDataItem adds
 * two computed values on top of its raw Unix-time ints: create_time_str and age. Both are worked
 * out through Helper on every read and are never stored.
 */
using System;
using System.Collections.Generic;
using Voice.Helpers;

namespace Voice.Models
{
	public class NamingDataItem
	{
		public int naming_id { get; set; }
		public string user_id { get; set; }
		public string user_nick_name { get; set; }
		public string naming_user_id { get; set; }
		public string naming_nick_name { get; set; }
		public int naming_type { get; set; }//0:初级1:中级2:高级
        public string naming_begintime { get; set; }
		public string anonymous { get; set; }//0: 否 1: 是
        public string naming_bill_no { get; set; }
        public string naming_status { get; set; }
		public string money { get; set; }
		public int create_time { get; set; }
		/// <summary>
		/// Goes through Helper.GetDateTimeFromUnixTime only when create_time is positive. A zero or
		/// negative value yields the current local time, so the result changes between reads.
		/// </summary>
		public DateTime create_time_str 
		{ 
			get
			{ 
				if (create_time >0)
					return Helper.GetDateTimeFromUnixTime(create_time);
				else 
					return DateTime.Now;
			}
		}
		public string avatar_url { get; set; }
		public int birthdate { get; set; }
		public int sexuality { get; set; }
        public int vip_level { get; set; }
        /// <summary>
        /// Unlike create_time_str, this has no guard: a birthdate of 0 is still converted and
        /// passed to Helper.GetAgeByBirthdate.
        /// </summary>
        public int age 
        {
            get
            {
                return Helper.GetAgeByBirthdate(Helper.GetDateTimeFromUnixTime(birthdate));
            }
        }
		public string naming { get; set; }//三符牌照
        public string naming_icon { get; set; }//三符牌照Icon
        public int end_time { get; set; }
		public string lead_user_nick_name { get; set; }
		public decimal lead_money { get; set; }
		public int lead_user_id { get; set; }
		public string end_time_value { get; set; }//结束时间(1、可续费 2、到期前一天可续费 3、已续费 4、正常情况大于1的就显示到期时间)
		/// <summary>
		/// Kept as a string next to the int end_time, so its text is set separately.
		/// </summary>
		public string end_time_string { get; set; }
	}


	public class Naming
	{
		public int timestamp { get; set; }
		public int code { get; set; }
		public string msg { get; set; }
		public List<NamingDataItem> data { get; set; }
		public int count { get; set; }
	}

	public class NamingListData
	{
		public NamingDataItem naming_info { get; set; }
		public List<NamingDataItem> naming_list { get; set; }
	}

	public class NamingList
	{
		public int timestamp { get; set; }
		public int code { get; set; }
		public string msg { get; set; }
		public NamingListData data { get; set; }
	}
}
