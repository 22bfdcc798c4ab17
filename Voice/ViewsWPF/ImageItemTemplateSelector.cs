/*
 * Picks a Xamarin.Forms DataTemplate for each list item: a null item or a non-video entry whose
 * Path is "Plus" gets DefaultTemplate, other non-video entries get ImageTemplate, and videos get
 * one of two templates by orientation. The four templates are properties the consumer sets
 * beforehand, and an unset one is returned as null.
 */
using System;
using Xamarin.Forms;

namespace Voice.ViewsWPF
{
    /// <summary>
    /// 自定义的模板，可以根据不同的类型加载模板
    /// </summary>
    public class ImageItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// 默认模板，当未找到时
        /// </summary>
        public DataTemplate DefaultTemplate { get; set; }


        /// <summary>
        /// 图片模板(宽比高小)
        /// </summary>
        public DataTemplate ImageTemplate { get; set; }


        /// <summary>
        /// 视频模板(宽比高小)
        /// </summary>
        public DataTemplate VideoTemplate_Height { get; set; }

        /// <summary>
        /// 视频模板(宽比高大)
        /// </summary>
        public DataTemplate VideoTemplate_Width { get; set; }


        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {

            if (item == null)
                return DefaultTemplate;
            else
            {
                // Any non-null item that is not a MediaFile makes this cast throw
                // InvalidCastException.
                MediaFile file = (MediaFile)item;
                if (file.Type == MediaFileType.Video)
                {
                    // Square videos count as wide: a 720x720 video passes the >= test and gets
                    // VideoTemplate_Width.
                    if (file.Width >= file.Height)
                        return VideoTemplate_Width;
                    else
                        return VideoTemplate_Height;
                }
                else
                {

                    if (file.Path == "Plus")
                        return DefaultTemplate;
                    else
                        return ImageTemplate;
                }

            }

        }
    }
}
