/*
 * Platform tools contract bundling device id, channel and version lookups, Umeng event and page
 * start/end tracking, launching another app by URL, saving a base64 image to the album, adding
 * calendar entries, opening the app market and showing a splash ad window.
 */
using System.Collections.Generic;

namespace Voice
{
    public interface ICommonTools
    {

        string GetUMID();

        /// <summary>
        /// 获取市场渠道
        /// </summary>
        string GetChannelName();
        
        void UmengTrack(string event_id, Dictionary<string, string> track);

        void UmengOnPageStart(string title);

        void UmengOnPageEnd(string title);

        /// <summary>
        /// 获取版本号
        /// </summary>
        int GetVersionCode();

        /// <summary>
        /// 拉起三方应用
        /// </summary>
        bool pullApp(string url);

        /// <summary>
        /// 系统相册 保存图片
        /// </summary>
        bool ExportBitmapAsPNG(string imageBase64);

        void AddCalendar(string title, string description, long reminderTime, int previousDate);

        void OpenApplicationMarket();

        void PullGDTSplashADWindow();
    }
}
