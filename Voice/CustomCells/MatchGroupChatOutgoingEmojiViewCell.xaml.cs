/*
 * Cell that opens a MatchCardPopPage popup when the user is tapped, passing the tapped message's
 * User_id and the binding context found two parents up.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Helpers;
using Voice.Models;
using Voice.Views;
using Rg.Plugins.Popup.Extensions;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MatchGroupChatOutgoingEmojiViewCell : ViewCell
    {
        public MatchGroupChatOutgoingEmojiViewCell()
        {
            InitializeComponent();
        }

        private void User_Tapped(object sender, EventArgs e)
        {
            // Stops here when Helper.IsFastClick(500) reports a fast click.
            if (Helper.IsFastClick(500))
                return;
            // The tap's Parameter must be a MessageData, or the cast throws.
            MessageData data = (MessageData)((TappedEventArgs)e).Parameter;
            Application.Current.MainPage.Navigation.PushPopupAsync(new MatchCardPopPage(data.User_id, Parent.Parent.BindingContext));
        }
    }
}
