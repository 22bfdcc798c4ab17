using Newtonsoft.Json;

namespace Voice.Models
{
    /// <summary>Reply of the guild requests: one guild.</summary>
    public class Guild
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public GuildData data { get; set; }
    }

    /// <summary>A guild and how its members' earnings are shared (balance_rate in percent).</summary>
    public class GuildData
    {
        public int guild_id { get; set; }
        public string guild_name { get; set; }
        public int user_id { get; set; }
        public decimal balance_rate { get; set; }
        public string balance_type { get; set; }

        [JsonIgnore]
        public string balance_rate_string => balance_rate.ToString("0.##") + "%";
    }

    /// <summary>Reply of user/getguildinvite: one invitation to join a guild.</summary>
    public class GuildInvite
    {
        public int timestamp { get; set; }
        public int code { get; set; }
        public string msg { get; set; }
        public GuildInviteData data { get; set; }
    }

    public class GuildInviteData
    {
        public int invite_id { get; set; }
        public int guild_id { get; set; }
        public string guild_name { get; set; }
        public int user_id { get; set; }
        public decimal balance_rate { get; set; }
        public string balance_type { get; set; }

        [JsonIgnore]
        public string balance_rate_string => balance_rate.ToString("0.##") + "%";
    }
}
