using ImageCircle.Forms.Plugin.Abstractions;
using Xamarin.Forms;

namespace Voice.CustomCells
{
    public partial class LobbyChatMyOutgoingViewCell : Voice.Controls.ViewCellWithSelectItemBackgroundColor
    {
    }
}
