/*
 * Builds two binding-driven cell views in code for the boss orders page. A rank item stacks a
 * round 60-unit avatar with a pink numbered badge over its lower edge above an empty three-column
 * grid. A grey content label shows one truncated line. Neither view sets its own binding context,
 * so each shows data only once the host assigns one with an index or Content property.
 */
using FFImageLoading.Forms;
using Voice.Helpers;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class BossOrdersPage : ContentPage
    {
        /// <summary>
        /// Only the badge text is bound; the avatar always starts with the fixed placeholder file,
        /// since no binding or later source is set on it here.
        /// </summary>
        private View CreateRankItemView()
        {
            var stack = new StackLayout
            {
                Spacing = 0,
                WidthRequest = 110,
                Margin = new Thickness(10, 0, 10, 2),
                BackgroundColor = Color.Transparent
            };

            var absolute = new AbsoluteLayout
            {
                HeightRequest = 80,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };

            var avatarFrame = new Frame
            {
                HasShadow = false,
                HeightRequest = 60,
                WidthRequest = 60,
                CornerRadius = 30f,
                Padding = new Thickness(0),
                IsClippedToBounds = true
            };
            // With PositionProportional, x and y act as fractions while width and height stay
            // absolute. In the 80-high layout the avatar's top is (80-60)*0.5 = 10, so it spans 10
            // to 70.
            AbsoluteLayout.SetLayoutBounds(avatarFrame, new Rectangle(0.5, 0.5, 60, 60));
            AbsoluteLayout.SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.PositionProportional);

            var avatar = new CachedImage
            {
                Source = ImageSource.FromFile("nullIcon.png"),
                DownsampleToViewSize = true,
                Aspect = Aspect.AspectFill,
                HeightRequest = 60,
                WidthRequest = 60
            };
            avatarFrame.Content = avatar;
            absolute.Children.Add(avatarFrame);

            var badgeFrame = new Frame
            {
                HasShadow = false,
                WidthRequest = 20,
                HeightRequest = 20,
                CornerRadius = 10f,
                BackgroundColor = Color.FromHex("#FF6FAC"),
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                IsClippedToBounds = true
            };
            // A proportional y of 1 gives a top of (80-20)*1 = 60, so the badge spans 60 to 80 and
            // overlaps the avatar's bottom 10 units, centred horizontally.
            AbsoluteLayout.SetLayoutBounds(badgeFrame, new Rectangle(0.5, 1, 20, 20));
            AbsoluteLayout.SetLayoutFlags(badgeFrame, AbsoluteLayoutFlags.PositionProportional);

            var indexLabel = new Label
            {
                TextColor = Color.White,
                FontSize = 12,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // The binding path is case-sensitive, so the bound item must expose a property named
            // exactly index.
            indexLabel.SetBinding(Label.TextProperty, "index");
            badgeFrame.Content = indexLabel;
            absolute.Children.Add(badgeFrame);

            stack.Children.Add(absolute);

            var grid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 6, 0, 0),
                BackgroundColor = Color.Transparent,
                WidthRequest = 108,
                Padding = new Thickness(0)
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            // Three fixed columns of 12, 86 and 12 surround a centre column. The grid is added
            // empty, so any content placed in it later must set Grid.Column.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(86) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12) });
            stack.Children.Add(grid);

            return stack;
        }

        private View CreateContentLabelView()
        {
            // TailTruncation keeps long Content to a single line ending in an ellipsis rather than
            // wrapping.
            var label = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.FromHex("#969799"),
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(2),
                FontSize = 14
            };
            label.SetBinding(Label.TextProperty, "Content");
            return label;
        }
    }
}
