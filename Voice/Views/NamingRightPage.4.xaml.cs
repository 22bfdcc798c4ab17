using PanCardView;
using System.Net.Http;
using Plugin.Media;
using Voice.Helper;
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media.Abstractions;
using Voice.Controls.Dialog;
using Voice.Http;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NamingRightPage : ContentPage
    {
    }
}
