/*
 * Defines a ViewCell whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OutgoingViewCell : ViewCell
    {
        /// <summary>
        /// Builds the cell's XAML-defined children when the cell is created.
        /// </summary>
        public OutgoingViewCell() => InitializeComponent();
    }
}
