/*
 * Popup page that pops itself off the popup stack when its close control is tapped, and on confirm
 * opens an alert popup filled with a fixed gift name and price.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyGiftsGridsPopPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public LobbyGiftsGridsPopPage()
        {
            InitializeComponent();
        }

        private void Off_Tapped(object sender, EventArgs e)
        {
            if (Helpers.Helper.IsFastClick(400))
            {
                return;
            }
            // The pop is not awaited, so the handler returns before the close finishes.
            Navigation.PopPopupAsync();
        }
        private void Help_Tapped(object sender, EventArgs e)
        {

        }
        private void GGConfirm_Tapped(object sender, EventArgs e)
        {
            // Both values are fixed literals, quote marks included, passed to the alert as
            // gift_name and gift_money.
            Dictionary<string, string> pairs = new Dictionary<string, string>();
            pairs.Add("gift_name", "”青铜宝箱“");
            pairs.Add("gift_money", "”30币“");
            // The alert is pushed on top of this popup, which stays open underneath.
            Navigation.PushPopupAsync(new AlertPopPage("GiftsGirdsConfirm",pairs));
        }
    }
}
