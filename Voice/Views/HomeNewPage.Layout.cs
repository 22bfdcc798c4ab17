/*
 * Builds the home page, either by loading its XAML at runtime or, failing that, by creating the
 * views in code and registering each named one in the page's name scope; Game1 and Game2 share one
 * bound source, with only Game1 shown.
 */
#pragma warning disable 1591
using Xamarin.Forms;

namespace Voice.Views {
	
	
	public partial class HomeNewPage : global::Xamarin.Forms.ContentPage {
		
		// The named views that the page's XAML declared; that XAML is missing.
		global::Xamarin.Forms.StackLayout Top, game01, game02, Bottom;
		global::Voice.MyEntry lb_Idname;
		global::PanCardView.CarouselView ads;
		global::Xamarin.Forms.Button Float_Home;
		global::Xamarin.Forms.FlexLayout layoutGamesList;
		global::Xamarin.Forms.ListView Game1, Game2;

		void __InitComponentRuntime() => global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(HomeNewPage));

		/// <summary>
		/// Code-built views are used only when neither the resource loader nor a XAML file provider
		/// returns content for this page.
		/// </summary>
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
		private void InitializeComponent() {
			global::Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery _resourceLoadingQuery = new global::Xamarin.Forms.Internals.ResourceLoader.ResourceLoadingQuery();
			global::System.Reflection.TypeInfo typeInfo = global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(global::Voice.Views.HomeNewPage));
			_resourceLoadingQuery.AssemblyName = typeInfo.Assembly.GetName();
			_resourceLoadingQuery.ResourcePath = "Views/HomeNewPage.xaml";
			_resourceLoadingQuery.Instance = this;
			if (global::Xamarin.Forms.Internals.ResourceLoader.CanProvideContentFor(_resourceLoadingQuery)) {
				this.__InitComponentRuntime();
				return;
			}
			if (((global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider == null) || (global::Xamarin.Forms.Xaml.Internals.XamlLoader.XamlFileProvider(this.GetType()) == null))) {
			}
			else {
				this.__InitComponentRuntime();
				return;
			}

			Top = new global::Xamarin.Forms.StackLayout();
			lb_Idname = new global::Voice.MyEntry();
			ads = new global::PanCardView.CarouselView();
			Float_Home = new global::Xamarin.Forms.Button();
			layoutGamesList = new global::Xamarin.Forms.FlexLayout();
			game01 = new global::Xamarin.Forms.StackLayout();
			game02 = new global::Xamarin.Forms.StackLayout();
			Bottom = new global::Xamarin.Forms.StackLayout();
			Game1 = new global::Xamarin.Forms.ListView();
			Game2 = new global::Xamarin.Forms.ListView();

			global::Xamarin.Forms.Internals.INameScope __nameScope = global::Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new global::Xamarin.Forms.Internals.NameScope();
			global::Xamarin.Forms.Internals.NameScope.SetNameScope(this, __nameScope);
			__nameScope.RegisterName("Top", Top);
			if (Top.StyleId == null) {
				Top.StyleId = "Top";
			}
			__nameScope.RegisterName("lb_Idname", lb_Idname);
			if (lb_Idname.StyleId == null) {
				lb_Idname.StyleId = "lb_Idname";
			}
			__nameScope.RegisterName("ads", ads);
			if (ads.StyleId == null) {
				ads.StyleId = "ads";
			}
			__nameScope.RegisterName("Float_Home", Float_Home);
			if (Float_Home.StyleId == null) {
				Float_Home.StyleId = "Float_Home";
			}
			__nameScope.RegisterName("layoutGamesList", layoutGamesList);
			if (layoutGamesList.StyleId == null) {
				layoutGamesList.StyleId = "layoutGamesList";
			}
			__nameScope.RegisterName("game01", game01);
			if (game01.StyleId == null) {
				game01.StyleId = "game01";
			}
			__nameScope.RegisterName("game02", game02);
			if (game02.StyleId == null) {
				game02.StyleId = "game02";
			}
			__nameScope.RegisterName("Bottom", Bottom);
			if (Bottom.StyleId == null) {
				Bottom.StyleId = "Bottom";
			}
			__nameScope.RegisterName("Game1", Game1);
			if (Game1.StyleId == null) {
				Game1.StyleId = "Game1";
			}
			__nameScope.RegisterName("Game2", Game2);
			if (Game2.StyleId == null) {
				Game2.StyleId = "Game2";
			}

			global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);
			global::Xamarin.Forms.Shell.SetNavBarIsVisible(this, false);
#pragma warning disable 0618
			global::Xamarin.Forms.Shell.SetTabBarIsVisible(this, false);
#pragma warning restore 0618

			global::Xamarin.Forms.StackLayout rootStack = new global::Xamarin.Forms.StackLayout();
			rootStack.Spacing = 0;
			global::Xamarin.Forms.ScrollView scrollView = new global::Xamarin.Forms.ScrollView();
			scrollView.BackgroundColor = global::Xamarin.Forms.Color.FromRgba(244, 246, 250, 255);
			global::Xamarin.Forms.StackLayout contentStack = new global::Xamarin.Forms.StackLayout();
			contentStack.BackgroundColor = global::Xamarin.Forms.Color.FromRgba(244, 246, 250, 255);
			contentStack.Spacing = 0;
			Top.BackgroundColor = global::Xamarin.Forms.Color.White;
			Top.Spacing = 0;

			global::Xamarin.Forms.StackLayout searchRow = new global::Xamarin.Forms.StackLayout();
			searchRow.HeightRequest = 50;
			searchRow.Margin = new global::Xamarin.Forms.Thickness(0, 6, 0, 6);
			global::Xamarin.Forms.AbsoluteLayout searchLayout = new global::Xamarin.Forms.AbsoluteLayout();
			searchLayout.HeightRequest = 50;

			global::Xamarin.Forms.BoxView searchBackground = new global::Xamarin.Forms.BoxView();
			searchBackground.HeightRequest = 34;
			searchBackground.Margin = new global::Xamarin.Forms.Thickness(10, 0, 10, 0);
			global::Xamarin.Forms.AbsoluteLayout.SetLayoutBounds(searchBackground, new global::Xamarin.Forms.Rectangle(0, .5, .89, 34));
			global::Xamarin.Forms.AbsoluteLayout.SetLayoutFlags(searchBackground, global::Xamarin.Forms.AbsoluteLayoutFlags.PositionProportional | global::Xamarin.Forms.AbsoluteLayoutFlags.WidthProportional);
			searchBackground.BackgroundColor = global::Xamarin.Forms.Color.FromRgba(231, 234, 241, 255);
			searchBackground.CornerRadius = new global::Xamarin.Forms.CornerRadius(17);
			searchLayout.Children.Add(searchBackground);

			global::Xamarin.Forms.Image searchIcon = new global::Xamarin.Forms.Image();
			searchIcon.Source = "SearchIcon.png";
			searchIcon.Aspect = global::Xamarin.Forms.Aspect.AspectFit;
			global::Xamarin.Forms.AbsoluteLayout.SetLayoutBounds(searchIcon, new global::Xamarin.Forms.Rectangle(.05, .5, 17, 17));
			global::Xamarin.Forms.AbsoluteLayout.SetLayoutFlags(searchIcon, global::Xamarin.Forms.AbsoluteLayoutFlags.PositionProportional);
			searchIcon.HeightRequest = 17;
			searchIcon.WidthRequest = 17;
			searchLayout.Children.Add(searchIcon);

			lb_Idname.FontSize = 14;
			lb_Idname.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			lb_Idname.BackgroundColor = global::Xamarin.Forms.Color.Transparent;
			lb_Idname.Placeholder = "搜索品类、游戏名称、昵称、ID";
			lb_Idname.HeightRequest = 40;
			global::Xamarin.Forms.AbsoluteLayout.SetLayoutBounds(lb_Idname, new global::Xamarin.Forms.Rectangle(.4, .52, .72, 16));
			global::Xamarin.Forms.AbsoluteLayout.SetLayoutFlags(lb_Idname, global::Xamarin.Forms.AbsoluteLayoutFlags.PositionProportional | global::Xamarin.Forms.AbsoluteLayoutFlags.WidthProportional);
			lb_Idname.ReturnType = global::Xamarin.Forms.ReturnType.Search;
			searchLayout.Children.Add(lb_Idname);

			global::Xamarin.Forms.ImageButton clearButton = new global::Xamarin.Forms.ImageButton();
			clearButton.IsVisible = false;
			clearButton.WidthRequest = 14;
			global::Xamarin.Forms.AbsoluteLayout.SetLayoutBounds(clearButton, new global::Xamarin.Forms.Rectangle(.78, .5, 17, 17));
			global::Xamarin.Forms.AbsoluteLayout.SetLayoutFlags(clearButton, global::Xamarin.Forms.AbsoluteLayoutFlags.PositionProportional);
			clearButton.BackgroundColor = global::Xamarin.Forms.Color.Transparent;
			clearButton.Aspect = global::Xamarin.Forms.Aspect.AspectFit;
			clearButton.Source = "clearButton.png";
			searchLayout.Children.Add(clearButton);

			global::Xamarin.Forms.Image topListIcon = new global::Xamarin.Forms.Image();
			topListIcon.BackgroundColor = global::Xamarin.Forms.Color.Transparent;
			topListIcon.Source = "Toplist.png";
			topListIcon.Aspect = global::Xamarin.Forms.Aspect.AspectFit;
			global::Xamarin.Forms.AbsoluteLayout.SetLayoutBounds(topListIcon, new global::Xamarin.Forms.Rectangle(.99, .5, .1, 26));
			global::Xamarin.Forms.AbsoluteLayout.SetLayoutFlags(topListIcon, global::Xamarin.Forms.AbsoluteLayoutFlags.PositionProportional | global::Xamarin.Forms.AbsoluteLayoutFlags.WidthProportional);
			global::Xamarin.Forms.TapGestureRecognizer topListTap = new global::Xamarin.Forms.TapGestureRecognizer();
			topListTap.Tapped += this.TopN_Clicked;
			topListIcon.GestureRecognizers.Add(topListTap);
			searchLayout.Children.Add(topListIcon);
			searchRow.Children.Add(searchLayout);
			Top.Children.Add(searchRow);

			ads.Margin = new global::Xamarin.Forms.Thickness(10, 0, 10, 0);
			ads.HeightRequest = 150;
			ads.SetBinding(global::PanCardView.CardsView.ItemsSourceProperty, "CarouselViewSource");
			ads.SlideShowDuration = 3500;
			global::Xamarin.Forms.DataTemplate adsTemplate = CreateImageItemTemplate();
			ads.ItemTemplate = adsTemplate;
			global::PanCardView.Controls.IndicatorsControl indicators = new global::PanCardView.Controls.IndicatorsControl();
			indicators.ToFadeDuration = 1500;
			ads.Children.Add(indicators);
			Top.Children.Add(ads);

			global::Xamarin.Forms.Button voiceButton = new global::Xamarin.Forms.Button();
			voiceButton.IsVisible = false;
			voiceButton.Text = "语音";
			voiceButton.HeightRequest = 40;
			voiceButton.BackgroundColor = global::Xamarin.Forms.Color.Pink;
			Top.Children.Add(voiceButton);

			global::Xamarin.Forms.Frame noticeFrame = new global::Xamarin.Forms.Frame();
			noticeFrame.HasShadow = false;
			noticeFrame.IsClippedToBounds = true;
			noticeFrame.CornerRadius = 6F;
			noticeFrame.BackgroundColor = global::Xamarin.Forms.Color.FromRgba(196, 174, 255, 102);
			noticeFrame.HeightRequest = 30;
			noticeFrame.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.FillAndExpand;
			noticeFrame.Padding = new global::Xamarin.Forms.Thickness(0);
			noticeFrame.Margin = new global::Xamarin.Forms.Thickness(10, 16, 10, 0);

			global::Xamarin.Forms.StackLayout noticeStack = new global::Xamarin.Forms.StackLayout();
			noticeStack.Orientation = global::Xamarin.Forms.StackOrientation.Horizontal;
			noticeStack.HeightRequest = 30;
			noticeStack.Spacing = 0;
			noticeStack.IsClippedToBounds = true;

			global::Xamarin.Forms.Image noticeIcon = new global::Xamarin.Forms.Image();
			noticeIcon.HeightRequest = 20;
			noticeIcon.WidthRequest = 20;
			noticeIcon.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			noticeIcon.Margin = new global::Xamarin.Forms.Thickness(6, 0);
			noticeIcon.Source = "laba.png";
			noticeIcon.BackgroundColor = global::Xamarin.Forms.Color.Transparent;
			noticeIcon.Aspect = global::Xamarin.Forms.Aspect.AspectFit;
			noticeStack.Children.Add(noticeIcon);

			global::Xamarin.Forms.BoxView noticeDivider = new global::Xamarin.Forms.BoxView();
			noticeDivider.WidthRequest = 1;
			noticeDivider.HeightRequest = 16;
			noticeDivider.Margin = new global::Xamarin.Forms.Thickness(6, 0);
			noticeDivider.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			noticeDivider.BackgroundColor = global::Xamarin.Forms.Color.FromRgba(180, 168, 229, 255);
			noticeDivider.Opacity = .4;
			noticeStack.Children.Add(noticeDivider);

			global::Xamarin.Forms.Label noticeTitle = new global::Xamarin.Forms.Label();
			noticeTitle.Text = "恭喜";
			noticeTitle.FontSize = 14;
			noticeTitle.Margin = new global::Xamarin.Forms.Thickness(0, 0, 6, 0);
			noticeTitle.TextColor = global::Xamarin.Forms.Color.FromRgba(20, 20, 24, 255);
			noticeTitle.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			noticeTitle.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
			noticeStack.Children.Add(noticeTitle);

			global::Xamarin.Forms.Label noticeText = new global::Xamarin.Forms.Label();
			noticeText.Text = "星辰VIP登记达到了9！！！";
			noticeText.FontSize = 14;
			noticeText.TextColor = global::Xamarin.Forms.Color.FromRgba(104, 69, 249, 255);
			noticeText.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			noticeText.VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Center;
			noticeStack.Children.Add(noticeText);
			noticeFrame.Content = noticeStack;
			Top.Children.Add(noticeFrame);

			global::Xamarin.Forms.FlexLayout ordersLayout = new global::Xamarin.Forms.FlexLayout();
			ordersLayout.Direction = global::Xamarin.Forms.FlexDirection.Row;
			ordersLayout.Margin = new global::Xamarin.Forms.Thickness(0, 4, 0, 6);
			ordersLayout.Wrap = global::Xamarin.Forms.FlexWrap.NoWrap;
			ordersLayout.Padding = new global::Xamarin.Forms.Thickness(10, 4, 10, 0);
			ordersLayout.JustifyContent = global::Xamarin.Forms.FlexJustify.SpaceBetween;
			ordersLayout.HeightRequest = 90;
			ordersLayout.IsClippedToBounds = true;

			global::Xamarin.Forms.Frame enjoyOrderFrame = new global::Xamarin.Forms.Frame();
			enjoyOrderFrame.CornerRadius = 10F;
			enjoyOrderFrame.IsClippedToBounds = true;
			enjoyOrderFrame.HasShadow = false;
			global::Xamarin.Forms.FlexLayout.SetBasis(enjoyOrderFrame, new global::Xamarin.Forms.FlexBasis(0.49f, true));
			enjoyOrderFrame.Padding = new global::Xamarin.Forms.Thickness(0);
			enjoyOrderFrame.HeightRequest = 90;
			global::Xamarin.Forms.TapGestureRecognizer enjoyOrderTap = new global::Xamarin.Forms.TapGestureRecognizer();
			enjoyOrderTap.Tapped += this.Enjoy_Orders;
			enjoyOrderFrame.GestureRecognizers.Add(enjoyOrderTap);
			global::Xamarin.Forms.Image enjoyOrderImage = new global::Xamarin.Forms.Image();
			enjoyOrderImage.Source = "enjoy_order.png";
			enjoyOrderImage.HeightRequest = 90;
			enjoyOrderImage.BackgroundColor = global::Xamarin.Forms.Color.Transparent;
			enjoyOrderImage.Aspect = global::Xamarin.Forms.Aspect.Fill;
			enjoyOrderFrame.Content = enjoyOrderImage;
			ordersLayout.Children.Add(enjoyOrderFrame);

			global::Xamarin.Forms.Frame systemOrderFrame = new global::Xamarin.Forms.Frame();
			systemOrderFrame.CornerRadius = 10F;
			systemOrderFrame.IsClippedToBounds = true;
			systemOrderFrame.HasShadow = false;
			global::Xamarin.Forms.FlexLayout.SetBasis(systemOrderFrame, new global::Xamarin.Forms.FlexBasis(0.49f, true));
			systemOrderFrame.Padding = new global::Xamarin.Forms.Thickness(0);
			systemOrderFrame.HeightRequest = 90;
			global::Xamarin.Forms.TapGestureRecognizer systemOrderTap = new global::Xamarin.Forms.TapGestureRecognizer();
			systemOrderTap.Tapped += this.System_Order;
			systemOrderFrame.GestureRecognizers.Add(systemOrderTap);
			global::Xamarin.Forms.Image systemOrderImage = new global::Xamarin.Forms.Image();
			systemOrderImage.Source = "stm_rec.png";
			systemOrderImage.HeightRequest = 90;
			systemOrderImage.BackgroundColor = global::Xamarin.Forms.Color.Transparent;
			systemOrderImage.Aspect = global::Xamarin.Forms.Aspect.Fill;
			systemOrderFrame.Content = systemOrderImage;
			ordersLayout.Children.Add(systemOrderFrame);
			Top.Children.Add(ordersLayout);

			Float_Home.Text = "浮窗房间-示意";
			Float_Home.Clicked += this.Float_Home_Clicked;
			Float_Home.IsVisible = false;
			Top.Children.Add(Float_Home);

			global::Xamarin.Forms.FlexLayout.SetBasis(layoutGamesList, new global::Xamarin.Forms.FlexBasis(1f, true));
			layoutGamesList.Direction = global::Xamarin.Forms.FlexDirection.Row;
			layoutGamesList.Wrap = global::Xamarin.Forms.FlexWrap.NoWrap;
			layoutGamesList.Padding = new global::Xamarin.Forms.Thickness(10, 10, 10, 0);
			layoutGamesList.Margin = new global::Xamarin.Forms.Thickness(0, 0, 0, 10);

			game01.Spacing = 4;
			global::Xamarin.Forms.FlexLayout.SetBasis(game01, new global::Xamarin.Forms.FlexBasis(0.1666f, true));
			global::Xamarin.Forms.TapGestureRecognizer game01Tap = new global::Xamarin.Forms.TapGestureRecognizer();
			game01Tap.Tapped += this.TAB1;
			game01.GestureRecognizers.Add(game01Tap);
			global::ImageCircle.Forms.Plugin.Abstractions.CircleImage game01Icon = new global::ImageCircle.Forms.Plugin.Abstractions.CircleImage();
			game01Icon.HeightRequest = 46;
			game01Icon.WidthRequest = 46;
			game01Icon.Source = "cb_icon.png";
			game01Icon.Aspect = global::Xamarin.Forms.Aspect.AspectFit;
			game01.Children.Add(game01Icon);
			global::Xamarin.Forms.Label game01Label = new global::Xamarin.Forms.Label();
			game01Label.Margin = new global::Xamarin.Forms.Thickness(0, 4, 0, 0);
			game01Label.Text = "绝地求生";
			game01Label.TextColor = global::Xamarin.Forms.Color.FromRgba(20, 20, 24, 255);
			game01Label.MaxLines = 1;
			game01Label.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			game01Label.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			game01Label.FontSize = 12;
			game01.Children.Add(game01Label);
			global::Xamarin.Forms.BoxView game01Indicator = new global::Xamarin.Forms.BoxView();
			game01Indicator.IsVisible = true;
			game01Indicator.HeightRequest = 4;
			game01Indicator.WidthRequest = 20;
			game01Indicator.CornerRadius = new global::Xamarin.Forms.CornerRadius(2);
			game01Indicator.Margin = new global::Xamarin.Forms.Thickness(0, 4, 0, 0);
			game01Indicator.BackgroundColor = global::Xamarin.Forms.Color.FromRgba(44, 158, 255, 255);
			game01Indicator.VerticalOptions = global::Xamarin.Forms.LayoutOptions.End;
			game01Indicator.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			game01.Children.Add(game01Indicator);
			layoutGamesList.Children.Add(game01);

			game02.Spacing = 4;
			global::Xamarin.Forms.FlexLayout.SetBasis(game02, new global::Xamarin.Forms.FlexBasis(0.1666f, true));
			global::Xamarin.Forms.TapGestureRecognizer game02Tap = new global::Xamarin.Forms.TapGestureRecognizer();
			game02Tap.Tapped += this.TAB2;
			game02.GestureRecognizers.Add(game02Tap);
			global::ImageCircle.Forms.Plugin.Abstractions.CircleImage game02Icon = new global::ImageCircle.Forms.Plugin.Abstractions.CircleImage();
			game02Icon.HeightRequest = 46;
			game02Icon.WidthRequest = 46;
			game02Icon.Source = "cb_icon.png";
			game02Icon.Aspect = global::Xamarin.Forms.Aspect.AspectFit;
			game02.Children.Add(game02Icon);
			global::Xamarin.Forms.Label game02Label = new global::Xamarin.Forms.Label();
			game02Label.Margin = new global::Xamarin.Forms.Thickness(0, 4, 0, 0);
			game02Label.Text = "王者荣耀";
			game02Label.TextColor = global::Xamarin.Forms.Color.FromRgba(20, 20, 24, 255);
			game02Label.MaxLines = 1;
			game02Label.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			game02Label.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			game02Label.FontSize = 12;
			game02.Children.Add(game02Label);
			global::Xamarin.Forms.BoxView game02Indicator = new global::Xamarin.Forms.BoxView();
			game02Indicator.IsVisible = false;
			game02Indicator.HeightRequest = 4;
			game02Indicator.WidthRequest = 20;
			game02Indicator.CornerRadius = new global::Xamarin.Forms.CornerRadius(2);
			game02Indicator.Margin = new global::Xamarin.Forms.Thickness(0, 4, 0, 0);
			game02Indicator.BackgroundColor = global::Xamarin.Forms.Color.FromRgba(44, 158, 255, 255);
			game02Indicator.VerticalOptions = global::Xamarin.Forms.LayoutOptions.End;
			game02Indicator.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			game02.Children.Add(game02Indicator);
			layoutGamesList.Children.Add(game02);

			global::Xamarin.Forms.StackLayout moreGames = new global::Xamarin.Forms.StackLayout();
			moreGames.Spacing = 4;
			global::Xamarin.Forms.FlexLayout.SetBasis(moreGames, new global::Xamarin.Forms.FlexBasis(0.1666f, true));
			global::ImageCircle.Forms.Plugin.Abstractions.CircleImage moreIcon = new global::ImageCircle.Forms.Plugin.Abstractions.CircleImage();
			moreIcon.HeightRequest = 46;
			moreIcon.WidthRequest = 46;
			moreIcon.Source = "cb_icon.png";
			moreIcon.Aspect = global::Xamarin.Forms.Aspect.AspectFit;
			moreGames.Children.Add(moreIcon);
			global::Xamarin.Forms.Label moreLabel = new global::Xamarin.Forms.Label();
			moreLabel.Margin = new global::Xamarin.Forms.Thickness(0, 4, 0, 0);
			moreLabel.Text = "更多";
			moreLabel.TextColor = global::Xamarin.Forms.Color.FromRgba(20, 20, 24, 255);
			moreLabel.MaxLines = 1;
			moreLabel.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			moreLabel.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
			moreLabel.FontSize = 12;
			moreGames.Children.Add(moreLabel);
			layoutGamesList.Children.Add(moreGames);
			Top.Children.Add(layoutGamesList);
			contentStack.Children.Add(Top);

			Bottom.Padding = new global::Xamarin.Forms.Thickness(10, 0, 10, 0);
			Bottom.BackgroundColor = global::Xamarin.Forms.Color.White;
			Bottom.Margin = new global::Xamarin.Forms.Thickness(0, 10, 0, 0);

			Game1.IsVisible = true;
			Game1.VerticalScrollBarVisibility = global::Xamarin.Forms.ScrollBarVisibility.Never;
			Game1.RowHeight = 110;
			Game1.SelectionMode = global::Xamarin.Forms.ListViewSelectionMode.None;
			Game1.SetBinding(global::Xamarin.Forms.ListView.ItemsSourceProperty, "ListViewSource");
			Game1.IsPullToRefreshEnabled = true;
			global::Xamarin.Forms.DataTemplate game1Template = new global::Xamarin.Forms.DataTemplate(new ItemCellTemplate().LoadDataTemplate);
			Game1.ItemTemplate = game1Template;
			Bottom.Children.Add(Game1);

			Game2.IsVisible = false;
			Game2.VerticalScrollBarVisibility = global::Xamarin.Forms.ScrollBarVisibility.Never;
			Game2.RowHeight = 110;
			Game2.SelectionMode = global::Xamarin.Forms.ListViewSelectionMode.None;
			Game2.SetBinding(global::Xamarin.Forms.ListView.ItemsSourceProperty, "ListViewSource");
			Game2.IsPullToRefreshEnabled = true;
			global::Xamarin.Forms.DataTemplate game2Template = new global::Xamarin.Forms.DataTemplate(new ItemCellTemplate().LoadDataTemplate);
			Game2.ItemTemplate = game2Template;
			Bottom.Children.Add(Game2);
			contentStack.Children.Add(Bottom);

			scrollView.Content = contentStack;
			rootStack.Children.Add(scrollView);
			this.Content = rootStack;
		}
	}
}

#pragma warning restore 1591
