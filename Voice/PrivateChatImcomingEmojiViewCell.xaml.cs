/*
 * A chat list cell for incoming emoji messages whose tap handler opens the sender's profile page,
 * using the user id carried by the tapped message.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using FFImageLoading.Forms;
using Plugin.Geolocator;
using System.Net.Http;
using Plugins.Toast;
using Rg.Plugins.Popup.Services;
using Voice.Controls;

namespace Voice
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PrivateChatImcomingEmojiViewCell : ViewCell
	{
		public PrivateChatImcomingEmojiViewCell ()
		{
			InitializeComponent();
		}

        private void User_Tapped(object sender, EventArgs e)
        {
            // The tap gesture's parameter must be a MessageData; any other type makes this cast
            // throw.
            var item = (MessageData)((TappedEventArgs)e).Parameter;
            // The push is not awaited, so the handler returns before navigation finishes.
            Application.Current.MainPage.Navigation.PushAsync(new AboutMePage(item.User_id));
        }
    }
}
