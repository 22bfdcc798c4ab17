using Voice.Models;
using Voice.Util;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyPage : ContentPage {
    }

}
