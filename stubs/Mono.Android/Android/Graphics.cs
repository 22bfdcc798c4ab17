// Stand-in for Android.Graphics and Android.Media's ExifInterface: bitmaps are decoded, scaled,
// rotated and encoded for real by SkiaSharp; colours are packed ARGB ints as on Android.
using System;
using System.Globalization;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        public Color(int argb) { this.argb = argb; }

        public byte A => (byte)(argb >> 24);

        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Transparent => new Color(0);

        public static Color Argb(int alpha, int red, int green, int blue)
            => new Color((alpha & 0xFF) << 24 | (red & 0xFF) << 16 | (green & 0xFF) << 8 | (blue & 0xFF));

        /// <summary>#RRGGBB or #AARRGGBB, as android.graphics.Color.parseColor reads them.</summary>
        public static Color ParseColor(string colorString)
        {
            if (colorString != null && colorString.StartsWith("#") && (colorString.Length == 7 || colorString.Length == 9)
                && uint.TryParse(colorString.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint value))
                return new Color(unchecked((int)(colorString.Length == 7 ? value | 0xFF000000 : value)));
            throw new Java.Lang.IllegalArgumentException("Unknown color");
        }

        public int ToArgb() => argb;

        public override string ToString() => "#" + ((uint)argb).ToString("X8");
    }

    public class PorterDuff : Java.Lang.Object
    {
        public sealed class Mode : Java.Lang.Object
        {
            public static readonly Mode SrcIn = new Mode();
        }
    }

    /// <summary>The transform given to CreateBitmap; the app only rotates.</summary>
    public class Matrix : Java.Lang.Object
    {
        internal float Degrees;

        public bool PostRotate(float degrees)
        {
            Degrees = (Degrees + degrees) % 360;
            return true;
        }
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        internal SKBitmap Pixels { get; private set; }

        internal Bitmap(SKBitmap pixels) { Pixels = pixels; }

        public int Width => Pixels.Width;
        public int Height => Pixels.Height;

        public sealed class CompressFormat : Java.Lang.Object
        {
            public static readonly CompressFormat Jpeg = new CompressFormat(SKEncodedImageFormat.Jpeg);
            public static readonly CompressFormat Png = new CompressFormat(SKEncodedImageFormat.Png);

            internal readonly SKEncodedImageFormat Format;
            CompressFormat(SKEncodedImageFormat format) { Format = format; }
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            var scaled = src.Pixels.Resize(new SKImageInfo(dstWidth, dstHeight), filter ? SKFilterQuality.Medium : SKFilterQuality.None);
            return new Bitmap(scaled);
        }

        /// <summary>The part (x, y, width, height) of the source, turned by the matrix's rotation.</summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            var part = new SKBitmap();
            source.Pixels.ExtractSubset(part, new SKRectI(x, y, x + width, y + height));
            float degrees = m?.Degrees ?? 0;
            bool swap = Math.Abs(degrees % 180) == 90;
            var turned = new SKBitmap(swap ? height : width, swap ? width : height);
            using (var canvas = new SKCanvas(turned))
            {
                canvas.Translate(turned.Width / 2f, turned.Height / 2f);
                canvas.RotateDegrees(degrees);
                canvas.Translate(-width / 2f, -height / 2f);
                canvas.DrawBitmap(part, 0, 0);
            }
            return new Bitmap(turned);
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using (var image = SKImage.FromBitmap(Pixels))
            using (var data = image.Encode(format.Format, quality))
            {
                if (data == null)
                    return false;
                data.SaveTo(stream);
                return true;
            }
        }

        public void Recycle()
        {
            Pixels?.Dispose();
            Pixels = null;
        }

        protected override void Dispose(bool disposing)
        {
            Recycle();
        }
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            var bytes = new byte[length];
            Array.Copy(data, offset, bytes, 0, length);
            var pixels = SKBitmap.Decode(bytes);
            return pixels == null ? null : new Bitmap(pixels);
        }

        public static Bitmap DecodeFile(string pathName) => DecodeFile(pathName, null);

        /// <summary>Null when the file is missing or is no image, as on Android.</summary>
        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            if (pathName == null || !File.Exists(pathName))
                return null;
            var pixels = SKBitmap.Decode(pathName);
            if (pixels == null)
                return null;
            if (opts != null && opts.InJustDecodeBounds)
            {
                pixels.Dispose();
                return null;
            }
            return new Bitmap(pixels);
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        internal int ResourceId;

        /// <summary>Nothing is drawn here: the filter is not kept.</summary>
        public void SetColorFilter(Color color, PorterDuff.Mode mode) { }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; }
    }
}

namespace Android.Media
{
    public enum Orientation
    {
        Normal = 1,
        Rotate180 = 3,
        Rotate90 = 6,
        Rotate270 = 8,
    }

    /// <summary>Reads a JPEG's EXIF tags; only Orientation is asked for.</summary>
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";

        readonly int orientation;

        public ExifInterface(string filename)
        {
            if (!File.Exists(filename))
                throw new Java.IO.FileNotFoundException(filename);
            using (var codec = SKCodec.Create(filename))
                orientation = codec == null ? 0 : (int)codec.EncodedOrigin;
        }

        public int GetAttributeInt(string tag, int defaultValue)
            => tag == TagOrientation && orientation != 0 ? orientation : defaultValue;
    }
}
