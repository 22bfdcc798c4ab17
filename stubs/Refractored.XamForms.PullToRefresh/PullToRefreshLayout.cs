// Stand-in for PullToRefreshLayout of the outside package Refractored.XamForms.PullToRefresh: only what Voice uses.
using Xamarin.Forms;

namespace Refractored.XamForms.PullToRefresh
{
    public class PullToRefreshLayout : ContentView
    {
    }
}
