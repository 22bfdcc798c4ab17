/*
 * A chat list cell; tapping it restarts the lobby heartbeat and, for non-gift messages from users
 * with an id above 1000, opens that user's card popup.
 */
using System;
using Voice.Helpers;
using Voice.Models;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyChatMyImcoingViewCell : Voice.Controls.ViewCellWithSelectItemBackgroundColor
    {
        public LobbyChatMyImcoingViewCell()
        {
            InitializeComponent();
        }

        void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // Runs before any checks, so every tap resets the heartbeat, including taps on gift
            // messages.
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // The tap parameter must be a MessageData, or this cast throws.
            var data = (MessageData)((TappedEventArgs)e).Parameter;
            if (!data.Content.Type.Equals("BODY_TYPE_GIFT_MESSAGE"))
            {
                int id = data.User_id;
                if (id > 1000)
                {
                    var popup = new CardPopPage(int.Parse(data.User_id.ToString()), this);
                    popup.PopUserCard();
                }
            }
        }
    }
}
