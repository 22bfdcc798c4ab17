/*
 * Builds a tappable price badge: a centered label bound to the item's GPrice inside a rounded grey
 * frame that takes part of a FlexLayout row and sends taps to Games_Tapped.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using FFImageLoading.Forms;
using Acr.UserDialogs;
using Voice.Helpers;
using Voice.ViewsWPF;
using System.Net.Http;





namespace Voice.ViewsWPF
{
    public partial class TextNeedsPage : ContentPage
    {
        /// <summary>
        /// Each call creates a new label, frame and recognizer, so every item gets its own view
        /// tree.
        /// </summary>
        private object LoadGamePriceTemplate()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += Games_Tapped;

            var priceLabel = new Label
            {
                FontSize = 12,
                TextColor = Color.FromRgb(20, 20, 24),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            // The path is resolved against the BindingContext the frame inherits, with no
            // converter or format applied.
            priceLabel.SetBinding(Label.TextProperty, "GPrice");

            var frame = new Frame
            {
                HasShadow = false,
                Margin = new Thickness(0, 10, 10, 0),
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.FromRgb(231, 234, 240),
                HeightRequest = 26,
                CornerRadius = 4,
                IsClippedToBounds = true
            };
            // Relative basis 0.2 requests 20% of the parent FlexLayout's main axis.
            FlexLayout.SetBasis(frame, new FlexBasis(0.2f, true));
            // The tap is attached to the frame rather than the label, so the whole badge receives
            // taps.
            frame.GestureRecognizers.Add(tap);
            frame.Content = priceLabel;
            return frame;
        }
    }
}
