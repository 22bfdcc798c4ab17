/*
 * Builds, in code, the template cell for one row of an order list and returns it as a plain
 * object. Every binding resolves against the cell's BindingContext, so each row shows the fields
 * of its own order item. The top row shows two overlapping round images, names and count, pay
 * time, amount and status. A divider follows, then a footer with the time, order id and a strip of
 * action buttons. Data triggers choose which buttons show from the bound status fields, and some
 * buttons send their taps to handlers taken from root.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using FFImageLoading.Forms;

namespace Voice.ViewsWPF{
	public partial class OrderCenterCSPage : ContentPage {
		private sealed partial class aqs {
			internal object LoadDataTemplate() {
				var darkText = Color.FromHex ("#141418");
				var grayText = Color.FromHex ("#97979F");
				var lineColor = Color.FromHex ("#E7EAF0");
				var buttonGray = Color.FromHex ("#C9C9CE");
				var buttonBlue = Color.FromHex ("#2C9EFF");
				var buttonRed = Color.FromHex ("#E2442B");

				// Returns a trigger that sets IsVisible to true while the bound path equals value;
				// when the value stops matching, the setter is undone and the element goes back to
				// its own IsVisible, so callers must set that to false first.
				DataTrigger CreateVisibleTrigger (Type targetType, string path, string value)
				{
					var trigger = new DataTrigger (targetType) {
						Binding = new Binding (path, BindingMode.OneWay),
						Value = value
					};
					trigger.Setters.Add (new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
					return trigger;
				}

				// Builds an 80x24 pill-shaped button; a CornerRadius of 12 is half the height,
				// giving fully rounded ends, and the border and text share one colour.
				Frame CreateActionFrame (string text, Color color)
				{
					return new Frame () {
						HasShadow = false,
						Padding = new Thickness (0),
						HeightRequest = 24,
						WidthRequest = 80,
						CornerRadius = 12f,
						BorderColor = color,
						Margin = new Thickness (0, 8, 12, 0),
						Content = new Label () {
							Text = text,
							TextColor = color,
							FontSize = 12,
							VerticalTextAlignment = TextAlignment.Center,
							VerticalOptions = LayoutOptions.Center,
							HorizontalOptions = LayoutOptions.Center
						}
					};
				}

				// The tap recognizer's CommandParameter is bound to order_id, and Tapped passes it
				// in TappedEventArgs.Parameter, so a shared handler can tell which row's order was
				// tapped.
				void AddOrderTap (View view, EventHandler handler)
				{
					var tap = new TapGestureRecognizer ();
					tap.Tapped += handler;
					tap.SetBinding (TapGestureRecognizer.CommandParameterProperty, "order_id");
					view.GestureRecognizers.Add (tap);
				}

				// Clips a 60x60 image into a circle: CornerRadius 30 is half the side and
				// IsClippedToBounds cuts the corners; with AbsoluteLayoutFlags.None the bounds are
				// in device units, not proportions.
				Frame CreateRoundImage (string path, Rectangle bounds)
				{
					var image = new CachedImage () {
						HeightRequest = 60,
						WidthRequest = 60,
						Aspect = Aspect.AspectFit
					};
					image.SetBinding (CachedImage.SourceProperty, path);
					var frame = new Frame () {
						HasShadow = false,
						IsClippedToBounds = true,
						Padding = new Thickness (0),
						HeightRequest = 60,
						WidthRequest = 60,
						CornerRadius = 30f,
						Content = image
					};
					AbsoluteLayout.SetLayoutBounds (frame, bounds);
					AbsoluteLayout.SetLayoutFlags (frame, AbsoluteLayoutFlags.None);
					return frame;
				}

				var cell = new ViewCell ();

				var absoluteLayout = new AbsoluteLayout () {
					WidthRequest = 90,
					HeightRequest = 60,
					Margin = new Thickness (14, 16, 10, 12)
				};
				// The product icon sits at x=30 and the avatar, added later and so drawn on top,
				// at x=0; they overlap by 30 units, and 30 + 60 = 90 matches the layout's
				// WidthRequest.
				absoluteLayout.Children.Add (CreateRoundImage ("product_icon", new Rectangle (30, 0, 60, 60)));
				absoluteLayout.Children.Add (CreateRoundImage ("to_user_avatar_url", new Rectangle (0, 0, 60, 60)));

				var nickNameLabel = new Label () { TextColor = darkText, FontSize = 14, VerticalOptions = LayoutOptions.Center };
				nickNameLabel.SetBinding (Label.TextProperty, "to_user_nick_name");
				var dashLabel = new Label () { Text = "-", TextColor = darkText, FontSize = 14, VerticalOptions = LayoutOptions.Center };
				var productNameLabel = new Label () { TextColor = darkText, FontSize = 14, VerticalOptions = LayoutOptions.Center };
				productNameLabel.SetBinding (Label.TextProperty, "product_name");

				var productCountLabel = new Label () {
					Margin = new Thickness (0, 12, 0, 0),
					TextColor = grayText,
					FontSize = 12,
					VerticalTextAlignment = TextAlignment.Center,
					VerticalOptions = LayoutOptions.Center
				};
				// Only the number is bound here; the fixed unit caption after it sits in a
				// separate label in the same row.
				productCountLabel.SetBinding (Label.TextProperty, "product_count");

				var stackLayout = new StackLayout () {
					Spacing = 0,
					WidthRequest = 200,
					Margin = new Thickness (0, 24, 0, 0),
					Children = {
						new StackLayout () {
							Spacing = 0,
							Orientation = StackOrientation.Horizontal,
							Children = { nickNameLabel, dashLabel, productNameLabel }
						},
						new StackLayout () {
							Spacing = 0,
							Orientation = StackOrientation.Horizontal,
							Children = {
								productCountLabel,
								new Label () {
									Text = "局",
									Margin = new Thickness (0, 12, 0, 0),
									TextColor = grayText,
									FontSize = 12,
									VerticalTextAlignment = TextAlignment.Center,
									VerticalOptions = LayoutOptions.Center
								}
							}
						}
					}
				};

				// The fixed widths of the top-row columns (90 plus margins, 200, 130, 80 and 90)
				// are sized to fit inside the 616-wide card.
				var payTimeLabel = new Label () {
					TextColor = darkText,
					FontSize = 14,
					WidthRequest = 130,
					Margin = new Thickness (0, 24, 0, 0)
				};
				payTimeLabel.SetBinding (Label.TextProperty, "pay_time");

				var amountLabel = new Label () { TextColor = darkText, FontSize = 14, VerticalOptions = LayoutOptions.Center };
				amountLabel.SetBinding (Label.TextProperty, "amount");

				// The second label in this column is fixed text with a strikethrough and has no
				// binding, so it is the same in every row.
				var stackLayout1 = new StackLayout () {
					Spacing = 0,
					WidthRequest = 80,
					Margin = new Thickness (0, 24, 0, 0),
					Children = {
						amountLabel,
						new Label () {
							Text = "30币",
							TextDecorations = TextDecorations.Strikethrough,
							Margin = new Thickness (0, 12, 0, 0),
							TextColor = grayText,
							FontSize = 12,
							VerticalTextAlignment = TextAlignment.Center,
							VerticalOptions = LayoutOptions.Center
						}
					}
				};

				var statusLabel = new Label () {
					Margin = new Thickness (0, 24, 0, 0),
					TextColor = grayText,
					FontSize = 14,
					HorizontalOptions = LayoutOptions.EndAndExpand
				};
				statusLabel.SetBinding (Label.TextProperty, "status_name");

				var stackLayout2 = new StackLayout () {
					Spacing = 0,
					WidthRequest = 90,
					Children = { statusLabel }
				};

				var orderTimeLabel = new Label () {
					Margin = new Thickness (0, 12, 10, 0),
					TextColor = grayText,
					FontSize = 12,
					VerticalTextAlignment = TextAlignment.Center,
					VerticalOptions = LayoutOptions.Center
				};
				// Binds to pay_time, the same field as payTimeLabel, so the footer repeats that
				// value.
				orderTimeLabel.SetBinding (Label.TextProperty, "pay_time");

				var orderIdCaption = new Label () {
					Text = "订单号:",
					Margin = new Thickness (0, 12, 6, 0),
					TextColor = grayText,
					FontSize = 12,
					VerticalTextAlignment = TextAlignment.Center,
					VerticalOptions = LayoutOptions.Center
				};

				var orderIdLabel = new Label () {
					Margin = new Thickness (0, 12, 0, 0),
					TextColor = grayText,
					FontSize = 12,
					VerticalTextAlignment = TextAlignment.Center,
					VerticalOptions = LayoutOptions.Center
				};
				orderIdLabel.SetBinding (Label.TextProperty, "order_id_show");

				// Visible only when status_name is "PayComplete"; a second trigger on the inner
				// label swaps its text while status_comment is "0", and the frame's own text
				// returns once that no longer holds.
				var appraiseFrame = CreateActionFrame ("已评价", buttonGray);
				appraiseFrame.IsVisible = false;
				AddOrderTap (appraiseFrame, root.BtnBossAppraise_Clicked);
				appraiseFrame.Triggers.Add (CreateVisibleTrigger (typeof (Frame), "status_name", "PayComplete"));
				var appraiseTrigger = new DataTrigger (typeof (Label)) {
					Binding = new Binding ("status_comment", BindingMode.OneWay),
					Value = "0"
				};
				appraiseTrigger.Setters.Add (new Setter { Property = Label.TextProperty, Value = "待评价" });
				// Frame.Content is typed as View, which has a Triggers collection, so the label
				// trigger can be attached through it without a cast.
				appraiseFrame.Content.Triggers.Add (appraiseTrigger);

				var completeFrame = CreateActionFrame ("立即完成", buttonGray);
				completeFrame.IsVisible = false;
				AddOrderTap (completeFrame, root.BtnComplete_Clicked);
				// Shown only for the "PayConfirm" status, while the three buttons around it each
				// key on a different status value.
				completeFrame.Triggers.Add (CreateVisibleTrigger (typeof (Frame), "status_name", "PayConfirm"));

				var channelFrame = CreateActionFrame ("进入频道", buttonBlue);
				channelFrame.IsVisible = false;
				AddOrderTap (channelFrame, root.BtnRoom_Clicked);
				channelFrame.Triggers.Add (CreateVisibleTrigger (typeof (Frame), "status_name", "PayOngoing"));

				var payFrame = CreateActionFrame ("立即支付", buttonRed);
				payFrame.IsVisible = false;
				payFrame.HorizontalOptions = LayoutOptions.EndAndExpand;
				// This trigger reads the status field, not status_name, so its visibility is
				// independent of the other buttons. EndAndExpand on it affects placement within
				// the button strip.
				payFrame.Triggers.Add (CreateVisibleTrigger (typeof (Frame), "status", "0"));

				var cancelFrame = CreateActionFrame ("取消订单", buttonGray);
				cancelFrame.IsVisible = false;
				// Two triggers, so the frame shows when status_name matches either value; with
				// both false it stays hidden.
				cancelFrame.Triggers.Add (CreateVisibleTrigger (typeof (Frame), "status_name", "PayNoPay"));
				cancelFrame.Triggers.Add (CreateVisibleTrigger (typeof (Frame), "status_name", "PayWaitConfirm"));

				var btnBossDelete = new Image () {
					Source = ImageSource.FromFile ("Assets/order_del.png"),
					IsVisible = false,
					HeightRequest = 24,
					WidthRequest = 24,
					Margin = new Thickness (0, 8, 12, 0),
					Aspect = Aspect.AspectFill,
					VerticalOptions = LayoutOptions.Center
				};
				AddOrderTap (btnBossDelete, root.BtnBossDelete_Clicked);
				// The delete icon shows for both the "PayComplete" and "PayCancle" values of
				// status_name; the match is an exact string comparison, so the value must be
				// spelled as the data spells it.
				btnBossDelete.Triggers.Add (CreateVisibleTrigger (typeof (Image), "status_name", "PayComplete"));
				btnBossDelete.Triggers.Add (CreateVisibleTrigger (typeof (Image), "status_name", "PayCancle"));

				// Each cell gets its own name scope, so the name "btnBossDelete" can be registered
				// in every row without clashing and found with FindByName on that cell.
				var nameScope = new NameScope ();
				NameScope.SetNameScope (cell, nameScope);
				((INameScope)nameScope).RegisterName ("btnBossDelete", btnBossDelete);
				// StyleId is filled with the same name only if nothing set it, so a value set
				// earlier is kept.
				if (btnBossDelete.StyleId == null) {
					btnBossDelete.StyleId = "btnBossDelete";
				}

				// EndAndExpand pushes the whole button strip to the right end of the footer;
				// hidden buttons take no space, so the visible ones close up.
				var stackLayout3 = new StackLayout () {
					Spacing = 0,
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					Children = {
						appraiseFrame,
						completeFrame,
						channelFrame,
						payFrame,
						cancelFrame,
						btnBossDelete
					}
				};

				// The outer card has a fixed 616 width with clipping, so its 4-unit corner radius
				// also rounds the inner rows and the one-unit divider.
				cell.View = new StackLayout () {
					Spacing = 0,
					Children = {
						new Frame () {
							HasShadow = false,
							IsClippedToBounds = true,
							Padding = new Thickness (0),
							Margin = new Thickness (0, 8),
							CornerRadius = 4f,
							BorderColor = lineColor,
							BackgroundColor = Color.White,
							WidthRequest = 616,
							Content = new StackLayout () {
								Spacing = 0,
								WidthRequest = 616,
								Children = {
									new StackLayout () {
										Spacing = 0,
										Orientation = StackOrientation.Horizontal,
										HeightRequest = 80,
										Children = {
											absoluteLayout,
											stackLayout,
											payTimeLabel,
											stackLayout1,
											stackLayout2
										}
									},
									new BoxView () {
										HeightRequest = 1,
										WidthRequest = 616,
										BackgroundColor = lineColor
									},
									new StackLayout () {
										Spacing = 0,
										Margin = new Thickness (14, 0, 0, 0),
										Orientation = StackOrientation.Horizontal,
										VerticalOptions = LayoutOptions.Center,
										BackgroundColor = Color.Transparent,
										HeightRequest = 30,
										Children = {
											orderTimeLabel,
											orderIdCaption,
											orderIdLabel,
											stackLayout3
										}
									}
								}
							}
						}
					}
				};
				// The caller gets a fresh cell with its own controls, triggers and name scope each
				// time this runs; nothing is shared between rows.
				return cell;
			}
		}
	}
}
