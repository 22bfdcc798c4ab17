/*
 * Rewarded video contract: load by user and ad ids, with close, click and error events.
 */
using System;

namespace Voice.Interface
{
    public interface IGDTMedia
    {
        void LoadRewardVideo(string user_id, string rewardADid, string extrainfo);

        event Action<bool,string> RewardClose;
        event Action<bool> RewardClick;
        event Action<string> RewardError;
    }
}
