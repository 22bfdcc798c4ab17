// Stand-in for Android.Provider: the media store's names and its insert, and document uris.
using System;
using System.IO;
using Android.Runtime;

namespace Android.Provider
{
    public static class DocumentsContract
    {
        /// <summary>A document uri is content://AUTHORITY/document/ID.</summary>
        public static bool IsDocumentUri(Android.Content.Context context, Android.Net.Uri uri)
            => uri?.Scheme == "content" && uri.Path != null && uri.Path.StartsWith("/document/");

        public static string GetDocumentId(Android.Net.Uri documentUri)
        {
            if (!IsDocumentUri(null, documentUri))
                throw new Java.Lang.IllegalArgumentException("Invalid URI: " + documentUri);
            return documentUri.Path.Substring("/document/".Length);
        }
    }

    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        public static class MediaColumns
        {
            public const string Data = "_data";
        }

        public static class Images
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/images/media");

                /// <summary>Copies the picture into the card's Pictures folder and gives its uri.</summary>
                public static string InsertImage(Android.Content.ContentResolver cr, string imagePath, string name, string description)
                {
                    if (!File.Exists(imagePath))
                        throw new Java.IO.FileNotFoundException(imagePath);
                    var target = Path.Combine(Device.Folder("sdcard", "Pictures"), Path.GetFileName(imagePath));
                    File.Copy(imagePath, target, true);
                    return Android.Net.Uri.FromFile(new Java.IO.File(target)).ToString();
                }
            }
        }

        public static class Video
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/video/media");
            }
        }

        public static class Audio
        {
            public static class Media
            {
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/audio/media");
            }
        }
    }
}
