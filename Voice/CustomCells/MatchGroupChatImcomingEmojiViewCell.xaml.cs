/*
 * Chat list cell for an incoming emoji message whose tap handler opens a sender card popup,
 * passing the sender id and a binding context taken from further up the visual tree.
 */
using System;
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Helpers;
using Rg.Plugins.Popup.Extensions;
using Voice.Views;
using Voice.ViewModels;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MatchGroupChatImcomingEmojiViewCell : ViewCell
	{
		public MatchGroupChatImcomingEmojiViewCell ()
		{
			InitializeComponent ();
		}

        private void User_Tapped(object sender, EventArgs e)
        {
            // Returns early when IsFastClick(500) is true, so rapid repeat taps do not push
            // several popups.
            if (Voice.Helpers.Helper.IsFastClick(500)) { return; }
            // The tap gesture's parameter must be a MessageData, or this cast throws.
            MessageData messageData = (MessageData)((TappedEventArgs)e).Parameter;
            // Parent.Parent reads the binding context two levels above the cell.
            Application.Current.MainPage.Navigation.PushPopupAsync(new Voice.Views.MatchCardPopPage(messageData.User_id, this.Parent.Parent.BindingContext));
        }
    }
}
