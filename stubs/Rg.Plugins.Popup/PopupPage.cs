// Stand-in for PopupPage of the outside package Rg.Plugins.Popup: only what Voice uses.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://rotorgames.com/", "Rg.Plugins.Popup.Pages")]

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}
