/*
 * Code-behind for a compiled-XAML cell; its constructor only loads the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{	
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class OrderPushViewCell : ViewCell
	{	
		public OrderPushViewCell ()
		{
			InitializeComponent ();
		}
	}
}
