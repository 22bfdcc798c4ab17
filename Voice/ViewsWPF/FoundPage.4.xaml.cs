/*
 * Builds two item templates for the page in code. The video tile shows a bound thumbnail with a
 * centred play icon, and tapping it raises Video_Tapped with the item's dynamic_id. The
 * recommendation tile shows the item's img_url image in a fixed-height frame, and tapping it
 * raises Recom_Tapped with the whole item.
 */
using VoiceWPF.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FoundPage : ContentPage
	{
		public FoundPage ()
		{
			InitializeComponent ();
		}

		private DataTemplate CreateVideoItemTemplate ()
		{
			// The factory runs once per item, so each item gets its own layout and gesture
			// recognizer.
			return new DataTemplate (() =>
			{
				var layout = new AbsoluteLayout
				{
					IsClippedToBounds = true,
					Margin = new Thickness (0, 6, 0, 0)
				};
				// A relative basis of 0.6 gives the tile 60% of the parent FlexLayout's main axis.
				FlexLayout.SetBasis (layout, new FlexBasis (0.6f, true));

				var tap = new TapGestureRecognizer ();
				tap.Tapped += Video_Tapped;
				// The bound value reaches Video_Tapped as the Parameter of the tap event args.
				tap.SetBinding (TapGestureRecognizer.CommandParameterProperty, "dynamic_id");
				layout.GestureRecognizers.Add (tap);

				var thumbnail = new Image
				{
					BackgroundColor = Color.Transparent,
					HeightRequest = 130,
					Aspect = Aspect.AspectFill
				};
				thumbnail.SetBinding (Image.SourceProperty, "thumbnail_img");
				layout.Children.Add (thumbnail);

				var playIcon = new Image
				{
					Source = "Assets/playIcon.png",
					BackgroundColor = Color.Transparent,
					Aspect = Aspect.AspectFill,
					HeightRequest = 30,
					WidthRequest = 30
				};
				AbsoluteLayout.SetLayoutBounds (playIcon, new Rectangle (0.5, 0.5, 30, 30));
				// Only the position is proportional, so 0.5, 0.5 centres the icon while 30 by 30
				// stays in absolute units.
				AbsoluteLayout.SetLayoutFlags (playIcon, AbsoluteLayoutFlags.PositionProportional);
				layout.Children.Add (playIcon);

				return layout;
			});
		}

		private DataTemplate CreateRecommendItemTemplate ()
		{
			return new DataTemplate (() =>
			{
				var container = new ContentView ();

				var frame = new Frame
				{
					VerticalOptions = LayoutOptions.Center,
					HeightRequest = 300,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Padding = new Thickness (0),
					CornerRadius = 0,
					BackgroundColor = Color.Transparent,
					HasShadow = false,
					IsClippedToBounds = true
				};

				var tap = new TapGestureRecognizer ();
				tap.Tapped += Recom_Tapped;
				// The "." path binds the whole item, not a single property.
				tap.SetBinding (TapGestureRecognizer.CommandParameterProperty, ".");
				frame.GestureRecognizers.Add (tap);

				var image = new Image
				{
					Aspect = Aspect.Fill
				};
				image.SetBinding (Image.SourceProperty, "img_url");

				frame.Content = image;
				container.Content = frame;
				return container;
			});
		}
	}
}
