/*
 * Builds the data template for each gift cell in the lobby gift picker. Each cell is an absolute
 * layout holding a hidden, rounded, blue-bordered button as a selection outline, with a stack
 * showing the gift's image, name and cost bound to product_img, product_name and product_cost. A
 * tap on the cell goes to TapGestureRecognizer_Tapped, with the cell's bound item as command
 * parameter.
 */
using System;
using System.Net.Http;
using Voice.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Voice.ViewsWPF
{
    public partial class LobbyGiftsPopPage : ContentPage
    {
        private DataTemplate CreateGiftItemTemplate()
        {
            // The lambda runs once per realized cell, so every cell gets its own controls and its
            // own tap recognizer.
            return new DataTemplate(() =>
            {
                var item = new AbsoluteLayout
                {
                    HorizontalOptions = LayoutOptions.Center
                };

                var tap = new TapGestureRecognizer();
                tap.Tapped += TapGestureRecognizer_Tapped;
                // Binding "." passes the whole bound gift object as CommandParameter, so the tap
                // handler can tell which gift was tapped.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                item.GestureRecognizers.Add(tap);

                var selectionFrame = new Button
                {
                    Padding = new Thickness(0),
                    IsVisible = false,
                    CornerRadius = 10,
                    BackgroundColor = Color.Transparent,
                    BorderWidth = 1,
                    BorderColor = Color.FromRgb(44, 158, 255)
                };
                // Only X and size are proportional: x 0.5 centres the outline, width is 90% of the
                // cell and height is 100%, while Y stays an absolute 0.
                AbsoluteLayout.SetLayoutBounds(selectionFrame, new Rectangle(0.5, 0, 0.9, 1));
                AbsoluteLayout.SetLayoutFlags(selectionFrame,
                    AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.SizeProportional);
                item.Children.Add(selectionFrame);

                // A 60 width minus 10 padding per side leaves 40, matching the 40x40 image.
                var content = new StackLayout
                {
                    WidthRequest = 60,
                    Padding = new Thickness(10),
                    Orientation = StackOrientation.Vertical
                };

                // Downloaded images are cached for two days, so recycled cells reuse them instead
                // of fetching again.
                var imageSource = new UriImageSource
                {
                    CacheValidity = TimeSpan.FromDays(2),
                    CachingEnabled = true
                };
                imageSource.SetBinding(UriImageSource.UriProperty, new Binding("product_img"));

                var image = new Image
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    Aspect = Aspect.AspectFit,
                    Source = imageSource
                };
                content.Children.Add(image);

                var nameLabel = new Label
                {
                    FontSize = 14,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.Center,
                    HeightRequest = 14
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("product_name"));
                content.Children.Add(nameLabel);

                var costLabel = new Label
                {
                    FontSize = 12,
                    TextColor = Color.FromRgb(151, 151, 159),
                    HorizontalOptions = LayoutOptions.Center,
                    HeightRequest = 14
                };
                costLabel.SetBinding(Label.TextProperty, new Binding("product_cost"));
                content.Children.Add(costLabel);

                // Content is added after the outline so it draws on top of it.
                item.Children.Add(content);
                return item;
            });
        }
    }
}
