using Plugin.CurrentActivity;

namespace Voice.Droid.Native
{
    /// <summary>
    /// Where a chat photo is taken to and read back from: one fixed file in the app's external
    /// cache, so that every call names the same file.
    /// </summary>
    public class ChatImagePickerService
    {
        public static Java.IO.File GetFilePath()
        {
            return new Java.IO.File(CrossCurrentActivity.Current.AppContext.ExternalCacheDir, "ChatImage.jpg");
        }
    }
}
