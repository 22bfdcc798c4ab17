using System;
using Voice.Controls;
using Voice.Helpers;
using Voice.Models;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyChatToPublicEmojiViewCell : ViewCellWithSelectItemBackgroundColor
    {
        public LobbyChatToPublicEmojiViewCell()
        {
            InitializeComponent();
        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Restarted before the early returns, so every tap keeps the lobby heartbeat alive,
            // even on gift or system messages.
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            MessageData Message = (MessageData)((TappedEventArgs)e).Parameter;
            if (Message.Content.Type.Equals("BODY_TYPE_GIFT_MESSAGE"))
            {
                return;
            }
            // Senders with id 1000 or below never open a profile card.
            if (Message.User_id <= 1000)
            {
                return;
            }
            new CardPopPage(Int32.Parse(Message.User_id.ToString()),this).PopUserCard();
        }
    }
}
