/*
 * Code-behind for a RelativeLayout whose XAML markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NamingView : RelativeLayout
    {
        public NamingView()
        {
            // Builds the child views declared in the matching XAML markup.
            InitializeComponent();
        }
    }
}
