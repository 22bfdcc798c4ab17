using System;
using Voice.Controls;
using Voice.Models;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderChatMyOutgoingEmojiViewCell : ViewCellWithSelectItemBackgroundColor
    {
        public OrderChatMyOutgoingEmojiViewCell()
        {
            InitializeComponent();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // As in the other order-room cells: system ids and gift notices open no card.
            var data = (MessageData)((TappedEventArgs)e).Parameter;
            if (!data.Content.Type.Equals("BODY_TYPE_GIFT_MESSAGE") && data.User_id > 1000)
            {
                new CardPopPage(data.User_id, this).PopUserCard();
            }
        }
    }
}
