namespace Voice.Models
{
    /// <summary>Reply of user/getrank and user/getranklast: one leaderboard, best first.</summary>
    public class Rank
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public System.Collections.Generic.List<RankData> data { get; set; } = new System.Collections.Generic.List<RankData>();
    }

    /// <summary>One leaderboard row: the user, the avatar (Image), the level badge and the score.</summary>
    public class RankData
    {
        public int user_id { get; set; }
        public string Nickname { get; set; }
        public string Image { get; set; }
        public string Level { get; set; }
        public decimal Num { get; set; }
    }
}
