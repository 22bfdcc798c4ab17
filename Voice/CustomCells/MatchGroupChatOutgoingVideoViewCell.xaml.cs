/*
 * A chat cell for an outgoing video message: tapping the video opens a modal video page with the
 * message's link, and tapping the sender opens a popup card for that user. Both handlers cast the
 * tap's parameter to MessageData, so the XAML gesture must pass the message as its parameter.
 */
using System;

using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MatchGroupChatOutgoingVideoViewCell : ViewCell
	{
		public MatchGroupChatOutgoingVideoViewCell()
		{
            InitializeComponent();
        }

        void Video_Clicked(object sender, EventArgs e)
        {
            Models.MessageData messageData = (Models.MessageData)((TappedEventArgs)e).Parameter;
            var VideoUrl = messageData.Content.Link;
            // A message with no link opens nothing.
            if (!string.IsNullOrEmpty(VideoUrl))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Application.Current.MainPage.Navigation.PushModalAsync(new Voice.Views.InfoVideoPage() { VideoUrl = VideoUrl });
                });
            }
        }

        void User_Tapped(object sender, EventArgs e)
        {
            // Returns early when IsFastClick(500) reports a quick repeat, so rapid taps don't push
            // several popups.
            if (Helpers.Helper.IsFastClick(500))
            {
                return;
            }
            Models.MessageData messageData = (Models.MessageData)((TappedEventArgs)e).Parameter;

            // Passes the BindingContext from two levels above the cell, not the cell's own message
            // context.
            var pushpage = new Voice.Views.MatchCardPopPage(messageData.User_id, Parent.Parent.BindingContext);
            Application.Current.MainPage.Navigation.PushPopupAsync(pushpage);
        }
    }
}
