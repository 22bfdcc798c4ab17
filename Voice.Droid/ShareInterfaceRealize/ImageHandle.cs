/*
 * Shrinks encoded image bytes toward a target byte count and re-encodes them as JPEG. ResizeImage
 * scales both sides by the square root of the size ratio and turns the result upright using the
 * EXIF orientation that GetRotation reads from the given path. It then compresses at quality 80,
 * and input already at or under the target is returned unchanged.
 */
using System;
using System.IO;
using Android.Graphics;
using Android.Media;
using Voice.Interface;

[assembly: Xamarin.Forms.Dependency(typeof(Voice.Droid.ShareInterfaceRealize.ImageHandle))]
namespace Voice.Droid.ShareInterfaceRealize
{
    public class ImageHandle : IImageHandle
    {
        public byte[] ResizeImage(byte[] imageData, string ImagePath, int tagSize)
        {
            if (imageData.Length <= tagSize)
                return imageData;

            //计算压缩比例
            float ratio = (float)Math.Sqrt(imageData.Length * 1.0 / tagSize);
            int rotation = 0;
            if (!String.IsNullOrEmpty(ImagePath))
                rotation = GetRotation(ImagePath);

            Bitmap bitmap = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);

            //根据ratio获取宽高
            float srcWidth = bitmap.Width;
            float srcHeight = bitmap.Height;
            // The pixel count shrinks by ratio², tracking the byte ratio: 4,000,000 bytes with
            // tagSize 1,000,000 gives ratio 2, so 4000×3000 becomes 2000×1500.
            float newWidth = (float)srcWidth / ratio;
            float newHeight = (float)srcHeight / ratio;

            Bitmap newBitmap =Bitmap.CreateScaledBitmap(bitmap, (int)newWidth, (int)newHeight,false);
            Bitmap newBitmap1= newBitmap;
            // Rotation happens after scaling, and the scaled bitmap is released once its rotated
            // copy exists. With no rotation, newBitmap1 is the same object as newBitmap.
            if (rotation != 0)
            {
                var matrix = new Matrix();
                matrix.PostRotate(rotation);
                newBitmap1 = Bitmap.CreateBitmap(newBitmap, 0, 0,newBitmap.Width, newBitmap.Height, matrix, true);
                newBitmap.Recycle();
                newBitmap.Dispose();
            }
            using (MemoryStream ms = new MemoryStream())
            {
                newBitmap1.Compress(Bitmap.CompressFormat.Jpeg, 80,ms);

                byte[] byteArray = ms.ToArray();
                //处理完后重置bitmap
                bitmap?.Dispose();
                newBitmap1?.Dispose();
                GC.Collect();
                return byteArray;
            }
        }
        static int GetRotation(string filePath)
        {
            using (ExifInterface exifInterface = new ExifInterface(filePath))
            {
                var orientation = (Orientation)exifInterface.GetAttributeInt("Orientation", (int)Orientation.Normal);
                // Only the three pure rotations map to degrees; normal, missing and mirrored
                // orientations all give 0.
                switch (orientation)
                {
                    case Orientation.Rotate90:
                        return 90;
                    case Orientation.Rotate180:
                        return 180;
                    case Orientation.Rotate270:
                        return 270;
                    default:
                        return 0;
                }
            }
        }
    }
}
