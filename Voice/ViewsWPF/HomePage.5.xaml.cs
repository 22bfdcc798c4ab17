using System.Net.Http;

using Voice.AppConfig;
using Voice.Helper;
using Voice.Models;
using Voice.Views;
using Voice.ViewsPhone;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Acr.UserDialogs;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using FFImageLoading;

namespace Voice.ViewsWPF
{
    [QueryProperty(nameof(User_id), "user_id")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
    }
}
