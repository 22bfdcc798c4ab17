using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Voice.Controls;
using Voice.Interface;
using Voice.Services;
using Voice.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Voice.Helpers
{
    /// <summary>
    /// App-wide helpers: tap throttling, login check, dates and Unix times, text checks and masks,
    /// permissions, screenshots and the one-click phone login.
    /// </summary>
    public static class Helper
    {
        #region App state
        /// <summary>Called when an image picker is closed without a choice.</summary>
        public static Action CallBack;
        /// <summary>Set when a skill image is being picked, so the picker keeps the image's own ratio.</summary>
        public static bool IsEditSkillImageSize { get; set; }
        /// <summary>Set when the image being picked is the user's avatar.</summary>
        public static bool IsHeadImage { get; set; }
        /// <summary>True until the black list has been stored once after start.</summary>
        public static bool IsMainPage { get; set; } = true;
        /// <summary>False while the app is in the background: gift effects are not shown then.</summary>
        public static bool CurrentAppStatus { get; private set; } = true;
        /// <summary>Raised with the new status when the app goes to the background or comes back.</summary>
        public static event Action<bool> AppGiftShowingStatusChanged;

        public static void SetSwitchAppGiftShowingStatus(bool status)
        {
            CurrentAppStatus = status;
            AppGiftShowingStatusChanged?.Invoke(status);
        }

        static DateTime lastClickTime = DateTime.MinValue;
        /// <summary>
        /// True when this tap comes less than milliseconds after the last accepted one; otherwise
        /// the tap is accepted, its time kept, and false is returned.
        /// </summary>
        public static bool IsFastClick(int milliseconds = 500)
        {
            var now = DateTime.Now;
            if ((now - lastClickTime).TotalMilliseconds < milliseconds)
                return true;
            lastClickTime = now;
            return false;
        }

        /// <summary>
        /// True when a user is signed in (an access token and the user's row in SQLite, as App and
        /// HomePage judge it); otherwise opens the sign-in page and returns false.
        /// </summary>
        public static bool IsLogin()
        {
            if (!string.IsNullOrEmpty(Settings.AccessToken) && new Voice.Models.SqlDB().GetUserInfo() != null)
                return true;
            Device.BeginInvokeOnMainThread(() =>
            {
                Application.Current?.MainPage?.Navigation.PushAsync(new LoginBPage());
            });
            return false;
        }

        /// <summary>Removes every handler of the named event of target.</summary>
        public static void ClearAllEvents(object target, string eventName)
        {
            if (target == null || string.IsNullOrEmpty(eventName))
                return;
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(eventName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null && typeof(Delegate).IsAssignableFrom(field.FieldType))
                {
                    field.SetValue(field.IsStatic ? null : target, null);
                    return;
                }
            }
        }

        /// <summary>Whether the network can be reached (used where Connectivity is not available).</summary>
        public static bool CheckNetWorkStatus(HttpClient client)
        {
            try
            {
                return NetworkInterface.GetIsNetworkAvailable();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>User agent of the backend requests: app name, platform, OS version, maker and model.</summary>
        public static string GetUA()
        {
            string ua = "jalrotia ";
            if (DeviceInfo.Platform == DevicePlatform.Unknown)
                ua += " Windows WPF ";
            else
                ua += $"{DeviceInfo.Platform} {DeviceInfo.VersionString} {DeviceInfo.Manufacturer} {DeviceInfo.Model}";
            return ua;
        }
        #endregion

        #region Permissions
        /// <summary>Asks for the permission when it is not granted yet; returns the resulting status.</summary>
        public static async Task<PermissionStatus> CheckPermissions(Permission permission)
        {
            try
            {
                PermissionStatus status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
                if (status != PermissionStatus.Granted)
                {
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { permission });
                    if (results.ContainsKey(permission))
                        status = results[permission];
                }
                return status;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return PermissionStatus.Unknown;
            }
        }

        /// <summary>The permission's status, without asking the user.</summary>
        public static async Task<PermissionStatus> CheckPermissionsOnly(Permission permission)
        {
            try
            {
                return await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return PermissionStatus.Unknown;
            }
        }
        #endregion

        #region Dates and times
        static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>Days from start to end (fractional).</summary>
        public static double DateDiff(DateTime start, DateTime end)
        {
            return (end - start).TotalDays;
        }

        public static DateTime GetDateTimeFromUnixTime(long unixSeconds)
        {
            return UnixEpoch.AddSeconds(unixSeconds).ToLocalTime();
        }

        public static long GetUnixTimeFromDateTime(DateTime time)
        {
            return (long)(time.ToUniversalTime() - UnixEpoch).TotalSeconds;
        }

        public static long GetUnixTimeFromDateTimeMilliseconds(DateTime time)
        {
            return (long)(time.ToUniversalTime() - UnixEpoch).TotalMilliseconds;
        }

        /// <summary>Time from start to now (both Unix seconds) as m:ss, or h:mm:ss from an hour on.</summary>
        public static string CalculateDiffTime(int now, int start)
        {
            int seconds = Math.Max(0, now - start);
            TimeSpan span = TimeSpan.FromSeconds(seconds);
            if (span.TotalHours >= 1)
                return $"{(int)span.TotalHours}:{span.Minutes:00}:{span.Seconds:00}";
            return $"{span.Minutes}:{span.Seconds:00}";
        }

        /// <summary>Age in whole years on today's date.</summary>
        public static int GetAgeByBirthdate(DateTime birthdate)
        {
            DateTime today = DateTime.Today;
            int age = today.Year - birthdate.Year;
            if (birthdate.Date > today.AddYears(-age))
                age--;
            return Math.Max(0, age);
        }

        /// <summary>The star sign (星座) of a birthday.</summary>
        public static string GetAtomFromBirthday(DateTime birthday)
        {
            int md = birthday.Month * 100 + birthday.Day;
            if (md >= 321 && md <= 419) return "白羊座";
            if (md >= 420 && md <= 520) return "金牛座";
            if (md >= 521 && md <= 621) return "双子座";
            if (md >= 622 && md <= 722) return "巨蟹座";
            if (md >= 723 && md <= 822) return "狮子座";
            if (md >= 823 && md <= 922) return "处女座";
            if (md >= 923 && md <= 1023) return "天秤座";
            if (md >= 1024 && md <= 1122) return "天蝎座";
            if (md >= 1123 && md <= 1221) return "射手座";
            if (md >= 120 && md <= 218) return "水瓶座";
            if (md >= 219 && md <= 320) return "双鱼座";
            return "摩羯座";
        }

        /// <summary>True for a time written as hours:minutes, with optional seconds.</summary>
        public static bool IsTimeHourMins(string time)
        {
            return !string.IsNullOrEmpty(time) && Regex.IsMatch(time.Trim(), @"^([01]?\d|2[0-3]):[0-5]\d(:[0-5]\d)?$");
        }
        #endregion

        #region Text checks
        /// <summary>Digits only, or digits with at most decimalPlaces digits after a point.</summary>
        public static bool IsNumber(string value, int decimalPlaces = 0)
        {
            if (string.IsNullOrEmpty(value))
                return false;
            string pattern = decimalPlaces > 0 ? @"^\d+(\.\d{1," + decimalPlaces + @"})?$" : @"^\d+$";
            return Regex.IsMatch(value, pattern);
        }

        public static bool IsInteger(string value)
        {
            return !string.IsNullOrEmpty(value) && Regex.IsMatch(value.Trim(), @"^-?\d+$");
        }

        public static bool IsIntegerOrDecimal(string value)
        {
            return !string.IsNullOrEmpty(value) && Regex.IsMatch(value.Trim(), @"^\d+(\.\d+)?$");
        }

        /// <summary>A mainland mobile number: 11 digits starting with 1.</summary>
        public static bool IsPhone(string value)
        {
            return !string.IsNullOrEmpty(value) && Regex.IsMatch(value.Trim(), @"^1[3-9]\d{9}$");
        }

        public static bool IsEmail(string value)
        {
            return !string.IsNullOrEmpty(value) && Regex.IsMatch(value.Trim(), @"^[\w.+-]+@[\w-]+(\.[\w-]+)+$");
        }

        /// <summary>An Alipay account is a mobile number or an e-mail address.</summary>
        public static bool IsAlipayAccount(string value)
        {
            return IsPhone(value) || IsEmail(value);
        }

        public static bool IsBankCardNum(string value)
        {
            return !string.IsNullOrEmpty(value) && Regex.IsMatch(value.Trim(), @"^\d{16,19}$");
        }

        public static string RemoveNotNumber(string value)
        {
            return string.IsNullOrEmpty(value) ? value : Regex.Replace(value, @"[^\d]", "");
        }
        #endregion

        #region Text shaping
        /// <summary>Replaces each character from position start to end (1-based, inclusive) with star.</summary>
        public static string StrReplaceByStar(string value, int start, int end, string star = "*")
        {
            if (string.IsNullOrEmpty(value) || start < 1 || start > value.Length)
                return value;
            end = Math.Min(end, value.Length);
            var sb = new StringBuilder(value.Substring(0, start - 1));
            for (int i = start; i <= end; i++)
                sb.Append(star);
            sb.Append(value.Substring(end));
            return sb.ToString();
        }

        /// <summary>Replaces the characters from position start to end (1-based, inclusive) with stars, once.</summary>
        public static string StrReplaceByStars(string value, int start, int end, string stars = "****")
        {
            if (string.IsNullOrEmpty(value) || start < 1 || start > value.Length)
                return value;
            end = Math.Min(end, value.Length);
            return value.Substring(0, start - 1) + stars + value.Substring(end);
        }

        /// <summary>Cuts value to at most byteCount bytes in encoding, and adds suffix when it was cut.</summary>
        public static string SubStringByBytes(string value, int byteCount, Encoding encoding, string suffix)
        {
            if (string.IsNullOrEmpty(value) || encoding.GetByteCount(value) <= byteCount)
                return value;
            int length = 0;
            int bytes = 0;
            while (length < value.Length)
            {
                int next = encoding.GetByteCount(value.Substring(length, 1));
                if (bytes + next > byteCount)
                    break;
                bytes += next;
                length++;
            }
            return value.Substring(0, length) + suffix;
        }

        public static string UrlEncode(string value)
        {
            return WebUtility.UrlEncode(value);
        }

        public static string EncodeBase64(string value, string encoding)
        {
            return Convert.ToBase64String(Encoding.GetEncoding(encoding).GetBytes(value ?? string.Empty));
        }

        public static string DecodeBase64(string value, string encoding)
        {
            return Encoding.GetEncoding(encoding).GetString(Convert.FromBase64String(value ?? string.Empty));
        }
        #endregion

        #region Media
        /// <summary>Length in whole seconds of a recorded WAV file; 0 when it cannot be read.</summary>
        public static int GetVoiceDuration(string filePath)
        {
            try
            {
                if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                    return 0;
                using (var reader = new BinaryReader(File.OpenRead(filePath)))
                {
                    if (reader.BaseStream.Length < 44 || Encoding.ASCII.GetString(reader.ReadBytes(4)) != "RIFF")
                        return 0;
                    reader.BaseStream.Position = 28;
                    int byteRate = reader.ReadInt32();
                    if (byteRate <= 0)
                        return 0;
                    // Walks the chunks after the format chunk to the data chunk.
                    reader.BaseStream.Position = 12;
                    while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
                    {
                        string id = Encoding.ASCII.GetString(reader.ReadBytes(4));
                        int size = reader.ReadInt32();
                        if (id == "data")
                        {
                            long available = reader.BaseStream.Length - reader.BaseStream.Position;
                            return (int)(Math.Min(size < 0 ? available : size, available) / byteRate);
                        }
                        reader.BaseStream.Position += size + (size & 1);
                    }
                    return (int)((reader.BaseStream.Length - 44) / byteRate);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return 0;
            }
        }

        /// <summary>The current screen as image bytes.</summary>
        public static async Task<byte[]> GetCurrentScreenShotBytes()
        {
            try
            {
                return await Plugin.Screenshot.CrossScreenshot.Current.CaptureAsync();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return null;
            }
        }

        /// <summary>Uploads a screenshot to the cloud storage; its address, or "" when the upload fails.</summary>
        public static async Task<string> GetCurrentScreenShotUploadUrl(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
                return "";
            string url = await Upload.PutFile(Upload.BytesToStream(bytes));
            return url ?? "";
        }
        #endregion

        #region One-click phone login (Geetest)
        /// <summary>
        /// Starts the one-click phone binding for the third-party account kept in
        /// Settings.GeetestBindPhoneType (2 WeChat, 3 QQ, 5 Apple). When it is not completed the
        /// bind-phone page opens so the number can be entered by hand.
        /// </summary>
        public static void BindPhoneOneLoginRegisterAndRequestTokenStar()
        {
            IGeetestService geetest = null;
            try
            {
                geetest = DependencyService.Get<IGeetestService>();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            if (geetest == null)
            {
                OpenBindPhonePage();
                return;
            }
            geetest.OneLoginRequestTokenResult -= BindPhoneOneLoginRequestTokenResult;
            geetest.OneLoginRequestTokenResult += BindPhoneOneLoginRequestTokenResult;
            geetest.OneLoginRegisterAndRequestToken(Settings.GeetestBindPhoneType);
        }

        static async void BindPhoneOneLoginRequestTokenResult(string message, GeetestRequestTokenResultType resultType, Dictionary<string, string> data)
        {
            DependencyService.Get<IGeetestService>().OneLoginRequestTokenResult -= BindPhoneOneLoginRequestTokenResult;
            if (resultType == GeetestRequestTokenResultType.RequestTokenSuccess && data != null)
            {
                int type = Settings.GeetestBindPhoneType;
                string keyuid = type == 2 ? Settings.WeiXinUid : type == 3 ? Settings.QQUid : Settings.AppleUid;
                data.TryGetValue("process_id", out string processId);
                data.TryGetValue("token", out string token);
                data.TryGetValue("authcode", out string authcode);
                await new UserService().setBindPhoneWeiXinAsync("", "", keyuid, type, processId ?? "", token ?? "", authcode ?? "");
            }
            else
            {
                OpenBindPhonePage();
            }
        }

        static void OpenBindPhonePage()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Application.Current?.MainPage?.Navigation.PushAsync(new BindPhonePage());
            });
        }

        /// <summary>After a sign-out, prepares the one-click login again for the next sign-in.</summary>
        public static void OneLoginRegisterAgin()
        {
            try
            {
                DependencyService.Get<IGeetestService>()?.OneLoginRegiestAgain();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        #endregion
    }
}
