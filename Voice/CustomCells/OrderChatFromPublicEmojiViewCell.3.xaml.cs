/*
 * Code-behind for a view cell whose layout comes entirely from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OrderChatFromPublicEmojiViewCell : Controls.ViewCellWithSelectItemBackgroundColor
	{
		public OrderChatFromPublicEmojiViewCell()
		{
			// Builds the controls declared in the XAML; named elements don't exist until this
			// runs.
			InitializeComponent();
		}
	}
}
