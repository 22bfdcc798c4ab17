/*
 * Builds the item template for a gift list inside this popup page. Each item is a fixed 70 by 90
 * absolute layout in which an orange bordered button, shown only while the item's IsChecked is
 * true, lies under a column holding the gift image, its name and its price. The views bind to the
 * item, reading IsChecked and ProductData.product_img, product_name and product_cost. A tap
 * anywhere on the item goes to TapGestureRecognizer_Tapped.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using FFImageLoading.Forms;
using Voice.ViewModels;
using Plugins.Toast;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyGiftsPopPage : PopupPage
    {
        private DataTemplate CreateGiftItemTemplate()
        {
            // The factory runs once for each item view created, so every item gets its own gesture
            // recognizer, views and bindings.
            return new DataTemplate(() =>
            {
                var itemLayout = new AbsoluteLayout
                {
                    Margin = new Thickness(4, 0),
                    WidthRequest = 70,
                    HeightRequest = 90,
                    HorizontalOptions = LayoutOptions.Center
                };

                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += TapGestureRecognizer_Tapped;
                // The "." path binds CommandParameter to the whole bound item, so the tapped
                // recognizer carries the item it belongs to.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                itemLayout.GestureRecognizers.Add(tapGesture);

                // The button only draws the selection border; it has no handler of its own.
                var selectionFrame = new Button
                {
                    Padding = new Thickness(0),
                    CornerRadius = 10,
                    BackgroundColor = Color.Transparent,
                    BorderWidth = 1,
                    BorderColor = Color.FromRgb(255, 158, 48)
                };
                selectionFrame.SetBinding(VisualElement.IsVisibleProperty, "IsChecked");
                // X and width are proportional while Y and height stay absolute: X 0.5 centres the
                // frame, width 1 spans the whole 70 unit layout and height is 90 units from the
                // top.
                AbsoluteLayout.SetLayoutBounds(selectionFrame, new Rectangle(0.5, 0, 1, 90));
                AbsoluteLayout.SetLayoutFlags(selectionFrame, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
                itemLayout.Children.Add(selectionFrame);

                var contentLayout = new StackLayout
                {
                    WidthRequest = 60,
                    Padding = new Thickness(4),
                    Spacing = 0,
                    Orientation = StackOrientation.Vertical
                };
                // These bounds match the frame's, so the column covers the same area; it is added
                // after the frame and so sits on top of it.
                AbsoluteLayout.SetLayoutBounds(contentLayout, new Rectangle(0.5, 0, 1, 90));
                AbsoluteLayout.SetLayoutFlags(contentLayout, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);

                var giftImage = new CachedImage
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    Aspect = Aspect.AspectFit
                };
                giftImage.SetBinding(CachedImage.SourceProperty, "ProductData.product_img");
                contentLayout.Children.Add(giftImage);

                var nameLabel = new Label
                {
                    FontSize = 14,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.Center,
                    HeightRequest = 16
                };
                nameLabel.SetBinding(Label.TextProperty, "ProductData.product_name");
                contentLayout.Children.Add(nameLabel);

                var priceLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    Spacing = 0,
                    HeightRequest = 20
                };

                // The coin icon is a fixed image and is the same for every item.
                var coinIcon = new Image
                {
                    Source = "jbIcon.png",
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 14,
                    HeightRequest = 14,
                    Margin = new Thickness(0, 0, 4, 0)
                };
                priceLayout.Children.Add(coinIcon);

                var priceLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 12,
                    TextColor = Color.FromRgb(151, 151, 159)
                };
                // The "0.##" format keeps at most two decimals and drops trailing zeros: 12.50
                // shows as "12.5", 10 as "10" and 3.456 as "3.46".
                priceLabel.SetBinding(Label.TextProperty, new Binding("ProductData.product_cost", stringFormat: "{0:0.##}"));
                priceLayout.Children.Add(priceLabel);

                contentLayout.Children.Add(priceLayout);
                itemLayout.Children.Add(contentLayout);

                return itemLayout;
            });
        }
    }
}
