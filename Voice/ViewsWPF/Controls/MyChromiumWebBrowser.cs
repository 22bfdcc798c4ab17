using Xamarin.Forms;

namespace Voice.Controls
{
    /// <summary>
    /// The desktop head's embedded browser (AboutPage, ShowHtmlPage). The desktop head renders it;
    /// here it is a WebView with the page's Source.
    /// </summary>
    public class MyChromiumWebBrowser : WebView
    {
    }
}
