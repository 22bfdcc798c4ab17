/*
 * Builds the item templates for the page's lists: a selected-user row, a plain emoji cell and a
 * custom emoji tile. Each method returns a DataTemplate whose factory runs once per displayed
 * item, so every item gets its own layout, recognizers and effects wired to the page's handlers.
 * Command parameters are bound against each item's binding context, which lets one shared handler
 * tell which item fired.
 */
using FFImageLoading.Forms;
using Plugin.Media;
using System.Net.Http;
using Voice.Controls;
using Voice.Controls.Touch;
using Voice.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
	public partial class BossOrdersPage : ContentPage
	{
		private DataTemplate CreateSelectedUserTemplate()
		{
			return new DataTemplate(() =>
			{
				var layout = new StackLayout
				{
					Spacing = 0,
					WidthRequest = 130,
					HeightRequest = 24,
					Padding = new Thickness(0, 0),
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
					Orientation = StackOrientation.Horizontal
				};

				var tap = new TapGestureRecognizer();
				tap.Tapped += Selected_Tapped;
				// Binding to "." makes the command parameter the bound item itself, so
				// Selected_Tapped receives the whole user object rather than one field of it.
				tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
				layout.GestureRecognizers.Add(tap);

				var touch = new TouchEffect { Capture = true };
				touch.TouchAction += TouchEffect_TouchAction;
				layout.Effects.Add(touch);

				// The label's 110 width plus its 10 margin on each side adds up to 130, exactly
				// the row's requested width; longer nick names are cut at the tail.
				var nameLabel = new Label
				{
					FontSize = 12,
					TextColor = Color.FromHex("#AFAFAF"),
					LineBreakMode = LineBreakMode.TailTruncation,
					Margin = new Thickness(10, 0),
					WidthRequest = 110,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalOptions = LayoutOptions.Start,
					HorizontalTextAlignment = TextAlignment.Start
				};
				nameLabel.SetBinding(Label.TextProperty, "nick_name");
				layout.Children.Add(nameLabel);

				return layout;
			});
		}

		private DataTemplate CreateEmojiTemplate()
		{
			return new DataTemplate(() =>
			{
				var layout = new StackLayout
				{
					Spacing = 0,
					WidthRequest = 36,
					HeightRequest = 36,
					VerticalOptions = LayoutOptions.Center
				};

				var tap = new TapGestureRecognizer();
				tap.Tapped += Emoji_Tapped;
				tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
				layout.GestureRecognizers.Add(tap);

				var emoji = new EmojiView
				{
					WidthRequest = 36,
					HeightRequest = 36
				};
				// The bound item itself becomes the emoji's text, set through Label.TextProperty.
				emoji.SetBinding(Label.TextProperty, ".");
				layout.Children.Add(emoji);

				return layout;
			});
		}

		private DataTemplate CreateCustomEmojiTemplate()
		{
			return new DataTemplate(() =>
			{
				var layout = new StackLayout
				{
					Spacing = 0,
					BackgroundColor = Color.Transparent,
					WidthRequest = 72,
					VerticalOptions = LayoutOptions.Center,
					Padding = new Thickness(0, 0, 0, 6)
				};

				var touch = new TouchEffect { Capture = true };
				// Custom tiles send their touch actions to a separate handler,
				// TouchEffect1_TouchAction.
				touch.TouchAction += TouchEffect1_TouchAction;
				layout.Effects.Add(touch);

				var icon = new CachedImage
				{
					WidthRequest = 60,
					HeightRequest = 60,
					BackgroundColor = Color.Gold,
					Aspect = Aspect.AspectFit,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					HorizontalOptions = LayoutOptions.Center
				};
				icon.SetBinding(CachedImage.SourceProperty, "icon");

				var tap = new TapGestureRecognizer();
				tap.Tapped += Emoji_Custom_Tapped;
				// The tap is placed on the image rather than the layout, and it passes only the
				// item's "path" value to Emoji_Custom_Tapped.
				tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "path");
				icon.GestureRecognizers.Add(tap);
				layout.Children.Add(icon);

				var nameLabel = new Label
				{
					HeightRequest = 14,
					FontSize = 12,
					TextColor = Color.FromHex("#E7EAF0"),
					WidthRequest = 70,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.EndAndExpand
				};
				// EndAndExpand pushes the caption below the 60-high image, just above the 6-unit
				// bottom padding.
				nameLabel.SetBinding(Label.TextProperty, "name");
				layout.Children.Add(nameLabel);

				return layout;
			});
		}
	}
}
