// The toast sample's Android head, which the first commit does not hold: the shortest Forms start.
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Launcher
{
    public class ToastSampleActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Forms.Init(this, savedInstanceState);
            LoadApplication(new Plugin.Toast.App());
        }
    }
}
