using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Controls;

namespace Voice.CustomCells{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyChatWelcomeViewCell : ViewCellWithSelectItemBackgroundColor
    {
		/// <summary>
		/// Cell for a user-joined-room chat message; all styling lives in XAML triggers.
		/// </summary>
		public LobbyChatWelcomeViewCell()
		{
			// Required before any named element such as username or RoleName exists.
			InitializeComponent();
		}
	}
}
