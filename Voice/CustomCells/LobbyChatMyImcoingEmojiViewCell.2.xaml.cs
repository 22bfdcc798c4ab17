/*
 * Code-behind for a XAML-defined Xamarin.Forms cell whose constructor only loads its compiled
 * layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyChatMyImcoingEmojiViewCell : Controls.ViewCellWithSelectItemBackgroundColor
    {
        public LobbyChatMyImcoingEmojiViewCell()
        {
            // Loads the XAML-declared views; without this call the cell shows nothing.
            this.InitializeComponent();
        }
    }
}
