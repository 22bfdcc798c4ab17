/*
 * Code-behind for a view cell whose layout comes from its paired XAML, compiled at build time.
 */
using Voice.Controls;
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderChatMyImcomingViewCell : ViewCellWithSelectItemBackgroundColor
    {
        public OrderChatMyImcomingViewCell()
        {
            // Builds the XAML-declared views; without this call the cell has no content.
            InitializeComponent();
        }
    }
}
