// Stand-in for BaseCardsView of the outside package PanCardView: only what Voice uses.
using Xamarin.Forms;

namespace PanCardView
{
    public class BaseCardsView : AbsoluteLayout
    {
    }
}
