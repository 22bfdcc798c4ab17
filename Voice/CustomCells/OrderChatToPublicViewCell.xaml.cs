/*
 * Chat message cell that passes a measured text height to an optional callback and, when tapped,
 * opens a user card for non-gift messages from user ids above 1000.
 */
using System;
using Voice.Controls;
using Voice.Models;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderChatToPublicViewCell : ViewCellWithSelectItemBackgroundColor
    {
        public OrderChatToPublicViewCell()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Optional listener for text-box heights; GetTextBoxHeight does nothing while it is unset.
        /// </summary>
        public Action<double> GetViewCellTextBoxHeight;

        public int RowWordCount = 34;
        public void GetTextBoxHeight(double ActualHeight)
        {
            if (GetViewCellTextBoxHeight != null)
                GetViewCellTextBoxHeight(ActualHeight);
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var MessageData = (MessageData)((TappedEventArgs)e).Parameter;

            // Gift messages never open a card.
            if (!MessageData.Content.Type.Equals("BODY_TYPE_GIFT_MESSAGE"))
            {
                long uid = MessageData.User_id;

                // For example, id 1000 opens nothing, while 1001 opens a card.
                if (uid > 1000)
                {
                    new CardPopPage(int.Parse(MessageData.User_id.ToString()), this).PopUserCard();

                }
            }
        }
    }
}
