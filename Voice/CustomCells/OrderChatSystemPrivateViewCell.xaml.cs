/*
 * Code-behind for a chat list cell whose whole layout is declared in its compiled XAML.
 */
using Voice.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderChatSystemPrivateViewCell : ViewCellWithSelectItemBackgroundColor
    {
        public OrderChatSystemPrivateViewCell()
        {
            // Builds the XAML-defined view tree for this cell.
            InitializeComponent();
        }
    }
}
