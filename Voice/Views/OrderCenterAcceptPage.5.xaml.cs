/*
 * Builds a XAML page whose bindings read from an order-center view model created for the given
 * type.
 */
using Voice.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OrderCenterAcceptPage : ContentPage
	{
		public OrderCenterAcceptPage(string title, int type = 1)
		{
			InitializeComponent();
			// When no type is passed, the view model receives the default of 1.
			BindingContext = new OrderCenterPageViewModel(type);
		}
	}
}
