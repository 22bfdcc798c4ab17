// Stand-in for PullToRefreshLayout of the outside package Refractored.XamForms.PullToRefresh: only
// what Voice uses. A ContentView around its Content; the pull gesture belongs to the phone.
using Xamarin.Forms;

namespace Refractored.XamForms.PullToRefresh
{
    public class PullToRefreshLayout : ContentView
    {
    }
}
