// Stand-in for TabItem of the outside package Xam.Plugin.MyTabView: only what Voice uses.
using Xamarin.Forms;

namespace Xam.Plugin.MyTabView
{
    public class TabItem : BindableObject
    {
    }
}
