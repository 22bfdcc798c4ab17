// Stand-in for CircleTransformation of the outside package FFImageLoading.Transformations: only what Voice uses.
using Xamarin.Forms;

namespace FFImageLoading.Transformations
{
    public class CircleTransformation
    {
    }
}
