/*
 * A chat list cell for outgoing video messages, with two tap handlers that read the tapped message
 * from the gesture's parameter. A video tap opens a modal player for the message's link, and a
 * user tap opens a profile page for the message's user id.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.Xaml.Extensions;
using Voice.Views;

namespace Voice
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivateChatOutgoingVideoViewCell : ViewCell
    {
        public PrivateChatOutgoingVideoViewCell()
        {
            InitializeComponent();
        }

        void Video_Clicked(object sender, EventArgs e)
        {          
            var Datas = (((TappedEventArgs)e).Parameter as Models.MessageData);
            string VideoUrl = Datas.Content.Link;
            // A null or empty link opens nothing.
            if (!string.IsNullOrEmpty(VideoUrl))
            {
                // The modal push is queued onto the UI thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    Xamarin.Forms.Application.Current.MainPage.Navigation.PushModalAsync(new InfoVideoPage { VideoUrl = VideoUrl });                   
                });
            }
        }

        private void User_Tapped(object sender, EventArgs e)
        {
            var Datas = (((TappedEventArgs)e).Parameter as Models.MessageData);
            // A normal push rather than a modal one, so back navigation returns to the chat.
            Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new AboutMePage(Datas.User_id));
        }
    }
}
