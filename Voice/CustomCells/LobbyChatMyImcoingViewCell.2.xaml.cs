/*
 * Code-behind for a list view cell whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyChatMyImcoingViewCell : Voice.Controls.ViewCellWithSelectItemBackgroundColor
    {
        public LobbyChatMyImcoingViewCell()
        {
            // Builds the XAML layout; named elements from the markup stay null until this runs.
            InitializeComponent();
        }
    }
}
