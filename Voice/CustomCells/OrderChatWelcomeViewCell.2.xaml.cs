/*
 * Code-behind for a compiled-XAML cell; its constructor only loads the markup, other behaviour
 * comes from the base cell.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{	
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class OrderChatWelcomeViewCell : Voice.Controls.ViewCellWithSelectItemBackgroundColor
	{	
		public OrderChatWelcomeViewCell ()
		{
			InitializeComponent ();
		}

	}
}
