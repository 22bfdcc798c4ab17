using FFImageLoading.Forms;
using Newtonsoft.Json;
using Plugin.Geolocator;
using PropertyChanged;
using Voice.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeNewPage : ContentPage
    {
    }
}
