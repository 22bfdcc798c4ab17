/*
 * Chooses a list-item template for each DynamicImage from its dynamic_type, img_count and shape;
 * the tests run in order and the first match wins.
 */
using Xamarin.Forms;
using Voice.Models;

namespace Voice.Views
{
	public class ImageTemplateSelector : DataTemplateSelector
	{
		public DataTemplate ImageOneV { get; set; }
		public DataTemplate ImageOneH { get; set; }
		public DataTemplate ImageTwo { get; set; }
		public DataTemplate ImageThree { get; set; }
		public DataTemplate VideoOneV { get; set; }
		public DataTemplate VideoOneH { get; set; }
		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
			// The item must be a DynamicImage, otherwise this cast throws.
			DynamicImage image = (DynamicImage)item;
			//单张小横图
			if (image.dynamic_type == 0 && image.img_count == 1 && image.width > image.height)
			{
				return ImageOneH;
			}
			//单张小竖图
			if (image.dynamic_type == 0 && image.img_count == 1 && image.width < image.height)
			{
				return ImageOneV;
			}

			// Matches type 0 with two or four images, since && binds before ||.
			if (image.dynamic_type == 0 && image.img_count == 2 || image.dynamic_type == 0 && image.img_count == 4)
			{
				return ImageTwo;
			}
			if (image.dynamic_type == 1 && image.img_count == 1 && image.width > image.height)
			{
				return VideoOneH;
			}

			if (image.dynamic_type == 1 && image.img_count == 1 && image.width < image.height)
			{
				return VideoOneV;
			}
			// Every other case lands here, including a single item whose width equals its height.
			return ImageThree;
		}
	}
}
