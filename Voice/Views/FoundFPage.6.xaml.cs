/*
 * Builds a Xamarin.Forms page whose layout comes from compiled XAML, plus static factories for
 * item templates: one stacks two fixed placeholder avatars, the other shows a bound image inside a
 * clipped frame 300 units high.
 */
using Voice.API;
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FoundFPage : ContentPage
	{
		public FoundFPage ()
		{
			InitializeComponent ();

		}

		private static DataTemplate CreatePlaceholderAvatarsTemplate ()
		{
			// The lambda runs once for each templated item, so every item gets its own view
			// instances.
			return new DataTemplate (() =>
			{
				var layout = new StackLayout ();
				layout.Children.Add (CreatePlaceholderAvatar ());
				layout.Children.Add (CreatePlaceholderAvatar ());
				return layout;
			});
		}

		private static Image CreatePlaceholderAvatar ()
		{
			var image = new Image
			{
				HeightRequest = 118,
				WidthRequest = 100,
				BackgroundColor = Color.Transparent,
				Margin = new Thickness (6),
				Source = "touxiang.png",
				Aspect = Aspect.AspectFill
			};
			// A relative basis: the image asks for 36% of a parent FlexLayout's main-axis length.
			FlexLayout.SetBasis (image, new FlexBasis (0.36f, true));
			return image;
		}

		private static DataTemplate CreateImageCardTemplate ()
		{
			return new DataTemplate (() =>
			{
				var image = new Image
				{
					Aspect = Aspect.Fill
				};
				// Resolves against each item's BindingContext, so items need an Image property.
				image.SetBinding (Image.SourceProperty, "Image");

				var frame = new Frame
				{
					VerticalOptions = LayoutOptions.Center,
					HeightRequest = 300,
					HorizontalOptions = LayoutOptions.Center,
					Padding = new Thickness (0),
					HasShadow = false,
					IsClippedToBounds = true,
					Content = image
				};

				return new ContentView
				{
					Content = frame
				};
			});
		}

	}
}
