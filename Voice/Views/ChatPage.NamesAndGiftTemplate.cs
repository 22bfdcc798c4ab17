/*
 * Supplies two pieces of ChatPage: wiring its XAML-named elements into fields, and a template that
 * draws one tile per gift item. `__InitComponentRuntime` loads the page's XAML and then looks up
 * each named element by string into its matching field. `CreateGiftItemTemplate` builds a fresh
 * tile for each item, with an image, a name, a cost row and a selection outline. The outline's
 * visibility comes from the item's `IsChecked`. Taps go to `TapGestureRecognizer_Tapped` with the
 * tapped item as the command parameter. The static fields are shared by every ChatPage instance.
 */
#pragma warning disable 1591

using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Voice.Views {
	
	
	public partial class ChatPage : global::Xamarin.Forms.ContentPage {
		
		/// <summary>
		/// These fields are static, so their values are shared by every ChatPage and keep their
		/// values when a new page is created.
		/// </summary>
		private static int chaHeight = 0;
		/// <summary>
		/// It is public and not readonly, so any code can change this value for all pages at once.
		/// </summary>
		public static int VOICE_AUDIO_TIMEOUT_SECOND = 60;
		private static AnimationView Animation = null;
		/// <summary>
		/// Only one player is created, when the type is first used, and every page instance plays
		/// through it.
		/// </summary>
		private static global::Plugin.AudioRecorder.AudioPlayer player = new global::Plugin.AudioRecorder.AudioPlayer();
		private static int nowKeyboardHight = 0;
		private static int nowKeyboardHightOffset = 0;
		private static int nowContentHeight = 0;
		
		/// <summary>
		/// Every named-element field stays unset until this runs, so code that touches them must
		/// run after it. The XAML must be loaded first because the lookups search the name scope
		/// that loading creates.
		/// </summary>
		private void __InitComponentRuntime() {
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ChatPage));
			// Each lookup matches the x:Name in the XAML by exact string, so renaming an element
			// there means changing the string here too.
			this.localPage = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ContentPage>(this, "localPage");
			this.LocalChat = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "LocalChat");
			this.TopBar = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "TopBar");
			this.TopbarBack = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ImageButton>(this, "TopbarBack");
			this.TopBarTitle = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "TopBarTitle");
			this.CreateOrderBoss = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "CreateOrderBoss");
			this.CreateOrderGod = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "CreateOrderGod");
			this.scrollView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "scrollView");
			this.MessagesListView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Voice.Controls.ChatListView>(this, "MessagesListView");
			this.MessageControls = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "MessageControls");
			this.ChatEntry = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Voice.Controls.ChatEntryView>(this, "ChatEntry");
			this.btnSendMessage = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button>(this, "btnSendMessage");
			this.Emoji_Icon = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "Emoji_Icon");
			this.Gifts_Icon = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "Gifts_Icon");
			this.Voice_Icon = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "Voice_Icon");
			this.Phone_Icon = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "Phone_Icon");
			this.Image_Icon = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "Image_Icon");
			this.Zhan_Icon = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "Zhan_Icon");
			this.More_Icon = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "More_Icon");
			this.details = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "details");
			this.Voice_detail = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "Voice_detail");
			this.btn_Record = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Voice.Controls.ImageButtonWithActionCancelView>(this, "btn_Record");
			this.Image_detail = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "Image_detail");
			this.Phone_detail = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "Phone_detail");
			this.Gifts_detail = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "Gifts_detail");
			this.list = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.FlexLayout>(this, "list");
			this.Emoji_detail = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "Emoji_detail");
			this.emoji_custom_inter = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ScrollView>(this, "emoji_custom_inter");
			this.emoji_apple = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ScrollView>(this, "emoji_apple");
			this.emoji_custom = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ScrollView>(this, "emoji_custom");
			this.emoji_custom_bee = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ScrollView>(this, "emoji_custom_bee");
			this.Zhan_detail = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "Zhan_detail");
			this.numtext = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "numtext");
			this.More_detail = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "More_detail");
			this.slayout = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.AbsoluteLayout>(this, "slayout");
			this.layout = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Frame>(this, "layout");
			this.textnum = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Voice.MyEntry>(this, "textnum");
		}
		
		/// <summary>
		/// Supplies the item template for the gift list; each tile binds against a gift item
		/// exposing `ProductData` and `IsChecked`.
		/// </summary>
		private DataTemplate CreateGiftItemTemplate() {
			// The factory runs once for each tile created, so every tile gets its own views and
			// its own tap recognizer.
			return new DataTemplate(() => {
				var tile = new AbsoluteLayout {
					HorizontalOptions = LayoutOptions.Center,
					Margin = new Thickness(0),
					WidthRequest = 70,
					HeightRequest = 90
				};
				
				var tap = new TapGestureRecognizer();
				tap.Tapped += TapGestureRecognizer_Tapped;
				// The "." path binds the parameter to the whole item, so the tap handler receives
				// the tapped gift item rather than a single property.
				tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
				tile.GestureRecognizers.Add(tap);
				
				var content = new StackLayout {
					WidthRequest = 60,
					Padding = new Thickness(4),
					Spacing = 0,
					Orientation = StackOrientation.Vertical
				};
				// Only X and width are proportional: X 0.5 centres the stack, and width 1 spans
				// the full tile width (70 as requested). Y 0 and height 90 are absolute units that
				// match the tile's 90 height request.
				AbsoluteLayout.SetLayoutBounds(content, new Rectangle(0.5, 0, 1, 90));
				AbsoluteLayout.SetLayoutFlags(content, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
				
				var giftImage = new CachedImage {
					BackgroundColor = Color.Transparent,
					DownsampleToViewSize = true,
					Aspect = Aspect.AspectFill,
					HeightRequest = 40,
					WidthRequest = 40,
					ErrorPlaceholder = "FfimageError.png",
					LoadingPlaceholder = "FfimageLoading.png",
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Center
				};
				// The binding path reads through the item's `ProductData`. The error placeholder
				// image is shown if loading fails, and the loading placeholder is shown while the
				// image loads.
				giftImage.SetBinding(CachedImage.SourceProperty, "ProductData.product_img");
				content.Children.Add(giftImage);
				
				var nameLabel = new Label {
					FontSize = 14,
					TextColor = Color.FromRgb(20, 20, 24),
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalOptions = LayoutOptions.Center,
					HeightRequest = 20,
					Margin = new Thickness(0, 2)
				};
				// The name is bound the same way, from `ProductData.product_name`.
				nameLabel.SetBinding(Label.TextProperty, "ProductData.product_name");
				content.Children.Add(nameLabel);
				
				var costRow = new StackLayout {
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.Center,
					Spacing = 0,
					HeightRequest = 20
				};
				costRow.Children.Add(new Image {
					Source = "jbIcon.png",
					Aspect = Aspect.AspectFit,
					VerticalOptions = LayoutOptions.Center,
					WidthRequest = 14,
					HeightRequest = 14,
					Margin = new Thickness(0, 0, 4, 0)
				});
				
				var costLabel = new Label {
					VerticalOptions = LayoutOptions.Center,
					VerticalTextAlignment = TextAlignment.Center,
					FontSize = 14,
					TextColor = Color.FromRgb(241, 210, 57)
				};
				// The format drops trailing zeros and keeps at most two decimals: 12.50 shows
				// "12.5", 3 shows "3", and 1.239 shows "1.24".
				costLabel.SetBinding(Label.TextProperty, "ProductData.product_cost", stringFormat: "{0:0.##}");
				costRow.Children.Add(costLabel);
				content.Children.Add(costRow);
				tile.Children.Add(content);
				
				// The transparent button serves only as a rounded blue outline around the tile. It
				// is added after the content, so it is drawn on top of it.
				var selectionFrame = new Button {
					Padding = new Thickness(0),
					CornerRadius = 10,
					BackgroundColor = Color.Transparent,
					BorderWidth = 1,
					BorderColor = Color.FromRgb(44, 158, 255)
				};
				// The outline is visible only while the item's `IsChecked` is true, so toggling
				// that property on the item shows or hides the selection.
				selectionFrame.SetBinding(VisualElement.IsVisibleProperty, "IsChecked");
				// It uses the same bounds and flags as the content stack, so the outline covers
				// exactly the same area.
				AbsoluteLayout.SetLayoutBounds(selectionFrame, new Rectangle(0.5, 0, 1, 90));
				AbsoluteLayout.SetLayoutFlags(selectionFrame, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
				tile.Children.Add(selectionFrame);
				
				// The tile becomes the template's root view; its binding context is set to the
				// gift item it displays.
				return tile;
			});
		}
	}
}

#pragma warning restore 1591
