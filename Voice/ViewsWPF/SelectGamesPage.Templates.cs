/*
 * Builds the two item templates for the game selection page in code rather than XAML. The select
 * template makes a rounded grey box that shows each item's Key and raises Select_Tapped with that
 * Key. The game template makes a column holding a round icon loaded from hb_icon and a bold
 * hb_name caption, and tapping it raises TapGestureRecognizer_Tapped with the whole item.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Voice.ViewsWPF
{
    public partial class SelectGamesPage : ContentPage
    {
        private DataTemplate CreateSelectTemplate()
        {
            // The lambda runs each time a view is made for an item, so every item gets its own
            // controls and gesture recognizer, bound against that item's context.
            return new DataTemplate(() =>
            {
                var tap = new TapGestureRecognizer();
                tap.Tapped += Select_Tapped;
                // The tap's parameter is bound to the same Key the label shows, so the handler
                // receives the tapped item's Key.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Key");

                var label = new Label
                {
                    FontSize = 18,
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.Transparent,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = Color.FromHex("#141418")
                };
                label.SetBinding(Label.TextProperty, "Key");

                var frame = new Frame
                {
                    HasShadow = false,
                    CornerRadius = 6,
                    Margin = new Thickness(0, 0, 8, 0),
                    Padding = new Thickness(0),
                    IsClippedToBounds = false,
                    WidthRequest = 110,
                    HeightRequest = 36,
                    BackgroundColor = Color.FromHex("#EBEBEB"),
                    VerticalOptions = LayoutOptions.Center,
                    Content = label
                };
                // The tap goes on the frame rather than the label, so the whole 110 by 36 box
                // responds, not just the text.
                frame.GestureRecognizers.Add(tap);
                return frame;
            });
        }

        private DataTemplate CreateGameTemplate()
        {
            return new DataTemplate(() =>
            {
                // Each game view starts at 0.4 opacity.
                var layout = new StackLayout
                {
                    Spacing = 0,
                    WidthRequest = 120,
                    HorizontalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.Transparent,
                    IsClippedToBounds = true,
                    Opacity = 0.4
                };

                var tap = new TapGestureRecognizer();
                tap.Tapped += TapGestureRecognizer_Tapped;
                // Binding to "." passes the whole bound item as the parameter rather than one of
                // its properties.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                layout.GestureRecognizers.Add(tap);

                // The icon comes from the item's hb_icon URI, and the cached copy counts as valid
                // for two days.
                var iconSource = new UriImageSource
                {
                    CacheValidity = TimeSpan.FromDays(2),
                    CachingEnabled = true
                };
                iconSource.SetBinding(UriImageSource.UriProperty, "hb_icon");

                var icon = new Image
                {
                    WidthRequest = 70,
                    HeightRequest = 70,
                    Aspect = Aspect.AspectFill,
                    Source = iconSource
                };

                // A corner radius of 35 is half of the 70 by 70 size, and with clipping on, the
                // square icon is shown as a circle; the pink background shows wherever the image
                // does not cover it.
                var iconFrame = new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness(0),
                    IsClippedToBounds = true,
                    HeightRequest = 70,
                    WidthRequest = 70,
                    CornerRadius = 35,
                    HorizontalOptions = LayoutOptions.Center,
                    BackgroundColor = Color.Pink,
                    Content = icon
                };
                layout.Children.Add(iconFrame);

                var name = new Label
                {
                    Margin = new Thickness(0, 8),
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromHex("#141418"),
                    FontSize = 16,
                    BackgroundColor = Color.White,
                    HeightRequest = 20,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                name.SetBinding(Label.TextProperty, "hb_name");
                layout.Children.Add(name);

                return layout;
            });
        }
    }
}
