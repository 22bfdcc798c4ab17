/*
 * Builds the lottery list's item template: each item becomes a dark, rounded 50-unit tile framing
 * a cached image whose URI is bound to the item's product image path. Every tile gets a tap
 * recognizer that reports to TapGestureRecognizer_Tapped with the bound item as parameter, plus a
 * capturing touch effect routed to the supplied handler.
 */
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Plugin.Settings;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Voice.Controls.Touch;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Voice.ViewsWPF;
using Xamarin.Forms;

namespace Voice.ViewsWPF {
    public partial class LobbyGiftsPopPage : ContentPage {

        private static readonly Color TileColor = Color.FromRgb (25, 26, 29);

        private DataTemplate CreateLotteryItemTemplate ()
        {
            // The factory runs once per displayed item, so every tile gets its own recognizer,
            // effect and image source.
            return new DataTemplate (() => CreateItemFrame ("ProductData.product_img", TouchEffectLottery_TouchAction));
        }

        private Frame CreateItemFrame (string imagePath, TouchEffect.TouchActionEventHandler touchHandler)
        {
            var tap = new TapGestureRecognizer ();
            tap.Tapped += TapGestureRecognizer_Tapped;
            // Binding to "." makes the tap's parameter the item itself, not a property of it.
            tap.SetBinding (TapGestureRecognizer.CommandParameterProperty, ".");

            var touch = new TouchEffect { Capture = true };
            touch.TouchAction += touchHandler;

            var imageSource = new UriImageSource { CachingEnabled = true };
            imageSource.SetBinding (UriImageSource.UriProperty, imagePath);

            var image = new CachedImage {
                Aspect = Aspect.AspectFit,
                HeightRequest = 48,
                WidthRequest = 48,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                Source = imageSource
            };

            // A 48-unit image in a 50-unit frame leaves one unit each side; matching border and
            // background colors hide the border, and 6.42 side margins give 12.84 between
            // neighbours.
            var frame = new Frame {
                BorderColor = TileColor,
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness (0),
                HeightRequest = 50,
                WidthRequest = 50,
                Margin = new Thickness (6.42, 0, 6.42, 10),
                BackgroundColor = TileColor,
                CornerRadius = 4,
                Content = image
            };
            frame.GestureRecognizers.Add (tap);
            frame.Effects.Add (touch);
            return frame;
        }
    }
}
