/*
 * Xamarin.Forms content page whose constructor only builds its declared components.
 */
using Xamarin.Forms;

namespace Voice.ViewsWPF
{
	public partial class TextAccountPage : ContentPage
	{
		public TextAccountPage ()
		{
			InitializeComponent ();
		}
	}
}
