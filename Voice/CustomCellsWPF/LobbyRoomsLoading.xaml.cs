/*
 * Defines a Xamarin.Forms view cell whose content comes entirely from its XAML compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCellsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyRoomsLoading : ViewCell
    {
        public LobbyRoomsLoading()
        {
            // Builds the XAML-declared views; named elements are unavailable until this runs.
            InitializeComponent();
        }
    }
}
