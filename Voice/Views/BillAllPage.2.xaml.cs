/*
 * Builds a Xamarin.Forms page whose layout comes from XAML compiled at build time.
 */
using Voice.Models;
using Voice.ViewModels;
using Voice.Views.Popup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BillAllPage : ContentPage
    {
        public BillAllPage()
        {
            // Creates the XAML-declared controls, so code must not touch them before this call.
            InitializeComponent();
        }
    }
}
