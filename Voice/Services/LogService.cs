/*
 * Uploads a list of visit-log records to the backend through one HttpClient. The client is set up
 * as in LobbyService: Basic authorization from the stored access token, gzip/deflate
 * decompression, the backend base address and a user agent with commas removed. SaveVoiceAsync
 * serializes the list to JSON, posts it as multipart form data and reports whether the reply code
 * is 1.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Voice.Helpers;
using Xamarin.Forms;
using Voice.Models;

namespace Voice.Services
{
	public class LogService
	{
		HttpClient client;
		public LogService()
		{
            var httpClientHandler = new HttpClientHandler
            {
                AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate
            };
            client = new HttpClient(httpClientHandler);
            // The token is read only once, here, so later token changes need a new LogService.
            AuthenticationHeaderValue authentication = new AuthenticationHeaderValue("Basic", Settings.AccessToken);
            client.DefaultRequestHeaders.Authorization = authentication;
            client.BaseAddress = new Uri($"{App.ApiBackendUrl}/");
            try
            {
                string strUA = Voice.Helpers.Helper.GetUA();
                strUA = strUA.Replace(",", " ");
                client.DefaultRequestHeaders.Add("user-agent", strUA);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
		}

		/// <summary>
		/// Checked again on each access, so every upload makes a fresh connectivity check.
		/// </summary>
		bool IsConnected => IsConnectedNetwork();

        public bool IsConnectedNetwork()
        {
            var is_Connected = false;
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

     

        public async Task<bool> SaveVoiceAsync(List<UserVisitDB> visitLog,  bool forceRefresh = false)
		{
			Base datas = new Base();
			// Nothing is sent unless forceRefresh is true and the network check passes; otherwise
			// datas keeps its initial value and the result depends only on that object's code.
			if (forceRefresh && IsConnected)
			{
				MultipartFormDataContent form = new MultipartFormDataContent();
				var json_send = await Task.Run(() => JsonConvert.SerializeObject(visitLog));
				// The whole list goes as one JSON string in a multipart field named "logs", posted
				// to user/visitlogupload relative to the base address.
				form.Add(new StringContent(json_send), "logs");
				var apiUrl = "user/visitlogupload";
				var response = await client.PostAsync(apiUrl, form);

				// A non-2xx status throws HttpRequestException, so an HTTP failure reaches the
				// caller as an exception. False means the server replied with a code other than 1,
				// or the upload was skipped.
				response.EnsureSuccessStatusCode();

				var content = await response.Content.ReadAsStringAsync();

				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(content));
				
			}
			if (datas.code == 1)
			{
				return true;

			}
			return false;
		}
	}
}
