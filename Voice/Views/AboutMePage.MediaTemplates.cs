/*
 * Builds two data-bound view trees in code: a tappable thumbnail with a play icon centred on top,
 * and a 330-high clipped image card. Both take their image sources from bindings, so they show
 * content only once a binding context with those properties is set.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Voice.Views
{
    public partial class AboutMePage : ContentPage
    {
        object LoadDataTemplate()
        {
            var grid = new AbsoluteLayout()
            {
                IsClippedToBounds = true,
                Margin = new Thickness(0, 6, 0, 0),
            };
            // A relative basis of 0.6 gives the grid 60% of a parent FlexLayout's main axis.
            FlexLayout.SetBasis(grid, new FlexBasis(0.6f, true));
            var gesture = new TapGestureRecognizer();
            gesture.Tapped += Video_Tapped;
            // Video_Tapped can read the item's dynamic_id from the tap event's parameter.
            gesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, "dynamic_id");
            grid.GestureRecognizers.Add(gesture);
            var thumbnail = new CachedImage()
            {
                BackgroundColor = Color.Transparent,
                HeightRequest = 130.0,
                Aspect = Aspect.AspectFill,
                DownsampleToViewSize = true
            };
            thumbnail.SetBinding(CachedImage.SourceProperty, "thumbnail_img");
            grid.Children.Add(thumbnail);
            // PositionProportional with 0.5, 0.5 centres the icon at any grid size, while its 30
            // by 30 size stays absolute.
            grid.Children.Add(new CachedImage()
            {
                HeightRequest = 30,
                DownsampleToViewSize = true,
                Aspect = Aspect.AspectFill,
                WidthRequest = 30,
                BackgroundColor = Color.Transparent,
                Source = "playIcon.png"
            }, new Rectangle(0.5, 0.5, 30, 30), AbsoluteLayoutFlags.PositionProportional);
            return grid;
        }

        /// <summary>
        /// parentValues is not read.
        /// </summary>
        object Start(object[] parentValues)
        {
            var image = new CachedImage()
            {
                Aspect = Aspect.AspectFill
            };
            image.SetBinding(CachedImage.SourceProperty, "img_url");
            return new ContentView()
            {
                Content = new Frame()
                {
                    Padding = 0,
                    IsClippedToBounds = true,
                    HasShadow = false,
                    HeightRequest = 330,
                    BackgroundColor = Color.Transparent,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Content = image
                },
            };
        }
    }
}
