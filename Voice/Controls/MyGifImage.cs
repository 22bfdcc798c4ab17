using Xamarin.Forms;

namespace Voice.Controls
{
    /// <summary>An image that plays an animated GIF source (IsAnimationPlaying).</summary>
    public class MyGifImage : Image
    {
    }
}
