/*
 * Builds one tile of the approach icon list in code, with children bound to the item's UImage,
 * Title, Explain and Vip properties. An AbsoluteLayout stacks four layers: a rounded grey card,
 * the image near its top, a white footer holding the text labels, and a bordered button drawn over
 * the card. Tapping the tile calls ApproachIconList_Tapped, with the tile's bound item as the
 * parameter. The Vip label and the bordered button both start hidden.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using ImageCircle.Forms.Plugin.Abstractions;
using Refractored.XamForms.PullToRefresh;
using Voice.Controls;
using Voice.Models;
using Voice.Services;
using Xam.Plugin.TabView;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
	public partial class MyDressUpPage : ContentPage
	{
		private View CreateApproachIconItem()
		{
			var itemLayout = new AbsoluteLayout
			{
				HeightRequest = 148d,
				HorizontalOptions = LayoutOptions.Center,
				Padding = new Thickness(6d)
			};
			// A relative basis of 0.5 gives each tile half of a FlexLayout parent's main axis, so
			// two tiles share a row.
			FlexLayout.SetBasis(itemLayout, new FlexBasis(0.5f, true));

			var tapGesture = new TapGestureRecognizer();
			tapGesture.Tapped += ApproachIconList_Tapped;
			// Binding "." passes the tile's whole BindingContext as CommandParameter, so the tap
			// handler can tell which item was tapped.
			tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
			itemLayout.GestureRecognizers.Add(tapGesture);

			var background = new BoxView
			{
				CornerRadius = new CornerRadius(16d),
				BackgroundColor = Color.FromHex("#F4F6FA")
			};
			// X and width are proportional, so X 0.5 centres the card and width 0.9 spans 90% of
			// the tile. Y 0 and height 136 stay absolute.
			AbsoluteLayout.SetLayoutBounds(background, new Rectangle(0.5, 0d, 0.9, 136d));
			AbsoluteLayout.SetLayoutFlags(background, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
			itemLayout.Children.Add(background);

			var image = new CachedImage
			{
				Aspect = Aspect.AspectFit,
				BackgroundColor = Color.Transparent
			};
			image.SetBinding(CachedImage.SourceProperty, new Binding("UImage"));
			// Only position is proportional here, so the image keeps a fixed 100 by 70 size,
			// centred horizontally and slightly below the top.
			AbsoluteLayout.SetLayoutBounds(image, new Rectangle(0.5, 0.08, 100d, 70d));
			AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.PositionProportional);
			itemLayout.Children.Add(image);

			var footer = new BoxView
			{
				HeightRequest = 80d,
				WidthRequest = 100d,
				BackgroundColor = Color.White,
				CornerRadius = new CornerRadius(0d, 0d, 15d, 15d)
			};
			// Width 0.89 is proportional and height 46 is absolute. Only the bottom corners are
			// rounded, so the footer closes off the lower edge of the card.
			AbsoluteLayout.SetLayoutBounds(footer, new Rectangle(0.5, 0.99, 0.89, 46d));
			AbsoluteLayout.SetLayoutFlags(footer, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
			itemLayout.Children.Add(footer);

			var textStack = new StackLayout
			{
				Padding = new Thickness(0d, 2d, 0d, 0d),
				Spacing = 0d
			};
			// The text stack shares the footer's box, with Y 0.98 placing it marginally higher.
			AbsoluteLayout.SetLayoutBounds(textStack, new Rectangle(0.5, 0.98, 0.89, 46d));
			AbsoluteLayout.SetLayoutFlags(textStack, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);

			var titleLabel = new Label
			{
				FontSize = 14d,
				TextColor = Color.FromHex("#5F5F6B"),
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Center
			};
			titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
			textStack.Children.Add(titleLabel);

			var explainLabel = new Label
			{
				FontSize = 10d,
				TextColor = Color.FromHex("#97979F"),
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Center
			};
			explainLabel.SetBinding(Label.TextProperty, new Binding("Explain"));
			textStack.Children.Add(explainLabel);

			var vipLabel = new Label
			{
				FontSize = 10d,
				TextColor = Color.FromHex("#97979F"),
				IsVisible = false,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Center
			};
			vipLabel.SetBinding(Label.TextProperty, new Binding("Vip"));
			textStack.Children.Add(vipLabel);

			itemLayout.Children.Add(textStack);

			var selectionButton = new Button
			{
				Padding = new Thickness(0d),
				IsVisible = false,
				CornerRadius = 16,
				BackgroundColor = Color.Transparent,
				BorderWidth = 1d,
				BorderColor = Color.FromHex("#2C9EFF")
			};
			// The button uses the card's exact bounds, so its blue border outlines the card. Added
			// last, it sits above every other layer.
			AbsoluteLayout.SetLayoutBounds(selectionButton, new Rectangle(0.5, 0d, 0.9, 136d));
			AbsoluteLayout.SetLayoutFlags(selectionButton, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
			itemLayout.Children.Add(selectionButton);

			return itemLayout;
		}
	}
}
