/*
 * Wraps the backend's naming endpoints behind one HttpClient, which the constructor sets up once
 * with decompression, Basic authorization, a base address and a user agent. Each fetch method
 * builds a relative path with its arguments as path segments. It issues a GET only when
 * forceRefresh is true and the device is online, and deserializes the JSON off the calling thread.
 * It returns the payload only when the response code is 1, and an empty default otherwise.
 * NamingBillAsync creates a bill through the same kind of GET, sends whenever the device is
 * online, and returns the whole Pay response.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.Models;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Agora.Full.Forms;

namespace Voice.Services
{
	/// <summary>
	/// Each instance owns its own HttpClient, and the authorization and user agent are captured at
	/// construction, so a later change to Settings.AccessToken reaches only instances built
	/// afterwards.
	/// </summary>
	public class NamingService
	{
		HttpClient client;
		public NamingService()
		{
			// The handler decompresses GZip and Deflate responses, so GetStringAsync receives
			// plain JSON text.
			var httpClientHandler = new HttpClientHandler()
			{
				//设置自动解压
				AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate

			};
			client = new HttpClient(httpClientHandler);

			// The stored token is used as the Basic credential exactly as saved; no user:password
			// encoding happens here.
			var authValue = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Settings.AccessToken);
			client.DefaultRequestHeaders.Authorization = authValue;
			// The trailing slash makes relative paths such as naming/getsetting/product_type/5
			// resolve under the backend path instead of replacing its last segment.
			client.BaseAddress = new Uri(App.ApiBackendUrl + "/");

			// Headers.Add validates the value and throws on one it rejects; catching here keeps
			// the service usable, only without a user agent.
			try
			{
				string UA = Helper.GetUA();
				UA = UA.Replace(",", " ");
				client.DefaultRequestHeaders.Add("user-agent", UA);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
			}
		}

		/// <summary>
		/// Evaluated on every read, so each request checks connectivity afresh.
		/// </summary>
		bool IsConnected => IsConnectedNetwork();

		public bool IsConnectedNetwork()
		{
			bool Connect = false;
			// WPF asks Helper.CheckNetWorkStatus using this client. Other platforms ask
			// Xamarin.Essentials and treat only full Internet access as connected, so constrained
			// or local-only access counts as offline.
			if (Device.RuntimePlatform == Device.WPF)
			{
				Connect = Helper.CheckNetWorkStatus(client);
			}
			else
			{
				Connect = (Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet);
			}
			return Connect;
		}

		/// <summary>
		/// Without forceRefresh, or when offline, no request is made and a new Naming is returned.
		/// Unlike the other getters, this one returns the whole response whatever its code.
		/// </summary>
		public async Task<Naming> GetMyNamingHistoryAsync(int type, int pageindex, int pagesize, bool forceRefresh = false)
		{
			Naming items = new Naming();
			if (forceRefresh && IsConnected)
			{
				Console.WriteLine(string.Format("naming/mynaminghistory/type/{0}/pageindex/{1}/pagesize/{2}", type, pageindex, pagesize));
				// GetStringAsync throws on a non-success status and nothing here catches it, so
				// the caller's await sees the exception.
				var json = await client.GetStringAsync(string.Format("naming/mynaminghistory/type/{0}/pageindex/{1}/pagesize/{2}", type, pageindex, pagesize));
				// Deserialization runs on the thread pool rather than on the calling thread.
				items = await Task.Run(() => JsonConvert.DeserializeObject<Naming>(json));
			}
			if (items.code == 1)
			{
				return items;
			}
			return items;
		}
		/// <summary>
		/// For example, type 1, page 2 and size 20 request
		/// naming/benaminghistory/type/1/pageindex/2/pagesize/20. The method yields data.data only
		/// when code is 1; otherwise it yields an empty list.
		/// </summary>
		public async Task<IEnumerable<NamingDataItem>> GetBeNamingHistoryAsync(int type, int pageindex, int pagesize, bool forceRefresh = false)
		{
			IEnumerable<NamingDataItem> items = new List<NamingDataItem>();
			Naming data = new Naming();
			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync(string.Format("naming/benaminghistory/type/{0}/pageindex/{1}/pagesize/{2}", type, pageindex, pagesize));
				data = await Task.Run(() => JsonConvert.DeserializeObject<Naming>(json));
			}
			if (data.code == 1)
			{
				items = data.data;
			}
			return items;
		}
		public async Task<IEnumerable<NamingDataItem>> GetNamingsAsync(int type, int naming_user_id, int naming_status, int pageindex, int pagesize, bool forceRefresh = false)
		{
			IEnumerable<NamingDataItem> items = new List<NamingDataItem>();
			Naming data = new Naming();
			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync(string.Format("naming/naming/type/{0}/naming_user_id/{1}/naming_status/{2}/pageindex/{3}/pagesize/{4}", type, naming_user_id, naming_status, pageindex, pagesize));
				data = await Task.Run(() => JsonConvert.DeserializeObject<Naming>(json));
			}
			if (data.code == 1)
			{
				items = data.data;
			}
			return items;
		}
		/// <summary>
		/// user_id defaults to 0, which is sent as naming/benaming/user_id/0.
		/// </summary>
		public async Task<IEnumerable<NamingDataItem>> GetBeNamingAsync(int user_id = 0, bool forceRefresh = false)
		{
			IEnumerable<NamingDataItem> items = new List<NamingDataItem>();
			Naming data = new Naming();
			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync(string.Format("naming/benaming/user_id/{0}", user_id));
				data = await Task.Run(() => JsonConvert.DeserializeObject<Naming>(json));
			}
			if (data.code == 1)
			{
				items = data.data;
			}
			return items;
		}
		/// <summary>
		/// product_type defaults to 5, giving naming/getsetting/product_type/5; the result is read
		/// from a Product response rather than a Naming.
		/// </summary>
		public async Task<IEnumerable<ProductData>> GetNamingSettingsAsync(int product_type = 5, bool forceRefresh = false)
		{
			IEnumerable<ProductData> items = new List<ProductData>();
			Product data = new Product();
			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync(string.Format("naming/getsetting/product_type/{0}", product_type));
				data = await Task.Run(() => JsonConvert.DeserializeObject<Product>(json));
			}
			if (data.code == 1)
			{
				items = data.data;
			}
			return items;
		}
		/// <summary>
		/// When no request is made or the code is not 1, the caller gets a new empty NamingListData
		/// rather than null.
		/// </summary>
		public async Task<NamingListData> GetNamingListAsync(int naming_id, int naming_status, int pageindex, int pagesize, bool forceRefresh = false)
		{
			NamingListData items = new NamingListData();
			NamingList data = new NamingList();
			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync(string.Format("naming/naminglist/naming_id/{0}/naming_status/{1}/pageindex/{2}/pagesize/{3}", naming_id, naming_status, pageindex, pagesize));
				data = await Task.Run(() => JsonConvert.DeserializeObject<NamingList>(json));
			}
			if (data.code == 1)
			{
				items = data.data;
			}
			return items;
		}

		/// <summary>
		/// Offline, this returns a new Pay without making a request. Online, it returns the full
		/// Pay response for the caller to check.
		/// </summary>
		public async Task<Pay> NamingBillAsync(String nick_name, int naming_user_id, String naming_nick_name, int naming_type, decimal money, int credit_type, int anonymous, bool forceRefresh = false)
		{
			Pay data = new Pay();

			if (IsConnected)
			{
				Console.WriteLine(string.Format("naming/namingbill/nick_name/{0}/naming_user_id/{1}/naming_nick_name/{2}/naming_type/{3}/money/{4}/credit_type/{5}/anonymous/{6}", nick_name, naming_user_id, naming_nick_name, naming_type, money, credit_type, anonymous));
				// string.Format renders the decimal money with the current culture, so 12.5
				// appears as 12.5 or 12,5 in the path depending on that culture.
				var json = await client.GetStringAsync(string.Format("naming/namingbill/nick_name/{0}/naming_user_id/{1}/naming_nick_name/{2}/naming_type/{3}/money/{4}/credit_type/{5}/anonymous/{6}", nick_name, naming_user_id, naming_nick_name, naming_type, money, credit_type, anonymous));
				data = await Task.Run(() => JsonConvert.DeserializeObject<Pay>(json));
			}
			return data;
		}
	}
}
