/*
 * Wraps the backend's user-relation endpoints: paged lists of visits, visitors, focus entries and
 * fans, plus recording a visit log. The constructor builds one authenticated HttpClient that every
 * call shares. Each public method first checks connectivity through IsConnected and, for most
 * calls, a forceRefresh flag, then parses the JSON reply with Json.NET. A result counts only when
 * the reply's code equals 1; otherwise callers get an empty list or false.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.Models;
using Voice.Views;

using Newtonsoft.Json;
using Xamarin.Forms;

namespace Voice.Services
{
    public class RelationService
    {
        /// <summary>
        /// Built once per service instance and reused for every request, including the WPF
        /// connectivity probe.
        /// </summary>
        private HttpClient client;
        public RelationService()
        {
            // The handler transparently decompresses gzip or deflate responses, so GetStringAsync
            // always sees plain JSON text.
            HttpClientHandler handler = new HttpClientHandler();
            handler.AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate;
            client = new HttpClient(handler) { };
            // The token is read once here, so later changes to Settings.AccessToken do not reach
            // this client.
            AuthenticationHeaderValue authentication = new AuthenticationHeaderValue("Basic", Settings.AccessToken);
            client.DefaultRequestHeaders.Authorization = authentication;
            // The trailing slash keeps the backend's path prefix when relative paths such as
            // "user/getuservisit" are resolved against it.
            client.BaseAddress = new Uri(App.ApiBackendUrl + "/");
            try
            {
                // Commas are swapped for spaces before adding the header. Any exception from
                // building or adding it is only logged, which leaves the client usable without a
                // custom user-agent.
                string ua = Helper.GetUA();
                ua = ua.Replace(",", " ");
                client.DefaultRequestHeaders.Add("user-agent", ua);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Re-evaluated on every read, so each request checks connectivity at the moment it is
        /// made.
        /// </summary>
        bool IsConnected => IsConnectedNetwork();

        public bool IsConnectedNetwork()
        {
            bool isnetwork = false;
            // WPF asks Helper to probe with this client. Other platforms require
            // Xamarin.Essentials to report full Internet access.
            if (Device.RuntimePlatform == Device.WPF)
            {
                isnetwork = Helper.CheckNetWorkStatus(client);
            }
            else
            {
                isnetwork = Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet;
            }
            return isnetwork;
        }


        /// <summary>
        /// Returns datas.data only when code is 1, and otherwise the empty list created up front.
        /// When forceRefresh is false or the device is offline, that check runs against a freshly
        /// constructed UserVisit. HTTP failures from GetStringAsync propagate to the caller.
        /// </summary>
        public async Task<List<UserVisitData>> GetUserVisitAsync(int pagenum = 0, bool forceRefresh = false)
        {
            var items = new List<UserVisitData>();
            var datas = new UserVisit();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync($"user/getuservisit?pageindex={pagenum}");
                // Parsing runs on the thread pool through Task.Run rather than on the awaiting
                // context.
                datas = await Task.Run(() => JsonConvert.DeserializeObject<UserVisit>(json));
            }
            if (datas.code == 1)
                items = datas.data;
            return items;
        }
        /// <summary>
        /// Same flow as GetUserVisitAsync, differing only in the endpoint path.
        /// </summary>
        public async Task<List<UserVisitData>> GetUserVisitorAsync(int pagenum = 0, bool forceRefresh = false)
        {
            var items = new List<UserVisitData>();
            var datas = new UserVisit();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync($"user/getuservisitor?pageindex={pagenum}");
                datas = await Task.Run(() => JsonConvert.DeserializeObject<UserVisit>(json));
            }
            if (datas.code == 1)
                items = datas.data;
            return items;
        }
        public async Task<List<UserVisitData>> GetUserFocusAsync(int pagenum = 0, bool forceRefresh = false)
        {
            var items = new List<UserVisitData>();
            var datas = new UserVisit();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync($"user/getuserfocus?pageindex={pagenum}");
                datas = await Task.Run(() => JsonConvert.DeserializeObject<UserVisit>(json));
            }
            if (datas.code == 1)
                items = datas.data;
            return items;
        }
        public async Task<List<UserVisitData>> GetUserFansAsync(int pagenum = 0, bool forceRefresh = false)
        {
            var items = new List<UserVisitData>();
            var datas = new UserVisit();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync($"user/getuserfans?pageindex={pagenum}");
                datas = await Task.Run(() => JsonConvert.DeserializeObject<UserVisit>(json));
            }
            if (datas.code == 1)
                items = datas.data;
            return items;
        }


        /// <summary>
        /// Unlike the list getters, every exception is swallowed here, so callers only ever see
        /// true when the reply had code 1, and false otherwise. The log fields go into the query
        /// string exactly as their ToString values.
        /// </summary>
        public async Task<Boolean> InsertVisitLogAsync(UserVisitDB visitlog, bool forceRefresh = false)
        {
            var datas = new Base();
            try
            {
                if (forceRefresh && IsConnected)
                {
                    var json = await client.GetStringAsync($"log/insertvisitlog?to_user_id={visitlog.to_user_id}&create_time={visitlog.create_time}&target_type={visitlog.target_type}&target_value={visitlog.target_value}");
                    datas = JsonConvert.DeserializeObject<Base>(json);
                }
                if (datas.code == 1)
                    return true;
            }
            catch (Exception)
            {
            }
            return false;
        }
    }
}
