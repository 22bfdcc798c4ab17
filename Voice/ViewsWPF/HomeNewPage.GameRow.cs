/*
 * Builds the view for one list row: a ViewCell whose horizontal layout puts an 80×80 rounded image
 * beside a column of four 20-unit rows (name, badges and price, level and stats, and a one-line
 * text). Only the image source and the labels bound to PWNam, PWMoney, PWVip, PWNum and PWOMoney
 * follow the cell's BindingContext, through the binding paths passed to SetBinding and
 * WithBinding. Every other text, colour and icon is fixed in code. WithBinding lets a label be
 * bound inline while it is built inside a collection initializer.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;

namespace Voice.ViewsWPF
{
	/// <summary>
	/// Home new page.
	/// </summary>
	public partial class HomeNewPage : ContentPage
	{
		private sealed partial class ItemCellTemplate
		{
			/// <summary>
			/// Each call builds a new control tree and keeps nothing between calls, so every
			/// returned cell gets its own controls and binds to whatever BindingContext it later
			/// receives.
			/// </summary>
			internal object LoadDataTemplate()
			{
				// AspectFit keeps the whole picture inside the 80×80 box, and the corner
				// transformation rounds all four corners of the loaded image by 8.
				var PWImage = new CachedImage { Aspect = Aspect.AspectFit,HeightRequest = 80,WidthRequest = 80,
Transformations =
        {
		new CornersTransformation {CornersTransformType = FFImageLoading.Transformations.CornerTransformType.AllRounded, BottomLeftCornerSize = 8,BottomRightCornerSize = 8,TopLeftCornerSize = 8,TopRightCornerSize = 8},
		}
};
				// The path is a plain string, so a missing or misspelled PWImage property gives no
				// error and the image simply stays empty.
				PWImage.SetBinding(CachedImage.SourceProperty, "PWImage");
				// In the RelativeLayout the 14-high Frame is pinned at x=0, y=3, which centres it
				// in the 20-high layout: (20 − 14) / 2 = 3. The image with a null constraint is
				// added after the frame, so it is placed at the origin and drawn on top of the
				// frame's left end.
				var NameLayout = new StackLayout {Orientation = StackOrientation.Horizontal, HeightRequest = 20, Spacing = 0,
					Children = {
          				WithBinding(new Label{FontSize = 14,TextColor = Color.FromHex("141418"),VerticalTextAlignment = TextAlignment.Center,VerticalOptions = LayoutOptions.Center,MaxLines = 1, FontAttributes = FontAttributes.Bold},
							Label.TextProperty, "PWNam"),
						new RelativeLayout { VerticalOptions = LayoutOptions.Center, HeightRequest = 20, Margin = new Thickness(4, 0, 0, 0),
							Children = {
								{ new Frame {HasShadow = false,IsClippedToBounds = true,Padding = new Thickness(6, 0),Margin = new Thickness(4, 0, 0, 0),VerticalOptions = LayoutOptions.Center,CornerRadius = 7,BackgroundColor = Color.FromRgb(247, 26, 114),HeightRequest = 14, 
									Content = new Label{Text = "神秘人",Margin = new Thickness(12, 0, 0, 0),FontSize = 10,TextColor = Color.White,VerticalOptions = LayoutOptions.Center,VerticalTextAlignment = TextAlignment.Center}},
									Constraint.Constant(0), Constraint.Constant(3) },
								{ new Image { BackgroundColor = Color.Transparent,Source = "Assets/Naming_Week02.png", HeightRequest = 20, WidthRequest = 20, Aspect = Aspect.AspectFit}, (Constraint)null },
							},
							
						},
					},
				};
				// The two fixed badges keep their natural widths. The bound PWMoney label uses
				// EndAndExpand, so it takes the leftover space and sits at the right edge of the
				// row.
				var AskLayout = new StackLayout {Orientation = StackOrientation.Horizontal, HeightRequest = 20, VerticalOptions = LayoutOptions.Center, Spacing = 0, Children = {
						new Frame {HasShadow = false,IsClippedToBounds = true,Padding = new Thickness(6, 0),Margin = new Thickness(0, 0, 4, 0),VerticalOptions = LayoutOptions.Center,CornerRadius = 7,BackgroundColor = Color.FromRgb(249, 60, 176),HeightRequest = 14,
							Content = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0, Children = {
								new Image { BackgroundColor = Color.Transparent,Source = "Assets/sexWIcon.png", VerticalOptions = LayoutOptions.Center,WidthRequest = 10,HeightRequest = 10, Aspect = Aspect.AspectFit},
								new Label { Text = "21",FontSize = 10,TextColor = Color.White,VerticalOptions = LayoutOptions.Center,VerticalTextAlignment = TextAlignment.Center},
							}}
						},
						new Frame {HasShadow = false,IsClippedToBounds = true,Padding = new Thickness(6, 0),Margin = new Thickness(0, 0, 4, 0),VerticalOptions = LayoutOptions.Center,CornerRadius = 7,BackgroundColor = Color.FromRgb(255, 46, 46),HeightRequest = 14,
							Content = new Label{Text = "V1",FontSize = 10,TextColor = Color.White,VerticalOptions = LayoutOptions.Center,VerticalTextAlignment = TextAlignment.Center}},
						WithBinding(new Label {HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Center,FontSize = 14,TextColor = Color.FromRgb(226, 68, 43)}, Label.TextProperty, "PWMoney"),
				}
				};
				// The PWOMoney label at the end also uses EndAndExpand to align right, and it is
				// drawn with a strikethrough.
				var LevelLayout = new StackLayout {VerticalOptions = LayoutOptions.Center, Spacing = 0, HeightRequest = 20, Orientation = StackOrientation.Horizontal, Children = {
					new Image { HeightRequest = 13, WidthRequest = 13,VerticalOptions = LayoutOptions.Center, Aspect = Aspect.AspectFit,Source = "Assets/starfull.png"},
					WithBinding(new Label { IsEnabled = false, Margin = new Thickness(2, 0, 4, 0), VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Center, TextColor = Color.FromRgb(249, 199, 66), FontSize = 12}, Label.TextProperty, "PWVip"),				
					new Label {VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Center, TextColor = Color.FromRgb(151, 151, 159), FontSize = 12, Text = "接单数",Margin = new Thickness(6,0,0,0)},
					WithBinding(new Label {VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Center, TextColor = Color.FromRgb(151, 151, 159), FontSize = 12,Margin = new Thickness(4,0,4,0)}, Label.TextProperty, "PWNum"),
					new BoxView {WidthRequest = 1,HeightRequest = 12, BackgroundColor = Color.FromRgb(151, 151, 159),Margin = new Thickness(4, 0),VerticalOptions = LayoutOptions.Center},
					new Label {VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Center, TextColor = Color.FromRgb(151, 151, 159), FontSize = 12, Text = "在线"},
					WithBinding(new Label {HorizontalOptions = LayoutOptions.EndAndExpand, VerticalTextAlignment = TextAlignment.Center, TextColor = Color.FromRgb(151, 151, 159), FontSize = 12,TextDecorations = TextDecorations.Strikethrough}, Label.TextProperty, "PWOMoney"),
				}};
				// NoWrap with MaxLines 1 keeps the long fixed text to a single 20-high line. The
				// right margin of 60 stops it from running to the row's edge.
				var Sign = new Label { Text = "技术好不翻车，磁性声音直击内心。术好不翻车，磁性声音直击术好不翻车，磁性声音直击术好不翻车，磁性声音直击术好不翻车，磁性声音直击术好不翻车，磁性声音直击",FontSize = 12,HeightRequest = 20, LineBreakMode = LineBreakMode.NoWrap, MaxLines = 1, Margin = new Thickness(0, 0, 60, 0), VerticalTextAlignment = TextAlignment.Center, TextColor = Color.FromRgb(151, 151, 159)};
				// The column's four 20-high rows add up to 80, matching the image height. With 10
				// of padding above and below, a row is about 100 high unless its content grows.
				var contentLayout = new StackLayout { Orientation = StackOrientation.Horizontal,Children = { PWImage,new StackLayout{Spacing = 0,Margin = new Thickness(6, 0, 0, 0),HorizontalOptions = LayoutOptions.FillAndExpand,Children = {
					NameLayout,
					AskLayout,
					LevelLayout,
					Sign,
				}}}, Spacing = 0,Padding = new Thickness(0, 10, 0, 10), HorizontalOptions = LayoutOptions.FillAndExpand};
				// Wrapping the layout in a ViewCell makes the result usable as a list cell.
				return new ViewCell { View = contentLayout};
			}

			/// <summary>
			/// The method returns the same instance it received, so a control can be created, bound
			/// and added to a Children initializer in one expression. The BindableObject constraint
			/// is what makes SetBinding available on it.
			/// </summary>
			static T WithBinding<T>(T bindable, BindableProperty property, string path) where T : BindableObject
			{
				bindable.SetBinding(property, path);
				return bindable;
			}
		}
	}
}
