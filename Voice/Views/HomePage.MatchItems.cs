/*
 * Builds the match tiles for the home page; both template factories wrap the same builder, so
 * every item gets an identical view. Each tile shows a cached image bound to the item's icon,
 * clipped inside a rounded frame and wrapped in a stack layout whose tap passes the bound item to
 * TapGestureRecognizer_Tapped_Match.
 */
using FFImageLoading.Forms;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views {
    public partial class HomePage : ContentPage {

        private DataTemplate CreateMatchItemTemplate () {
            return new DataTemplate (BuildMatchItem);
        }

        private DataTemplate CreateSecondMatchItemTemplate () {
            return new DataTemplate (BuildMatchItem);
        }

        /// <summary>
        /// The DataTemplate calls this to create each tile, so every tile gets its own new
        /// controls.
        /// </summary>
        private object BuildMatchItem () {
            var image = new CachedImage {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 90,
                Aspect = Aspect.AspectFill
            };
            image.SetBinding (CachedImage.SourceProperty, "icon");

            // IsClippedToBounds trims the AspectFill image to the 6-unit rounded corners, and the
            // grey background shows wherever no image covers the frame.
            var frame = new Frame {
                HasShadow = false,
                CornerRadius = 6,
                BackgroundColor = Color.FromHex ("#E3E4E8"),
                Padding = new Thickness (0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 90,
                IsClippedToBounds = true,
                Content = image
            };

            var tap = new TapGestureRecognizer ();
            tap.Tapped += TapGestureRecognizer_Tapped_Match;
            // Binding to "." makes the parameter the tile's own data item, so the handler can tell
            // which match was tapped.
            tap.SetBinding (TapGestureRecognizer.CommandParameterProperty, ".");

            var layout = new StackLayout {
                Spacing = 0,
                Margin = new Thickness (4, 0, 4, 10)
            };
            // A relative basis of 1 means 100%, so inside a FlexLayout each tile takes the full
            // length of the main axis.
            FlexLayout.SetBasis (layout, new FlexBasis (1f, true));
            layout.GestureRecognizers.Add (tap);
            layout.Children.Add (frame);
            return layout;
        }
    }
}
