using System;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Pages;
using Voice.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
	public partial class CardPopPage : PopupPage
	{
		[System.CodeDom.Compiler.GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		private void InitializeComponent()
		{
			Setter Set(BindableProperty property, object value) => new Setter { Property = property, Value = value };

			DataTrigger Trigger(Type targetType, BindingBase binding, object value, params Setter[] setters)
			{
				var trigger = new DataTrigger(targetType) { Binding = binding, Value = value };
				foreach (var setter in setters)
					trigger.Setters.Add(setter);
				return trigger;
			}

			Button SideButton(string text, Color background, Thickness margin, EventHandler clicked)
			{
				var button = new Button
				{
					Text = text,
					FontSize = 11,
					Margin = margin,
					TextColor = Color.White,
					CornerRadius = 4,
					BackgroundColor = background,
					Padding = new Thickness(0),
					HorizontalOptions = LayoutOptions.End,
					HeightRequest = 24,
					WidthRequest = 50
				};
				button.Clicked += clicked;
				return button;
			}

			var grayText = Color.FromHex("#97979F");
			var blueText = Color.FromHex("#2C9EFF");

			var stringConverter = new CutoffStringConverter { Cutoff = 0 };
			var entryStyle = new Style(typeof(Entry));
			entryStyle.Setters.Add(Set(Entry.PlaceholderColorProperty, Color.FromHex("#9cdaf1")));
			entryStyle.Setters.Add(Set(Entry.TextColorProperty, Color.FromHex("#7dbbe6")));
			var resources = new ResourceDictionary();
			resources.Add("StringConverter", stringConverter);
			resources.Add("EntryStyle", entryStyle);

			WidthRequest = 300;
			HeightRequest = 220;
			BackgroundColor = Color.Transparent;
			SetValue(MouseXProperty, -40d);
			SetValue(MouseYProperty, 40d);
			Resources = resources;

			var root = new AbsoluteLayout
			{
				WidthRequest = 302,
				HeightRequest = 232,
				BackgroundColor = Color.Transparent,
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.Start
			};

			var arrowIcon = new CachedImage
			{
				WidthRequest = 10,
				HeightRequest = 16,
				Source = ImageSource.FromFile("Assets/cardSanIcon.png"),
				Aspect = Aspect.AspectFill
			};
			AbsoluteLayout.SetLayoutFlags(arrowIcon, AbsoluteLayoutFlags.None);
			AbsoluteLayout.SetLayoutBounds(arrowIcon, new Rectangle(6, 30, 10, 16));
			root.Children.Add(arrowIcon);

			FrameContainer = new Frame
			{
				IsClippedToBounds = true,
				HasShadow = false,
				WidthRequest = 270,
				HeightRequest = 200,
				CornerRadius = 6,
				HorizontalOptions = LayoutOptions.Center,
				Padding = new Thickness(0),
				BackgroundColor = Color.White
			};
			AbsoluteLayout.SetLayoutBounds(FrameContainer, new Rectangle(16, 17, 270, 200));
			AbsoluteLayout.SetLayoutFlags(FrameContainer, AbsoluteLayoutFlags.None);
			var tapGestureRecognizer = new TapGestureRecognizer();
			tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
			FrameContainer.GestureRecognizers.Add(tapGestureRecognizer);

			var cardContent = new StackLayout { Spacing = 0, WidthRequest = 240, HeightRequest = 190 };

			// Nickname and title badge
			var titleRow = new StackLayout
			{
				Spacing = 0,
				HeightRequest = 26,
				Orientation = StackOrientation.Horizontal,
				Margin = new Thickness(14, 8, 14, 0),
				VerticalOptions = LayoutOptions.Center
			};
			var nickNameLabel = new Label
			{
				FontSize = 14,
				FontAttributes = FontAttributes.Bold,
				TextColor = Color.FromHex("#141418"),
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center
			};
			nickNameLabel.SetBinding(Label.TextProperty, new Binding("UserInfo.nick_name", BindingMode.TwoWay));
			titleRow.Children.Add(nickNameLabel);

			var namingLayout = new RelativeLayout
			{
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = 26,
				Margin = new Thickness(4, 0, 0, 0)
			};
			namingLayout.Triggers.Add(Trigger(typeof(RelativeLayout), new Binding("UserInfo.naming_type", BindingMode.TwoWay), "0",
				Set(VisualElement.IsVisibleProperty, false)));
			namingLayout.Triggers.Add(Trigger(typeof(RelativeLayout), new Binding("UserInfo.naming", converter: stringConverter), "False",
				Set(VisualElement.IsVisibleProperty, false)));

			var namingFrame = new Frame
			{
				HasShadow = false,
				IsClippedToBounds = true,
				Padding = new Thickness(6, 0),
				Margin = new Thickness(4, 0, 0, 0),
				VerticalOptions = LayoutOptions.Center,
				CornerRadius = 9,
				HeightRequest = 18
			};
			var namingColors = new[] { "#5BAAFA", "#F98FD9", "#A791F9", "#F8C835" };
			for (var type = 1; type <= namingColors.Length; type++)
				namingFrame.Triggers.Add(Trigger(typeof(Frame), new Binding("UserInfo.naming_type", BindingMode.TwoWay), type.ToString(),
					Set(VisualElement.BackgroundColorProperty, Color.FromHex(namingColors[type - 1]))));
			var namingLabel = new Label
			{
				BackgroundColor = Color.Transparent,
				Padding = new Thickness(16, 0, 0, 0),
				FontSize = 10,
				TextColor = Color.White,
				HorizontalOptions = LayoutOptions.Start,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center
			};
			namingLabel.SetBinding(Label.TextProperty, new Binding("UserInfo.naming"));
			namingFrame.Content = namingLabel;
			namingLayout.Children.Add(namingFrame,
				Constraint.RelativeToParent(parent => 0 * parent.X),
				Constraint.RelativeToParent(parent => 0 * parent.Y + 4));

			var namingIcon = new CachedImage
			{
				BackgroundColor = Color.Transparent,
				HeightRequest = 24,
				WidthRequest = 24,
				Aspect = Aspect.AspectFit
			};
			var namingIcons = new[] { "Assets/Naming_Day02.png", "Assets/Naming_Week02.png", "Assets/Naming_Month02.png", "Assets/Naming_Year02.png" };
			for (var type = 1; type <= namingIcons.Length; type++)
				namingIcon.Triggers.Add(Trigger(typeof(CachedImage), new Binding("UserInfo.naming_type", BindingMode.TwoWay), type.ToString(),
					Set(CachedImage.SourceProperty, ImageSource.FromFile(namingIcons[type - 1]))));
			((Layout<View>)namingLayout).Children.Add(namingIcon);

			titleRow.Children.Add(namingLayout);
			cardContent.Children.Add(titleRow);

			// Details and action buttons
			BossOrPlay = new StackLayout
			{
				Spacing = 0,
				Margin = new Thickness(14, 0, 14, 14),
				Orientation = StackOrientation.Horizontal
			};
			var detailColumn = new StackLayout
			{
				Spacing = 0,
				VerticalOptions = LayoutOptions.Start,
				BackgroundColor = Color.Transparent,
				WidthRequest = 156
			};

			var badgeRow = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 0,
				Margin = new Thickness(0, 6, 0, 0),
				HeightRequest = 20
			};
			var sexFrame = new Frame
			{
				HasShadow = false,
				IsClippedToBounds = true,
				Padding = new Thickness(6, 0),
				Margin = new Thickness(0, 0, 4, 0),
				VerticalOptions = LayoutOptions.Center,
				CornerRadius = 8,
				HeightRequest = 16
			};
			sexFrame.Triggers.Add(Trigger(typeof(Frame), new Binding("UserInfo.sexuality"), "0",
				Set(VisualElement.BackgroundColorProperty, Color.FromHex("#FF78CB"))));
			sexFrame.Triggers.Add(Trigger(typeof(Frame), new Binding("UserInfo.sexuality"), "1",
				Set(VisualElement.BackgroundColorProperty, Color.FromHex("#68CFFF"))));
			var sexAgeLayout = new StackLayout { Spacing = 0, Orientation = StackOrientation.Horizontal };
			var sexIcon = new CachedImage
			{
				Source = ImageSource.FromFile("Assets/sexWIcon.png"),
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 11,
				HeightRequest = 11,
				Aspect = Aspect.AspectFit
			};
			sexIcon.Triggers.Add(Trigger(typeof(CachedImage), new Binding("UserInfo.sexuality"), "0",
				Set(CachedImage.SourceProperty, ImageSource.FromFile("Assets/sexWIcon.png"))));
			sexIcon.Triggers.Add(Trigger(typeof(CachedImage), new Binding("UserInfo.sexuality"), "1",
				Set(CachedImage.SourceProperty, ImageSource.FromFile("Assets/sexMIcon.png"))));
			sexAgeLayout.Children.Add(sexIcon);
			var ageLabel = new Label
			{
				FontSize = 11,
				TextColor = Color.White,
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center
			};
			ageLabel.SetBinding(Label.TextProperty, new Binding("UserInfo.age"));
			sexAgeLayout.Children.Add(ageLabel);
			sexFrame.Content = sexAgeLayout;
			badgeRow.Children.Add(sexFrame);

			var vipIcon = new CachedImage
			{
				HeightRequest = 17,
				WidthRequest = 33,
				Aspect = Aspect.AspectFill,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(0, 0, 4, 0)
			};
			vipIcon.Triggers.Add(Trigger(typeof(CachedImage), new Binding("UserInfo.vip_level"), "0",
				Set(VisualElement.IsVisibleProperty, false)));
			for (var level = 1; level <= 19; level++)
				vipIcon.Triggers.Add(Trigger(typeof(CachedImage), new Binding("UserInfo.vip_level"), level.ToString(),
					Set(CachedImage.SourceProperty, ImageSource.FromFile("Assets/V" + level + ".png"))));
			badgeRow.Children.Add(vipIcon);
			detailColumn.Children.Add(badgeRow);

			autograph = new Label
			{
				Margin = new Thickness(0, 6, 0, 0),
				LineBreakMode = LineBreakMode.TailTruncation,
				FontSize = 12,
				TextColor = grayText,
				VerticalTextAlignment = TextAlignment.Center
			};
			autograph.SetBinding(Label.TextProperty, new Binding("UserInfo.autograph"));
			autograph.Triggers.Add(Trigger(typeof(Label), new Binding("Text.Length", source: autograph), "0",
				Set(VisualElement.IsVisibleProperty, false)));
			detailColumn.Children.Add(autograph);

			var billRow = new StackLayout
			{
				Spacing = 0,
				Orientation = StackOrientation.Horizontal,
				Margin = new Thickness(0, 6, 0, 0)
			};
			billRow.Children.Add(new Label { Text = "接单数：", FontSize = 12, TextColor = grayText });
			var billCountLabel = new Label { FontSize = 12, TextColor = grayText };
			billCountLabel.SetBinding(Label.TextProperty, new Binding("UserHobby.bill_count", BindingMode.TwoWay));
			billRow.Children.Add(billCountLabel);
			detailColumn.Children.Add(billRow);

			var hobbyRow = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Margin = new Thickness(0, 3, 0, 3),
				VerticalOptions = LayoutOptions.EndAndExpand
			};
			var hobbyNameLabel = new Label { FontSize = 14, TextColor = blueText, MaxLines = 1 };
			hobbyNameLabel.SetBinding(Label.TextProperty, new Binding("UserHobby.hobby_name"));
			hobbyRow.Children.Add(hobbyNameLabel);
			detailColumn.Children.Add(hobbyRow);
			BossOrPlay.Children.Add(detailColumn);

			var buttonColumn = new StackLayout
			{
				WidthRequest = 50,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Spacing = 0
			};
			btnSelected = SideButton("加入备选", Color.FromHex("#F9A342"), new Thickness(0), BtnSelected_Clicked);
			buttonColumn.Children.Add(btnSelected);
			btnOneVsOne = SideButton("私聊", Color.FromHex("#FF6FAC"), new Thickness(0, 4, 0, 0), BtnOneVsOne_Clicked);
			buttonColumn.Children.Add(btnOneVsOne);
			btnOutMic = SideButton("下麦", Color.FromHex("#00A8FF"), new Thickness(0, 4, 0, 0), btnOutMic_Clicked);
			buttonColumn.Children.Add(btnOutMic);
			btnKickout = SideButton("踢出房间", Color.FromHex("#FF2E2E"), new Thickness(0, 4, 0, 0), BtnKickout_Clicked);
			buttonColumn.Children.Add(btnKickout);
			btnOrder = SideButton("下单", blueText, new Thickness(0, 4, 0, 0), BtnOrder_Clicked);
			buttonColumn.Children.Add(btnOrder);
			BossOrPlay.Children.Add(buttonColumn);
			cardContent.Children.Add(BossOrPlay);

			// Bottom bar
			var bottomLayout = new StackLayout { Spacing = 0, VerticalOptions = LayoutOptions.EndAndExpand };
			bottomLayout.Children.Add(new BoxView
			{
				HeightRequest = 1,
				BackgroundColor = Color.FromHex("#E7EAF0"),
				Margin = new Thickness(14, 0, 14, 0)
			});
			var bottomBar = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				BackgroundColor = Color.Transparent,
				HeightRequest = 30,
				Margin = new Thickness(0, 0, 0, 10)
			};

			btnReward = new Button
			{
				Text = "打赏",
				FontSize = 12,
				Margin = new Thickness(0),
				IsVisible = false,
				TextColor = blueText,
				CornerRadius = 4,
				BackgroundColor = Color.Transparent,
				Padding = new Thickness(0),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.Start,
				WidthRequest = 50,
				HeightRequest = 30
			};
			bottomBar.Children.Add(btnReward);

			ClickFollow = new Button
			{
				Text = "",
				FontSize = 12,
				Margin = new Thickness(26, 0),
				TextColor = blueText,
				CornerRadius = 4,
				BackgroundColor = Color.Transparent,
				Padding = new Thickness(0),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.Start,
				WidthRequest = 50,
				HeightRequest = 30
			};
			ClickFollow.Clicked += ClickToFollow;
			ClickFollow.Triggers.Add(Trigger(typeof(Button), new Binding("IsFocus", BindingMode.TwoWay), "1",
				Set(Button.TextProperty, "已关注"),
				Set(Button.TextColorProperty, Color.FromHex("#97979f"))));
			ClickFollow.Triggers.Add(Trigger(typeof(Button), new Binding("IsFocus", BindingMode.TwoWay), "2",
				Set(Button.TextProperty, "+ 关注"),
				Set(Button.TextColorProperty, Color.FromHex("#2C9EFF"))));
			ClickFollow.Triggers.Add(Trigger(typeof(Button), new Binding("IsFocus", BindingMode.TwoWay), "0",
				Set(Button.TextProperty, "")));
			bottomBar.Children.Add(ClickFollow);

			btnAboutMe = new Button
			{
				Text = "主页",
				FontSize = 12,
				TextColor = blueText,
				CornerRadius = 4,
				BackgroundColor = Color.Transparent,
				Padding = new Thickness(0),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.Start,
				WidthRequest = 50,
				HeightRequest = 30
			};
			btnAboutMe.Clicked += BtnAboutMe_Clicked;
			bottomBar.Children.Add(btnAboutMe);

			bottomLayout.Children.Add(bottomBar);
			cardContent.Children.Add(bottomLayout);
			FrameContainer.Content = cardContent;
			root.Children.Add(FrameContainer);

			// Card frame overlay
			var cardFrameImage = new CachedImage
			{
				InputTransparent = true,
				BackgroundColor = Color.Transparent,
				Aspect = Aspect.Fill,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 302,
				HeightRequest = 232
			};
			cardFrameImage.SetBinding(CachedImage.SourceProperty, new Binding("UserInfo.card_frame"));
			AbsoluteLayout.SetLayoutBounds(cardFrameImage, new Rectangle(0, 0, 302, 232));
			AbsoluteLayout.SetLayoutFlags(cardFrameImage, AbsoluteLayoutFlags.None);
			cardFrameImage.Triggers.Add(Trigger(typeof(CachedImage), new Binding("UserInfo.card_frame"), "",
				Set(VisualElement.IsVisibleProperty, false)));
			root.Children.Add(cardFrameImage);

			Content = root;
		}
	}
}
