// Stand-in for CardsView of the outside package PanCardView: only what Voice uses.
using Xamarin.Forms;

namespace PanCardView
{
    public class CardsView : AbsoluteLayout
    {
    }
}
