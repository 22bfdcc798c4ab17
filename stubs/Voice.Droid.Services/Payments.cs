// Stand-ins for the payment SDKs behind IAlipay, IWechat and IIAP: every payment answers not
// paid. WeChat sign-in reports cancelled (no WeChat app on this phone).
using System;
using Xamarin.Forms;

[assembly: Dependency(typeof(Voice.Droid.Services.Alipay))]
[assembly: Dependency(typeof(Voice.Droid.Services.Wechat))]
[assembly: Dependency(typeof(Voice.Droid.Services.InAppPurchase))]
namespace Voice.Droid.Services
{
    public class Alipay : IAlipay
    {
        public event Action<bool> payResult;

        public void pay(string content)
        {
            DeviceLog.Record("alipay pay: not paid");
            Device.BeginInvokeOnMainThread(() => payResult?.Invoke(false));
        }
    }

    public class Wechat : IWechat
    {
        public event Action<bool> payResult;
        public event Action OpenPage;

        /// <summary>No WeChat app: the sign-in is cancelled and nothing comes back.</summary>
        public void login() => DeviceLog.Record("wechat login: cancelled");

        public bool CheckInstall() => false;

        public string loginReturn(string code) => null;

        public void pay(string content)
        {
            DeviceLog.Record("wechat pay: not paid");
            Device.BeginInvokeOnMainThread(() => payResult?.Invoke(false));
        }

        /// <summary>The mini program that would pay: nothing pays, the payment comes back not paid.</summary>
        public void WXLaunchMini(int miniprogramType, string appid, string ghid, string path)
        {
            DeviceLog.Record("wechat mini program " + path);
            Device.BeginInvokeOnMainThread(() => payResult?.Invoke(false));
        }
    }

    public class InAppPurchase : IIAP
    {
        public event Action<bool, string, string> OnTransactionStatus;

        public void pay(string content)
        {
            DeviceLog.Record("iap pay: not paid");
            Device.BeginInvokeOnMainThread(() => OnTransactionStatus?.Invoke(false, content, ""));
        }
    }
}
