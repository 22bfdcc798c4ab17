// Stand-in for CircleImage of the outside package ImageCircle.Forms.Plugin: only what Voice uses.
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Image
    {
    }
}
