// Stand-in for uCrop (com.yalantis.ucrop), the image-crop screen library. Its screen is another
// activity of the phone: started for a result, it crops the middle of the picture to the ratio
// asked (no user here moves the frame), keeps it within the largest size asked, writes it in the
// format and quality asked to the output uri, and answers Ok with that uri.
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;

namespace Com.Yalantis.Ucrop
{
    public class UCrop : Java.Lang.Object
    {
        public const int RequestCrop = 69;
        public const int ResultError = 96;
        const string Screen = "com.yalantis.ucrop.UCropActivity";
        const string ExtraInput = "com.yalantis.ucrop.InputUri";
        const string ExtraOutputUri = "com.yalantis.ucrop.OutputUri";
        const string ExtraAspectX = "com.yalantis.ucrop.AspectRatioX";
        const string ExtraAspectY = "com.yalantis.ucrop.AspectRatioY";
        const string ExtraMaxX = "com.yalantis.ucrop.MaxSizeX";
        const string ExtraMaxY = "com.yalantis.ucrop.MaxSizeY";
        const string ExtraFormat = "com.yalantis.ucrop.CompressionFormatName";
        const string ExtraQuality = "com.yalantis.ucrop.CompressionQuality";

        readonly Intent intent = new Intent { Component = Screen };

        static UCrop()
        {
            Device.AddApp(CropScreen);
        }

        UCrop(Android.Net.Uri source, Android.Net.Uri destination)
        {
            intent.PutExtra(ExtraInput, source);
            intent.PutExtra(ExtraOutputUri, destination);
        }

        public static UCrop Of(Android.Net.Uri source, Android.Net.Uri destination) => new UCrop(source, destination);

        public UCrop UseSourceImageAspectRatio()
        {
            intent.PutExtra(ExtraAspectX, 0f);
            intent.PutExtra(ExtraAspectY, 0f);
            return this;
        }

        public UCrop WithAspectRatio(float x, float y)
        {
            intent.PutExtra(ExtraAspectX, x);
            intent.PutExtra(ExtraAspectY, y);
            return this;
        }

        public UCrop WithMaxResultSize(int width, int height)
        {
            intent.PutExtra(ExtraMaxX, width);
            intent.PutExtra(ExtraMaxY, height);
            return this;
        }

        public UCrop WithOptions(Options options)
        {
            if (options.Format != null)
                intent.PutExtra(ExtraFormat, options.Format);
            if (options.Quality != null)
                intent.PutExtra(ExtraQuality, options.Quality.Value);
            return this;
        }

        public void Start(Activity activity) => activity.StartActivityForResult(intent, RequestCrop);

        public static Android.Net.Uri GetOutput(Intent intent) => intent.GetParcelableExtra(ExtraOutputUri) as Android.Net.Uri;

        static Tuple<Result, Intent> CropScreen(Intent intent)
        {
            if (intent.Component != Screen)
                return null;
            var input = intent.GetParcelableExtra(ExtraInput) as Android.Net.Uri;
            var output = intent.GetParcelableExtra(ExtraOutputUri) as Android.Net.Uri;
            var picture = input?.Scheme == "file" ? BitmapFactory.DecodeFile(input.Path) : null;
            if (picture == null || output?.Scheme != "file")
                return Tuple.Create((Result)ResultError, new Intent());
            float ax = intent.GetFloatExtra(ExtraAspectX, 0), ay = intent.GetFloatExtra(ExtraAspectY, 0);
            int w = picture.Width, h = picture.Height;
            if (ax > 0 && ay > 0)
            {
                if (w * ay > h * ax)
                    w = (int)(h * ax / ay);
                else
                    h = (int)(w * ay / ax);
            }
            var cropped = Bitmap.CreateBitmap(picture, (picture.Width - w) / 2, (picture.Height - h) / 2, w, h, null, true);
            int maxX = intent.GetIntExtra(ExtraMaxX, 0), maxY = intent.GetIntExtra(ExtraMaxY, 0);
            if (maxX > 0 && maxY > 0 && (w > maxX || h > maxY))
            {
                float scale = Math.Min((float)maxX / w, (float)maxY / h);
                cropped = Bitmap.CreateScaledBitmap(cropped, Math.Max(1, (int)(w * scale)), Math.Max(1, (int)(h * scale)), true);
            }
            var format = intent.GetParcelableExtra(ExtraFormat) as Bitmap.CompressFormat ?? Bitmap.CompressFormat.Jpeg;
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(output.Path));
            using (var file = File.Create(output.Path))
                cropped.Compress(format, intent.GetIntExtra(ExtraQuality, 90), file);
            var result = new Intent();
            result.PutExtra(ExtraOutputUri, output);
            return Tuple.Create(Result.Ok, result);
        }

        /// <summary>How the crop screen looks and what it writes; the stand-in keeps the format and quality.</summary>
        public class Options : Java.Lang.Object
        {
            internal Bitmap.CompressFormat Format;
            internal int? Quality;

            public void SetCompressionFormat(Bitmap.CompressFormat format) => Format = format;
            public void SetCompressionQuality(int compressQuality) => Quality = compressQuality;
            public void SetFreeStyleCropEnabled(bool enable) { }
            public void SetHideBottomControls(bool hide) { }
            public void SetStatusBarColor(int color) { }
            public void SetToolbarColor(int color) { }
            public void SetToolbarTitle(string text) { }
        }
    }
}
