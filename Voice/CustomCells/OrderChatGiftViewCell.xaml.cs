/*
 * Handles taps in a gift-message chat cell: each handler reads the MessageData bound as the tap's
 * parameter and, for gift-type content only, calls PopUserCard on a new CardPopPage built from the
 * sender's or recipient's id and this cell.
 */
using System;
using System.Collections.ObjectModel;
using Voice.Models;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderChatGiftViewCell : Voice.Controls.ViewCellWithSelectItemBackgroundColor
    {
        public int RowWordCount = 34;

        public OrderChatGiftViewCell()
        {
            InitializeComponent();
            Appearing += OrderChatGiftViewCell_Appearing;
        }

        void OrderChatGiftViewCell_Appearing(object sender, EventArgs e)
        {
        }

        void User_Tapped(object sender, System.EventArgs e)
        {
            // Both casts throw InvalidCastException unless the event is a tap whose parameter is a
            // MessageData.
            var tappedEventArgs = (MessageData)((TappedEventArgs)e).Parameter;
            if (tappedEventArgs.Content.Type.Equals("BODY_TYPE_GIFT_MESSAGE"))
            {
                var userId = tappedEventArgs.User_id;

                // Ids of 1000 or less open nothing; for example, 1000 is skipped and 1001
                // proceeds.
                if (userId > 1000)
                {
                      new CardPopPage(int.Parse((tappedEventArgs.User_id).ToString()),this).PopUserCard();
                }

            }
        }

        /// <summary>
        /// Follows the same flow as User_Tapped, but reads To_user_id, so the card is built for the
        /// gift's recipient.
        /// </summary>
        void To_user_Tapped(object sender, System.EventArgs e)
        {
            var tappedEventArgs = (MessageData)((TappedEventArgs)e).Parameter;
            if (tappedEventArgs.Content.Type.Equals("BODY_TYPE_GIFT_MESSAGE"))
            {
                var userId = tappedEventArgs.To_user_id;
                if (userId > 1000)
                {
                    new CardPopPage(int.Parse((tappedEventArgs.To_user_id).ToString()),this).PopUserCard();
                }
            }
        }

    }
}
