/*
 * Builds, in code, the row layout for a list: a ViewCell with a rounded 80x80 image on the left
 * and four stacked lines of text, badges and icons on the right. Only the values that change per
 * item come from bindings, to PWImage, PWNam, PWMoney, PWVip, PWNum and PWOMoney on the cell's
 * BindingContext. All other text, icons and colors are fixed. The Bind extension at the end sets
 * each binding and returns the same view, so bindings can be attached inside the nested collection
 * initializers.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Voice.Views
{
	public partial class HomeNewPage : ContentPage
	{
		private sealed partial class ItemCellTemplate
		{
			/// <summary>
			/// Each call builds a fresh ViewCell and view tree, so rows never share views. Binding
			/// paths are plain strings resolved at runtime, so a misspelled or missing property
			/// leaves that view empty rather than failing to compile.
			/// </summary>
			internal object LoadDataTemplate() =>
			new ViewCell
			{
				View = new StackLayout
				{
					Spacing = 0,
					Padding = new Thickness(0,10,0,10),
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Children =
					{
						// 靓照
						new CachedImage
						{
							// AspectFit keeps the whole picture inside the 80x80 box, so a
							// non-square image leaves blank bands. The corner transformation
							// rounds the decoded bitmap itself, not the box.
							Aspect =Aspect.AspectFit,
							HeightRequest = 80,
							WidthRequest = 80,
							Transformations={
								new FFImageLoading.Transformations.CornersTransformation{
									// AllRounded with all four sizes at 8 rounds every corner
									// equally. Changing one size alone only matters if the
									// transform type is changed too.
									CornersTransformType=FFImageLoading.Transformations.CornerTransformType.AllRounded,
									BottomLeftCornerSize=8,
									BottomRightCornerSize=8,
									TopLeftCornerSize=8,
									TopRightCornerSize=8
								}
							}
						}.Bind(CachedImage.SourceProperty, "PWImage"),
						// 数据
						new StackLayout
						{
							Spacing = 0,
							Margin=new Thickness(6,0,0,0),
							HorizontalOptions = LayoutOptions.FillAndExpand,
							Children =
							{
								// 第一排数据
								new StackLayout
								{
									// The fixed height of 20 keeps the first line level with the
									// lines below it. MaxLines on the name stops a long name from
									// wrapping and making the line taller.
									Orientation = StackOrientation.Horizontal,
									HeightRequest=20,
									Spacing = 0,
									Children=
									{

										new Label
										{
											// The name is bold and near-black so it stands apart
											// from the grey text in the lower lines.
											MaxLines=1,
											FontSize = 14,
											TextColor = Color.FromRgb(20, 20, 24),
											VerticalTextAlignment = TextAlignment.Center,
											VerticalOptions = LayoutOptions.Center,
											Margin = new Thickness(0, 0, 0, 0),
											FontAttributes = FontAttributes.Bold,

										}.Bind(Label.TextProperty, "PWNam"),
										new RelativeLayout
										{
											VerticalOptions=LayoutOptions.Center,
											HeightRequest=20,
											Margin = new Thickness(4,0,0,0),
											Children=
											{
												{
													new Frame
													{
														// The X constraint parent.X * 0.0 is always 0, and
														// the Y constraint parent.Y * 0 + 3 is always 3.
														// That centres the 14-high badge in the 20-high
														// layout: (20 - 14) / 2 = 3. The icon added after
														// the badge is drawn over its left end. The label's
														// left margin of 12, plus the frame's margin of 4
														// and padding of 6, gives 22, which keeps the text
														// clear of the 20-wide icon.
														HasShadow=false,
														IsClippedToBounds=true,
														Padding=new Thickness(6,0),
														Margin =new Thickness(4,0,0,0),
														VerticalOptions = LayoutOptions.Center,
														CornerRadius=7,
														BackgroundColor= Color.FromRgb(247,26,114),
														HeightRequest=14,
														Content=new Label{Text = "神秘人", Margin = new Thickness(12,0,0,0), FontSize = 10,  TextColor =Color.White,VerticalOptions=LayoutOptions.Center, VerticalTextAlignment = TextAlignment.Center }
													},
													Constraint.RelativeToParent(parent => parent.X * 0.0),
													Constraint.RelativeToParent(parent => parent.Y * 0 + 3)
												},
												{
													new Image
													{
														// With both constraints null, the icon sits at the
														// layout's origin, on top of the badge.
														BackgroundColor= Color.Transparent,
														Source="Naming_Week02.png",
														HeightRequest=20,
														WidthRequest=20,
														Aspect=Aspect.AspectFit
													},
													(Constraint)null
												}
											}
										}
									}
								},

								// 第二排数据
								new StackLayout
								{
									Spacing = 0,
									Orientation = StackOrientation.Horizontal,
									HeightRequest=20,
									VerticalOptions = LayoutOptions.Center,
									Children=
									{
										new Frame
										{
											// new Color takes components from 0 to 1, so each
											// 0..255 value is divided by 255d. For example,
											// 249d/255d is about 0.976. The age "21" and the level
											// "V1" are fixed text, not bound.
											HasShadow=false,
											IsClippedToBounds=true,
											Padding=new Thickness(6,0),
											Margin =new Thickness(0,0,4,0),
											VerticalOptions = LayoutOptions.Center,
											CornerRadius=7,
											BackgroundColor= new Color(249d/255d,60d/255d,176d/255d),
											HeightRequest=14,
										  Content=new StackLayout
											{
												Spacing=0,
												Orientation= StackOrientation.Horizontal,
												Children=
												{
												new Image
												{
													// The frame's padding is 6 at the sides and 0 at the
													// top and bottom, so the 10x10 icon and its label
													// get the frame's full 14-unit height.
													BackgroundColor= Color.Transparent,
											Source="sexWIcon.png",
											VerticalOptions=LayoutOptions.Center,
											WidthRequest=10,
											HeightRequest=10,
											Aspect=Aspect.AspectFit
												},
											new Label{FontSize = 10,  TextColor = Color.White,VerticalOptions=LayoutOptions.Center, Text = "21",VerticalTextAlignment = TextAlignment.Center }
												}
											}
										},
										new Frame
										{
											HasShadow=false,
											IsClippedToBounds=true,
											Padding=new Thickness(6,0),
											Margin =new Thickness(0,0,4,0),
											VerticalOptions = LayoutOptions.Center,
											CornerRadius=7,
											BackgroundColor= new Color(255d/255d,46d/255d,46d/255d),
											HeightRequest=14,
											Content=new Label{FontSize = 10,  TextColor =Color.White,VerticalOptions=LayoutOptions.Center, Text = "V1" ,VerticalTextAlignment = TextAlignment.Center }
										},
										new Label
										{
											TextColor=new Color(226d/255d,68d/255D,43d/255d),
											FontSize=14,
											HorizontalOptions=LayoutOptions.EndAndExpand,
											VerticalOptions = LayoutOptions.Center,VerticalTextAlignment = TextAlignment.Center
										}.Bind(Label.TextProperty, "PWMoney")
									}
								},

								// 第三排数据
								new StackLayout
								{
									VerticalOptions = LayoutOptions.Center,
									Spacing = 0,
									HeightRequest=20,
									Orientation = StackOrientation.Horizontal,
									Children =
									{
										new Image
										{
											// The third line holds a star, the PWVip value, a
											// caption with PWNum, a 1-wide BoxView used as a
											// divider, another caption, and PWOMoney. PWOMoney is
											// struck through and pushed to the right end by
											// EndAndExpand.
											HeightRequest=13,
											WidthRequest=13,
											VerticalOptions=LayoutOptions.Center,
											Aspect =Aspect.AspectFit,
											Source="starfull.png"
										},
										new Label
										{
											TextColor = new Color(249d/255d,199d/255d,66d/255d),
											IsEnabled=false,
											FontSize = 12, Margin = new Thickness(2,0,4,0),
											VerticalOptions = LayoutOptions.Center,VerticalTextAlignment = TextAlignment.Center
										}.Bind(Label.TextProperty, "PWVip"),
										new Label
										{
											Text = "接单数",
											Margin =new Thickness(6,0,0,0),TextColor = new Color(151d/255d,151d/255d,159d/255d),
											FontSize = 12,
											VerticalOptions = LayoutOptions.Center,VerticalTextAlignment = TextAlignment.Center
										},
										new Label
										{
											Margin =new Thickness(4,0),
											TextColor = new Color(151d/255d,151d/255d,159d/255d),
											FontSize = 12,
											VerticalOptions = LayoutOptions.Center,VerticalTextAlignment = TextAlignment.Center
										}.Bind(Label.TextProperty, "PWNum"),
										new BoxView
										{
											HeightRequest =12,
											WidthRequest=1,
											Margin=new Thickness(4,0),
											BackgroundColor=new Color(151d/255d,151d/255d,159d/255d),
											VerticalOptions=LayoutOptions.Center
										},
										new Label
										{
											Text = "在线",
											 TextColor = new Color(151d/255d,151d/255d,159d/255d), FontSize = 12,
											VerticalOptions = LayoutOptions.Center,VerticalTextAlignment = TextAlignment.Center
										},

										new Label
										{
											TextColor= new Color(151d/255d,151d/255d,159d/255d),FontSize=12,
											HorizontalOptions=LayoutOptions.EndAndExpand,
											VerticalTextAlignment = TextAlignment.Center        ,
											TextDecorations= TextDecorations.Strikethrough        

										}.Bind(Label.TextProperty, "PWOMoney"),
									}
								},

								// 第四排数据
								new Label
								{
									FontSize = 12,
									HeightRequest =20,
									Margin = new Thickness(0, 0, 60, 0),
									Text = "技术好不翻车，磁性声音直击内心。术好不翻车，磁性声音直击术好不翻车，磁性声音直击术好不翻车，磁性声音直击术好不翻车，磁性声音直击术好不翻车，磁性声音直击",
									TextColor = new Color(151d/255d,151d/255d,159d/255d),
									LineBreakMode = LineBreakMode.NoWrap,
									VerticalTextAlignment = TextAlignment.Center,
									MaxLines = 1

								}
							}
						}
					}
				}
			};
		}
	}

	/// <summary>
	/// C# requires extension methods to be declared in a non-generic static class like this one.
	/// </summary>
	static class HomeNewPageBindingExtensions
	{
		/// <summary>
		/// The BindableObject constraint makes SetBinding available. Returning T instead of
		/// BindableObject keeps the concrete type, so a Label stays a Label and still fits a
		/// Children list of views.
		/// </summary>
		public static T Bind<T>(this T bindable, BindableProperty property, string path) where T : BindableObject
		{
			// The binding is made in the property's default mode. Its source is the
			// BindingContext, which a view inherits from its parent, so the ViewCell's item
			// reaches every nested view.
			bindable.SetBinding(property, path);
			// Returning the same instance lets the call end an object initializer expression.
			return bindable;
		}
	}
}
