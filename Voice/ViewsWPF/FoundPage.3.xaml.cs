/*
 * Builds the Xamarin.Forms data templates used to show media in a feed: two stacked images of
 * fixed height (210 and 120), an image sized for a flex row, an image for a three-per-row grid,
 * and a video cover with a centred play icon. Each template property creates a new DataTemplate
 * every time it is read. All image templates start from CreateTappableImage, which binds the
 * source to img_url and sends taps to Image_Tapped. The video template binds thumbnail_img and
 * sends taps to Video_Tapped with dynamic_id.
 */
using Xamarin.Forms;

namespace Voice.ViewsWPF
{
    public partial class FoundPage
    {
        /// <summary>
        /// 大图模板
        /// </summary>
        DataTemplate LargeImageTemplate => new DataTemplate(() => CreateStackedImage(210d));

        /// <summary>
        /// 小图模板
        /// </summary>
        DataTemplate SmallImageTemplate => new DataTemplate(() => CreateStackedImage(120d));

        /// <summary>
        /// 流式布局图片模板
        /// </summary>
        DataTemplate FlexImageTemplate => new DataTemplate(() =>
        {
            var image = CreateTappableImage();
            // A relative basis of 0.36 asks for 36% of the FlexLayout's main axis, so two images
            // take 0.72 of a line while a third would need 1.08.
            FlexLayout.SetBasis(image, new FlexBasis(0.36f, true));
            image.HeightRequest = 120d;
            image.WidthRequest = 100d;
            // The margin order is left, top, right, bottom: a 12-unit gap to the right of each
            // image and 6 above and below.
            image.Margin = new Thickness(0d, 6d, 12d, 6d);
            return image;
        });

        /// <summary>
        /// 九宫格图片模板
        /// </summary>
        DataTemplate GridImageTemplate => new DataTemplate(() =>
        {
            var image = CreateTappableImage();
            image.HeightRequest = 110d;
            image.WidthRequest = 110d;
            image.Margin = new Thickness(0d, 6d, 6d, 6d);

            // The image is wrapped in a StackLayout, the item placed in the row: a 0.333 relative
            // basis on it puts three images on each row of the grid.
            var stack = new StackLayout();
            FlexLayout.SetBasis(stack, new FlexBasis(0.333f, true));
            stack.Children.Add(image);
            return stack;
        });

        /// <summary>
        /// 视频模板
        /// </summary>
        DataTemplate VideoTemplate => new DataTemplate(CreateVideoItem);

        /// <summary>
        /// 创建可点击的图片
        /// </summary>
        Image CreateTappableImage()
        {
            var image = new Image
            {
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFill
            };
            // This binding and the tap binding below resolve against the data item the template is
            // applied to.
            image.SetBinding(Image.SourceProperty, "img_url");

            var tap = new TapGestureRecognizer();
            tap.Tapped += Image_Tapped;
            // The tap parameter is the whole img_list, so Image_Tapped receives the item's full
            // image list rather than the single tapped URL.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "img_list");
            image.GestureRecognizers.Add(tap);
            return image;
        }

        /// <summary>
        /// 创建指定高度的图片容器
        /// </summary>
        View CreateStackedImage(double height)
        {
            var image = CreateTappableImage();
            image.MinimumWidthRequest = 80d;
            image.HeightRequest = height;

            // The container has the same height as the image and clips to its bounds, so any
            // overflow from AspectFill scaling stays hidden.
            var stack = new StackLayout
            {
                Spacing = 0d,
                IsClippedToBounds = true,
                HeightRequest = height
            };
            stack.Children.Add(image);
            return stack;
        }

        /// <summary>
        /// 创建视频封面及播放图标
        /// </summary>
        object CreateVideoItem()
        {
            var layout = new AbsoluteLayout
            {
                HeightRequest = 200d,
                MinimumWidthRequest = 80d,
                IsClippedToBounds = true,
                Margin = new Thickness(0d, 6d, 0d, 0d)
            };

            var tap = new TapGestureRecognizer();
            tap.Tapped += Video_Tapped;
            // The tap is on the whole layout, so a tap on either the thumbnail or the icon reaches
            // Video_Tapped with the item's dynamic_id.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "dynamic_id");
            layout.GestureRecognizers.Add(tap);

            var thumbnail = new Image
            {
                BackgroundColor = Color.Transparent,
                MinimumWidthRequest = 80d,
                HeightRequest = 200d,
                Aspect = Aspect.AspectFill
            };
            thumbnail.SetBinding(Image.SourceProperty, "thumbnail_img");
            // The thumbnail is added before the icon, so the icon is drawn on top of it.
            layout.Children.Add(thumbnail);

            var playIcon = new Image
            {
                Source = "Assets/playIcon.png",
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFill,
                HeightRequest = 30d,
                WidthRequest = 30d
            };
            // With PositionProportional, x and y of 0.5 centre the icon in the layout, while the
            // 30 by 30 size stays in absolute units.
            AbsoluteLayout.SetLayoutBounds(playIcon, new Rectangle(0.5, 0.5, 30d, 30d));
            AbsoluteLayout.SetLayoutFlags(playIcon, AbsoluteLayoutFlags.PositionProportional);
            layout.Children.Add(playIcon);

            return layout;
        }
    }
}
