/*
 * Builds one dress-up item card, with an AbsoluteLayout stacking a rounded grey background, an
 * item image, a white bottom panel holding text labels, and a hidden blue outline. The image and
 * labels bind to UImage, Title, Explain and Vip, so they take their values from the card's
 * BindingContext. Children are added back to front, so each later child draws over earlier ones.
 */
using Xamarin.Forms;

namespace Voice.ViewsWPF
{
    public partial class MyDressUpPage : ContentPage
    {
        /// <summary>
        /// Static and with no parameters, it builds a fresh, independent card tree on each call.
        /// </summary>
        private static View CreateDressUpItemView()
        {
            var innerChildren = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(6D)
            };

            var background = new BoxView
            {
                HeightRequest = 136D,
                WidthRequest = 100D,
                CornerRadius = new CornerRadius(16D),
                BackgroundColor = new Color(0.95686274766922d, 0.9647058844566345d, 0.9803921580314636d, 1D)
            };
            // X and width are proportional but Y and height are absolute. With a width of 100, the
            // background is 90 wide at x = (100 − 90) × 0.5 = 5, and is always 136 tall from the
            // top.
            AbsoluteLayout.SetLayoutBounds(background, new Rectangle(0.5D, 0D, 0.9D, 136D));
            AbsoluteLayout.SetLayoutFlags(background, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
            innerChildren.Children.Add(background);

            var image = new Image
            {
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent
            };
            image.SetBinding(Image.SourceProperty, "UImage");
            // The image size is a fixed 70 by 70. Its position is proportional, so x = 0.5 centres
            // it and y places it 8% of the way down the space left after its 70 height.
            AbsoluteLayout.SetLayoutBounds(image, new Rectangle(0.5D, 0.08D, 70D, 70D));
            AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.PositionProportional);
            innerChildren.Children.Add(image);

            var masked = new BoxView
            {
                HeightRequest = 80D,
                WidthRequest = 100D,
                BackgroundColor = Color.White,
                CornerRadius = new CornerRadius(0D, 0D, 15D, 15D)
            };
            // The panel's bounds make it 46 tall and 89% wide, and y 0.99 pushes it almost to the
            // bottom, covering the lower part of the background.
            AbsoluteLayout.SetLayoutBounds(masked, new Rectangle(0.5D, 0.99D, 0.89D, 46D));
            AbsoluteLayout.SetLayoutFlags(masked, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
            innerChildren.Children.Add(masked);

            var stack = new StackLayout
            {
                Padding = new Thickness(0D, 2D, 0D, 0D),
                Spacing = 0D
            };
            // The stack uses the panel's width and height, placed slightly higher at 0.98, so the
            // labels sit over the white panel.
            AbsoluteLayout.SetLayoutBounds(stack, new Rectangle(0.5D, 0.98D, 0.89D, 46D));
            AbsoluteLayout.SetLayoutFlags(stack, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);

            var designation = new Label
            {
                FontSize = 14D,
                TextColor = new Color(0.37254902720451355d, 0.37254902720451355d, 0.41960784792900085d, 1D),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            designation.SetBinding(Label.TextProperty, "Title");
            stack.Children.Add(designation);

            var explain = new Label
            {
                FontSize = 10D,
                TextColor = new Color(0.5921568870544434d, 0.5921568870544434d, 0.6235294342041016d, 1D),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            explain.SetBinding(Label.TextProperty, "Explain");
            stack.Children.Add(explain);

            // The Vip label is bound but starts hidden, so the text shows only once it is made
            // visible.
            var vip = new Label
            {
                FontSize = 10D,
                IsVisible = false,
                TextColor = new Color(0.5921568870544434d, 0.5921568870544434d, 0.6235294342041016d, 1D),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            vip.SetBinding(Label.TextProperty, "Vip");
            stack.Children.Add(vip);

            innerChildren.Children.Add(stack);

            var selectedBorder = new Button
            {
                Padding = new Thickness(0D),
                IsVisible = false,
                CornerRadius = 16,
                BackgroundColor = Color.Transparent,
                BorderWidth = 1D,
                BorderColor = new Color(0.1725490242242813d, 0.6196078658103943d, 1D, 1D)
            };
            // The outline uses the same bounds and flags as the background, so its border traces
            // the card's edge.
            AbsoluteLayout.SetLayoutBounds(selectedBorder, new Rectangle(0.5D, 0D, 0.9D, 136D));
            AbsoluteLayout.SetLayoutFlags(selectedBorder, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
            // It is added last so it draws on top of every other child.
            innerChildren.Children.Add(selectedBorder);

            return innerChildren;
        }
    }
}
