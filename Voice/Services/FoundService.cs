/*
 * Wraps the app's backend and map-search HTTP calls for the dynamic feed: posts, comments, likes,
 * gifts, CDN settings and place lookup. The constructor builds one shared HttpClient with Basic
 * auth, gzip/deflate decompression and the backend base address, and every backend method reuses
 * it. Most read methods only hit the network when forceRefresh is true and IsConnected holds.
 * Otherwise they return an empty default object. Each response is a JSON envelope whose code
 * (status for the map API) decides whether its data is returned. Only the subscribed-feed call
 * writes results into the local SqlDB.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Net.Http;
using Voice.Models;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Voice.Helpers;
using Plugins.Toast;

namespace Voice.Services
{
    public class FoundService
    {
        /// <summary>
        /// Shared by all backend calls, so the auth header, user agent and base address set in the
        /// constructor apply to every request except the map search, which uses its own client.
        /// </summary>
        HttpClient client;
        SqlDB sqldb;
        /// <summary>
        /// Stays null when no login row exists in the local database; filled only by the
        /// constructor.
        /// </summary>
        public UserInfoDB userinfo;
        public FoundService()
        {
            // Settings.AccessToken is used as-is for the Basic credential, so it must already be
            // in the encoded form the server expects.
            var authHeaderValue = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Settings.AccessToken);

            var handler = new HttpClientHandler()
            {
                AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate,
            };
            client = new HttpClient(handler);
            client.DefaultRequestHeaders.Authorization = authHeaderValue;
            // The trailing slash lets relative paths such as "found/create" resolve under the
            // backend path instead of replacing its last segment.
            client.BaseAddress = new Uri($"{App.ApiBackendUrl}/");
            try
            {
                string UA = Helper.GetUA();
                // Commas are swapped for spaces before the value is added as the user-agent
                // header.
                UA = UA.Replace(",", " ");
                // Any exception from building or adding the user agent is caught below and only
                // logged. The client then keeps working with its default user agent.
                client.DefaultRequestHeaders.Add("user-agent", UA);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            sqldb = new SqlDB();
            // userinfo is loaded only for a logged-in user, so callers must allow for it being
            // null.
            if (sqldb.GetUserLogin()!=null)
            {
                userinfo = sqldb.GetUserInfo();
            }
        }

        /// <summary>
        /// Re-evaluated on every access, so each request checks connectivity at that moment rather
        /// than once at construction.
        /// </summary>
        bool IsConnected => IsConnectedNetwork();

        /*
         检查网络
        */
        public bool IsConnectedNetwork()
        {
            bool isnetwork = false;
            // On WPF the check goes through Helper.CheckNetWorkStatus with the shared client.
            // Every other platform relies on Xamarin.Essentials reporting Internet access.
            if(Device.RuntimePlatform == Device.WPF)
            {
                isnetwork = Helper.CheckNetWorkStatus(client);
            } else
            {
                isnetwork = Connectivity.NetworkAccess == NetworkAccess.Internet;
            }
            return isnetwork;
        }
        /*
        * 地图获取地址 GET
        */
        public async Task<IEnumerable<ResultsItem>> GetPlaceByBaiduAsync(string query, string location, int page_num, bool forceRefresh = false)
        {
            // query and location must be non-null. A query that is empty or only whitespace is
            // replaced with a fixed '$'-separated list of category keywords.
            if(query.Trim().Length==0)
            {
                query = "公司企业$政府机构$酒店$购物$美食$旅游景点$休闲娱乐$运动健身$机构";
            }
            IEnumerable<ResultsItem> place = new List<ResultsItem>();
            var mapPlace = new MapPlace();

            // Without forceRefresh, or while offline, the empty list created above is returned and
            // no request is made.
            if (forceRefresh && IsConnected)
            {
                // A separate client with no auth header is created per call, because the map API
                // lives at App.MapApiUrl and not at the backend.
                var mapClient = new HttpClient();
                mapClient.BaseAddress = new Uri(App.MapApiUrl);
                string json = "";
                // A location of at most one character selects the nationwide suggestion endpoint.
                // Anything longer, for example "39.9,116.4", goes to the search endpoint, which is
                // limited to a 5000 radius around that point and sorted by distance.
                if (location.Length <= 1)
                {
                    // The leading slash makes this path resolve from the host root of
                    // App.MapApiUrl, while the search path below resolves relative to it.
                    json = await mapClient.GetStringAsync($"/place/v2/suggestion?page_num={page_num}&page_size=10&query={query}&region=全国&city_limit=false&output=json&ak=YOUR_BAIDU_MAP_AK");
                }
                else
                {
                    json = await mapClient.GetStringAsync($"place/v2/search?page_num={page_num}&page_size=10&query={query}&location={location}&radius=5000&filter=sort_name:distance|sort_rule:1&output=json&ak=YOUR_BAIDU_MAP_AK");
                }
                mapPlace = await Task.Run(() => JsonConvert.DeserializeObject<MapPlace>(json));

                // A status of 0 is treated as success. The two endpoints return their items under
                // different property names, so results is preferred and result is the fallback.
                if (mapPlace.status==0)
                {
                    place = mapPlace.results != null ? mapPlace.results : mapPlace.result;
                }
            }
            return place;
        }
        /*
         * 查询关注的用户的动态 GET
         */
        public async Task<List<UserDynamicData>> GetUserSubDynamicAsync(int pageIndex, bool forceRefresh = false)
        {
            var items = new List<UserDynamicData>();
            var UserDynamic = new UserDynamic();
            SqlDB sqldb = new SqlDB();

            // When the request is skipped, the default-constructed envelope is checked below
            // instead. The empty list is returned unless its code is 1.
            if (forceRefresh && IsConnected)
            {
                // The timeline sent is this fixed value. It is not read from the local database.
                int lastTimestamp = 1567467714;
                string url = $"found/getsubfound?pageindex={pageIndex}&timeline={lastTimestamp}";
                var json = await client.GetStringAsync(url);
                UserDynamic = await Task.Run(() => JsonConvert.DeserializeObject<UserDynamic>(json));
            }

            // This is the only method that persists its results: a successful page is stored
            // locally and the local timeline is updated, in that order, before the items are
            // returned.
            if (UserDynamic.code == 1)
            {
                sqldb.InsertFoundSub(UserDynamic.data);
                sqldb.SetTimeline();
                items = UserDynamic.data;
            }
            return items;
        }
        /*
         * 根据用户ID查询动态 GET
         * found/getsubfoundpage/timeline/{timeline}/user_id/{user_id}/pageindex/{pageindex}
         */
        public async Task<List<UserDynamicData>> GetUserSubDynamicByUseridAsync(int user_id, int page_num, bool forceRefresh = false)
        {
            var items = new List<UserDynamicData>();
            var UserDynamic = new UserDynamic();
            SqlDB sqldb = new SqlDB();

            if (forceRefresh && IsConnected)
            {
                // The lower bound is the current Unix time minus 2592000, as computed by
                // Helper.GetUnixTimeFromDateTime, so only posts newer than that offset are
                // requested.
                long lastTimestamp = Helpers.Helper.GetUnixTimeFromDateTime(DateTime.Now) - 2592000;
                string url = $"found/getsubfoundpage/timeline/{lastTimestamp}/user_id/{user_id}/pageindex/{page_num}";
                var json = await client.GetStringAsync(url);
                UserDynamic = await Task.Run(() => JsonConvert.DeserializeObject<UserDynamic>(json));
            }

            if (UserDynamic.code == 1)
            {
                items = UserDynamic.data;
            }
            return items;
        }

        public List<UserDynamicData> GetDynamicDataFromDB()
        {
            return null;
        }

        /// <summary>
        /// Copies each listed column of a local DynamicDB row onto a new UserDynamicData, one
        /// property at a time. item must be non-null, and any property not listed here keeps its
        /// default.
        /// </summary>
        public UserDynamicData DynamicDBToDynamicData(DynamicDB item )
        {
            return new UserDynamicData() {
                subscribe_id = item.subscribe_id,
                subscribe_user_id = item.subscribe_user_id,
                dynamic_id = item.dynamic_id,
                user_id = item.user_id,
                nick_name = item.nick_name,
                avatar_url = item.avatar_url,
                img_url = item.img_url,
                video_url = item.video_url,
                dynamic_txt = item.dynamic_txt,
                create_time = item.create_time,
                local_longitude = item.local_longitude,
                local_latitude = item.local_latitude,
                local_name = item.local_name,
                hb_id = item.hb_id,
                hb_name = item.hb_name,
                hb_unit = item.hb_unit,
                vip_level = item.vip_level,
                dynamic_type = item.dynamic_type,
                bill_count = item.bill_count,
                rate = item.rate,
                hot_type = item.hot_type,
                comment_count = item.comment_count,
                praise_count = item.praise_count,
                gift_count = item.gift_count,
                naming = item.naming,
                thumbnail_img = item.thumbnail_img,
                thumbnail_img_dynamic = item.thumbnail_img_dynamic,
                width = item.width,
                height = item.height
            };
        }
        /*
         * 推荐动态 GET
         * found/gethotfound/hot_type/{hot_type}/pageindex/{pageindex}
        */
        public async Task<List<UserDynamicData>> GetRecommendDynamicAsync(int hot_type, int pageindex,  bool forceRefresh = false)
        {
            var items = new List<UserDynamicData>();
            var UserDynamic = new UserDynamic();
            SqlDB sqldb = new SqlDB();

            if (forceRefresh && IsConnected)
            {
                // hot_type and pageindex are placed straight into path segments, for example
                // found/gethotfound/hot_type/2/pageindex/1.
                string url = $"found/gethotfound/hot_type/{hot_type}/pageindex/{pageindex}";
                var json = await client.GetStringAsync(url);
                UserDynamic = await Task.Run(() => JsonConvert.DeserializeObject<UserDynamic>(json));
            }

            if (UserDynamic.code == 1)
            {
                items = UserDynamic.data;
            }
            return items;
        }
        /*
        获取CDN Host
        GET
        */
        public async Task<CDNSettingData> GetCDNSettingAsync(bool forceRefresh = false)
        {
            var items = new CDNSetting();
            var settingData = new CDNSettingData();

            if (forceRefresh && IsConnected)
            {
                // The leading slash resolves this path from the backend host root, ignoring any
                // path in App.ApiBackendUrl.
                var json = await client.GetStringAsync($"/found/getcdnsetting");
                items = await Task.Run(() => JsonConvert.DeserializeObject<CDNSetting>(json));
                // A code other than 1, like a skipped request, yields a default CDNSettingData
                // rather than null.
                if(items.code == 1)
                {
                    settingData = items.data;
                }
            }
            return settingData;
        }
        /*
        发布动态 POST found/create

        form-data: img_count, dynamic_type, width, height, img_url, video_url,
        dynamic_txt, local_longitude, local_latitude, local_name, hb_id, hb_name, hb_unit
        */
        public async Task<BaseString> CreateAsync(int dynamic_type, ObservableCollection<MediaFile> mediafiles, string dynamic_txt, ResultsItem location, UserHobbyInfoData skill, string cdn_host= "https://res.cdn.example/", bool forceRefresh = false)
        {
            var createDynamic = new BaseString();

            if (IsConnected)
            {
                var multiContent = new MultipartFormDataContent();
                // These stay "0" when mediafiles is empty. Otherwise each loop overwrites them, so
                // the last file's size is sent.
                string width = "0";
                string height = "0";
                multiContent.Add(new StringContent(mediafiles.Count.ToString()), "img_count");
                List<string> img_url = new List<string>();
                List<string> video_url = new List<string>();
                // The caller's value 1 is sent to the server as dynamic_type "0", and any other
                // value is sent as "1". Paths go to img_url or video_url to match.
                if (dynamic_type == 1)
                {
                    foreach (var item in mediafiles)
                    {
                        img_url.Add(cdn_host + item.Path);
                        width = item.Width.ToString();
                        height = item.Height.ToString();
                    }
                    multiContent.Add(new StringContent("0"), "dynamic_type");
                } else
                {
                    foreach (var item in mediafiles)
                    {
                        video_url.Add(cdn_host + item.Path);
                        width = item.Width.ToString();
                        height = item.Height.ToString();
                    }
                    multiContent.Add(new StringContent("1"), "dynamic_type");
                }
                multiContent.Add(new StringContent(width), "width");
                multiContent.Add(new StringContent(height), "height");
                // Both lists are always sent as JSON array strings, and the unused one is "[]".
                // Two images therefore give img_url ["host/a.jpg","host/b.jpg"] and video_url [].
                multiContent.Add(new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(img_url)), "img_url");
                multiContent.Add(new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(video_url)), "video_url");
                multiContent.Add(new StringContent(dynamic_txt), "dynamic_txt");
                // The place fields are sent only when a coordinate is attached. A ResultsItem
                // without one posts no location.
                if (location.location != null)
                {
                    multiContent.Add(new StringContent(location.location.lng.ToString()), "local_longitude");
                    multiContent.Add(new StringContent(location.location.lat.ToString()), "local_latitude");
                    multiContent.Add(new StringContent(location.name), "local_name");
                }
                // A hobby_id of 0 means no skill is attached, so none of the three hb fields are
                // sent.
                if (skill.hobby_id!=0)
                {
                    multiContent.Add(new StringContent(skill.hobby_id.ToString()), "hb_id");
                    multiContent.Add(new StringContent(skill.hobby_name), "hb_name");
                    // Price and unit are joined with a slash, so price 50 and unit "hour" send
                    // "50/hour".
                    multiContent.Add(new StringContent( skill.hobby_price + "/" + skill.hobby_unit), "hb_unit");
                }
     

                var result = await client.PostAsync($"found/create", multiContent);
                // Throws HttpRequestException on a non-success status, so the caller receives an
                // exception instead of an empty BaseString.
                result.EnsureSuccessStatusCode();

                var json = await result.Content.ReadAsStringAsync();
                createDynamic = await Task.Run(() => JsonConvert.DeserializeObject<BaseString>(json));
            }
            return createDynamic;
        }

        /*
         * 获取动态评论信息 GET
         found/getfoundcomment/dynamic_id/{dynamic_id}/pageindex/{pageindex}
        */
        public async Task<List<UserDynamicCommentData>> GetDynamicCommentAsync(long dynamic_id, int pageindex, bool forceRefresh = false)
        {
            var items = new List<UserDynamicCommentData>();
            var UserDynamicComment = new UserDynamicComment();

            if (forceRefresh && IsConnected)
            {
                string url = $"found/getfoundcomment/dynamic_id/{dynamic_id}/pageindex/{pageindex}";
                var json = await client.GetStringAsync(url);
                UserDynamicComment = await Task.Run(() => JsonConvert.DeserializeObject<UserDynamicComment>(json));
            }

            if (UserDynamicComment.code == 1)
            {
                items = UserDynamicComment.data;
            }
            return items;
        }

        /*
         * 评论动态 GET
          found/savedynamicomment?dynamic_id={dynamic_id}&content={content}
        */
        public async Task<UserDynamicCommentData> SaveDynamicCommentAsync(long dynamic_id, string content, bool forceRefresh = false)
        {
            var items = new  UserDynamicCommentData();
            var UserDynamicComment = new DynamicComment();

            if (forceRefresh && IsConnected)
            {
                // Encoding is required because the comment travels in the query string. "hi
                // there&x" becomes "hi+there%26x", so spaces and ampersands cannot split the
                // parameters.
                content = System.Net.WebUtility.UrlEncode(content);
                string url = $"found/savedynamicomment?dynamic_id={dynamic_id}&content={content}";
                var json = await client.GetStringAsync(url);
                UserDynamicComment = await Task.Run(() => JsonConvert.DeserializeObject<DynamicComment>(json));
            }

            // When the request is skipped or code is not 1, an empty UserDynamicCommentData is
            // returned, never null.
            if (UserDynamicComment.code == 1)
            {
                items = UserDynamicComment.data;
            }
            return items;
        }
        /*
         * 查看动态点赞信息
         * found/getfoundpraise/dynamic_id/{dynamic_id}/pageindex/{pageindex}
        */
        public async Task<List<UserDynamicPraiseData>> GetDynamicPraiseAsync(long dynamic_id, int pageindex, bool forceRefresh = false)
        {
            var items = new List<UserDynamicPraiseData>();
            var UserDynamicPraise = new UserDynamicPraise();

            if (forceRefresh && IsConnected)
            {
                string url = $"found/getfoundpraise/dynamic_id/{dynamic_id}/pageindex/{pageindex}";
                var json = await client.GetStringAsync(url);
                UserDynamicPraise = await Task.Run(() => JsonConvert.DeserializeObject<UserDynamicPraise>(json));
            }

            if (UserDynamicPraise.code == 1)
            {
                items = UserDynamicPraise.data;
            }
            return items;
        }
        /*
         * 动态点赞
         * found/savedynamicpraise/dynamic_id/{dynamic_id}
        */
        public async Task<UserDynamicPraiseData> SaveDynamicPraiseAsync(long dynamic_id, bool forceRefresh = false)
        {
            var items = new UserDynamicPraiseData();
            var UserDynamicComment = new DynamicPraise();

            if (forceRefresh && IsConnected)
            {
                // Same endpoint as SaveDynamicPraiseBoolAsync. This variant parses the reply as
                // DynamicPraise and returns its data object only when code is 1.
                string url = $"found/savedynamicpraise/dynamic_id/{dynamic_id}";
                var json = await client.GetStringAsync(url);
                UserDynamicComment = await Task.Run(() => JsonConvert.DeserializeObject<DynamicPraise>(json));
            }

            if (UserDynamicComment.code == 1)
            {
                items = UserDynamicComment.data;
            }
            return items;
        }
        
        /*
         * 动态点赞
         * found/savedynamicpraise/dynamic_id/{dynamic_id}
        */
        public async Task<int> SaveDynamicPraiseBoolAsync(long dynamic_id, bool forceRefresh = false)
        {
            var items = new BaseInt();

            if (forceRefresh && IsConnected)
            {
                // Hits the same like endpoint as SaveDynamicPraiseAsync but reads the reply as
                // BaseInt.
                string url = $"found/savedynamicpraise/dynamic_id/{dynamic_id}";
                var json = await client.GetStringAsync(url);
                items = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
            }

            // Returns data without checking code. When the request is skipped, this is whatever a
            // default-constructed BaseInt holds.
            return items.data;
        }

        /*
         * 查询打赏信息
         found/getfoundgift/dynamic_id/{dynamic_id}/pageindex/{pageindex}
        */
        public async Task<List<UserDynamicGiftData>> GetDynamicGiftAsync(long dynamic_id, int pageindex, bool forceRefresh = false)
        {
            var items = new List<UserDynamicGiftData>();
            var UserDynamicGift = new UserDynamicGift();

            if (forceRefresh && IsConnected)
            {
                string url = $"found/getfoundgift/dynamic_id/{dynamic_id}/pageindex/{pageindex}";
                var json = await client.GetStringAsync(url);
                UserDynamicGift = await Task.Run(() => JsonConvert.DeserializeObject<UserDynamicGift>(json));
            }

            // Gift pages follow the same envelope rule: an empty list unless code is 1.
            if (UserDynamicGift.code == 1)
            {
                items = UserDynamicGift.data;
            }
            return items;
        }
    }
}
