// Stand-in for SwipeContentView of the outside package PanCardView: only what Voice uses.
using Xamarin.Forms;

namespace PanCardView.Controls
{
    public class SwipeContentView : ContentView
    {
    }
}
