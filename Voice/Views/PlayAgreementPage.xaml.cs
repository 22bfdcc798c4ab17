/*
 * Code-behind for a Xamarin.Forms page whose content comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlayAgreementPage : ContentPage
    {
        public PlayAgreementPage()
        {
			// Creates the page's XAML-declared controls.
			this.InitializeComponent();
        }
	}
}
