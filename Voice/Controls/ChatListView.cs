using Xamarin.Forms;

namespace Voice.Controls
{
    /// <summary>The list of a chat's messages (on the phone its renderer keeps it at the newest message).</summary>
    public class ChatListView : ListView
    {
        public ChatListView() : base(ListViewCachingStrategy.RecycleElement)
        {
        }
    }
}
