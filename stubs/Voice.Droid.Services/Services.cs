// Stand-ins for the push (XG), share, ad (GDT, Union), one-click login (Geetest), cache,
// notification-setting and toast services of the Android head: calls are recorded; ads report no
// ad, the sign-in reports cancelled, a share reports not shared.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Voice.Controls;
using Voice.Interface;
using Voice.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(Voice.Droid.Services.XGPushService))]
[assembly: Dependency(typeof(Voice.Droid.Services.ShareToFriends))]
[assembly: Dependency(typeof(Voice.Droid.Services.GDTMedia))]
[assembly: Dependency(typeof(Voice.Droid.Services.UnionMedia))]
[assembly: Dependency(typeof(Voice.Droid.Services.GeetestService))]
[assembly: Dependency(typeof(Voice.Droid.Services.CacheUtil))]
[assembly: Dependency(typeof(Voice.Droid.Services.DeviceService))]
[assembly: Dependency(typeof(Voice.Droid.Services.Tosat))]
namespace Voice.Droid.Services
{
    public class XGPushService : IXGPushService
    {
        public void Init() => DeviceLog.Record("push init");
        public void BindAccount(string Account) => DeviceLog.Record("push bind " + Account);
        public void UnbindAccount(string Account) => DeviceLog.Record("push unbind " + Account);
        public void SetTag(string Tag) => DeviceLog.Record("push tag " + Tag);
        public void SetTags(string OperateName, ISet<string> Tags) => DeviceLog.Record("push tags " + string.Join(",", Tags));
        public void AddTags(string OperateName, ISet<string> Tags) => DeviceLog.Record("push add tags " + string.Join(",", Tags));
        public void DeleteTag(string Tag) => DeviceLog.Record("push delete tag " + Tag);
        public void DeleteTags(string OperateName, ISet<string> Tags) => DeviceLog.Record("push delete tags " + string.Join(",", Tags));
        public void CleanTags(string OperateName) => DeviceLog.Record("push clean tags");
        public void Destroy() => DeviceLog.Record("push destroy");
        public void AddLocalNotification() => DeviceLog.Record("push local notification");
    }

    public class ShareToFriends : IShareToFriends
    {
        public event Action<bool, string> ShareBackEvent;

        public void ShowShareUI(string Title, string TitleUrl, string ShareText, string imageUrl, string imageClickUrl, string platformToShare, bool showContentEdit)
        {
            DeviceLog.Record("share " + platformToShare + " " + Title);
            Device.BeginInvokeOnMainThread(() => ShareBackEvent?.Invoke(false, platformToShare));
        }
    }

    public class GDTMedia : IGDTMedia
    {
        public event Action<bool, string> RewardClose;
        public event Action<bool> RewardClick;
        public event Action<string> RewardError;

        public void LoadRewardVideo(string user_id, string rewardADid, string extrainfo)
        {
            DeviceLog.Record("gdt reward video: no ad");
            Device.BeginInvokeOnMainThread(() => RewardError?.Invoke("no ad"));
        }
    }

    public class UnionMedia : IUnionMedia
    {
        public event Action<bool> RewardResult;
        public event Action<bool> RewardClose;
        public event Action<bool> RewardClick;

        public void Init(string user_id, string codeid) => DeviceLog.Record("union init");

        public void LoadVideo(string user_id, string extrainfo)
        {
            DeviceLog.Record("union reward video: no ad");
            Device.BeginInvokeOnMainThread(() => RewardResult?.Invoke(false));
        }
    }

    public class GeetestService : IGeetestService
    {
        public event Action<string, bool, object> OnePassCheckResult;
        public event Action<string, bool, object> CaptchaButtonResult;
        public event Action<string, GeetestRequestTokenResultType, Dictionary<string, string>> OneLoginRequestTokenResult;

        public void OnePassCheck(string phoneNumber)
        {
            DeviceLog.Record("geetest one pass: cancelled");
            Device.BeginInvokeOnMainThread(() => OnePassCheckResult?.Invoke(phoneNumber, false, null));
        }

        public void OnePassDestroy() => DeviceLog.Record("geetest one pass destroy");

        public void GetCaptchaButton()
        {
            DeviceLog.Record("geetest captcha: cancelled");
            Device.BeginInvokeOnMainThread(() => CaptchaButtonResult?.Invoke("", false, null));
        }

        public void OneLoginRegisterAndRequestToken(int LoginType)
        {
            DeviceLog.Record("geetest one login: cancelled");
            Device.BeginInvokeOnMainThread(() => OneLoginRequestTokenResult?.Invoke("", GeetestRequestTokenResultType.ReturnButtonClick, new Dictionary<string, string>()));
        }

        public void OneLoginResisterInit() => DeviceLog.Record("geetest one login init");
        public void OneLoginRegiestAgain() => DeviceLog.Record("geetest one login again");
        public void ManualCloseGeetestController() => DeviceLog.Record("geetest close");
    }

    /// <summary>The cache is the app's data folder's cache subfolder.</summary>
    public class CacheUtil : ICacheUtil
    {
        static string CacheDir => Directory.CreateDirectory(Path.Combine(DeviceLog.DataDir, "cache")).FullName;

        public string getTotalCacheSize()
        {
            long bytes = new DirectoryInfo(CacheDir).EnumerateFiles("*", SearchOption.AllDirectories).Sum(f => f.Length);
            return bytes < 1024 * 1024 ? (bytes / 1024.0).ToString("0.00") + "KB" : (bytes / 1024.0 / 1024.0).ToString("0.00") + "MB";
        }

        public void ClearCache()
        {
            foreach (var f in new DirectoryInfo(CacheDir).EnumerateFiles("*", SearchOption.AllDirectories))
                f.Delete();
            DeviceLog.Record("cache cleared");
        }
    }

    public class DeviceService : IDeviceService
    {
        public bool GetApplicationNotificationSettings() => true;
    }

    public class Tosat : MyTosat
    {
        public void Show(string content) => DeviceLog.Record("toast " + content);
    }
}
