/*
 * A Xamarin.Forms page on Controls.WPFPage whose navigation bar and back button are shown when it
 * is hosted in a NavigationPage.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [DesignTimeVisible(false)]
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestPopPage : Controls.WPFPage
    {
		public TestPopPage ()
		{
            // These are set before InitializeComponent, so any values the XAML sets for them take
            // precedence.
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetHasBackButton(this, true);
            InitializeComponent ();
		}
	}
}
