using Acr.UserDialogs;
using Newtonsoft.Json;
using Voice.Services;
using Voice.Views;
using System.Net.Http;
using Voice.Helpers;
using Xamarin.Forms;
using Voice.ViewModels;
using Plugins.Toast;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.WindowsSpecific;
using Xamarin.Forms.Xaml;
using Microsoft.AspNetCore.SignalR.Client;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Voice.Model;

namespace Voice.ViewsWPF
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCenterCSPage : ContentPage
    {
    }
}
