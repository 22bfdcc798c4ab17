/*
 * Builds, in code, the card shown for each found video: CreateFoundVideoTemplate wraps
 * CreateFoundVideoItem in a DataTemplate, which calls it once per item to get a fresh view tree.
 * Each card stacks a cached thumbnail, a caption, a tag pill and an author row, all filled by
 * bindings to the item's properties by name. Taps anywhere on the card go to FoundVideo_Tapped.
 */
using FFImageLoading;
using Newtonsoft.Json;
using PanCardView;
using PanCardView.EventArgs;
using Plugins.Toast;
using System;
using Voice.Custom;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FoundFPage : ContentPage
    {
		public FoundFPage()
        {
			InitializeComponent();
		}

		private DataTemplate CreateFoundVideoTemplate()
        {
			// Passing the method rather than a built view makes the template create new controls
			// for every item, so no view is shared between rows.
			return new DataTemplate(CreateFoundVideoItem);
		}

		private object CreateFoundVideoItem()
        {
			// One recognizer per card, attached to the card Frame, so the handler receives the
			// tapped card as sender.
			var tapGesture = new TapGestureRecognizer();
			tapGesture.Tapped += FoundVideo_Tapped;

			// Thumbnails fetched from the bound URI stay in the image cache for ten days before
			// being downloaded again.
			var thumbnailSource = new UriImageSource
            {
				CacheValidity = TimeSpan.FromDays(10),
				CachingEnabled = true
			};
			// Binding paths are plain property names; a missing or misspelled property leaves the
			// control empty instead of raising an error.
			thumbnailSource.SetBinding(UriImageSource.UriProperty, "thumbnail_img");

			var thumbnail = new Image
            {
				Aspect = Aspect.AspectFill,
				WidthRequest = 160,
				HeightRequest = 200,
				MinimumHeightRequest = 200,
				Source = thumbnailSource
			};

			var captionLabel = new Label
            {
				FontSize = 14,
				TextColor = Color.FromRgb(20, 20, 24)
			};
			captionLabel.SetBinding(Label.TextProperty, "dynamic_txt");

			var tagBackground = new BoxView
            {
				CornerRadius = new CornerRadius(10),
				BackgroundColor = Color.FromRgb(231, 234, 240)
			};
			// With only the width flagged as proportional, the width 1 means the full layout width
			// while x, y and the height of 20 stay absolute, so the grey pill spans the row at 20
			// units tall.
			AbsoluteLayout.SetLayoutBounds(tagBackground, new Rectangle(0, 0, 1, 20));
			AbsoluteLayout.SetLayoutFlags(tagBackground, AbsoluteLayoutFlags.WidthProportional);

			var tagNameLabel = new Label
            {
				TextColor = Color.FromRgb(151, 151, 159),
				FontSize = 12,
				HeightRequest = 20,
				VerticalTextAlignment = TextAlignment.Center
			};
			tagNameLabel.SetBinding(Label.TextProperty, "hb_name");

			// EndAndExpand pushes the unit text to the right end of the pill, away from the name.
			var tagUnitLabel = new Label
            {
				TextColor = Color.FromRgb(226, 68, 43),
				HorizontalOptions = LayoutOptions.EndAndExpand,
				FontSize = 12,
				HeightRequest = 20,
				VerticalTextAlignment = TextAlignment.Center
			};
			tagUnitLabel.SetBinding(Label.TextProperty, "hb_unit");

			var tagRow = new StackLayout
            {
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(6, 0)
			};
			// Same bounds as the background so the text row lies exactly over the pill; it is
			// added after the background, so it draws on top.
			AbsoluteLayout.SetLayoutBounds(tagRow, new Rectangle(0, 0, 1, 20));
			AbsoluteLayout.SetLayoutFlags(tagRow, AbsoluteLayoutFlags.WidthProportional);
			tagRow.Children.Add(tagNameLabel);
			tagRow.Children.Add(tagUnitLabel);

			var tagLayout = new AbsoluteLayout
            {
				Margin = new Thickness(0, 6, 0, 10)
			};
			tagLayout.Children.Add(tagBackground);
			tagLayout.Children.Add(tagRow);

			var avatarButton = new ImageButton
            {
				Aspect = Aspect.AspectFit,
				HeightRequest = 30,
				WidthRequest = 30,
				CornerRadius = 6
			};
			avatarButton.SetBinding(ImageButton.SourceProperty, "avatar_url");

			var nickNameLabel = new Label
            {
				TextColor = Color.FromRgb(95, 95, 107),
				MaxLines = 1,
				FontSize = 10,
				VerticalTextAlignment = TextAlignment.Center,
				HeightRequest = 40
			};
			nickNameLabel.SetBinding(Label.TextProperty, "nick_name");

			var likeIcon = new Image
            {
				Source = "likeIcon.png",
				HeightRequest = 14,
				WidthRequest = 14,
				Aspect = Aspect.AspectFit
			};

			var likeCountLabel = new Label
            {
				Text = "5",
				TextColor = Color.FromRgb(95, 95, 107),
				FontSize = 12,
				VerticalTextAlignment = TextAlignment.Center
			};

			var likeRow = new StackLayout
            {
				Orientation = StackOrientation.Horizontal
			};
			likeRow.Children.Add(likeIcon);
			likeRow.Children.Add(likeCountLabel);

			var likeLayout = new StackLayout
            {
				VerticalOptions = LayoutOptions.Center
			};
			likeLayout.Children.Add(likeRow);

			var authorRow = new StackLayout
            {
				Orientation = StackOrientation.Horizontal,
				HeightRequest = 30
			};
			authorRow.Children.Add(avatarButton);
			authorRow.Children.Add(nickNameLabel);
			authorRow.Children.Add(likeLayout);

			// Zero spacing with a padding of 6 keeps the caption, tag and author row tight inside
			// the card.
			var detailLayout = new StackLayout
            {
				Padding = new Thickness(6),
				Margin = new Thickness(0, 0, 0, 10),
				Spacing = 0
			};
			detailLayout.Children.Add(captionLabel);
			detailLayout.Children.Add(tagLayout);
			detailLayout.Children.Add(authorRow);

			var cardContent = new StackLayout
            {
				Spacing = 0
			};
			cardContent.Children.Add(thumbnail);
			cardContent.Children.Add(detailLayout);

			// IsClippedToBounds trims the AspectFill thumbnail to the 10-unit rounded corners; the
			// width of 160 matches the thumbnail's WidthRequest.
			var card = new Frame
            {
				VerticalOptions = LayoutOptions.Center,
				BackgroundColor = Color.White,
				CornerRadius = 10,
				WidthRequest = 160,
				Padding = new Thickness(0),
				HasShadow = false,
				IsClippedToBounds = true,
				Content = cardContent
			};
			card.GestureRecognizers.Add(tapGesture);

			// The card is returned inside a plain StackLayout, which becomes the root view of each
			// template item.
			var itemLayout = new StackLayout();
			itemLayout.Children.Add(card);
			return itemLayout;
		}
	}
}
