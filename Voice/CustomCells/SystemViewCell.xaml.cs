/*
 * A view cell whose layout comes entirely from its paired compiled XAML, loaded by
 * InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SystemViewCell : ViewCell
    {
        public SystemViewCell()
        {
            InitializeComponent();
        }
    }
}
