using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
	public partial class LobbyPage : ContentPage
	{
	}
}
