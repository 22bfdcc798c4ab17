/*
 * Chat cell for an outgoing message: it passes a measured text box height to a caller-set
 * callback, and a tap opens a user card popup for non-gift messages.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Models;
using Voice.Views;

namespace Voice.CustomCells
{ 
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderChatMyOutgoingViewCell : Controls.ViewCellWithSelectItemBackgroundColor
    {
        /// <summary>
        /// Set by the owner of the cell; while it is null, reported heights are dropped.
        /// </summary>
        public System.Action<double> GetViewCellTextBoxHeight;

        public OrderChatMyOutgoingViewCell()
        {
            InitializeComponent();
        }

        public void GetTextBoxHeight(double ActualHeight)
        {
            GetViewCellTextBoxHeight?.Invoke(ActualHeight);
        }
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var message = ((MessageData)((TappedEventArgs)e).Parameter);
            // Gift messages never open a card.
            if (!message.Content.Type.Equals("BODY_TYPE_GIFT_MESSAGE"))
            {
                // Only user ids above 1000 open a card; an id of 1000 or less does nothing.
                if (message.User_id > 1000)
                {
                    CardPopPage page = new CardPopPage(int.Parse(message.User_id.ToString()), this);
                    page.PopUserCard();
                }
            }
        }
    }
}
