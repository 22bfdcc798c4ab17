using ImageCircle.Forms.Plugin.Abstractions;
using Voice.Networks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FansPage : ContentPage
    {
    }
}
