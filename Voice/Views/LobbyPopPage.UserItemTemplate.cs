/*
 * Builds in code the row view for one lobby user: a circular 36-point avatar, a nickname and a
 * right-aligned time label, bound to the item's avatar_url, nick_name and difftime, followed by
 * three action buttons. Each button starts blank, hidden or disabled, and a DataTrigger turns it
 * on. The up-mic and kick buttons react when the Text of root.entry is "3". The leave button
 * reacts when the converter result for user_id, with root.entryUserID as the parameter, equals
 * "Yes". Clicks go to handlers on root, and FindConverter looks converters up in the page
 * resources before the application's.
 */
using FFImageLoading;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace Voice.Views
{
	public partial class LobbyPopPage
	{
		private sealed partial class UserItemTemplate
		{
			/// <summary>
			/// Each call builds a fresh layout tree, so every row gets its own controls and
			/// bindings.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var itemLayout = new StackLayout
				{
					Spacing = 0,
					Orientation = StackOrientation.Horizontal,
					VerticalOptions = LayoutOptions.Center,
					Padding = new Thickness(0, 6)
				};

				var avatar = new CachedImage
				{
					IsVisible = true,
					BackgroundColor = Color.Transparent,
					HorizontalOptions = LayoutOptions.Center,
					DownsampleToViewSize = true,
					Aspect = Aspect.AspectFit,
					HeightRequest = 36,
					WidthRequest = 36,
					VerticalOptions = LayoutOptions.Center
				};
				avatar.SetBinding(CachedImage.SourceProperty, new Binding("avatar_url"));
				// The circle transformation crops the square source into a round avatar.
				avatar.Transformations.Add(new CircleTransformation());
				itemLayout.Children.Add(avatar);

				var nameLayout = new StackLayout
				{
					Spacing = 0,
					Orientation = StackOrientation.Horizontal,
					Margin = new Thickness(10, 0, 0, 0)
				};
				var nickName = new Label
				{
					HeightRequest = 36,
					VerticalTextAlignment = TextAlignment.Center,
					VerticalOptions = LayoutOptions.Center,
					FontSize = 14,
					TextColor = Color.FromHex("#333333")
				};
				nickName.SetBinding(Label.TextProperty, new Binding("nick_name"));
				nameLayout.Children.Add(nickName);
				itemLayout.Children.Add(nameLayout);

				// EndAndExpand claims the spare width, which pushes this label and the buttons
				// after it to the right edge.
				var diffTime = new Label
				{
					HeightRequest = 36,
					Margin = new Thickness(10, 0),
					VerticalTextAlignment = TextAlignment.Center,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.EndAndExpand,
					FontSize = 14,
					TextColor = Color.FromHex("#333333")
				};
				diffTime.SetBinding(Label.TextProperty, new Binding("difftime"));
				itemLayout.Children.Add(diffTime);

				//上下麦
				var btnBossUpMic = CreateActionButton("btnBossUpMic", "", true);
				btnBossUpMic.IsEnabled = false;
				// Binding "." passes the whole user item to the handler, while the other two
				// buttons pass only user_id.
				btnBossUpMic.SetBinding(Button.CommandParameterProperty, new Binding("."));
				btnBossUpMic.Clicked += root.btnBossUpMic_Clicked;
				// While root.entry.Text is anything but "3", the setters do not apply, so the
				// button stays visible but disabled, with no text and no border.
				var upMicTrigger = new DataTrigger(typeof(Button))
				{
					Binding = new Binding("Text", source: root.entry),
					Value = "3"
				};
				upMicTrigger.Setters.Add(new Setter { Property = VisualElement.IsEnabledProperty, Value = true });
				upMicTrigger.Setters.Add(new Setter { Property = Button.TextProperty, Value = "上麦" });
				upMicTrigger.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 1d });
				btnBossUpMic.Triggers.Add(upMicTrigger);
				itemLayout.Children.Add(btnBossUpMic);

				//离开
				var btnBossOut = CreateActionButton("btnBossOut", "", false);
				btnBossOut.IsEnabled = false;
				btnBossOut.SetBinding(Button.CommandParameterProperty, new Binding("user_id"));
				btnBossOut.Clicked += root.btnOutWait_Clicked;
				// TargetNullValue "No" makes a null binding result count as "No", so the button
				// stays hidden.
				var outTrigger = new DataTrigger(typeof(Button))
				{
					Binding = new Binding("user_id", converter: FindConverter("stringToBool"), converterParameter: root.entryUserID)
					{
						TargetNullValue = "No"
					},
					Value = "Yes"
				};
				outTrigger.Setters.Add(new Setter { Property = VisualElement.IsEnabledProperty, Value = true });
				outTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
				outTrigger.Setters.Add(new Setter { Property = Button.TextProperty, Value = "离开" });
				outTrigger.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 1d });
				btnBossOut.Triggers.Add(outTrigger);
				itemLayout.Children.Add(btnBossOut);

				//踢出
				var btnBossKick = CreateActionButton("btnBossKick", "踢出", false);
				btnBossKick.SetBinding(Button.CommandParameterProperty, new Binding("user_id"));
				btnBossKick.Clicked += root.btnOut_Clicked;
				var kickTrigger = new DataTrigger(typeof(Button))
				{
					Binding = new Binding("Text", source: root.entry),
					Value = "3"
				};
				kickTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
				btnBossKick.Triggers.Add(kickTrigger);
				itemLayout.Children.Add(btnBossKick);

				return itemLayout;
			}

			/// <summary>
			/// BorderWidth 0 leaves the outline off until a trigger sets it to 1, so an inactive
			/// button shows no frame.
			/// </summary>
			private static Button CreateActionButton(string name, string text, bool isVisible)
			{
				return new Button
				{
					StyleId = name,
					HeightRequest = 28,
					IsVisible = isVisible,
					Text = text,
					TextColor = Color.FromHex("#2C9EFF"),
					BackgroundColor = Color.Transparent,
					WidthRequest = 60,
					BorderColor = Color.FromHex("#2C9EFF"),
					BorderWidth = 0,
					VerticalOptions = LayoutOptions.Center,
					Padding = new Thickness(2, 0),
					CornerRadius = 15
				};
			}

			private IValueConverter FindConverter(string key)
			{
				object value;
				// The page's own resources are checked first, so a page entry overrides an
				// application entry with the same key.
				if (root.Resources != null && root.Resources.TryGetValue(key, out value))
					return value as IValueConverter;
				if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
					return value as IValueConverter;
				// With no match, the binding gets a null converter and compares the raw user_id
				// with "Yes".
				return null;
			}
		}
	}
}
