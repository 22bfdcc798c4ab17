/*
 * Chat list cell for an outgoing emoji message; tapping it restarts the lobby heartbeat ticket and
 * may open a user card popup.
 */
using Rg.Plugins.Popup.Extensions;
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
    public partial class LobbyChatMyOutgoingEmojiViewCell : ViewCellWithSelectItemBackgroundColor
    {
        public LobbyChatMyOutgoingEmojiViewCell()
        {
            InitializeComponent();
        }

        void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // This restart runs on every tap, before the gift and user-id checks.
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            var tappedEventArgs = ((TappedEventArgs)e);
            // The tap parameter must be a MessageData, or this cast throws.
            var _messageData = (MessageData)tappedEventArgs.Parameter;
            if(!_messageData.Content.Type.Equals("BODY_TYPE_GIFT_MESSAGE"))
            {
                var user_id = _messageData.User_id;

                // Ids of 1000 or below, and gift messages, open no card.
                if (user_id > 1000)
                {
                    var cardPopPage = new CardPopPage((int.Parse(_messageData.User_id.ToString())), this);
                    cardPopPage.PopUserCard();
                }
            }
        }
    }
}
