using Voice.Base;
using Voice.Models;
using Voice.Services;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SystemOrdersPage : ContentPage
    {

    }
}
