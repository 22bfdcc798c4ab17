// Stand-in for TabViewControl of the outside package Xam.Plugin.MyTabView: only what Voice uses.
using Xamarin.Forms;

namespace Xam.Plugin.MyTabView
{
    public class TabViewControl : ContentView
    {
    }
}
