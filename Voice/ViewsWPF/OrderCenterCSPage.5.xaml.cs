using Xamarin.Forms;
using Acr.UserDialogs;
using ImageCircle.Forms.Plugin.Abstractions;
using HtmlLabel.Forms.Plugin.Abstractions;
using Voice.Globalization;
using DLToolkit.Forms.Controls;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class OrderCenterCSPage : ContentPage
    {
    }
}
