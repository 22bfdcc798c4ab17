/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginBrowserPage : ContentPage
    {
        public LoginBrowserPage()
        {
            // Builds the page's content as declared in XAML.
            InitializeComponent();
        }
    }
}
