using System.Runtime.CompilerServices;
using ImageCircle.Forms.Plugin.Abstractions;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
namespace Voice.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class NamingRightPage : ContentPage
{
}
