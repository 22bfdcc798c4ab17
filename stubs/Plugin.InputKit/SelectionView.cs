// Stand-in for SelectionView of the outside package Plugin.InputKit: only what Voice uses.
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    public class SelectionView : Grid
    {
    }
}
