using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class OrderCenterAcceptPage : global::Xamarin.Forms.ContentPage
{
}
