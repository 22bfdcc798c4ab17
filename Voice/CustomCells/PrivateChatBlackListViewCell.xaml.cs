/*
 * Defines a Xamarin.Forms list cell whose layout comes from its build-time compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivateChatBlackListViewCell : ViewCell
    {
        public PrivateChatBlackListViewCell()
        {
            // Builds the XAML-declared view tree; the cell shows nothing without it.
            InitializeComponent();
        }
    }
}
