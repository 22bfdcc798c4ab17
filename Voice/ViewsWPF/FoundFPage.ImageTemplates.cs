/*
 * Builds two Xamarin.Forms item templates for this page. The first ignores the bound item and
 * stacks the same fixed asset image twice. The second shows the item's Image property inside a
 * borderless, clipped frame that is wrapped in a ContentView.
 */
using Xamarin.Forms;

namespace Voice.ViewsWPF
{
    public partial class FoundFPage : ContentPage
    {
        private DataTemplate CreateAvatarPairTemplate()
        {
            // The factory lambda runs each time the template is inflated, so every item gets its
            // own layout and images.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout();
                var image = new Image
                {
                    HeightRequest = 118,
                    WidthRequest = 100,
                    BackgroundColor = Color.Transparent,
                    Margin = 6,
                    Source = "Assets/touxiang.png",
                    Aspect = Aspect.AspectFill,
                };
                // A FlexBasis with true is relative: 0.36 of a FlexLayout's main axis, for example
                // 180 units of a 500-unit row.
                FlexLayout.SetBasis(image, new FlexBasis(0.36f, true));
                layout.Children.Add(image);

                var image2 = new Image
                {
                    HeightRequest = 118,
                    WidthRequest = 100,
                    BackgroundColor = Color.Transparent,
                    Margin = 6,
                    Source = "Assets/touxiang.png",
                    Aspect = Aspect.AspectFill,
                };
                FlexLayout.SetBasis(image2, new FlexBasis(0.36f, true));
                layout.Children.Add(image2);

                return layout;
            });
        }

        private DataTemplate CreateFramedImageTemplate()
        {
            return new DataTemplate(() =>
            {
                var frame = new Frame();
                frame.VerticalOptions = LayoutOptions.Center;
                frame.HeightRequest = 300;
                frame.HorizontalOptions = LayoutOptions.Center;
                frame.Padding = 0;
                frame.BackgroundColor = Color.Pink;
                frame.HasShadow = false;
                // Clipping keeps the Fill-stretched image inside the frame's 300-unit height, and
                // zero padding lets the image cover the pink background.
                frame.IsClippedToBounds = true;

                var image = new Image
                {
                    Aspect = Aspect.Fill
                };
                // The image source binds to the Image property of whatever BindingContext the
                // consumer assigns to the templated view.
                image.SetBinding(Image.SourceProperty, new Binding("Image"));
                frame.Content = image;

                var content = new ContentView();
                content.Content = frame;
                return content;
            });
        }
    }
}
