// Stand-in for CachedImage of the outside package FFImageLoading.Forms: only what Voice uses.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : View
    {
    }
}
