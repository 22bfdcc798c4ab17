/*
 * Builds a Xamarin.Forms page from its compiled XAML, then runs createRecipeFilter once the markup
 * is loaded. It also declares toggle handlers for the contact, account, IP and device switches.
 */
using Voice.Global;
using Voice.Model.API;
using Voice.Model.API.Req;
using Voice.Model.Common;
using Voice.ViewsWPF.GridF;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SystemOrdersPage : ContentPage
	{
		public SystemOrdersPage()
		{
			this.InitializeComponent();
			// This call comes after InitializeComponent, so any XAML-created elements that
			// createRecipeFilter touches already exist.
			createRecipeFilter();
		}
		private void Contact_switch_Toggled(Xamarin.Forms.View sender, bool e)
		{
		}

		private void Account_switch_Toggled(Xamarin.Forms.View sender, bool e)
		{
		}

		private void Ip_switch_Toggled(Xamarin.Forms.View sender, bool e)
		{
		}

		private void Device_Switch_Toggled(Xamarin.Forms.View sender, bool e)
		{
		}
	}
}
