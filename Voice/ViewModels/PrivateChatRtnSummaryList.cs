using System.Collections.Generic;

namespace Voice.ViewModels
{
    /// <summary>
    /// The summary of unread messages the desktop window keeps, one entry per notice type (1
    /// system, 2 interaction, 3 order push) or per chat partner's id; reading the messages
    /// removes the entry. The phone app only removes.
    /// </summary>
    public class PrivateChatRtnSummaryList
    {
        private static readonly PrivateChatRtnSummaryList Instance = new PrivateChatRtnSummaryList();
        private readonly List<int> PrivateChatInfos = new List<int>();

        public static PrivateChatRtnSummaryList getIntance()
        {
            return Instance;
        }

        public void RemovePrivateChatInfo(int id)
        {
            lock (PrivateChatInfos)
                PrivateChatInfos.RemoveAll(i => i == id);
        }
    }
}
