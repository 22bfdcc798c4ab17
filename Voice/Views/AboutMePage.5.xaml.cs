using PanCardView.Processors;
using Plugin.Media;
using Plugin.Settings.Abstractions;
using Voice.Constant;
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[QueryProperty(nameof(User_id), "user_id")]
	public partial class AboutMePage : ContentPage
	{

	}
}
