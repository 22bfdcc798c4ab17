using System.Threading.Tasks;
using Plugin.CurrentActivity;
using Voice.Droid.XamarinFormsImagePickerAndroid;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(Voice.Droid.Native.ChatImagePickerService))]
namespace Voice.Droid.Native
{
    /// <summary>
    /// The chat's picture picker: ImagePickerServiceActivity asks the camera or the gallery, and
    /// the file it hands back through its Delegate is the picture (a cancelled pick hands back
    /// null: no picture).
    /// </summary>
    public class ChatImagePickerService : IChatImagePickerService
    {
        /// <summary>
        /// Where a chat photo is taken to and read back from: one fixed file in the app's external
        /// cache, so that every call names the same file.
        /// </summary>
        public static Java.IO.File GetFilePath()
        {
            return new Java.IO.File(CrossCurrentActivity.Current.AppContext.ExternalCacheDir, "ChatImage.jpg");
        }

        public Task<ImageSource> PickImageAsync(bool IsCamera)
        {
            var picked = new TaskCompletionSource<ImageSource>();
            ImagePickerServiceActivity.Delegate = path => picked.TrySetResult(path == null ? null : ImageSource.FromFile(path));
            new ImagePickerServiceActivity().TakeAPicture(IsCamera);
            return picked.Task;
        }

        public void ReleaseEvent()
        {
            ImagePickerServiceActivity.Delegate = null;
        }
    }
}
