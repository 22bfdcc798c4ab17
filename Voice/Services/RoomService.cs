/*
 * Wraps the backend's room, queue, order and gift endpoints as HTTP GET calls. Each call follows
 * the same path: check connectivity through IsConnected, build a relative URL with the arguments
 * as path segments, fetch the body with the shared HttpClient, deserialize it with Json.NET on a
 * thread-pool task, then turn the response's code field into a return value. Most methods also
 * need forceRefresh to be true. When it is false or the network is down, a newly constructed
 * response object takes the place of the server's reply, and its code decides the result. A few
 * methods report outcomes through MessagingCenter messages instead of return values.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using System.Net.Http.Headers;
using Newtonsoft.Json;
using Voice.Models;
using Voice.Helpers;
using System.Net.Sockets;
using System.Net;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Voice.Services
{
    public class RoomService
    {
        #region constructors
        /// <summary>
        /// Created once per service and reused by every request, so the authorization and
        /// user-agent headers set in the constructor travel with all calls; a token changed in
        /// Settings afterwards does not reach an existing instance.
        /// </summary>
        HttpClient client;
        public RoomService()
        {
            // Lets the handler transparently inflate gzip or deflate bodies, so GetStringAsync
            // below always receives plain JSON text.
            var httpClientHandler = new HttpClientHandler()
            {
                AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate,
            };

            client = new HttpClient(httpClientHandler);
            var authValue = new AuthenticationHeaderValue("Basic", Settings.AccessToken);
            client.DefaultRequestHeaders.Authorization = authValue;
            // The trailing slash matters: relative paths such as "room/inseat/..." are appended
            // under the backend path instead of replacing its last segment.
            client.BaseAddress = new Uri($"{App.ApiBackendUrl}/");

            // Building the user-agent is optional; if GetUA or the header add throws, the error is
            // only logged and the client keeps working without a custom user-agent.
            try
            {
                var UA = Helper.GetUA();
                // Commas are turned into spaces before the value goes to
                // DefaultRequestHeaders.Add, which validates it against the User-Agent format and
                // can throw on text it cannot parse.
                UA = UA.Replace(",", " ");
                client.DefaultRequestHeaders.Add("user-agent", UA);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        #endregion
        /// <summary>
        /// Evaluated afresh on every access, so each request checks the network at the moment it is
        /// made.
        /// </summary>
        bool IsConnected
        {
            get { return IsConnectedNetwork(); }
        }
        /// <summary>
        /// On WPF the check goes through Helper.CheckNetWorkStatus with this client. Elsewhere only
        /// NetworkAccess.Internet counts as connected, so local-only or constrained access returns
        /// false.
        /// </summary>
        public bool IsConnectedNetwork()
        {
            bool isconnected = false;
            if (Device.RuntimePlatform == Device.WPF)
            {
                isconnected = Helper.CheckNetWorkStatus(client);
            }
            else
            {
                isconnected = Connectivity.NetworkAccess == NetworkAccess.Internet;
            }
            return isconnected;
        }
        #region RoomQueue

        /// <summary>
        /// Unlike most methods here, there is no forceRefresh gate. Code 1 returns the room data.
        /// Code 0 broadcasts CSINQUEUE_NO_CREATEROOM and returns an empty RoomData. Code -2 returns
        /// the data and also broadcasts its room_id in CSQUEUE_EMPTY_CREATEROOM. Any other code
        /// yields an empty RoomData with no message.
        /// </summary>
        public async Task<RoomData> GetRoomAsync(int type = 0)
        {
            var items = new Room();
            if (IsConnected)
            {
                var json = await client.GetStringAsync(string.Format("room/createroom/type/{0}", type));
                // Deserializing inside Task.Run keeps JSON parsing off the calling thread, which
                // matters when callers await from the UI thread; every method here repeats this
                // step.
                items = await Task.Run(() => JsonConvert.DeserializeObject<Room>(json));
            }
            RoomData roomdata = new RoomData();
            if (items.code == 1)
                roomdata = items.data;
            if (items.code == 0)
            {
                MessagingCenter.Send<RoomService>(this, "CSINQUEUE_NO_CREATEROOM");
            }
            if (items.code == -2)
            {
                roomdata = items.data;
                MessagingCenter.Send<RoomService, int>(this, "CSQUEUE_EMPTY_CREATEROOM", roomdata.room_id);
            }
            return roomdata;
        }

        /// <summary>
        /// On any failure, returns an empty RoomData rather than null, so callers can read its
        /// members without a null check.
        /// </summary>
        public async Task<RoomData> GetRoomQueueAsync(int room_id, bool forceRefresh = false)
        {
            var items = new RoomData();
            var itResult = new Room();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync(string.Format("room/getroomqueue/room_id/{0}", room_id));
                itResult = await Task.Run(() => JsonConvert.DeserializeObject<Room>(json));
            }
            if (itResult.code == 1)
                items = itResult.data;
            return items;
        }
        /// <summary>
        /// Unlike GetRoomQueueAsync, the fallback here is null, so callers must null-check the
        /// result when the call is skipped or the code is not 1.
        /// </summary>
        public async Task<RoomData> InRoomQueueAsync(int room_id, bool forceRefresh = false)
        {
            RoomData items = null;
            var itResult = new Room();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync(string.Format("room/inroomqueue/room_id/{0}", room_id));
                itResult = await Task.Run(() => JsonConvert.DeserializeObject<Room>(json));
            }
            if (itResult.code == 1)
                items = itResult.data;
            return items;
        }
        public async Task<RoomData> SelectedAsync(int room_id, int user_id, bool forceRefresh = false)
        {
            var items = new RoomData();
            var itResult = new Room();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync(string.Format("room/selected/room_id/{0}/user_id/{1}", room_id, user_id));
                itResult = await Task.Run(() => JsonConvert.DeserializeObject<Room>(json));
            }
            if (itResult.code == 1)
                items = itResult.data;
            return items;
        }

        /// <summary>
        /// When user_id is above zero, the long form is sent with is_kick. Otherwise the user and
        /// kick segments are left out entirely, so is_kick is ignored; for example (5, 0, 1)
        /// requests room/leaveroom/room_id/5. Returns true only on code 1.
        /// </summary>
        public async Task<bool> LeaveRoomQueueAsync(int room_id, int user_id = 0, int is_kick = 0, bool forceRefresh = false)
        {
            var itResult = new Room();
            if (forceRefresh && IsConnected)
            {
                string json = "";
                if (user_id > 0)
                {
                    json = await client.GetStringAsync(string.Format("room/leaveroom/room_id/{0}/user_id/{1}/is_kick/{2}", room_id, user_id, is_kick));
                }
                else
                {
                    json = await client.GetStringAsync(string.Format("room/leaveroom/room_id/{0}", room_id));
                }
                itResult = await Task.Run(() => JsonConvert.DeserializeObject<Room>(json));
            }
            if (itResult.code == 1)
                return true;
            return false;
        }
        public async Task<RoomData> GetInSeatAsync(int room_id, bool forceRefresh = false)
        {
            var items = new RoomData();
            var itResult = new Room();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync(string.Format("room/inseat/room_id/{0}", room_id));
                itResult = await Task.Run(() => JsonConvert.DeserializeObject<Room>(json));
            }
            if (itResult.code == 1)
                items = itResult.data;
            return items;
        }
        public async Task<RoomData> CSInRoomAsync(int room_id, bool forceRefresh = false)
        {
            var items = new RoomData();
            var itResult = new Room();
            if (forceRefresh && IsConnected)
            {

                var json = await client.GetStringAsync(string.Format("room/inroomcs/room_id/{0}", room_id));
                itResult = await Task.Run(() => JsonConvert.DeserializeObject<Room>(json));
            }
            if (itResult.code == 1)
                items = itResult.data;
            return items;
        }
        /// <summary>
        /// Has no forceRefresh gate. The flag is sent as a numeric segment, so true becomes
        /// room/incsqueue/isfirst/1.
        /// </summary>
        public async Task<bool> CSInQueueAsync(bool isFirst = false)
        {
            var itResult = new Room();
            if (IsConnected)
            {
                var isfirstInt = isFirst ? 1 : 0;
                var json = await client.GetStringAsync(string.Format("room/incsqueue/isfirst/{0}", isfirstInt));
                itResult = await Task.Run(() => JsonConvert.DeserializeObject<Room>(json));
            }
            if (itResult.code == 1)
                return true;
            return false;
        }
        public async Task<bool> CSOutQueueAsync(int type, bool forceRefresh = false)
        {
            var items = new Room();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync(string.Format("room/outcsqueue/type/{0}", type));
                items = await Task.Run(() => JsonConvert.DeserializeObject<Room>(json));
            }
            if (items.code == 1)
                return true;
            return false;
        }
        /// <summary>
        /// Every argument is formatted into path segments. The free-text friends and desc are
        /// escaped first, so reserved characters in them stay within their own segment.
        /// </summary>
        public async Task<bool> SendOrderAsync(int room_id, int hb_id, string hpd_ids, int price_min, int price_max, int sex, string friends, string desc, bool forceRefresh = false)
        {
            var items = new Room();
            if (forceRefresh && IsConnected)
            {
                // Null friends or desc become empty strings before escaping, which leaves an empty
                // segment, e.g. ".../friends//desc/...".
                var json = await client.GetStringAsync(string.Format("room/sendorder/room_id/{0}/hb_id/{1}/hpd_ids/{2}/price_min/{3}/price_max/{4}/sex/{5}/friends/{6}/desc/{7}", room_id, hb_id, hpd_ids, price_min, price_max, sex, Uri.EscapeDataString(friends ?? ""), Uri.EscapeDataString(desc ?? "")));
                items = await Task.Run(() => JsonConvert.DeserializeObject<Room>(json));
            }
            if (items.code == 1)
                return true;
            return false;
        }
        /// <summary>
        /// Code 1 returns the data. Code -1 broadcasts CSINQUEUE_NO_CREATEROOM, the same message
        /// GetRoomAsync sends for code 0, so subscribers cannot tell the two sources apart. Other
        /// codes return an empty RoomData.
        /// </summary>
        public async Task<RoomData> SendSystemOrderAsync(int room_id, string hb_id, string hpd_ids, int price_min, int price_max, int sex, string refresh, string desc, bool forceRefresh = false)
        {
            var items = new Room();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync(string.Format("room/systemorder/hb_id/{0}/hpd_ids/{1}/price_min/{2}/price_max/{3}/sex/{4}/desc/{5}/refresh/{6}", hb_id, hpd_ids, price_min, price_max, sex, Uri.EscapeDataString(desc ?? ""), refresh));
                items = await Task.Run(() => JsonConvert.DeserializeObject<Room>(json));
            }
            RoomData roomdata = new RoomData();
            if (items.code == 1)
                roomdata = items.data;
            if (items.code == -1)
            {
                MessagingCenter.Send<RoomService>(this, "CSINQUEUE_NO_CREATEROOM");
            }
            return roomdata;
        }
        /// <summary>
        /// Calls the same systemorder path with no segments. Code 0 raises the
        /// CSINQUEUE_NO_CREATEROOM message and returns an empty RoomData.
        /// </summary>
        public async Task<RoomData> GetSystemRoomAsync(bool forceRefresh = false)
        {
            var items = new Room();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync("room/systemorder");
                items = await Task.Run(() => JsonConvert.DeserializeObject<Room>(json));
            }
            RoomData roomdata = new RoomData();
            if (items.code == 1)
                roomdata = items.data;
            if (items.code == 0)
            {
                MessagingCenter.Send<RoomService>(this, "CSINQUEUE_NO_CREATEROOM");
            }
            return roomdata;
        }
        public async Task<RoomData> GetSystemRoomQueueAsync(bool forceRefresh = false)
        {
            var items = new RoomData();
            var itResult = new Room();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync("room/getsystemroomqueue");
                itResult = await Task.Run(() => JsonConvert.DeserializeObject<Room>(json));
            }
            if (itResult.code == 1)
                items = itResult.data;
            return items;
        }
        /// <summary>
        /// Like InRoomQueueAsync, the fallback is null rather than an empty RoomData.
        /// </summary>
        public async Task<RoomData> InSystemRoomQueueAsync(int room_id, bool forceRefresh = false)
        {
            RoomData items = null;
            var itResult = new Room();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync(string.Format("room/insystemroomqueue/room_id/{0}", room_id));
                itResult = await Task.Run(() => JsonConvert.DeserializeObject<Room>(json));
            }
            if (itResult.code == 1)
                items = itResult.data;
            return items;
        }
        public async Task<RoomData> SystemSelectedAsync(int room_id, int user_id, bool forceRefresh = false)
        {
            var items = new RoomData();
            var itResult = new Room();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync(string.Format("room/systemselected/room_id/{0}/user_id/{1}", room_id, user_id));
                itResult = await Task.Run(() => JsonConvert.DeserializeObject<Room>(json));
            }
            if (itResult.code == 1)
                items = itResult.data;
            return items;
        }
        /// <summary>
        /// Has no forceRefresh gate, and user_id is always sent, so the default 0 still yields
        /// ".../user_id/0", unlike LeaveRoomQueueAsync, which drops the segment.
        /// </summary>
        public async Task<bool> LeaveSystemRoomAsync(int room_id, int user_id = 0)
        {
            var itResult = new Room();
            if (IsConnected)
            {
                var json = await client.GetStringAsync(string.Format("room/leavesystemroom/room_id/{0}/user_id/{1}", room_id, user_id));
                itResult = await Task.Run(() => JsonConvert.DeserializeObject<Room>(json));
            }
            if (itResult.code == 1)
                return true;
            return false;
        }
        #endregion
        #region SendGifts
        /// <summary>
        /// The app's version code, fetched through DependencyService from the platform's
        /// ICommonTools, is sent as the ver segment. Failure or a skipped call returns an empty
        /// list, not null.
        /// </summary>
        public async Task<IEnumerable<ProductData>> GetGifts(int product_type=2, bool forceRefresh = false)
        {
            var items = new Product();
            IEnumerable<ProductData> items2 = new List<ProductData>();
            if (forceRefresh && IsConnected)
            {
                var ver = DependencyService.Get<ICommonTools>().GetVersionCode();
                var json = await client.GetStringAsync(string.Format("room/getgifts/product_type/{0}/ver/{1}", product_type, ver));
                items = await Task.Run(() => JsonConvert.DeserializeObject<Product>(json));
            }
            if (items.code == 1)
                items2 = items.data;
            return items2;
        }

        /// <summary>
        /// Returns the response code as text, so code 1 becomes "1". Returns null when the request
        /// throws or the body is empty. When the call is skipped, it returns the code of a newly
        /// constructed BaseString as text.
        /// </summary>
        public async Task<string> SendGifts(string to_users, int product_id, int product_count, int room_id, bool forceRefresh = false, int send_type = 0, int Create_time = 0, long TotalMilliseconds = 0)
        {
            var items = new BaseString();
            if (forceRefresh && IsConnected)
            {
                Console.WriteLine(string.Format("bill/sendgift/to_users/{0}/product_id/{1}/product_count/{2}/room_id/{3}/send_type/{4}/create_time/{5}/totalMilliseconds/{6}", to_users, product_id, product_count, room_id, send_type, Create_time, TotalMilliseconds));
                string json = "";
                // Request errors are caught and logged here, whereas in most other methods
                // exceptions from GetStringAsync, such as a non-success status, propagate to the
                // caller.
                try
                {
                    json = await client.GetStringAsync(string.Format("bill/sendgift/to_users/{0}/product_id/{1}/product_count/{2}/room_id/{3}/send_type/{4}/create_time/{5}/totalmilliseconds/{6}", to_users, product_id, product_count, room_id, send_type, Create_time, TotalMilliseconds));
                }
                catch (Exception ex)
                {
                    Console.WriteLine("----------error:" + ex.ToString());
                    Console.WriteLine("----------json :" + json);
                    return null;
                }
                if (string.IsNullOrEmpty(json))
                {
                    return null;
                }

                items = await Task.Run(() => JsonConvert.DeserializeObject<BaseString>(json));
            }
            return items.code.ToString();
        }
        /// <summary>
        /// The room_id argument is sent as the lobby_id segment, with the app version appended.
        /// There is no try block, so request exceptions reach the caller.
        /// </summary>
        public async Task<string> SendLobbyGifts(string to_users, int product_id, int product_count, int room_id, bool forceRefresh = false, int send_type = 0, int send_user_type = 0)
        {
            var items = new BaseString();
            if (forceRefresh && IsConnected)
            {
                var ver = DependencyService.Get<ICommonTools>().GetVersionCode();
                Console.WriteLine(string.Format("bill/sendgiftbylobby/to_users/{0}/product_id/{1}/product_count/{2}/lobby_id/{3}/send_type/{4}/send_user_type/{5}/ver/{6}", to_users, product_id, product_count, room_id, send_type, send_user_type, ver));
                var json = await client.GetStringAsync(string.Format("bill/sendgiftbylobby/to_users/{0}/product_id/{1}/product_count/{2}/lobby_id/{3}/send_type/{4}/send_user_type/{5}/ver/{6}", to_users, product_id, product_count, room_id, send_type, send_user_type, ver));
                items = await Task.Run(() => JsonConvert.DeserializeObject<BaseString>(json));
            }
            return items.code.ToString();
        }

        /// <summary>
        /// Returns the response's data string on code 1, and an empty string otherwise rather than
        /// null. fromdynamic is sent as the dynamic_id segment.
        /// </summary>
        public async Task<string> SendGift(string to_users, int product_id, int product_count, int room_id, long fromdynamic = 0, bool forceRefresh = false)
        {
            var items = new BaseString();
            var result = "";
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync(string.Format("bill/sendgift/to_users/{0}/product_id/{1}/product_count/{2}/room_id/{3}/dynamic_id/{4}", to_users, product_id, product_count, room_id, fromdynamic));
                items = await Task.Run(() => JsonConvert.DeserializeObject<BaseString>(json));
            }
            if (items.code == 1)
                result = items.data;
            return result;
        }
        /// <summary>
        /// 发起大神推荐
        /// </summary>
        public async Task<int> BossInQueueAsync(int room_id, bool forceRefresh = false)
        {
            var items = new BaseInt();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync(string.Format("room/bossinqueue/room_id/{0}", room_id));
                items = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
            }
            // Any outcome other than code 1 returns 1, the same value a successful reply may carry
            // in data.
            if (items.code == 1)
                return items.data;
            return 1;
        }

        /// <summary>
        /// Returns true only when the server answers with code 1.
        /// </summary>
        public async Task<bool> BossOutQueueAsync(int room_id, bool forceRefresh = false)
        {
            var items = new Room();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync(string.Format("room/outbossqueue/room_id/{0}", room_id));
                items = await Task.Run(() => JsonConvert.DeserializeObject<Room>(json));
            }
            if (items.code == 1)
                return true;
            return false;
        }

        /// <summary>
        /// 设置静麦
        /// </summary>
        public async Task<RoomData> SetAudioMuteAsync(int room_id, int user_id, int user_type, int mutetype = 1, bool forceRefresh = false)
        {
            var items = new RoomData();
            var itResult = new Room();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync(string.Format("room/setaudiomute/room_id/{0}/user_id/{1}/user_type/{2}/mute_type/{3}", room_id, user_id, user_type, mutetype));
                itResult = await Task.Run(() => JsonConvert.DeserializeObject<Room>(json));
            }
            if (itResult.code == 1)
                items = itResult.data;
            return items;
        }
        /// <summary>
        /// 查询大神推荐位置
        /// </summary>
        public async Task<int> BossBossQueueNumberAsync(int room_id, bool forceRefresh = false)
        {
            var items = new BaseInt();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync(string.Format("room/getbossqueuenumber/room_id/{0}", room_id));
                items = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
            }
            if (items.code == 1)
                return items.data;
            return 0;
        }

        /// <summary>
        /// Has no forceRefresh gate; only connectivity is checked. product_type defaults to 8, and
        /// an empty list is returned on failure.
        /// </summary>
        public async Task<IEnumerable<ProductData>> GetGiftsByParentID(int parent_id,int product_type=8)
        {
            var items = new Product();
            IEnumerable<ProductData> items2 = new List<ProductData>();
            if (IsConnected)
            {
                var json = await client.GetStringAsync(string.Format("room/getgiftsbyparent/parent_id/{0}/product_type/{1}", parent_id,product_type));
                items = await Task.Run(() => JsonConvert.DeserializeObject<Product>(json));
            }
            if (items.code == 1)
                items2 = items.data;
            return items2;

        }
        /// <summary>
        /// Follows the same flow as SendGifts against bill/sendmatchbalance: null on a thrown
        /// request or empty body, otherwise the code as text.
        /// </summary>
        public async Task<string> SendMatchGifts(string to_users, int product_id, int product_count, int room_id, bool forceRefresh = false, int send_type = 0, int Create_time = 0, long TotalMilliseconds = 0)
        {
            var items = new BaseString();
            if (forceRefresh && IsConnected)
            {
                string json = "";
                try
                {
                    json = await client.GetStringAsync(string.Format("bill/sendmatchbalance/to_users/{0}/product_id/{1}/product_count/{2}/room_id/{3}/send_type/{4}/create_time/{5}/totalmilliseconds/{6}", to_users, product_id, product_count, room_id, send_type, Create_time, TotalMilliseconds));
                }
                catch (Exception ex)
                {
                    Console.WriteLine("----------error:" + ex.ToString());
                    Console.WriteLine("----------json :" + json);
                    return null;
                }
                if (string.IsNullOrEmpty(json))
                {
                    return null;
                }

                items = await Task.Run(() => JsonConvert.DeserializeObject<BaseString>(json));
            }
            return items.code.ToString();
        }


        #endregion
    }
}
