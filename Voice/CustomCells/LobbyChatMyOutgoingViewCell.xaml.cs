/*
 * A lobby chat cell whose tap handler restarts the lobby heartbeat and, for non-gift messages from
 * user IDs above 1000, pops a user card.
 */
using Voice.Controls;
using Voice.Models;
using Voice.Helpers;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyChatMyOutgoingViewCell : ViewCellWithSelectItemBackgroundColor
    {
        public LobbyChatMyOutgoingViewCell()
        {
            InitializeComponent();
        }

        private void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // This runs before any checks, so every tap restarts the heartbeat, including taps on
            // gift messages.
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();

            // The tap parameter must be a MessageData, or this cast throws.
            var msgData = (MessageData)((TappedEventArgs)e).Parameter;

            if (!msgData.Content.Type.Equals("BODY_TYPE_GIFT_MESSAGE"))
            {
                if (msgData.User_id > 1000)
                {
                    new CardPopPage(int.Parse(msgData.User_id.ToString()), this).PopUserCard();
                }
            }
        }
    }
}
