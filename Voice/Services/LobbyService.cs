/*
 * Wraps the backend's lobby, queue, seat, chat, gift and ranking endpoints in async methods. Each
 * method sends at most one GET through a single shared HttpClient and maps the JSON reply to a
 * model, a bool or a string. The constructor sets that client up once, so every later call reuses
 * the same headers and base address. Most methods send only when forceRefresh is true and the
 * network check passes; otherwise they test the freshly constructed reply object. Apart from
 * getLobbys, a reply counts as success only when its code is 1, and other codes map to null,
 * false, "" or an empty model.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Voice.Helpers;
using Voice.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Voice.Services
{
	public class LobbyService
	{
		/// <summary>
		/// Shared by every request in this class. Its default headers are set in the constructor
		/// and are not changed by any method shown here.
		/// </summary>
		HttpClient client;
		public LobbyService()
		{
            var httpClientHandler = new HttpClientHandler
            {
                AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate
            };
            client = new HttpClient(httpClientHandler);
            // Settings.AccessToken is read only here, so a token changed later does not reach this
            // instance; the header changes only when a new LobbyService is constructed.
            AuthenticationHeaderValue authentication = new AuthenticationHeaderValue("Basic", Settings.AccessToken);
            client.DefaultRequestHeaders.Authorization = authentication;
            // The trailing slash matters: relative paths such as "lobby/getgifts" resolve under
            // this base, and without it the last segment of ApiBackendUrl would be replaced
            // instead of extended.
            client.BaseAddress = new Uri($"{App.ApiBackendUrl}/");
            try
            {
                string strUA = Voice.Helpers.Helper.GetUA();
                // Commas become spaces before the header is added. If GetUA or the header Add
                // throws, the catch logs it and the client is still used, just without this user
                // agent.
                strUA = strUA.Replace(",", " ");
                client.DefaultRequestHeaders.Add("user-agent", strUA);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
		}

		/// <summary>
		/// Evaluated again on every access, so each request makes a fresh network check instead of
		/// using a cached result.
		/// </summary>
		bool IsConnected => IsConnectedNetwork();

        public bool IsConnectedNetwork()
        {
            var is_Connected = false;
            // On WPF the helper checks reachability using the shared client. Other platforms rely
            // on Xamarin.Essentials, where only full Internet access counts, so Local or
            // ConstrainedInternet are treated as offline.
            if (Device.RuntimePlatform == Device.WPF)
            {
               is_Connected = Voice.Helpers.Helper.CheckNetWorkStatus(client);
            }
            else
            {
                is_Connected = Connectivity.NetworkAccess == NetworkAccess.Internet;
            }
            
            return is_Connected;
        }

        //添加游戏队列
        public async Task<LobbyData> InitLobbyQueueAsync(int lobby_id,int room_type=0)
        {
            // Only connectivity decides whether this request is sent; forceRefresh is not
            // involved. There are three outcomes: code 1 returns the server's data, code -1
            // returns null, and any other code, such as 0, returns the empty LobbyData created
            // here.
            LobbyData items = new LobbyData();
            Lobby datas = new Lobby();
            if (IsConnected)
            {
                // GetStringAsync throws on a non-success HTTP status or a network failure. No
                // method in this class catches it, so the exception reaches the caller.
                var json = await client.GetStringAsync($"lobby/createlobby/lobby_id/{lobby_id}/room_type/{room_type}");

                // Parsing runs on a thread-pool thread through Task.Run instead of on the caller's
                // context.
                datas = await Task.Run(() => JsonConvert.DeserializeObject<Lobby>(json));
            }         

            if (datas.code == 1)
            {
                items = datas.data;

            }
            if (datas.code == -1)//有CS了变成客户
            {
               items = null;

            }
            return items;
        }
        public async Task<LobbyData> GetLobbyAsync(int lobby_id,bool forceRefresh = false)
        {
            LobbyData items = new LobbyData();
            Lobby datas = new Lobby();
            // forceRefresh defaults to false, so callers must pass true to reach the server;
            // otherwise the result comes from the new Lobby object, not from server data.
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync($"lobby/getlobby/lobby_id/{lobby_id}");

                datas = await Task.Run(() => JsonConvert.DeserializeObject<Lobby>(json));
            }

            if (datas.code == 1)
            {
                items = datas.data;

            }
            return items;

        }

        //得到游戏队列
        public async Task<LobbyQueue> GetLobbyQueueListAsync(int lobby_id, bool forceRefresh = false,int pageIndex=0,int pageSize=10)
        {
            // On code 1 the whole LobbyQueue, code included, is returned; every other code gives
            // null. With the defaults the path ends ".../pageindex/0/pagesize/10".
            LobbyQueue datas = new LobbyQueue();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync($"lobby/getlobbyqueuelist/lobby_id/{lobby_id}/pageindex/{pageIndex}/pagesize/{pageSize}");

                datas = await Task.Run(() => JsonConvert.DeserializeObject<LobbyQueue>(json));
            }

            if (datas.code == 1)
            {
                
                return datas;

            }
            return null;
           
        }

        //游戏抢单
        public async Task<LobbyData> SelectedAsync(int lobby_id,int user_id, bool forceRefresh = false)
        {
            LobbyData items = new LobbyData();
            Lobby datas = new Lobby();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync($"lobby/selected/lobby_id/{lobby_id}/user_id/{user_id}");

                datas = await Task.Run(() => JsonConvert.DeserializeObject<Lobby>(json));
            }

            // A reply with any code other than 1 leaves the empty LobbyData created above, so
            // callers get an object, not null.
            if (datas.code == 1)
            {
                items = datas.data;

            }
            return items;

        }

        //CS离开队列
        public async Task<bool> LeaveLobbyQueueAsync(int lobby_id,int user_id=0,int is_kick=0,int room_type=0)
        {
            LobbyData items = new LobbyData();
            Lobby datas = new Lobby();

            // Unlike most methods here, this one ignores forceRefresh and sends whenever
            // connected.
            if (IsConnected)
            {
               string json = "";
                // A user_id above 0 selects the full route with is_kick and room_type. A user_id
                // of 0 or less sends only lobby_id and drops both, so lobby_id 7 with user_id 0
                // requests "lobby/leavelobby/lobby_id/7".
                if (user_id > 0)
                {
                    json = await client.GetStringAsync($"lobby/leavelobby/lobby_id/{lobby_id}/user_id/{user_id}/is_kick/{is_kick}/room_type/{room_type}");
                }
                else
                {
                    json = await client.GetStringAsync($"lobby/leavelobby/lobby_id/{lobby_id}");
                }
                datas = await Task.Run(() => JsonConvert.DeserializeObject<Lobby>(json));
            }
            

            if (datas.code == 1)
            {
                return true;

            }
            return false;
            
        }


        //客服上麦
        public async Task<bool> GodInSeatAsync(int lobby_id, int user_id, bool forceRefresh = false)
        {
            BaseString datas = new BaseString();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync($"lobby/inseatgod/lobby_id/{lobby_id}/user_id/{user_id}");

                datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseString>(json));
            }

            // Only the reply code is read; the string payload of BaseString is ignored and success
            // becomes true.
            if (datas.code == 1)
            {              
                return true;

            }
            return false;
           
        }
        //老板上麦
        public async Task<bool> BossInSeatAsync(int lobby_id, int user_id, bool forceRefresh = false)
        {
            BaseString datas = new BaseString();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync($"lobby/inseatboss/lobby_id/{lobby_id}/user_id/{user_id}");

                datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseString>(json));
            }

            // Same shape as GodInSeatAsync but on the inseatboss route: true only for code 1.
            if (datas.code == 1)
            {              
                return true;

            }
            return false;
            
        }


        //客服下麦
        public async Task<LobbyData> CSInLobbyAsync(int lobby_id, bool forceRefresh = false)
        {
            LobbyData items = new LobbyData();
            Lobby datas = new Lobby();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync($"lobby/inlobbycs/lobby_id/{lobby_id}");

                datas = await Task.Run(() => JsonConvert.DeserializeObject<Lobby>(json));
            }

            // Code 1 returns the server's LobbyData; anything else returns the empty one made
            // above.
            if (datas.code == 1)
            {
                items = datas.data;

            }
            return items;
            
        }
        //老板上麦快捷键
        public async Task<LobbyQueue> BossInLobbyAsync(int lobby_id, bool forceRefresh = false)
        {
            LobbyQueue datas = new LobbyQueue();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync($"lobby/bossinlobbyqueue/lobby_id/{lobby_id}");

                datas = await Task.Run(() => JsonConvert.DeserializeObject<LobbyQueue>(json));
            }

            // Like GetLobbyQueueListAsync, this returns the full LobbyQueue on code 1 and null
            // otherwise.
            if (datas.code == 1)
            {
                return datas;

            }
            return null;
            
        }
        //客服上麦快捷键
        public async Task<LobbyQueue> GodInLobbyAsync(int lobby_id, bool forceRefresh = false)
        {
            LobbyQueue datas = new LobbyQueue();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync($"lobby/godinlobbyqueue/lobby_id/{lobby_id}");

                datas = await Task.Run(() => JsonConvert.DeserializeObject<LobbyQueue>(json));
            }

            // Same null-on-failure contract as BossInLobbyAsync, on the godinlobbyqueue route.
            if (datas.code == 1)
            {
                return datas;

            }
            return null;
            
        }

        //设置本人音频静音
        public async Task<bool> SetAudioMuteAsync(int lobby_id,int user_id,int user_type,int mute, bool forceRefresh = false)
        {
            BaseString datas = new BaseString();
            if (forceRefresh && IsConnected)
            {
                // user_type and mute go into the path as plain integers. Their ranges are not
                // checked here; the server interprets them.
                var json = await client.GetStringAsync($"lobby/setaudiomute/lobby_id/{lobby_id}/user_id/{user_id}/user_type/{user_type}/mute/{mute}");

                datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseString>(json));
            }

            if (datas.code == 1)
            {              
                return true;

            }
            return false;
           
        }
        //设置本人公聊禁用
        public async Task<bool> SetChatEnableAsync(int lobby_id, int chat_enable, bool forceRefresh = false)
        {
            BaseString datas = new BaseString();
            if (forceRefresh && IsConnected)
            {
                string json = "";
                // A lobby_id of 0 or less sends nothing and leaves json empty. The ?. on datas
                // below turns a null result into false instead of throwing.
                if (lobby_id > 0)
                {
                    json = await client.GetStringAsync($"lobby/setchatenable/lobby_id/{lobby_id}/chat_enable/{chat_enable}");
                }

                datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseString>(json));
            }

            if (datas?.code == 1)
            {
                return true;

            }
            return false;

        }

        //发给CS订单
        public async Task<bool> SendOrderAsync(int lobby_id, int hb_id, string hpd_ids,int price_min, int price_max, int sex, string friends,string desc, bool forceRefresh = false)
        {
            Lobby datas = new Lobby();
            if (forceRefresh && IsConnected)
            {
                // hpd_ids and friends are placed into the path without escaping, so a slash
                // or other reserved character in them changes the route the server sees.
                var json = await client.GetStringAsync($"lobby/sendorder/lobby_id/{lobby_id}/hb_id/{hb_id}/hpd_ids/{hpd_ids}/price_min/{price_min}/price_max/{price_max}/sex/{sex}/friends/{friends}/desc/{Uri.EscapeDataString(desc ?? "")}");

                datas = await Task.Run(() => JsonConvert.DeserializeObject<Lobby>(json));
            }

            // Only the code of the Lobby reply is checked; its data is not returned.
            if (datas.code == 1)
            {
                return true;

            }
            return false;
         
        }

        //系统CS订单列表
        public async Task<LobbyData> SendSystemOrderAsync(int lobby_id, string hb_id, string hpd_ids,int price_min, int price_max, int sex,string refresh, string desc, bool forceRefresh = false)
        {
            Lobby datas = new Lobby();
            LobbyData cs_data;
            if (forceRefresh && IsConnected)
            {
                // lobby_id is accepted but is not part of this request; desc is escaped, the other
                // string arguments go into the path without escaping.
                var json = await client.GetStringAsync($"lobby/systemorder/hb_id/{hb_id}/hpd_ids/{hpd_ids}/price_min/{price_min}/price_max/{price_max}/sex/{sex}/desc/{Uri.EscapeDataString(desc ?? "")}/refresh/{refresh}");

                datas = await Task.Run(() => JsonConvert.DeserializeObject<Lobby>(json));
            }
            // cs_data is set to a fresh LobbyData after the request, so any code other than 1
            // returns an empty object rather than null.
            cs_data = new LobbyData();
            if (datas.code == 1)
            {
                cs_data = datas.data;
            }
            return cs_data;

        }
        //cs发送普通malou大厅
        public async Task<LobbyData> GetSystemLobbyAsync( bool forceRefresh = false)
        {
            Lobby datas = new Lobby();
            LobbyData cs_data;
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync($"lobby/systemorder");

                datas = await Task.Run(() => JsonConvert.DeserializeObject<Lobby>(json));
            }
            cs_data = new LobbyData();
            // Code 1 returns the lobby data. Code 0 also sends "CSINQUEUE_NO_CREATELOBBY" through
            // MessagingCenter with this LobbyService as sender, so a subscriber must register for
            // that sender type and message name. Any other code just returns the empty LobbyData.
            if (datas.code == 1)//有cs在队列了不走这里走queue
            {
                cs_data = datas.data;
            }
            if (datas.code == 0)//没有cs在队列了有第二个cs提示
            {
                MessagingCenter.Send(this, "CSINQUEUE_NO_CREATELOBBY");
            }
            return cs_data;

        }

        //得到系统CS订单列表
        public async Task<LobbyData> GetSystemLobbyQueueAsync( bool forceRefresh = false)
        {
            LobbyData items = new LobbyData();
            Lobby datas = new Lobby();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync($"lobby/getsystemlobbyqueue");

                datas = await Task.Run(() => JsonConvert.DeserializeObject<Lobby>(json));
            }

            // Same contract as GetLobbyAsync, but the route takes no lobby id.
            if (datas.code == 1)
            {
                items = datas.data;//有cs在队列了不走这里走queue

            }
            return items;
            
        }

        //得到礼物列表
        public async Task<IEnumerable<ProductData>> GetGifts(bool forceRefresh = false)
        {
            Product datas = new Product();
            // items starts as an empty list, so callers can enumerate the result without a null
            // check when the code is not 1 or the request is skipped.
            IEnumerable<ProductData> items = new List<ProductData>();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync($"lobby/getgifts");

                datas = await Task.Run(() => JsonConvert.DeserializeObject<Product>(json));
            }

            if (datas.code == 1)
            {
                items = datas.data;

            }
            return items;
            
        }
        //发送礼物
        public async Task<string> SendGifts(string to_users, int product_id, int product_count, int Lobby_id, bool forceRefresh = false,int send_type=0)
        {
            BaseString datas = new BaseString();
            string result = "";
            if (forceRefresh && IsConnected)
            {
                // The exact relative URL is written to the console before sending. SendGifts and
                // SendGift both call bill/sendgift; this one ends with send_type, SendGift with
                // dynamic_id.
                Console.WriteLine($"bill/sendgift/to_users/{to_users}/product_id/{product_id}/product_count/{product_count}/Lobby_id/{Lobby_id}/send_type/{send_type}");
                var json = await client.GetStringAsync($"bill/sendgift/to_users/{to_users}/product_id/{product_id}/product_count/{product_count}/Lobby_id/{Lobby_id}/send_type/{send_type}");

                datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseString>(json));
            }

            // The result is the BaseString data on code 1 and "" otherwise, so an empty string
            // covers both a failed and a skipped request.
            if (datas.code == 1)
            {
                result = datas.data; ;

            }
            return result;
            
        }

		//发送礼物
		public async Task<string> SendGift(string to_users, int product_id, int product_count, int Lobby_id,long fromdynamic=0, bool forceRefresh = false)
        {
            BaseString datas = new BaseString();
            string result = "";

            if (forceRefresh && IsConnected)
            {
                Console.WriteLine($"bill/sendgift/to_users/{to_users}/product_id/{product_id}/product_count/{product_count}/Lobby_id/{Lobby_id}/dynamic_id/{fromdynamic}");
                // fromdynamic is sent as the dynamic_id segment, and the default 0 is sent
                // literally, for example ".../Lobby_id/3/dynamic_id/0". to_users goes into the
                // path unescaped.
                var json = await client.GetStringAsync($"bill/sendgift/to_users/{to_users}/product_id/{product_id}/product_count/{product_count}/Lobby_id/{Lobby_id}/dynamic_id/{fromdynamic}");

                datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseString>(json));
            }

            if (datas.code == 1)
            {
                result = datas.data;
            }
            return result;
        }

        //我要送秀，上麦
        public async Task<LobbyData> BossInQueueAsync(int lobby_id, bool forceRefresh = false)
        {
            // items starts as null here, unlike the other LobbyData methods. Any code other than
            // 1, or a skipped request, returns null, so callers must check for it.
            LobbyData items = null;
            Lobby datas = new Lobby();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync($"lobby/bossinqueue/lobby_id/{lobby_id}");

                datas = await Task.Run(() => JsonConvert.DeserializeObject<Lobby>(json));
            }

            if (datas.code == 1)
            {
                items = datas.data;

            }
            return items;
            
        }

        //离开游戏狂欢大厅和game队列
        public async Task<bool> OutLobbyQueueAsync(int lobby_id,int user_id=0, bool forceRefresh = false)
        {
            LobbyData items = new LobbyData();
            Lobby datas = new Lobby();
            if (forceRefresh && IsConnected)
            {
                string json = "";
                // A user_id above 0 adds a user_id segment; otherwise only lobby_id is sent, so
                // lobby_id 4 gives "lobby/outlobby/lobby_id/4".
                if (user_id > 0)
                {
                    json = await client.GetStringAsync($"lobby/outlobby/lobby_id/{lobby_id}/user_id/{user_id}");
                }
                else
                {
                    json = await client.GetStringAsync($"lobby/outlobby/lobby_id/{lobby_id}");
                }
                datas = await Task.Run(() => JsonConvert.DeserializeObject<Lobby>(json));
            }

            if (datas.code == 1)
            {
                return true;

            }
            return false;
            
        }

        //发送通告
        public async Task<bool> NoticeAddAsync(int lobby_id,int user_id,string notice,int send=1)
        {
            LobbyData items = new LobbyData();
            Lobby datas = new Lobby();

            if (IsConnected)
            {
                string json = "";
                // Uses a query string instead of path segments. Only notice is escaped, a null
                // notice is sent as an empty value, and send defaults to 1.
                json = await client.GetStringAsync($"lobby/noticeadd?lobby_id={lobby_id}&user_id={user_id}&notice={Uri.EscapeDataString(notice ?? "")}&send={send}");
                
                datas = await Task.Run(() => JsonConvert.DeserializeObject<Lobby>(json));
            }
            

            if (datas.code == 1)
            {
                return true;

            }
            return false;
            
        }

        //我的游戏热力榜
        public async Task<IEnumerable<LobbyTopData>> getLobbyTop(int type, int lobby_id, bool forceRefresh = false)
        {
            IEnumerable<LobbyTopData> items = new List<LobbyTopData>();
            LobbyTop datas = new LobbyTop();

            // The single & evaluates both operands, so IsConnected and its network check run even
            // when forceRefresh is false. The request is still sent only when both are true.
            if (IsConnected & forceRefresh)
            {
                var json = await client.GetStringAsync($"bill/lobbytops/type/{type}/lobby_id/{lobby_id}");

                datas = await Task.Run(() => JsonConvert.DeserializeObject<LobbyTop>(json));

            }
            if (datas.code == 1)
            {
                items = datas.data;

            }
            return items;
            
        }

        //游戏大厅推荐
        public async Task<Lobbys> getLobbys(int is_host, string category, int pageindex, int pagesize,int room_type=0)
        {
            Lobbys datas = new Lobbys();

            // There is no code check: whatever Lobbys the server returns is passed back, including
            // failure replies, and an offline device gets a fresh Lobbys. Callers must read its
            // code themselves.
            if (IsConnected)
            {
                var json = await client.GetStringAsync($"lobby/getlobbys/is_host/{is_host}/category/{category}/pageindex/{pageindex}/pagesize/{pagesize}/room_type/{room_type}");

                datas = await Task.Run(() => JsonConvert.DeserializeObject<Lobbys>(json));
            }          

            return datas;
            
        }

        //得到游戏大厅分类
        public async Task<IEnumerable<string>> getLobbyCategory(bool forceRefresh=false)
        {
            IEnumerable<string> items = new List<string>();
            LobbysCategory datas = new LobbysCategory();

            // Both operands are evaluated here too, as in getLobbyTop. When the request is skipped
            // or fails, the empty list is returned.
            if (IsConnected & forceRefresh)
            {
                var json = await client.GetStringAsync($"lobby/getlobbycategory");
                datas = await Task.Run(() => JsonConvert.DeserializeObject<LobbysCategory>(json));

            }
            if (datas.code == 1)
            {
                items = datas.data;

            }
            return items;
            
        }

        //老板等待列表
        public async Task<LobbyQueue> GetLobbyBossWaitAsync(int lobby_id, bool forceRefresh = false)
        {
            LobbyQueue datas = new LobbyQueue();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync($"lobby/getlobbybosswait/lobby_id/{lobby_id}");

                datas = await Task.Run(() => JsonConvert.DeserializeObject<LobbyQueue>(json));
            }

            // Returns the full queue object on code 1 and null for every other code or a skipped
            // request.
            if (datas.code == 1)
            {

                return datas;

            }
            return null;
            
        }

        //客服等待列表
        public async Task<LobbyQueue> GetLobbyGodWaitAsync(int lobby_id, bool forceRefresh = false)
        {
            LobbyQueue datas = new LobbyQueue();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync($"lobby/getlobbygodwait/lobby_id/{lobby_id}");

                datas = await Task.Run(() => JsonConvert.DeserializeObject<LobbyQueue>(json));
            }

            // Same contract as GetLobbyBossWaitAsync, on the getlobbygodwait route.
            if (datas.code == 1)
            {
                return datas;

            }
            return null;
            
        }

        //离开等待列表
        public async Task<bool> OutLobbyWaitQueueAsync(int lobby_id, bool forceRefresh = false)
        {
            LobbyData items = new LobbyData();
            Lobby datas = new Lobby();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync($"lobby/outlobbywait/lobby_id/{lobby_id}");

                datas = await Task.Run(() => JsonConvert.DeserializeObject<Lobby>(json));
            }

            // True only when the server replies with code 1; a skipped request gives false unless
            // the new Lobby already reports code 1.
            if (datas.code == 1)
            {
                return true;

            }
            return false;
            
        }

        //清空公屏
        public async Task<bool> SetChatClearAsync(int lobby_id)
        {
            BaseString datas = new BaseString();
            if (IsConnected)
            {
                string json = "";
                // As in SetChatEnableAsync, a lobby_id of 0 or less sends nothing, and the ?.
                // below makes the result false.
                if (lobby_id > 0)
                {
                    json = await client.GetStringAsync($"lobby/clearchat/lobby_id/{lobby_id}");
                }

                datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseString>(json));
            }

            if (datas?.code == 1)
            {
                return true;

            }
            return false;
            
        }

        //撤回指定时间内公屏
        public async Task<bool> SetChatRevokeAsync(int lobby_id,string totalmilliseconds)
        {
            BaseString datas = new BaseString();
            if (IsConnected)
            {
                string json = "";
                if (lobby_id > 0)
                {
                    // totalmilliseconds is a string placed into the path unescaped. Nothing here
                    // checks that it is numeric.
                    json = await client.GetStringAsync($"lobby/chatrevoke/lobby_id/{lobby_id}/totalmilliseconds/{totalmilliseconds}");
                }

                datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseString>(json));
            }

            if (datas?.code == 1)
            {
                return true;

            }
            return false;

        }

        //用户禁言
        public async Task<bool> SetChatDisableAsync(int lobby_id,int to_user_id,int time)
        {
            BaseString datas = new BaseString();
            if (IsConnected)
            {
                string json = "";
                if (lobby_id > 0)
                {
                    // time is passed through as an integer with no unit conversion; the same
                    // lobby_id guard as above applies.
                    json = await client.GetStringAsync($"lobby/setuserchatdisable/lobby_id/{lobby_id}/to_user_id/{to_user_id}/time/{time}");
                }

                datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseString>(json));
            }

            if (datas?.code == 1)
            {
                return true;

            }
            return false;
            
        }

        //用户是否被禁言
        public async Task<bool> IsChatDisableAsync(int lobby_id,int user_id)
        {
            BaseInt datas = new BaseInt();
            if (IsConnected)
            {
                // lobby_id is accepted but not sent; the query carries only to_user_id, taken from
                // user_id.
                var json = await client.GetStringAsync($"lobby/getuserchatdisable?to_user_id={user_id}");

                datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
            }

            if (datas.code == 1)
            {
                // True needs both code 1 and data exactly 1. Data 0, or any other value such as 2,
                // gives false, as do failed or skipped requests.
                if (datas.data == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            return false;
            
        }
    }
}
