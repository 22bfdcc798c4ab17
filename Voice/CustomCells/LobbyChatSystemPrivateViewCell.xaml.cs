/*
 * Code-behind for a chat list cell whose content is declared in XAML that is compiled at build
 * time.
 */
using ImageCircle.Forms.Plugin.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyChatSystemPrivateViewCell : Voice.Controls.ViewCellWithSelectItemBackgroundColor
    {
        public LobbyChatSystemPrivateViewCell()
        {
            // Builds the cell's views from that XAML markup.
            InitializeComponent();
        }
    }
}
