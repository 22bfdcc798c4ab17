/*
 * Builds the page's view tree in code: a toolbar item, a hidden top bar, two tab headers, and two
 * panels whose content binds by property name to the binding context.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
	public partial class NamingRightPage : ContentPage
	{
		private StackLayout Main;
		private StackLayout Naming;
		private Label NamingText;
		private StackLayout Receive;
		private Label ReceiveText;
		/// <summary>
		/// NamingDel starts visible and ReceiveDel starts hidden, so the first tab's panel is the
		/// one shown when the page opens.
		/// </summary>
		private StackLayout NamingDel;
		private CollectionView lwPlace;
		private StackLayout ReceiveDel;

		private void InitializeComponent()
		{
			Title = "冠名";
			SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
			Shell.SetTabBarIsVisible(this, false);

			var historyItem = new ToolbarItem { Text = "冠名历史" };
			historyItem.Clicked += Namings;
			ToolbarItems.Add(historyItem);

			Main = new StackLayout
			{
				BackgroundColor = Color.FromHex("#F4F6FA"),
				Spacing = 0
			};

			// Top bar
			var topBar = new FlexLayout
			{
				HeightRequest = 60,
				JustifyContent = FlexJustify.SpaceBetween,
				AlignItems = FlexAlignItems.Center,
				BackgroundColor = Color.White,
				IsVisible = false
			};
			var backContainer = new StackLayout
			{
				Spacing = 0,
				HeightRequest = 30,
				WidthRequest = 100,
				Margin = new Thickness(10, 0, 0, 0)
			};
			var backButton = new ImageButton
			{
				Source = "backIcon2.png",
				Aspect = Aspect.AspectFit,
				HorizontalOptions = LayoutOptions.Start,
				HeightRequest = 30,
				WidthRequest = 30,
				BackgroundColor = Color.Transparent,
				VerticalOptions = LayoutOptions.Center
			};
			backButton.Clicked += TopBarBack;
			backContainer.Children.Add(backButton);
			topBar.Children.Add(backContainer);
			topBar.Children.Add(new Label
			{
				Text = "冠名",
				FontSize = 16,
				FontAttributes = FontAttributes.Bold,
				HorizontalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.Center,
				HeightRequest = 30,
				WidthRequest = 100,
				VerticalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Center,
				TextColor = Color.Black
			});
			var recordLabel = new Label
			{
				Text = "冠名记录",
				FontSize = 14,
				Margin = new Thickness(0, 0, 10, 0),
				HorizontalTextAlignment = TextAlignment.End,
				HorizontalOptions = LayoutOptions.Center,
				HeightRequest = 30,
				WidthRequest = 100,
				VerticalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Center,
				TextColor = Color.FromHex("#5F5F6B")
			};
			var recordTap = new TapGestureRecognizer();
			recordTap.Tapped += Namings;
			recordLabel.GestureRecognizers.Add(recordTap);
			topBar.Children.Add(recordLabel);
			Main.Children.Add(topBar);

			// Tabs
			var tabs = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				BackgroundColor = Color.White,
				Spacing = 0
			};

			Naming = new StackLayout
			{
				Margin = new Thickness(0, 6, 0, 0),
				Padding = new Thickness(10, 6, 10, 10),
				Spacing = 0,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			var namingTap = new TapGestureRecognizer();
			namingTap.Tapped += Naming_Tapped;
			Naming.GestureRecognizers.Add(namingTap);
			NamingText = new Label
			{
				Text = "我竞价的冠名",
				HeightRequest = 20,
				TextColor = Color.FromHex("#141418"),
				FontSize = 14,
				FontAttributes = FontAttributes.Bold,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				WidthRequest = 100
			};
			Naming.Children.Add(NamingText);
			Naming.Children.Add(new BoxView
			{
				HeightRequest = 4,
				CornerRadius = 2,
				WidthRequest = 20,
				Margin = new Thickness(0, 3, 0, 0),
				HorizontalOptions = LayoutOptions.Center,
				BackgroundColor = Color.FromHex("#141418")
			});
			tabs.Children.Add(Naming);

			Receive = new StackLayout
			{
				Margin = new Thickness(0, 6, 0, 0),
				Padding = new Thickness(10, 6, 10, 10),
				Spacing = 0,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			var receiveTap = new TapGestureRecognizer();
			receiveTap.Tapped += Receive_Tapped;
			Receive.GestureRecognizers.Add(receiveTap);
			ReceiveText = new Label
			{
				Text = "我收到的冠名",
				HeightRequest = 20,
				TextColor = Color.FromHex("#97979F"),
				FontSize = 14,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				WidthRequest = 100
			};
			Receive.Children.Add(ReceiveText);
			Receive.Children.Add(new BoxView
			{
				HeightRequest = 4,
				CornerRadius = 2,
				WidthRequest = 20,
				Margin = new Thickness(0, 3, 0, 0),
				HorizontalOptions = LayoutOptions.Center,
				IsVisible = false,
				BackgroundColor = Color.FromHex("#141418")
			});
			tabs.Children.Add(Receive);
			Main.Children.Add(tabs);

			// My bids
			NamingDel = new StackLayout
			{
				Padding = new Thickness(10, 10, 10, 0),
				Spacing = 0,
				IsVisible = true,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			var refreshView = new RefreshView();
			refreshView.SetBinding(RefreshView.IsRefreshingProperty, new Binding("IsBusy"));
			refreshView.SetBinding(RefreshView.CommandProperty, new Binding("LoadMyNamingsCommand"));

			lwPlace = new CollectionView
			{
				HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
				VerticalScrollBarVisibility = ScrollBarVisibility.Never,
				SelectionMode = SelectionMode.None
			};
			lwPlace.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Namings", BindingMode.OneWay));
			lwPlace.ItemTemplate = new DataTemplate(new NamingItemTemplate { root = this }.LoadDataTemplate);

			var emptyView = new StackLayout
			{
				Spacing = 0,
				IsVisible = true,
				BackgroundColor = Color.Transparent,
				Margin = new Thickness(0),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			emptyView.Children.Add(new Image
			{
				Source = "NoOrederIcon.png",
				WidthRequest = 100,
				HeightRequest = 80,
				Margin = new Thickness(6, 0, 6, 6),
				Aspect = Aspect.AspectFit,
				HorizontalOptions = LayoutOptions.Center
			});
			emptyView.Children.Add(new Label
			{
				Text = "您还没有冠名哦~",
				FontSize = 14,
				TextColor = Color.FromHex("#ABB5D7"),
				Margin = new Thickness(0, 10, 0, 0),
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.Center
			});
			lwPlace.EmptyView = emptyView;
			refreshView.Content = lwPlace;
			NamingDel.Children.Add(refreshView);
			Main.Children.Add(NamingDel);

			// Received
			ReceiveDel = new StackLayout
			{
				Padding = new Thickness(10, 0),
				IsVisible = false
			};
			var receiveContent = new StackLayout { Spacing = 0 };

			// Current naming
			var currentFrame = new Frame
			{
				HasShadow = false,
				Padding = new Thickness(16),
				Margin = new Thickness(0, 10, 0, 0),
				BackgroundColor = Color.White,
				IsClippedToBounds = true,
				CornerRadius = 10
			};
			var noUserInfo = new DataTrigger(typeof(Frame)) { Binding = new Binding("UserInfo", BindingMode.OneWay), Value = "null" };
			noUserInfo.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
			currentFrame.Triggers.Add(noUserInfo);
			var noNamingUser = new DataTrigger(typeof(Frame)) { Binding = new Binding("UserInfo.naming_user_id", BindingMode.OneWay), Value = "0" };
			noNamingUser.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
			currentFrame.Triggers.Add(noNamingUser);

			var currentContent = new StackLayout { Spacing = 0 };
			var currentHeader = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HeightRequest = 20,
				Spacing = 0
			};
			currentHeader.Children.Add(new BoxView
			{
				CornerRadius = 2,
				WidthRequest = 3,
				HeightRequest = 15,
				VerticalOptions = LayoutOptions.Center,
				BackgroundColor = Color.FromHex("#2E73FF")
			});
			currentHeader.Children.Add(new Label
			{
				Text = "当前冠名",
				FontSize = 14,
				TextColor = Color.FromHex("#141418"),
				Margin = new Thickness(4, 0, 0, 0),
				VerticalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Center
			});
			currentContent.Children.Add(currentHeader);
			currentContent.Children.Add(new BoxView
			{
				HeightRequest = 1,
				VerticalOptions = LayoutOptions.Center,
				BackgroundColor = Color.FromHex("#E7EAF0"),
				Margin = new Thickness(0, 4, 0, 0)
			});

			var currentRow = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 0,
				Margin = new Thickness(0, 10)
			};
			var namingImage = new CachedImage
			{
				DownsampleToViewSize = true,
				Aspect = Aspect.AspectFill,
				HeightRequest = 60,
				WidthRequest = 60,
				VerticalOptions = LayoutOptions.StartAndExpand
			};
			namingImage.Transformations.Add(new CornersTransformation
			{
				CornersTransformType = CornerTransformType.AllRounded,
				BottomLeftCornerSize = 8,
				BottomRightCornerSize = 8,
				TopLeftCornerSize = 8,
				TopRightCornerSize = 8
			});
			var dayImage = new DataTrigger(typeof(CachedImage)) { Binding = new Binding("UserInfo.naming_type"), Value = "1" };
			dayImage.Setters.Add(new Setter { Property = CachedImage.SourceProperty, Value = ImageSource.FromFile("Naming_Day01.png") });
			namingImage.Triggers.Add(dayImage);
			var weekImage = new DataTrigger(typeof(CachedImage)) { Binding = new Binding("UserInfo.naming_type"), Value = "2" };
			weekImage.Setters.Add(new Setter { Property = CachedImage.SourceProperty, Value = ImageSource.FromFile("Naming_Week01.png") });
			namingImage.Triggers.Add(weekImage);
			var monthImage = new DataTrigger(typeof(CachedImage)) { Binding = new Binding("UserInfo.naming_type"), Value = "3" };
			monthImage.Setters.Add(new Setter { Property = CachedImage.SourceProperty, Value = ImageSource.FromFile("Naming_Month01.png") });
			namingImage.Triggers.Add(monthImage);
			var yearImage = new DataTrigger(typeof(CachedImage)) { Binding = new Binding("UserInfo.naming_type"), Value = "4" };
			yearImage.Setters.Add(new Setter { Property = CachedImage.SourceProperty, Value = ImageSource.FromFile("Naming_Year01.png") });
			namingImage.Triggers.Add(yearImage);
			currentRow.Children.Add(namingImage);

			var currentDetails = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(8, 0, 0, 0)
			};
			var nameRow = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 0,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			var namingLabel = new Label
			{
				TextColor = Color.FromHex("#141418"),
				FontSize = 14
			};
			namingLabel.SetBinding(Label.TextProperty, new Binding("UserInfo.naming"));
			var dayName = new DataTrigger(typeof(Label)) { Binding = new Binding("UserInfo.naming_type"), Value = "1" };
			dayName.Setters.Add(new Setter { Property = Label.TextProperty, Value = new Binding("UserInfo.naming", stringFormat: "日冠：{0}") });
			namingLabel.Triggers.Add(dayName);
			var weekName = new DataTrigger(typeof(Label)) { Binding = new Binding("UserInfo.naming_type"), Value = "2" };
			weekName.Setters.Add(new Setter { Property = Label.TextProperty, Value = new Binding("UserInfo.naming", stringFormat: "周冠：{0}") });
			namingLabel.Triggers.Add(weekName);
			var monthName = new DataTrigger(typeof(Label)) { Binding = new Binding("UserInfo.naming_type"), Value = "3" };
			monthName.Setters.Add(new Setter { Property = Label.TextProperty, Value = new Binding("UserInfo.naming", stringFormat: "月冠：{0}") });
			namingLabel.Triggers.Add(monthName);
			var yearName = new DataTrigger(typeof(Label)) { Binding = new Binding("UserInfo.naming_type"), Value = "4" };
			yearName.Setters.Add(new Setter { Property = Label.TextProperty, Value = new Binding("UserInfo.naming", stringFormat: "年冠：{0}") });
			namingLabel.Triggers.Add(yearName);
			nameRow.Children.Add(namingLabel);
			currentDetails.Children.Add(nameRow);

			var endTimeRow = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 0
			};
			endTimeRow.Children.Add(new Label
			{
				Text = "冠名结束时间:",
				TextColor = Color.FromHex("#5F5F6B"),
				FontSize = 12,
				VerticalTextAlignment = TextAlignment.Center
			});
			var endTimeLabel = new Label
			{
				TextColor = Color.FromHex("#35A5F9"),
				FontSize = 12,
				VerticalTextAlignment = TextAlignment.Center
			};
			endTimeLabel.SetBinding(Label.TextProperty, new Binding("UserInfo.naming_endtime_value"));
			endTimeRow.Children.Add(endTimeLabel);
			currentDetails.Children.Add(endTimeRow);

			var moneyRow = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Spacing = 0
			};
			moneyRow.Children.Add(new Label
			{
				Text = "最终出价:",
				TextColor = Color.FromHex("#5F5F6B"),
				FontSize = 12,
				VerticalTextAlignment = TextAlignment.Center
			});
			var moneyLabel = new Label
			{
				TextColor = Color.FromHex("#E2442B"),
				FontSize = 12,
				VerticalTextAlignment = TextAlignment.Center
			};
			moneyLabel.SetBinding(Label.TextProperty, new Binding("UserInfo.naming_money", stringFormat: "{0}币"));
			moneyRow.Children.Add(moneyLabel);
			currentDetails.Children.Add(moneyRow);

			currentRow.Children.Add(currentDetails);
			currentContent.Children.Add(currentRow);
			currentFrame.Content = currentContent;
			receiveContent.Children.Add(currentFrame);

			// Bidding in progress
			var biddingFrame = new Frame
			{
				HasShadow = false,
				Padding = new Thickness(16),
				Margin = new Thickness(0, 10, 0, 0),
				BackgroundColor = Color.White,
				IsClippedToBounds = true,
				CornerRadius = 10
			};
			var noBidding = new DataTrigger(typeof(Frame)) { Binding = new Binding("BeNaming", BindingMode.OneWay), Value = "null" };
			noBidding.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
			biddingFrame.Triggers.Add(noBidding);

			var biddingContent = new StackLayout { Spacing = 0 };
			var biddingHeader = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HeightRequest = 20,
				Spacing = 0,
				Margin = new Thickness(0, 0, 0, 10)
			};
			biddingHeader.Children.Add(new BoxView
			{
				CornerRadius = 2,
				WidthRequest = 3,
				HeightRequest = 15,
				VerticalOptions = LayoutOptions.Center,
				BackgroundColor = Color.FromHex("#2E73FF")
			});
			biddingHeader.Children.Add(new Label
			{
				Text = "冠名竞价中",
				FontSize = 14,
				TextColor = Color.FromHex("#141418"),
				Margin = new Thickness(4, 0, 0, 0),
				VerticalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Center
			});
			biddingContent.Children.Add(biddingHeader);

			var biddingList = new StackLayout { Spacing = 0 };
			biddingList.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("BeNaming", BindingMode.OneWay));
			BindableLayout.SetItemTemplate(biddingList, new DataTemplate(CreateNamingItem));
			biddingContent.Children.Add(biddingList);
			biddingFrame.Content = biddingContent;
			receiveContent.Children.Add(biddingFrame);

			// History
			var historyFrame = new Frame
			{
				HasShadow = false,
				Padding = new Thickness(16),
				Margin = new Thickness(0, 10, 0, 0),
				BackgroundColor = Color.White,
				IsClippedToBounds = true,
				CornerRadius = 10
			};
			var historyContent = new StackLayout { Spacing = 0 };
			var historyHeader = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HeightRequest = 20,
				Spacing = 0,
				Margin = new Thickness(0, 0, 0, 10)
			};
			historyHeader.Children.Add(new BoxView
			{
				CornerRadius = 2,
				WidthRequest = 3,
				HeightRequest = 15,
				VerticalOptions = LayoutOptions.Center,
				BackgroundColor = Color.FromHex("#2E73FF")
			});
			historyHeader.Children.Add(new Label
			{
				Text = "冠名记录",
				FontSize = 14,
				TextColor = Color.FromHex("#141418"),
				Margin = new Thickness(4, 0, 0, 0),
				VerticalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Center
			});
			historyContent.Children.Add(historyHeader);

			var historyList = new LoadMoreListView
			{
				SelectionMode = ListViewSelectionMode.None,
				SeparatorColor = Color.FromHex("#E7EAF0"),
				SeparatorVisibility = SeparatorVisibility.Default,
				HasUnevenRows = true
			};
			historyList.SetBinding(LoadMoreListView.LoadMoreCommandProperty, new Binding("LoadBeNamingHistoryCommand"));
			historyList.SetBinding(ListView.ItemsSourceProperty, new Binding("BeNamingsHistory", BindingMode.OneWay));
			historyList.SetValue(LoadMoreListView.CanLoadMoreProperty, true);
			historyList.ItemTemplate = new DataTemplate(new BeNamingHistoryTemplate { root = this }.LoadDataTemplate);
			historyContent.Children.Add(historyList);
			historyFrame.Content = historyContent;
			receiveContent.Children.Add(historyFrame);

			ReceiveDel.Children.Add(receiveContent);
			Main.Children.Add(ReceiveDel);

			Content = Main;
		}
	}
}
