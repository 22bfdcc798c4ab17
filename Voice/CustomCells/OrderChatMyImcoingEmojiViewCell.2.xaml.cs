/*
 * A list cell whose layout and bindings are defined entirely in its compiled XAML.
 */
using Voice.Models;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderChatMyImcoingEmojiViewCell : Controls.ViewCellWithSelectItemBackgroundColor
    {
        public OrderChatMyImcoingEmojiViewCell()
        {
            // Loads the controls declared in the paired XAML.
            InitializeComponent();
        }
    }
}
