/*
 * Code-behind for a view cell whose layout comes from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.CustomCells
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OrderChatToPublicViewCell : Controls.ViewCellWithSelectItemBackgroundColor
    {
		public OrderChatToPublicViewCell ()
		{
			// Builds the XAML layout; named elements stay null until this runs.
			InitializeComponent ();
           
		}



    }
}
