/*
 * Code-behind for another chat cell; its layout is likewise declared entirely in compiled XAML.
 */
using Voice.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderChatSystemPublicViewCell : ViewCellWithSelectItemBackgroundColor
    {
        public OrderChatSystemPublicViewCell()
        {
            // Creates the XAML-declared elements.
            InitializeComponent();
        }
    }
}
