/*
 * A popup page that loads its XAML layout, sets whether a back icon shows, and removes itself from
 * the popup stack when its close handler runs.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Voice.Models;
using ImageCircle.Forms.Plugin.Abstractions;
using Voice.Helpers;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserAgreementPage: Rg.Plugins.Popup.Pages.PopupPage
	{
		public UserAgreementPage(bool hideback = true)
		{
			InitializeComponent();
            // BackIcon is visible when the argument is true, which is the default, so new
            // UserAgreementPage() shows it and passing false hides it.
            BackIcon.IsVisible = hideback;
        }

        void CloseButton(object sender, EventArgs e) {
           
            // The pop is not awaited, so this handler returns before the popup has finished
            // closing.
            Navigation.PopPopupAsync();
        }
    }
}
