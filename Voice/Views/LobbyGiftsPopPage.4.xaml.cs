/*
 * Builds the gift list's item template for this popup page and links the page's view model back to
 * the page. Each item is a 90-unit-high tile that stacks an orange rounded border, visible only
 * while the item's IsChecked is true, beneath a column holding the gift image, its name and its
 * cost. A tap on the tile goes to TapGestureRecognizer_Tapped with the bound item as parameter.
 */
using FFImageLoading.Forms;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyGiftsPopPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public LobbyGiftsPopPage()
        {
            // After InitializeComponent the BindingContext must already be a
            // LobbyGiftsPopViewModel, or the cast below throws.
            InitializeComponent();

            ((LobbyGiftsPopViewModel)this.BindingContext).parentPage = this;
        }

        private DataTemplate CreateGiftItemTemplate()
        {
            // The factory runs once per created item, so each tile gets its own gesture recognizer
            // and child views.
            return new DataTemplate(() =>
            {
                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += TapGestureRecognizer_Tapped;
                // Binding to "." makes the command parameter the tile's whole data item, not one
                // of its properties.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                var itemLayout = new AbsoluteLayout
                {
                    Margin = new Thickness(4, 0),
                    WidthRequest = 90,
                    HeightRequest = 90,
                    HorizontalOptions = LayoutOptions.Center
                };
                // A relative basis of 0.249 is just under a quarter, so four tiles fit in one row
                // of a wrapping FlexLayout (4 × 0.249 = 0.996).
                FlexLayout.SetBasis(itemLayout, new FlexBasis(0.249f, true));
                itemLayout.GestureRecognizers.Add(tapGesture);

                // The Button serves only as a rounded outlined frame. It is added first, so it
                // draws behind the content.
                var selectionBorder = new Button
                {
                    Padding = new Thickness(0),
                    CornerRadius = 10,
                    BackgroundColor = Color.Transparent,
                    BorderWidth = 1,
                    BorderColor = Color.FromHex("#FF9E30")
                };
                selectionBorder.SetBinding(VisualElement.IsVisibleProperty, "IsChecked");
                // With X and width proportional, X 0.5 centres the border and width 1 fills the
                // tile. Y 0 and height 90 stay absolute units.
                AbsoluteLayout.SetLayoutBounds(selectionBorder, new Rectangle(0.5, 0, 1, 90));
                AbsoluteLayout.SetLayoutFlags(selectionBorder, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
                itemLayout.Children.Add(selectionBorder);

                var contentStack = new StackLayout
                {
                    WidthRequest = 60,
                    Padding = new Thickness(4),
                    Spacing = 0,
                    Orientation = StackOrientation.Vertical
                };
                // Same bounds as the border, so the content column overlays the frame exactly.
                AbsoluteLayout.SetLayoutBounds(contentStack, new Rectangle(0.5, 0, 1, 90));
                AbsoluteLayout.SetLayoutFlags(contentStack, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);

                var giftImage = new CachedImage
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    Aspect = Aspect.AspectFit
                };
                giftImage.SetBinding(CachedImage.SourceProperty, "ProductData.product_img");
                contentStack.Children.Add(giftImage);

                var nameLabel = new Label
                {
                    FontSize = 14,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.Center,
                    HeightRequest = 16
                };
                nameLabel.SetBinding(Label.TextProperty, "ProductData.product_name");
                contentStack.Children.Add(nameLabel);

                var priceStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    Spacing = 0,
                    HeightRequest = 20
                };

                var coinIcon = new Image
                {
                    Source = "jbIcon.png",
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 14,
                    HeightRequest = 14,
                    Margin = new Thickness(0, 0, 4, 0)
                };
                priceStack.Children.Add(coinIcon);

                var priceLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 12,
                    TextColor = Color.FromHex("#97979F")
                };
                // "0.##" drops trailing zeros and keeps at most two decimals: 10.00 shows as "10",
                // 12.5 as "12.5", 3.456 as "3.46".
                priceLabel.SetBinding(Label.TextProperty, "ProductData.product_cost", stringFormat: "{0:0.##}");
                priceStack.Children.Add(priceLabel);

                // Added after the image and name, the price row is the third line of the column.
                contentStack.Children.Add(priceStack);
                itemLayout.Children.Add(contentStack);

                return itemLayout;
            });
        }
    }
}
