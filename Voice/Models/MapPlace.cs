/*
 * Data classes for place lookups, match tickets and products, match icons, ad settings and match
 * rooms. Only ResultsItem has logic: its address falls back to a province and city text when no
 * address was stored. MapPlace carries two lists of the same item type, results and result, which
 * are filled and read independently. The rest are plain property holders, with the icon lists
 * nested per game under a timestamp, code, msg and count envelope.
 */
using System.Collections.Generic;

namespace Voice.Models
{
	public class Location
	{
		public double lat { get; set; }
		public double lng { get; set; }
	}

	public class ResultsItem
	{
        /// <summary>
        /// Starts as "" so the getter's Length check works even before address is ever set.
        /// </summary>
        private string _address = "";

		public string name { get; set; }
		public Location location { get; set; }
		public string address { 
            get 
            {
                // With no stored address, province "A" and city "B" give "A B". If both are null,
                // the result is a single space.
                return _address.Length > 0 ? _address : province + " " + city;
            }
            set
            {
                // Null becomes "", so the backing field is never null and the getter's Length
                // check cannot throw.
                _address = value != null ? value : "";
            }
        }
		public string province { get; set; }
		public string city { get; set; }
		public string uid { get; set; }
	}

	public class MapPlace
	{
		public int status { get; set; }
		public string message { get; set; }
		public int total { get; set; }
		public List<ResultsItem> results { get; set; }
		public List<ResultsItem> result { get; set; }
	}

    public class Ticket
    {
        public string ticket_id { get; set; }
        public string ticket_name { get; set; }
        public int match_type_id { get; set; }
        public int status { get; set; }
        public int game_id { get; set; }
        /// <summary>
        /// Decimal keeps the price exact rather than a binary floating-point approximation.
        /// </summary>
        public decimal ticket_price { get; set; }
        public string ticket_img { get; set; }
    }

    public class MatchProduct
    {
        public int product_id { get; set; }
        public string product_name { get; set; }
        public int charge_type { get; set; }
        public int credit_type { get; set; }
        public int product_count { get; set; }
    }

    public class MatchIconItem
    {
        public string icon { get; set; }
        public string url { get; set; }
        public string num { get; set; }
    }

    public class MatchIconList
    {
        public int game_id { get; set; }
        public List<MatchIconItem> data { get; set; }
    }

    public class MatchIcons
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public int count { get; set; }
        public List<MatchIconList> data { get; set; }
    }
    
    public class AdConfig
    {
        public int ad_type { get; set; }
        public string ios { get; set; }
        public string android { get; set; }
    }

    public class AdConfigs
    {
        public List<AdConfig> data { get; set; }
    }

    public class MatchRoom
    {
        public int RoomUserID { get; set; }
        public int RoomID { get; set; }
        public string RoomName { get; set; }
        public int GameID { get; set; }
        public string GameName { get; set; }
        public int QuFuID { get; set; }
        public string QuFuName { get; set; }
        public string LeiXing { get; set; }
        public string Moshi { get; set; }
        public string RoomEnterUrl { get; set; }
        public string RoomIcon { get; set; }
    }

}
