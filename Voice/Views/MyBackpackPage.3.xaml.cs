using Xamarin.Forms;
using Voice.ViewModels;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyBackpackPage : ContentPage
    {
        
    }
}
