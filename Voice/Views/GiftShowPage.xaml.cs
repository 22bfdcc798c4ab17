/*
 * Shows a popup that plays a gift animation from a given source, above a footer spacer of the
 * requested height. The constructor looks in the popup stack for a page with the same Title and
 * the same source, and if one is found it loads nothing. Tapping closes every stacked popup with
 * this page's Title, while clicking the animation pops all popups.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Plugin.Settings;
using Plugin.Badge.Abstractions;
using Plugin.Media;
using Acr.UserDialogs;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Plugin.Media.Abstractions;
using DLToolkit.Forms.Controls;
using Refractored.XamForms.PullToRefresh;
using Plugin.Calendars.Abstractions;
using Plugins.Toast;
using FFImageLoading;
using FFImageLoading.Work;
using FFImageLoading.Transformations;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GiftShowPage : PopupPage
    {
        public string Gift_Url = "";
        public GiftShowPage(string gift_url, int footerHeight = 0)
        {
            InitializeComponent();

            if (gift_url != null)
            {
                var GiftShowPage_list = PopupNavigation.Instance.PopupStack;
                if (GiftShowPage_list != null && GiftShowPage_list.Count > 0)
                {
                    // Title is the match key, so pages with a null Title never match.
                    var existingPage = GiftShowPage_list.FirstOrDefault(p =>  p.Title != null && p.Title == this.Title);
                    if (existingPage != null && ((GiftShowPage)existingPage).Gift_Url == gift_url)
                    {
                        // Returning here skips both the animation assignment and the footer
                        // height, so neither is set on this instance.
                        return;
                    }
                }
                Gift_Url = gift_url;
                // The source string is handed directly to the animation view.
                animationView.Animation = Gift_Url;
            }

            // With the default footerHeight of 0 there is no spacer.
            footerLayout.HeightRequest = footerHeight;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var GiftShowPage_list = PopupNavigation.Instance.PopupStack;
            if (GiftShowPage_list != null && GiftShowPage_list.Count > 0)
            {
                foreach(var gs in GiftShowPage_list)
                {
                    if (gs != null && gs.Title == this.Title)
                    {
                        // The removal is not awaited, and each matching page is removed with
                        // animation.
                        Rg.Plugins.Popup.Services.PopupNavigation.Instance.RemovePageAsync(gs, true);
                    }
                }
                
            }
        }

        private void animationView_OnClick(object sender, EventArgs e)
        {
            // Unlike the tap handler, this clears every popup whatever its Title.
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
        }
    }
}
