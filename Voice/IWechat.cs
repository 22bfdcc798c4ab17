using System;

namespace Voice
{
    /// <summary>
    /// One payResult event reports both sharing and payment, so a handler subscribed for one also
    /// receives the other.
    /// </summary>
    public interface IWechat
    {
        void login();
        bool CheckInstall();
        string loginReturn(string code);
        void pay(string content);
        /// <summary>
        /// 分享或支付成功
        /// </summary>
        event Action<bool> payResult;
        event Action OpenPage;

        /// <summary>
        /// 打开微信小程序
        /// </summary>
        /// <param name="miniprogramType">跳转目标微信小程序的version类型。0是正式版、1是开发版、 2是体验版 当app处于开发模式时，可使用开发版或者体验版跳转。</param>
        /// <param name="appid">跳转目标微信小程序的appId</param>
        /// <param name="ghid">跳转目标微信小程序的原始Id</param>
        /// <param name="path">可为空，打开特定页面的路径</param>
        void WXLaunchMini(int miniprogramType, string appid, string ghid, string path);
    }
}
