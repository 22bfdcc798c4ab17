/*
 * Builds the Xamarin.Forms view for one seat cell: a 56-unit-tall AbsoluteLayout at 0.4 opacity
 * that holds a round 40x40 avatar bound to avatar_url, with a badge frame pinned to its bottom
 * centre. Triggers on the bound item's role, sexuality, user_id, position and selected_position
 * set the badge's colour, size, placement and text. Tapping the cell calls root.SelectUsers with
 * the bound item as the command parameter. root must be assigned before LoadDataTemplate runs,
 * because the tap handler is wired through it.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Voice.ViewsWPF
{
	public partial class LobbyGiftsPopPage
	{
		private sealed partial class SeatCellTemplate
		{
			/// <summary>
			/// Owning page; its SelectUsers handler receives every tap on cells built here.
			/// </summary>
			internal LobbyGiftsPopPage root;

			/// <summary>
			/// Each call builds a fresh, unshared view tree whose bindings resolve against the
			/// cell's BindingContext.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var layout = new AbsoluteLayout
				{
					HeightRequest = 56d,
					HorizontalOptions = LayoutOptions.Center,
					Margin = new Thickness(0d, 0d, 10d, 0d),
					Opacity = 0.4,
					BackgroundColor = Color.Transparent
				};

				var tap = new TapGestureRecognizer();
				tap.Tapped += root.SelectUsers;
				// Binding "." passes the whole bound item, not one property, as the parameter.
				tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
				layout.GestureRecognizers.Add(tap);

				var avatarFrame = new Frame
				{
					HasShadow = false,
					HeightRequest = 40d,
					WidthRequest = 40d,
					CornerRadius = 20f,
					Padding = new Thickness(0d),
					IsClippedToBounds = true
				};
				// PositionProportional makes x and y fractions of the layout, so 0.5,0.5 centres
				// it, while 40x40 stays an absolute size.
				AbsoluteLayout.SetLayoutBounds(avatarFrame, new Rectangle(0.5, 0.5, 40d, 40d));
				AbsoluteLayout.SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.PositionProportional);

				var avatar = new CachedImage
				{
					DownsampleToViewSize = true,
					Aspect = Aspect.AspectFill,
					HeightRequest = 40d,
					WidthRequest = 40d
				};
				avatar.SetBinding(CachedImage.SourceProperty, "avatar_url");
				avatarFrame.Content = avatar;
				layout.Children.Add(avatarFrame);

				var badgeFrame = new Frame
				{
					HasShadow = false,
					IsVisible = true,
					WidthRequest = 34d,
					HeightRequest = 20d,
					CornerRadius = 10f,
					Padding = new Thickness(0d),
					VerticalOptions = LayoutOptions.Center,
					IsClippedToBounds = true
				};
				// y of 1 puts the 34x20 badge flush against the layout's bottom edge, horizontally
				// centred.
				AbsoluteLayout.SetLayoutBounds(badgeFrame, new Rectangle(0.5, 1d, 34d, 20d));
				AbsoluteLayout.SetLayoutFlags(badgeFrame, AbsoluteLayoutFlags.PositionProportional);

				// For role "3" the flags become None, so the bounds turn absolute: x 10, y 36,
				// 20x20, a circle (corner 10), whose bottom 36+20 meets the 56 height.
				badgeFrame.Triggers.Add(CreateDataTrigger(typeof(Frame), "role", "3",
					new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#f7383f") },
					new Setter { Property = AbsoluteLayout.LayoutFlagsProperty, Value = AbsoluteLayoutFlags.None },
					new Setter { Property = VisualElement.WidthRequestProperty, Value = 20d },
					new Setter { Property = AbsoluteLayout.LayoutBoundsProperty, Value = new Rectangle(10d, 36d, 20d, 20d) }));
				// These colour triggers can overlap with the role triggers; role "3" and sexuality
				// "0" both set BackgroundColor.
				badgeFrame.Triggers.Add(CreateDataTrigger(typeof(Frame), "sexuality", "0",
					new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#ff6fac") }));
				badgeFrame.Triggers.Add(CreateDataTrigger(typeof(Frame), "sexuality", "1",
					new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#68cfff") }));
				badgeFrame.Triggers.Add(CreateDataTrigger(typeof(Frame), "role", "1",
					new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#2C9EFF") }));
				badgeFrame.Triggers.Add(CreateDataTrigger(typeof(Frame), "role", "2",
					new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#f19a04") }));

				// Stays hidden and empty unless one of the triggers below matches.
				var badgeLabel = new Label
				{
					Text = "",
					IsVisible = false,
					TextColor = Color.White,
					FontSize = 11d,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center
				};

				badgeLabel.Triggers.Add(CreateDataTrigger(typeof(Label), "user_id", "-1",
					new Setter { Property = Label.TextProperty, Value = "全麦" },
					new Setter { Property = VisualElement.IsVisibleProperty, Value = true }));
				badgeLabel.Triggers.Add(CreateDataTrigger(typeof(Label), "role", "1",
					new Setter { Property = Label.TextProperty, Value = "主持" },
					new Setter { Property = VisualElement.IsVisibleProperty, Value = true }));
				badgeLabel.Triggers.Add(CreateDataTrigger(typeof(Label), "role", "2",
					new Setter { Property = Label.TextProperty, Value = "老板" },
					new Setter { Property = VisualElement.IsVisibleProperty, Value = true }));

				// Both conditions must hold: role "3" and position "0".
				var standbyTrigger = new MultiTrigger(typeof(Label));
				standbyTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("role"), Value = "3" });
				standbyTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("position"), Value = "0" });
				standbyTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "备选" });
				standbyTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
				badgeLabel.Triggers.Add(standbyTrigger);

				var positionTrigger = new MultiTrigger(typeof(Label));
				positionTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("role"), Value = "3" });
				positionTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("selected_position"), Value = "0" });
				// The setter's value is a Binding, so the label shows the item's live position
				// rather than fixed text.
				positionTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = new Binding("position") });
				positionTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
				badgeLabel.Triggers.Add(positionTrigger);

				badgeFrame.Content = badgeLabel;
				layout.Children.Add(badgeFrame);
				return layout;
			}

			/// <summary>
			/// Binds path against the element's BindingContext and adds the setters in the order
			/// given, so a trigger may carry one setter or several.
			/// </summary>
			private static DataTrigger CreateDataTrigger(System.Type targetType, string path, string value, params Setter[] setters)
			{
				var trigger = new DataTrigger(targetType)
				{
					Binding = new Binding(path),
					Value = value
				};
				foreach (var setter in setters)
				{
					trigger.Setters.Add(setter);
				}
				return trigger;
			}
		}
	}
}
