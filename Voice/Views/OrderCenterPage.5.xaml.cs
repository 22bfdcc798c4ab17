/*
 * Builds, in code, the list cell for one order: a padded gray grid holding a white rounded card
 * with a status line, an avatar, buyer and product details, the order number, an income amount and
 * a row of action buttons. LoadDataTemplate assembles the tree and returns it as a ViewCell, and
 * each row's values come from bindings on the cell's binding context, such as to_user_nick_name,
 * amount and order_id. The status_name property drives most of the visible state: DataTriggers
 * made by StatusTrigger and VisibleWhen set the status text and color, and show the countdown and
 * buttons only for matching statuses. Button clicks and avatar taps go to handlers on root, which
 * receive the row's order_id or user_id through CommandParameter.
 */
namespace Voice.Views
{
	using System;
	using FFImageLoading.Forms;
	using Xamarin.Forms;
	using Xamarin.Forms.Internals;
	using Xamarin.Forms.Xaml;

	public partial class OrderCenterPage : ContentPage
	{
		private sealed partial class vw
		{
			/// <summary>
			/// Each call builds a fresh cell with its own triggers, handlers and name scope, so no
			/// view is shared between rows; the ViewCell is returned typed as object.
			/// </summary>
			internal object LoadDataTemplate ()
			{
				var textGray = Color.FromHex ("#5F5F6B");
				var amountRed = Color.FromHex ("#E2442B");

				var column = new ColumnDefinition ();
				var row = new RowDefinition ();
				var cell = new ViewCell ();
				var grid = new Grid ();
				var card = new Frame ();
				var content = new StackLayout ();

				// All three buttons start hidden (see ActionButton) and are shown later only by
				// status triggers; their Clicked handlers are taken from root on every call, so
				// root must already be non-null here.
				var rejectButton = ActionButton ("拒绝接单", root.btnGodCancel_Clicked);
				var completeButton = ActionButton ("服务完成", root.btnGodComplete_Clicked);
				var confirmButton = ActionButton ("立即接单", root.btnConfirm_Clicked);

				// The name scope is attached to this cell, so names resolve per row. Only
				// completeButton and confirmButton are registered, and rejectButton gets no name.
				// StyleId takes the same name only when nothing has set it already.
				var nameScope = new NameScope ();
				NameScope.SetNameScope (cell, nameScope);
				((INameScope)nameScope).RegisterName ("btnGodComplete", completeButton);
				if (completeButton.StyleId == null) {
					completeButton.StyleId = "btnGodComplete";
				}
				((INameScope)nameScope).RegisterName ("btnConfirm", confirmButton);
				if (confirmButton.StyleId == null) {
					confirmButton.StyleId = "btnConfirm";
				}

				grid.HorizontalOptions = LayoutOptions.FillAndExpand;
				grid.VerticalOptions = LayoutOptions.FillAndExpand;
				grid.BackgroundColor = Color.FromHex ("#F5F6FA");
				grid.Padding = new Thickness (10, 0, 10, 10);
				// "*" gives the single column the full width, and "Auto" sizes the single row to
				// the card's height.
				column.Width = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("*");
				grid.ColumnDefinitions.Add (column);
				row.Height = (GridLength)new GridLengthTypeConverter ().ConvertFromInvariantString ("Auto");
				grid.RowDefinitions.Add (row);

				card.HasShadow = false;
				card.Padding = new Thickness (0);
				Grid.SetColumn (card, 0);
				Grid.SetRow (card, 0);
				// Clipping together with the 6-unit corner radius keeps child views inside the
				// card's rounded corners.
				card.IsClippedToBounds = true;
				card.CornerRadius = 6f;
				card.BackgroundColor = Color.White;
				card.VerticalOptions = LayoutOptions.Center;
				card.HorizontalOptions = LayoutOptions.FillAndExpand;

				content.Padding = new Thickness (10, 6, 10, 0);
				content.BackgroundColor = Color.White;
				content.Spacing = 0;
				content.Margin = new Thickness (0, 0, 0, 6);

				// The text starts empty, so a status_name that matches none of the triggers below
				// leaves the label blank. While its status holds, each trigger replaces both the
				// text and the color, and the defaults return when it no longer does.
				var statusLabel = new Label {
					Text = "",
					FontSize = 16,
					TextColor = Color.FromHex ("#30daff")
				};
				// Statuses that share a color still need separate triggers, because each one sets
				// its own translated text. For example, PayOngoing and PayServiceDone use the same
				// color but show different text.
				statusLabel.Triggers.Add (StatusTrigger ("PayNoPay", "#30daff"));
				statusLabel.Triggers.Add (StatusTrigger ("PayComplete", "#30daff"));
				statusLabel.Triggers.Add (StatusTrigger ("PayOngoing", "#f9a342"));
				statusLabel.Triggers.Add (StatusTrigger ("PayWaitConfirm", "#53ce09"));
				statusLabel.Triggers.Add (StatusTrigger ("PayCancle", "#97979f"));
				statusLabel.Triggers.Add (StatusTrigger ("PayConfirm", "#2C9EFF"));
				statusLabel.Triggers.Add (StatusTrigger ("PayRefunding", "#2C9EFF"));
				statusLabel.Triggers.Add (StatusTrigger ("PayRefunded", "#2C9EFF"));
				statusLabel.Triggers.Add (StatusTrigger ("PayLock", "#2C9EFF"));
				statusLabel.Triggers.Add (StatusTrigger ("PayServiceDone", "#f9a342"));
				content.Children.Add (statusLabel);

				var infoRow = new StackLayout {
					Orientation = StackOrientation.Horizontal,
					Margin = new Thickness (0, 6, 0, 10),
					Spacing = 0
				};

				var avatarFrame = new Frame {
					HasShadow = false,
					IsClippedToBounds = true,
					Padding = new Thickness (0),
					WidthRequest = 56,
					HeightRequest = 56,
					Margin = new Thickness (0, 0, 6, 0),
					CornerRadius = 6f,
					VerticalOptions = LayoutOptions.Center
				};
				// The recognizer takes the cell's binding context, so its CommandParameter carries
				// that row's user_id to root.Avatar_Tapped.
				var avatarTap = new TapGestureRecognizer ();
				avatarTap.Tapped += root.Avatar_Tapped;
				avatarTap.SetBinding (TapGestureRecognizer.CommandParameterProperty, "user_id");
				avatarFrame.GestureRecognizers.Add (avatarTap);
				// Avatar images stay cached for ten days. The URI is bound to to_user_avatar_url,
				// and this source is passed to the CachedImage.
				var avatarSource = new UriImageSource {
					CacheValidity = TimeSpan.FromDays (10),
					CachingEnabled = true
				};
				avatarSource.SetBinding (UriImageSource.UriProperty, "to_user_avatar_url");
				var avatarImage = new CachedImage {
					WidthRequest = 56,
					HeightRequest = 56,
					Aspect = Aspect.AspectFill,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Center,
					Source = avatarSource
				};
				avatarFrame.Content = avatarImage;
				infoRow.Children.Add (avatarFrame);

				var details = new StackLayout {
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Spacing = 0
				};

				// The header and product rows use a fixed height of 20. Because payTimeLabel uses
				// EndAndExpand, it takes the leftover width and sits at the right edge, opposite
				// the nickname.
				var headerRow = new StackLayout {
					Orientation = StackOrientation.Horizontal,
					VerticalOptions = LayoutOptions.Start,
					Spacing = 0,
					HeightRequest = 20
				};
				var nickNameLabel = new Label {
					TextColor = Color.FromHex ("#141418"),
					FontSize = 14,
					FontAttributes = FontAttributes.Bold,
					VerticalTextAlignment = TextAlignment.Start
				};
				nickNameLabel.SetBinding (Label.TextProperty, "to_user_nick_name");
				headerRow.Children.Add (nickNameLabel);
				var payTimeLabel = new Label {
					TextColor = textGray,
					FontSize = 12,
					VerticalTextAlignment = TextAlignment.Start,
					HorizontalOptions = LayoutOptions.EndAndExpand
				};
				payTimeLabel.SetBinding (Label.TextProperty, "pay_time");
				headerRow.Children.Add (payTimeLabel);
				details.Children.Add (headerRow);

				var productRow = new StackLayout {
					Orientation = StackOrientation.Horizontal,
					VerticalOptions = LayoutOptions.Center,
					Spacing = 0,
					HeightRequest = 20
				};
				var productIconFrame = new Frame {
					HasShadow = false,
					Padding = new Thickness (0),
					WidthRequest = 16,
					HeightRequest = 16,
					CornerRadius = 8f,
					IsClippedToBounds = true,
					VerticalOptions = LayoutOptions.Center,
					Margin = new Thickness (0, 0, 4, 0)
				};
				var productIcon = new Image {
					Aspect = Aspect.AspectFit,
					HeightRequest = 16,
					WidthRequest = 16,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Center
				};
				productIcon.SetBinding (Image.SourceProperty, "product_icon");
				productIconFrame.Content = productIcon;
				productRow.Children.Add (productIconFrame);
				var productNameLabel = new Label {
					TextColor = textGray,
					FontSize = 12,
					VerticalTextAlignment = TextAlignment.Center
				};
				productNameLabel.SetBinding (Label.TextProperty, "product_name");
				productRow.Children.Add (productNameLabel);
				var productCountLabel = new Label {
					TextColor = textGray,
					FontSize = 12,
					Margin = new Thickness (6, 0, 0, 0),
					VerticalTextAlignment = TextAlignment.Center
				};
				productCountLabel.SetBinding (Label.TextProperty, "product_count");
				productRow.Children.Add (productCountLabel);
				var productUnitLabel = new Label {
					TextColor = textGray,
					FontSize = 12,
					VerticalTextAlignment = TextAlignment.Center
				};
				productUnitLabel.SetBinding (Label.TextProperty, "product_unit");
				productRow.Children.Add (productUnitLabel);
				details.Children.Add (productRow);

				// EndAndExpand pushes this row to the bottom of the details column, and
				// incomeRow's EndAndExpand then pushes the income to the right, away from the
				// order number.
				var footerRow = new StackLayout {
					Orientation = StackOrientation.Horizontal,
					Spacing = 0,
					VerticalOptions = LayoutOptions.EndAndExpand,
					HeightRequest = 16
				};
				var orderNumberRow = new StackLayout {
					Orientation = StackOrientation.Horizontal,
					Spacing = 0
				};
				var orderNumberCaption = new Label {
					Text = "订单号:",
					TextColor = textGray,
					FontSize = 12,
					VerticalTextAlignment = TextAlignment.End
				};
				orderNumberRow.Children.Add (orderNumberCaption);
				var orderNumberLabel = new Label {
					TextColor = textGray,
					FontSize = 11,
					VerticalTextAlignment = TextAlignment.End
				};
				orderNumberLabel.SetBinding (Label.TextProperty, "order_id_show");
				orderNumberRow.Children.Add (orderNumberLabel);
				footerRow.Children.Add (orderNumberRow);

				var incomeRow = new StackLayout {
					Orientation = StackOrientation.Horizontal,
					Spacing = 0,
					HorizontalOptions = LayoutOptions.EndAndExpand
				};
				var incomeCaption = new Label {
					Text = "预计收益",
					TextColor = textGray,
					FontSize = 12,
					VerticalTextAlignment = TextAlignment.End,
					VerticalOptions = LayoutOptions.Center
				};
				// The caption keeps its default text for every status except PayComplete, when
				// this trigger swaps in a different caption.
				var incomeTrigger = new DataTrigger (typeof(Label)) {
					Binding = new Binding ("status_name"),
					Value = "PayComplete"
				};
				incomeTrigger.Setters.Add (new Setter { Property = Label.TextProperty, Value = "收益" });
				incomeCaption.Triggers.Add (incomeTrigger);
				incomeRow.Children.Add (incomeCaption);
				var amountLabel = new Label {
					Margin = new Thickness (6, 0, 0, 0),
					TextColor = amountRed,
					FontAttributes = FontAttributes.Bold,
					FontSize = 12,
					VerticalTextAlignment = TextAlignment.End,
					VerticalOptions = LayoutOptions.Center
				};
				amountLabel.SetBinding (Label.TextProperty, "amount");
				incomeRow.Children.Add (amountLabel);
				footerRow.Children.Add (incomeRow);
				details.Children.Add (footerRow);

				infoRow.Children.Add (details);
				content.Children.Add (infoRow);

				// A one-unit rule separates the order details from the action row.
				var divider = new BoxView {
					HeightRequest = 1,
					BackgroundColor = Color.FromHex ("#E7EAF0")
				};
				content.Children.Add (divider);

				var actionRow = new StackLayout {
					Orientation = StackOrientation.Horizontal,
					Margin = new Thickness (0, 6),
					Spacing = 0,
					HeightRequest = 30,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.EndAndExpand
				};
				var countdownLabel = new Label {
					IsVisible = false,
					TextColor = amountRed,
					FontAttributes = FontAttributes.Bold,
					FontSize = 14,
					VerticalTextAlignment = TextAlignment.Center,
					VerticalOptions = LayoutOptions.Center
				};
				// The nested path reads CountDownTitle from the row's count_down object. The label
				// stays hidden unless status_name is PayWaitConfirm.
				countdownLabel.SetBinding (Label.TextProperty, "count_down.CountDownTitle");
				countdownLabel.Triggers.Add (VisibleWhen (typeof(Label), "PayWaitConfirm"));
				actionRow.Children.Add (countdownLabel);

				// PayWaitConfirm shows the countdown, rejectButton and confirmButton together.
				// completeButton has two triggers, so it shows for PayOngoing or PayConfirm. Since
				// status_name holds one value at a time, at most one of those two triggers is
				// active. Any other status leaves every control in the action row hidden.
				rejectButton.Triggers.Add (VisibleWhen (typeof(Button), "PayWaitConfirm"));
				actionRow.Children.Add (rejectButton);

				completeButton.Triggers.Add (VisibleWhen (typeof(Button), "PayOngoing"));
				completeButton.Triggers.Add (VisibleWhen (typeof(Button), "PayConfirm"));
				actionRow.Children.Add (completeButton);

				confirmButton.Triggers.Add (VisibleWhen (typeof(Button), "PayWaitConfirm"));
				actionRow.Children.Add (confirmButton);

				content.Children.Add (actionRow);
				card.Content = content;
				grid.Children.Add (card);
				cell.View = grid;
				return cell;
			}

			/// <summary>
			/// Resolves a status key through TranslateExtension right away, with a null service
			/// provider. The translated text is therefore fixed when the trigger is built, not when
			/// it fires.
			/// </summary>
			private static object Translate (string text)
			{
				return ((IMarkupExtension)new TranslateExtension { Text = text }).ProvideValue (null);
			}

			/// <summary>
			/// Matches when the bound status_name equals the given key. The same key also serves as
			/// the translation key for the label text, so the text and color setters always belong
			/// to the same status.
			/// </summary>
			private static DataTrigger StatusTrigger (string status, string colorHex)
			{
				var trigger = new DataTrigger (typeof(Label)) {
					Binding = new Binding ("status_name", BindingMode.OneWay),
					Value = status
				};
				trigger.Setters.Add (new Setter { Property = Label.TextProperty, Value = Translate (status) });
				trigger.Setters.Add (new Setter { Property = Label.TextColorProperty, Value = Color.FromHex (colorHex) });
				return trigger;
			}

			/// <summary>
			/// Only sets IsVisible to true, so it depends on the target starting hidden. On an
			/// already visible element it would change nothing, and when the status stops matching
			/// the element is hidden again.
			/// </summary>
			private static DataTrigger VisibleWhen (Type targetType, string status)
			{
				var trigger = new DataTrigger (targetType) {
					Binding = new Binding ("status_name", BindingMode.OneWay),
					Value = status
				};
				trigger.Setters.Add (new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
				return trigger;
			}

			/// <summary>
			/// Builds one outlined pill button. A CornerRadius of 13 is half the HeightRequest of
			/// 26, which gives fully rounded ends. It starts hidden, leaving visibility to the
			/// status triggers.
			/// </summary>
			private static Button ActionButton (string text, EventHandler clicked)
			{
				var accentBlue = Color.FromHex ("#2C9EFF");
				var button = new Button {
					HeightRequest = 26,
					FontSize = 12,
					WidthRequest = 64,
					IsVisible = false,
					VerticalOptions = LayoutOptions.Center,
					Text = text,
					Margin = new Thickness (10, 0, 0, 0),
					Padding = new Thickness (0),
					BackgroundColor = Color.Transparent,
					CornerRadius = 13,
					BorderWidth = 1,
					TextColor = accentBlue,
					BorderColor = accentBlue
				};
				button.Clicked += clicked;
				// Clicked is wired directly rather than through a Command. The bound
				// CommandParameter still carries the row's order_id on the button, for the handler
				// to read from its sender.
				button.SetBinding (Button.CommandParameterProperty, "order_id");
				return button;
			}
		}
	}
}
