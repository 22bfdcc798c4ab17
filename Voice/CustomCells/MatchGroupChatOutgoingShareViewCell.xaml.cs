/*
 * Handles two taps on a chat cell, each ignored when IsFastClick reports a repeat: one opens a
 * user card popup, the other pops the current page and uses MessagingCenter to switch to the match
 * page and then send it a room URL.
 */
using System;

using Xamarin.Forms;


using Xamarin.Forms.Xaml;

using Voice.Models;
using Rg.Plugins.Popup.Extensions;
using System.Threading.Tasks;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MatchGroupChatOutgoingShareViewCell : ViewCell
    {
        public MatchGroupChatOutgoingShareViewCell()
        {
            InitializeComponent();
        }


        /// <summary>
        /// 用户跳转
        /// </summary>
        private void User_Tapped(object sender, EventArgs e)
        {

            if (Helpers.Helper.IsFastClick(500))
            {
                return;
            }
            // The tap parameter must be a MessageData; any other type throws InvalidCastException.
            MessageData dataitem = (MessageData)((TappedEventArgs)e).Parameter;


            // The second argument is the binding context of the cell's grandparent.
            Application.Current.MainPage.Navigation.PushPopupAsync(new Voice.Views.MatchCardPopPage(dataitem.User_id, Parent.Parent.BindingContext));
        }







        /// <summary>
        /// 切换房间
        /// </summary>
        private void goRoom_Tapped(object sender, EventArgs e)
        {
            if (Helpers.Helper.IsFastClick(400))
            {
                return;
            }

            var param = ((TappedEventArgs)e).Parameter;
            if (param != null)
            {
                MatchRoom item = (MatchRoom)param;


                // With an empty URL nothing happens and the page stays open.
                if (!string.IsNullOrEmpty(item.RoomEnterUrl))
                {
                    Application.Current.MainPage.Navigation.PopAsync();


                    MessagingCenter.Send(new Services.MessageService(), "JUMPTOPAGE", "MatchPage");

                    // The URL is sent 600 ms after the page switch message, on a background
                    // continuation; PopAsync is not awaited, so the delay is not tied to its
                    // completion.
                    Task.Delay(600).ContinueWith(t =>
                    {
                        MessagingCenter.Send(new Services.MessageService(), "JUMPMATCHPAGE", item.RoomEnterUrl);
                    });
                }
            }
        }
    }
}
