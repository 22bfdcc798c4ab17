using Xamarin.Forms;

namespace Voice
{
    /// <summary>The app's multi-line text editor: on the phone its renderer draws it without the platform border.</summary>
    public class MyEditor : Editor
    {
    }
}

namespace Voice.Views
{
    /// <summary>The same editor, under the name the pages' XAML uses.</summary>
    public class MyEditor : Voice.MyEditor
    {
    }
}
