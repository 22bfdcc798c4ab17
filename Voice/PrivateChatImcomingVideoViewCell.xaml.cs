/*
 * Chat list cell for incoming video messages whose tap handlers take the tapped row's MessageData
 * and push a page on the main navigation stack: a video page for the message link, or the sender's
 * profile page.
 */
using System;
using Voice.Models;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivateChatImcomingVideoViewCell : ViewCell
    {
        public PrivateChatImcomingVideoViewCell()
        {
            InitializeComponent();
        }

        private void Video_Clicked(object sender, EventArgs e)
        {
            // The tap gesture's CommandParameter must carry the row's MessageData, and the handler
            // must be wired to a TapGestureRecognizer for the cast to hold.
            string linkUrl = (((TappedEventArgs)e).Parameter as MessageData).Content.Link;
            // A null or empty link leaves the tap with no effect.
            if (!string.IsNullOrEmpty(linkUrl))
            {
                Application.Current.MainPage.Navigation.PushAsync(new InfoVideoPage { VideoUrl = linkUrl });
            }
        }

        private void User_Tapped(object sender, EventArgs e)
        {
            MessageData messageData = ((TappedEventArgs)e).Parameter as MessageData;
            // Opens the profile of the message's sender, found by its user id.
            Application.Current.MainPage.Navigation.PushAsync(new AboutMePage(messageData.User_id));
        }
    }
}
