/*
 * Code-behind for a chat cell that, when tapped, opens a user card popup for the message's sender
 * unless the message is a gift.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Voice.Models;
using Newtonsoft.Json;
using Voice.Views;


namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderChatFromPublicEmojiViewCell : Voice.Controls.ViewCellWithSelectItemBackgroundColor
    {
        public OrderChatFromPublicEmojiViewCell()
        {
            InitializeComponent();
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The tap parameter must be a MessageData, or this cast throws.
            var data = (MessageData)((TappedEventArgs)e).Parameter;
            // Gift messages never open a card, and a null Content or Type throws here.
            if (!data.Content.Type.Equals("BODY_TYPE_GIFT_MESSAGE"))
            {
                var user_id = data.User_id;
                // Only ids above 1000 open a card: 1001 opens one, while 1000 does nothing.
                if (user_id > 1000)
                {
                    new CardPopPage(user_id, this).PopUserCard();
                }
            }

        }
    }
}
