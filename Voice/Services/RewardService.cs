/*
 * Calls the backend's reward endpoints: listing owned packages, paging reward bills, using a
 * reward, reporting a share, reading a config value and registering a reward click. The
 * constructor prepares one authenticated HttpClient with decompression and a user-agent, and the
 * methods reuse it. Every call checks connectivity through IsConnected before requesting a path
 * built from its arguments as URL segments. Json.NET then parses the reply into a response model.
 * Return values differ per method: some check the reply's code, while others pass the data field
 * straight through.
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
using Acr.UserDialogs;
using Plugin.Media.Abstractions;
using System.Net;
using Voice.Controls;

namespace Voice.Services
{
    public class RewardService
    {
        private HttpClient client;
        public RewardService()
        {
            HttpClientHandler handler = new HttpClientHandler();
            handler.AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate;
            client = new HttpClient(handler) { };
            // The header value is fixed at construction from the token available at that time.
            AuthenticationHeaderValue authentication = new AuthenticationHeaderValue("Basic", Settings.AccessToken);
            client.DefaultRequestHeaders.Authorization = authentication;
            client.BaseAddress = new Uri(App.ApiBackendUrl + "/");
            try
            {
                string ua = Helper.GetUA();
                ua = ua.Replace(",", " ");
                // A failure while building the user-agent is logged and ignored, so requests still
                // go out without it.
                client.DefaultRequestHeaders.Add("user-agent", ua);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        bool IsConnected => IsConnectedNetwork();

        public bool IsConnectedNetwork()
        {
            bool isnetwork = false;
            // WPF delegates the check to Helper using this client. Other platforms rely on
            // Xamarin.Essentials reporting Internet access.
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
        /// There is no forceRefresh flag, so it fetches whenever the device is connected. It yields
        /// datas.data only for code 1 and otherwise returns the empty list.
        /// </summary>
        public async Task<List<RewardPackageItem>> getMyPageages(int reward_type)
        {
            var items = new List<RewardPackageItem>();
            var datas = new RewardPackage();
            if (IsConnected)
            {
                var json = await client.GetStringAsync(string.Format("video/mypackage/reward_type/{0}", reward_type));
                datas = await Task.Run(() => JsonConvert.DeserializeObject<RewardPackage>(json));
            }
            if (datas.code == 1)
                items = datas.data;
            return items;
        }
        public async Task<RewardBills> getRewardBills(int pageindex,int pagesize, bool forceRefresh = false)
        {
            var datas = new RewardBills();
            // The non-short-circuit & evaluates IsConnected even when forceRefresh is false. The
            // request is still made only when both are true.
            if (IsConnected & forceRefresh)
            {
                var json = await client.GetStringAsync(string.Format("video/rewardbills/pageindex/{0}/pagesize/{1}", pageindex,pagesize));
                datas = await Task.Run(() => JsonConvert.DeserializeObject<RewardBills>(json));
            }
            // Returns the whole response object, a fresh RewardBills when no request was made, so
            // callers must inspect its code and data themselves.
            return datas;
        }

        /// <summary>
        /// With reward_id 5 and the default target, the path is
        /// "video/use/reward_id/5/to_reward_id/0". The reply's code is not checked. An empty string
        /// is returned only when Json.NET yields null, for example when the body is the JSON
        /// literal null.
        /// </summary>
        public async Task<String> useReward(int reward_id,int to_reward_id=0)
        {
            var data = new BaseString();
            if (IsConnected)
            {
                var json = await client.GetStringAsync(string.Format("video/use/reward_id/{0}/to_reward_id/{1}", reward_id,to_reward_id));
                data = await Task.Run(() => JsonConvert.DeserializeObject<BaseString>(json));
            }
            if (data != null)
                return data.data; 
            return "";
        }

        /// <summary>
        /// Success requires a non-null reply with code 1. Offline, the check runs against a new
        /// BaseString.
        /// </summary>
        public async Task<Boolean> updateRewardNum()
        {
            var data = new BaseString();
            if (IsConnected)
            {
                var json = await client.GetStringAsync("video/share");
                data = await Task.Run(() => JsonConvert.DeserializeObject<BaseString>(json));
            }
            if (data != null && data.code == 1)
                return true;
            return false;
        }

        /// <summary>
        /// 1 is returned only when deserialization produced null. Offline, the result is the data
        /// of a newly constructed BaseInt.
        /// </summary>
        public async Task<int> getConfig()
        {
            var data = new BaseInt();
            if (IsConnected)
            {
                var json = await client.GetStringAsync("video/config");
                data = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
            }
            if (data != null)
                return data.data;
            return 1;
        }

        /// <summary>
        /// transid is inserted into the path unescaped. With the defaults, the path becomes
        /// "match/clickreward/type/0/trans_id/" with an empty final segment.
        /// </summary>
        public async Task<int> clickReward(int type=0,string transid="")
        {
            var data = new BaseInt();
            if (IsConnected)
            {
                var json = await client.GetStringAsync(string.Format("match/clickreward/type/{0}/trans_id/{1}", type,transid));
                data = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
            }
            if (data != null)
                return data.data;
            return 1;
        }
    }
}
