/*
 * Builds, in code, one row view for a reward entry: a rounded thumbnail, then a name line above a
 * count-and-hint line, and an outlined use button at the right end. Every changing value comes
 * from bindings to reward_img, reward_name and reward_num, so the row shows data only once a
 * binding context with those properties reaches it. Tapping the button raises BtnUseReward_Clicked
 * with the bound item as its parameter.
 */
using System;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MyBackpackPage : ContentPage
	{
		public MyBackpackPage()
		{
		}

		private View CreateRewardItemView()
		{
			var itemLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(10),
				BackgroundColor = Color.White,
				VerticalOptions = LayoutOptions.Center
			};

			var rewardImage = new CachedImage
			{
				DownsampleToViewSize = true,
				Aspect = Aspect.AspectFill,
				HeightRequest = 50,
				WidthRequest = 50,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			rewardImage.SetBinding(CachedImage.SourceProperty, "reward_img");
			// The 6-unit bitmap corners match the Frame below, which also has CornerRadius 6 and
			// clips to its bounds, so the image and its container round the same way.
			rewardImage.Transformations.Add(new CornersTransformation
			{
				CornersTransformType = CornerTransformType.AllRounded,
				BottomLeftCornerSize = 6,
				BottomRightCornerSize = 6,
				TopLeftCornerSize = 6,
				TopRightCornerSize = 6
			});

			var imageFrame = new Frame
			{
				HasShadow = false,
				Padding = new Thickness(0),
				HeightRequest = 50,
				WidthRequest = 50,
				CornerRadius = 6,
				IsClippedToBounds = true,
				Content = rewardImage
			};
			itemLayout.Children.Add(imageFrame);

			// Holds the text column and the use button. FillAndExpand takes the width left after
			// the 50-unit thumbnail, which lets the button sit at the far end.
			var contentLayout = new StackLayout
			{
				Spacing = 0,
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(6, 0, 0, 0)
			};

			var textLayout = new StackLayout
			{
				Spacing = 0
			};

			var nameLabel = new Label
			{
				TextColor = Color.FromHex("#141418"),
				FontSize = 14,
				FontAttributes = FontAttributes.Bold,
				VerticalTextAlignment = TextAlignment.Center
			};
			nameLabel.SetBinding(Label.TextProperty, "reward_name");
			textLayout.Children.Add(nameLabel);

			var detailLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 0,
				VerticalOptions = LayoutOptions.EndAndExpand
			};

			var countSpan = new Span();
			// "{0,-6}" left-aligns the count in a six-character field. A reward_num of 3 renders
			// as "3" followed by five spaces, so the hint label after it starts at the same offset
			// for counts up to six characters.
			countSpan.SetBinding(Span.TextProperty, new Binding("reward_num", stringFormat: "{0,-6}"));
			var countText = new FormattedString();
			countText.Spans.Add(new Span { Text = "数量:" });
			countText.Spans.Add(countSpan);
			var countLabel = new Label
			{
				TextColor = Color.FromHex("#5F5F6B"),
				FontSize = 12,
				VerticalTextAlignment = TextAlignment.Center,
				FormattedText = countText
			};
			detailLayout.Children.Add(countLabel);

			var hintText = new FormattedString();
			hintText.Spans.Add(new Span { Text = " 打开获得惊喜现金红包" });
			var hintLabel = new Label
			{
				TextColor = Color.FromHex("#5F5F6B"),
				FontSize = 12,
				VerticalTextAlignment = TextAlignment.Center,
				FormattedText = hintText
			};
			detailLayout.Children.Add(hintLabel);

			textLayout.Children.Add(detailLayout);
			contentLayout.Children.Add(textLayout);

			// This Frame works as an outlined button. A height of 30 with CornerRadius 15 gives
			// fully round ends, and EndAndExpand pushes it to the right edge of contentLayout.
			var useFrame = new Frame
			{
				HasShadow = false,
				Padding = new Thickness(0),
				VerticalOptions = LayoutOptions.Center,
				BorderColor = Color.FromHex("#2C9EFF"),
				BackgroundColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				HeightRequest = 30,
				WidthRequest = 70,
				CornerRadius = 15
			};

			var useTap = new TapGestureRecognizer();
			useTap.Tapped += BtnUseReward_Clicked;
			// The "." path passes the whole bound item as CommandParameter. The Tapped event
			// carries it in TappedEventArgs.Parameter, so the handler can tell which reward was
			// tapped.
			useTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
			useFrame.GestureRecognizers.Add(useTap);

			var useLabel = new Label
			{
				Text = "使用",
				TextColor = Color.FromHex("#2C9EFF"),
				HorizontalOptions = LayoutOptions.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center,
				FontSize = 14
			};
			useFrame.Content = useLabel;

			contentLayout.Children.Add(useFrame);
			itemLayout.Children.Add(contentLayout);
			// The returned row sets no BindingContext of its own, so its bindings resolve against
			// whatever context it inherits from its parent.
			return itemLayout;
		}
	}
}
