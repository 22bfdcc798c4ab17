/*
 * Static fields hold one file, directory, bitmap and file name for the whole process.
 */
using Android.Graphics;

namespace Voice.Droid.XamarinFormsImagePickerAndroid
{
	public static class App
	{
		public static Java.IO.File _file;
		public static Java.IO.File _dir;
		public static Bitmap bitmap;
		public static string FileName;


      
    }
}
