/*
 * Chat cell whose tap handler opens a user card popup for the tapped message's sender, except for
 * gift messages and user ids of 1000 or below.
 */
using System;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Controls;
using Voice.Models;
using Voice.Views;
using FFImageLoading.Forms;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderChatWelcomeViewCell : ViewCellWithSelectItemBackgroundColor
    {
        public int RowWordCount = 34;

        public OrderChatWelcomeViewCell()
        {
            InitializeComponent();
           
        }

        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // The tap parameter must be the bound MessageData; any other type makes this cast
            // throw.
            MessageData messageData = (MessageData)((TappedEventArgs)e).Parameter;
            if (!messageData.Content.Type.Equals("BODY_TYPE_GIFT_MESSAGE"))
            {
                // Worked example: id 1001 opens a card, but id 1000 does not.
                if (messageData.User_id > 1000)
                {
                    CardPopPage card = new CardPopPage(int.Parse(messageData.User_id.ToString()), this);
                    card.PopUserCard();
                }
            }
        }
    }
}
