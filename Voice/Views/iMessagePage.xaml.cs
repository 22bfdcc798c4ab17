/*
 * Xamarin.Forms page with compiled XAML, loaded when it is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class iMessagePage : ContentPage
    {
        public iMessagePage()
        {
            // Builds the XAML-declared controls; access them only after this call.
            InitializeComponent();
        }
    }
}
