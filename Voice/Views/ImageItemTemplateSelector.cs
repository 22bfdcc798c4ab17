/*
 * Picks the template for each media item: the default for null or "Plus" entries, a wide or tall
 * video template by the video's dimensions, and the image template otherwise.
 */
using System;
using Xamarin.Forms;

namespace Voice.Views
{
    public class ImageItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultTemplate { get; set; }
        public DataTemplate ImageTemplate { get; set; }
        public DataTemplate VideoTemplate_Height { get; set; }
        public DataTemplate VideoTemplate_Width { get; set; }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item == null) return DefaultTemplate;

            var _fileItem = (MediaFile)item;

            if (_fileItem.Type == MediaFileType.Video)
            {
                // Equal sides count as wide, so a 1080 by 1080 video gets VideoTemplate_Width.
                if (_fileItem.Width >= _fileItem.Height)
                {
                    return VideoTemplate_Width;
                }
                else
                {
                    return VideoTemplate_Height;
                }
            }

            // Checked after the video branch, so a video with this path still gets a video
            // template.
            if (_fileItem.Path == "Plus") return DefaultTemplate;

            return ImageTemplate;


        }

    }
}
