/*
 * Rewarded video contract: init and load by user id, plus result, close and click events.
 */
using System;

namespace Voice.Interface
{
    public interface IUnionMedia
    {
        void Init(string user_id, string codeid);

        void LoadVideo(string user_id, string extrainfo);

        event Action<bool> RewardResult;
        event Action<bool> RewardClose;
        event Action<bool> RewardClick;
    }
}
