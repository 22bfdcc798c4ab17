using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views {
    public partial class LobbyPage : ContentPage {
    }

}
