/*
 * Builds the view for one naming-bid entry: a 60×60 rounded image and a label prefix chosen by the
 * bound `naming_type`, plus rows for leader nickname, end time and current bid. The values come
 * from bindings on the item's BindingContext. A tap on the row is routed to the owning page's
 * `ForRecord_Tapped` with the item's `naming_id`, so `root` must be assigned before
 * `LoadDataTemplate` is called. Each call builds a new view tree.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;

namespace Voice.Views
{
	public partial class NamingRightPage : ContentPage
	{
		private sealed partial class NamingItemTemplate
		{
			/// <summary>
			/// Page that receives tap events. It is dereferenced at the start of
			/// `LoadDataTemplate`, so a null value throws there.
			/// </summary>
			internal NamingRightPage root;
			internal object LoadDataTemplate()
			{
				var tapGesture = new TapGestureRecognizer();
				// The handler is subscribed once per built item. It lives on the page, so one
				// method serves every row.
				tapGesture.Tapped += root.ForRecord_Tapped;
				// The bound `naming_id` becomes the CommandParameter, which reaches the handler
				// through TappedEventArgs.Parameter and identifies which entry was tapped.
				tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("naming_id"));

				// DownsampleToViewSize decodes the picture at the 60×60 request size rather than
				// its full resolution. Only `naming_type` values "1" to "4" match a trigger below,
				// so any other value leaves the image without a source.
				var image = new CachedImage
				{
					DownsampleToViewSize = true,
					Aspect = Aspect.AspectFill,
					HeightRequest = 60.0,
					WidthRequest = 60.0,
					VerticalOptions = LayoutOptions.StartAndExpand,
					Triggers =
					{
						new DataTrigger(typeof(CachedImage))
						{
							Binding = new Binding("naming_type"),
							Value = "1",
							Setters =
							{
								new Setter
								{
									Property = CachedImage.SourceProperty,
									Value = new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("Naming_Day01.png")
								}
							}
						},
						new DataTrigger(typeof(CachedImage))
						{
							Binding = new Binding("naming_type"),
							Value = "2",
							Setters =
							{
								new Setter
								{
									Property = CachedImage.SourceProperty,
									Value = new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("Naming_Week01.png")
								}
							}
						},
						new DataTrigger(typeof(CachedImage))
						{
							Binding = new Binding("naming_type"),
							Value = "3",
							Setters =
							{
								new Setter
								{
									Property = CachedImage.SourceProperty,
									Value = new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("Naming_Month01.png")
								}
							}
						},
						new DataTrigger(typeof(CachedImage))
						{
							Binding = new Binding("naming_type"),
							Value = "4",
							Setters =
							{
								new Setter
								{
									Property = CachedImage.SourceProperty,
									Value = new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("Naming_Year01.png")
								}
							}
						}
					}
				};
				// Rounds all four corners by 8 on the image as it is loaded.
				image.Transformations.Add(new CornersTransformation
				{
					CornersTransformType = CornerTransformType.AllRounded,
					BottomLeftCornerSize = 8.0,
					BottomRightCornerSize = 8.0,
					TopLeftCornerSize = 8.0,
					TopRightCornerSize = 8.0
				});

				// When a trigger is active, its setter replaces the plain nickname with a prefixed
				// one; for example, type "2" with nickname "abc" shows "周冠：abc".
				var leadUser = new Label
				{
					TextColor = new Color(0.0784313753247261, 0.0784313753247261, 0.0941176488995552, 1.0),
					FontSize = 14.0,
					Triggers =
					{
						new DataTrigger(typeof(Label))
						{
							Binding = new Binding("naming_type"),
							Value = "1",
							Setters =
							{
								new Setter
								{
									Property = Label.TextProperty,
									Value = new Binding("lead_user_nick_name", stringFormat: "日冠：{0}")
								}
							}
						},
						new DataTrigger(typeof(Label))
						{
							Binding = new Binding("naming_type"),
							Value = "2",
							Setters =
							{
								new Setter
								{
									Property = Label.TextProperty,
									Value = new Binding("lead_user_nick_name", stringFormat: "周冠：{0}")
								}
							}
						},
						new DataTrigger(typeof(Label))
						{
							Binding = new Binding("naming_type"),
							Value = "3",
							Setters =
							{
								new Setter
								{
									Property = Label.TextProperty,
									Value = new Binding("lead_user_nick_name", stringFormat: "月冠：{0}")
								}
							}
						},
						new DataTrigger(typeof(Label))
						{
							Binding = new Binding("naming_type"),
							Value = "4",
							Setters =
							{
								new Setter
								{
									Property = Label.TextProperty,
									Value = new Binding("lead_user_nick_name", stringFormat: "年冠：{0}")
								}
							}
						}
					}
				};
				// This local binding is the value shown when no trigger matches. Trigger setters
				// take precedence while active and restore this binding when deactivated.
				leadUser.SetBinding(Label.TextProperty, new Binding("lead_user_nick_name"));

				var leadUserRow = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Spacing = 0.0,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Children = { leadUser }
				};

				var endTime = new Label
				{
					Text = "竞价时间:",
					TextColor = new Color(0.37254902720451355, 0.37254902720451355, 0.41960784792900085, 1.0),
					FontSize = 12.0,
					VerticalTextAlignment = TextAlignment.Center
				};
				var endTimeValue = new Label
				{
					TextColor = new Color(0.2078431397676468, 0.6470588445663452, 0.9764705896377563, 1.0),
					FontSize = 12.0,
					VerticalTextAlignment = TextAlignment.Center
				};
				// The bound string is shown unformatted.
				endTimeValue.SetBinding(Label.TextProperty, new Binding("end_time_value"));

				var endTimeRow = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Spacing = 0.0,
					Children = { endTime, endTimeValue }
				};

				var money = new Label
				{
					Text = "当前出价:",
					TextColor = new Color(0.37254902720451355, 0.37254902720451355, 0.41960784792900085, 1.0),
					FontSize = 12.0,
					VerticalTextAlignment = TextAlignment.Center
				};
				var moneyValue = new Label
				{
					TextColor = new Color(0.886274516582489, 0.2666666805744171, 0.16862745583057404, 1.0),
					FontSize = 12.0,
					VerticalTextAlignment = TextAlignment.Center
				};
				// Appends the coin suffix; for example, lead_money 500 displays as "500币".
				moneyValue.SetBinding(Label.TextProperty, new Binding("lead_money", stringFormat: "{0}币"));

				var moneyRow = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Spacing = 0.0,
					Children = { money, moneyValue }
				};

				// The 8-unit left margin separates the text column from the image, since the
				// parent row uses zero spacing.
				var details = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.Center,
					Margin = new Thickness(8.0, 0.0, 0.0, 0.0),
					Children = { leadUserRow, endTimeRow, moneyRow }
				};

				// Image on the left, details on the right; Thickness(0, 10) gives 10 above and
				// below and nothing at the sides.
				var item = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Spacing = 0.0,
					Margin = new Thickness(0.0, 10.0),
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Children = { image, details }
				};
				// Attached to the outer row so a tap anywhere on the entry, image or text, fires
				// the handler.
				item.GestureRecognizers.Add(tapGesture);

				return item;
			}
		}
	}
}
