/*
 * Popup page that chooses which XAML-defined alert panel to show from a type string and writes the
 * message into a label.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    // 提示
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseAlertPopPage : PopupPage
    {
        public BaseAlertPopPage(string type, string message)
        {
            // This must run before the switch, because the named elements it uses are set up only
            // when the XAML loads.
            InitializeComponent();
            // Matching is exact and case-sensitive, and any other type changes nothing.
            switch (type)
            {
                case "Alert":
                    this.Alert.IsVisible = true;
                    this.ErrorAlert.IsVisible = false;
                    this.SuccessText.Text = message;
                    break;
                case "ErrorAlert":
                    this.ErrorAlert.IsVisible = true;
                    this.Alert.IsVisible = false;
                    this.ErrText.Text = message;
                    break;
                // This case and NamingAlert put the message in ErrText and leave the other panels'
                // visibility unchanged.
                case "PubilshAlert":
                    this.PubilshAlert.IsVisible = true;
                    this.ErrText.Text = message;
                    break;
                case "NamingAlert":
                    this.NamingAlert.IsVisible = true;
                    this.ErrText.Text = message;
                    break;
                default:
                    break;
            }
        }
    }
}
