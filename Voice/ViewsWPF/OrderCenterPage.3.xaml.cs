using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Web;
using Acr.UserDialogs;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using System.Runtime.Serialization.Json;
using Plugins.Toast;
using System.Timers;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCenterPage : ContentPage
    {
    }
}
