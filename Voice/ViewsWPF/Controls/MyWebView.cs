using Xamarin.Forms;

namespace Voice.Controls
{
    /// <summary>
    /// The web view of the desktop NoticePage; a WebView whose Source the page sets.
    /// </summary>
    public class MyWebView : WebView
    {
    }
}
