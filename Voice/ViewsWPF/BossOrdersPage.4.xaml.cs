/*
 * Builds, in code, the view for one seat cell of the page's data template: an avatar with a frame
 * overlay and a coloured badge, above a row with mute and talking icons and the nickname. Most
 * elements bind to the cell's `user` item, but the talking icon binds back to the page's own
 * `BindingContext.Speakers` through the `stringToBool` converter. A hidden label holding the
 * seat's user id is passed as that converter's parameter. A tap on the cell goes to the page's
 * `TapGestureRecognizer_Tapped`, with the seat's user id as its command parameter.
 */
using FFImageLoading.Forms;
using System;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Forms = Xamarin.Forms;

namespace Voice.ViewsWPF
{
	public partial class BossOrdersPage : ContentPage
	{
		private sealed partial class aeh
		{
			/// <summary>
			/// Returns the root `StackLayout` as `object`, so it can serve as a `DataTemplate`
			/// factory. Every call builds a fresh element tree and name scope.
			/// </summary>
			internal object LoadDataTemplate()
			{
				// The converter is looked up in the page resources first and then in the
				// application resources. If neither has it, `stringToBool` stays null and the
				// bindings below run with no converter.
				object stringToBool;
				if (!root.Resources.TryGetValue("stringToBool", out stringToBool) && Application.Current != null)
				{
					Application.Current.Resources.TryGetValue("stringToBool", out stringToBool);
				}

				// This label is never shown. It exists to carry the seat's `user_id` into the
				// converter as its parameter.
				var labUserIDGod = new Label
				{
					StyleId = "labUserIDGod",
					IsVisible = false
				};
				labUserIDGod.SetBinding(Label.TextProperty, "user.user_id");

				// Builds a new `Binding` on each call, so the speaking and silent triggers each
				// get their own instance. `Source = root` reads `Speakers` from the page rather
				// than from the cell item. When the result is null, `TargetNullValue` yields "No",
				// which matches the silent trigger.
				Binding SpeakersBinding()
				{
					return new Binding("BindingContext.Speakers")
					{
						Source = root,
						Converter = (IValueConverter)stringToBool,
						ConverterParameter = labUserIDGod,
						TargetNullValue = "No"
					};
				}

				var all = new StackLayout
				{
					Spacing = 0,
					WidthRequest = 104,
					HeightRequest = 130,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center
				};
				// The name scope on the root lets the cell's named children be resolved by their
				// registered names inside this template instance.
				var nameScope = new NameScope();
				NameScope.SetNameScope(all, nameScope);
				((INameScope)nameScope).RegisterName("labUserIDGod", labUserIDGod);

				var tap = new TapGestureRecognizer();
				tap.Tapped += root.TapGestureRecognizer_Tapped;
				// The tap handler gets the seat's user id through `CommandParameter`, so it can
				// tell which seat was tapped.
				tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "user.user_id");
				all.GestureRecognizers.Add(tap);

				// Avatar area
				var avatarLayout = new AbsoluteLayout
				{
					HeightRequest = 80,
					HorizontalOptions = LayoutOptions.Center
				};
				avatarLayout.Children.Add(labUserIDGod);

				var avatarImage = new CachedImage
				{
					DownsampleToViewSize = true,
					Aspect = Aspect.AspectFill,
					HeightRequest = 60,
					WidthRequest = 60
				};
				avatarImage.SetBinding(CachedImage.SourceProperty, "user.avatar_url");

				var avatarFrame = new Frame
				{
					HasShadow = false,
					HeightRequest = 60,
					WidthRequest = 60,
					CornerRadius = 30,
					Padding = new Thickness(0),
					IsClippedToBounds = true,
					Content = avatarImage
				};
				// `PositionProportional` makes 0.5,0.5 mean centred, while 60x60 stays an absolute
				// size. The 74x74 head frame below is centred the same way, so it overhangs the
				// avatar by 7 on each side.
				AbsoluteLayout.SetLayoutBounds(avatarFrame, new Rectangle(0.5, 0.5, 60, 60));
				AbsoluteLayout.SetLayoutFlags(avatarFrame, AbsoluteLayoutFlags.PositionProportional);
				avatarLayout.Children.Add(avatarFrame);

				var headFrame = new CachedImage
				{
					BackgroundColor = Color.Transparent,
					DownsampleToViewSize = true,
					Aspect = Aspect.AspectFit
				};
				AbsoluteLayout.SetLayoutBounds(headFrame, new Rectangle(0.5, 0.5, 74, 74));
				AbsoluteLayout.SetLayoutFlags(headFrame, AbsoluteLayoutFlags.PositionProportional);
				headFrame.SetBinding(CachedImage.SourceProperty, "user.head_frame");
				// Hides the overlay when the `Length` read from its own `Source` equals "0".
				var noHeadFrameTrigger = new DataTrigger(typeof(CachedImage))
				{
					Binding = new Binding("Source.Length", source: RelativeBindingSource.Self),
					Value = "0"
				};
				noHeadFrameTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
				headFrame.Triggers.Add(noHeadFrameTrigger);
				avatarLayout.Children.Add(headFrame);

				var badgeLabel = new Label
				{
					Text = "备选",
					TextColor = Color.White,
					FontSize = 12,
					HorizontalTextAlignment = TextAlignment.Center,
					VerticalTextAlignment = TextAlignment.Center,
					VerticalOptions = LayoutOptions.Center
				};
				var badgeFrame = new Frame
				{
					HasShadow = false,
					WidthRequest = 32,
					HeightRequest = 20,
					CornerRadius = 10,
					Padding = new Thickness(0),
					VerticalOptions = LayoutOptions.Center,
					IsClippedToBounds = true
				};
				// Y = 1 with proportional positioning pins the 32x20 badge to the bottom centre of
				// the 80-high avatar area.
				AbsoluteLayout.SetLayoutBounds(badgeFrame, new Rectangle(0.5, 1, 32, 20));
				AbsoluteLayout.SetLayoutFlags(badgeFrame, AbsoluteLayoutFlags.PositionProportional);
				// A `sexuality` of "1" gives a blue badge and "0" a pink one. Any other value
				// leaves the frame's default background.
				var maleTrigger = new DataTrigger(typeof(Frame))
				{
					Binding = new Binding("user.sexuality"),
					Value = "1"
				};
				maleTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#68cfff") });
				badgeFrame.Triggers.Add(maleTrigger);
				var femaleTrigger = new DataTrigger(typeof(Frame))
				{
					Binding = new Binding("user.sexuality"),
					Value = "0"
				};
				femaleTrigger.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#ff6fac") });
				badgeFrame.Triggers.Add(femaleTrigger);
				badgeFrame.Content = badgeLabel;
				avatarLayout.Children.Add(badgeFrame);

				all.Children.Add(avatarLayout);

				// Name row
				var nameGrid = new Grid
				{
					RowSpacing = 0,
					ColumnSpacing = 0,
					HorizontalOptions = LayoutOptions.Center,
					Margin = new Thickness(0, 10, 0, 0),
					BackgroundColor = Color.Transparent,
					WidthRequest = 110,
					Padding = new Thickness(0)
				};
				nameGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
				// Columns of 12 + 86 + 12 add up to the grid's `WidthRequest` of 110. The middle
				// column matches the nickname's width of 86.
				nameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12) });
				nameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(86) });
				nameGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(12) });

				var muteIcon = new Image
				{
					StyleId = "muteIcon",
					Source = "Assets/lobby_jingyin.png",
					Aspect = Aspect.AspectFit,
					IsVisible = true,
					HeightRequest = 14,
					WidthRequest = 14,
					BackgroundColor = Color.Transparent,
					VerticalOptions = LayoutOptions.Start,
					Margin = new Thickness(0, 2, 0, 0)
				};
				((INameScope)nameScope).RegisterName("muteIcon", muteIcon);
				// The mute and talking icons share column 0 and overlap, so their triggers decide
				// which one is visible.
				Grid.SetRow(muteIcon, 0);
				Grid.SetColumn(muteIcon, 0);
				// `IsVisible` defaults to true, so an `audiomute_globa` of "0" hides the icon and
				// any value other than "0" or "1" leaves it shown.
				var unmutedTrigger = new DataTrigger(typeof(Image))
				{
					Binding = new Binding("user.audiomute_globa"),
					Value = "0"
				};
				unmutedTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
				muteIcon.Triggers.Add(unmutedTrigger);
				var mutedTrigger = new DataTrigger(typeof(Image))
				{
					Binding = new Binding("user.audiomute_globa"),
					Value = "1"
				};
				mutedTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
				muteIcon.Triggers.Add(mutedTrigger);
				// An empty seat, with `user_id` "0", hides the mute icon whatever its mute value.
				var emptySeatTrigger = new DataTrigger(typeof(Image))
				{
					Binding = new Binding("user.user_id"),
					Value = "0"
				};
				emptySeatTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
				muteIcon.Triggers.Add(emptySeatTrigger);
				nameGrid.Children.Add(muteIcon);

				// Hidden by default. It is shown only when the `Speakers` binding yields "Yes".
				var talkingIcon = new CachedImage
				{
					Source = "Assets/lobby_talking.png",
					Opacity = 1,
					Aspect = Aspect.AspectFit,
					IsVisible = false,
					HeightRequest = 14,
					WidthRequest = 14,
					BackgroundColor = Color.Transparent,
					VerticalOptions = LayoutOptions.Start,
					Margin = new Thickness(0, 2, 0, 0)
				};
				Grid.SetRow(talkingIcon, 0);
				Grid.SetColumn(talkingIcon, 0);
				var speakingTrigger = new DataTrigger(typeof(CachedImage))
				{
					Binding = SpeakersBinding(),
					Value = "Yes"
				};
				speakingTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
				talkingIcon.Triggers.Add(speakingTrigger);
				var silentTrigger = new DataTrigger(typeof(CachedImage))
				{
					Binding = SpeakersBinding(),
					Value = "No"
				};
				silentTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
				talkingIcon.Triggers.Add(silentTrigger);
				nameGrid.Children.Add(talkingIcon);

				var nickNameLabel = new Label
				{
					TextColor = Color.FromHex("#afafaf"),
					FontSize = 12,
					WidthRequest = 86,
					BackgroundColor = Color.Transparent,
					HorizontalTextAlignment = TextAlignment.Center,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Start
				};
				nickNameLabel.SetBinding(Label.TextProperty, "user.nick_name");
				Grid.SetRow(nickNameLabel, 0);
				Grid.SetColumn(nickNameLabel, 1);
				nameGrid.Children.Add(nickNameLabel);

				all.Children.Add(nameGrid);
				// The caller gets the root element, with the name scope and tap gesture attached.
				return all;
			}
		}
	}
}
