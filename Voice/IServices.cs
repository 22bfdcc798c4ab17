/*
 * Declares three platform contracts: current culture lookup, saving and reading user info by key,
 * and reporting and clearing cache size.
 */
using System.Globalization;

namespace Voice
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();

    }
    public interface ITools
    {
        void SaveUserInfoData(string userinfojson);

        string ReadUserInfoData(string key);
    }

    #region ICacheUtil interface
    /// <summary>
    /// 获取缓存大小与清除缓存
    /// </summary>
    public interface ICacheUtil
    {
        string getTotalCacheSize();
        void ClearCache();
    }
    #endregion
}
