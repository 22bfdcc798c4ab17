using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DLToolkit.Forms.Controls;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Voice.Models;
using Voice.Services;
using Voice.Resx;
using Refractored.XamForms.PullToRefresh;
using Rg.Plugins.Popup.Extensions;
using FFImageLoading.Transformations;

namespace Voice.ViewsWPF {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NamingRightPage:ContentPage {
    }
}
