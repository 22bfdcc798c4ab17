/*
 * Adds to the compiled XAML page a nested class that holds an object array and a reference back to
 * the page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[XamlFilePath("Views\\OrderCenterCSPage.xaml")]
	public partial class OrderCenterCSPage : ContentPage
	{
		private sealed partial class vm 
		{
			public vm()
			{
			}
			internal object[] parentValues;
			internal OrderCenterCSPage root;
		}
	}
}
