/*
 * Chat list cell for an incoming emoji message whose tap restarts the lobby heartbeat and, for
 * non-gift messages from users above id 1000, opens a user card popup tied to this cell.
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
    public partial class LobbyChatMyImcoingEmojiViewCell : Controls.ViewCellWithSelectItemBackgroundColor
    {
        public LobbyChatMyImcoingEmojiViewCell()
        { InitializeComponent(); }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // This runs before any check, so it happens on every tap, gift messages included.
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // The tap parameter must be a MessageData, or this cast throws.
            MessageData model = (MessageData)((TappedEventArgs)e).Parameter;
            if (!model.Content.Type.Equals("BODY_TYPE_GIFT_MESSAGE"))
            {
                // User ids of 1000 or below open no card.
                if (model.User_id <= 1000) return;
                new CardPopPage(int.Parse(model.User_id.ToString()), this).PopUserCard();
            }
        }
    }
}
