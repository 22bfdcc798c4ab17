/*
 * Builds, in code, the row that a list on the order-confirmation page shows for each person.
 * LoadDataTemplate assembles a swipeable cell from the fields of whatever item the row is bound
 * to. Those fields are an avatar URL, a nickname, birthdate, sexuality, VIP level, price, unit and
 * user id. Data triggers switch colours, icons and visibility as those values change. A delete
 * swipe action hands the row's user_id to root's OnDelete handler, and the price label is
 * registered by name so other code can find it inside a cell.
 */
namespace Voice.Views
{
	using DLToolkit.Forms.Controls;
	using FFImageLoading.Forms;
	using System;
	using System.Net.Http;
	using Voice.Helpers;
	using Xamarin.Forms;
	using Xamarin.Forms.Internals;
	using Xamarin.Forms.Xaml;

	public partial class ConfirmAnOrderPage : ContentPage
	{
		private sealed partial class OrderItemTemplate
		{
			/// <summary>
			/// Each call builds a completely new view tree and ViewCell, so no view is shared
			/// between rows. The return type is object so the method can serve as a template
			/// factory; all bindings resolve against the binding context the list gives the cell.
			/// </summary>
			internal object LoadDataTemplate()
			{
				// The one swipe action; it is wired below, before the row content exists, because
				// it takes nothing from the layout.
				SwipeItem deleteItem = new SwipeItem
				{
					Text = "删除",
					BackgroundColor = Color.LightGreen
				};
				// The handler sees only the MenuItem, so the row's identity must come from the
				// CommandParameter bound on the next line.
				deleteItem.Invoked += root.OnDelete;
				// Binds CommandParameter to the item's user_id, so OnDelete can tell which person
				// was swiped without reaching into the list.
				deleteItem.SetBinding(MenuItem.CommandParameterProperty, "user_id");

				// Caches downloaded avatars for two days; the TimeSpan arguments are days, hours,
				// minutes, seconds, giving 2, 0, 0, 0.
				UriImageSource avatarSource = new UriImageSource
				{
					CacheValidity = new TimeSpan(2, 0, 0, 0),
					CachingEnabled = true
				};
				// The URI comes only from the bound item, so the source has no image until the
				// row's binding context is set.
				avatarSource.SetBinding(UriImageSource.UriProperty, "avatar_url");

				// A 60 by 60 frame with corner radius 10 and clipping on rounds the corners of the
				// image inside it; without IsClippedToBounds the picture would draw square over
				// the corners.
				Frame avatarFrame = new Frame
				{
					HasShadow = false,
					Padding = 0.0,
					IsClippedToBounds = true,
					CornerRadius = 10f,
					VerticalOptions = LayoutOptions.Center,
					HeightRequest = 60.0,
					WidthRequest = 60.0,
					Content = new CachedImage
					{
						BackgroundColor = Color.Transparent,
						VerticalOptions = LayoutOptions.Center,
						Aspect = Aspect.AspectFill,
						HeightRequest = 60.0,
						WidthRequest = 60.0,
						Source = avatarSource
					}
				};

				Label nickNameLabel = new Label
				{
					FontSize = 14,
					TextColor = Color.Black,
					Margin = 1.0,
					HeightRequest = 20.0,
					VerticalOptions = LayoutOptions.Center,
					VerticalTextAlignment = TextAlignment.Center
				};
				// Nickname line, the first of three 20-unit rows in the info column.
				nickNameLabel.SetBinding(Label.TextProperty, "nick_name");

				// White text placed inside the coloured badge built next; it shows the bound
				// birthdate value as given, with no formatting.
				Label ageLabel = new Label
				{
					FontSize = 11,
					TextColor = Color.White,
					HorizontalOptions = LayoutOptions.Start,
					HorizontalTextAlignment = TextAlignment.Start,
					VerticalOptions = LayoutOptions.Center,
					VerticalTextAlignment = TextAlignment.Center
				};
				// The text is the birthdate field as is; any conversion to an age has to happen in
				// the bound data.
				ageLabel.SetBinding(Label.TextProperty, "birthdate");

				// Badge whose background comes only from triggers: sexuality "0" and "1" each set
				// a colour. Any other value leaves the frame's default background, under white
				// text.
				Frame genderFrame = new Frame
				{
					HasShadow = false,
					IsClippedToBounds = true,
					Padding = new Thickness(6.0, 0.0),
					Margin = new Thickness(0.0, 0.0, 4.0, 0.0),
					VerticalOptions = LayoutOptions.Center,
					CornerRadius = 8f,
					HeightRequest = 16.0,
					Triggers =
					{
						new DataTrigger(typeof(Frame))
						{
							// Trigger values are the strings "0" and "1", so the bound sexuality
							// value must match those strings for either setter to apply.
							Binding = new Binding("sexuality"),
							Value = "0",
							Setters =
							{
								new Setter
								{
									Property = VisualElement.BackgroundColorProperty,
									Value = Color.FromHex("#FF78CB")
								}
							}
						},
						new DataTrigger(typeof(Frame))
						{
							Binding = new Binding("sexuality"),
							Value = "1",
							Setters =
							{
								new Setter
								{
									Property = VisualElement.BackgroundColorProperty,
									Value = Color.FromHex("#68CFFF")
								}
							}
						}
					},
					Content = new StackLayout
					{
						Spacing = 0.0,
						Orientation = StackOrientation.Horizontal,
						Children =
						{
							new Image
							{
								// The default source is sexWIcon.png. Because of that, every
								// sexuality value other than "1" shows that icon, and the "0"
								// trigger only restates the default.
								BackgroundColor = Color.Transparent,
								Source = ImageSource.FromFile("sexWIcon.png"),
								VerticalOptions = LayoutOptions.Center,
								WidthRequest = 10.0,
								HeightRequest = 10.0,
								Aspect = Aspect.AspectFit,
								Triggers =
								{
									new DataTrigger(typeof(Image))
									{
										Binding = new Binding("sexuality"),
										Value = "0",
										Setters =
										{
											new Setter
											{
												Property = Image.SourceProperty,
												Value = ImageSource.FromFile("sexWIcon.png")
											}
										}
									},
									new DataTrigger(typeof(Image))
									{
										Binding = new Binding("sexuality"),
										Value = "1",
										Setters =
										{
											new Setter
											{
												// For "1" the icon switches to sexMIcon.png; when
												// the trigger stops matching, the source reverts to
												// the default.
												Property = Image.SourceProperty,
												Value = ImageSource.FromFile("sexMIcon.png")
											}
										}
									}
								}
							},
							ageLabel
						}
					}
				};

				// VIP badge with no default Source. Each level from "1" to "19" maps to V1.png
				// through V19.png by trigger, "0" hides the image, and any other value leaves it
				// visible but empty.
				Image vipImage = new Image
				{
					HeightRequest = 17.0,
					WidthRequest = 33.0,
					Aspect = Aspect.AspectFill,
					VerticalOptions = LayoutOptions.Center,
					Margin = new Thickness(0.0, 0.0, 4.0, 0.0),
					Triggers =
					{
						new DataTrigger(typeof(Image))
						{
							Binding = new Binding("vip_level"),
							Value = "0",
							Setters =
							{
								new Setter
								{
									// Hiding on level "0" removes the badge from the horizontal
									// row, so the gender badge stands alone.
									Property = VisualElement.IsVisibleProperty,
									Value = false
								}
							}
						},
						new DataTrigger(typeof(Image))
						{
							Binding = new Binding("vip_level"),
							Value = "1",
							Setters =
							{
								new Setter
								{
									Property = Image.SourceProperty,
									Value = ImageSource.FromFile("V1.png")
								}
							}
						},
						new DataTrigger(typeof(Image))
						{
							Binding = new Binding("vip_level"),
							Value = "2",
							Setters =
							{
								new Setter
								{
									Property = Image.SourceProperty,
									Value = ImageSource.FromFile("V2.png")
								}
							}
						},
						new DataTrigger(typeof(Image))
						{
							Binding = new Binding("vip_level"),
							Value = "3",
							Setters =
							{
								new Setter
								{
									Property = Image.SourceProperty,
									Value = ImageSource.FromFile("V3.png")
								}
							}
						},
						new DataTrigger(typeof(Image))
						{
							Binding = new Binding("vip_level"),
							Value = "4",
							Setters =
							{
								new Setter
								{
									Property = Image.SourceProperty,
									Value = ImageSource.FromFile("V4.png")
								}
							}
						},
						new DataTrigger(typeof(Image))
						{
							Binding = new Binding("vip_level"),
							Value = "5",
							Setters =
							{
								new Setter
								{
									Property = Image.SourceProperty,
									Value = ImageSource.FromFile("V5.png")
								}
							}
						},
						new DataTrigger(typeof(Image))
						{
							Binding = new Binding("vip_level"),
							Value = "6",
							Setters =
							{
								new Setter
								{
									Property = Image.SourceProperty,
									Value = ImageSource.FromFile("V6.png")
								}
							}
						},
						new DataTrigger(typeof(Image))
						{
							Binding = new Binding("vip_level"),
							Value = "7",
							Setters =
							{
								new Setter
								{
									Property = Image.SourceProperty,
									Value = ImageSource.FromFile("V7.png")
								}
							}
						},
						new DataTrigger(typeof(Image))
						{
							Binding = new Binding("vip_level"),
							Value = "8",
							Setters =
							{
								new Setter
								{
									Property = Image.SourceProperty,
									Value = ImageSource.FromFile("V8.png")
								}
							}
						},
						new DataTrigger(typeof(Image))
						{
							Binding = new Binding("vip_level"),
							Value = "9",
							Setters =
							{
								new Setter
								{
									Property = Image.SourceProperty,
									Value = ImageSource.FromFile("V9.png")
								}
							}
						},
						new DataTrigger(typeof(Image))
						{
							Binding = new Binding("vip_level"),
							Value = "10",
							Setters =
							{
								new Setter
								{
									Property = Image.SourceProperty,
									Value = ImageSource.FromFile("V10.png")
								}
							}
						},
						new DataTrigger(typeof(Image))
						{
							Binding = new Binding("vip_level"),
							Value = "11",
							Setters =
							{
								new Setter
								{
									Property = Image.SourceProperty,
									Value = ImageSource.FromFile("V11.png")
								}
							}
						},
						new DataTrigger(typeof(Image))
						{
							Binding = new Binding("vip_level"),
							Value = "12",
							Setters =
							{
								new Setter
								{
									Property = Image.SourceProperty,
									Value = ImageSource.FromFile("V12.png")
								}
							}
						},
						new DataTrigger(typeof(Image))
						{
							Binding = new Binding("vip_level"),
							Value = "13",
							Setters =
							{
								new Setter
								{
									Property = Image.SourceProperty,
									Value = ImageSource.FromFile("V13.png")
								}
							}
						},
						new DataTrigger(typeof(Image))
						{
							Binding = new Binding("vip_level"),
							Value = "14",
							Setters =
							{
								new Setter
								{
									Property = Image.SourceProperty,
									Value = ImageSource.FromFile("V14.png")
								}
							}
						},
						new DataTrigger(typeof(Image))
						{
							Binding = new Binding("vip_level"),
							Value = "15",
							Setters =
							{
								new Setter
								{
									Property = Image.SourceProperty,
									Value = ImageSource.FromFile("V15.png")
								}
							}
						},
						new DataTrigger(typeof(Image))
						{
							Binding = new Binding("vip_level"),
							Value = "16",
							Setters =
							{
								new Setter
								{
									Property = Image.SourceProperty,
									Value = ImageSource.FromFile("V16.png")
								}
							}
						},
						new DataTrigger(typeof(Image))
						{
							Binding = new Binding("vip_level"),
							Value = "17",
							Setters =
							{
								new Setter
								{
									Property = Image.SourceProperty,
									Value = ImageSource.FromFile("V17.png")
								}
							}
						},
						new DataTrigger(typeof(Image))
						{
							Binding = new Binding("vip_level"),
							Value = "18",
							Setters =
							{
								new Setter
								{
									Property = Image.SourceProperty,
									Value = ImageSource.FromFile("V18.png")
								}
							}
						},
						new DataTrigger(typeof(Image))
						{
							Binding = new Binding("vip_level"),
							Value = "19",
							Setters =
							{
								new Setter
								{
									Property = Image.SourceProperty,
									Value = ImageSource.FromFile("V19.png")
								}
							}
						}
					}
				};

				// StyleId and the name registered at the end of the method both use "unitPrice",
				// so the label can be found by either.
				Label unitPriceLabel = new Label
				{
					StyleId = "unitPrice",
					FontSize = 12,
					TextColor = new Color(0.88627451658248901, 0.26666668057441711, 0.16862745583057404, 1.0),
					FontAttributes = FontAttributes.Italic,
					VerticalOptions = LayoutOptions.Center
				};
				// hobby_price is shown exactly as bound; any currency text comes from the unit
				// label's format.
				unitPriceLabel.SetBinding(Label.TextProperty, "hobby_price");

				Label unitLabel = new Label
				{
					FontSize = 12,
					TextColor = new Color(0.88627451658248901, 0.26666668057441711, 0.16862745583057404, 1.0),
					FontAttributes = FontAttributes.Italic,
					VerticalOptions = LayoutOptions.Center
				};
				// The format puts the bound hobby_unit after a fixed prefix; a unit value "h"
				// renders as that prefix followed by "h".
				unitLabel.SetBinding(Label.TextProperty, new Binding("hobby_unit", stringFormat: "币{0}"));

				// Static arrow with no binding. EndAndExpand pushes it to the right edge of the
				// row, and the 10-unit left margin keeps it off the info column.
				Label arrowLabel = new Label();
				arrowLabel.Text = "〉";
				arrowLabel.FontSize = 14;
				arrowLabel.TextColor = new Color(0.4745098054409027, 0.4745098054409027, 0.49803921580314636, 1.0);
				arrowLabel.Margin = new Thickness(10.0, 0.0, 0.0, 0.0);
				arrowLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
				arrowLabel.VerticalOptions = LayoutOptions.Center;

				// Height 60 holds three rows of 20 and matches the 60-unit avatar, so text and
				// picture line up vertically.
				StackLayout infoLayout = new StackLayout
				{
					Spacing = 0.0,
					HeightRequest = 60.0,
					VerticalOptions = LayoutOptions.Center,
					Children =
					{
						nickNameLabel,
						new StackLayout
						{
							HeightRequest = 20.0,
							Orientation = StackOrientation.Horizontal,
							Spacing = 0.0,
							VerticalOptions = LayoutOptions.Center,
							Children =
							{
								genderFrame,
								vipImage
							}
						},
						new StackLayout
						{
							Spacing = 0.0,
							Orientation = StackOrientation.Horizontal,
							VerticalOptions = LayoutOptions.Center,
							HeightRequest = 20.0,
							Children =
							{
								unitPriceLabel,
								unitLabel
							}
						}
					}
				};

				// The white background and 6-unit top margin let the transparent list behind show
				// through as a gap between rows; 10 units of horizontal padding inset the content.
				StackLayout rowLayout = new StackLayout
				{
					BackgroundColor = Color.White,
					Margin = new Thickness(0.0, 6.0, 0.0, 0.0),
					Padding = new Thickness(10.0, 0.0),
					Orientation = StackOrientation.Horizontal,
					Children =
					{
						avatarFrame,
						infoLayout,
						arrowLabel
					}
				};

				// A transparent swipe view lets the row's own white background, and the gap above
				// it, show unchanged.
				SwipeView swipeView = new SwipeView();
				swipeView.BackgroundColor = Color.Transparent;
				SwipeItems swipeItems = new SwipeItems();
				swipeItems.Add(deleteItem);
				// Only RightItems are set, so the delete action appears from the right edge and no
				// action exists on the other side.
				swipeView.RightItems = swipeItems;
				swipeView.Content = rowLayout;

				// The list needs a Cell, so the swipe view is wrapped in a ViewCell as its root
				// view.
				ViewCell cell = new ViewCell
				{
					View = swipeView
				};
				// A fresh name scope per cell keeps each row's "unitPrice" name separate; one
				// scope shared across rows would register the same name more than once.
				NameScope nameScope = new NameScope();
				NameScope.SetNameScope(cell, nameScope);
				((INameScope)nameScope).RegisterName("unitPrice", unitPriceLabel);
				// The cell carries no binding context of its own here; the list supplies one item
				// to each cell it creates.
				return cell;
			}
		}
	}
}
