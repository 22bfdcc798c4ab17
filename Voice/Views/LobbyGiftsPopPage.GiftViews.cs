/*
 * Builds the gift popup's item views in code, with no data of their own: every value comes from
 * bindings resolved against each view's BindingContext. CreateGiftItemView makes a 70x90 tile that
 * shows an image, a name and a count, adds an orange border only while IsChecked is true, and
 * forwards taps with the bound item. CreateProductIconView makes a round 32-unit product image.
 */
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Voice.Views
{
	public partial class LobbyGiftsPopPage : PopupPage
	{
		private View CreateGiftItemView()
		{
			var giftLayout = new AbsoluteLayout
			{
				Margin = new Thickness(0),
				WidthRequest = 70,
				HeightRequest = 90
			};

			var tapGesture = new TapGestureRecognizer();
			tapGesture.Tapped += TapGestureRecognizer_Tapped;
			// Binding "." puts the whole bound item into CommandParameter, so the Tapped handler
			// can read which gift was tapped.
			tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
			giftLayout.GestureRecognizers.Add(tapGesture);

			var selectionButton = new Button
			{
				Padding = new Thickness(0),
				CornerRadius = 10,
				BackgroundColor = Color.Transparent,
				BorderWidth = 1,
				BorderColor = Color.FromHex("#FF9E30")
			};
			selectionButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsChecked"));
			// X 0.5 and width 1 are proportional, so the button is centred and spans the full tile
			// width. Y 0 and height 90 are absolute and match the tile's HeightRequest.
			AbsoluteLayout.SetLayoutBounds(selectionButton, new Rectangle(0.5, 0, 1, 90));
			AbsoluteLayout.SetLayoutFlags(selectionButton, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
			// Added before contentLayout so it is drawn behind the image and labels.
			giftLayout.Children.Add(selectionButton);

			var contentLayout = new StackLayout
			{
				WidthRequest = 60,
				Padding = new Thickness(4),
				Spacing = 0,
				Orientation = StackOrientation.Vertical
			};
			AbsoluteLayout.SetLayoutBounds(contentLayout, new Rectangle(0.5, 0, 1, 90));
			AbsoluteLayout.SetLayoutFlags(contentLayout, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);

			var giftImage = new CachedImage
			{
				HeightRequest = 40,
				WidthRequest = 40,
				Aspect = Aspect.AspectFit
			};
			giftImage.SetBinding(CachedImage.SourceProperty, new Binding("ProductData.product_img"));
			contentLayout.Children.Add(giftImage);

			var nameLabel = new Label
			{
				FontSize = 14,
				TextColor = Color.White,
				HorizontalOptions = LayoutOptions.Center,
				HeightRequest = 16
			};
			nameLabel.SetBinding(Label.TextProperty, new Binding("ProductData.product_name"));
			contentLayout.Children.Add(nameLabel);

			var countLabel = new Label
			{
				FontSize = 12,
				TextColor = Color.White,
				HorizontalOptions = LayoutOptions.Center,
				HeightRequest = 14
			};
			// A product_count_Desc of 3 shows as "X3".
			countLabel.SetBinding(Label.TextProperty, new Binding("product_count_Desc", stringFormat: "X{0}"));
			contentLayout.Children.Add(countLabel);

			giftLayout.Children.Add(contentLayout);
			return giftLayout;
		}

		private View CreateProductIconView()
		{
			// A CornerRadius of 16 on a 32x32 frame makes a circle, and IsClippedToBounds trims
			// the image to it.
			var iconFrame = new Frame
			{
				HasShadow = false,
				Padding = new Thickness(0),
				IsClippedToBounds = true,
				BackgroundColor = Color.FromHex("#21184A"),
				WidthRequest = 32,
				HeightRequest = 32,
				VerticalOptions = LayoutOptions.Center,
				CornerRadius = 16,
				HorizontalOptions = LayoutOptions.Center,
				Margin = new Thickness(4, 0)
			};

			var productImage = new CachedImage
			{
				BackgroundColor = Color.Transparent,
				WidthRequest = 32,
				HeightRequest = 32,
				Aspect = Aspect.AspectFill
			};
			// Binds product_img directly rather than ProductData.product_img, so the context here
			// must be the product object itself.
			productImage.SetBinding(CachedImage.SourceProperty, new Binding("product_img"));

			iconFrame.Content = productImage;
			return iconFrame;
		}
	}
}
