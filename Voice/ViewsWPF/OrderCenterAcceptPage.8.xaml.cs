using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using Voice.Effects;
using Voice.Model;
using Voice.PopupPages;
using Voice.Resx;
using Voice.Services;
using Voice.Tools;
using Voice.ViewsWPF;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCenterAcceptPage : ContentPage
    {
    }
}
