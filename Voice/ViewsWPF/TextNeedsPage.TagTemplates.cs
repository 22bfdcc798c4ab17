/*
 * Builds the item templates for tag-like chips on this page: two factory methods differ only in
 * the property path they hand to a shared builder, which wraps a centered, bound label in a
 * rounded grey frame sized for a FlexLayout and wired to Games_Tapped.
 */
using FFImageLoading.Forms;
using Voice.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class TextNeedsPage : ContentPage
    {
        private class SampleClass
        {
            public int Id { get; set; }
            public string Name { get; set; }
            /// <summary>
            /// Returning Name makes any control that renders the object as text show its Name
            /// rather than the type name.
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        }

        private DataTemplate CreateGameNameTemplate()
        {
            return CreateTagTemplate("GName");
        }

        private DataTemplate CreateGenderTemplate()
        {
            return CreateTagTemplate("GSex");
        }

        private DataTemplate CreateTagTemplate(string bindingPath)
        {
            // The lambda runs once per item, so every chip gets its own label, frame and tap
            // recognizer.
            return new DataTemplate(() =>
            {
                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += Games_Tapped;

                var label = new Label
                {
                    FontSize = 12,
                    TextColor = Color.FromHex("#141418"),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // The path resolves against each item's BindingContext.
                label.SetBinding(Label.TextProperty, bindingPath);

                var frame = new Frame
                {
                    HasShadow = false,
                    Margin = new Thickness(0, 10, 10, 0),
                    Padding = new Thickness(0),
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.FromHex("#E7EAF0"),
                    HeightRequest = 26,
                    CornerRadius = 4,
                    IsClippedToBounds = true
                };
                // A relative basis of 0.166 gives each frame about one sixth of the layout's main
                // axis, e.g. roughly 100 of 600 units.
                FlexLayout.SetBasis(frame, new FlexBasis(0.166f, true));
                // Attaching the tap to the frame makes the whole chip, not only the text, raise
                // Games_Tapped.
                frame.GestureRecognizers.Add(tapGesture);
                frame.Content = label;
                return frame;
            });
        }
    }
}
