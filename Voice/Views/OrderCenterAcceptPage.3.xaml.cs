/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;

using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCenterAcceptPage : ContentPage
    {
        public OrderCenterAcceptPage()
        {
            // Builds the XAML-declared controls, so named elements stay null until this call.
            InitializeComponent();
        }
    }
}
