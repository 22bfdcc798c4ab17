using Voice.Services;
using Voice.ViewModels;
using Voice.Views.ChatPopup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCenterCSPage : ContentPage
    {
        
    }
}
