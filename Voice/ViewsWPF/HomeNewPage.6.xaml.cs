/*
 * Builds the visual tree for one list row and returns it wrapped in a ViewCell. The row puts an
 * 80×80 rounded avatar on the left and a vertical stack on the right with four 20-point lines: a
 * name with a badge, a tag line with two pills and a price, a stats line, and a one-line intro.
 * Six values come from bindings against the cell's binding context: the image, name, price, rating
 * text, count and original price. Every other text and icon is fixed, so it looks the same on
 * every row. Each call creates a new, independent set of views.
 */
namespace Voice.ViewsWPF;

public partial class HomeNewPage : global::Xamarin.Forms.ContentPage
{
	private sealed partial class aja
	{
		internal object LoadDataTemplate()
		{
			// The cell gets its View only at the end, after the whole tree below has been built.
			global::Xamarin.Forms.ViewCell viewCell = new global::Xamarin.Forms.ViewCell();

			global::Xamarin.Forms.StackLayout rowLayout = new global::Xamarin.Forms.StackLayout();
			// Spacing is 0, so every gap in this row comes from an explicit margin or padding.
			// With 10 points of padding at top and bottom, the 80-point avatar gives a row at
			// least 100 points tall.
			rowLayout.Spacing = 0.0;
			rowLayout.Padding = new global::Xamarin.Forms.Thickness(0.0, 10.0, 0.0, 10.0);
			rowLayout.Orientation = global::Xamarin.Forms.StackOrientation.Horizontal;
			rowLayout.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand;

			global::FFImageLoading.Forms.CachedImage avatarImage = new global::FFImageLoading.Forms.CachedImage();
			// AspectFit scales the whole picture into the 80×80 box and leaves empty bands if its
			// proportions differ. The source comes from the item's PWImage binding.
			avatarImage.Aspect = global::Xamarin.Forms.Aspect.AspectFit;
			avatarImage.HeightRequest = 80.0;
			avatarImage.WidthRequest = 80.0;
			avatarImage.SetBinding(global::FFImageLoading.Forms.CachedImage.SourceProperty, "PWImage");
			// AllCut with 8 on all four corners cuts each corner of the loaded image itself, not
			// the view bounds.
			global::FFImageLoading.Transformations.CornersTransformation avatarCorners = new global::FFImageLoading.Transformations.CornersTransformation();
			avatarCorners.CornersTransformType = global::FFImageLoading.Transformations.CornerTransformType.AllCut;
			avatarCorners.BottomLeftCornerSize = 8.0;
			avatarCorners.BottomRightCornerSize = 8.0;
			avatarCorners.TopLeftCornerSize = 8.0;
			avatarCorners.TopRightCornerSize = 8.0;
			avatarImage.Transformations.Add(avatarCorners);
			rowLayout.Children.Add(avatarImage);

			global::Xamarin.Forms.StackLayout infoLayout = new global::Xamarin.Forms.StackLayout();
			infoLayout.Spacing = 0.0;
			// This 6-point left margin is the only thing separating the text column from the
			// avatar, because the outer row has zero spacing.
			infoLayout.Margin = new global::Xamarin.Forms.Thickness(6.0, 0.0, 0.0, 0.0);
			infoLayout.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand;

			global::Xamarin.Forms.StackLayout nameRowLayout = new global::Xamarin.Forms.StackLayout();
			nameRowLayout.Orientation = global::Xamarin.Forms.StackOrientation.Horizontal;
			// Each of the four lines in infoLayout has a height of 20. With zero spacing they add
			// up to 4 × 20 = 80, which matches the avatar height.
			nameRowLayout.HeightRequest = 20.0;
			nameRowLayout.Spacing = 0.0;

			global::Xamarin.Forms.Label nameLabel = new global::Xamarin.Forms.Label();
			// One line at most, so a long bound name cannot grow past the 20-point line height.
			nameLabel.MaxLines = 1;
			nameLabel.FontSize = 14.0;
			nameLabel.TextColor = new global::Xamarin.Forms.Color(0.0784313753247261, 0.0784313753247261, 0.0941176488995552, 1.0);
			nameLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
			nameLabel.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			nameLabel.FontAttributes = global::Xamarin.Forms.FontAttributes.Bold;
			nameLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, "PWNam");
			nameRowLayout.Children.Add(nameLabel);

			// A RelativeLayout lets the badge pill and the icon overlap. The icon has no
			// constraints, so it sits at the layout's origin. Because it is added after the frame,
			// it draws on top of the frame's left end.
			global::Xamarin.Forms.RelativeLayout badgeLayout = new global::Xamarin.Forms.RelativeLayout();
			badgeLayout.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			badgeLayout.HeightRequest = 20.0;
			badgeLayout.Margin = new global::Xamarin.Forms.Thickness(4.0, 0.0, 0.0, 0.0);

			global::Xamarin.Forms.Frame badgeFrame = new global::Xamarin.Forms.Frame();
			badgeFrame.HasShadow = false;
			badgeFrame.IsClippedToBounds = true;
			badgeFrame.Padding = new global::Xamarin.Forms.Thickness(6.0, 0.0);
			badgeFrame.Margin = new global::Xamarin.Forms.Thickness(4.0, 0.0, 0.0, 0.0);
			badgeFrame.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			// A radius of 7 is half of the 14-point height, which gives the pill fully rounded
			// ends. The same pairing repeats on the age and level pills.
			badgeFrame.CornerRadius = 7f;
			badgeFrame.BackgroundColor = new global::Xamarin.Forms.Color(0.9686274528503418, 0.10196078568696976, 0.4470588266849518, 1.0);
			badgeFrame.HeightRequest = 14.0;
			// Multiplying by 0.0 discards the parent's position, so Y is always 3. With a 14-point
			// frame inside a 20-point layout, that centres it: (20 − 14) / 2 = 3. The X constraint
			// below likewise resolves to a constant 0.
			global::Xamarin.Forms.RelativeLayout.SetYConstraint(badgeFrame, global::Xamarin.Forms.Constraint.RelativeToParent(parent => parent.Y * 0.0 + 3.0));
			global::Xamarin.Forms.RelativeLayout.SetXConstraint(badgeFrame, global::Xamarin.Forms.Constraint.RelativeToParent(parent => parent.X * 0.0));

			global::Xamarin.Forms.Label badgeLabel = new global::Xamarin.Forms.Label();
			// Fixed text, the same on every row.
			badgeLabel.Text = "神秘人";
			// The label's 12-point left margin plus the frame's 6-point padding push the text
			// right, so the 20-point icon that overlaps the frame's start does not cover it.
			badgeLabel.Margin = new global::Xamarin.Forms.Thickness(12.0, 0.0, 0.0, 0.0);
			badgeLabel.FontSize = 10.0;
			badgeLabel.TextColor = global::Xamarin.Forms.Color.White;
			badgeLabel.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			badgeLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
			badgeFrame.Content = badgeLabel;
			badgeLayout.Children.Add(badgeFrame);

			global::Xamarin.Forms.Image badgeImage = new global::Xamarin.Forms.Image();
			badgeImage.BackgroundColor = global::Xamarin.Forms.Color.Transparent;
			// Loaded by file path from the app's assets, not from the bound item.
			badgeImage.Source = global::Xamarin.Forms.ImageSource.FromFile("Assets/Naming_Week02.png");
			badgeImage.HeightRequest = 20.0;
			badgeImage.WidthRequest = 20.0;
			badgeImage.Aspect = global::Xamarin.Forms.Aspect.AspectFit;
			badgeLayout.Children.Add(badgeImage);
			nameRowLayout.Children.Add(badgeLayout);
			infoLayout.Children.Add(nameRowLayout);

			global::Xamarin.Forms.StackLayout tagRowLayout = new global::Xamarin.Forms.StackLayout();
			tagRowLayout.Spacing = 0.0;
			tagRowLayout.Orientation = global::Xamarin.Forms.StackOrientation.Horizontal;
			tagRowLayout.HeightRequest = 20.0;
			tagRowLayout.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;

			global::Xamarin.Forms.Frame ageFrame = new global::Xamarin.Forms.Frame();
			ageFrame.HasShadow = false;
			ageFrame.IsClippedToBounds = true;
			ageFrame.Padding = new global::Xamarin.Forms.Thickness(6.0, 0.0);
			// The 4-point right margin separates this pill from the level pill that follows, since
			// tagRowLayout has zero spacing.
			ageFrame.Margin = new global::Xamarin.Forms.Thickness(0.0, 0.0, 4.0, 0.0);
			ageFrame.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			ageFrame.CornerRadius = 7f;
			ageFrame.BackgroundColor = new global::Xamarin.Forms.Color(0.9764705896377563, 0.23529411852359772, 0.6901960968971252, 1.0);
			ageFrame.HeightRequest = 14.0;

			// A horizontal inner stack lets the icon and the number share one pill.
			global::Xamarin.Forms.StackLayout ageLayout = new global::Xamarin.Forms.StackLayout();
			ageLayout.Spacing = 0.0;
			ageLayout.Orientation = global::Xamarin.Forms.StackOrientation.Horizontal;

			global::Xamarin.Forms.Image genderImage = new global::Xamarin.Forms.Image();
			genderImage.BackgroundColor = global::Xamarin.Forms.Color.Transparent;
			// The icon file is fixed, so every row shows the same one.
			genderImage.Source = global::Xamarin.Forms.ImageSource.FromFile("Assets/sexWIcon.png");
			genderImage.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			genderImage.WidthRequest = 10.0;
			genderImage.HeightRequest = 10.0;
			genderImage.Aspect = global::Xamarin.Forms.Aspect.AspectFit;
			ageLayout.Children.Add(genderImage);

			global::Xamarin.Forms.Label ageLabel = new global::Xamarin.Forms.Label();
			// The number is literal text, not bound to the item.
			ageLabel.Text = "21";
			ageLabel.FontSize = 10.0;
			ageLabel.TextColor = global::Xamarin.Forms.Color.White;
			ageLabel.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			ageLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
			ageLayout.Children.Add(ageLabel);
			ageFrame.Content = ageLayout;
			tagRowLayout.Children.Add(ageFrame);

			global::Xamarin.Forms.Frame levelFrame = new global::Xamarin.Forms.Frame();
			levelFrame.HasShadow = false;
			levelFrame.IsClippedToBounds = true;
			levelFrame.Padding = new global::Xamarin.Forms.Thickness(6.0, 0.0);
			levelFrame.Margin = new global::Xamarin.Forms.Thickness(0.0, 0.0, 4.0, 0.0);
			levelFrame.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			levelFrame.CornerRadius = 7f;
			levelFrame.BackgroundColor = new global::Xamarin.Forms.Color(1.0, 0.18039216101169586, 0.18039216101169586, 1.0);
			levelFrame.HeightRequest = 14.0;

			global::Xamarin.Forms.Label levelLabel = new global::Xamarin.Forms.Label();
			// The level text is also fixed.
			levelLabel.Text = "V1";
			levelLabel.FontSize = 10.0;
			levelLabel.TextColor = global::Xamarin.Forms.Color.White;
			levelLabel.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			levelLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
			levelFrame.Content = levelLabel;
			tagRowLayout.Children.Add(levelFrame);

			global::Xamarin.Forms.Label priceLabel = new global::Xamarin.Forms.Label();
			priceLabel.TextColor = new global::Xamarin.Forms.Color(0.886274516582489, 0.2666666805744171, 0.16862745583057404, 1.0);
			priceLabel.FontSize = 14.0;
			priceLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, "PWMoney");
			// EndAndExpand gives this label the width left over in the tag line and places the
			// bound price at its right end.
			priceLabel.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.EndAndExpand;
			priceLabel.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			priceLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
			tagRowLayout.Children.Add(priceLabel);
			infoLayout.Children.Add(tagRowLayout);

			global::Xamarin.Forms.StackLayout statsLayout = new global::Xamarin.Forms.StackLayout();
			statsLayout.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			statsLayout.Spacing = 0.0;
			statsLayout.HeightRequest = 20.0;
			statsLayout.Orientation = global::Xamarin.Forms.StackOrientation.Horizontal;

			global::Xamarin.Forms.Image starImage = new global::Xamarin.Forms.Image();
			starImage.HeightRequest = 13.0;
			starImage.WidthRequest = 13.0;
			starImage.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			starImage.Aspect = global::Xamarin.Forms.Aspect.AspectFit;
			starImage.Source = global::Xamarin.Forms.ImageSource.FromFile("Assets/starfull.png");
			statsLayout.Children.Add(starImage);

			global::Xamarin.Forms.Label vipLabel = new global::Xamarin.Forms.Label();
			vipLabel.TextColor = new global::Xamarin.Forms.Color(0.9764705896377563, 0.7803921699523926, 0.25882354378700256, 1.0);
			vipLabel.IsEnabled = false;
			vipLabel.FontSize = 12.0;
			vipLabel.Margin = new global::Xamarin.Forms.Thickness(2.0, 0.0, 4.0, 0.0);
			// Shows the item's PWVip value next to the fixed star icon.
			vipLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, "PWVip");
			vipLabel.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			vipLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
			statsLayout.Children.Add(vipLabel);

			global::Xamarin.Forms.Label ordersTitleLabel = new global::Xamarin.Forms.Label();
			ordersTitleLabel.TextColor = new global::Xamarin.Forms.Color(0.5921568870544434, 0.5921568870544434, 0.6235294342041016, 1.0);
			ordersTitleLabel.FontSize = 12.0;
			// A fixed caption placed just before the bound count from PWNum.
			ordersTitleLabel.Text = "接单数";
			ordersTitleLabel.Margin = new global::Xamarin.Forms.Thickness(6.0, 0.0, 0.0, 0.0);
			ordersTitleLabel.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			ordersTitleLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
			statsLayout.Children.Add(ordersTitleLabel);

			global::Xamarin.Forms.Label ordersLabel = new global::Xamarin.Forms.Label();
			ordersLabel.TextColor = new global::Xamarin.Forms.Color(0.5921568870544434, 0.5921568870544434, 0.6235294342041016, 1.0);
			ordersLabel.FontSize = 12.0;
			ordersLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, "PWNum");
			// Thickness(4, 0) puts 4 points on both the left and the right, spacing the count from
			// the caption and the divider.
			ordersLabel.Margin = new global::Xamarin.Forms.Thickness(4.0, 0.0);
			ordersLabel.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			ordersLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
			statsLayout.Children.Add(ordersLabel);

			// A 1×12 box drawn in the caption grey acts as a vertical divider between the count
			// and the fixed status text.
			global::Xamarin.Forms.BoxView separator = new global::Xamarin.Forms.BoxView();
			separator.WidthRequest = 1.0;
			separator.HeightRequest = 12.0;
			separator.BackgroundColor = new global::Xamarin.Forms.Color(0.5921568870544434, 0.5921568870544434, 0.6235294342041016, 1.0);
			separator.Margin = new global::Xamarin.Forms.Thickness(4.0, 0.0);
			separator.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			statsLayout.Children.Add(separator);

			global::Xamarin.Forms.Label onlineLabel = new global::Xamarin.Forms.Label();
			// Fixed status text, not taken from the item.
			onlineLabel.Text = "在线";
			onlineLabel.FontSize = 12.0;
			onlineLabel.TextColor = new global::Xamarin.Forms.Color(0.5921568870544434, 0.5921568870544434, 0.6235294342041016, 1.0);
			onlineLabel.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			onlineLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
			statsLayout.Children.Add(onlineLabel);

			global::Xamarin.Forms.Label originalPriceLabel = new global::Xamarin.Forms.Label();
			originalPriceLabel.TextColor = new global::Xamarin.Forms.Color(0.5921568870544434, 0.5921568870544434, 0.6235294342041016, 1.0);
			originalPriceLabel.FontSize = 12.0;
			// The bound original price is struck through. EndAndExpand pushes it to the right end
			// of the stats line, under the current price in the line above.
			originalPriceLabel.SetBinding(global::Xamarin.Forms.Label.TextProperty, "PWOMoney");
			originalPriceLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
			originalPriceLabel.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.EndAndExpand;
			originalPriceLabel.TextDecorations = global::Xamarin.Forms.TextDecorations.Strikethrough;
			statsLayout.Children.Add(originalPriceLabel);
			infoLayout.Children.Add(statsLayout);

			global::Xamarin.Forms.Label introLabel = new global::Xamarin.Forms.Label();
			introLabel.FontSize = 12.0;
			introLabel.HeightRequest = 20.0;
			// NoWrap plus MaxLines 1 keep the intro on one line, so it cannot grow past its
			// 20-point height.
			introLabel.LineBreakMode = global::Xamarin.Forms.LineBreakMode.NoWrap;
			introLabel.MaxLines = 1;
			// The 60-point right margin stops the intro line short of the cell's right edge.
			introLabel.Margin = new global::Xamarin.Forms.Thickness(0.0, 0.0, 60.0, 0.0);
			introLabel.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
			introLabel.TextColor = new global::Xamarin.Forms.Color(0.5921568870544434, 0.5921568870544434, 0.6235294342041016, 1.0);
			// A long literal sample, identical on every row; the single-line limits above cut it
			// off.
			introLabel.Text = "技术好不翻车，磁性声音直击内心。术好不翻车，磁性声音直击术好不翻车，磁性声音直击术好不翻车，磁性声音直击术好不翻车，磁性声音直击术好不翻车，磁性声音直击";
			infoLayout.Children.Add(introLabel);

			// The text column is added after the avatar, so the horizontal row places it to the
			// avatar's right.
			rowLayout.Children.Add(infoLayout);
			// The View is assigned only now, so the cell gets the finished tree, and that cell is
			// returned as the call's result.
			viewCell.View = rowLayout;
			return viewCell;
		}
	}
}
