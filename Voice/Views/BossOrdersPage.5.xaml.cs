/*
 * Defines part of a Xamarin.Forms content page whose XAML is compiled ahead of time.
 */
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BossOrdersPage : ContentPage
	{
		public BossOrdersPage()
		{
		}
	}
}
