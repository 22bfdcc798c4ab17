using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InteractionPlainMessageViewCell : ViewCell
    {
        public InteractionPlainMessageViewCell()
        {
            InitializeComponent();
        }
    }
}
