using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Models;
using Voice.Services;
namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyPKListPage : ContentPage
    {
    }

}
