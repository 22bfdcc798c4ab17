/*
 * A list cell for incoming group-chat video messages: tapping the video opens a video page for the
 * message's link, and tapping the user opens the sender's card popup. Both handlers take the
 * tapped MessageData from the gesture's parameter.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MatchGroupChatImcomingVideoViewCell : ViewCell
    {
        public MatchGroupChatImcomingVideoViewCell()
        {
            InitializeComponent();

        }

        void Video_Clicked(object sender, EventArgs e)
        {
            var parameter = (MessageData)(((TappedEventArgs)e).Parameter);
            var url = parameter.Content.Link;


            // A null or empty link opens nothing.
            if (!string.IsNullOrEmpty(url))
            {
                Application.Current.MainPage.Navigation.PushAsync(new Views.InfoVideoPage() { VideoUrl = url });
            }
        }
        void User_Tapped(object sender, EventArgs e)
        {
            // Returns early when Helper.IsFastClick(500) reports a fast tap, so no second popup is
            // pushed.
            if (Helper.IsFastClick(500))
            {
                return;
            }
            var model = (MessageData)(((TappedEventArgs)e).Parameter);
            // The binding context two parents up goes to the popup.
            Application.Current.MainPage.Navigation.PushPopupAsync(new Views.MatchCardPopPage(model.User_id, Parent.Parent.BindingContext), true);
        }
    }
}
