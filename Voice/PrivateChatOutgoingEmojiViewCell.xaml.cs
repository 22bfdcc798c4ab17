/*
 * Chat list cell for an outgoing emoji message whose user tap opens that user's AboutMePage on the
 * main page's navigation stack.
 */
using System;
using Voice.Models;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivateChatOutgoingEmojiViewCell : ViewCell
    {

        public PrivateChatOutgoingEmojiViewCell()
        {
            InitializeComponent();
        }

        private void User_Tapped(object sender, EventArgs e)
        {
            // The tap gesture must pass a MessageData as its parameter; another type makes this
            // cast throw, and null makes the User_id read throw.
            MessageData messageData = (MessageData)((TappedEventArgs)e).Parameter;
            Application.Current.MainPage.Navigation.PushAsync(new AboutMePage(messageData.User_id));
        }
    }
}
