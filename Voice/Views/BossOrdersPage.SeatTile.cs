/*
 * Builds a seat tile in code: an 84×106 clipped absolute layout with an avatar area at the top and
 * a grid pinned to the bottom. The avatar area stacks a circular cached image, which starts as a
 * placeholder, under a small round badge whose text is bound to "index". Each call builds and
 * returns a new tile.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;

namespace Voice.Views {
    public partial class BossOrdersPage : ContentPage {

        private static View LoadDataTemplate() {
            var seatTile = new AbsoluteLayout {
                WidthRequest = 84d,
                HeightRequest = 106d,
                IsClippedToBounds = true,
                Padding = new Thickness(0d)
            };
            // The relative basis of 0.24 asks a parent FlexLayout for 24% of its main axis per
            // tile, so about four tiles fit on one line.
            FlexLayout.SetBasis(seatTile, new FlexBasis(0.24f, true));

            var avatarLayout = new AbsoluteLayout {
                Padding = new Thickness(0d),
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };
            AbsoluteLayout.SetLayoutFlags(avatarLayout, AbsoluteLayoutFlags.PositionProportional);
            // With PositionProportional, x 0.5 centres the layout horizontally and y 0 puts it at
            // the top, while the 84×84 size stays absolute.
            AbsoluteLayout.SetLayoutBounds(avatarLayout, new Rectangle(0.5, 0d, 84d, 84d));

            var avatarImage = new CachedImage {
                BackgroundColor = Color.Transparent,
                DownsampleToViewSize = true,
                Aspect = Aspect.AspectFit,
                HeightRequest = 50d,
                WidthRequest = 50d,
                Source = "nullIcon.png",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            AbsoluteLayout.SetLayoutBounds(avatarImage, new Rectangle(0.5, 15d, 50d, 50d));
            // Only x is proportional, so the image is centred horizontally while y stays at 15,
            // putting it at 15–65 inside the 84-high avatar area.
            AbsoluteLayout.SetLayoutFlags(avatarImage, AbsoluteLayoutFlags.XProportional);
            avatarImage.Transformations.Add(new CircleTransformation());
            avatarLayout.Children.Add(avatarImage);

            var indexButton = new Button {
                TextColor = Color.White,
                FontSize = 12d,
                Padding = new Thickness(0d),
                BackgroundColor = Color.FromRgb(104, 207, 255),
                CornerRadius = 8,
                WidthRequest = 16d,
                HeightRequest = 16d,
                VerticalOptions = LayoutOptions.Center
            };
            // The path "index" resolves against the tile's BindingContext, the item it displays.
            indexButton.SetBinding(Button.TextProperty, "index");
            AbsoluteLayout.SetLayoutFlags(indexButton, AbsoluteLayoutFlags.None);
            // With no proportional flags, x 33 centres the 16-wide badge near the middle (33 + 8 =
            // 41 of 84), and y 50 overlaps the image's lower edge; corner radius 8 on 16 makes it
            // round.
            AbsoluteLayout.SetLayoutBounds(indexButton, new Rectangle(33d, 50d, 16d, 16d));
            avatarLayout.Children.Add(indexButton);

            seatTile.Children.Add(avatarLayout);

            var bottomGrid = new Grid {
                RowSpacing = 0d,
                ColumnSpacing = 0d,
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0d)
            };
            AbsoluteLayout.SetLayoutFlags(bottomGrid, AbsoluteLayoutFlags.PositionProportional);
            // Proportional y 1 aligns the grid's bottom with the tile's, so it spans 72–106 of the
            // 106 height.
            AbsoluteLayout.SetLayoutBounds(bottomGrid, new Rectangle(0.5, 1d, 84d, 34d));
            bottomGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(34d) });
            bottomGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12d) });
            // The columns total 72 of the 84 width.
            bottomGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60d) });

            seatTile.Children.Add(bottomGrid);
            return seatTile;
        }
    }
}
