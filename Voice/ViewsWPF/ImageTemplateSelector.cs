/*
 * Chooses one of six templates, all assigned from outside, for each DynamicImage by testing its
 * dynamic type, item count and whether width exceeds height, in a fixed order where the first
 * match wins.
 */
using Voice.Models;
using Xamarin.Forms;

namespace Voice.ViewsWPF
{
    public class ImageTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Image_One_V { get; set; }
        public DataTemplate Image_One_H { get; set; }
        public DataTemplate Image_Two { get; set; }
        public DataTemplate Image_Three { get; set; }

        public DataTemplate Video_One_V { get; set; }
        public DataTemplate Video_One_H { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The item must be a DynamicImage, since any other type makes this cast throw.
            DynamicImage meContact = (DynamicImage)item;

            // A single landscape image, for example width 800 and height 600, gets the horizontal
            // layout.
            if (meContact.dynamic_type == (int)Enum.Dynamic_Types.IMAGE
                && meContact.img_count == 1
                && meContact.width > meContact.height)
            {
                return Image_One_H;
            }
            if (meContact.dynamic_type == (int)Enum.Dynamic_Types.IMAGE
                && meContact.img_count == 1
                && meContact.width < meContact.height)
            {
                return Image_One_V;
            }

            // Two and four images share one template.
            if (meContact.dynamic_type == (int)Enum.Dynamic_Types.IMAGE && meContact.img_count == 2
                || meContact.dynamic_type == (int)Enum.Dynamic_Types.IMAGE && meContact.img_count == 4)
            {
                return Image_Two;
            }

            if (meContact.dynamic_type == (int)Enum.Dynamic_Types.VIDEO
                && meContact.img_count == 1
                && meContact.width > meContact.height)
            {
                return Video_One_H;
            }
            if (meContact.dynamic_type == (int)Enum.Dynamic_Types.VIDEO
                && meContact.img_count == 1
                && meContact.width < meContact.height)
            {
                return Video_One_V;
            }

            // The fallback covers square single items where width equals height, image counts
            // other than 1, 2 or 4, video counts other than 1, and any other dynamic type.
            return Image_Three;
        }
    }
}
