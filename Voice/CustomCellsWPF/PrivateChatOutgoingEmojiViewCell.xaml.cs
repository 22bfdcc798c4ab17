/*
 * Chat cell for an outgoing emoji message: taps read the message from the gesture parameter,
 * opening its image in a modal photo viewer or pushing the sender's profile page.
 */
using System;
using Voice.Models;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCellsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivateChatOutgoingEmojiViewCell : ViewCell
    {
        public PrivateChatOutgoingEmojiViewCell()
        {
            InitializeComponent();
        }

        void Image_Clicked(object sender, EventArgs e)
        {
            // The tap gesture's command parameter must carry the bound MessageData.
            MessageData data = (e as TappedEventArgs).Parameter as MessageData;
            string link = data.Content.Link;
            // A null or empty link opens nothing.
            if (!string.IsNullOrEmpty(link))
            {
                // The link is escaped as one data string before the viewer receives it.
                Application.Current.MainPage.Navigation.PushModalAsync(new BrowsePhotosPage { ImageUrl = Uri.EscapeDataString(link) });
            }
        }

        void User_Tapped(object sender, EventArgs e)
        {
            MessageData data = (e as TappedEventArgs).Parameter as MessageData;
            Application.Current.MainPage.Navigation.PushAsync(new AboutMePage(data.User_id));
        }

    }
}
