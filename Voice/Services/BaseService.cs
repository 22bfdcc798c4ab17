/*
 * Serves settings and hobby data from the backend and holds the app-wide logout routine. Each
 * instance builds one HttpClient with Basic authorization from Settings, gzip/deflate
 * decompression, the backend base address read at construction and a user-agent from Helper.GetUA.
 * Most fetchers run only when forceRefresh is true, deserialize the JSON with Json.NET and return
 * the payload when the response code is 1, otherwise an empty list or false. GetInit decides the
 * version status and may redirect App.ApiBackendUrl, and Logout resets session state and rebuilds
 * the main page.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.Models;
using Xamarin.Agora.Full.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace Voice.Services
{
    public class BaseService
    {
        HttpClient client;
        public BaseService()
        {
            var handler = new HttpClientHandler
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            };
            client = new HttpClient(handler);
            var authToken = new AuthenticationHeaderValue("Basic", Settings.AccessToken);
            client.DefaultRequestHeaders.Authorization = authToken;

            client.BaseAddress = new Uri($"{App.ApiBackendUrl}/");
            try
            {
                string ua = Helper.GetUA();
                ua = ua.Replace(",", " ");
                client.DefaultRequestHeaders.Add("user-agent", ua);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        bool IsConnected => IsConnectedNetwork();
        /// <summary>
        /// Always reports connected, so the IsConnected checks never block a request; whether a
        /// call goes out rests on forceRefresh alone, and GetMatchoIcons always sends one.
        /// </summary>
        public bool IsConnectedNetwork()
        {
            bool result = true;
            return result;
        }
        public async Task<IEnumerable<HobbyData>> GetHobbyAsync(int limit = 200, bool forceRefresh = false)
        {
            var items = new List<HobbyData>();
            Hobby hobby = new Hobby();
            // Unlike the other fetchers here, request and parsing errors are caught and logged, so
            // this method yields an empty list instead of throwing.
            try
            {
                if (forceRefresh && IsConnected)
                {
                    var json = await client.GetStringAsync($"setting/gethobby/limit/{limit}");
                    hobby = await Task.Run(() => JsonConvert.DeserializeObject<Hobby>(json));
                }
                // Without forceRefresh no request is made, and the result rests on the code of a
                // freshly constructed Hobby.
                if (hobby.code == 1)
                {
                    items = hobby.data;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            return items;
        }
        public async Task<bool> SetHobbyAsync(string hobbyJson, bool forceRefresh = false)
        {
            var items = new List<HobbyData>();
            Base baseData = new Base();
            if (forceRefresh && IsConnected)
            {
                // The hobby string is inserted into the path as given, with no escaping.
                var json = await client.GetStringAsync($"user/updateuserhobby/hobby/{hobbyJson}");
                baseData = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
            }
            if (baseData.code == 1)
            {
                return true;
            }
            return false;
        }
        public async Task<IEnumerable<HobbyDetailData>> GetHobbyDetailAsyn(int hb_id, bool forceRefresh = false)
        {
            var items = new List<HobbyDetailData>();
            HobbyDetail hobby = new HobbyDetail();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync($"setting/gethobbydetail/hb_id/{hb_id}");
                hobby = await Task.Run(() => JsonConvert.DeserializeObject<HobbyDetail>(json));
            }

            if (hobby.code == 1)
            {
                items = hobby.data;
            }
            return items;
        }

        public async Task OnlineAsync()
        {
            // The response body is discarded; only a failed request has an effect, surfacing as an
            // exception to the caller.
            var json = await client.GetStringAsync($"index/online");
        }
        //退出登录
        public void CheckLoginExpire(string json)
        {
            if (!string.IsNullOrEmpty(json))
            {
                // This is a raw substring test: it matches only the exact text "code":-1 with no
                // space after the colon, and it also fires for codes that start with -1, such as
                // "code":-12.
                if (json.Contains("\"code\":-1"))
                {
                    Logout();
                }
            }
        }
        //注销状态
        public static void Logout()
        {
            // Clears the local database session and zeroes the room flags and mic state in
            // Settings. It then ends the Agora RTM and media sessions when present, hides the
            // floating button and installs a new main tab page inside a navigation page,
            // discarding the old navigation stack.
            SqlDB db = new SqlDB();
            db.Logout();
            Settings.HasSystemRoom = 0;
            Settings.HasEnjoyRoom = 0;
            Settings.HasLobbyRoom = 0;
            Settings.IsMicMute = false;
            Settings.HasLobbyRoomQueue = false;
            if (AgoraServiceRTM.Current != null)
            {
                AgoraServiceRTM.Current.EndSession();
            }
            if (AgoraService.Current != null)
            {
                AgoraService.Current.EndSession();
            }

            Views.MainTabbedPage.ShowFloatButton(false);
            //Reset the initial page
            Application.Current.MainPage = new NavigationPage(new Views.MainTabbedPage());
        }

        public async Task<IEnumerable<HobbyData>> GetLikeHobbyAsync(int limit = 5, bool forceRefresh = false)
        {
            var items = new List<HobbyData>();
            Hobby hobby = new Hobby();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync($"user/gethobbybylike/limit/{limit}");
                // Checked before deserializing, so an expired session triggers Logout, and since
                // the code is then not 1 the call returns an empty list.
                CheckLoginExpire(json);
                hobby = await Task.Run(() => JsonConvert.DeserializeObject<Hobby>(json));
            }
            if (hobby.code == 1)
            {
                items = hobby.data;
            }
            return items;
        }
        public async Task<IEnumerable<RecomDetail>> GetRecomAsync(int rtype, bool forceRefresh = false)
        {
            var items = new List<RecomDetail>();
            Recom recom = new Recom();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync($"setting/getrecommend/rtype/{rtype}");
                recom = await Task.Run(() => JsonConvert.DeserializeObject<Recom>(json));
            }
            if (recom.code == 1)
            {
                items = recom.data;
            }
            return items;
        }
        public bool GetInit(string channel_id, int ver_number, bool forceRefresh = false)
        {
            BaseInit baseData = new BaseInit();
            if (forceRefresh && IsConnected)
            {
                // Blocks on .Result instead of awaiting, so this runs synchronously on the
                // caller's thread and request errors surface wrapped in an AggregateException; the
                // body is read even for a non-success HTTP status.
                var json = client.GetAsync($"setting/init/channel_id/{channel_id}/ver_number/{ver_number}").Result;
                baseData = JsonConvert.DeserializeObject<BaseInit>(json.Content.ReadAsStringAsync().Result);
            }
            if (baseData.code == 1 && baseData.data != null)
            {
                // Status 1 clears VerStatus and switches the backend URL; only services
                // constructed after this use the new address, because each client fixes its
                // BaseAddress in the constructor.
                if (baseData.data.status == 1)
                {
                    Settings.VerStatus = false;
                    App.ApiBackendUrl = App.SwitchedApiBackendUrl;
                }
                else
                {
                    Settings.VerStatus = true;
                }
                // An empty or missing csurl keeps the previous help URL.
                if (baseData.data.csurl != null && baseData.data.csurl.Length > 0)
                {
                    Settings.HelpCSUrl = baseData.data.csurl;
                }
            }
            else
            {
                // Any failed, skipped or unsuccessful init leaves VerStatus true, which is also
                // the return value.
                Settings.VerStatus = true;
            }
            return Settings.VerStatus;
        }
        public async Task<IEnumerable<MatchIconList>> GetMatchoIcons()
        {
            var items = new List<MatchIconList>();
            MatchIcons matchIcons = new MatchIcons();
            if (IsConnected)
            {
                var json = await client.GetStringAsync($"setting/getmachticons");
                matchIcons = await Task.Run(() => JsonConvert.DeserializeObject<MatchIcons>(json));
            }
            if(matchIcons.code == 1)
            {
                items = matchIcons.data;
            }
            return items;
        }
    }
}
