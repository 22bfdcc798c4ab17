/*
 * Builds the item template for a grid of cards, each bound to one item whose UImage, Title,
 * Explain and Vip properties fill an image and three labels. Children stack in the order they are
 * added, so the grey background is lowest and the bordered button is last, on top. A tap anywhere
 * on the card calls ApproachIconList2_Tapped with the bound item as command parameter.
 */
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
	public partial class MyDressUpPage : ContentPage
	{
		private DataTemplate CreateApproachIconTemplate()
		{
			// The factory runs for each item created, so every card gets its own views and its own
			// tap recognizer.
			return new DataTemplate(() =>
			{
				var card = new AbsoluteLayout
				{
					HeightRequest = 148,
					HorizontalOptions = LayoutOptions.Center,
					Padding = new Thickness(6)
				};
				// A proportional basis of 0.5 gives each card half of the FlexLayout's main-axis
				// length.
				FlexLayout.SetBasis(card, new FlexBasis(0.5f, true));

				var tap = new TapGestureRecognizer();
				tap.Tapped += ApproachIconList2_Tapped;
				// Binding "." passes the whole bound item, not one of its properties, as the
				// parameter.
				tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
				card.GestureRecognizers.Add(tap);

				var background = new BoxView
				{
					CornerRadius = new CornerRadius(16),
					BackgroundColor = Color.FromHex("#F4F6FA")
				};
				// X and width are proportional and Y and height are absolute, so the box is 90%
				// wide and centred. Its height of 136 equals the 148 request minus the 6 of
				// padding at top and bottom.
				AbsoluteLayout.SetLayoutBounds(background, new Rectangle(0.5, 0, 0.9, 136));
				AbsoluteLayout.SetLayoutFlags(background, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
				card.Children.Add(background);

				var image = new CachedImage
				{
					Aspect = Aspect.AspectFit,
					BackgroundColor = Color.Transparent
				};
				image.SetBinding(CachedImage.SourceProperty, new Binding("UImage"));
				// Only the position is proportional: a fixed 100 by 70 box, centred horizontally
				// and 8% of the way down the free vertical space.
				AbsoluteLayout.SetLayoutBounds(image, new Rectangle(0.5, 0.08, 100, 70));
				AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.PositionProportional);
				card.Children.Add(image);

				var footer = new BoxView
				{
					HeightRequest = 80,
					WidthRequest = 100,
					BackgroundColor = Color.White,
					CornerRadius = new CornerRadius(0, 0, 15, 15)
				};
				AbsoluteLayout.SetLayoutBounds(footer, new Rectangle(0.5, 0.99, 0.89, 46));
				AbsoluteLayout.SetLayoutFlags(footer, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
				card.Children.Add(footer);

				var texts = new StackLayout
				{
					Padding = new Thickness(0, 2, 0, 0),
					Spacing = 0
				};
				// This shares the footer's width and height, but a Y of 0.98 against the footer's
				// 0.99 places the text slightly higher.
				AbsoluteLayout.SetLayoutBounds(texts, new Rectangle(0.5, 0.98, 0.89, 46));
				AbsoluteLayout.SetLayoutFlags(texts, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);

				var title = new Label
				{
					FontSize = 14,
					TextColor = Color.FromHex("#5F5F6B"),
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center
				};
				title.SetBinding(Label.TextProperty, new Binding("Title"));
				texts.Children.Add(title);

				var explain = new Label
				{
					FontSize = 10,
					TextColor = Color.FromHex("#97979F"),
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center
				};
				explain.SetBinding(Label.TextProperty, new Binding("Explain"));
				texts.Children.Add(explain);

				// The Vip label starts hidden, and nothing in this template makes it visible.
				var vip = new Label
				{
					FontSize = 10,
					TextColor = Color.FromHex("#97979F"),
					IsVisible = false,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center
				};
				vip.SetBinding(Label.TextProperty, new Binding("Vip"));
				texts.Children.Add(vip);

				card.Children.Add(texts);

				// The Button draws only a 1-unit blue border over the same bounds as the
				// background. It starts hidden.
				var selectedFrame = new Button
				{
					Padding = new Thickness(0),
					IsVisible = false,
					CornerRadius = 16,
					BackgroundColor = Color.Transparent,
					BorderWidth = 1,
					BorderColor = Color.FromHex("#2C9EFF")
				};
				AbsoluteLayout.SetLayoutBounds(selectedFrame, new Rectangle(0.5, 0, 0.9, 136));
				AbsoluteLayout.SetLayoutFlags(selectedFrame, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
				card.Children.Add(selectedFrame);

				return card;
			});
		}
	}
}
