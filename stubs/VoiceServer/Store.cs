// The server stand-in's state, shared by all endpoints: users, their balances, the rooms, and the
// catalogue and notices the operator sets. It starts empty; what one call stores, a later call returns.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace VoiceServer
{
    public class Store
    {
        /// <summary>Taken around every read and write of the lists below.</summary>
        public readonly object Gate = new object();

        public readonly List<User> Users = new List<User>();
        /// <summary>Access tokens of the signed-in users (the app sends "Authorization: Basic TOKEN").</summary>
        public readonly Dictionary<string, int> Sessions = new Dictionary<string, int>();
        public readonly Dictionary<int, decimal> Balances = new Dictionary<int, decimal>();
        public readonly List<Room> Rooms = new List<Room>();
        public readonly List<Game> Games = new List<Game>();
        public readonly List<Banner> Banners = new List<Banner>();
        public readonly List<MatchIcons> MatchIcons = new List<MatchIcons>();
        /// <summary>Notice texts by type (user/txt?type=1 is the home page's notice).</summary>
        public readonly Dictionary<int, string> Texts = new Dictionary<int, string>();
        /// <summary>Private chat lines (message/sendchat) and the notices for users (system, interaction, order push).</summary>
        public readonly List<ChatMessage> ChatMessages = new List<ChatMessage>();
        public readonly List<ChatMessage> Notices = new List<ChatMessage>();
        /// <summary>Who follows whom (user/setuserfocus) and who opened whose profile.</summary>
        public readonly List<Follow> Follows = new List<Follow>();
        public readonly List<Visit> Visits = new List<Visit>();
        /// <summary>The SMS code last sent to each phone number (user/sendmsg), until it is used.</summary>
        public readonly Dictionary<string, string> SmsCodes = new Dictionary<string, string>();
        /// <summary>The gift catalogue, and each chat room's live state by lobby_id from its first entry (RoomEndpoints.cs).</summary>
        public readonly List<Gift> Gifts = new List<Gift>();
        public readonly Dictionary<int, LobbyState> Lobbies = new Dictionary<int, LobbyState>();
        /// <summary>The premium order rooms and the system-recommended rooms by room_id (closed ones stay, marked), and
        /// the premium rooms whose boss waits for a customer-service host, first come first (RoomEndpoints.cs).</summary>
        public readonly Dictionary<int, OrderRoom> OrderRooms = new Dictionary<int, OrderRoom>();
        public readonly List<int> BossQueue = new List<int>();
        /// <summary>The customer-service staff (User.iscs 1) waiting to take a premium room, first in line first (RoomEndpoints.cs).</summary>
        public readonly List<int> CsQueue = new List<int>();

        /// <summary>Companions' skills (user/getuserabout) and the orders placed with them (bill/createbill).</summary>
        public readonly List<Skill> Skills = new List<Skill>();
        public readonly List<Bill> Bills = new List<Bill>();

        /// <summary>The wallet (WalletEndpoints.cs): income that may be withdrawn, bills, top-up orders, coupons,
        /// withdrawers' IDs, payout accounts, withdrawals, the banks listed, the withdraw fee (percent), VIP states.</summary>
        public readonly Dictionary<int, decimal> Incomes = new Dictionary<int, decimal>();
        public readonly List<WalletBill> WalletBills = new List<WalletBill>();
        public readonly List<Charge> Charges = new List<Charge>();
        public readonly List<Coupon> Coupons = new List<Coupon>();
        public readonly List<Identity> Identities = new List<Identity>();
        public readonly List<PayAccount> Accounts = new List<PayAccount>();
        public readonly List<Withdrawal> Withdrawals = new List<Withdrawal>();
        public readonly List<BankName> Banks = new List<BankName>();
        public int WithdrawFeeRate;
        public readonly List<Vip> Vips = new List<Vip>();
        /// <summary>The dress-up frames on offer (user/getframes), each in its group (headvip, cardgod ...).</summary>
        public readonly List<DressUpFrame> Frames = new List<DressUpFrame>();
        /// <summary>Naming rights (WalletEndpoints.cs): the packages and markups on offer (naming/getsetting,
        /// product_type 5 and 6), each named user's naming with its lead bid, and the bids.</summary>
        public readonly List<NamingProduct> NamingProducts = new List<NamingProduct>();
        public readonly List<NamingState> Namings = new List<NamingState>();
        public readonly List<NamingBid> NamingBids = new List<NamingBid>();

        /// <summary>Who blocked whom (user/editblackswitch), the adolescent-mode password of each user
        /// who turned it on (user/setadolpwd), and each user's message settings (user/updateusersetting).</summary>
        public readonly List<Follow> Blocks = new List<Follow>();
        public readonly Dictionary<int, string> AdolescentPasswords = new Dictionary<int, string>();
        public readonly Dictionary<int, Dictionary<string, int>> UserSettings = new Dictionary<int, Dictionary<string, int>>();
        /// <summary>The share commands handed out by api/sharereturn, looked up by api/getbackcommand.</summary>
        public readonly List<ShareCommand> Shares = new List<ShareCommand>();
        /// <summary>The bargains on orders (bill/createbargin) and their friends' cuts.</summary>
        public readonly List<Bargain> Bargains = new List<Bargain>();
        /// <summary>Users' dynamics (posts) and their comments, likes and gifts (FoundEndpoints.cs).</summary>
        public readonly List<Dynamic> Dynamics = new List<Dynamic>();
        public readonly List<DynamicComment> DynamicComments = new List<DynamicComment>();
        public readonly List<DynamicPraise> DynamicPraises = new List<DynamicPraise>();
        public readonly List<DynamicGift> DynamicGifts = new List<DynamicGift>();

        /// <summary>Tournaments, reward videos, guilds and invitations (MatchEndpoints.cs): the users each user invited
        /// and each inviter's rewards; the guilds, the invitations sent and who is in which guild; the ad provider the
        /// operator set (video/config), the ad clicks, the prizes in the backpacks and the prizes won.</summary>
        public readonly List<InvitedUser> Promotions = new List<InvitedUser>();
        public readonly Dictionary<int, PromotionAccount> PromotionAccounts = new Dictionary<int, PromotionAccount>();
        public readonly List<Society> Guilds = new List<Society>();
        public readonly List<SocietyInvite> GuildInvites = new List<SocietyInvite>();
        public readonly Dictionary<int, int> GuildMembers = new Dictionary<int, int>();
        public int RewardAdType;
        public readonly List<(int user_id, int type, string trans_id)> AdClicks = new List<(int user_id, int type, string trans_id)>();
        public readonly List<Prize> Backpack = new List<Prize>();
        public readonly List<PrizeRecord> RewardRecords = new List<PrizeRecord>();
        /// <summary>The tournament tickets on sale and those bought (match/buyticket).</summary>
        public readonly List<MatchProductPrice> MatchProducts = new List<MatchProductPrice>();
        public readonly List<MatchTicket> MatchTickets = new List<MatchTicket>();
        /// <summary>Each user's tournament promotion balance (推广余额), withdrawn by bill/creatematchwithdrawpromotion.</summary>
        public readonly Dictionary<int, decimal> MatchPromotionBalances = new Dictionary<int, decimal>();
        /// <summary>The users' tournament bills (match/getuserlogs): order_type -1 income, 1 spending, 2 withdrawal.</summary>
        public readonly List<WalletBill> MatchLogs = new List<WalletBill>();
        /// <summary>The service options of each game that companions choose from (the operator's catalogue,
        /// setting/gethobbydetail) and each companion's choices (user/updateuserhobbydetail).</summary>
        public readonly List<ServiceOption> ServiceOptions = new List<ServiceOption>();
        public readonly List<(int user_id, int hobby_id, int hobby_detail_id)> SkillOptions = new List<(int user_id, int hobby_id, int hobby_detail_id)>();

        /// <summary>The last user id given: a sign-up takes the next, so an id is given once (a cancelled account's too).</summary>
        public int LastUserId = 10000;
        /// <summary>The VIP levels the operator set (the spending each needs), the places the map search finds,
        /// the users' reports and suggestions, photo walls, the reviews of rated orders and the income lines of the earnings page.</summary>
        public readonly List<VipLevel> VipLevels = new List<VipLevel>();
        public readonly List<Place> Places = new List<Place>();
        public readonly List<Report> Reports = new List<Report>();
        public readonly List<Report> Suggestions = new List<Report>();
        public readonly List<Photo> Photos = new List<Photo>();
        public readonly List<Review> Reviews = new List<Review>();
        public readonly List<WalletBill> Earnings = new List<WalletBill>();

        /// <summary>Whom a gift goes to: the ids of to_users ("1,2"), once each, the sender aside, each one that may receive it.</summary>
        public static List<int> Receivers(string to_users, User me, Func<int, bool> may) =>
            to_users.Split(',').Select(t => int.TryParse(t, out var id) ? id : 0).Where(id => id != me.user_id && may(id)).Distinct().ToList();

        /// <summary>The reply envelope of Models/Base.cs: timestamp, code, msg, data.</summary>
        public static object Reply(object data, int code = 1, string msg = "") =>
            new { timestamp = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), code, msg, data };

        /// <summary>A list reply; count is the number of all matches, data the page of them.</summary>
        public static object ListReply<T>(List<T> data, int? count = null) =>
            new { timestamp = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), code = 1, msg = "", count = count ?? data.Count, data };
    }

    // UserInfoData (Models/UserInfo.cs): the fields the server keeps.
    public class User
    {
        public int user_id { get; set; }
        public string user_name { get; set; }
        public string nick_name { get; set; }
        public string avatar_url { get; set; }
        public int sexuality { get; set; }
        public string autograph { get; set; }
        public string hobby_like { get; set; }
        public int birthdate { get; set; }
        /// <summary>1 for a companion (大神), whose profile opens from the home list.</summary>
        public int isgod { get; set; }
        /// <summary>1 for customer-service staff, who take the premium rooms (客服接单).</summary>
        public int iscs { get; set; }
        /// <summary>The sign-in password (user/setnewpassword), never sent back.</summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public string password { get; set; }
        /// <summary>The dress-up frames in use (user/setheadframe ...): the image addresses, "" for none.</summary>
        public string head_frame { get; set; } = "";
        public string card_frame { get; set; } = "";
        public string enter_frame { get; set; } = "";
        public string pop_frame { get; set; } = "";
        /// <summary>The voice introduction (user/uservoiceupload) and its length in seconds.</summary>
        public string voice_url { get; set; } = "";
        public int voice_url_length { get; set; }
        /// <summary>Whole years since the birth date (0 when none is known).</summary>
        public int age => Age(birthdate);

        public static int Age(int birthdate)
        {
            if (birthdate == 0)
                return 0;
            var born = DateTimeOffset.FromUnixTimeSeconds(birthdate).UtcDateTime.Date;
            var today = DateTime.UtcNow.Date;
            return today.Year - born.Year - (today < born.AddYears(today.Year - born.Year) ? 1 : 0);
        }
    }

    // LobbysDataItem (Models/Lobbys.cs).
    public class Room
    {
        public int lobby_id { get; set; }
        public int guild_id { get; set; }
        public string lobby_name { get; set; }
        public string rate { get; set; }
        public string state { get; set; }
        public string lobby_type { get; set; }
        public string category { get; set; }
        public int is_hot { get; set; }
        public int rank { get; set; }
        public string lobby_icon { get; set; }
        public string lobby_bg_image { get; set; }
        public int hot { get; set; }
        public string cs_nick_name { get; set; }
        public int room_type { get; set; }
        public List<string> avatars { get; set; } = new List<string>();
        /// <summary>The room's owners (the operator names them): they run it as its host does.</summary>
        [JsonIgnore]
        public List<int> owners { get; set; } = new List<int>();
        /// <summary>Read from the operator's file, never sent (the app's LobbysDataItem has no owners).</summary>
        [JsonInclude, JsonPropertyName("owners"), JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        List<int> OwnersRead { get => null; set => owners = value; }
    }

    // HobbyData (Models/Hobby.cs): a game of the catalogue.
    public class Game
    {
        public int index { get; set; }
        public string hb_id { get; set; }
        public string hb_name { get; set; }
        public string hb_image { get; set; }
        public string hb_type { get; set; }
        public string hb_icon { get; set; }
        public string hb_unit { get; set; }
        public int is_hot { get; set; }
        public string hb_suggest_price { get; set; }
        /// <summary>The price ranges an order of the game may ask for (HbSearchRange: range_name, min, max).</summary>
        public List<PriceRange> hb_search_range { get; set; } = new List<PriceRange>();
    }

    // RecomDetail (Models/Recom.cs): a banner.
    public class Banner
    {
        public int id { get; set; }
        public int recommend_type_id { get; set; }
        public string img_url { get; set; }
        public string img_link { get; set; }
        public int order_id { get; set; }
        public double create_time { get; set; }
        public string title { get; set; }
    }

    // MatchIconList (Models/MapPlace.cs).
    public class MatchIcons
    {
        public int game_id { get; set; }
        public List<MatchIcon> data { get; set; } = new List<MatchIcon>();
    }

    public class MatchIcon
    {
        public string icon { get; set; }
        public string url { get; set; }
        public string num { get; set; }
    }
}
