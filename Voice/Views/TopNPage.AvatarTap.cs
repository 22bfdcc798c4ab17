/*
 * Opens an AboutMePage for the user_id of the tapped row's RankData, but only when
 * Helper.IsLogin() reports a login.
 */
using Acr.UserDialogs;
using System;
using System.Runtime.CompilerServices;
using Voice.Helpers;
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Voice.Views
{
    public partial class TopNPage : ContentPage
    {
        private void AvatarClickd(object sender, EventArgs e)
        {
            // Taps while logged out are dropped silently, with no prompt and no navigation.
            if (!Helper.IsLogin()) return;
            // The tapped row's BindingContext is its RankData.
            var user_id = ((RankData)((View)sender).BindingContext).user_id;
            Navigation.PushAsync(new AboutMePage(user_id));
        }
         }
}
