// Stand-in for CoverFlowView of the outside package PanCardView: only what Voice uses.
using Xamarin.Forms;

namespace PanCardView
{
    public class CoverFlowView : CardsView
    {
    }
}
