/*
 * Builds the data template for gift items. Each gift becomes an AbsoluteLayout with a hidden,
 * rounded, blue-bordered Button behind a column holding a circular image, a name and a cost. These
 * are bound to the item's product_img, product_name and product_cost. A tap anywhere on the cell
 * goes to TapGestureRecognizer_Tapped.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using ImageCircle.Forms.Plugin.Abstractions;
using Rg.Plugins.Popup.Pages;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
	public partial class LobbyGiftsPopPage : PopupPage
    {
        private DataTemplate CreateGiftItemTemplate()
        {
            // The factory runs for each cell it builds, so every cell gets its own recognizer and
            // controls rather than sharing instances.
            return new DataTemplate(() =>
            {
                var itemLayout = new AbsoluteLayout
                {
                    HorizontalOptions = LayoutOptions.Center
                };

                var tap = new TapGestureRecognizer();
                tap.Tapped += TapGestureRecognizer_Tapped;
                // Binding "." makes the command parameter the whole bound gift object rather than
                // one of its properties, so the tap handler can tell which item was tapped.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                itemLayout.GestureRecognizers.Add(tap);

                // Starts hidden. It is added before the content, so when shown it sits underneath
                // the image and labels as an outline.
                var selectedFrame = new Button
                {
                    Padding = new Thickness(0),
                    IsVisible = false,
                    CornerRadius = 10,
                    BackgroundColor = Color.Transparent,
                    BorderWidth = 1,
                    BorderColor = Color.FromRgb(44, 158, 255)
                };
                // X 0.5 with XProportional centres the frame horizontally. Y stays absolute at 0.
                // Width 0.9 and height 1 are fractions of the cell, giving 90% of its width and
                // its full height.
                AbsoluteLayout.SetLayoutBounds(selectedFrame, new Rectangle(0.5, 0, 0.9, 1));
                AbsoluteLayout.SetLayoutFlags(selectedFrame,
                    AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional | AbsoluteLayoutFlags.HeightProportional);
                itemLayout.Children.Add(selectedFrame);

                var content = new StackLayout
                {
                    WidthRequest = 60,
                    Padding = new Thickness(10),
                    Orientation = StackOrientation.Vertical
                };

                var image = new CachedImage
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    Aspect = Aspect.AspectFit
                };
                image.SetBinding(CachedImage.SourceProperty, new Binding("product_img"));
                // The image is cropped to a circle after loading, so any source shape shows round
                // in the 40 by 40 box.
                image.Transformations.Add(new CircleTransformation());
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

                // No layout bounds are set for the column, so AbsoluteLayout places it at the
                // top-left at its requested size, 60 wide.
                itemLayout.Children.Add(content);
                return itemLayout;
            });
        }
    }
}
