/*
 * Reads and adds sample records through the backend's api endpoints. The client is built once in
 * the constructor with Basic authorization, the backend base address and a cleaned user-agent.
 * Reads are GET requests deserialized with Json.NET off the calling thread and accepted only when
 * the response code is 1. The add call posts the item as JSON and reports only the HTTP status.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Net.Http;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Xamarin.Forms;
using Newtonsoft.Json.Linq;
using Voice.Helpers;
using Voice.Models;
using System.Net;
using Xamarin.Essentials;

namespace Voice.Services
{
    public class SampleService
    {
        /// <summary>
        /// Shared by every request, carrying the headers set up in the constructor.
        /// </summary>
        HttpClient client;

        #region constructors
        public SampleService()
        {
            var httpClientHandler = new HttpClientHandler()
            {
                AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate,
            };

            client = new HttpClient(httpClientHandler);
            var authValue = new AuthenticationHeaderValue("Basic", Settings.AccessToken);
            client.DefaultRequestHeaders.Authorization = authValue;
            client.BaseAddress = new Uri($"{App.ApiBackendUrl}/");

            try
            {
                var UA = Helper.GetUA();
                UA = UA.Replace(",", " ");
                client.DefaultRequestHeaders.Add("user-agent", UA);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        #endregion
        bool IsConnected
        {
            get { return IsConnectedNetwork(); }
        }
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
        /// <summary>
        /// Fetches only when forceRefresh is true and the device is online. Otherwise, or on a code
        /// other than 1, it returns an empty list.
        /// </summary>
        public async Task<IEnumerable<SampleData>> GetSamplesAsync(bool forceRefresh = false)
        {
            IEnumerable<SampleData> items = new List<SampleData>();
            var itResult = new Sample();
            if (forceRefresh && IsConnected)
            {
                var json = await client.GetStringAsync(string.Format("api/sample"));
                itResult = await Task.Run(() => JsonConvert.DeserializeObject<Sample>(json));
            }
            if (itResult.code == 1)
                items = itResult.data;
            return items;
        }

        /// <summary>
        /// An id of 0 skips the request entirely and returns null, as does any code other than 1.
        /// On success, only the first element of the data array is returned.
        /// </summary>
        public async Task<SampleData> GetSampleAsync(int id)
        {
            var itResult = new Sample();
            if (id != 0 && IsConnected)
            {
                var json = await client.GetStringAsync($"api/getsample/id/{id}");
                itResult = await Task.Run(() => JsonConvert.DeserializeObject<Sample>(json));
            }
            if (itResult.code == 1)
                return itResult.data[0];
            return null;
        }

        /// <summary>
        /// A null item or no connection returns false without a request.
        /// </summary>
        public async Task<bool> AddSampleAsync(SampleData item)
        {
            if (item == null || !IsConnected)
                return false;

            var serializedItem = JsonConvert.SerializeObject(item);

            var response = await client.PostAsync(string.Format("api/addsample"), new StringContent(serializedItem, Encoding.UTF8, "application/json"));

            // The response body is not read; success means a 2xx status only.
            return response.IsSuccessStatusCode;
        }
    }
}
