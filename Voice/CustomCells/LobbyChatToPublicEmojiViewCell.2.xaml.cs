/*
 * Code-behind for a list cell whose layout is defined in compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyChatToPublicEmojiViewCell : Controls.ViewCellWithSelectItemBackgroundColor
    {
        public LobbyChatToPublicEmojiViewCell()
        {
			// Builds the markup-declared elements; without this call they are never created.
			InitializeComponent();
        }
	}
}
