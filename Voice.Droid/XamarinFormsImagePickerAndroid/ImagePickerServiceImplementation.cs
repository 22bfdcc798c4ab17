/*
 * Picks an image from the camera or gallery, crops it with uCrop, returns an ImageSource, and
 * resolves content uris to file paths. PickImageAsync resets the static wait handle, records
 * itself in Current, shows a chooser, and returns a task that blocks on the handle off the UI
 * thread. The activity's result handling must pass the pick result to Current.GetImageUri and the
 * crop result to HandleCropRt. HandleCropRt rescales the output, stores the ImageSource and
 * signals. Because this state is static, only one pick can be pending at a time.
 * ImagePickerServiceActivity holds a separate path-based flow that reports through its static
 * Delegate.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Android.Views;
using Android.Util;
using Android.OS;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Provider;
using Android.Graphics;
using Android.Media;
using System.IO;
using Xamarin.Essentials;
using Plugin.CurrentActivity;
using Java.Lang;
using Android.Runtime;
using Com.Yalantis.Ucrop;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Java.IO;
using Java.Text;
using Java.Util;
using Xamarin.Forms.ImagePicker;
using Xamarin.Forms;
using Voice.Helpers;
using Voice.Droid.Native;

[assembly: Xamarin.Forms.Dependency(typeof(Voice.Droid.XamarinFormsImagePickerAndroid.ImagePickerService))]
namespace Voice.Droid.XamarinFormsImagePickerAndroid
{
    class ImagePickerService:IImagePickerService
    {
        /// <summary>
        /// Static so the activity's result handling can reach the instance that started the latest
        /// pick.
        /// </summary>
        public static ImagePickerService Current;
        /// <summary>
        /// Assigned to GetImageUriMethod in PickImageAsync, and invoked with the camera or gallery
        /// result intent and result code.
        /// </summary>
        public Action<Intent,Result> GetImageUri;
        /// <summary>
        /// Chooses the branch in BasisConfig: origin keeps the source ratio, square forces 1:1, and
        /// MaxSize caps the output at the width and height passed in. radio_dynamic matches no
        /// case, so it adds no constraint there.
        /// </summary>
        private enum AspectRatio
        {
            /// <summary>
            /// 原始图像的纵横比
            /// </summary>
            radio_origin=0,
            /// <summary>
            /// 方块图像
            /// </summary>
            radio_square = 1,
            /// <summary>
            /// 自由比例
            /// </summary>
            radio_dynamic = 2,
            /// <summary>
            /// 输出结果图片的最大尺寸限制（500，500）
            /// </summary>
            MaxSize=3
        }
        /// <summary>
        /// Written by HandleCropResult just before signalling, then read and reset by the waiting
        /// task; it stays null on every cancel path.
        /// </summary>
        static ImageSource _pickAsyncResult;
        /// <summary>
        /// An AutoResetEvent, so each Set releases one WaitOne and then resets; PickImageAsync
        /// replaces it for every pick.
        /// </summary>
        static EventWaitHandle _waitHandle;
        /// <summary>
        /// Camera and gallery share this code, so GetImageUriMethod tells them apart by whether the
        /// result carries Data.
        /// </summary>
        static int Camera_RequestCode = 9001;
        /// <summary>
        /// Output location handed to the camera, and used as the crop source when the camera result
        /// has no Data.
        /// </summary>
        Android.Net.Uri uri;
        bool IsPng = false;

        /// <summary>
        /// Every crop writes the same cache file with .jpg or .png appended, so each pick
        /// overwrites the previous one.
        /// </summary>
        const string SAMPLE_CROPPED_IMAGE_NAME = "SampleCropImage";

        public Xamarin.Forms.ImagePicker.IImageSourceUtility ImageSourceUtility { get; }

        /// <summary>
        /// Set is called from HandleCropResult with a non-null crop output, and with no result when
        /// the chooser, camera, gallery or crop is cancelled, so the returned task then gives null.
        /// </summary>
        public Task<ImageSource> PickImageAsync()
        {
            // Created before the dialog appears because the dialog's cancel handler and the result
            // paths call Set on it.
            _waitHandle = new AutoResetEvent(false);
            // Points App._file at a new Guid-named jpg in App._dir, such as myPhoto_<guid>.jpg.
            App._file = new Java.IO.File(App._dir, string.Format("myPhoto_{0}.jpg", Guid.NewGuid()));
            Current = this;
            GetImageUri = GetImageUriMethod; // Delegate Creation
            StartActivity();
            // The wait runs on a pool thread because results arrive on the UI thread, and a
            // blocking wait there would keep them from ever arriving.
            return Task.Run(() =>
            {
                _waitHandle.WaitOne();
                var result = _pickAsyncResult;
                // Reset so that a later pick which is cancelled returns null rather than this
                // image.
                _pickAsyncResult = null;
                return result;
            });
        }

        void StartActivity()
        {
            var builder = new AlertDialog.Builder(CrossCurrentActivity.Current.Activity);
            builder.SetTitle("请选择");
            // The first item (0) launches camera capture into a new file uri, and the second (1)
            // opens the content picker for any image type.
            builder.SetItems(new string[] { "相机", "相册" }, (dialog, which) =>
            {
                switch (which.Which)
                {
                    case 0:
                        var intent = new Intent(Android.Provider.MediaStore.ActionImageCapture);
                        // Without storage permission this only requests it, and the camera gets a
                        // uri that names no file.
                        uri = createImagePathUri(CrossCurrentActivity.Current.AppContext);
                        intent.PutExtra(MediaStore.ExtraOutput, uri);
                        CrossCurrentActivity.Current.Activity.StartActivityForResult(intent, Camera_RequestCode);
                        break;
                    case 1:
                        var intentImg = new Intent(Intent.ActionGetContent);
                        intentImg.SetType("image/*");
                        CrossCurrentActivity.Current.Activity.StartActivityForResult(intentImg, Camera_RequestCode);
                        break;
                }
            });
            var dialog = builder.Create();
            // Back or an outside tap cancels the dialog and ends the pick with null; choosing an
            // item dismisses the dialog without this event.
            dialog.CancelEvent += (sender, e) => _waitHandle.Set();
            dialog.Show();
        }
        /// <summary>
        /// Both callers in this class pass false, so the crop output is SampleCropImage.jpg in the
        /// activity's cache directory.
        /// </summary>
        void StartCropActivity(Android.Net.Uri uri, bool IsPng = false)
        {
            var destinationFileName = SAMPLE_CROPPED_IMAGE_NAME;
            if (IsPng)
            {
                destinationFileName += ".png";
            }
            else
            {
                destinationFileName += ".jpg";
            }
            var uCrop = UCrop.Of(uri, Android.Net.Uri.FromFile(new Java.IO.File(CrossCurrentActivity.Current.Activity.CacheDir, destinationFileName)));

            // With radio_dynamic the 640×640 arguments are not used, and the ratio then depends on
            // IsEditSkillImageSize.
            uCrop = BasisConfig(uCrop, AspectRatio.radio_dynamic, 640, 640);
            uCrop = AdvancedConfig(uCrop, false);
            uCrop.Start(CrossCurrentActivity.Current.Activity);
        }
        /// <summary>
        /// Applies the ratio choice, then the IsEditSkillImageSize override and the toolbar
        /// options, and returns the builder, which the caller must keep.
        /// </summary>
        UCrop BasisConfig(UCrop uCrop, AspectRatio AspectRatio, int width, int height)
        {
            switch (AspectRatio)
            {
                case AspectRatio.radio_origin:
                    uCrop = uCrop.UseSourceImageAspectRatio();
                    break;
                case AspectRatio.radio_square:
                    uCrop = uCrop.WithAspectRatio(1, 1);
                    break;
                case AspectRatio.MaxSize:
                    try
                    {
                        int maxWidth = width;
                        int maxHeight = height;
                        if (maxWidth > 0 && maxHeight > 0)
                        {
                            uCrop = uCrop.WithMaxResultSize(maxWidth, maxHeight);
                        }
                    }
                    catch (NumberFormatException)
                    {
                    }
                    break;
            }
            // Unless Helper.IsEditSkillImageSize is set, the crop is forced to 1:1 whatever branch
            // ran above.
            if (!Voice.Helpers.Helper.IsEditSkillImageSize)
            {
                uCrop = uCrop.WithAspectRatio(1, 1);
            }
            // Sets a black toolbar, a white status bar and a blank title for the crop screen.
            var options = new UCrop.Options();
            options.SetToolbarColor(Android.Graphics.Color.Black.ToArgb());
            options.SetStatusBarColor(Android.Graphics.Color.White.ToArgb());
            options.SetToolbarTitle(" ");
            uCrop.WithOptions(options);
            return uCrop;
        }
        /// <summary>
        /// Sets the output encoding; callers pass false, so the result is JPEG.
        /// </summary>
        UCrop AdvancedConfig(UCrop uCrop, bool IsPng = false)
        {
            var options = new UCrop.Options();
            if (IsPng)
            {
                options.SetCompressionFormat(Bitmap.CompressFormat.Png);
            }
            else
            {
                options.SetCompressionFormat(Bitmap.CompressFormat.Jpeg);
            }
            // Quality 90 applies to the JPEG; hidden bottom controls and disabled freestyle
            // cropping mean the frame cannot be resized freely.
            options.SetCompressionQuality(90);
            options.SetHideBottomControls(true);
            options.SetFreeStyleCropEnabled(false);
            return uCrop.WithOptions(options);
        }
        /// <summary>
        /// A gallery result carries Data and is cropped directly. A camera result without Data is
        /// cropped from the saved uri unless it was cancelled. A cancelled camera or gallery pick
        /// starts nothing and ends the pick with no image.
        /// </summary>
        public void GetImageUriMethod(Intent result, Result resultCode)
        {
            if (result != null && result.Data != null)
            {
                StartCropActivity(result.Data, false);
            }
            else
            {
                // A camera result has no Data because the image was written to uri, given as
                // ExtraOutput.
                if (resultCode != Result.Canceled)
                {
                    StartCropActivity(uri, false);
                }
                else
                {
                    _waitHandle.Set();
                }
            }
        }

        /// <summary>
        /// Builds the camera's output file uri, which the caller stores in uri for the crop that
        /// follows.
        /// </summary>
        static Android.Net.Uri createImagePathUri(Context context)
        {
            Android.Net.Uri[] mCapturedImageURI = new Android.Net.Uri[1];
            // Asks for the permission with request code 1 and returns at once without building a
            // file path.
            if (ContextCompat.CheckSelfPermission(context, Android.Manifest.Permission.WriteExternalStorage) != Android.Content.PM.Permission.Granted)
            {
                ActivityCompat.RequestPermissions(CrossCurrentActivity.Current.Activity, new string[]
                {Android.Manifest.Permission.WriteExternalStorage}, 1);
                mCapturedImageURI[0] = Android.Net.Uri.Parse("");
            }
            else
            {
                string state = Android.OS.Environment.ExternalStorageState;
                Java.Text.SimpleDateFormat dateFormat = new Java.Text.SimpleDateFormat("yyyyMMdd_HHmmss", Java.Util.Locale.China);
                string str = dateFormat.Format(new Java.Util.Date(System.DateTime.Now.ToFileTime()));
                string externalCacheStr;
                // Uses the root directory of external storage when it is mounted, and otherwise
                // the app's external cache directory.
                if (state.Equals(Android.OS.Environment.MediaMounted))
                {
                    externalCacheStr = Android.OS.Environment.ExternalStorageDirectory.Path;
                }
                else
                {
                    externalCacheStr = context.ExternalCacheDir.Path;
                }
                // The file name is the date string from the yyyyMMdd_HHmmss pattern plus .jpg.
                string filePath = externalCacheStr + Java.IO.File.Separator + str + ".jpg";
                mCapturedImageURI[0] = Android.Net.Uri.FromFile(new Java.IO.File(filePath));
            }
            return mCapturedImageURI[0];
        }

        /// <summary>
        /// Results that are not from uCrop are ignored. A cancelled crop carries no data and ends
        /// the pending pick with no image.
        /// </summary>
        public static void HandleCropRt(int requestCode, Intent data)
        {
            if (requestCode == UCrop.RequestCrop)
            {
                if (data != null)
                {
                    HandleCropResult(data);
                }
                else
                {
                    _waitHandle.Set();
                }
            }
        }
        /// <summary>
        /// If uCrop reports no output uri, nothing is stored or signalled here.
        /// </summary>
        static void HandleCropResult(Intent result)
        {
            Android.Net.Uri resultUri = UCrop.GetOutput(result);
            if (resultUri != null)
            {
                Uri uri = new Uri(resultUri.ToString());
                BitmapFactory.Options options = new BitmapFactory.Options();
                options.InJustDecodeBounds = false;
                Bitmap bit = BitmapFactory.DecodeFile(uri.LocalPath, options);
                // The crop output is rescaled and overwritten before the ImageSource is made, so
                // the caller sees the rescaled file.
                saveImageToGallery(CrossCurrentActivity.Current.AppContext, bit, resultUri);
                _pickAsyncResult = ImageSource.FromFile(uri.LocalPath);
                _waitHandle.Set();
            }
        }
        public static void saveImageToGallery(Context context, Bitmap bmp, Android.Net.Uri Uri)
        {
            var filePath = new Uri(Uri.ToString()).AbsolutePath;
            Bitmap newBitmap;
            // With IsEditSkillImageSize set the image becomes screen width × 720, for example
            // 1080×720 on a 1080 px wide screen; otherwise it becomes 640×640, whatever the crop
            // ratio.
            if (Voice.Helpers.Helper.IsEditSkillImageSize)
            {
                newBitmap = Bitmap.CreateScaledBitmap(bmp, GetAndroidWidthPixels(), 720, true);
            }
            else
            {
                newBitmap = Bitmap.CreateScaledBitmap(bmp, 640, 640, true);
            }
            // Writes JPEG at quality 100 through the content resolver, replacing the uri's
            // contents.
            System.IO.Stream writeFile = context.ContentResolver.OpenOutputStream(Uri);
            newBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, writeFile);           
            writeFile.Flush();
            writeFile.Close();

            try
            {
                // InsertImage runs only when no file exists at filePath.
                if (new Java.IO.File(filePath).Exists() == false)
                    MediaStore.Images.Media.InsertImage(context.ContentResolver, filePath, Uri.LastPathSegment, null);
            }
            catch (Java.IO.FileNotFoundException e)
            {
                e.PrintStackTrace();
            }
            // The scan broadcast asks the media scanner to index the written uri.
            Intent intent = new Intent(Intent.ActionMediaScannerScanFile);
            intent.SetData(Uri);
            context.SendBroadcast(intent);
        }
        static int GetAndroidWidthPixels()
        {
            IWindowManager ws = CrossCurrentActivity.Current.Activity.WindowManager;
            DisplayMetrics metrice = new DisplayMetrics();
            ws.DefaultDisplay.GetMetrics(metrice);
            // Returns the width in pixels of the current activity's default display.
            return metrice.WidthPixels;
        }
    }

    /// <summary>
    /// Provides a second picking path. TakeAPicture launches the camera or gallery, and SetResult
    /// turns the outcome into a file path for Delegate. The static helpers map document, content
    /// and file uris to paths or MediaStore ids.
    /// </summary>
    public class ImagePickerServiceActivity : Android.App.Activity
    {
        /// <summary>
        /// Called on every activity result before anything else.
        /// </summary>
        public System.Action BeforeResult;
        /// <summary>
        /// Static because SetResult is static and needs the source chosen in TakeAPicture.
        /// </summary>
        static bool IsCamera;

        public static Action<string> Delegate;

        /// <summary>
        /// Both codes are 9000, so SetResult relies on IsCamera rather than on the request code.
        /// </summary>
        int Camera_RequestCode = 9000;
        int PhotoGallery_RequestCode = 9000;

        /// <summary>
        /// Records the source in the static IsCamera, gives App._file a new Guid name, and launches
        /// the chosen intent.
        /// </summary>
        public void TakeAPicture(bool IsCamera)
        {
            ImagePickerServiceActivity.IsCamera = IsCamera;
            App._file = new Java.IO.File(App._dir, string.Format("myPhoto_{0}.jpg", Guid.NewGuid()));
            if (IsCamera)
            {
                CutImageByCamera();
            }
            else
            {
                CutImageByImgStore();
            }
        }

        void CutImageByCamera()
        {
            Intent intent = new Intent(Android.Provider.MediaStore.ActionImageCapture);
            intent.PutExtra(MediaStore.ExtraOutput, Android.Net.Uri.FromFile(ChatImagePickerService.GetFilePath()));
            // Started from the current activity, so that activity receives the result; this one
            // finishes right away.
            CrossCurrentActivity.Current.Activity.StartActivityForResult(intent, Camera_RequestCode);
            this.Finish();
        }

        /// <summary>
        /// Opens the content picker for images; unlike the camera path, this activity is not
        /// finished.
        /// </summary>
        void CutImageByImgStore()
        {
            Intent intent = new Intent(Intent.ActionGetContent, null);
            intent.SetType("image/*");
            intent.PutExtra(MediaStore.ExtraOutput, Android.Net.Uri.FromFile(ChatImagePickerService.GetFilePath()));
            intent.PutExtra("android.intent.extra.videoQuality", 1);
            CrossCurrentActivity.Current.Activity.StartActivityForResult(intent, PhotoGallery_RequestCode);

        }

        void crop(System.Uri uri)
        {
            
        }

        /// <summary>
        /// A camera path is used only for Result.Ok, and a gallery path is resolved from Data. An
        /// empty or null path, from a cancel, an unresolved uri or a null data column, is handed to
        /// Delegate as null.
        /// </summary>
        public static void SetResult(Intent data, Result resultCode)
        {
            var path = string.Empty;
            if (IsCamera)
            {
                if (resultCode == Result.Ok)
                {
                    // The camera wrote to the path from ChatImagePickerService.GetFilePath(), the
                    // same file passed as ExtraOutput.
                    path = ChatImagePickerService.GetFilePath().Path;
                }
            }
            else
            {
                if (data != null)
                {
                    path = getPath(CrossCurrentActivity.Current.AppContext, data.Data);
                }
            }
            if (!string.IsNullOrEmpty(path))
            {
                if (Delegate != null)
                {
                    Delegate(path);
                }
            }
            else if (Delegate != null)
            {
                Delegate(null);
            }
        }

        /// <summary>
        /// Maps a media document to its MediaStore collection uri, for example docId image:42 to
        /// the images collection, without appending the id. Any other uri, or an unknown type,
        /// gives null.
        /// </summary>
        public static Android.Net.Uri getUrl(Context context, Android.Net.Uri uri)
        {
            Android.Net.Uri Url = null;
            //DocumentProvider    
            if (Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Kitkat && DocumentsContract.IsDocumentUri(context, uri))
            {
                // MediaProvider  
                if (isMediaDocument(uri))
                {
                    string docId = DocumentsContract.GetDocumentId(uri);
                    string[] split = docId.Split(":");
                    string type = split[0];
                    if ("image".Equals(type))
                    {
                        Url = MediaStore.Images.Media.ExternalContentUri;
                    }
                    else if ("video".Equals(type))
                    {
                        Url = MediaStore.Video.Media.ExternalContentUri;
                    }
                    else if ("audio".Equals(type))
                    {
                        Url = MediaStore.Audio.Media.ExternalContentUri;
                    }
                }
            }
            return Url;
        }
        /// <summary>
        /// Tries document uris first (external storage, downloads, media), then plain content uris
        /// through their _data column, then file uris; anything else returns an empty string.
        /// </summary>
        public static string getPath(Context context, Android.Net.Uri uri)
        {
            //DocumentProvider    
            if (Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Kitkat && DocumentsContract.IsDocumentUri(context, uri))
            {
                // ExternalStorageProvider    
                if (isExternalStorageDocument(uri))
                {
                    string docId = DocumentsContract.GetDocumentId(uri);
                    string[] split = docId.Split(":");
                    string type = split[0];
                    // Only the primary volume is handled: primary:DCIM/a.jpg becomes <external
                    // root>/DCIM/a.jpg, and other volumes fall through to the final empty return.
                    if ("primary".Equals(type))
                    {
                        return Android.OS.Environment.ExternalStorageDirectory + "/" + split[1];
                    }
                }
                // DownloadsProvider 
                else if (isDownloadsDocument(uri))
                {
                    string id = DocumentsContract.GetDocumentId(uri);
                    // Newer Android gives ids with a text prefix: "raw:" followed by the file's
                    // path, or one such as "msf:42" that public_downloads does not hold (unresolved).
                    if (id.StartsWith("raw:"))
                        return id.Substring("raw:".Length);
                    if (!long.TryParse(id, out long downloadId))
                        return "";
                    Android.Net.Uri contentUri = ContentUris.WithAppendedId(
                            Android.Net.Uri.Parse("content://downloads/public_downloads"), downloadId);
                    return getDataColumn(context, contentUri, null, null);
                }
                // MediaProvider  
                else if (isMediaDocument(uri))
                {
                    string docId = DocumentsContract.GetDocumentId(uri);
                    string[] split = docId.Split(":");
                    string type = split[0];
                    Android.Net.Uri contentUri = null;
                    if ("image".Equals(type))
                    {
                        contentUri = MediaStore.Images.Media.ExternalContentUri;
                    }
                    else if ("video".Equals(type))
                    {
                        contentUri = MediaStore.Video.Media.ExternalContentUri;
                    }
                    else if ("audio".Equals(type))
                    {
                        contentUri = MediaStore.Audio.Media.ExternalContentUri;
                    }
                    // docId image:42 queries the images collection for _id 42; an unknown type
                    // leaves contentUri null.
                    string selection = "_id=?";
                    string[] selectionArgs = new string[] { split[1] };
                    return getDataColumn(context, contentUri, selection, selectionArgs);
                }
            }
            // MediaStore  
            else if ("content".Equals(uri.Scheme))
            {
                // Return the remote address  
                if (isGooglePhotosUri(uri))
                    return uri.LastPathSegment;

                // Other content uris are queried directly for their _data column.
                return getDataColumn(context, uri, null, null);
            }
            // File  
            else if ("file".Equals(uri.Scheme))
            {
                return uri.Path;
            }
            return "";
        }
        /// <summary>
        /// Media documents are looked up by the id after the colon, and non-document uris are
        /// queried directly; other document uris give 0.
        /// </summary>
        public static long getId(Context context, Android.Net.Uri uri)
        {
            // DocumentProvider  
            if (Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Kitkat && DocumentsContract.IsDocumentUri(context, uri))
            {
                 // MediaProvider  
                if (isMediaDocument(uri))
                {
                    string docId = DocumentsContract.GetDocumentId(uri);
                    string[] split = docId.Split(":");
                    string type = split[0];
                    Android.Net.Uri contentUri = null;
                    if ("image".Equals(type))
                    {
                        contentUri = MediaStore.Images.Media.ExternalContentUri;
                    }
                    else if ("video".Equals(type))
                    {
                        contentUri = MediaStore.Video.Media.ExternalContentUri;
                    }
                    else if ("audio".Equals(type))
                    {
                        contentUri = MediaStore.Audio.Media.ExternalContentUri;
                    }
                    string selection = "_id=?";
                    string[] selectionArgs = new string[] { split[1] };
                    return getIdColumn(context, contentUri, selection, selectionArgs);
                }
            }
            else
            {   // MediaStore and general  
                return getIdColumn(context, uri, null, null);
            }
            return 0;
        }

        /// <summary>
        /// Reads the _data column of the first row. The finally block closes the cursor even on the
        /// early return, and no cursor or no row gives an empty string.
        /// </summary>
        public static string getDataColumn(Context context, Android.Net.Uri uri, string selection, string[] selectionArgs)
        {
            ICursor cursor = null;
            string column = MediaStore.MediaColumns.Data;
            string[] projection = { column };
            try
            {
                cursor = context.ContentResolver.Query(uri, projection, selection, selectionArgs, null);
                if (cursor != null && cursor.MoveToFirst())
                {
                    int index = cursor.GetColumnIndexOrThrow(column);
                    return cursor.GetString(index);
                }
            }
            finally
            {
                if (cursor != null)
                    cursor.Close();
            }
            return "";
        }
        /// <summary>
        /// Follows the same pattern as getDataColumn for the _id column, giving 0 when there is no
        /// row.
        /// </summary>
        public static long getIdColumn(Context context, Android.Net.Uri uri, string selection, string[] selectionArgs)
        {
            ICursor cursor = null;
            string column = "_id";
            string[] projection = { column };
            try
            {
                cursor = context.ContentResolver.Query(uri, projection, selection, selectionArgs, null);
                if (cursor != null && cursor.MoveToFirst())
                {
                    int id = cursor.GetColumnIndexOrThrow(column);
                    return cursor.GetLong(id);
                }
            }
            finally
            {
                if (cursor != null)
                    cursor.Close();
            }
            return 0;
        }
        /// <summary>
        /// Each of these four checks compares the uri's authority with a fixed provider authority,
        /// and a null authority yields false.
        /// </summary>
        public static bool isExternalStorageDocument(Android.Net.Uri uri)
        {
            return "com.android.externalstorage.documents".Equals(uri.Authority);
        }
        public static bool isDownloadsDocument(Android.Net.Uri uri)
        {
            return "com.android.providers.downloads.documents".Equals(uri.Authority);
        }
        public static bool isMediaDocument(Android.Net.Uri uri)
        {
            return "com.android.providers.media.documents".Equals(uri.Authority);
        }
        public static bool isGooglePhotosUri(Android.Net.Uri uri)
        {
            return "com.google.android.apps.photos.content".Equals(uri.Authority);
        }
        /// <summary>
        /// Re-encodes the image at PathName, at its own size, into Uri as JPEG 100. Unlike the
        /// other overload, it then always tries InsertImage, and it triggers a media scan.
        /// </summary>
        public static void saveImageToGallery(Context context, Android.Net.Uri Uri, string PathName)
        {
            var filePath = new Uri(Uri.ToString()).AbsolutePath;
            Bitmap Bitmap =BitmapFactory.DecodeFile(PathName);
            Bitmap newBitmap = Bitmap.CreateScaledBitmap(Bitmap, Bitmap.Width, Bitmap.Height, true);
            System.IO.Stream writeFile = context.ContentResolver.OpenOutputStream(Uri);
            newBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, writeFile);
            writeFile.Flush();
            writeFile.Close();
            try
            {
                MediaStore.Images.Media.InsertImage(context.ContentResolver, filePath, Uri.LastPathSegment, null);
            }
            catch (Java.IO.FileNotFoundException e)
            {
                e.PrintStackTrace();
            }
            Intent intent = new Intent(Intent.ActionMediaScannerScanFile);
            intent.SetData(Uri);
            context.SendBroadcast(intent);
        }
        /// <summary>
        /// Starts the platform crop action for a 1:1, 320×320 result with request code 2000; a null
        /// uri starts nothing.
        /// </summary>
        private static void cropPic(Android.Net.Uri data)
        {
            if (data == null)
            {
                return;
            }
            Intent intent = new Intent("com.android.camera.action.CROP");
            if (Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.N)
            {
                // 给目标应用一个临时授权
                intent.AddFlags(ActivityFlags.GrantReadUriPermission);
            }
            intent.SetDataAndType(data, "image/*");
            // 设置裁剪
            intent.PutExtra("crop", "true");
            // 裁剪宽高比
            intent.PutExtra("aspectX", 1);
            intent.PutExtra("aspectY", 1);
            // 裁剪输出大小
            intent.PutExtra("outputX", 320);
            intent.PutExtra("outputY", 320);
            intent.PutExtra("scale", true);
            /**
             * return-data 
             * 这个属性决定我们在 onActivityResult 中接收到的是什么数据， 
             * 如果设置为true 那么data将会返回一个bitmap 
             * 如果设置为false，则会将图片保存到本地并将对应的uri返回，当然这个uri得有我们自己设定。 
             * 系统裁剪完毕后会将裁剪完之后的图片存储到我们指定的这个uri地址，这个地址可以是网络地址 
             */
            intent.PutExtra("return-data", true);
            CrossCurrentActivity.Current.Activity.StartActivityForResult(intent, 2000);
        }

        /// <summary>
        /// BeforeResult is called before the result is checked, so it must be assigned before any
        /// result arrives.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            BeforeResult();
            if (resultCode == Result.Ok)
            {
                if (data != null)
                {
                    var ImageList = new ObservableCollection<MediaFile>();
                    if ((null != data.ClipData))
                    {
                        for (int i = 0; i < data.ClipData.ItemCount; i++)
                        {
                            Android.Net.Uri imageUri = data.ClipData.GetItemAt(i).Uri;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets App._dir to a CameraAppDemo folder in the public Pictures directory, creating it
        /// and any parents when missing; PickImageAsync and TakeAPicture name App._file inside it.
        /// </summary>
        public void CreateDirectoryForPictures()
        {
            App._dir = new Java.IO.File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures), "CameraAppDemo");
            if (!App._dir.Exists())
            {
                App._dir.Mkdirs();
            }
        }

        /// <summary>
        /// Returns true when at least one activity resolves the image-capture intent with
        /// MatchDefaultOnly.
        /// </summary>
        public bool IsThereAnAppToTakePictures()
        {
            Intent intent = new Intent(Android.Provider.MediaStore.ActionImageCapture);
            global::System.Collections.Generic.IList<Android.Content.PM.ResolveInfo> availableActivities = CrossCurrentActivity.Current.Activity.PackageManager.QueryIntentActivities(intent, Android.Content.PM.PackageInfoFlags.MatchDefaultOnly);
            return availableActivities != null && availableActivities.Count > 0;
        }
    }
}
