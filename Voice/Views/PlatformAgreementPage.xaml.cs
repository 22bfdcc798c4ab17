/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlatformAgreementPage : ContentPage
    {
        public PlatformAgreementPage()
        {
			// Builds the controls declared in XAML.
			this.InitializeComponent();
        }
	}
}
