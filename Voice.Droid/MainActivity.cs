using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Plugin.CurrentActivity;
using Voice.Droid.XamarinFormsImagePickerAndroid;
using Xamarin.Forms;

namespace Voice.Droid
{
    /// <summary>
    /// The app's start: sets up Xamarin.Forms and loads the shared App. The camera, gallery and crop
    /// screens are started on this activity, so their results are handed on to the image picker.
    /// </summary>
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // 9001 is the image picker's camera and gallery request; the crop's answer comes back
            // under uCrop's own request code.
            if (requestCode == 9001)
                ImagePickerService.Current?.GetImageUri(data, resultCode);
            // 9000 is the chat picker's camera and gallery request (ImagePickerServiceActivity).
            if (requestCode == 9000)
                ImagePickerServiceActivity.SetResult(data, resultCode);
            ImagePickerService.HandleCropRt(requestCode, data);
        }
    }
}
