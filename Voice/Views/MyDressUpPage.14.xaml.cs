/*
 * Builds one item cell in code and returns it as an object. The cell is a fixed-height
 * AbsoluteLayout holding a rounded background, an image bound to UImage, a white footer band, a
 * stack of labels bound to Title, Explain and Vip, and a hidden outlined button. Every binding
 * reads from whatever item the cell is bound to. Children are added back to front, so later ones
 * draw over earlier ones.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Voice.Views
{
	public partial class MyDressUpPage
	{
		private sealed partial class ub
		{
			internal object LoadDataTemplate()
			{
				// Binding the parameter to "." passes the whole bound item to
				// root.ChatPopIconList2_Tapped, so the handler knows which cell was tapped.
				var tapGesture = new TapGestureRecognizer();
				tapGesture.Tapped += root.ChatPopIconList2_Tapped;
				tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

				var layout = new AbsoluteLayout()
				{
					HeightRequest = 148d,
					HorizontalOptions = LayoutOptions.Center,
					Padding = new Thickness(6d)
				};
				// A relative basis of 0.5 asks for half of the parent FlexLayout's main axis for
				// each cell.
				FlexLayout.SetBasis(layout, new FlexBasis(0.5f, true));
				layout.GestureRecognizers.Add(tapGesture);

				var background = new BoxView()
				{
					CornerRadius = new CornerRadius(16),
					BackgroundColor = new Color(0.95686274766922, 0.9647058844566345, 0.9803921580314636, 1.0)
				};
				// Height 148 minus 6 of padding top and bottom leaves 136, so this background
				// fills the full inner height. With X at 0.5 it is centred, and it takes 0.9 of
				// the width.
				AbsoluteLayout.SetLayoutBounds(background, new Rectangle(0.5, 0d, 0.9, 136d));
				AbsoluteLayout.SetLayoutFlags(background, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
				layout.Children.Add(background);

				var image = new CachedImage()
				{
					Aspect = Aspect.AspectFit,
					BackgroundColor = Color.Transparent
				};
				image.SetBinding(CachedImage.SourceProperty, new Binding("UImage"));
				// Only the position is proportional. Y 0.08 gives (136 − 70) × 0.08 ≈ 5.3 from the
				// top, and X 0.5 centres the 100×70 image.
				AbsoluteLayout.SetLayoutBounds(image, new Rectangle(0.5, 0.08, 100d, 70d));
				AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.PositionProportional);
				layout.Children.Add(image);

				var footer = new BoxView()
				{
					HeightRequest = 80d,
					WidthRequest = 100d,
					BackgroundColor = Color.White,
					CornerRadius = new CornerRadius(0, 0, 15, 15)
				};
				// Y 0.99 puts the 46-high band at (136 − 46) × 0.99 ≈ 89, against the bottom edge.
				AbsoluteLayout.SetLayoutBounds(footer, new Rectangle(0.5, 0.99, 0.89, 46d));
				AbsoluteLayout.SetLayoutFlags(footer, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
				layout.Children.Add(footer);

				var titleLabel = new Label()
				{
					FontSize = 14d,
					TextColor = new Color(0.37254902720451355, 0.37254902720451355, 0.41960784792900085, 1.0),
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center
				};
				titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));

				var explainLabel = new Label()
				{
					FontSize = 10d,
					TextColor = new Color(0.5921568870544434, 0.5921568870544434, 0.6235294342041016, 1.0),
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center
				};
				explainLabel.SetBinding(Label.TextProperty, new Binding("Explain"));

				var vipLabel = new Label()
				{
					FontSize = 10d,
					TextColor = new Color(0.5921568870544434, 0.5921568870544434, 0.6235294342041016, 1.0),
					IsVisible = false,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center
				};
				vipLabel.SetBinding(Label.TextProperty, new Binding("Vip"));

				var textStack = new StackLayout()
				{
					Spacing = 0.0,
					Padding = new Thickness(0d, 2d, 0d, 0d),
					Children = {
						titleLabel,
						explainLabel,
						vipLabel
					}
				};
				// At Y 0.98 (≈ 88) the text nearly matches the footer band, and it is added after
				// the footer so it draws on top of it.
				AbsoluteLayout.SetLayoutBounds(textStack, new Rectangle(0.5, 0.98, 0.89, 46d));
				AbsoluteLayout.SetLayoutFlags(textStack, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
				layout.Children.Add(textStack);

				var outlineButton = new Button()
				{
					Padding = new Thickness(0.0),
					IsVisible = false,
					CornerRadius = 16,
					BackgroundColor = Color.Transparent,
					BorderWidth = 1.0,
					BorderColor = new Color(0.1725490242242813, 0.6196078658103943, 1.0, 1.0)
				};
				// The button uses the same bounds as the background and is added last, so when
				// made visible its border outlines the whole card.
				AbsoluteLayout.SetLayoutBounds(outlineButton, new Rectangle(0.5, 0d, 0.9, 136d));
				AbsoluteLayout.SetLayoutFlags(outlineButton, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
				layout.Children.Add(outlineButton);

				return layout;
			}
		}
	}
}
