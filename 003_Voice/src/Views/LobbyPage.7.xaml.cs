using Voice.Model;
using Voice.Service;
using Voice.Tools;
using Voice.ViewModels;
using Voice.Views.LauncherPage;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LobbyPage : ContentPage
	{
	}
}
