/*
 * Handles the buttons and taps on a popup alert. Most handlers report a yes/no outcome through the
 * Result or HeartBeatCheckEvent callback and then close the popup; two instead broadcast a
 * reconnection choice through MessagingCenter. Some close every open popup rather than only this
 * one, and two then push a new page. The heartbeat countdown shares currentShowSecounds with
 * LobbyHereClicked, so whichever comes first, a tap or reaching zero, settles the outcome.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using Voice.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    public partial class AlertPopPage :Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// The subscriber is told true before the pop is requested.
        /// </summary>
        private void Pay_Tapped(object sender, EventArgs e)
        {
            if (this.Result != null)
            {
                this.Result(this, true);
            }
            Navigation.PopPopupAsync();
        }

        private void PublicBtnOK_Clicked(object sender, EventArgs e)
        {
            if (this.Result != null)
            {
                this.Result(this, true);
            }
            Navigation.PopPopupAsync();
        }



        /// <summary>
        /// Subscribers to "RECONNECTION_STATUS" tell the two choices apart by the integer: 0 here,
        /// 1 for ReconnectionClicked.
        /// </summary>
        private void HereClicked(object sender, EventArgs e)
        {
            MessagingCenter.Send(new Services.MessageService(), "RECONNECTION_STATUS", 0);
            Navigation.PopPopupAsync();
        }
        private void ReconnectionClicked(object sender, EventArgs e)
        {
            MessagingCenter.Send(new Services.MessageService(), "RECONNECTION_STATUS", 1);
            Navigation.PopPopupAsync();
        }

        /// <summary>
        /// Ticks once a second. With a length of 3, the ticks show "2s", "1s", then "0s". On the
        /// last tick it reports false, closes the popup, and returns false, which stops the timer.
        /// </summary>
        private void HeartBeatAlertMessageInit(int _countdownTimeLength)
        {

            HeartBeatMessageCountDownLength = _countdownTimeLength;
            currentShowSecounds = HeartBeatMessageCountDownLength;

            Device.StartTimer(
               TimeSpan.FromSeconds(1),
               () =>
               {
                   // This is reached when LobbyHereClicked has already zeroed the counter, so the
                   // timer stops without reporting false a second time.
                   if (currentShowSecounds == 0)
                   {
                       return false;
                   }

                   currentShowSecounds--;
                   // The label may only change on the UI thread, so the update is marshalled there
                   // when the timer callback runs elsewhere.
                   if (MainThread.IsMainThread)
                   {
                       LobbyHearttime.Text = currentShowSecounds.ToString() + "s";
                   }
                   else
                   {
                       Device.BeginInvokeOnMainThread(() =>
                       {
                           LobbyHearttime.Text = currentShowSecounds.ToString() + "s";
                       });
                   }
                  
                   if (currentShowSecounds <= 0)
                   {
                       if (HeartBeatCheckEvent != null)
                       {
                           HeartBeatCheckEvent(this, false);
                       }
                       // Exceptions thrown synchronously by the pop are swallowed, so the timer
                       // still stops.
                       try
                       {
                           Navigation.PopPopupAsync();
                       }
                       catch (Exception)
                       {

                       }
                       return false;
                   }
                   return true;
               });

        }

        private void LobbyHereClicked(object sender, EventArgs e)
        {
            // Zeroing the counter makes the next timer tick end silently, so only the true outcome
            // is reported.
            currentShowSecounds = 0;
            if (HeartBeatCheckEvent != null)
            {
                HeartBeatCheckEvent(this, true);
            }

            Navigation.PopPopupAsync();
        }

        private void HongBao_Tapped(object sender, EventArgs e)
        {
            // Taps for which Helper.IsFastClick(400) returns true are ignored.
            if (Helper.IsFastClick(400))
            {
                return;
            }
            Navigation.PopPopupAsync();
            Navigation.PushAsync(new RewardVideoPage());
        }

        private void CancelID_Clicked(object sender, EventArgs e)
        {
            // PopAllPopupAsync closes every open popup, not just this one, before the
            // cancel-account page is pushed.
            Navigation.PopAllPopupAsync();
            Navigation.PushAsync(new CancelAccountPage());
        }

        private void Cancel_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            Navigation.PopAllPopupAsync();
        }

        private void goRoom_Clicke(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            if (this.Result != null)
            {
                this.Result(this, true);
            }
            Navigation.PopAllPopupAsync();
        }
        private void ShareRoom_Confirm(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            if (this.Result != null)
            {
                this.Result(this, true);
            }
            Navigation.PopAllPopupAsync();
        }

        private void TapCancelReturn(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            if (this.Result != null)
            {
                // Apart from the countdown timeout, this is the only handler that reports false to
                // its listener.
                this.Result(this, false);
            }
            Navigation.PopAllPopupAsync();
        }
    }
}
