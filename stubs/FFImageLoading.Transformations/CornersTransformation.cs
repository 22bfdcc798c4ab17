// Stand-in for CornersTransformation of the outside package FFImageLoading.Transformations: only what Voice uses.
using Xamarin.Forms;

namespace FFImageLoading.Transformations
{
    public class CornersTransformation
    {
    }
}
