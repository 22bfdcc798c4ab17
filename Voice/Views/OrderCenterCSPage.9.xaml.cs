/*
 * Builds a single order row for a list as one ViewCell. The cell is a fixed-size Frame holding a
 * vertical stack of three parts: a top horizontal row, a one-pixel divider and a bottom horizontal
 * row. The code sets no bindings, so every call returns a fresh cell showing the same texts and
 * images. The result is returned as object, so a caller that needs a ViewCell must cast it.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Voice.Views
{
	public partial class OrderCenterCSPage : ContentPage
	{
		private sealed partial class vm
		{
			/// <summary>
			/// Builds a new element tree on each call, so no view instance is shared between cells.
			/// Height 130 is split roughly like this: the top row is 16 + 60 + 12 = 88, the divider
			/// adds 1, and about 41 is left for the bottom row.
			/// </summary>
			internal object LoadDataTemplate()
			{
				// The outer Frame and the divider BoxView use the same Color value, so the border
				// and the separator line match.
				return new ViewCell
				{
					View = new Frame
					{
						HasShadow = false,
						IsClippedToBounds = true,
						Padding = new Thickness(0),
						Margin = new Thickness(0, 0, 0, 8),
						CornerRadius = 4,
						BorderColor = new Color(0.905882, 0.917647, 0.941176, 1),
						BackgroundColor = Color.White,
						HeightRequest = 130,
						WidthRequest = 616,
						Content = new StackLayout
						{
							Spacing = 0,
							Children = {
								new StackLayout
								{
									// Column widths plus margins add up to 114 (avatar block with
									// 14 + 10 margins) + 200 + 130 + 70 + 90 = 604. That fits
									// inside the 616 width request.
									Spacing = 0,
									Orientation = StackOrientation.Horizontal,
									Children = {
										new AbsoluteLayout
										{
											// The block is 90 wide so two 60-wide circles can
											// overlap by 30. The first sits at x 30 and spans
											// 30–90; the second sits at x 0 and spans 0–60.
											WidthRequest = 90,
											HeightRequest = 60,
											Margin = new Thickness(14, 16, 10, 12),
											Children = {
												{
													new Frame
													{
														// CornerRadius 30 is half of the 60 size, which
														// makes the frame a circle. IsClippedToBounds crops
														// the image to that circle. AbsoluteLayoutFlags.None
														// means the Rectangle is read in absolute units
														// rather than proportions.
														HasShadow = false,
														IsClippedToBounds = true,
														Padding = new Thickness(0),
														HeightRequest = 60,
														WidthRequest = 60,
														CornerRadius = 30,
														Content = new CachedImage()
														{
															Source = ImageSource.FromFile("Assets/game_wzry.png"),
															HeightRequest = 60,
															WidthRequest = 60,
															Aspect =Aspect.AspectFit
														}
													},
													new Rectangle (30, 0, 60, 60),
													AbsoluteLayoutFlags.None
												},
												{
													new Frame
													{
														// AbsoluteLayout draws children in the order they
														// are added. This second circle, at x 0, is
														// therefore drawn over the right-hand one where they
														// overlap.
														HasShadow = false,
														IsClippedToBounds = true,
														Padding = new Thickness(0),
														HeightRequest = 60,
														WidthRequest = 60,
														CornerRadius = 30,
														Content = new CachedImage()
														{
															Source = ImageSource.FromFile("Assets/touxiang.png"),
															HeightRequest = 60,
															WidthRequest = 60,
															Aspect =Aspect.AspectFit
														}
													},
													new Rectangle (0, 0, 60, 60),
													AbsoluteLayoutFlags.None
												}
											}
										},
										new StackLayout
										{
											Spacing = 0,
											WidthRequest = 200,
											Margin = new Thickness (0, 24, 0, 0),
											Children = {
												new StackLayout
												{
													// Spacing 0 in this horizontal stack makes the three
													// labels read as one line of text. They share one
													// font size and one color so they look like a single
													// label.
													Spacing = 0,
													Orientation = StackOrientation.Horizontal,
													Children = {
														new Label
														{
															// Each of the three parts is its own Label, so any
															// part can be changed without rebuilding the others.
															Text = "小熊维尼",
															TextColor = Color.FromRgba(0x14, 0x14, 0x18, 0xff),
															FontSize = 14,
															VerticalOptions = LayoutOptions.Center
														},
														new Label
														{
															Text = "-",
															TextColor = Color.FromRgba(0x14, 0x14, 0x18, 0xff),
															FontSize = 14,
															VerticalOptions = LayoutOptions.Center
														},
														new Label
														{
															Text = "绝地求生",
															TextColor = Color.FromRgba(0x14, 0x14, 0x18, 0xff),
															FontSize = 14,
															VerticalOptions = LayoutOptions.Center
														}
													}
												},
												new Label
												{
													Text = "1局*10",
													Margin = new Thickness(0, 12, 0, 0),
													TextColor = Color.FromRgba(0x97, 0x97, 0x9f, 0xff),
													FontSize = 12,
													VerticalTextAlignment = TextAlignment.Center,
													VerticalOptions = LayoutOptions.Center
												}
											}
										},
										new Label
										{
											Text = "06-20 10:10",
											TextColor = Color.FromRgba(0x14, 0x14, 0x18, 0xff),
											FontSize = 14,
											WidthRequest = 130,
											Margin = new Thickness (0, 24, 0, 0)
										},
										new StackLayout
										{
											Spacing = 0,
											WidthRequest = 70,
											Margin = new Thickness (0, 24, 0, 0),
											Children = {
												new Label
												{
													// The second price uses a 12 top margin and font
													// size 12, like the line under the name. This keeps
													// the two grey second lines level. The strikethrough
													// marks it as the crossed-out amount next to the
													// current one.
													Text = "25币",
													TextColor = Color.FromRgba(0x14, 0x14, 0x18, 0xff),
													FontSize = 14,
													VerticalOptions = LayoutOptions.Center
												},
												new Label
												{
													Text = "30币",
													TextDecorations = TextDecorations.Strikethrough,
													Margin = new Thickness(0, 12, 0, 0),
													TextColor = Color.FromRgba(0x97, 0x97, 0x9f, 0xff),
													FontSize = 12,
													VerticalTextAlignment = TextAlignment.Center,
													VerticalOptions = LayoutOptions.Center
												}
											}
										},
										new StackLayout {
											Spacing = 0,
											WidthRequest = 90,
											Children = {
												new Label
												{
													// In this 90-wide vertical stack, the End alignment
													// pushes the status text to the right edge of the
													// column. The blue matches the border and text of
													// the second button in the bottom row.
													Text = "进行中",
													Margin = new Thickness(0, 24, 0, 0),
													TextColor = Color.FromRgba(0x2c, 0x9e, 0xff, 0xff),
													FontSize = 14,
													HorizontalOptions = LayoutOptions.EndAndExpand
												}
											}
										}
									}
								},
								new BoxView{
									HeightRequest = 1,
									WidthRequest = 616,
									BackgroundColor = new Color(0.905882, 0.917647, 0.941176, 1)
								},
								new StackLayout
								{
									Spacing = 0,
									Margin = new Thickness(14, 0, 0, 0),
									Orientation = StackOrientation.Horizontal,
									VerticalOptions = LayoutOptions.Center,
									Children = {
										new Label
										{
											// The bottom row's 14 left margin plus this label's 10
											// gives a 24 inset from the frame edge.
											Text = "2020-10-10 10:10:10",
											Margin = new Thickness(10, 12, 10, 0),
											TextColor = Color.FromRgba(0x97, 0x97, 0x9f, 0xff),
											FontSize = 12,
											VerticalTextAlignment = TextAlignment.Center,
											VerticalOptions = LayoutOptions.Center
										},
										new Label
										{
											Text = "订单号:",
											Margin = new Thickness(0, 12, 6, 0),
											TextColor = Color.FromRgba(0x97, 0x97, 0x9f, 0xff),
											FontSize = 12,
											VerticalTextAlignment = TextAlignment.Center,
											VerticalOptions = LayoutOptions.Center
										},
										new Label
										{
											Text = "12456456845698516582",
											Margin = new Thickness(0, 12, 0, 0),
											TextColor = Color.FromRgba(0x97, 0x97, 0x9f, 0xff),
											FontSize = 12,
											VerticalTextAlignment = TextAlignment.Center,
											VerticalOptions = LayoutOptions.Center
										},
										new StackLayout
										{
											Spacing = 0,
											Orientation = StackOrientation.Horizontal,
											HorizontalOptions = LayoutOptions.EndAndExpand,
											Children = {
												new Frame
												{
													// CornerRadius 12 is half of height 24, which makes
													// each button a pill. The parent stack uses
													// EndAndExpand inside a horizontal row, so it takes
													// the leftover width and pushes the buttons to the
													// right. The trailing Image has IsVisible false, so
													// it takes no layout space until it is shown.
													HasShadow = false,
													Padding = new Thickness(0),
													HeightRequest = 24,
													WidthRequest = 80,
													CornerRadius = 12,
													BorderColor = Color.FromRgba(0xc9, 0xc9, 0xce, 0xff),
													Margin = new Thickness(0, 8, 12, 0),
													Content = new Label
													{
														Text = "立即完成",
														TextColor = Color.FromRgba(0xc9, 0xc9, 0xce, 0xff),
														FontSize = 12,
														VerticalTextAlignment = TextAlignment.Center,
														VerticalOptions = LayoutOptions.Center,
														HorizontalOptions = LayoutOptions.Center
													}
												},
												new Frame
												{
													HasShadow = false,
													Padding = new Thickness(0),
													HeightRequest = 24,
													WidthRequest = 80,
													CornerRadius = 12,
													BorderColor = Color.FromRgba(0x2c, 0x9e, 0xff, 0xff),
													Margin = new Thickness(0, 8, 12, 0),
													Content = new Label
													{
														Text = "进入频道",
														TextColor = Color.FromRgba(0x2c, 0x9e, 0xff, 0xff),
														FontSize = 12,
														VerticalTextAlignment = TextAlignment.Center,
														VerticalOptions = LayoutOptions.Center,
														HorizontalOptions = LayoutOptions.Center
													}
												},
												new Image
												{
													Source = ImageSource.FromFile("Assets/order_del.png"),
													IsVisible = false,
													HeightRequest = 24,
													WidthRequest = 24,
													Margin = new Thickness(0, 8, 12, 0),
													Aspect = Aspect.AspectFill,
													VerticalOptions = LayoutOptions.Center
												}
											}
										}
									}
								}
							}
						}
					}
				};
			}
		}
	}
}
