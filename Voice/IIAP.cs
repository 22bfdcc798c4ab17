/*
 * In-app payment contract whose transaction outcomes arrive through a three-argument event.
 */
using System;

namespace Voice
{
    public interface IIAP
    {
        void pay(string content);
        event Action<bool, string,string> OnTransactionStatus;
    }
}
