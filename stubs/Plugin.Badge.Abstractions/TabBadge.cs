// Stand-in for TabBadge of the outside package Plugin.Badge.Abstractions: only what Voice uses.
using Xamarin.Forms;

namespace Plugin.Badge.Abstractions
{
    public static class TabBadge
    {
    }
}
