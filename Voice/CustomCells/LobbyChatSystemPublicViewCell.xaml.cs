/*
 * Code-behind for another chat list cell whose views are all declared in its compiled XAML.
 */
using ImageCircle.Forms.Plugin.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyChatSystemPublicViewCell : Voice.Controls.ViewCellWithSelectItemBackgroundColor
    {
        public LobbyChatSystemPublicViewCell()
        {
            // Creates those views when the cell is constructed.
            InitializeComponent();
            
        }
    }
}
