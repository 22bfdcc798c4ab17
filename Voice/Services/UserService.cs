/*
 * Wraps the app's user HTTP API. Each instance builds an HttpClient that sends the stored access
 * token as a Basic authorization header, times out after five seconds and targets the backend base
 * address. Each method makes one GET or multipart POST, deserializes the JSON reply with
 * Newtonsoft.Json and treats code 1 as success. Results reach the app as return values, as
 * MessagingCenter broadcasts that pages subscribe to, and as writes to the local SqlDB cache.
 * Login, registration and third-party sign-in all end in SetClientUserInfo, which stores the new
 * token and user ID and switches to that user's database. The static Logout and LogoutAgora undo
 * this in reverse: leave rooms, end voice sessions, clear state and optionally return to the login
 * page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using Xamarin.Forms;
using Newtonsoft.Json;

using Voice.Models;
using Voice.Helpers;
using Voice.Views;
using Voice.Interface;

using Xamarin.Agora.Full.Forms;
using ImageCircle.Forms.Plugin.Abstractions;
using System.Threading;
using Xamarin.Essentials;

namespace Voice.Services
{
	/// <summary>
	/// A method that takes forceRefresh sends a request only when that flag is true and the network
	/// check passes. Otherwise it skips straight to the code test on a freshly built model, so it
	/// returns that model's default. Most request methods have no try block, so HttpClient failures
	/// reach the caller, including the five-second timeout and non-success statuses from
	/// GetStringAsync.
	/// </summary>
	public class UserService
	{
		/// <summary>
		/// Created once per instance in the constructor. Its Authorization header is fixed then, so
		/// a token stored later only reaches requests made by a new UserService.
		/// </summary>
		private HttpClient client;
		/// <summary>
		/// Static, so it is shared across instances. CheckLoginExpire sets it just before calling
		/// Logout so that Logout shows the signed-in-elsewhere alert. Logout clears it again, so a
		/// later ordinary logout stays silent.
		/// </summary>
		public static bool IsFromServiceExit;
		/// <summary>
		/// Local database handle for this instance. It stays null if the constructor could not
		/// create it, and then every method that uses it throws. SetClientUserInfo points it at the
		/// logged-in user's own database file.
		/// </summary>
		SqlDB sqldb;

		/// <summary>
		/// Page count from the last successful GetSearchRecommendAsync, at eight items per page,
		/// rounded up. A failed or skipped call leaves the previous value.
		/// </summary>
		public int GetSearchRecommendPageCount;
		/// <summary>
		/// Page count from the last successful SearchAsync, at eight items per page, rounded up. A
		/// failed or skipped call leaves the previous value.
		/// </summary>
		public int GetSearchPageCount;

		/// <summary>
		/// None of the parameters are read and the result is always false. So the login and
		/// registration methods that test it never take their early return and always go on to
		/// SetClientUserInfo.
		/// </summary>
		public bool IsLogin(int LoginUserID, string LoginAccount, string message, string args)
		{
			bool result = false;
			return result;
		}

		//会话超时处理
		public void CheckLoginExpire(string json)
		{
			// A null or empty body has nothing to inspect and is ignored.
			if (!string.IsNullOrEmpty(json))
			{
				// A raw substring test on the unparsed text, made before the caller deserializes.
				// Callers therefore react to an expired session even if their own model would not
				// read the body.
				if (json.Contains("\"code\":-1"))
				{
					// Set before Logout so that Logout shows the signed-in-elsewhere alert; Logout
					// then resets it.
					IsFromServiceExit = true;
					// A full logout: stored login data is cleared, auto login and login state are
					// turned off, and the app returns to the login page.
					UserService.Logout(true, true, true);
				}
			}
		}

		/// <summary>
		/// 退出登录
		/// </summary>
		/// <param name="isClear">If set to <c>true</c> clear the login data.</param>
		/// <param name="IsSetAutoLoginApp">If set to <c>true</c> disable auto login.</param>
		/// <param name="IsSetLoginState">If set to <c>true</c> reset the login state.</param>
		public static void Logout(bool isClear = false, bool IsSetAutoLoginApp = true, bool IsSetLoginState = true)
		{
			// Every step shares one catch-all. An exception partway through silently skips
			// everything after it, including the alert and the page switch.
			try
			{
				// db is used for every write below. A second SqlDB instance is made just to read
				// the stored login record.
				SqlDB db = new SqlDB();
				UserLoginDB UserLogin = new SqlDB().GetUserLogin();
				// With no stored login record, nothing is torn down here. The alert,
				// floating-button and page steps further down still run.
				if (UserLogin != null)
				{
					// Rooms are left and voice sessions ended before local state changes. The user
					// ID is passed so that LogoutAgora does not read the database again.
					LogoutAgora(UserLogin.user_id);
					// The login-state record is keyed by the same user ID as the stored login.
					UserLoginStateRecorde loginState = db.GetUserLoginStateRecordeTable(c => c.ID == UserLogin.user_id);
					if (loginState != null)
					{
						// Each flag is applied on its own. Both default to true, so a plain
						// Logout() turns off both auto login and the login state.
						if (IsSetAutoLoginApp)
						{
							loginState.IsAutoLoginApp = false;
						}
						if (IsSetLoginState)
						{
							loginState.LoginState = false;
						}
						// The record is written back once, after both flags have been applied.
						db.SetUserLoginStateRecordeTable(loginState, c => c.ID == UserLogin.user_id, true, false);
					}
					// Only a clearing logout empties the stored access token and calls db.Logout.
					// The next UserService built after this sends the cleared token in its header.
					if (isClear)
					{
						if (loginState != null)
						{
							loginState.IsRememberPwd = false;
						}
						Settings.AccessToken = "";
						db.Logout();
					}
					// Stops the lobby heartbeat so it no longer runs for a user who has left.
					LobbyHeartBeatHelper.Instant().HeartBeatTimerClose();
					Helper.OneLoginRegisterAgin();
				}
				// Only a logout started by CheckLoginExpire shows this alert, which tells the user
				// the account was signed in on another client. It is posted to the UI thread
				// because Logout can run on a background continuation after a request.
				if (IsFromServiceExit)
				{
					Device.BeginInvokeOnMainThread(() =>
					{
						Application.Current.MainPage.DisplayAlert("", "您已经在其他客户端登录，请重新登录", "确定");
					});
				}
				// Reset every time, so each expiry shows the alert at most once.
				IsFromServiceExit = false;
				// The floating button is hidden whether or not a login record was found.
				MainTabbedPage.ShowFloatButton(false);
				// Only a clearing logout replaces the whole page stack with a new login page
				// wrapped in a NavigationPage, again on the UI thread.
				if (isClear)
				{
					Device.BeginInvokeOnMainThread(() =>
					{
						Application.Current.MainPage = new NavigationPage(new LoginBPage());
					});
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// 离开所有房间并结束语音会话
		/// </summary>
		/// <param name="user_id">User identifier.</param>
		public static bool LogoutAgora(int user_id = 0)
		{
			// An ID of zero or less means "read it from the stored login". This read is outside
			// the try block, so a failure here reaches the caller instead of being swallowed.
			if (user_id <= 0)
			{
				user_id = new SqlDB().GetUserLogin().user_id;
			}
			// Each leave call runs only when the matching Settings room marker is positive. None
			// of the calls is awaited, so this method returns without waiting for the server to
			// confirm.
			try
			{
				if (Settings.HasSystemRoom > 0)
				{
					new RoomService().LeaveSystemRoomAsync(Settings.HasSystemRoom, user_id);
				}
				if (Settings.HasEnjoyRoom > 0)
				{
					new RoomService().LeaveRoomQueueAsync(Settings.HasEnjoyRoom, user_id, 0, true);
				}
				if (Settings.HasLobbyRoom > 0)
				{
					new LobbyService().OutLobbyQueueAsync(Settings.HasLobbyRoom, user_id, true);
				}
				if (Settings.HasCSRoom > 0)
				{
					// The customer-service queue is left with the fixed arguments 0 and false, not
					// with the stored room value.
					new RoomService().CSOutQueueAsync(0, false);
				}
			}
			catch
			{
			}
			// These resets run even if a leave call threw, so after logout local state always
			// reads as "in no room", muted off and "not queued".
			Settings.HasSystemRoom = 0;
			Settings.HasEnjoyRoom = 0;
			Settings.HasLobbyRoom = 0;
			Settings.HasCSRoom = 0;
			Settings.IsMicMute = false;
			Settings.HasLobbyRoomQueue = false;
			Settings.HasLobbyRoomName = "";
			Settings.HasSystemRoomPara = "";
			// The RTM session and the voice session are each ended in their own try block, so a
			// failure ending one does not stop the other.
			try
			{
				if (AgoraServiceRTM.Current != null)
				{
					AgoraServiceRTM.Current.EndSession();
				}
			}
			catch
			{
			}
			try
			{
				if (AgoraService.Current != null)
				{
					AgoraService.Current.EndSession();
				}
			}
			catch
			{
			}
			// Always true; failures above are swallowed rather than reported.
			return true;
		}

		public UserInfoDB userinfo;
		private string tk = "";

		/// <summary>
		/// Reads the token, base address and user agent once, here. None of them is refreshed for
		/// the lifetime of the instance.
		/// </summary>
		public UserService()
		{

			// Accepts gzip and deflate replies and decompresses them before GetStringAsync returns
			// the text.
			HttpClientHandler handler = new HttpClientHandler
			{
				AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip
			};
			client = new HttpClient(handler);
			// The stored token is placed after the Basic scheme exactly as saved, with no further
			// encoding.
			AuthenticationHeaderValue authenticationHeader = new AuthenticationHeaderValue("Basic", Settings.AccessToken);
			client.DefaultRequestHeaders.Authorization = authenticationHeader;
			// Applies to every request, uploads included. A slower reply throws a
			// TaskCanceledException out of the calling method.
			client.Timeout = new TimeSpan(0, 0, 5);
			// The trailing slash makes relative paths such as user/getuserinfo append to the
			// backend URL instead of replacing its last segment.
			client.BaseAddress = new Uri(App.ApiBackendUrl + "/");
			try
			{
				// Adding the header validates the value and can throw on one it cannot parse. That
				// failure is only logged, and requests then go out without the custom user agent.
				var UA = Helper.GetUA();
				UA = UA.Replace(",", " ");
				client.DefaultRequestHeaders.Add("user-agent", UA);
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
			// A failure to open the database is swallowed and leaves sqldb null.
			try
			{
				sqldb = new SqlDB();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Evaluated on every read, so each request checks connectivity at the moment it is made.
		/// </summary>
		private bool IsConnected
		{
			get
			{
				return IsConnectedNetwork();
			}
		}

		public bool IsConnectedNetwork()
		{
			var IsConnected = false;
			// On WPF, connectivity is checked by Helper.CheckNetWorkStatus using this client.
			// Elsewhere Xamarin.Essentials is asked, and only full Internet access counts;
			// ConstrainedInternet, Local and None all read as disconnected.
			if (Device.RuntimePlatform == Device.WPF)
			{
				IsConnected = Helper.CheckNetWorkStatus(client);
			}
			else
			{
				IsConnected = Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet;
			}
			return IsConnected;
		}

		/// <summary>
		/// 获取示例页面
		/// </summary>
		/// <returns></returns>
		public async Task<IEnumerable<SampleData>> GetSampleAsync(bool forceRefresh = false)
		{
			// Returns an empty list unless a forced request succeeds with code 1.
			IEnumerable<SampleData> items = new List<SampleData>();
			Sample datas = new Sample();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync("api/sample");

				datas = await Task.Run(() => JsonConvert.DeserializeObject<Sample>(json));
			}

			if (datas.code == 1)
			{
				items = datas.data;
			}

			return items;
		}

		/// <summary>
		/// 检查手机格式
		/// </summary>
		/// <returns><c>true</c>, if mobile was checked, <c>false</c> otherwise.</returns>
		/// <param name="mobile">Mobile.</param>
		public bool CheckMobile(string mobile)
		{
			// Eleven digits: a leading 1, then one of 3, 4, 5, 7, 8 or 9, then nine more digits.
			// For example 13912345678 passes. 12912345678 fails on its second digit, and a
			// ten-digit number fails on length.
			Regex regex = new Regex(@"^1[345789]\d{9}$");
			// Null is rejected outright. Surrounding spaces are trimmed before matching, so "
			// 13912345678 " passes.
			if (mobile != null && regex.IsMatch(mobile.Trim()))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 检查密码格式(只要大于等于6位就可以，不限制格式)
		/// </summary>
		/// <returns><c>true</c>, if password was checked, <c>false</c> otherwise.</returns>
		/// <param name="password">Password.</param>
		public bool CheckPassword(string password)
		{
			// Only the trimmed length is checked, with no rule on content. "abc123" passes with
			// six characters, while " abc12 " trims to five and fails. A null password throws on
			// Trim.
			if (password.Trim().Length >= 6)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 检查验证码
		/// </summary>
		/// <returns><c>true</c>, if code was checked, <c>false</c> otherwise.</returns>
		/// <param name="code">Code.</param>
		public bool CheckCode(string code)
		{
			// Exactly four digits: the first character class plus \d{3} accept "0123" or "9876"
			// but reject "123" and "12345". A null code throws on Trim.
			Regex regex = new Regex(@"^[0-9]\d{3}$");
			if (regex.IsMatch(code.Trim()))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 获取用户信息
		/// </summary>
		/// <returns>The user info async.</returns>
		public async Task<UserIndexData> GetUserIndexAsync(bool forceRefresh = false)
		{
			// Starts from an empty UserIndexData, so callers never get null, even when the request
			// is skipped or the code is not 1.
			UserIndexData items = new UserIndexData();
			UserIndex datas = new UserIndex();

			if (forceRefresh && IsConnected)
			{
				// Unlike GetUserInfoAsync, this reply is not passed to CheckLoginExpire.
				var json = await client.GetStringAsync("user/getuserindex");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserIndex>(json));
			}
			if (datas.code == 1)
			{
				items = datas.data;
			}

			return items;
		}


		/// <summary>
		/// 获取用户信息
		/// </summary>
		/// <returns>The user info async.</returns>
		public async Task<UserInfoData> GetUserInfoAsync(bool forceRefresh = false)
		{
			// Returns an empty UserInfoData when the request is skipped or fails. On success the
			// profile is also written to the local cache.
			UserInfoData items = new UserInfoData();
			UserInfo datas = new UserInfo();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync("user/getuserinfo");

				// Checked before deserializing. An expired session starts Logout, yet this method
				// still goes on to parse and return whatever the reply holds.
				CheckLoginExpire(json);

				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserInfo>(json));
			}
			if (datas.code == 1)
			{
				items = datas.data;

				// On success the cached profile is overwritten through sqldb, which
				// SetClientUserInfo points at the current user's database.
				sqldb.SetUserInfo(items);
			}

			return items;
		}

		/// <summary>
		/// 彼此获取用户信息
		/// </summary>
		/// <returns>The user info async.</returns>
		public async Task<UserInfoData> GetToUserInfoAsync(int user_id, bool forceRefresh = false)
		{
			// Same flow as GetUserInfoAsync, with a user_id query for another user.
			UserInfoData items = new UserInfoData();
			UserInfo datas = new UserInfo();

			if (forceRefresh && IsConnected)
			{
				// The fetched profile goes through the same SetUserInfo call as the signed-in
				// user's own profile.
				var json = await client.GetStringAsync($"user/getuserinfo?user_id={user_id}");

				CheckLoginExpire(json);

				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserInfo>(json));
			}
			if (datas.code == 1)
			{
				items = datas.data;

				sqldb.SetUserInfo(items);
			}

			return items;
		}


		/// <summary>
		/// Unlike most methods here, any failure, from the network or from parsing, is swallowed,
		/// and the empty UserInfoHobbyData is returned.
		/// </summary>
		public async Task<UserInfoHobbyData> GetUserInfoHobbyAllAsync(int user_id, bool forceRefresh = false)
		{
			UserInfoHobbyData items = new UserInfoHobbyData();
			UserHobbyAll datas = new UserHobbyAll();
			// The empty UserInfoHobbyData created above stays the result unless the reply has code
			// 1.
			try
			{
				if (forceRefresh && IsConnected)
				{
					var json = await client.GetStringAsync($"user/getuserinfohobbyall?user_id={user_id}");

					CheckLoginExpire(json);
					datas = await Task.Run(() => JsonConvert.DeserializeObject<UserHobbyAll>(json));
				}
				if (datas.code == 1)
				{
					items = datas.data;
				}
			}
			catch (Exception ex)
			{
			}

			return items;
		}


		/// <summary>
		/// lastorder
		/// </summary>
		/// <returns>The user info#by user id async.</returns>
		public async Task<PayBillsItem> GetUserInfoLastOrderAsync(int OtherID, bool forceRefresh = true)
		{
			// Returns null rather than an empty item whenever there is no usable bill: a skipped
			// request, a code other than 1, an empty list, or any exception.
			PayBillsItem items = new PayBillsItem();
			PayBills datas = new PayBills();
			try
			{
				// The non-short-circuit & means the connectivity check runs even when forceRefresh
				// is false. The outcome is the same as with &&.
				if (IsConnected & forceRefresh)
				{
					// The leading slash makes this path resolve from the root of the backend host,
					// not under any path segment of BaseAddress.
					var json = await client.GetStringAsync($"/bill/getlastbill?to_user_id={OtherID}");

					datas = await Task.Run(() => JsonConvert.DeserializeObject<PayBills>(json));
				}
				// The last bill in the list is returned. With three bills, Count - 1 is 2, which
				// selects the third.
				if (datas.code == 1 && datas.data.Count > 0)
				{
					items = datas.data[datas.data.Count - 1];
				}
				else
				{
					items = null;
				}
			}
			catch (Exception ex)
			{
				items = null;
			}
			return items;

		}

		/// <summary>
		/// 更改技能开关
		/// </summary>
		/// <param name="isswitchon">Isswitchon.</param>
		public async Task<bool> ChangeSkillSwitchAsync(int isswitchon, int hobby_id, bool forceRefresh = false)
		{
			// On success a new EditSkillsPage is created only to act as the sender. Subscribers
			// registered with that sender type and the "switch" message receive "success".
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/edituserskillswitch?hobby_id={hobby_id}&isavailable={isswitchon}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}

			if (datas.code == 1)
			{
				// A failed switch sends no message; only the false return shows it.
				MessagingCenter.Send<EditSkillsPage, string>(new EditSkillsPage(), "switch", "success");
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 获取用户技能信息编辑
		/// </summary>
		/// <returns>The user hobby info all async.</returns>
		public async Task<List<UserHobbyInfoData>> GetUserHobbysEditAsync(int user_id = 0, bool forceRefresh = false)
		{
			List<UserHobbyInfoData> items = new List<UserHobbyInfoData>();
			UserHobbys datas = new UserHobbys();

			if (forceRefresh && IsConnected)
			{
				var path = "user/getuserhobbyedit";

				if (user_id > 0)
				{
					path = $"user/getuserhobbyedit/user_id/{user_id}";
				}
				var json = await client.GetStringAsync(path);
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserHobbys>(json));
			}
			if (datas.code == 1)
			{
				items = datas.data;
			}

			return items;
		}

		/// <summary>
		/// 检查技能审核
		/// </summary>
		/// <returns>The audit async.</returns>
		public async Task<bool> CheckAuditAsync(int hb_id, bool forceRefresh = false)
		{
			// Returns false for a skipped request and for any code other than 1.
			BaseInt datas = new BaseInt();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/auditcheck?hb_id={hb_id}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
			}

			if (datas.code == 1)
			{
				// Every successful reply is broadcast with its raw data before the return value is
				// decided, so subscribers also see values other than -101.
				MessagingCenter.Send<UserService, int>(this, "checkres_selectgame", datas.data);
				// True only when data is exactly -101. Any other value, including 1, gives false.
				if (datas.data == -101)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// 获取单一技能的评论
		/// </summary>
		/// <returns>The user hobby info all async.</returns>
		public async Task<List<UserCommentData>> GetUserHobbyCommentAsync(int user_id, int hobby_id, bool forceRefresh = false)
		{
			List<UserCommentData> items = new List<UserCommentData>();
			UserComment datas = new UserComment();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/gethobbycomment?user_id={user_id}&hobby_id={hobby_id}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserComment>(json));
			}
			if (datas.code == 1)
			{
				items = datas.data;
			}

			return items;
		}


		/// <summary>
		/// 获取用户的会员等级
		/// </summary>
		/// <returns>The user hobby info all async.</returns>
		public async Task<int> GetUserVipAsync(int user_id, bool forceRefresh = false)
		{
			// The user_id argument is not sent; the request names no user. The result is 0
			// whenever the request is skipped or does not succeed.
			BaseInt datas = new BaseInt();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/getuservip");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
			}
			if (datas.code == 1)
			{
				return datas.data;
			}
			return 0;
		}


		/// <summary>
		/// 保存用户信息
		/// </summary>
		/// <returns>The user info async.</returns>
		/// <param name="nickname">Nickname.</param>
		/// <param name="birthdate">Birthdate.</param>
		public async Task<bool> SaveUserInfoAsync(string nickname, string birthdate, int sex, bool forceRefresh = false)
		{
			// Only the server copy changes here; the cached profile is not updated.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/setuserinfo?nickname={nickname}&birthdate={birthdate}&sex={sex}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}

			if (datas.code == 1)
			{
				// Success is broadcast on setuserinfo_information; a failure shows only through
				// the false return.
				MessagingCenter.Send<UserService, string>(this, "setuserinfo_information", "success");
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Multipart upload of an optional avatar plus profile fields. The image part is added only
		/// when imgpath is not the empty string. A null imgpath still reaches File.ReadAllBytes,
		/// which throws.
		/// </summary>
		public async Task<bool> SaveUserInfoClientAsync(string imgpath, string nickname, string birthdate, int sex, bool forceRefresh = false)
		{
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				// The cached profile supplies the user ID for the form. It is used without a null
				// check, so a cached profile must exist.
				userinfo = sqldb.GetUserInfo();
				var userid = userinfo.user_id;

				var content = new MultipartFormDataContent();
				// An empty imgpath sends only the text fields, leaving the current avatar
				// untouched on the client side.
				if (imgpath != "")
				{
					// The whole file is read into memory before anything is sent.
					var streamConttent = new StreamContent(new MemoryStream(File.ReadAllBytes(imgpath)));
					streamConttent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
					streamConttent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data");
					streamConttent.Headers.ContentDisposition.Name = "files";
					// The part is always named "files" and given a timestamp file name ending in
					// .jpg, whatever the source format. The yyy specifier prints the year with at
					// least three digits, so a four-digit year appears in full.
					streamConttent.Headers.ContentDisposition.FileName = DateTime.Now.ToString("yyyMMddHHmmss") + ".jpg";
					content.Add(streamConttent);
				}

				// tk is sent as the token form field, in addition to the authorization header the
				// client already carries.
				content.Add(new StringContent(tk), "token");
				content.Add(new StringContent(userid.ToString()), "user_id");

				content.Add(new StringContent(nickname), "nick_name");
				content.Add(new StringContent(birthdate), "birthdate");
				content.Add(new StringContent(sex.ToString()), "sex");

				var response = await client.PostAsync("user/userinfoupload", content);

				// A non-2xx status throws HttpRequestException to the caller before any body is
				// read.
				response.EnsureSuccessStatusCode();
				var json = await response.Content.ReadAsStringAsync();
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}

			if (datas.code == 1)
			{
				// The profile is read through a new SqlDB but written through sqldb. The new
				// nickname therefore lands in whichever database sqldb points to at this moment.
				SqlDB db = new SqlDB();
				var user = db.GetUserInfo();
				user.nick_name = nickname;
				sqldb.SetUserInfoDB(user);

				MessagingCenter.Send<UserService, string>(this, "setuserinfo_information", "success");
				return true;
			}
			else
			{
				// -16 is the only failure code with its own message, nickexists on
				// error_information. Other failures only return false.
				if (datas.code == -16)
				{
					MessagingCenter.Send<UserService, string>(this, "error_information", "nickexists");
				}
				return false;
			}
		}



		//OSS头像上传完成后统一接口
		public async Task<bool> SaveUserInfoClientAvatarAsync(string imgpath, string nickname, string birthdate, int sex, bool forceRefresh = false)
		{
			// Used after the avatar is already uploaded: only its URL is sent, URL-encoded. Any
			// request or parse failure returns false instead of throwing.
			UserInfoData items = new UserInfoData();
			UserInfo datas = new UserInfo();

			if (forceRefresh && IsConnected)
			{
				try
				{
					// Encoding keeps characters such as & and ? in the avatar URL from being read
					// as separate query parameters.
					imgpath = WebUtility.UrlEncode(imgpath);
					var json = await client.GetStringAsync($"user/userinfoavatarupload?nickname={nickname}&birthdate={birthdate}&sex={sex}&avatar={imgpath}");
					datas = await Task.Run(() => JsonConvert.DeserializeObject<UserInfo>(json));
				}
				catch (Exception ex)
				{
					return false;
				}
			}
			if (datas.code == 1)
			{
				items = datas.data;
				// The returned profile replaces the cached one. The login bookkeeping below is
				// filled from static LoginHelper values, so those must be set before this call.
				sqldb.SetUserInfo(items);


				UserLoginStateRecorde uLogOld = sqldb.GetUserLoginStateRecordeTable(c => c.ID == items.user_id);
				// Record ID -1 holds only IsPwdLogin and belongs to no user. It is upserted on
				// every successful save.
				sqldb.SetUserLoginStateRecordeTable(new UserLoginStateRecorde { ID = -1, IsPwdLogin = LoginHelper.IsPwdLogin }, c => c.ID == -1, true, true);

				// If this user already has a login-state record it is updated in place. Otherwise
				// a new one is built with the same fields, keyed by the user ID.
				if (uLogOld != null)
				{
					// The settings table is upserted on both branches, so its IsAutoLoginApp
					// always matches the value written to the login-state record.
					var settingall = sqldb.GetSettingTable(items.user_id);
					if (settingall != null)
					{
						settingall.IsAutoLoginApp = LoginHelper.IsAutoLoginApp;
						sqldb.SetSettingTable(settingall, items.user_id);
					}
					else
					{
						sqldb.SetSettingTable(new SettingTable { ID = items.user_id, IsAutoLoginApp = LoginHelper.IsAutoLoginApp }, items.user_id);
					}

					uLogOld.IsAutoLoginApp = LoginHelper.IsAutoLoginApp;
					uLogOld.IsRememberPwd = LoginHelper.IsRememberPwd;
					uLogOld.LoginPwd = LoginHelper.pwd;
					uLogOld.LoginState = true;
					uLogOld.LoginAccount = items.user_name;
					uLogOld.IsLastLogin = true;
					uLogOld.IsPwdLogin = LoginHelper.IsPwdLogin;
					sqldb.SetUserLoginStateRecordeTable(uLogOld, c => c.ID == items.user_id, true, true);
				}
				else
				{
					UserLoginStateRecorde uLog = new UserLoginStateRecorde();
					var settingall = sqldb.GetSettingTable(items.user_id);
					if (settingall != null)
					{
						settingall.IsAutoLoginApp = LoginHelper.IsAutoLoginApp;
						sqldb.SetSettingTable(settingall, items.user_id);
					}
					else
					{
						sqldb.SetSettingTable(new SettingTable { ID = items.user_id, IsAutoLoginApp = LoginHelper.IsAutoLoginApp }, items.user_id);
					}

					uLog.IsAutoLoginApp = LoginHelper.IsAutoLoginApp;
					uLog.IsRememberPwd = LoginHelper.IsRememberPwd;
					uLog.ID = items.user_id;
					uLog.LoginState = true;
					uLog.LoginAccount = items.user_name;
					uLog.LoginPwd = LoginHelper.pwd;
					uLog.IsLastLogin = true;
					uLog.IsPwdLogin = LoginHelper.IsPwdLogin;
					sqldb.SetUserLoginStateRecordeTable(uLog, c => c.ID == items.user_id, true, true);
				}

				// Uses the same success message as SaveUserInfoClientAsync, so listeners need not
				// know which path saved the profile.
				MessagingCenter.Send<UserService, string>(this, "setuserinfo_information", "success");
				return true;
			}
			else
			{
				if (datas.code == -16)
				{
					MessagingCenter.Send<UserService, string>(this, "error_information", "nickexists");
				}
				return false;
			}
		}

		//OSS头像上传完成后统一接口
		public async Task<bool> SaveUserInfoClientAvatarWPFAsync(string imgpath, string nickname, string birthdate, int sex,string sign, bool forceRefresh = false)
		{
			// WPF variant. It also sends a signature, skips the login bookkeeping, and reports on
			// setuserinfo_aboutme and error_aboutme. Unlike the method above, it does not catch
			// request failures.
			UserInfoData items = new UserInfoData();
			UserInfo datas = new UserInfo();

			if (forceRefresh && IsConnected)
			{
				imgpath = WebUtility.UrlEncode(imgpath);
				Console.WriteLine($"user/userinfoavataruploadwpf?nickname={nickname}&birthdate={birthdate}&sex={sex}&avatar={imgpath}&sign={sign}");
				var json = await client.GetStringAsync($"user/userinfoavataruploadwpf?nickname={nickname}&birthdate={birthdate}&sex={sex}&avatar={imgpath}&sign={sign}");

				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserInfo>(json));
			}

			if (datas.code == 1)
			{
				items = datas.data;
				sqldb.SetUserInfo(items);
				MessagingCenter.Send<UserService, string>(this, "setuserinfo_aboutme", "success");
				return true;
			}
			else
			{
				if (datas.code == -16)
				{
					MessagingCenter.Send<UserService, string>(this, "error_aboutme", "nickexists");
				}
				return false;
			}
		}

		/// <summary>
		/// 用户巅峰技能照片上传
		/// </summary>
		/// <returns>The user info hobby img async.</returns>
		/// <param name="imgpath">Imgpath.</param>
		/// <param name="hobby_id">Hobby identifier.</param>
		/// <param name="hobby_property_id">Hobby property identifier.</param>
		/// <param name="hobby_property_detail_id">Hobby property detail identifier.</param>
		/// <param name="forceRefresh">If set to <c>true</c> force refresh.</param>
		public async Task<bool> SaveUserHobbyImgAsync(string imgpath, int hobby_id, int hobby_property_id, int hobby_property_detail_id, bool forceRefresh = false)
		{
			// Uploads one skill image together with the hobby, property and property-detail IDs,
			// sent as hb_id, hp_id and hpd_id.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				// The file is read before the profile lookup, so a missing file throws before
				// anything is sent.
				var lastImgStream = new MemoryStream(File.ReadAllBytes(imgpath));

				userinfo = sqldb.GetUserInfo();
				var userid = userinfo.user_id;

				var content = new MultipartFormDataContent();

				var streamConttent = new StreamContent(lastImgStream);
				streamConttent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
				streamConttent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data");
				streamConttent.Headers.ContentDisposition.Name = "files";
				streamConttent.Headers.ContentDisposition.FileName = DateTime.Now.ToString("yyyMMddHHmmss") + ".jpg";

				content.Add(streamConttent);

				content.Add(new StringContent(tk), "token");
				content.Add(new StringContent(userid.ToString()), "user_id");

				content.Add(new StringContent(hobby_id.ToString()), "hb_id");
				content.Add(new StringContent(hobby_property_id.ToString()), "hp_id");
				content.Add(new StringContent(hobby_property_detail_id.ToString()), "hpd_id");

				var response = await client.PostAsync("user/auditinfoupload", content);

				response.EnsureSuccessStatusCode();
				var json = await response.Content.ReadAsStringAsync();
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}

			// Only the reply code is read. setgodpic_biggod is broadcast on success and nothing on
			// failure.
			if (datas.code == 1)
			{
				MessagingCenter.Send<UserService, string>(this, "setgodpic_biggod", "success");
				return true;
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// 用户巅峰技能照片上传
		/// </summary>
		/// <returns>The user info hobby img async.</returns>
		/// <param name="imgpath">Imgpath.</param>
		/// <param name="forceRefresh">If set to <c>true</c> force refresh.</param>
		public async Task<string> SaveUserEditHobbyImgAsync(string imgpath, bool forceRefresh = false)
		{
			// Returns the server's data string for the stored image, or the empty string when the
			// request is skipped or does not succeed.
			UserApplyUploadData datas = new UserApplyUploadData();

			if (forceRefresh && IsConnected)
			{
				var lastImgStream = new MemoryStream(File.ReadAllBytes(imgpath));

				userinfo = sqldb.GetUserInfo();
				var userid = userinfo.user_id;

				var content = new MultipartFormDataContent();

				var streamConttent = new StreamContent(lastImgStream);
				streamConttent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
				streamConttent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data");
				streamConttent.Headers.ContentDisposition.Name = "files";
				streamConttent.Headers.ContentDisposition.FileName = DateTime.Now.ToString("yyyMMddHHmmss") + ".jpg";

				content.Add(streamConttent);

				content.Add(new StringContent(tk), "token");
				content.Add(new StringContent(userid.ToString()), "user_id");

				var response = await client.PostAsync("user/audithbimgupload", content);

				response.EnsureSuccessStatusCode();
				var json = await response.Content.ReadAsStringAsync();
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserApplyUploadData>(json));
			}

			if (datas.code == 1)
			{
				// The same string is broadcast to EditSkillsPage subscribers on ImagePath and also
				// returned.
				MessagingCenter.Send<EditSkillsPage, string>(new EditSkillsPage(), "ImagePath", datas.data);
				return datas.data;
			}
			else
			{
				return "";
			}
		}


		/// <summary>
		/// 用户巅峰技能照片上传
		/// </summary>
		/// <returns>The user info hobby img async.</returns>
		/// <param name="imgpath">Imgpath.</param>
		/// <param name="forceRefresh">If set to <c>true</c> force refresh.</param>
		public async Task<bool> SaveUserAuditHobbyImgAsync(Tuple<string, ImageSource> imgpath, bool forceRefresh = false)
		{
			// This method does not use the API client; the image goes through
			// Voice.Controls.Upload.PutFile. The string PutFile returns is broadcast whatever it
			// reports.
			UserApplyUploadData datas = new UserApplyUploadData();

			if (forceRefresh && IsConnected)
			{
				var result = string.Empty;

				// Set before the upload and not cleared here.
				Helper.IsEditSkillImageSize = true;
				// A file image source prints as "File: " followed by its path. Removing that
				// prefix leaves the path that Android uploads from.
				var temp = imgpath.Item2.ToString().Replace("File: ", "");
				if (Device.OS == TargetPlatform.Android)
				{
					result = await Voice.Controls.Upload.PutFile(temp);
				}
				else if (Device.OS == TargetPlatform.iOS)
				{
					// On iOS the source must be a StreamImageSource, or the cast throws. Its
					// stream is opened synchronously with .Result, using a token that is never
					// cancelled.
					var imgs = (StreamImageSource)imgpath.Item2;
					CancellationTokenSource token = new CancellationTokenSource();
					result = await Voice.Controls.Upload.PutFile(imgs.Stream.Invoke(token.Token).Result);
				}
				else
				{
					// Every other platform, including WPF, uploads from the plain path in Item1.
					result = await Voice.Controls.Upload.PutFile(imgpath.Item1);
				}

				MessagingCenter.Send<UserService, string>(this, "uploadpicresult_biggod", result);
				// True whenever an upload was attempted; only the broadcast result shows how it
				// went.
				return true;
			}
			return false;
		}

		/// <summary>
		/// Posts the avatar as multipart with only a user_id field and no token field. On success
		/// it broadcasts the returned data on uploadpicresult_biggod, the same message name
		/// SaveUserAuditHobbyImgAsync uses.
		/// </summary>
		public async Task<bool> SaveUserAvatarImgAsync(string imgpath, bool forceRefresh = false)
		{
			UserApplyUploadData datas = new UserApplyUploadData();

			if (forceRefresh && IsConnected)
			{
				var lastImgStream = new MemoryStream(File.ReadAllBytes(imgpath));

				userinfo = sqldb.GetUserInfo();
				var userid = userinfo.user_id;

				var content = new MultipartFormDataContent();

				var streamConttent = new StreamContent(lastImgStream);
				streamConttent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
				streamConttent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data");
				streamConttent.Headers.ContentDisposition.Name = "files";
				streamConttent.Headers.ContentDisposition.FileName = DateTime.Now.ToString("yyyMMddHHmmss") + ".jpg";

				content.Add(streamConttent);

				content.Add(new StringContent(userid.ToString()), "user_id");

				var response = await client.PostAsync("user/useravatarupload", content);

				response.EnsureSuccessStatusCode();
				var json = await response.Content.ReadAsStringAsync();
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserApplyUploadData>(json));
			}

			if (datas.code == 1)
			{
				MessagingCenter.Send<UserService, string>(this, "uploadpicresult_biggod", datas.data);
				return true;
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// Records the URL of an already uploaded avatar. Request and parse failures return false
		/// instead of throwing.
		/// </summary>
		public async Task<bool> SaveAvatarPathAsync(string imgpath, bool forceRefresh = false)
		{
			Base datas = new Base();
			if (forceRefresh && IsConnected)
			{
				try
				{
					// Encoded so the URL travels as the value of the single img parameter.
					imgpath = System.Web.HttpUtility.UrlEncode(imgpath);
					datas = JsonConvert.DeserializeObject<Base>(await client.GetStringAsync($"user/useravatarsave?img={imgpath}"));
				}
				catch (Exception ex)
				{
					return false;
				}
			}

			if (datas.code == 1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Success needs code 1 and data of 1 or 2. Data 0, or any other value, returns false with
		/// no broadcast.
		/// </summary>
		public async Task<bool> SaveAvatarPathIntAsync(string imgpath, bool forceRefresh = false)
		{
			BaseInt datas = new BaseInt();
			if (forceRefresh && IsConnected)
			{
				try
				{
					imgpath = System.Web.HttpUtility.UrlEncode(imgpath);
					datas = JsonConvert.DeserializeObject<BaseInt>(await client.GetStringAsync($"user/useravatarsaveint?img={imgpath}"));
				}
				catch (Exception ex)
				{
					return false;
				}
			}
			if (datas.code == 1)
			{
				// Both accepted data values lead to the same broadcast and return, so callers
				// cannot tell 1 from 2.
				if (datas.data == 2 || datas.data == 1)
				{
					// imgpath was replaced by its encoded form above, so subscribers receive the
					// URL-encoded string, not the original path.
					MessagingCenter.Send<UserService, string>(this, "avartar_upload_success", imgpath);
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Unlike the avatar savers, this method lets failures of the request itself reach the
		/// caller.
		/// </summary>
		public async Task<bool> SaveShowImgPathAsync(string imgpath, bool forceRefresh = false)
		{
			Base datas = new Base();
			if (forceRefresh && IsConnected)
			{
				imgpath = HttpUtility.UrlEncode(imgpath);
				var json = await client.GetStringAsync($"user/usershowimagesave?img={imgpath}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}

			if (datas.code == 1)
			{

				return true;
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// 保存声音路径
		/// </summary>
		/// <returns>The user info async.</returns>
		/// <param name="voicepath">Voicepath.</param>
		public async Task<bool> SaveVoiceAsync(string voicepath, int voicelength, bool forceRefresh = false)
		{
			// The audio is referenced by its URL and length; it is not uploaded here.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				voicepath = System.Net.WebUtility.UrlEncode(voicepath);
				var json = await client.GetStringAsync($"user/uservoiceupload?voiceurl={voicepath}&voicelength={voicelength}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}

			if (datas.code == 1)
			{
				MessagingCenter.Send<UserService, string>(this, "setresult_editvoice", "success");
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 上传巅峰声音
		/// </summary>
		/// <returns>The user info async.</returns>
		/// <param name="voicepath">Voicepath.</param>
		public async Task<bool> SaveGodVoiceAsync(string voicepath, int hobbyid, bool forceRefresh = false)
		{
			// Multipart upload of a local audio file with the hobby ID. The part gets a timestamp
			// name ending in .wav, whatever the file's real format.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var lastImgStream = new MemoryStream(File.ReadAllBytes(voicepath));
				userinfo = sqldb.GetUserInfo();
				var userid = userinfo.user_id;
				var content = new MultipartFormDataContent();

				var streamConttent = new StreamContent(lastImgStream);
				streamConttent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
				streamConttent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data");
				streamConttent.Headers.ContentDisposition.Name = "files";
				// The yyy year specifier prints the year with at least three digits, so the file
				// name carries the full year followed by month through seconds.
				streamConttent.Headers.ContentDisposition.FileName = DateTime.Now.ToString("yyyMMddHHmmss") + ".wav";

				content.Add(streamConttent);

				content.Add(new StringContent(tk), "token");
				content.Add(new StringContent(userid.ToString()), "user_id");
				content.Add(new StringContent(hobbyid.ToString()), "hobby_id");

				var response = await client.PostAsync("user/godvoiceupload", content);

				response.EnsureSuccessStatusCode();
				var json = await response.Content.ReadAsStringAsync();
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}

			if (datas.code == 1)
			{
				MessagingCenter.Send<UserService, string>(this, "setresult_godvoice", "success");
				return true;
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// 上传巅峰声音
		/// </summary>
		/// <returns>The user info async.</returns>
		/// <param name="voicepath">Voicepath.</param>
		public async Task<bool> SaveGodVoiceUploadAsync(string voicepath, bool forceRefresh = false)
		{
			// Uses the same endpoint as SaveEditVoiceUploadAsync. The two differ only in the
			// message name that carries the returned data.
			UserApplyUploadData datas = new UserApplyUploadData();

			if (forceRefresh && IsConnected)
			{
				var lastImgStream = new MemoryStream(File.ReadAllBytes(voicepath));
				userinfo = sqldb.GetUserInfo();
				var userid = userinfo.user_id;
				var content = new MultipartFormDataContent();

				var streamConttent = new StreamContent(lastImgStream);
				streamConttent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
				streamConttent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data");
				streamConttent.Headers.ContentDisposition.Name = "files";
				streamConttent.Headers.ContentDisposition.FileName = DateTime.Now.ToString("yyyMMddHHmmss") + ".wav";

				content.Add(streamConttent);

				content.Add(new StringContent(tk), "token");
				content.Add(new StringContent(userid.ToString()), "user_id");

				var response = await client.PostAsync("user/godvoiceauditupload", content);

				response.EnsureSuccessStatusCode();
				var json = await response.Content.ReadAsStringAsync();
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserApplyUploadData>(json));
			}

			if (datas.code == 1)
			{
				MessagingCenter.Send<UserService, string>(this, "setuploadresult_godvoice", datas.data);
				return true;
			}
			else
			{
				return false;
			}
		}



		/// <summary>
		/// 上传巅峰声音
		/// </summary>
		/// <returns>The user info async.</returns>
		/// <param name="voicepath">Voicepath.</param>
		public async Task<bool> SaveEditVoiceUploadAsync(string voicepath, bool forceRefresh = false)
		{
			// Same upload as SaveGodVoiceUploadAsync. The returned data goes out on
			// setuploadresult_skillvoice instead.
			UserApplyUploadData datas = new UserApplyUploadData();

			if (forceRefresh && IsConnected)
			{
				var lastImgStream = new MemoryStream(File.ReadAllBytes(voicepath));
				userinfo = sqldb.GetUserInfo();
				var userid = userinfo.user_id;
				var content = new MultipartFormDataContent();

				var streamConttent = new StreamContent(lastImgStream);
				streamConttent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
				streamConttent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data");
				streamConttent.Headers.ContentDisposition.Name = "files";
				streamConttent.Headers.ContentDisposition.FileName = DateTime.Now.ToString("yyyMMddHHmmss") + ".wav";

				content.Add(streamConttent);

				content.Add(new StringContent(tk), "token");
				content.Add(new StringContent(userid.ToString()), "user_id");

				var response = await client.PostAsync("user/godvoiceauditupload", content);

				response.EnsureSuccessStatusCode();
				var json = await response.Content.ReadAsStringAsync();
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserApplyUploadData>(json));
			}

			if (datas.code == 1)
			{
				MessagingCenter.Send<UserService, string>(this, "setuploadresult_skillvoice", datas.data);
				return true;
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// 更改技能语音
		/// </summary>
		/// <returns>The user info async.</returns>
		/// <param name="voicepath">Voicepath.</param>
		public async Task<bool> SaveEditVoicePathUploadAsync(int hobbyid, string voicepath, int voicelength, bool forceRefresh = false)
		{
			// Links an already uploaded voice path and its length to a skill.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/godvoicepathupload?hobby_id={hobbyid}&voice_path={voicepath}&voice_length={voicelength}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}

			if (datas.code == 1)
			{
				// The caller's voicepath, not server data, is broadcast here. It uses the same
				// message name as the upload step, so one subscriber can handle both.
				MessagingCenter.Send<UserService, string>(this, "setuploadresult_skillvoice", voicepath);
				return true;
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// 修改生日
		/// </summary>
		/// <returns>The birthdate async.</returns>
		/// <param name="birthdate">Birthdate.</param>
		public async Task<bool> SaveBirthdateAsync(string birthdate, bool forceRefresh = false)
		{
			// Only the server copy changes; the cached profile's birthdate is not updated here.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{

				var json = await client.GetStringAsync($"user/setuserbirthdate?" + $"birthdate={birthdate}&token={tk}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}

			if (datas.code == 1)
			{
				MessagingCenter.Send<UserService, string>(this, "setresult_editinfo", "success");
				return true;
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// 绑定身份证
		/// </summary>
		/// <returns>The id card async.</returns>
		public async Task<bool> SaveIdCardAsync(string idname, string idcard, bool forceRefresh = false)
		{
			// Reports only on success, through setresult_bingid; otherwise only the false return
			// shows the failure.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{

				var json = await client.GetStringAsync($"user/setidcard?" + $"idname={idname}&idcard={idcard}&token={tk}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}

			if (datas.code == 1)
			{
				MessagingCenter.Send<UserService, string>(this, "setresult_bingid", "success");
				return true;
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// 修改昵称
		/// </summary>
		/// <returns>The nickname async.</returns>
		/// <param name="nickname">Nickname.</param>
		public async Task<bool> SaveNicknameAsync(string nickname, bool forceRefresh = false)
		{
			// The nickname is sent as given.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/setusernickname?nickname={nickname}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}

			if (datas.code == 1)
			{

				// On success both the cached profile and the name-and-avatar lookup table are
				// updated, so other views show the new name without another request.
				SqlDB db = new SqlDB();
				var user = db.GetUserInfo();
				user.nick_name = nickname;
				db.SetUserInfoDB(user);
				db.InsertOrUpdateUserNameAvatar(new UserNameAvatar()
				{
					avatar = user.avatar_url,
					id = user.user_id,
					name = user.nick_name
				});
				MessagingCenter.Send<UserService, string>(this, "setresult_nick", "success");
				return true;
			}
			else
			{
				// -29 is reported as "exists" on the same message name as success; other failure
				// codes send nothing.
				if (datas.code == -29)
				{
					MessagingCenter.Send<UserService, string>(this, "setresult_nick", "exists");
				}
				return false;
			}
		}

		/// <summary>
		/// 保存签名
		/// </summary>
		/// <returns>The sign async.</returns>
		/// <param name="signature">Signature.</param>
		public async Task<bool> SaveSignAsync(string signature, bool forceRefresh = false)
		{
			// The signature is sent in the autograph query parameter.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				// Encoded with HttpUtility so the signature may contain spaces and symbols. The
				// cached autograph below keeps the original, unencoded text.
				var temp = HttpUtility.UrlEncode(signature);
				var json = await client.GetStringAsync($"user/setautograph?autograph={temp}");

				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}


			if (datas.code == 1)
			{

				SqlDB db = new SqlDB();
				var dbUser = db.GetUserInfo();
				dbUser.autograph = signature;
				db.SetUserInfoDB(dbUser);

				MessagingCenter.Send<UserService, string>(this, "setresult_sign", "success");
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 保存性别
		/// </summary>
		/// <returns>The sex async.</returns>
		/// <param name="sex">Sex.</param>
		public async Task<bool> SaveSexAsync(int sex, bool forceRefresh = false)
		{
			// The tk token travels in the query string next to the sex value.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/setusersex?sex={sex}&token={tk}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}

			// Success stores the new value in the cached profile's sexuality field, then tells
			// subscribers of setresult_editinfopage.
			if (datas.code == 1)
			{

				SqlDB db = new SqlDB();
				var dbUser = db.GetUserInfo();
				dbUser = db.GetUserInfo();
				dbUser.sexuality = sex;
				db.SetUserInfoDB(dbUser);

				MessagingCenter.Send<UserService, string>(this, "setresult_editinfopage", "success");
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 巅峰技能资料
		/// </summary>
		/// <returns>The god desc async.</returns>
		/// <param name="hobbyid">Hobbyid.</param>
		/// <param name="desc">Desc.</param>
		public async Task<bool> SaveGodDescAsync(int hobbyid, string desc, int fromuserid, bool forceRefresh = false)
		{
			// Sends the description and the requester's ID for one skill; success is broadcast on
			// setresult_goddatum.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/auditdesc?hb_id={hobbyid}&desc={desc}&from_user_id={fromuserid}");

				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}
			if (datas.code == 1)
			{
				MessagingCenter.Send<UserService, string>(this, "setresult_goddatum", "success");
				return true;
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// Submits a whole skill application in one request. The image and voice URLs are encoded;
		/// the description and voice length are sent as given.
		/// </summary>
		public async Task<bool> SaveGodDescAllAsync(UserApplyAuditData applyData, int fromuserid, bool forceRefresh = false)
		{
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var tImg = HttpUtility.UrlEncode(applyData.hobby_imgurl);
				var tSound = HttpUtility.UrlEncode(applyData.hobby_voiceurl);

				Console.WriteLine("====================");

				Console.WriteLine($"user/auditinput?hb_id={applyData.hb_id}&hb_img={tImg}&hb_voice={tSound}&hb_desc={applyData.hobby_desc}&from_user_id={fromuserid}&hb_voice_length={applyData.hobby_voice_length}");
				var json = await client.GetStringAsync($"user/auditinput?hb_id={applyData.hb_id}&hb_img={tImg}&hb_voice={tSound}&hb_desc={applyData.hobby_desc}&from_user_id={fromuserid}&hb_voice_length={applyData.hobby_voice_length}");

				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}
			if (datas.code == 1)
			{
				MessagingCenter.Send<UserService, string>(this, "setresult_goddatum", "success");
				return true;
			}
			else
			{
				// On failure the server's msg is broadcast on the same message name as success, so
				// subscribers must compare the text against "success".
				MessagingCenter.Send<UserService, string>(this, "setresult_goddatum", datas.msg);
				return false;
			}
		}


		/// <summary>
		/// Same auditinput endpoint as SaveGodDescAllAsync, called with type=2 and without
		/// from_user_id.
		/// </summary>
		public async Task<bool> SaveGodImageAsync(UserApplyAuditData applyData, bool forceRefresh = false)
		{
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var tImg = HttpUtility.UrlEncode(applyData.hobby_imgurl);
				var tSound = HttpUtility.UrlEncode(applyData.hobby_voiceurl);

				// Both URLs are encoded so their own query characters do not split this request's
				// parameters.
				var json = await client.GetStringAsync($"user/auditinput?hb_id={applyData.hb_id}&hb_img={tImg}&hb_voice={tSound}&hb_desc={applyData.hobby_desc}&hb_voice_length={applyData.hobby_voice_length}&type=2");

				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}
			if (datas.code == 1)
			{
				MessagingCenter.Send<UserService, string>(this, "setresult_goddatum", "success");
				return true;
			}
			else
			{
				MessagingCenter.Send<UserService, string>(this, "setresult_goddatum", datas.msg);
				return false;
			}
		}


		/// <summary>
		/// 更新密码
		/// </summary>
		/// <returns>The password async.</returns>
		/// <param name="password">Password.</param>
		public async Task<bool> ChangePasswordAsync(string password, string code, bool forceRefresh = false)
		{
			// Both outcomes are broadcast, each on its own message name.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				// Only the password is URL-encoded; the code and tk are appended as they are.
				var json = await client.GetStringAsync("user/setpassword?" + "password=" + WebUtility.UrlEncode(password) + "&code=" + code + "&token=" + tk);
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}
			if (datas.code == 1)
			{
				MessagingCenter.Send<UserService, string>(this, "setpwd_success", "success");
				return true;
			}
			else
			{
				MessagingCenter.Send<UserService, string>(this, "setpwd_falied", "failed");
				return false;
			}
		}



		/// <summary>
		/// 重置新密码
		/// </summary>
		/// <returns>The password async.</returns>
		/// <param name="password">Password.</param>
		public async Task<bool> ChangeNewPasswordAsync(string mobile, string password, string code, bool forceRefresh = false)
		{
			// Resets a password by mobile and code. On success the integer data is broadcast on
			// setpwd_forget; failure only returns false.
			BaseInt datas = new BaseInt();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync("user/setnewpassword?" + "mobile=" + mobile + "&password=" + WebUtility.UrlEncode(password) + "&code=" + code + "&token=" + tk);
				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
			}
			if (datas.code == 1)
			{
				MessagingCenter.Send<UserService, int>(this, "setpwd_forget", datas.data);
				return true;
			}
			else
			{
				return false;
			}
		}




		/// <summary>
		/// 验证支付密码
		/// </summary>
		/// <returns>The password async.</returns>
		/// <param name="code">Code.</param>
		public async Task<bool> CheckPayCodeAsync(string code, bool forceRefresh = false)
		{
			// True only when the code is 1 and data is 1.
			BaseInt datas = new BaseInt();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/checkpaycode?code=" + code);
				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
			}
			if (datas.code == 1)
			{
				if (datas.data == 1)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// 修改手机号
		/// </summary>
		/// <returns>The mobile async.</returns>
		/// <param name="password">Password.</param>
		public async Task<bool> ChangeMobileAsync(string password, string code, bool forceRefresh = false)
		{
			// Success is broadcast on changemobile_upbindphone; failure only returns false.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync("user/changemobile?" + "password=" + WebUtility.UrlEncode(password) + "&code=" + code + "&token=" + tk);
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}
			if (datas.code == 1)
			{
				MessagingCenter.Send<UserService, string>(this, "changemobile_upbindphone", "success");
				return true;
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// 手机绑定手机号或微信
		/// </summary>
		/// <returns>The bind phone.</returns>
		/// <param name="code">Code.</param>
		/// <param name="weixinuid">Weixinuid.</param>
		/// <param name="type">Type.</param>
		public async Task<bool> setBindPhoneWeiXinAsync(string phone, string code, string weixinuid, int type, string process_id = "", string token = "", string authcode = "")
		{
			// Has no forceRefresh flag and runs whenever the network check passes. The device ID
			// and channel name come from the platform ICommonTools service.
			Base datas = new Base();

			if (IsConnected)
			{
				var uniqid = DependencyService.Get<ICommonTools>().GetUMID();
				var channel = DependencyService.Get<ICommonTools>().GetChannelName();
				var json = await client.GetStringAsync(
					$"user/updatemobileweixin?phone={phone}&code={code}&mp={weixinuid}&type={type}&uniq={uniqid}&channel={channel}&process_id={process_id}&token={token}&authcode={authcode}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}
			// If a verification process_id was used, its controller is closed 300 ms later on the
			// UI thread, whatever the bind result or connectivity.
			if (process_id != "")
			{
				Task.Delay(300).ContinueWith(t2 =>
				{
					// The delay's continuation usually runs on a thread-pool thread, so this check
					// normally falls through to BeginInvokeOnMainThread.
					if (MainThread.IsMainThread)
					{
						DependencyService.Get<IGeetestService>().ManualCloseGeetestController();
					}
					else
					{
						Device.BeginInvokeOnMainThread(() =>
						{
							DependencyService.Get<IGeetestService>().ManualCloseGeetestController();
						});
					}
				});
			}

			if (datas.code == 1)
			{
				var loginresult = datas.data;

				var userInfoData = loginresult.userinfo;
				// The returned session becomes current first, so the profile read below comes from
				// the newly selected user database.
				SetClientUserInfo(datas.data);


				// The bound user_name from the reply is written into the cached profile so local
				// views show the new account name.
				var dbUser = sqldb.GetUserInfo();
				dbUser.user_name = datas.data.userinfo.user_name;
				sqldb.SetUserInfoDB(dbUser);


				// A new UserService is created just to act as the sender; subscribers filter only
				// by the sender type.
				MessagingCenter.Send<UserService, string>(new UserService(), "setbind", "success");


				return true;
			}
			else
			{
				// -27 reports that the phone number is already registered. Other codes are sent as
				// fail plus the code, for example "fail (-5)".
				if (datas.code == -27)
				{
					MessagingCenter.Send<UserService, string>(new UserService(), "setbind", "手机号已被注册");
				}
				else
				{
					MessagingCenter.Send<UserService, string>(new UserService(), "setbind", "fail (" + datas.code + ")");
				}
				return false;
			}
		}

		/// <summary>
		/// 绑定手机号
		/// </summary>
		/// <returns>The bind phone wei xin async.</returns>
		/// <param name="phone">Phone.</param>
		/// <param name="weixinuid">Weixinuid.</param>
		/// <param name="type">Type.</param>
		/// <param name="forceRefresh">If set to <c>true</c> force refresh.</param>
		public async Task<bool> setBindPhoneWeiXinWpfAsync(string phone, string code, string weixinuid, int type, bool forceRefresh = false)
		{
			// WPF variant. It is gated by forceRefresh, sends no device or verification fields,
			// and reports on setloginbrowserbind.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/updatemobileweixin?phone={phone}&code={code}&mp={weixinuid}&type={type}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}

			if (datas.code == 1)
			{
				var loginresult = datas.data;

				var userInfoData = loginresult.userinfo;
				SetClientUserInfo(datas.data);
				MessagingCenter.Send<UserService, string>(this, "setloginbrowserbind", "success");

				return true;
			}
			else
			{
				if (datas.code == -27)
				{
					MessagingCenter.Send<UserService, string>(this, "setloginbrowserbind", "手机号已被注册");
				}
				else
				{
					MessagingCenter.Send<UserService, string>(this, "setloginbrowserbind", "fail (" + datas.code + ")");
				}
				return false;
			}
		}


		/// <summary>
		/// 发送注册验证码
		/// </summary>
		/// <returns>The code async.</returns>
		/// <param name="mobile">Mobile.</param>
		public async Task<bool> SendCodeAsync(string mobile, bool forceRefresh = false)
		{
			// Always requests type 1 and reports both outcomes to subscribers registered with
			// PhoneloginPage as sender.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync("user/sendmsg/type/1/mobile/" + mobile);
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}
			if (datas.code == 1)
			{
				MessagingCenter.Send<PhoneloginPage, string>(new PhoneloginPage(), "send", "success");
				return true;
			}
			else
			{
				MessagingCenter.Send<PhoneloginPage, string>(new PhoneloginPage(), "send", "fail");
				return false;
			}
		}


		/// <summary>
		/// A type 1 request that reports only through its return value. Request failures are logged
		/// and give false.
		/// </summary>
		public async Task<bool> SendCodeBAsync(string mobile, bool forceRefresh = false)
		{
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				try
				{
					var json = await client.GetStringAsync("user/sendmsg/type/1/mobile/" + mobile);
					datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
				}
				catch (Exception e)
				{
					Console.WriteLine(e.Message);
				}
			}
			if (datas.code == 1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// Returns true on code 1 and sends no messages.
		/// </summary>
		public async Task<bool> SendReCodeAsync(string mobile,int type, bool forceRefresh = false)
		{
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				userinfo = sqldb.GetUserInfo();

				string str = $"user/sendmsg/type/{type}/mobile/{mobile}";
				// The user ID is appended only for types 2, 3 and 4, and only when a cached
				// profile exists. For example, type 3 for user 42 requests
				// user/sendmsg/type/3/mobile/<mobile>/user_id/42.
				if (type == 2 || type == 3 || type == 4)
				{
					if (userinfo != null)
					{
						str += $"/user_id/{userinfo.user_id}";
					}
				}


				var json = await client.GetStringAsync(str);
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}
			if (datas.code == 1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 发送验证码
		/// </summary>
		/// <returns>The code async.</returns>
		/// <param name="mobile">Mobile.</param>
		public async Task<bool> SendCodeAsync(string mobile, int type, bool forceRefresh = false)
		{
			// Reads the cached profile each time, so the ID appended below always reflects the
			// current user.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				userinfo = sqldb.GetUserInfo();

				string str = $"user/sendmsg/type/{type}/mobile/{mobile}";
				// Types 2 to 6 and 8 carry the user ID when a cached profile exists. Types 1 and 7
				// never do.
				if (type == 2 || type == 3|| type==4 ||type==5||type==6||type==8) {
					if (userinfo != null)
					{
						str += $"/user_id/{userinfo.user_id}";
					}
					}


						var json = await client.GetStringAsync(str);
						datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}
			// Each type has its own success message. Type 8 has none and reports only through the
			// return value.
			if (datas.code == 1)
			{
				if (type == 1)
				{
					MessagingCenter.Send<PhoneloginPage, string>(new PhoneloginPage(), "send", "success");
				}
				if (type == 2)
				{
					MessagingCenter.Send<UserService, string>(this, "send_success_pwdchange", "success");
				}
				if (type == 3)
				{
					MessagingCenter.Send<UserService, string>(this, "send_msgsuccess", "sucess");
				}
				if (type == 4)
				{
					MessagingCenter.Send<UserService, string>(this, "send_upbindphone", "success");
				}
				if (type == 5)
				{
					MessagingCenter.Send<UserService, string>(this, "sendverifyphonecode", "success");
				}
				if (type == 6)
				{
					MessagingCenter.Send<UserService, string>(this, "send_withdraw", "success");
				}
				if (type == 7)
				{
					MessagingCenter.Send<UserService, int>(this, "send_forget", 1);
				}
				return true;
			}
			else
			{
				// Type 7 is the only type that also reports failure; it sends the server code in
				// place of the 1 sent on success.
				if (type == 7)
				{
					MessagingCenter.Send<UserService, int>(this, "send_forget", datas.code);
				}
				return false;
			}
		}

		/// <summary>
		/// 注册
		/// </summary>
		/// <returns>The register async.</returns>
		/// <param name="mobile">Mobile.</param>
		/// <param name="code">Code.</param>
		public async Task<int> RegisterCodeAsync(string mobile, string code, string process_id = "", string token = "", string authcode = "")
		{
			// Returns the server code, or the new model's default when offline.
			Base datas = new Base();
			BaseData result = new BaseData();
			if (IsConnected)
			{
				var uniqid = DependencyService.Get<ICommonTools>().GetUMID();
				var channel = DependencyService.Get<ICommonTools>().GetChannelName();
				// Empty optional arguments leave empty path segments, such as
				// /process_id//token//authcode/, which are sent that way.
				var json = await client.GetStringAsync(
					"user/register/type/1/mmq/" + mobile +
					"/code/" + code + $"/process_id/{process_id}/token/{token}/authcode/{authcode}/uniq/{uniqid}/channel/{channel}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));

				// A non-empty process_id means the request came through verification. Results then
				// go out on the login message, and the verification controller is closed 200 ms
				// later.
				if (process_id != "")
				{
					if (datas.code == 1)
					{
						var loginresult = datas.data;

						var userInfoData = loginresult.userinfo;

						// IsLogin always returns false, so this guard never returns early.
						if (IsLogin(loginresult.userid, loginresult.userinfo.user_name, "login", "Not_Login"))
						{
							return datas.code;
						}

						// The token, user ID and per-user database are stored before the success
						// message, so subscribers already see the new session.
						SetClientUserInfo(datas.data);

						MessagingCenter.Send<UserService, string>(this, "login", "success");
					}
					else
					{
						MessagingCenter.Send<UserService, string>(this, "login", "failed");
					}
					if (process_id != "")
					{
						Task.Delay(200).ContinueWith(t2 =>
						{
							if (MainThread.IsMainThread)
							{
								DependencyService.Get<IGeetestService>().ManualCloseGeetestController();
							}
							else
							{
								Device.BeginInvokeOnMainThread(() =>
								{
									DependencyService.Get<IGeetestService>().ManualCloseGeetestController();
								});
							}



						});
					}

					return datas.code;
				}
				else
				{
					// Without process_id the outcome goes to registermobile_verifytt, where -20 is
					// reported as banned.
					if (datas.code == 1)
					{
						var loginresult = datas.data;

						var userInfoData = loginresult.userinfo;

						if (IsLogin(loginresult.userid, loginresult.userinfo.user_name, "login", "Not_Login"))
						{
							return datas.code;
						}

						SetClientUserInfo(datas.data);

						MessagingCenter.Send<UserService, string>(this, "registermobile_verifytt", "success");
					}
					else
					{
						if (datas.code == -20)
						{
							MessagingCenter.Send<UserService, string>(this, "registermobile_verifytt", "banned");
						}
						else
						{
							MessagingCenter.Send<UserService, string>(this, "registermobile_verifytt", "failed");
						}
					}
				}
			}
			return datas.code;
		}
		/// <summary>
		/// Same flow and messages as RegisterCodeAsync, sent to the registermobile endpoint.
		/// </summary>
		public async Task<int> RegisterMobileCodeAsync(string mobile, string code, string process_id = "", string token = "", string authcode = "")
		{
			Base datas = new Base();
			BaseData result = new BaseData();
			if (IsConnected)
			{
				var uniqid = DependencyService.Get<ICommonTools>().GetUMID();
				var channel = DependencyService.Get<ICommonTools>().GetChannelName();
				var json = await client.GetStringAsync(
					"user/registermobile/type/1/mmq/" + mobile +
					"/code/" + code + $"/process_id/{process_id}/token/{token}/authcode/{authcode}/uniq/{uniqid}/channel/{channel}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));

				if (process_id != "")
				{
					if (datas.code == 1)
					{
						var loginresult = datas.data;

						var userInfoData = loginresult.userinfo;

						if (IsLogin(loginresult.userid, loginresult.userinfo.user_name, "login", "Not_Login"))
						{
							return datas.code;
						}

						SetClientUserInfo(datas.data);

						MessagingCenter.Send<UserService, string>(this, "login", "success");
					}
					else
					{
						MessagingCenter.Send<UserService, string>(this, "login", "failed");
					}
					if (process_id != "")
					{
						Task.Delay(200).ContinueWith(t2 =>
						{
							if (MainThread.IsMainThread)
							{
								DependencyService.Get<IGeetestService>().ManualCloseGeetestController();
							}
							else
							{
								Device.BeginInvokeOnMainThread(() =>
								{
									DependencyService.Get<IGeetestService>().ManualCloseGeetestController();
								});
							}



						});
					}

					return datas.code;
				}
				else
				{
					if (datas.code == 1)
					{
						var loginresult = datas.data;

						var userInfoData = loginresult.userinfo;

						if (IsLogin(loginresult.userid, loginresult.userinfo.user_name, "login", "Not_Login"))
						{
							return datas.code;
						}

						SetClientUserInfo(datas.data);

						MessagingCenter.Send<UserService, string>(this, "registermobile_verifytt", "success");
					}
					else
					{
						if (datas.code == -20)
						{
							MessagingCenter.Send<UserService, string>(this, "registermobile_verifytt", "banned");
						}
						else
						{
							MessagingCenter.Send<UserService, string>(this, "registermobile_verifytt", "failed");
						}
					}
				}
			}
			return datas.code;
		}

		/// <summary>
		/// Registration type 5, with uid, mail and nick placed as path segments.
		/// </summary>
		public async Task<int> RegisterAppleAsync(string uid, string mail, string nick, string process_id = "", string token = "", string authcode = "")
		{
			Base datas = new Base();
			BaseData result = new BaseData();
			if (IsConnected)
			{
				var uniqid = DependencyService.Get<ICommonTools>().GetUMID();
				var channel = DependencyService.Get<ICommonTools>().GetChannelName();
				var json = await client.GetStringAsync(
					"user/register/type/5/mmq/" + uid +
					"/mail/" + mail + "/nick/" + nick +
					$"/process_id/{process_id}/token/{token}/authcode/{authcode}/uniq/{uniqid}/channel/{channel}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));

				if (datas.code == 1)
				{
					// Userid -999 with code 1 is broadcast as -999 without storing a session. Any
					// other userid becomes the session and is broadcast as 1; a failed code is
					// broadcast as 0.
					if (datas.data.userid == -999)
					{
						MessagingCenter.Send<UserService, int>(this, "register_apple", -999);
					}
					else
					{
						SetClientUserInfo(datas.data);
						MessagingCenter.Send<UserService, int>(this, "register_apple", 1);
					}
				}
				else
				{
					MessagingCenter.Send<UserService, int>(this, "register_apple", 0);
				}
			}
			return datas.code;
		}


		/// <summary>
		/// 验证登陆
		/// </summary>
		/// <returns>The code async.</returns>
		/// <param name="mobile">Mobile.</param>
		/// <param name="code">Code.</param>
		public async Task<int> LoginCodeAsync(string mobile, string code, int type, bool forceRefresh = false)
		{
			// Unlike LoginCodeBAsync, the device ID is not in the path and there is no banned
			// case; the outcome is sent on the login message.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{//行動端不需要uid
				var uniqid = DependencyService.Get<ICommonTools>().GetUMID();
				var json = await client.GetStringAsync($"user/login/type/{type}/mmq/{mobile}/code/{code}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));

				if (datas.code == 1)
				{
					var loginresult = datas.data;

					var userInfoData = loginresult.userinfo;
					SetClientUserInfo(datas.data);


					MessagingCenter.Send<UserService, string>(this, "login", "success");
				}
				else
				{
					MessagingCenter.Send<UserService, string>(this, "login", "failed");
				}
			}
			return datas.code;
		}


		/// <summary>
		/// Runs whenever the network check passes.
		/// </summary>
		public async Task<int> LoginCodeBAsync(string mobile, string code, int type)
		{
			Base datas = new Base();

			if (IsConnected)
			{
				var uniqid = DependencyService.Get<ICommonTools>().GetUMID();
				var json = await client.GetStringAsync($"user/login/type/{type}/mmq/{mobile}/code/{code}/uniq/{uniqid}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));

				if (datas.code == 1)
				{
					var loginresult = datas.data;

					var userInfoData = loginresult.userinfo;
					if (IsLogin(loginresult.userid, loginresult.userinfo.user_name, "login", "Not_Login"))
					{
						return datas.code;
					}

					SetClientUserInfo(datas.data);

					MessagingCenter.Send<UserService, string>(this, "login", "success");
				}
				else
				{
					// -20 goes to registermobile_verifytt as banned. Any other failure code is
					// sent as text on the login message, for example "-3", so subscribers can tell
					// it from "success".
					if (datas.code == -20)
					{
						MessagingCenter.Send<UserService, string>(this, "registermobile_verifytt", "banned");
					}
					else
					{
						MessagingCenter.Send<UserService, string>(this, "login", datas.code.ToString());
					}
				}
			}
			return datas.code;
		}


		/// <summary>
		/// 获取用户实名信息
		/// </summary>
		/// <returns>The user weixin async.</returns>
		public async Task<int> GetUserWeixinAsync(bool forceRefresh = false)
		{
			// Success and failure share the message name getbasebind but carry different argument
			// types, UserBaseData and string. MessagingCenter keys subscriptions on argument type
			// too, so each reaches a different subscriber.
			UserBase datas = new UserBase();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/getuseridcard");
				Console.WriteLine($"user/getuseridcard");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserBase>(json));

				if (datas.code == 1)
				{
					var items = datas.data;
					MessagingCenter.Send<UserService, UserBaseData>(this, "getbasebind", items);
				}
				else
				{
					MessagingCenter.Send<UserService, string>(this, "getbasebind", "failed");
				}
			}
			return datas.code;
		}


		/// <summary>
		/// Returns the data on success and null otherwise, including when the request is skipped.
		/// </summary>
		public async Task<UserBaseData> GetUserIdWeixinAsync(bool forceRefresh = false)
		{
			UserBase datas = new UserBase();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/getuseridcard");
				Console.WriteLine($"user/getuseridcard");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserBase>(json));

				if (datas.code == 1)
				{
					var items = datas.data;
					MessagingCenter.Send<UserService, UserBaseData>(this, "getbase_bindaccount", items);
					return items;
				}
				else
				{
					// A failure is broadcast with a new BindAccountPage as sender, unlike the
					// UserService sender used on success.
					MessagingCenter.Send<BindAccountPage, string>(new BindAccountPage(), "getbase", "failed");
				}
			}
			return null;
		}


		/// <summary>
		/// 获取用户实名信息
		/// </summary>
		/// <returns>The user weixin async.</returns>
		public async Task<int> GetUserIdCardAsync(bool forceRefresh = false)
		{
			// Same request as GetUserWeixinAsync. Success is broadcast on getbase_bindidsuc;
			// failure goes to BindIDsucPage subscribers.
			UserBase datas = new UserBase();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/getuseridcard");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserBase>(json));

				if (datas.code == 1)
				{
					var items = datas.data;
					MessagingCenter.Send<UserService, UserBaseData>(this, "getbase_bindidsuc", items);
				}
				else
				{
					MessagingCenter.Send<BindIDsucPage, string>(new BindIDsucPage(), "getbase", "failed");
				}
			}
			return datas.code;
		}


		/// <summary>
		/// 获取用户身份证信息
		/// </summary>
		/// <returns>The user weixin async.</returns>
		public async Task<int> GetUserIdentityCardAsync(bool forceRefresh = false)
		{
			// Reads the identity record from user/getUserIdentitycard. On failure it uses the same
			// BindIDsucPage getbase message as GetUserIdCardAsync.
			UserBaseIdentity datas = new UserBaseIdentity();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/getUserIdentitycard");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserBaseIdentity>(json));

				if (datas.code == 1)
				{
					var items = datas.data;
					MessagingCenter.Send<UserService, UserIDData>(this, "getbase_Identity", items);
				}
				else
				{
					MessagingCenter.Send<BindIDsucPage, string>(new BindIDsucPage(), "getbase", "failed");
				}
			}
			return datas.code;
		}


		/// <summary>
		/// 微信
		/// </summary>
		/// <returns>The chat async.</returns>
		/// <param name="wexincode">Wexincode.</param>
		public async Task<int> WeChatAsync(string wexincode, bool forceRefresh = false)
		{
			// Exchanges a WeChat authorization code. For a code 1 reply, the userid field selects
			// the outcome.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var uid = DependencyService.Get<ICommonTools>().GetUMID();
				var channel = DependencyService.Get<ICommonTools>().GetChannelName();
				var json = await client.GetStringAsync("user/weixinreg/code/" + wexincode + "/uniq/" + uid + "/channel/" + channel);
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}

			BaseData result = new BaseData();
			if (datas.code == 1)
			{
				// Userid -999 stores the returned token in Settings.WeiXinUid for a later bind
				// request and sends gobind, without creating a session.
				if (datas.data.userid == -999)
				{

					Settings.WeiXinUid = datas.data.token;
					MessagingCenter.Send<LoginBPage, string>(new LoginBPage(), "weixin", "gobind");
				}
				else if (datas.data.userid == -20)
				{
					MessagingCenter.Send<UserService, string>(this, "registermobile_verifytt", "banned");
				}
				else if (datas.data.userid == -23)
				{
					MessagingCenter.Send<UserService, string>(this, "registeweixin_verifytt", "errorcode");
				}
				else
				{
					// Any other userid becomes the session. An empty user_name still routes to
					// gobind; otherwise the reply is gomain.
					UserInfoData uif = datas.data.userinfo;
					SetClientUserInfo(datas.data);
					if (uif.user_name == null || uif.user_name.Length == 0)
					{
						MessagingCenter.Send<LoginBPage, string>(new LoginBPage(), "weixin", "gobind");
					}
					else
					{
						MessagingCenter.Send<LoginBPage, string>(new LoginBPage(), "weixin", "gomain");
					}
				}
			}
			return datas.code;
		}

		/// <summary>
		/// WPF variant with no device fields. For -999 it only stores the token and sends nothing,
		/// so the caller must read the returned code and Settings.WeiXinUid.
		/// </summary>
		public async Task<int> WeChatWpfAsync(string wexincode, bool forceRefresh = false)
		{
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync("user/weixinregwpf/code/" + wexincode);
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}

			BaseData result = new BaseData();
			if (datas.code == 1)
			{
				if (datas.data.userid == -999)
				{
					Settings.WeiXinUid = datas.data.token;
				}
				else if (datas.data.userid == -20)
				{
					MessagingCenter.Send<UserService, string>(this, "registermobile_verifytt", "banned");
				}
				else
				{
					UserInfoData uif = datas.data.userinfo;
					SetClientUserInfo(datas.data);
				}
			}
			return datas.code;
		}


		/// <summary>
		/// A successful bind always stores the returned session. An empty user_name routes to
		/// BindAccountPage; otherwise MyPage gets login success.
		/// </summary>
		public async Task<int> WeChatBindingAsync(string wexincode, bool forceRefresh = false)
		{
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync("user/weixinbind/code/" + wexincode);
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}

			BaseData result = new BaseData();
			if (datas.code == 1)
			{
				UserInfoData uif = datas.data.userinfo;
				SetClientUserInfo(datas.data);
				if (string.IsNullOrEmpty(uif.user_name))
				{

					MessagingCenter.Send<BindAccountPage, string>(new BindAccountPage(), "weixinbind", "success");
				}
				else
				{
					MessagingCenter.Send<MyPage, string>(new MyPage(), "login", "success");
				}
			}
			return datas.code;
		}

		/// <summary>
		/// QQ登陆
		/// </summary>
		/// <returns>The chat async.</returns>
		/// <param name="qqcode">OpenID.</param>
		public async Task<int> QQAsync(string qqcode, bool forceRefresh = false)
		{
			// Exchanges a QQ code; the device ID and channel name are sent as in WeChatAsync.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var uid = DependencyService.Get<ICommonTools>().GetUMID();
				var channel = DependencyService.Get<ICommonTools>().GetChannelName();
				var json = await client.GetStringAsync("user/qqreg/code/" + qqcode + "/uniq/" + uid + "/channel/" + channel);
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}

			BaseData result = new BaseData();
			// -20 is kept out of the success branch and handled below. That check tests data for
			// null because a failed reply may come without data.
			if (datas.code == 1 && datas.data.userid != -20)
			{
				if (datas.data.userid == -999)
				{
					// The returned token is kept in Settings.QQUid for the later bind step, and no
					// session is created.
					Settings.QQUid = datas.data.token;
					MessagingCenter.Send<UserService, string>(this, "qq", "gobind");
				}
				else
				{
					UserInfoData uif = datas.data.userinfo;
					SetClientUserInfo(datas.data);
					if (uif.user_name == null || uif.user_name.Length == 0)
					{
						MessagingCenter.Send<UserService, string>(this, "qq", "gobind");
					}
					else
					{
						MessagingCenter.Send<UserService, string>(this, "qq", "gomain");
					}
				}
			}
			else if (datas.data != null && datas.data.userid == -20)
			{
				MessagingCenter.Send<UserService, string>(this, "registermobile_verifytt", "banned");
			}

			return datas.code;
		}

		/// <summary>
		/// QQ绑定
		/// </summary>
		/// <returns>The bind phone.</returns>
		/// <param name="qqcode">Qqcode.</param>
		public async Task<int> QQBindingAsync(string qqcode, bool forceRefresh = false)
		{
			// user_name must not be null here, because its Length is read directly.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync("user/qqbind/code/" + qqcode);
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}

			BaseData result = new BaseData();
			if (datas.code == 1)
			{
				UserInfoData uif = datas.data.userinfo;
				SetClientUserInfo(datas.data);
				// A non-empty name reports qqbind success; an empty one sends login success to
				// MyPage. A failed code forwards the server's msg on qqbind.
				if (uif.user_name.Length != 0)
				{
					MessagingCenter.Send<BindAccountPage, string>(new BindAccountPage(), "qqbind", "success");
				}
				else
				{
					MessagingCenter.Send<MyPage, string>(new MyPage(), "login", "success");
				}
			}
			else
			{
				MessagingCenter.Send<BindAccountPage, string>(new BindAccountPage(), "qqbind", datas.msg);
			}
			return datas.code;
		}



		/// <summary>
		/// 设置密码
		/// </summary>
		/// <returns>The password async.</returns>
		/// <param name="userid">Userid.</param>
		/// <param name="password">Password.</param>
		/// <param name="code">Code.</param>
		public async Task<int> SetPasswordAsync(int userid, string password, string code, bool forceRefresh = false)
		{
			// Returns the raw code only; it sends no messages and changes nothing locally.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/setpassword/userid/{userid}/password/{password}/code/{code}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}

			return datas.code;
		}

		/// <summary>
		/// 重置密码
		/// </summary>
		/// <returns>The password async.</returns>
		/// <param name="userid">Userid.</param>
		/// <param name="password">Password.</param>
		/// <param name="newpassword">Newpassword.</param>
		public async Task<int> ResetPasswordAsync(int userid, string password, string newpassword, bool forceRefresh = false)
		{
			// Both passwords go in the path under the same segment name, password, old one first.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/resetpassword/userid/{userid}/password/{password}/password/{newpassword}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}

			return datas.code;
		}

		/// <summary>
		/// 是否设置过密码
		/// </summary>
		/// <returns>The ispassword async.</returns>
		/// <param name="userid">Userid.</param>
		public async Task<int> IssetPasswordAsync(int userid, bool forceRefresh = false)
		{
			// The answer is carried in the code itself, which is returned unchanged.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/issetpassword/userid/{userid}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}
			return datas.code;
		}



		/// <summary>
		/// 获取用户信息
		/// </summary>
		/// <returns>The user info by user I.</returns>
		/// <param name="userid">User I.</param>
		public async Task<UserInfoData> GetUserInfoByUserIDAsync(int userid, bool forceRefresh = false)
		{
			// Unlike GetToUserInfoAsync, this puts the user ID in the path and does not cache the
			// result.
			UserInfoData items = new UserInfoData();
			UserInfo datas = new UserInfo();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/getuserinfo/userid/{userid}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserInfo>(json));
			}
			if (datas.code == 1)
			{
				items = datas.data;
			}

			return items;
		}

		/// <summary>
		/// 获取关注列表
		/// </summary>
		/// <returns>The user focus async.</returns>
		public async Task<IEnumerable<Focus>> GetUserFocusAsync(int pageindex, int pagesize, bool forceRefresh = false)
		{
			// pageindex and pagesize are passed through as path segments; the server does the
			// paging.
			IEnumerable<Focus> items = new List<Focus>();
			FocusList datas = new FocusList();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/getuserfocus/pageindex/{pageindex}/pagesize/{pagesize}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<FocusList>(json));
			}

			if (datas.code == 1)
			{
				items = datas.data;
			}

			return items;
		}

		/// <summary>
		/// 获取粉丝列表
		/// </summary>
		/// <returns>The user focus async.</returns>
		public async Task<IEnumerable<Fans>> GetUserFansAsync(int pageindex, int pagesize, bool forceRefresh = false)
		{
			// Same paging scheme as GetUserFocusAsync, for the fan list.
			IEnumerable<Fans> items = new List<Fans>();
			FansList datas = new FansList();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/getuserfans/pageindex/{pageindex}/pagesize/{pagesize}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<FansList>(json));
			}

			if (datas.code == 1)
			{
				items = datas.data;
			}

			return items;
		}


		/// <summary>
		/// 关注发送消息
		/// </summary>
		/// <returns>The focus message async.</returns>
		/// <param name="forceRefresh">If set to <c>true</c> force refresh.</param>
		public async Task<bool> SendFocusMessageAsync(string userids, bool forceRefresh = false)
		{
			// userids is appended as one path segment, as given. Only the code of the FocusList
			// reply is read.
			FocusList datas = new FocusList();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync("user/sendfocusmessage/userids/" + userids);
				datas = await Task.Run(() => JsonConvert.DeserializeObject<FocusList>(json));
			}

			if (datas.code == 1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// 获取技能信息
		/// </summary>
		/// <returns>The user hobby async.</returns>
		/// <param name="hobbyid">Hobbyid.</param>
		public async Task<UserHobbyData> GetUserHobbyMainAsync(int hobbyid, bool forceRefresh = false)
		{
			// Returns an empty UserHobbyData unless the request succeeds.
			UserHobbyData items = new UserHobbyData();
			UserHobby datas = new UserHobby();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/getuserhobbymain?hb_id={hobbyid}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserHobby>(json));
			}

			if (datas.code == 1)
			{
				items = datas.data;
			}

			return items;
		}

		/// <summary>
		/// 获取打赏审核列表
		/// </summary>
		/// <returns>The gift list async.</returns>
		public async Task<List<UserAuditData>> GetUserAuditAsync(bool forceRefresh = false)
		{
			// Returns an empty list unless the request succeeds.
			List<UserAuditData> items = new List<UserAuditData>();
			UserAudit datas = new UserAudit();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync("user/getuseraudit");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserAudit>(json));
			}

			if (datas.code == 1)
			{
				items = datas.data;
			}

			return items;
		}

		/// <summary>
		/// 余额
		/// </summary>
		/// <returns>The user data async.</returns>
		public async Task<UserDataData> GetUserDataAsync(bool forceRefresh = false)
		{
			// The only wallet reader here that checks for session expiry and broadcasts getdata.
			// It returns an empty UserDataData when skipped or unsuccessful.
			UserData datas = new UserData();
			UserDataData udd = new UserDataData();
			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync("user/getuserdata");
				// Runs before parsing, so an expired session logs out even though the data below
				// may still be returned.
				CheckLoginExpire(json);
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserData>(json));
				if (datas.code == 1)
				{
					udd = datas.data;
					MessagingCenter.Send<UserService, UserDataData>(this, "getdata", udd);
				}
			}
			return udd;
		}


		/// <summary>
		/// 余额
		/// </summary>
		/// <returns>The user data async.</returns>
		public async Task<UserDataData> GetUserSimpleDataAsync(int user_id, bool forceRefresh = false)
		{
			// Reads another user's data; it neither broadcasts nor checks for expiry.
			UserData datas = new UserData();
			UserDataData udd = new UserDataData();
			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/getuserdata?user_id={user_id}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserData>(json));
				if (datas.code == 1)
				{
					udd = datas.data;
				}
			}
			return udd;
		}
		/// <summary>
		/// 余额
		/// </summary>
		/// <returns>The user data async.</returns>
		public async Task<UserDataData> GetUserMoneyDataAsync(bool forceRefresh = false)
		{
			// Same endpoint as GetUserDataAsync, with no broadcast and no expiry check.
			UserData datas = new UserData();
			UserDataData udd = new UserDataData();
			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync("user/getuserdata");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserData>(json));
				if (datas.code == 1)
				{
					udd = datas.data;
				}
			}
			return udd;
		}

		/// <summary>
		/// 余额
		/// </summary>
		/// <returns>The user data async.</returns>
		public async Task<UserDataData> GetUserWalletAsync(bool forceRefresh = false)
		{
			// Broadcasts getdata on success.
			UserData datas = new UserData();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync("user/getuserdata");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserData>(json));
				if (datas.code == 1)
				{
					var items = datas.data;
					MessagingCenter.Send<UserService, UserDataData>(this, "getdata", items);
				}
			}
			// Returns datas.data whatever the code, so a skipped or failed request yields the
			// model's own value, not an empty UserDataData.
			return datas.data;
		}

		/// <summary>
		/// 获取用户账单
		/// </summary>
		/// <returns>The user bill async.</returns>
		public async Task<List<UserBillData>> GetUserBillAsync(bool forceRefresh = false)
		{
			// A call with no arguments, or with only a bool, resolves to this overload rather than
			// the one taking a type.
			List<UserBillData> items = new List<UserBillData>();
			UserBill datas = new UserBill();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync("user/getuserbill");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserBill>(json));
			}

			if (datas.code == 1)
			{
				items = datas.data;
			}

			return items;
		}

		/// <summary>
		/// 获取用户账单
		/// </summary>
		/// <returns>The user bill async.</returns>
		public async Task<List<UserBillData>> GetUserBillAsync(int type = 0, bool forceRefresh = false)
		{
			// Type 0 is sent explicitly as type=0.
			List<UserBillData> items = new List<UserBillData>();
			UserBill datas = new UserBill();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/getuserbill?type={type}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserBill>(json));
			}

			if (datas.code == 1)
			{
				items = datas.data;
			}

			return items;
		}


		/// <summary>
		/// 获取用户账单
		/// </summary>
		/// <returns>The user bill async.</returns>
		public async Task<List<UserBillData>> GetUserBillpageAsync(int type = 0, int pagenum = 0, bool forceRefresh = false, int pagesize = 100)
		{
			// pagesize defaults to 100 and comes after forceRefresh, so a caller wanting another
			// size must also pass forceRefresh.
			List<UserBillData> items = new List<UserBillData>();
			UserBill datas = new UserBill();

			if (forceRefresh && IsConnected)
			{
				Console.WriteLine($"user/getuserbill?type={type}&pageindex={pagenum}&pagesize={pagesize}");
				var json = await client.GetStringAsync($"user/getuserbill?type={type}&pageindex={pagenum}&pagesize={pagesize}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserBill>(json));
			}

			if (datas.code == 1)
			{
				items = datas.data;
			}

			return items;
		}


		/// <summary>
		/// 获取用户账单盈利
		/// </summary>
		/// <returns>The user bill async.</returns>
		public async Task<List<UserBillData>> GetUserBillEarnpageAsync(int type = 0, int pagenum = 0, int pagesize = 8, bool forceRefresh = false)
		{
			// Uses the getuserbillearn endpoint. Here pagesize comes before forceRefresh and
			// defaults to 8.
			List<UserBillData> items = new List<UserBillData>();
			UserBill datas = new UserBill();

			if (forceRefresh && IsConnected)
			{
				Console.WriteLine($"user/getuserbillearn?type={type}&pageindex={pagenum}&pagesize={pagesize}");
				var json = await client.GetStringAsync($"user/getuserbillearn?type={type}&pageindex={pagenum}&pagesize={pagesize}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserBill>(json));
			}

			if (datas.code == 1)
			{
				items = datas.data;
			}

			return items;
		}




		/// <summary>
		/// 获取用户账单
		/// </summary>
		/// <returns>The user bill async.</returns>
		public async Task<List<UserMoneyData>> GetUserMoneyAsync(int type, int pagenum = 0, bool forceRefresh = false, int pagesize = 30)
		{
			// Withdrawal records, paged by the server, 30 per page by default.
			List<UserMoneyData> items = new List<UserMoneyData>();
			UserMoney datas = new UserMoney();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/getuserwithdraw?pageindex={pagenum}&type={type}&pagesize={pagesize}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserMoney>(json));
			}

			if (datas.code == 1)
			{
				items = datas.data;
			}

			return items;
		}

		/// <summary>
		/// 获取用户头像框
		/// </summary>
		/// <returns></returns>
		public async Task<UserFrameType> GetUserFrameAsync(bool forceRefresh = false)
		{
			// Returns an empty UserFrameType unless the request succeeds.
			UserFrameType items = new UserFrameType();
			UserFrame datas = new UserFrame();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync("user/getframes");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserFrame>(json));
			}

			if (datas.code == 1)
			{
				items = datas.data;
			}

			return items;
		}

		/// <summary>
		/// 设置用户头像框
		/// </summary>
		/// <returns></returns>
		public async Task<bool> SaveHeadFrameAsync(string frameurl, bool forceRefresh = false)
		{
			// The frame URL is appended as given.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync("user/setheadframe?frameurl=" + frameurl);
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}

			if (datas.code == 1)
			{
				// On success the cached profile's head_frame is updated so local views match. Both
				// outcomes are broadcast.
				SqlDB db = new SqlDB();
				var dbUser = db.GetUserInfo();
				dbUser.head_frame = frameurl;
				db.SetUserInfoDB(dbUser);
				MessagingCenter.Send<UserService, string>(this, "setheadframeresult", "success");
				return true;
			}
			else
			{
				MessagingCenter.Send<UserService, string>(this, "setheadframeresult", "failed");
				return false;
			}
		}

		/// <summary>
		/// 设置用户名片框
		/// </summary>
		/// <returns></returns>
		public async Task<bool> SaveCardFrameAsync(string frameurl, bool forceRefresh = false)
		{
			// Same pattern as SaveHeadFrameAsync, updating card_frame and reporting "fail" rather
			// than "failed".
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync("user/setcardframe?frameurl=" + frameurl);
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}

			if (datas.code == 1)
			{
				SqlDB db = new SqlDB();
				var dbUser = db.GetUserInfo();
				dbUser.card_frame = frameurl;
				db.SetUserInfoDB(dbUser);
				MessagingCenter.Send<UserService, string>(this, "setcardframeresult", "success");
				return true;
			}
			else
			{
				MessagingCenter.Send<UserService, string>(this, "setcardframeresult", "fail");
				return false;
			}
		}

		/// <summary>
		/// 设置用户进场框
		/// </summary>
		/// <returns></returns>
		public async Task<bool> SaveEnterFrameAsync(string frameurl, bool forceRefresh = false)
		{
			// Same pattern for the entry frame, stored in enter_frame.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync("user/setenterframe?frameurl=" + frameurl);
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}

			if (datas.code == 1)
			{
				SqlDB db = new SqlDB();
				var dbUser = db.GetUserInfo();
				dbUser.enter_frame = frameurl;
				db.SetUserInfoDB(dbUser);
				MessagingCenter.Send<UserService, string>(this, "setenterframeresult", "success");
				return true;
			}
			else
			{
				MessagingCenter.Send<UserService, string>(this, "setenterframeresult", "fail");

				return false;
			}
		}

		/// <summary>
		/// 设置用户弹窗框
		/// </summary>
		/// <returns></returns>
		public async Task<bool> SavePopFrameAsync(string frameurl, bool forceRefresh = false)
		{
			// Same request pattern for the pop frame.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync("user/setpopframe?frameurl=" + frameurl);
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}

			if (datas.code == 1)
			{
				SqlDB db = new SqlDB();
				// Unlike the other frame setters, success reads the cached profile but stores no
				// pop-frame value.
				db.GetUserInfo();

				MessagingCenter.Send<UserService, string>(this, "setpopframeresult", "success");
				return true;
			}
			else
			{
				MessagingCenter.Send<UserService, string>(this, "setpopframeresult", "fail");


				return false;
			}
		}

		/// <summary>
		/// 获取会员信息
		/// </summary>
		/// <returns>The user vip async.</returns>
		public async Task<UserVipData> GetUserVipAsync(bool forceRefresh = false)
		{
			// Overload of GetUserVipAsync taking only a bool. It returns the full VIP data and
			// broadcasts getvip on success.
			UserVipData items = new UserVipData();
			UserVip datas = new UserVip();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync("user/getuservipdata");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserVip>(json));
			}

			if (datas.code == 1)
			{
				items = datas.data;
				MessagingCenter.Send<UserService, UserVipData>(this, "getvip", items);
			}

			return items;
		}

		/// <summary>
		/// 获取用户关于
		/// </summary>
		/// <returns>The user vip async.</returns>
		public async Task<UserAboutData> GetUserAboutAsync(int user_id, bool forceRefresh = false)
		{
			// Fetches another user's about data.
			UserAboutData items = new UserAboutData();
			UserAbout datas = new UserAbout();

			if (forceRefresh && IsConnected)
			{
				// Failures are swallowed, but the expiry check still runs first. Success is
				// broadcast to subscribers registered with MyVipPage as sender.
				try
				{
					var json = await client.GetStringAsync($"user/getuserabout?user_id={user_id}");

					CheckLoginExpire(json);

					datas = await Task.Run(() => JsonConvert.DeserializeObject<UserAbout>(json));
				}
				catch (Exception ex)
				{

				}
			}
			if (datas.code == 1)
			{
				items = datas.data;
				MessagingCenter.Send<MyVipPage, UserAboutData>(new MyVipPage(), "getvip", items);
			}

			return items;
		}

		/// <summary>
		/// Calls the same endpoint as SaveUserFocusAsync. The data is passed through on success,
		/// and 0 otherwise.
		/// </summary>
		public async Task<int> SaveCancelUserFocusAsync(int to_user_id, bool forceRefresh = false)
		{
			BaseInt datas = new BaseInt();
			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/setuserfocus?to_user_id={to_user_id}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
			}

			if (datas.code == 1)
			{
				return datas.data;
			}
			return 0;
		}

		/// <summary>
		/// Returns the data on success and 0 otherwise, so 0 cannot be told apart from failure.
		/// </summary>
		public async Task<int> SaveUserFocusAsync(int to_user_id, bool forceRefresh = false)
		{
			BaseInt datas = new BaseInt();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/setuserfocus?to_user_id={to_user_id}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
			}

			if (datas.code == 1)
			{
				return datas.data;
			}
			return 0;
		}


		/// <summary>
		/// 登陆或注册或取得用户信息成功后统一调用
		/// </summary>
		/// <returns>The user info async.</returns>
		/// <param name="data">Data.</param>
		private void SetClientUserInfo(BaseData data)
		{


			// Keyboard and screen measurements are captured first and written back after the
			// database switch and login write, so they carry over into the new session.
			var KeyboardHeight = Settings.KeyBoardHeight;
			var KeyboardHeightOffset = Settings.KeyBoardHeightOffset;
			var ScreenBoundHeight = Settings.ScreenBoundHeight;
			UserInfoData userdata = data.userinfo;
			// The new token is stored here, but this instance's HttpClient keeps the header built
			// in its constructor; a new UserService picks the token up.
			Settings.AccessToken = data.token;
			// Clears the system and enjoy room markers so no room from an earlier session is
			// assumed. The lobby and customer-service markers are left unchanged.
			Settings.HasSystemRoom = 0;
			Settings.HasEnjoyRoom = 0;


			// Set before the path is derived, because the database path below is built from this
			// ID.
			Settings.LoginUserID = data.userid;
			// The database is switched before any write, so the profile, login and settings below
			// all land in this user's own file.
			var path = SqlDB.UserDbPath(Settings.LoginUserID);
			this.sqldb.SetNewDBpath(path);
			sqldb.SetUserInfo(userdata);

			//设置用户登陆账户和密码
			sqldb.SetUserLogin(data.userid, data.token, data.xgtoken);
			// Restores the values saved above.
			Settings.KeyBoardHeight = KeyboardHeight;
			Settings.KeyBoardHeightOffset = KeyboardHeightOffset;
			Settings.ScreenBoundHeight = ScreenBoundHeight;

			var setting = sqldb.GetUserSetting(data.userid);
			// Stored notification settings map 1 to true and anything else to false. With no
			// stored row, all three default to on.
			if (setting != null)
			{
				Settings.IsPlaySound = setting.msg_sound == 1 ? true : false;
				Settings.IsPlayVibrate = setting.msg_vibration == 1 ? true : false;
				Settings.IsPlayOrderSoundVibrate = setting.msg_chat_notify == 1 ? true : false;
			}
			else
			{
				Settings.IsPlaySound = true;
				Settings.IsPlayVibrate = true;
				Settings.IsPlayOrderSoundVibrate = true;
			}
			// If no settings table exists, one is created with auto-login, auto-start and both
			// prompts on and close-main-page off, then saved under this user's ID.
			var settingall = sqldb.GetSettingTable(data.userid);
			if (settingall != null)
			{
				Settings.WPFChatMessagePrompting = settingall.IsNewMessageSoundWarn;
				Settings.WPFOrderMessagePrompting = settingall.IsOrderPush;
			}
			else
			{
				settingall = new SettingTable();
				settingall.IsAutoLoginApp = true;
				settingall.IsAutoStartUpApp = true;
				settingall.IsCloseMainPage = false;
				Settings.WPFChatMessagePrompting = settingall.IsNewMessageSoundWarn = true;
				Settings.WPFOrderMessagePrompting = settingall.IsOrderPush = true;
				settingall.ID = data.userid;

				sqldb.SetSettingTable(settingall, data.userid);
			}
			// Push registration runs last, once the token and database are in place.
			App.SetupXGPush();
		}

		/// <summary>
		/// 保存用户编辑技能信息
		/// </summary>
		/// <returns>The edit skills async.</returns>
		/// <param name="hobby_id">Hobby identifier.</param>
		/// <param name="hobby_price">Hobby price.</param>
		/// <param name="forceRefresh">If set to <c>true</c> force refresh.</param>
		public async Task<int> SaveEditSkillsAsync(int hobby_id, string hobby_desc, int hobby_price, string hobby_voice, int hobby_voice_length, string hobby_img, string start_hour, string stop_hour, bool forceRefresh = false)
		{
			// Returns the server's integer data on success, or 0 otherwise.
			BaseInt datas = new BaseInt();

			if (forceRefresh && IsConnected)
			{
				Console.WriteLine($"user/edituserskill?hobby_id={hobby_id}&hobby_desc={hobby_desc}&hobby_price={hobby_price}&hobby_voice={hobby_voice}&hobby_voice_length={hobby_voice_length}&hobby_img={hobby_img}&start_hour={start_hour}&stop_hour={stop_hour}");
				var json = await client.GetStringAsync($"user/edituserskill?hobby_id={hobby_id}&hobby_desc={hobby_desc}&hobby_price={hobby_price}&hobby_voice={hobby_voice}&hobby_voice_length={hobby_voice_length}&hobby_img={hobby_img}&start_hour={start_hour}&stop_hour={stop_hour}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
			}
			if (datas.code == 1)
			{
				// The same value is broadcast to EditSkillsPage subscribers on seteditresult
				// before being returned.
				MessagingCenter.Send<EditSkillsPage, int>(new EditSkillsPage(), "seteditresult", datas.data);
				return datas.data;
			}
			else
			{
				return 0;
			}
		}


		/// <summary>
		/// 保存用户编辑技能开关
		/// </summary>
		/// <returns>The edit skills async.</returns>
		/// <param name="hobby_id">Hobby identifier.</param>
		/// <param name="isavailable">Isavailable.</param>
		/// <param name="forceRefresh">If set to <c>true</c> force refresh.</param>
		public async Task<bool> SaveEditSkillsSwitchAsync(int hobby_id, int isavailable, bool forceRefresh = false)
		{
			// Same request as ChangeSkillSwitchAsync, but success is reported on setisonresult.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/edituserskillswitch?hobby_id={hobby_id}&isavailable={isavailable}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}
			if (datas.code == 1)
			{
				MessagingCenter.Send<EditSkillsPage, string>(new EditSkillsPage(), "setisonresult", "success");
				return true;
			}
			else
			{
				return false;
			}
		}

		//拉黑设置开关
		public async Task<bool> UpdateBlacklistSwitchAsync(int to_user_id, int ison, bool forceRefresh = false)
		{
			// Changes the block setting for one user on the server, then mirrors it locally.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/editblackswitch?to_user_id={to_user_id}&ison={ison}");
				System.Console.WriteLine($"user/editblackswitch?to_user_id={to_user_id}&ison={ison}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}
			if (datas.code == 1)
			{
				SqlDB db = new SqlDB();
				// ison 1 stores IsBlack true; any other value stores false.
				db.SetOrUpdateBlackTableMethod(new SetBlackTable() { user_id = to_user_id, IsBlack = ison == 1 ? true : false }, false);
				return true;
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// 获取个人主页用户技能详细信息
		/// </summary>
		/// <returns>The user hobby detail value async.</returns>
		public async Task<List<UserHobbyValueData>> GetUserHobbyDetailValueAsync(int hobby_id = 0, bool forceRefresh = false)
		{
			// A hobby_id of 0 or less requests the path without an ID.
			List<UserHobbyValueData> items = new List<UserHobbyValueData>();
			UserHobbyValue datas = new UserHobbyValue();

			if (forceRefresh && IsConnected)
			{
				var path = "user/getuserhobbydetail";
				if (hobby_id > 0)
				{
					path = $"user/getuserhobbydetail/hobby_id/{hobby_id}";
				}
				var json = await client.GetStringAsync(path);
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserHobbyValue>(json));
			}

			if (datas.code == 1)
			{
				items = datas.data;
			}

			return items;
		}

		/// <summary>
		/// 编辑技能详细信息
		/// </summary>
		/// <returns>The user hobby detail value async.</returns>
		public async Task<bool> UpdateUserHobbyDetailAsync(int hobby_id, string hobby_detail_ids, bool forceRefresh = false)
		{
			// hobby_detail_ids is sent as one value, as given.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/updateuserhobbydetail?hobby_id={hobby_id}&hobby_detail_ids={hobby_detail_ids}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}
			if (datas.code == 1)
			{
				// A new EditSkillSettingPage built with 0 acts only as the sender for subscribers
				// of setresult.
				MessagingCenter.Send<EditSkillSettingPage, string>(new EditSkillSettingPage(0), "setresult", "success");
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 举报用户
		/// </summary>
		/// <returns>The user report async.</returns>
		public async Task<bool> SaveUserReportAsync(int report_type, int report_room_id, int report_user_id, string report_img, string reason_type, string reason_desc, bool forceRefresh = false)
		{
			// Sends one report with its room, user, image and reason fields.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/insertreport?report_type={report_type}&report_room_id={report_room_id}&report_user_id={report_user_id}&report_img={report_img}&reason_type={reason_type}&reason_desc={reason_desc}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}
			if (datas.code == 1)
			{
				MessagingCenter.Send<UserService, string>(this, "setresult_report", "success");
			}
			// Returns true once the request completes, whatever the code; only the
			// setresult_report broadcast shows success.
			return true;
		}

		/// <summary>
		/// 是否已关注
		/// </summary>
		/// <returns>The user focus async.</returns>
		public async Task<bool> IsFocusedAsync(int to_user_id, bool forceRefresh = false)
		{
			// True only when the code is 1 and data is 1. The expiry check runs first.
			BaseInt datas = new BaseInt();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/isfocused?to_user_id={to_user_id}");
				CheckLoginExpire(json);
				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
			}
			if (datas.code == 1)
			{
				if (datas.data == 1)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 获取私聊房间信息
		/// </summary>
		/// <returns>The user focus async.</returns>
		public async Task<RoomQueueData> GetChatHobbyAsync(int to_user_id, bool forceRefresh = true)
		{
			// forceRefresh defaults to true here.
			Room datas = new Room();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/chathobbydetail?to_user_id={to_user_id}");

				// Only parsing and inspection are guarded. A network failure from the request
				// above still reaches the caller, while an unparsable, unsuccessful or empty reply
				// gives null.
				try
				{
					datas = await Task.Run(() => JsonConvert.DeserializeObject<Room>(json));

					if (datas.code == 1)
					{
						if (datas.data != null)
						{
							var dels = datas.data.queue;
							if (dels != null)
							{
								if (dels.Count > 0)
								{
									return dels[0];
								}
							}
						}
					}
				}
				catch (Exception)
				{

				}
			}
			return null;
		}


		public async Task<UserSettingData> GetUserSettingAsync(bool forceRefresh = false)
		{
			// On success the notification fields are copied into a UserSettingDB row, the table
			// SetClientUserInfo reads at login.
			UserSettingData items = new UserSettingData();
			UserSetting datas = new UserSetting();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync("user/getusersetting");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserSetting>(json));
			}
			if (datas.code == 1)
			{
				SqlDB db = new SqlDB();
				UserSettingDB sets = new UserSettingDB
				{
					user_id = datas.data.user_id,
					msg_notifiy = datas.data.msg_notifiy,
					msg_notify_detail = datas.data.msg_notify_detail,
					msg_chat_notify = datas.data.msg_chat_notify,
					msg_vibration = datas.data.msg_vibration,
					msg_sound = datas.data.msg_sound,
					msg_push = datas.data.msg_push,
				};
				db.SetUserSettingDB(sets);
				items = datas.data;
			}
			return items;
		}

		/// <summary>
		/// 更新用户设置
		/// </summary>
		/// <returns>The update user setting async.</returns>
		/// <param name="user_id">User identifier.</param>
		/// <param name="field">Field.</param>
		/// <param name="val">Value.</param>
		/// <param name="forceRefresh">If set to <c>true</c> force refresh.</param>
		public async Task<bool> UpdateUserSettingAsync(int user_id, string field, int val, bool forceRefresh = false)
		{
			// field names the setting to change and val its new value. Nothing is written locally,
			// so the cached settings stay as GetUserSettingAsync last stored them.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/updateusersetting?user_id={user_id}&field={field}&value={val}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}
			if (datas.code == 1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 搜索
		/// </summary>
		/// <returns>The user search async.</returns>
		/// <param name="keyword">Keyword.</param>
		/// <param name="hb_id">Hb identifier.</param>
		/// <param name="price_min">Price minimum.</param>
		/// <param name="price_max">Price max.</param>
		/// <param name="sex">Sex.</param>
		/// <param name="pageindex">Pageindex.</param>
		/// <param name="forceRefresh">If set to <c>true</c> force refresh.</param>
		public async Task<SearchData> SearchAsync(string keyword, int hb_id, int price_min, int price_max, int sex, int pageindex, bool forceRefresh = false)
		{
			// Returns an empty SearchData unless the request succeeds.
			var datas = new SearchRoot();
			var data = new SearchData();

			// The keyword is encoded as UTF-8 even when no request follows.
			keyword = HttpUtility.UrlEncode(keyword, System.Text.Encoding.UTF8);

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/search?q={keyword}&hb_id={hb_id.ToString()}&price_min={price_min.ToString()}&price_max={price_max.ToString()}&sexuality={sex.ToString()}&pageindex={pageindex}&pagesize=8");
				Console.WriteLine($"user/search?q={keyword}&hb_id={hb_id.ToString()}&price_min={price_min.ToString()}&price_max={price_max.ToString()}&sexuality={sex.ToString()}&pageindex={pageindex}&pagesize=4");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<SearchRoot>(json));
			}

			if (datas.code == 1)
			{
				int total = datas.count;

				// Page count is the total divided by eight, rounded up. 17 results give 2 full
				// pages with 1 left over, so 3.
				GetSearchPageCount = datas.count / 8;
				if (datas.count % 8 != 0) GetSearchPageCount++;

				data = datas.data;
			}

			return data;
		}

		/// <summary>
		/// Recommended users for the search page, eight per page.
		/// </summary>
		public async Task<IEnumerable<UserInfoData>> GetSearchRecommendAsync(int pageindex, int rcmd_type, bool forceRefresh = false)
		{
			var datas = new RecommendRoot();
			var data = new List<UserInfoData>();
			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/searchrecommend/rcmd_type/{rcmd_type}/pageindex/{pageindex}/pagesize/8");
				Console.WriteLine($"user/searchrecommend/rcmd_type/{rcmd_type}/pageindex/{pageindex}/pagesize/8");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<RecommendRoot>(json));
			}

			if (datas.code == 1)
			{
				int total = datas.count;

				// Same arithmetic as SearchAsync: 16 results give exactly 2 pages with no
				// remainder.
				GetSearchRecommendPageCount = datas.count / 8;
				if (datas.count % 8 != 0) GetSearchRecommendPageCount++;

				data = datas.data;
			}

			return data;
		}

		/// <summary>
		/// 保存用户实名证件
		/// </summary>
		/// <returns>The user identy async.</returns>
		/// <param name="forceRefresh">If set to <c>true</c> force refresh.</param>
		public async Task<bool> SaveUserIDentyPicAsync(string imgPathFront, string imgPathBack, bool forceRefresh = false)
		{
			// Both image URLs are encoded. True only when the code is 1 and data is 1.
			BaseInt datas = new BaseInt();

			if (forceRefresh && IsConnected)
			{
				imgPathFront = WebUtility.UrlEncode(imgPathFront);
				imgPathBack = WebUtility.UrlEncode(imgPathBack);
				var json = await client.GetStringAsync("user/updateidentypic?" + $"front={imgPathFront}&back={imgPathBack}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
			}
			if (datas.code == 1)
			{
				if (datas.data == 1)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 保存用户实名证件
		/// </summary>
		/// <returns>The user identy async.</returns>
		/// <param name="forceRefresh">If set to <c>true</c> force refresh.</param>
		public async Task<bool> SaveUserIDentyAsync(string imgPathFront, string imgPathBack, string idName, string idno, bool forceRefresh = false)
		{
			// Same as SaveUserIDentyPicAsync, with the name and ID number added on the
			// updateidenty endpoint.
			BaseInt datas = new BaseInt();

			if (forceRefresh && IsConnected)
			{
				imgPathFront = WebUtility.UrlEncode(imgPathFront);
				imgPathBack = WebUtility.UrlEncode(imgPathBack);
				var json = await client.GetStringAsync("user/updateidenty?" + $"front={imgPathFront}&back={imgPathBack}&idname={idName}&idno={idno}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
			}
			if (datas.code == 1)
			{
				if (datas.data == 1)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 保存用户实名证件
		/// </summary>
		/// <returns>The user identy async.</returns>
		/// <param name="forceRefresh">If set to <c>true</c> force refresh.</param>
		public async Task<bool> SaveUserIDentyBindAsync(string imgPathFront, string imgPathBack, string idName, string idno, bool forceRefresh = false)
		{
			// Same fields as SaveUserIDentyAsync, sent to the updateidentybind endpoint.
			BaseInt datas = new BaseInt();

			if (forceRefresh && IsConnected)
			{
				imgPathFront = WebUtility.UrlEncode(imgPathFront);
				imgPathBack = WebUtility.UrlEncode(imgPathBack);
				var json = await client.GetStringAsync("user/updateidentybind?" + $"front={imgPathFront}&back={imgPathBack}&idname={idName}&idno={idno}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
			}
			if (datas.code == 1)
			{
				if (datas.data == 1)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// 获取黑名单列表
		/// </summary>
		/// <returns></returns>
		public async Task<List<BlackListData>> GetUserBlacklistAsync(int pageindex, int pagesize, bool forceRefresh = false)
		{
			// Called with two ints, this overload puts the page index and page size in the path.
			List<BlackListData> items = new List<BlackListData>();
			BlackList datas = new BlackList();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/getuserblacklist/pageindex/{pageindex}/pagesize/{pagesize}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<BlackList>(json));
			}

			if (datas.code == 1)
			{
				items = datas.data;
			}

			return items;
		}


		/// <summary>
		/// 获取黑名单列表
		/// </summary>
		/// <returns></returns>
		public async Task<List<BlackListData>> GetUserBlacklistAsync(int pagenum = 0, bool forceRefresh = false)
		{
			// Called with an int and a bool, this overload sends only pageindex as a query
			// parameter.
			List<BlackListData> items = new List<BlackListData>();
			BlackList datas = new BlackList();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/getuserblacklist?pageindex={pagenum}");

				datas = await Task.Run(() => JsonConvert.DeserializeObject<BlackList>(json));
			}

			if (datas.code == 1)
			{
				items = datas.data;

				// A one-time sync: when Helper.IsMainPage is set, the flag is cleared and this
				// page replaces the whole local black table. Later calls only return the list.
				if (Helper.IsMainPage)
				{
					Helper.IsMainPage = false;
					SqlDB db = new SqlDB();
					db.SetBlackAllTableMethod(datas.data);
				}
			}

			return items;
		}

		/// <summary>
		/// 取消拉黑
		/// </summary>
		/// <returns></returns>
		public async Task<bool> DeleteBlacklistAsync(int user_id, bool forceRefresh = false)
		{
			// Does not update the local black table; only SetBlacklistPage subscribers are told.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/deleteblacklist?to_user_id={user_id}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));

			}

			if (datas.code == 1)
			{
				MessagingCenter.Send<SetBlacklistPage, string>(new SetBlacklistPage(), "setresult", "success");
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 检测是否拉黑
		/// </summary>
		/// <returns></returns>
		public async Task<bool> IsBlackListAsync(int user_id, bool forceRefresh = false)
		{
			// True only when the code is 1 and data is 1; nothing is cached.
			BaseInt datas = new BaseInt();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/isblacklist?to_user_id={user_id}");

				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
			}

			if (datas.code == 1)
			{
				if (datas.data == 1)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Runs whenever the network check passes.
		/// </summary>
		public async Task<bool> IsBlackListEachAsync(int user_id)
		{
			BaseInt datas = new BaseInt();

			if (IsConnected)
			{
				var json = await client.GetStringAsync($"/user/isblacklisteach?to_user_id={user_id}");

				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
			}

			if (datas.code == 1)
			{
				// Every successful reply, true or false, is written to the local black table so it
				// follows the server.
				var db = new SqlDB();
				if (datas.data == 1)
				{
					db.SetOrUpdateBlackTableMethod(new SetBlackTable() { user_id = user_id, IsBlack = true }, false);
					return true;
				}
				else
				{
					db.SetOrUpdateBlackTableMethod(new SetBlackTable() { user_id = user_id, IsBlack = false }, false);
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 猜你喜欢
		/// </summary>
		/// <returns>The like async.</returns>
		/// <param name="pageindex">Pageindex.</param>
		/// <param name="forceRefresh">If set to <c>true</c> force refresh.</param>
		public async Task<RecommendRoot> GetHomeRecommendAsync(int hb_id, int pageindex, int rcmd_type, bool forceRefresh = false, int pagesize = 8)
		{
			// Returns the whole reply, code and count included, leaving the success check and
			// paging to the caller.
			var datas = new RecommendRoot();
			var data = new List<UserInfoData>();

			if (forceRefresh && IsConnected)
			{
				var path = $"user/recommend/hb_id/{hb_id}/rcmd_type/{rcmd_type}/pageindex/{pageindex}/pagesize/{pagesize}";
				Console.WriteLine($"GetHomeRecommendAsync:::::url:" + path);
				var json = await client.GetStringAsync(path);
				datas = await Task.Run(() => JsonConvert.DeserializeObject<RecommendRoot>(json));
			}
			var code = datas.code;

			return datas;
		}

		/// <summary>
		/// 获取用户相册
		/// </summary>
		/// <returns>The user image async.</returns>
		/// <param name="user_id">User identifier.</param>
		/// <param name="count">Count.</param>
		/// <param name="forceRefresh">If set to <c>true</c> force refresh.</param>
		public async Task<IEnumerable<UserImageData>> GetUserImageAsync(int user_id, int count = 3, bool forceRefresh = false)
		{
			// count limits how many images the server returns, 3 by default.
			List<UserImageData> items = new List<UserImageData>();
			UserImage datas = new UserImage();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/getuserimage/user_id/{user_id}/count/{count}");

				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserImage>(json));
			}
			if (datas.code == 1)
			{
				items = datas.data;
			}

			return items;
		}


		/// <summary>
		/// 删除用户足迹
		/// </summary>
		/// <returns>The user visit async.</returns>
		/// <param name="forceRefresh">If set to <c>true</c> force refresh.</param>
		public async Task<bool> DelUserVisitAsync(bool forceRefresh = false)
		{
			// Success needs both code 1 and data 1.
			BaseInt datas = new BaseInt();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/deluservisit");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
			}
			if (datas.code == 1 && datas.data == 1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 删除用户访客
		/// </summary>
		/// <returns>The user visit async.</returns>
		/// <param name="forceRefresh">If set to <c>true</c> force refresh.</param>
		public async Task<bool> DelUserVisitorAsync(bool forceRefresh = false)
		{
			BaseInt datas = new BaseInt();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/deluservisitor");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
			}
			if (datas.code == 1 && datas.data == 1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 保存评论
		/// </summary>
		/// <returns>The comment async.</returns>
		/// <param name="order_id">Order identifier.</param>
		/// <param name="content">Content.</param>
		/// <param name="score">Score.</param>
		public async Task<bool> SaveCommentAsync(string order_id, string content, int score, bool forceRefresh = false)
		{
			// Sends the order ID, comment text and score in one query; only the code is used.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/comment?order_id={order_id}&content={content}&score={score}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}
			if (datas.code == 1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// last 1 selects the getranklast endpoint; any other value selects getrank.
		/// </summary>
		public async Task<IEnumerable<RankData>> GetUserRankAsync(int typeid, int hobbyid = 0, int last = 0, bool forceRefresh = false)
		{
			List<RankData> items = new List<RankData>();
			Rank datas = new Rank();

			if (forceRefresh && IsConnected)
			{
				var laststr = "getrank";
				if (last == 1)
				{
					laststr = "getranklast";
				}
				var json = await client.GetStringAsync($"user/{laststr}?tp={typeid}&hbid={hobbyid}");
				Console.WriteLine($"user/{laststr}?tp={typeid}&hbid={hobbyid}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Rank>(json));
			}

			if (datas.code == 1)
			{
				items = datas.data;
			}

			return items;
		}

		/// <summary>
		/// 是否有技能
		/// </summary>
		/// <returns>The user async.</returns>
		public async Task<int> HasUserHobbyAsync(bool forceRefresh = false)
		{
			// Returns the server's data on success and 0 otherwise, so 0 cannot be told apart from
			// failure.
			BaseInt datas = new BaseInt();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/hasuserhobby");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
			}
			if (datas.code == 1)
			{
				return datas.data;
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// 设置技能喜欢弹窗
		/// </summary>
		/// <returns>The user async.</returns>
		public async Task<int> SetIssetHobbyLikeAsync(bool forceRefresh = false)
		{
			BaseInt datas = new BaseInt();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/updateissetuserhobby");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
			}
			if (datas.code == 1)
			{
				return datas.data;
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// 获取用户展示图片
		/// </summary>
		/// <returns>The user focus async.</returns>
		public async Task<IEnumerable<UserImageData>> GetUserShowImageAsync(int count = 3, bool forceRefresh = false)
		{
			// Same as GetUserImageAsync for the signed-in user, with count as a query parameter.
			List<UserImageData> items = new List<UserImageData>();
			UserImage datas = new UserImage();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/getshowimage?count={count}");

				datas = await Task.Run(() => JsonConvert.DeserializeObject<UserImage>(json));
			}
			if (datas.code == 1)
			{
				items = datas.data;
			}

			return items;
		}

		/// <summary>
		/// 提交意见反馈
		/// </summary>
		/// <returns>The user focus async.</returns>
		public async Task<bool> SaveSuggest(string content, string imgurl, bool forceRefresh = false)
		{
			// True only for code 1; data is not read.
			BaseInt datas = new BaseInt();

			if (forceRefresh && IsConnected)
			{
				// The leading slash makes this path resolve from the host root.
				var json = await client.GetStringAsync("/user/advice?content=" + content + "&imgurl=" + imgurl + " ");

				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
			}
			if (datas.code == 1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// 设置未成年密码
		/// </summary>
		/// <returns>The adolescent password.</returns>
		/// <param name="pwd">Password.</param>
		public async Task<bool> SaveAdolescentPwd(string pwd, bool forceRefresh = false)
		{
			// True only when the code is 1 and data is 1.
			BaseInt datas = new BaseInt();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync("user/setadolpwd?pwd=" + pwd);

				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
			}
			if (datas.code == 1)
			{
				if (datas.data == 1)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// 检测未成年密码
		/// </summary>
		/// <returns>The adolescent password.</returns>
		/// <param name="pwd">Password.</param>
		public async Task<bool> CheckAdolescentPwd(string pwd, bool forceRefresh = false)
		{
			// Same success rule as SaveAdolescentPwd: code 1 and data 1.
			BaseInt datas = new BaseInt();
			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync("user/checkadolpwd?pwd=" + pwd);

				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
			}
			if (datas.code == 1)
			{
				if (datas.data == 1)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 是否设置过未成年密码
		/// </summary>
		/// <returns>The adolescent password.</returns>
		public async Task<bool> IsSetAdolescentPwd(bool forceRefresh = false)
		{
			// True only when the code is 1 and data is 1.
			BaseInt datas = new BaseInt();
			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync("user/issetadolpwd");

				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
			}
			if (datas.code == 1)
			{
				if (datas.data == 1)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}





		//拉新
		public async Task<Promotion.Promotions> GetPullNewUsers(int pageindex, int pagesize, bool forceRefresh = false)
		{
			// Returns the deserialized reply whatever its code, or a new model when skipped.
			Promotion.Promotions datas = new Promotion.Promotions();
			if (IsConnected && forceRefresh)
			{
				var json = await client.GetStringAsync($"user/getuserpromotions/pageindex/{pageindex}/pagesize/{pagesize}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Promotion.Promotions>(json));
			}

			return datas;
		}
		//拉新统计
		public async Task<Promotion.PromotionsStat> GetPullNewUsersStat(bool forceRefresh = false)
		{
			Promotion.PromotionsStat datas = new Promotion.PromotionsStat();
			if (IsConnected && forceRefresh)
			{
				var json = await client.GetStringAsync($"user/getuserpromotionstat");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Promotion.PromotionsStat>(json));
			}

			return datas;
		}
		//拉取分成收益
		public async Task<Promotion.Promotions> ReceivePromotion(int to_user_id, bool forceRefresh = false)
		{
			Promotion.Promotions datas = new Promotion.Promotions();
			if (IsConnected && forceRefresh)
			{
				var json = await client.GetStringAsync($"user/receivepromotion/to_user_id/{to_user_id}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Promotion.Promotions>(json));
			}

			return datas;
		}

		//兑换分成收益
		public async Task<int> ExchangeUserPromotionMoney(bool forceRefresh = false)
		{
			// Returns data without looking at the code.
			BaseInt datas = new BaseInt();
			if (IsConnected && forceRefresh)
			{
				var json = await client.GetStringAsync($"user/exchangepromotion");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
			}

			return datas.data;
		}

		/// <summary>
		/// 获取公会基本信息
		/// </summary>
		/// <returns>The guild async.</returns>
		/// <param name="guildid">Guildid.</param>
		public async Task<GuildData> GetGuildAsync(int guildid, bool forceRefresh = false)
		{
			// Uses the user/getguild path, while the other guild calls use guild/.
			GuildData items = new GuildData();
			Guild datas = new Guild();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/getguild?gid={guildid}");

				datas = await Task.Run(() => JsonConvert.DeserializeObject<Guild>(json));
			}
			if (datas.code == 1)
			{
				items = datas.data;
			}

			return items;
		}

		/// <summary>
		/// 获取用户所在公会信息
		/// </summary>
		/// <returns>The guild async.</returns>
		public async Task<GuildData> GetUserGuildAsync(bool forceRefresh = false)
		{
			// Returns an empty GuildData unless the request succeeds.
			GuildData items = new GuildData();
			Guild datas = new Guild();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"guild/getuserguild");

				datas = await Task.Run(() => JsonConvert.DeserializeObject<Guild>(json));
			}
			if (datas.code == 1)
			{
				items = datas.data;
			}

			return items;
		}

		/// <summary>
		/// 获取公会邀请信息
		/// </summary>
		/// <returns>The guild invite async.</returns>
		/// <param name="inviteid">Inviteid.</param>
		public async Task<GuildInviteData> GetGuildInviteAsync(int inviteid, bool forceRefresh = false)
		{
			// Returns an empty GuildInviteData unless the request succeeds.
			GuildInviteData items = new GuildInviteData();
			GuildInvite datas = new GuildInvite();
			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"guild/getguildinvite?invid={inviteid}");

				datas = await Task.Run(() => JsonConvert.DeserializeObject<GuildInvite>(json));
			}
			if (datas.code == 1)
			{
				items = datas.data;
			}

			return items;
		}


		/// <summary>
		/// 接受或拒绝加入公会
		/// </summary>
		/// <returns>The join guild.</returns>
		/// <param name="inviteid">Inviteid.</param>
		/// <param name="accept">Accept.</param>
		public async Task<bool> JoinGuildAsync(int inviteid, int accept, string code, bool forceRefresh = false)
		{
			// accept carries the user's choice. True only when the code and data are both 1.
			BaseInt datas = new BaseInt();

			if (forceRefresh && IsConnected)
			{
				Console.WriteLine($"guild/joinguild?invid={inviteid}&accept={accept}&code={code}");
				var json = await client.GetStringAsync($"guild/joinguild?invid={inviteid}&accept={accept}&code={code}");

				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
			}
			if (datas.code == 1)
			{
				if (datas.data == 1)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 获取h5分享信息
		/// </summary>
		/// <returns>The guild fans share tap.</returns>
		/// <param name="forceRefresh">If set to <c>true</c> force refresh.</param>
		public async Task<ShareFriendDynamicTapData> GetDynamicShareTapUrl(string imgBG, string dLink, string uid, ShareFriendHelper.ShareFriendType ShareType, string title, int ShareChannel, bool forceRefresh = true)
		{

			// All failures are logged and give null.
			try
			{
				ShareFriendOfDynamicTap datas = new ShareFriendOfDynamicTap();
				if (forceRefresh && IsConnected)
				{
					// The share type is sent twice: its enum member name in topage, and its
					// integer value in type.
					var topage = ShareType.ToString();
					Console.WriteLine($"api/sharereturn?type={(int)ShareType}&topage={topage}&passid={uid}&title={title}&param={dLink}&imgbg={imgBG}&channel={ShareChannel}");
					var json = await client.GetStringAsync($"api/sharereturn?type={(int)ShareType}&topage={topage}&passid={uid}&title={title}&param={dLink}&imgbg={imgBG}&channel={ShareChannel}");

					datas = await Task.Run(() => JsonConvert.DeserializeObject<ShareFriendOfDynamicTap>(json));
				}

				if (datas.code == 1)
				{
					return datas.data;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("---" + e.Message.ToString());
				return null;
			}
			return null;
		}

		/// <summary>
		/// 获取h5分享口令
		/// </summary>
		/// <returns>The dynamic share back content by command.</returns>
		/// <param name="Command">Command.</param>
		/// <param name="forceRefresh">If set to <c>true</c> force refresh.</param>
		public async Task<ShareFriendGetCommandContentData> GetDynamicShareBackContentByCommand(string Command, bool forceRefresh = true)
		{

			// Command is appended as given; all failures are logged and give null.
			try
			{
				ShareFriendOfGetCommandContent datas = new ShareFriendOfGetCommandContent();
				if (forceRefresh && IsConnected)
				{
					Console.WriteLine($"api/getbackcommand?c=" + Command);
					var json = await client.GetStringAsync($"api/getbackcommand?c=" + Command);

					datas = await Task.Run(() => JsonConvert.DeserializeObject<ShareFriendOfGetCommandContent>(json));
				}

				if (datas.code == 1)
				{
					return datas.data;
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("---" + e.Message.ToString());
				return null;
			}
			return null;
		}

		/// <summary>
		/// 获取活动是否进行中
		/// </summary>
		/// <returns>The user activity.</returns>
		/// <param name="activityid">Activityid.</param>
		/// <param name="forceRefresh">If set to <c>true</c> force refresh.</param>
		public async Task<int> CheckUserActivity(int activityid, bool forceRefresh = false)
		{
			// Returns data without checking the code.
			BaseInt datas = new BaseInt();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync($"user/checkactivity?actid={activityid}");

				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
			}
			return datas.data;
		}

		public async Task<bool> UserReConnection()
		{
			// Runs whenever the network check passes; only the code of the BaseString reply is
			// used.
			BaseString datas = new BaseString();

			if (IsConnected)
			{
				var json = await client.GetStringAsync($"user/reconnection");

				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseString>(json));
			}
			if (datas.code == 1)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// True only when the audit returns data 2. Everything else, including errors, gives false.
		/// </summary>
		public async Task<bool> GetImageAuditSexy(string link)
		{
			try
			{
				BaseInt datas = new BaseInt();
				if (IsConnected)
				{
					Console.WriteLine("user/auditimg?lk="+WebUtility.UrlEncode(link));
					var json = await client.GetStringAsync("user/auditimg?lk=" + WebUtility.UrlEncode(link));

					datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseInt>(json));
				}
				if (datas.code == 1)
				{
					if (datas.data == 2)
					{
						return true;
					}
					else
					{
						return false;
					}
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("ex;" + e.Message.ToString());
			}
			return false;
		}

		/// <summary>
		/// 注销账号
		/// </summary>
		/// <param name="code"></param>
		/// <param name="forceRefresh"></param>
		/// <returns></returns>
		public async Task<bool> CancelAccountAsync(string code, bool forceRefresh = false)
		{
			// Does not log out locally; callers act on the cancelaccount messages.
			Base datas = new Base();

			if (forceRefresh && IsConnected)
			{
				var json = await client.GetStringAsync("user/cancelaccount?code=" + code);
				datas = await Task.Run(() => JsonConvert.DeserializeObject<Base>(json));
			}
			if (datas.code == 1)
			{
				MessagingCenter.Send<UserService, string>(this, "cancelaccount_success", "success");
				return true;
			}
			else
			{
				MessagingCenter.Send<UserService, string>(this, "cancelaccount_falied", "failed");
				return false;
			}
		}

		/// <summary>
		///提现协议
		/// </summary>
		/// <param name="tp"></param>
		/// <param name="forceRefresh"></param>
		/// <returns></returns>
		public async Task<string> WithdrawDescAsync(int tp = 1, bool forceRefresh = false)
		{
			// Ignores forceRefresh and runs whenever the network check passes. Returns the text,
			// or the empty string on failure.
			BaseString datas = new BaseString();

			if (IsConnected)
			{
				var json = await client.GetStringAsync($"user/withdrawdesc?type={tp}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseString>(json));
			}
			if (datas.code == 1)
			{
				return datas.data;
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// txt和脚本
		/// </summary>
		/// <param name="tp"></param>
		/// <param name="forceRefresh"></param>
		/// <returns></returns>
		public async Task<string> TxtDescAsync(int tp = 1, bool forceRefresh = false)
		{
			// Same pattern as WithdrawDescAsync, using the user/txt endpoint.
			BaseString datas = new BaseString();

			if (IsConnected)
			{
				var json = await client.GetStringAsync($"user/txt?type={tp}");
				datas = await Task.Run(() => JsonConvert.DeserializeObject<BaseString>(json));
			}
			if (datas.code == 1)
			{
				return datas.data;
			}
			else
			{
				return "";
			}
		}
	}
}
