using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Controls;
using Voice.Models;
using Voice.Views;
namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderChatToPublicEmojiViewCell : ViewCellWithSelectItemBackgroundColor
    {
        public OrderChatToPublicEmojiViewCell()
        {
            InitializeComponent();
        }
        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // The tap parameter must be a MessageData, or the cast throws.
            MessageData messageData = (MessageData)((TappedEventArgs)e).Parameter;
            
            // Gift notices never open a card.
            if (!messageData.Content.Type.Equals("BODY_TYPE_GIFT_MESSAGE"))
            {
                // Ids of 1000 or below are system accounts, so tapping their rows opens no profile
                // card.
                if (messageData.User_id > 1000)
                {
                    new CardPopPage(messageData.User_id, this).PopUserCard();
                }

            }
        }
    }
}
