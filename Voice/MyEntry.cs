using Xamarin.Forms;

namespace Voice
{
    /// <summary>The app's text entry: on the phone its renderer draws it without the platform underline.</summary>
    public class MyEntry : Entry
    {
    }
}
