// Stand-in for CarouselView of the outside package PanCardView: only what Voice uses.
using Xamarin.Forms;

namespace PanCardView
{
    public class CarouselView : CardsView
    {
    }
}
