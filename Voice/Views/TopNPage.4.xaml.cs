/*
 * Builds, in code, the item template for a ranking list, where each item shows a round avatar, a
 * rank badge with the rank number over it, a nickname and a captioned score. Every visual binds by
 * property name to the item's data, and CreateRankBadgeTrigger swaps the badge image for ranks 1
 * to 3. GetResourceColor supplies the score text color, looking first in page resources and then
 * in application resources.
 */
using FFImageLoading.Forms;
using Voice.Library.Enums;
using Voice.Library.Rests;
using Voice.Library.Rests.Responses;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views {
    public partial class TopNPage : ContentPage {
		/// <summary>
		/// Shared by the rank number and nickname labels.
		/// </summary>
		private static readonly Color RankTextColor = Color.FromHex("#141418");

		private DataTemplate CreateRankItemTemplate() {
			// The factory runs once per item the list creates, so each item gets its own controls
			// and tap recognizer.
			return new DataTemplate(() => {
				var root = new StackLayout {
					Spacing = 0,
					HorizontalOptions = LayoutOptions.CenterAndExpand
				};

				var avatarLayout = new AbsoluteLayout {
					WidthRequest = 60,
					HeightRequest = 60,
					BackgroundColor = Color.Transparent,
					HorizontalOptions = LayoutOptions.Center
				};

				var avatarFrame = new Frame {
					HasShadow = false,
					IsClippedToBounds = true,
					Padding = new Thickness(0),
					BorderColor = Color.FromHex("#F9D545"),
					HeightRequest = 50,
					WidthRequest = 50,
					CornerRadius = 25
				};
				// X is proportional and Y absolute, so in the 60-wide layout the 50-wide frame
				// sits at x = (60 - 50) * 0.5 = 5 and y = 10.
				AbsoluteLayout.SetLayoutBounds(avatarFrame, new Rectangle(0.5, 10, 50, 50));
				AbsoluteLayout.SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.XProportional);

				var avatarTap = new TapGestureRecognizer();
				avatarTap.Tapped += Avatar_Tapped;
				// The item's user_id becomes the command parameter, which reaches Avatar_Tapped
				// through the tap event arguments.
				avatarTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "user_id");
				avatarFrame.GestureRecognizers.Add(avatarTap);

				var avatarImage = new CachedImage {
					HeightRequest = 50,
					WidthRequest = 50,
					Aspect = Aspect.AspectFill,
					HorizontalOptions = LayoutOptions.Center
				};
				avatarImage.SetBinding(CachedImage.SourceProperty, "avatar_url");
				avatarFrame.Content = avatarImage;
				avatarLayout.Children.Add(avatarFrame);

				var rankBadge = new ImageButton {
					Source = "oneIcon.png",
					Padding = new Thickness(0),
					BackgroundColor = Color.Transparent,
					CornerRadius = 12
				};
				// Position-proportional (1, 0) puts the 24x24 badge at x = (60 - 24) * 1 = 36 and
				// y = 0, the top-right corner.
				AbsoluteLayout.SetLayoutBounds(rankBadge, new Rectangle(1, 0, 24, 24));
				AbsoluteLayout.SetLayoutFlags(rankBadge, AbsoluteLayoutFlags.PositionProportional);
				// For any rank_no other than 1, 2 or 3, no trigger matches and the initial Source
				// set above stays.
				rankBadge.Triggers.Add(CreateRankBadgeTrigger("1", "oneIcon.png"));
				rankBadge.Triggers.Add(CreateRankBadgeTrigger("2", "TwoIcon.png"));
				rankBadge.Triggers.Add(CreateRankBadgeTrigger("3", "ThreeIcon.png"));
				avatarLayout.Children.Add(rankBadge);

				var rankLabel = new Label {
					FontSize = 14,
					TextColor = RankTextColor,
					VerticalTextAlignment = TextAlignment.Center,
					WidthRequest = 14,
					HorizontalTextAlignment = TextAlignment.Center
				};
				rankLabel.SetBinding(Label.TextProperty, "rank_no");
				// Occupies the same 24x24 box as the badge, so the rank number is drawn on top of
				// the badge image.
				AbsoluteLayout.SetLayoutBounds(rankLabel, new Rectangle(1, 0, 24, 24));
				AbsoluteLayout.SetLayoutFlags(rankLabel, AbsoluteLayoutFlags.XProportional);
				avatarLayout.Children.Add(rankLabel);

				root.Children.Add(avatarLayout);

				var nickNameLabel = new Label {
					MaxLines = 1,
					Margin = new Thickness(0, 6, 0, 0),
					FontSize = 14,
					TextColor = RankTextColor,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center,
					HorizontalOptions = LayoutOptions.Center
				};
				nickNameLabel.SetBinding(Label.TextProperty, "nick_name");
				root.Children.Add(nickNameLabel);

				var scoreLayout = new StackLayout {
					Spacing = 0,
					HorizontalOptions = LayoutOptions.Center,
					Orientation = StackOrientation.Horizontal
				};

				// Looked up again for each created item, and shared by the caption and the score
				// labels.
				var mainColor = GetResourceColor("MainColor");

				var scoreCaption = new Label {
					Text = "贡献值:",
					MaxLines = 1,
					Margin = new Thickness(0, 4, 0, 0),
					FontSize = 12,
					TextColor = mainColor,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center,
					HorizontalOptions = LayoutOptions.Center
				};
				scoreLayout.Children.Add(scoreCaption);

				var scoreLabel = new Label {
					MaxLines = 1,
					Margin = new Thickness(0, 4, 0, 0),
					FontSize = 12,
					TextColor = mainColor,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center,
					HorizontalOptions = LayoutOptions.Center
				};
				scoreLabel.SetBinding(Label.TextProperty, "score");
				scoreLayout.Children.Add(scoreLabel);

				root.Children.Add(scoreLayout);
				return root;
			});
		}

		/// <summary>
		/// While the bound rank_no equals rankNo, the setter sets the button's Source to iconFile;
		/// when it no longer matches, the earlier value returns.
		/// </summary>
		private static DataTrigger CreateRankBadgeTrigger(string rankNo, string iconFile) {
			var trigger = new DataTrigger(typeof(ImageButton)) {
				Binding = new Binding("rank_no"),
				Value = rankNo
			};
			trigger.Setters.Add(new Setter {
				Property = ImageButton.SourceProperty,
				Value = ImageSource.FromFile(iconFile)
			});
			return trigger;
		}

		/// <summary>
		/// Page resources win over application resources, and Color.Default is returned when
		/// neither holds a Color under the key.
		/// </summary>
		private Color GetResourceColor(string key) {
			if (Resources != null && Resources.TryGetValue(key, out var pageValue) && pageValue is Color pageColor)
				return pageColor;
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue) && appValue is Color appColor)
				return appColor;
			return Color.Default;
		}
	}
}
