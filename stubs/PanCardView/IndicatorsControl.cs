// Stand-in for IndicatorsControl of the outside package PanCardView: only what Voice uses.
using Xamarin.Forms;

namespace PanCardView.Controls
{
    public class IndicatorsControl : StackLayout
    {
    }
}
