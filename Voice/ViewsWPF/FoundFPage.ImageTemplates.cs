using Xamarin.Forms;

namespace Voice.ViewsWPF
{
    public partial class FoundFPage : ContentPage
    {
        private DataTemplate CreateAvatarPairTemplate()
        {
            // The factory runs once for each list item, so every item gets its own pair of Image
            // views; views are never shared between rows.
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
                var Frame = new Frame();
                Frame.VerticalOptions = LayoutOptions.Center;
                Frame.HeightRequest = 300;
                Frame.HorizontalOptions = LayoutOptions.Center;
                // Zero padding lets the image reach the frame's edges, so the pink background
                // shows only where the image does not cover.
                Frame.Padding = 0;
                Frame.BackgroundColor = Color.Pink;
                Frame.HasShadow = false;
                // Clipping keeps the Fill-stretched image inside the frame's bounds.
                Frame.IsClippedToBounds = true;

                var Frompage = new Image
                {
                    Aspect = Aspect.Fill
                };
                // The path "Image" is resolved against each item's BindingContext, so the item
                // type must expose a property with that name.
                Frompage.SetBinding(Image.SourceProperty, new Binding("Image"));
                Frame.Content = Frompage;

                var Contentbutt = new ContentView();
                Contentbutt.Content = Frame;
                return Contentbutt;
            });
        }
    }
}
