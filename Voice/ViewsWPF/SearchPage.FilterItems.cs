/*
 * Builds in code the item template for hobby entries on the search page, and defines a small id
 * and name pair type. Each item is a vertical stack with a round icon above a caption. Tapping an
 * item sends the bound item to the page's hobby tap handler.
 */
using DLToolkit.Forms.Controls;
using FFImageLoading.Forms;
using Voice.CustomCellsWPF;
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    public partial class SearchPage : ContentPage
    {
        private class SexClass 
        { 
            public int Id { get; set; }
            public string Name { get; set; }

            /// <summary>
            /// Returning Name means any control that shows an item by its string form shows the
            /// name, not the type name.
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        }

        private DataTemplate CreateHobbyItemTemplate()
        {
            // The factory runs for each realised item, so each gets its own layout, gesture
            // recogniser and handler subscription.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Spacing = 0,
                    Margin = new Thickness(0, 10, 10, 0)
                };

                var tap = new TapGestureRecognizer();
                tap.Tapped += TapGestureRecognizer_Tapped_Hobby;
                // Binding "." makes the command parameter the item itself, so the tap handler can
                // tell which hobby was tapped.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                layout.GestureRecognizers.Add(tap);

                var icon = new CachedImage
                {
                    HeightRequest = 50,
                    WidthRequest = 50,
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                icon.SetBinding(CachedImage.SourceProperty, "hb_icon");

                // A CornerRadius of 25 is half the 50 by 50 size, so with clipping on, the icon is
                // drawn as a circle.
                var iconFrame = new Frame
                {
                    IsClippedToBounds = true,
                    Padding = new Thickness(0),
                    HasShadow = false,
                    HeightRequest = 50,
                    WidthRequest = 50,
                    CornerRadius = 25,
                    Content = icon
                };
                layout.Children.Add(iconFrame);

                var nameLabel = new Label
                {
                    FontSize = 14,
                    TextColor = Color.FromHex("#5F5F6B"),
                    HeightRequest = 20,
                    Margin = new Thickness(0, 6, 0, 0),
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // The caption text comes from the bound item's hb_name, just as the icon source
                // comes from hb_icon.
                nameLabel.SetBinding(Label.TextProperty, "hb_name");
                layout.Children.Add(nameLabel);

                return layout;
            });
        }
    }
}
