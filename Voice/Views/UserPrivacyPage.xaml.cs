/*
 * Popup page that shows or hides its back icon from a constructor flag and pops itself off the
 * popup stack when its close handler runs.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;

using Rg.Plugins.Popup.Extensions;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserPrivacyPage : Rg.Plugins.Popup.Pages.PopupPage
	{
		public UserPrivacyPage (bool hideback = true)
		{
			InitializeComponent ();
            // The flag is assigned directly, so the default true leaves the icon visible.
            BackIcon.IsVisible = hideback;
		}

        void CloseButton(object sender, System.EventArgs e)
        {
            // Not awaited, so the handler returns before the animated pop completes.
            Navigation.PopPopupAsync(true);
        }
    }
}
