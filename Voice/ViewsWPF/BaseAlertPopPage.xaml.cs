/*
 * Shows a popup whose content depends on a type string: the constructor makes one named panel
 * visible and writes the message into that panel's label, and a tap closes the page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseAlertPopPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public BaseAlertPopPage(string type, string message)
        {
            // Must run before the switch, since the named elements it sets are created here.
            InitializeComponent();
            // Matching is exact and case-sensitive; any other string, or null, falls to default
            // and the message is not shown.
            switch (type)
            {
                case "Alert":
                    Alert.IsVisible = true;
                    ErrorAlert.IsVisible = false;
                    SuccessText.Text = message;
                    break;
                case "ErrorAlert":
                    ErrorAlert.IsVisible = true;
                    Alert.IsVisible = false;
                    ErrText.Text = message;
                    break;
                // This case and NamingAlert write to ErrText, the same label the ErrorAlert case
                // uses.
                case "PubilshAlert":
                    PubilshAlert.IsVisible = true;
                    ErrText.Text = message;
                    break;
                case "NamingAlert":
                    NamingAlert.IsVisible = true;
                    ErrText.Text = message;
                    break;
                case "LoginAlert":
                    loginAlert.IsVisible = true;
                    loginAlertText.Text = message;
                    break;
                // Same effect as LoginAlert.
                case "LoginAlertMsg":
                    loginAlert.IsVisible = true;
                    loginAlertText.Text = message;
                    break;



                default:
                    break;
            }



        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The returned task is not awaited, so the handler returns before the pop finishes.
            Navigation.PopModalAsync();
        }
    }
}
