/*
 * Builds a list cell whose layout comes from build-time compiled XAML, on top of
 * ViewCellWithSelectItemBackgroundColor.
 */
using Voice.Controls;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderChatFromPublicViewCell : ViewCellWithSelectItemBackgroundColor
    {
        public OrderChatFromPublicViewCell()
        {
            // Creates the XAML-declared views; code referencing them must run after this call.
            InitializeComponent();
        }
    }
}
