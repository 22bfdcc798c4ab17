/*
 * Adds to the card popup a test of whether a given seat is occupied by the current user, matched
 * by user ID.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Voice.Models;

namespace Voice.ViewsWPF
{
    public partial class CardPopPage : PopupPage
    {
        private Boolean IsCurrentUserSeat(Seat p)
        {
            // The user null check runs first, so an unoccupied seat yields false rather than
            // throwing when user_id is read.
            return (p.user != null && p.user.user_id == User_ID);
        }
    }
}
