/*
 * Shows a guide popup with one of two panels, chosen by the type string passed in, and closes
 * itself when the user taps a button or link. Handlers record in Settings that a guide was seen,
 * send a "guidance" analytics event through ICommonTools, or broadcast a JUMPTOPAGE message asking
 * for MatchPage.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using Voice.Helpers;
using Voice.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewUserGuidePopPage: Rg.Plugins.Popup.Pages.PopupPage
    {
        public NewUserGuidePopPage(string type)
        {
            InitializeComponent();

            // Any type other than the two matched strings, including null, leaves both panels'
            // visibility unchanged.
            switch (type)
            {
                case "NewUserHome":
                    newuserhome.IsVisible = true;
                    break;
                case "NewUserMy":
                    newusermy.IsVisible = true;
                    break;
                default:
                    break;
            }


		}
		private void Button_Clicked(object sender, EventArgs e)
		{
            Settings.IsDisplayedGuide_Home = true;
            // The pop is not awaited, so the coupon flag below is set while the popup is still
            // closing.
            base.Navigation.PopPopupAsync();

            // Only "0" becomes "1"; any other value is left as it is.
            if (Settings.IsDIsplayLoginCoupon== "0")
            {
                Settings.IsDIsplayLoginCoupon = "1";
            }
		}
        private void Button_Clicked_My(object sender, EventArgs e)
        {
            Settings.IsDisplayedGuide_My = true;
            base.Navigation.PopPopupAsync();

        }
        private void LobbyRoom_Tapped(object sender, EventArgs e)
        {

            // Failures from closing, tracking or messaging are all swallowed.
            try
            {
                base.Navigation.PopPopupAsync();
                Dictionary<string, string> analytics = new Dictionary<string, string>();
                analytics.Add("name", "MatchPage");
                DependencyService.Get<ICommonTools>().UmengTrack("guidance", analytics);
                // JUMPTOPAGE subscribers receive "MatchPage" as the argument.
                MessagingCenter.Send(new MessageService(), "JUMPTOPAGE", "MatchPage");
            }
            catch(Exception)
            {

            }
        }
        private void My_Tapped(object sender, EventArgs e)
        {
            Dictionary<string, string> analytics = new Dictionary<string, string>();
            analytics.Add("name", "MyPage");
            DependencyService.Get<ICommonTools>().UmengTrack("guidance", analytics);
            base.Navigation.PopPopupAsync();
        }
    }
}
