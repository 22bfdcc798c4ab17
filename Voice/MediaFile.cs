/*
 * Plain data holder for a picked media item: its paths, type, size, duration and iOS image source.
 */
using System;
using Xamarin.Forms;

namespace Voice
{
	public class MediaFile
	{
		public string PreviewPath { get; set; }
		public string Path { get; set; }
		public MediaFileType Type { get; set; }
		public int Height { get; set; }
		public int Width { get; set; }
		public int durationWAV { get; set; }
		public bool IsLegal { get; set; } = true;

		public ImageSource iosImageSource { get; set; }
	}
}
