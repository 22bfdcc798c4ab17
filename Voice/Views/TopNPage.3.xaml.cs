/*
 * Code-behind for a Xamarin.Forms page whose constructor only builds the layout declared in its
 * compiled XAML.
 */
using Xamarin.Forms;

namespace Voice.Views
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class TopNPage : ContentPage
    {
        public TopNPage()
        {
            InitializeComponent();
        }
    }
}
