/*
 * Push-service contract covering setup, account binding, single and set-based tag management,
 * teardown and local notifications; every set-based tag call takes an operation name alongside the
 * tags.
 */
using System.Collections.Generic;

namespace Voice.Services
{
    public interface IXGPushService
    {
        void Init();
        void BindAccount(string Account);
        void UnbindAccount(string Account);
        void SetTag(string Tag);
        void SetTags(string OperateName, ISet<string> Tags);
        void AddTags(string OperateName, ISet<string> Tags);
        void DeleteTag(string Tag);
        void DeleteTags(string OperateName, ISet<string> Tags);
        void CleanTags(string OperateName);
        void Destroy();
        void AddLocalNotification();
    }
}
