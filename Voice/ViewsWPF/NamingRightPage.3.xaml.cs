using Xamarin.Forms;
using PanCardView;
using Xamarin.Forms.Xaml;
using PanCardView.Processors;
using PanCardView.EventArgs;
using PanCardView.Extensions;
using PanCardView.Extensions;
using FFImageLoading;
using FFImageLoading.Transformations;
using Acr.UserDialogs;
using Xamarin.Essentials;
using Xamarin.Forms.Internals;
using FFImageLoading.Work;
using Refractored.XamForms.PullToRefresh;
using Rg.Plugins.Popup.Extensions;
using Newtonsoft.Json;
using Microsoft.AspNetCore.SignalR.Client;
using Plugin.Media;
using Voice.Model;
using Voice.Model.CommonModels;
using Voice.ViewModels;
using Voice.ViewModels.BaseAppData;
using Voice.ViewModels.Enum;
using Voice.ViewModels.UserDates;
using PanCardView.EventArgs;
using PanCardView.Effects;
using PanCardView.Callbacks;
using PanCardView.Controls;
using PanCardView.Processors;
using PanCardView.EventArgs;
using PanCardView.Extensions;

namespace Voice.ViewsWPF
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NamingRightPage : ContentPage
	{

	}
}
