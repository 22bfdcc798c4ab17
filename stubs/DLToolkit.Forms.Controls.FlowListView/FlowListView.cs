// Stand-in for FlowListView of the outside package DLToolkit.Forms.Controls.FlowListView: only what Voice uses.
using Xamarin.Forms;

// One page names FlowListView without a prefix.
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2014/forms", "DLToolkit.Forms.Controls")]

namespace DLToolkit.Forms.Controls
{
    public class FlowListView : ListView
    {
    }
}
