using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using System.Timers;

using Aliyun.OSS;
using Aliyun.OSS.Common;

using Xamarin.Essentials;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using Voice.Utils;
using Voice.Models;
using ImageCircle.Forms.Plugin.Abstractions;
using Voice.Views;
using Voice.Controls;
using Plugin.Media.Abstractions;
using Plugin.Media;
using SMSSDK;
using Voice.Popups;
using FFImageLoading.Transformations;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Rg.Plugins.Popup.Services;

namespace Voice.ViewsWPF
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OrderCenterCSPage : ContentPage
	{
		
	}
}
