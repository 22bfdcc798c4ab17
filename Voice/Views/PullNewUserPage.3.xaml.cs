/*
 * Creates the page and loads its layout from XAML, which is compiled at build time.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PullNewUserPage : ContentPage
	{
        #region 构造函数
		public PullNewUserPage()
		{
            // Builds the XAML-declared elements, which must exist before anything uses them.
            this.InitializeComponent();
            

        }
        #endregion
    }
}
