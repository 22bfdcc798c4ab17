/*
 * Builds the card template for items on the dress-up page: each card stacks a rounded grey panel,
 * an image, a white footer and two text lines inside one AbsoluteLayout, then adds a bordered
 * outline button over it. Each bound item is expected to expose UImage, Title and Explain
 * properties. Children added later draw over earlier ones, so the order of the Add calls sets
 * which layer covers which.
 */
using PanCardView.Controls;
using Voice.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class MyDressUpPage : ContentPage
    {
        private static DataTemplate CreateDressUpItemTemplate()
        {
            // The factory lambda runs once for each item shown, so every card gets its own set of
            // views rather than sharing one tree.
            return new DataTemplate(() =>
            {
                var layout = new AbsoluteLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Padding = new Thickness(6)
                };

                var background = new BoxView
                {
                    CornerRadius = new CornerRadius(16),
                    BackgroundColor = Color.FromHex("#F4F6FA")
                };
                // The flags make X and width proportional while Y and height stay absolute: the
                // panel is centred, 90% of the card wide, and 120 units tall from the top.
                AbsoluteLayout.SetLayoutBounds(background, new Rectangle(0.5, 0, 0.9, 120));
                AbsoluteLayout.SetLayoutFlags(background, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
                layout.Children.Add(background);

                var image = new Image
                {
                    Aspect = Aspect.AspectFit,
                    BackgroundColor = Color.Transparent
                };
                image.SetBinding(Image.SourceProperty, "UImage");
                // Position is proportional and size absolute, so the 100×70 image is centred
                // horizontally, and its top is (H−70)×0.08 for content height H; with H=120 that
                // gives 4.
                AbsoluteLayout.SetLayoutBounds(image, new Rectangle(0.5, 0.08, 100, 70));
                AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.PositionProportional);
                layout.Children.Add(image);

                var footer = new BoxView
                {
                    HeightRequest = 80,
                    WidthRequest = 100,
                    BackgroundColor = Color.White,
                    CornerRadius = new CornerRadius(0, 0, 15, 15)
                };
                // Proportional Y puts the top at (H−46)×0.99; with H=120 that is about 73.3, so
                // the footer ends near the panel's 120-unit bottom edge.
                AbsoluteLayout.SetLayoutBounds(footer, new Rectangle(0.5, 0.99, 0.89, 46));
                AbsoluteLayout.SetLayoutFlags(footer, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
                layout.Children.Add(footer);

                var textStack = new StackLayout
                {
                    Padding = new Thickness(0, 2, 0, 0),
                    Spacing = 0
                };
                // The text stack has the footer's size but sits slightly higher, about 72.5 when
                // H=120, and is added after the footer so the labels draw on top of it.
                AbsoluteLayout.SetLayoutBounds(textStack, new Rectangle(0.5, 0.98, 0.89, 46));
                AbsoluteLayout.SetLayoutFlags(textStack, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);

                var titleLabel = new Label
                {
                    FontSize = 14,
                    TextColor = Color.FromHex("#5F5F6B"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                titleLabel.SetBinding(Label.TextProperty, "Title");
                textStack.Children.Add(titleLabel);

                var explainLabel = new Label
                {
                    FontSize = 10,
                    TextColor = Color.FromHex("#97979F"),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                explainLabel.SetBinding(Label.TextProperty, "Explain");
                textStack.Children.Add(explainLabel);

                layout.Children.Add(textStack);

                // It starts hidden with a transparent fill and a blue border, sharing the panel's
                // bounds so that, once shown, it traces the card's outline.
                var selectionButton = new Button
                {
                    Padding = new Thickness(0),
                    IsVisible = false,
                    CornerRadius = 16,
                    BackgroundColor = Color.Transparent,
                    BorderWidth = 1,
                    BorderColor = Color.FromHex("#2C9EFF")
                };
                AbsoluteLayout.SetLayoutBounds(selectionButton, new Rectangle(0.5, 0, 0.9, 120));
                AbsoluteLayout.SetLayoutFlags(selectionButton, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
                layout.Children.Add(selectionButton);

                return layout;
            });
        }
    }
}
