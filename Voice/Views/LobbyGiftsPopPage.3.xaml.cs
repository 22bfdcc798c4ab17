using System.Security.Permissions;
using Acr.UserDialogs;
using FFImageLoading;
using FFImageLoading.Transformations;
using Rg.Plugins.Popup.Animations;
using Newtonsoft.Json;
using Plugin.AudioRecorder;
using Plugin.FilePicker;
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using Voice.DependencyInterface;
using Voice.Model;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Internals;

using System.Runtime.CompilerServices;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyGiftsPopPage : Rg.Plugins.Popup.Pages.PopupPage
    {
    
    }
}
