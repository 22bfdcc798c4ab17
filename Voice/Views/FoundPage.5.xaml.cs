/*
 * Builds, entirely in code, the view for one item in a list of found videos: a rounded white card
 * with a thumbnail and play icon, a text line, a grey bar holding a name and a unit, and a footer
 * with avatar, nickname and like count. Every changing value comes from bindings, so the tree
 * shows data only once a binding context is set on it, as a data template does for each item. Taps
 * on the card send the whole item to FoundVideo_Tapped, while taps on the avatar send only its
 * user_id to Avatar_Tapped.
 */
using System;
using System.Web;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using PanCardView;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{ 
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FoundPage : ContentPage
	{
		/// <summary>
		/// Returns object so it fits a DataTemplate factory delegate; each call builds a fresh
		/// tree, so no view is shared between items.
		/// </summary>
		private object LoadFoundItemTemplate()
		{
			var itemRoot = new StackLayout();
			var nameScope = new NameScope();
			// Each item root gets its own name scope, so the "imageall" name registered below is
			// unique per item even though every item uses the same name.
			NameScope.SetNameScope(itemRoot, nameScope);

			var card = new Frame
			{
				VerticalOptions = LayoutOptions.Center,
				BackgroundColor = Color.White,
				CornerRadius = 10f,
				Padding = new Thickness(0),
				HasShadow = false,
				IsClippedToBounds = true
			};
			var videoTap = new TapGestureRecognizer();
			videoTap.Tapped += FoundVideo_Tapped;
			// The "." path binds the command parameter to the binding context itself, so the
			// handler receives the whole item rather than one property.
			videoTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
			card.GestureRecognizers.Add(videoTap);

			var cardContent = new StackLayout { Spacing = 0 };

			var videoLayout = new RelativeLayout();
			var imageHolder = new StackLayout { Spacing = 0, BackgroundColor = Color.Black };
			// The holder's width tracks the RelativeLayout's width, so the thumbnail spans the
			// card while its height follows the image.
			RelativeLayout.SetWidthConstraint(imageHolder, Constraint.RelativeToParent(parent => parent.Width));
			var imageall = new CachedImage { Aspect = Aspect.AspectFit };
			((INameScope)nameScope).RegisterName("imageall", imageall);
			// StyleId mirrors the registered name, assigned only when nothing has set it already.
			if (imageall.StyleId == null)
			{
				imageall.StyleId = "imageall";
			}
			// Caching is on with a ten-day validity, so a thumbnail fetched once can be reused
			// from cache for that long instead of downloaded again.
			var thumbnailSource = new UriImageSource
			{
				CacheValidity = TimeSpan.FromDays(10),
				CachingEnabled = true
			};
			thumbnailSource.SetBinding(UriImageSource.UriProperty, "thumbnail_img_dynamic");
			imageall.Source = thumbnailSource;
			imageHolder.Children.Add(imageall);
			videoLayout.Children.Add(imageHolder);

			var playIcon = new Image
			{
				Margin = new Thickness(0, 10, 0, 0),
				Source = "playIcon.png",
				BackgroundColor = Color.Transparent,
				Aspect = Aspect.AspectFill,
				HeightRequest = 30,
				WidthRequest = 30
			};
			// The X position is the parent's width minus 40; with the icon 30 wide this leaves 10
			// on the right, e.g. a width of 360 puts the icon at 320 to 350.
			RelativeLayout.SetXConstraint(playIcon, Constraint.RelativeToParent(parent => parent.Width - 40));
			videoLayout.Children.Add(playIcon);
			cardContent.Children.Add(videoLayout);

			var infoLayout = new StackLayout
			{
				Padding = new Thickness(6),
				Margin = new Thickness(0, 0, 0, 10),
				Spacing = 0
			};

			var dynamicText = new Label
			{
				FontSize = 14,
				TextColor = Color.FromHex("#141418")
			};
			dynamicText.SetBinding(Label.TextProperty, "dynamic_txt");
			infoLayout.Children.Add(dynamicText);

			var barLayout = new AbsoluteLayout { Margin = new Thickness(0, 6, 0, 10) };
			var barBackground = new BoxView
			{
				CornerRadius = 10,
				BackgroundColor = Color.FromHex("#E7EAF0")
			};
			AbsoluteLayout.SetLayoutBounds(barBackground, new Rectangle(0, 0, 1, 20));
			// WidthProportional makes the width of 1 mean the full bar width, while the height of
			// 20 stays in absolute units.
			AbsoluteLayout.SetLayoutFlags(barBackground, AbsoluteLayoutFlags.WidthProportional);
			barLayout.Children.Add(barBackground);

			var barContent = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(6, 0)
			};
			// The content uses the same bounds as the background and is added after it, so the
			// labels sit exactly on top of the grey bar.
			AbsoluteLayout.SetLayoutBounds(barContent, new Rectangle(0, 0, 1, 20));
			AbsoluteLayout.SetLayoutFlags(barContent, AbsoluteLayoutFlags.WidthProportional);

			var barName = new Label
			{
				TextColor = Color.FromHex("#97979F"),
				FontSize = 12,
				HeightRequest = 20,
				VerticalTextAlignment = TextAlignment.Center
			};
			barName.SetBinding(Label.TextProperty, "hb_name");
			barContent.Children.Add(barName);

			var barUnit = new Label
			{
				TextColor = Color.FromHex("#E2442B"),
				HorizontalOptions = LayoutOptions.EndAndExpand,
				FontSize = 12,
				HeightRequest = 20,
				VerticalTextAlignment = TextAlignment.Center
			};
			barUnit.SetBinding(Label.TextProperty, "hb_unit");
			barContent.Children.Add(barUnit);
			barLayout.Children.Add(barContent);
			infoLayout.Children.Add(barLayout);

			var footer = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HeightRequest = 30
			};

			var avatarHolder = new StackLayout { Spacing = 0 };
			var avatarTap = new TapGestureRecognizer();
			avatarTap.Tapped += Avatar_Tapped;
			// Only user_id is passed here, unlike the card tap, which passes the whole item.
			avatarTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "user_id");
			avatarHolder.GestureRecognizers.Add(avatarTap);

			var avatar = new CachedImage
			{
				DownsampleToViewSize = true,
				Aspect = Aspect.AspectFit,
				HeightRequest = 30,
				WidthRequest = 30,
				HorizontalOptions = LayoutOptions.StartAndExpand
			};
			avatar.SetBinding(CachedImage.SourceProperty, "avatar_url");
			// All four corners are rounded by 8 as an image transformation on the loaded bitmap.
			avatar.Transformations.Add(new CornersTransformation
			{
				CornersTransformType = CornerTransformType.AllRounded,
				BottomLeftCornerSize = 8,
				BottomRightCornerSize = 8,
				TopLeftCornerSize = 8,
				TopRightCornerSize = 8
			});
			avatarHolder.Children.Add(avatar);
			footer.Children.Add(avatarHolder);

			var nickName = new Label
			{
				TextColor = Color.FromHex("#5F5F6B"),
				MaxLines = 1,
				FontSize = 10,
				VerticalTextAlignment = TextAlignment.Center,
				HeightRequest = 40
			};
			nickName.SetBinding(Label.TextProperty, "nick_name");
			footer.Children.Add(nickName);

			var likeHolder = new StackLayout
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.EndAndExpand
			};
			var likeContent = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.EndAndExpand
			};
			likeContent.Children.Add(new Image
			{
				Source = "likeIcon.png",
				HeightRequest = 14,
				WidthRequest = 14,
				Aspect = Aspect.AspectFit
			});
			likeContent.Children.Add(new Label
			{
				Text = "5",
				TextColor = Color.FromHex("#5F5F6B"),
				FontSize = 12,
				VerticalTextAlignment = TextAlignment.Center
			});
			likeHolder.Children.Add(likeContent);
			footer.Children.Add(likeHolder);

			infoLayout.Children.Add(footer);
			cardContent.Children.Add(infoLayout);
			card.Content = cardContent;
			itemRoot.Children.Add(card);
			return itemRoot;
		}
	}
}
