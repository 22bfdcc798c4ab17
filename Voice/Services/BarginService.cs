/*
 * Wraps three bargain endpoints of the backend, each an HTTP GET keyed by an order id, behind one
 * HttpClient. The constructor prepares that client with Basic authorization, gzip/deflate
 * decompression, the backend base address and a user-agent that describes the device. Every call
 * first checks connectivity through IsConnectedNetwork; when offline it returns an empty model or
 * false without sending a request. Responses are deserialized with Json.NET on a pool thread, and
 * failures of the request itself are not caught here, so they reach the caller.
 */
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.Models;
using Xamarin.Essentials;
using Device = Xamarin.Forms.Device;

namespace Voice.Services
{
    public class BarginService
    {
        HttpClient client;
        public BarginService()
        {
            var handler = new HttpClientHandler
            {
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate
            };
            client = new HttpClient(handler);
            // The token is read once here, so a token changed in Settings later is not seen by
            // this instance; a new service instance is needed to pick it up.
            var authToken = new AuthenticationHeaderValue("Basic", Settings.AccessToken);
            client.DefaultRequestHeaders.Authorization = authToken;

            client.BaseAddress = new Uri($"{App.ApiBackendUrl}/");
            // Example result: "jalrotia Android 10 Xiaomi Mi9"; the unknown-platform branch gives
            // "jalrotia  Windows WPF ".
            string ua = "jalrotia ";
            if (DeviceInfo.Platform == DevicePlatform.Unknown)
            {
                ua += " Windows WPF ";
            }
            else
            {
                ua = ua + $"{DeviceInfo.Platform.ToString()} {DeviceInfo.VersionString} " + $"{DeviceInfo.Manufacturer.ToString()} " + $"{DeviceInfo.Model.ToString()}";
            }
            try
            {
                // Commas from the device fields are turned into spaces before the header is added;
                // if adding still throws, the error is only logged and requests go out without
                // this user-agent.
                ua = ua.Replace(",", " ");
                client.DefaultRequestHeaders.Add("user-agent", ua);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// Re-evaluated on each access, so each request checks the current network state.
        /// </summary>
        bool IsConnected => IsConnectedNetwork();
        public bool IsConnectedNetwork()
        {
            bool result = false;
            // On WPF the check goes through Helper using this client; other platforms use
            // Xamarin.Essentials connectivity, which counts only full internet access, not
            // constrained or local access.
            if (Device.RuntimePlatform == Device.WPF)
            {
                result = Helper.CheckNetWorkStatus(client);
            }
            else
            {
                result = Connectivity.NetworkAccess == NetworkAccess.Internet;
            }
            return result;
        }
        //获取订单砍价进度
        public async Task<BargainMoney> bargainMoney(string order_id)
        {
            BargainMoney barginMoney = new BargainMoney();
            if (IsConnected)
            {
                var json = await client.GetStringAsync($"bill/barginmoney/order_id/{order_id}");
                Console.WriteLine($"bill/barginmoney/order_id/{order_id}");
                Console.WriteLine($"json:{json}");
                barginMoney = await Task.Run(() => JsonConvert.DeserializeObject<BargainMoney>(json));
            }

            return barginMoney;
        }
        //创建砍价订单
        public async Task<BargainData> bargainCreate(string order_id)
        {
            Bargain bargain = new Bargain();
            BargainData data = new BargainData();
            if (IsConnected)
            {
                var json = await client.GetStringAsync($"bill/createbargin/order_id/{order_id}");
                bargain = await Task.Run(() => JsonConvert.DeserializeObject<Bargain>(json));
                // Only code 1 yields the returned data; any other code, or an offline call, gives
                // a freshly constructed BargainData.
                if (bargain.code == 1)
                {
                    data = bargain.data;
                }
            }
            return data;
        }
        //获取砍价完成状态
        public async Task<bool> bargainGetCoupon(string order_id)
        {
            BaseString bargain = new BaseString();
            if (IsConnected)
            {
                var json = await client.GetStringAsync($"bill/bargingetcoupon/order_id/{order_id}");
                bargain = await Task.Run(() => JsonConvert.DeserializeObject<BaseString>(json));
                if (bargain.code == 1)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
