using Xamarin.Forms;

namespace Voice.Views
{
    /// <summary>
    /// The root view of SystemOrdersPage's seat templates, missing from the first commit: a plain
    /// ContentView that holds the seat's layout.
    /// </summary>
    public class MyContentView : ContentView
    {
    }
}
