using FFImageLoading.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Services;
using Voice.Controls;
using Voice.ViewModels;
using FFImageLoading.Transformations;

namespace Voice.Views
{
    public partial class HomeNewPage : ContentPage
    {
    }
}
