/*
 * Payment contract whose outcome is reported as a boolean through payResult.
 */
using System;

namespace Voice
{
    public interface IAlipay
    {
        void pay(string content);
        event Action<bool> payResult;
    }
}
