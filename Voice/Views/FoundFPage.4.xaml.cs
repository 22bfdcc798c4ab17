using Microsoft.AspNetCore.SignalR.Client;
using Plugins.Toast;
using Rg.Plugins.Popup.Extensions;
using Voice.ApiServices;
using Voice.ExtensionMethod;
using Voice.Helper;
using Voice.Model;
using Voice.Popups;
using Voice.Popups.ViewModel;
using Voice.Popups.ViewModel.FoundF;
using Voice.ViewModels.FoundF;
using Voice.ViewModels.PullToRefreshed;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace Voice.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FoundFPage : ContentPage
	{

	}
}
