/*
 * Code-behind that loads the page's compiled XAML and shows its navigation bar.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views {
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class RulesPage : ContentPage {
		public RulesPage () {
			InitializeComponent ();
			// Takes effect only while the page is hosted inside a NavigationPage.
			NavigationPage.SetHasNavigationBar (this , true);
		}
	}


}
