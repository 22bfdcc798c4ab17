using Voice.Core.Extensions;
using Voice.Core.ViewModels;
using Voice.Resx;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FoundPage : ContentPage
    {
    }
}
