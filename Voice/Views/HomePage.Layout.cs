/*
 * Builds the home page's whole view tree in code instead of XAML, under an AbsoluteLayout root. A
 * full-size ScrollView holds the stacked content, and the overlays are added after it so they draw
 * on top: login prompt, floating search bar, floating games list and reward badge. Data comes only
 * through bindings on the page's BindingContext, such as "Recoms", "Games", "MatchNum" and
 * "MatchIcons_*". The small static and instance helpers build repeated pieces, and AddTapHandler
 * connects taps to the page's event handlers.
 */
using System;
using System.Linq;
using System.Net.Http;
using Acr.UserDialogs;
using FFImageLoading.Forms;
using ImageCircle.Forms.Plugin.Abstractions;
using Voice;
using Voice.CustomCells;
using Voice.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    public partial class HomePage : ContentPage
    {
        // The views that InitializeComponent builds and the other parts use by name.
        HomePage thisPage;
        /// <summary>
        /// Top is the scroll content. Bottom sits inside Top and holds the four RefreshViews, and
        /// Bottom and all four RefreshViews start hidden.
        /// </summary>
        StackLayout Top, Bottom, lobbyslayouthot, layoutReward;
        FlexLayout lobbyslayouttop, lobbyslayout, layoutGamesList, layoutGamesList_top;
        RefreshView ItemsListView_0, ItemsListView_1, ItemsListView_2, ItemsListView_hot;
        ContentView viewUnlogin, gameslists;
        /// <summary>
        /// Its items come from the "Recoms" binding, and the slide show advances every 3500 ms.
        /// </summary>
        PanCardView.CarouselView ads;
        Label lb_Idname, labNotice;
        ImageButton ibtnClear;
        Image imgenjoy;

        /// <summary>
        /// Must run before anything reads the fields, because it creates every view and sets
        /// Content last. Child order in rootLayout decides stacking, so the overlays stay above the
        /// ScrollView. Only the in-scroll search copy's label and clear button are stored in
        /// lb_Idname and ibtnClear. Among the RefreshViews, only ItemsListView_hot binds
        /// IsRefreshing and Command. With proportional positions, viewUnlogin sits at y = (H − 48)
        /// × 1, the bottom edge. The reward badge sits at x = W − 60 and y = (H − 60) × 0.9.
        /// </summary>
        private void InitializeComponent()
        {
            thisPage = this;
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            Shell.SetNavBarIsVisible(this, false);
            IconImageSource = "Hometab1.png";
            Title = "首页";
            Background = new SolidColorBrush(Color.FromHex("#FAFAFA"));
            Padding = new Thickness(0);

            var rootLayout = new AbsoluteLayout { BackgroundColor = Color.FromHex("#FAFAFA") };

            var scrollView = new Xamarin.Forms.ScrollView
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                BackgroundColor = Color.FromHex("#F4F6FA")
            };
            scrollView.Scrolled += ScrollView_Scrolled;
            AbsoluteLayout.SetLayoutFlags(scrollView, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(scrollView, new Rectangle(0, 0, 1, 1));

            Top = new StackLayout
            {
                BackgroundColor = Color.FromHex("#FAFAFA"),
                Spacing = 0
            };

            // Search bar inside the scrolling content
            var searchBar = new StackLayout
            {
                HeightRequest = 50,
                Margin = new Thickness(0, 6, 0, 6),
                BackgroundColor = Color.White,
                Opacity = 0,
                IsVisible = false
            };
            Label searchLabel;
            ImageButton clearButton;
            searchBar.Children.Add(CreateSearchLayout(out searchLabel, out clearButton));
            lb_Idname = searchLabel;
            ibtnClear = clearButton;
            Top.Children.Add(searchBar);

            // Header with background, title and categories
            var header = new AbsoluteLayout { HeightRequest = 250 };

            var headerBackground = new CachedImage
            {
                Source = "homeBg.png",
                Aspect = Aspect.AspectFill,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 200
            };
            AbsoluteLayout.SetLayoutFlags(headerBackground, AbsoluteLayoutFlags.WidthProportional);
            AbsoluteLayout.SetLayoutBounds(headerBackground, new Rectangle(0, 0, 1, 200));
            header.Children.Add(headerBackground);

            var headerContent = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0, 6, 0, 10),
                BackgroundColor = Color.FromHex("#00FFF3D2")
            };
            AbsoluteLayout.SetLayoutFlags(headerContent, AbsoluteLayoutFlags.WidthProportional);
            AbsoluteLayout.SetLayoutBounds(headerContent, new Rectangle(0, 0, 1, 100));

            var titleBar = new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 30,
                Margin = new Thickness(12, 20, 12, 6)
            };
            titleBar.Children.Add(new Label
            {
                Text = "首页",
                TextColor = Color.White,
                FontSize = 16,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center
            });
            var searchIcon = new Image
            {
                BackgroundColor = Color.Transparent,
                Source = "SearchIcocn3.png",
                Aspect = Aspect.AspectFit,
                HeightRequest = 20,
                WidthRequest = 20,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            AddTapHandler(searchIcon, SearchLabelTaped);
            titleBar.Children.Add(searchIcon);
            headerContent.Children.Add(titleBar);

            var categories = new FlexLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Direction = FlexDirection.Row,
                Wrap = FlexWrap.NoWrap,
                Padding = new Thickness(10, 10, 10, 0),
                Margin = new Thickness(0, 0, 0, 10)
            };
            FlexLayout.SetBasis(categories, new FlexBasis(1f, true));
            categories.Children.Add(CreateCategory("热门", "home_01.png"));
            categories.Children.Add(CreateCategory("交友", "home_02.png"));
            categories.Children.Add(CreateCategory("电台", "home_03.png"));
            categories.Children.Add(CreateCategory("唱歌", "home_04.png"));
            headerContent.Children.Add(categories);
            header.Children.Add(headerContent);

            var adsFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10, 5, 10, 0),
                CornerRadius = 10,
                BackgroundColor = Color.Transparent
            };
            AbsoluteLayout.SetLayoutFlags(adsFrame, AbsoluteLayoutFlags.WidthProportional);
            AbsoluteLayout.SetLayoutBounds(adsFrame, new Rectangle(0, 136, 1, 100));

            ads = new PanCardView.CarouselView
            {
                HeightRequest = 100,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#00FAFAFA")
            };
            ads.SetBinding(PanCardView.CardsView.ItemsSourceProperty, "Recoms");
            ads.SetValue(PanCardView.CardsView.SlideShowDurationProperty, 3500);
            ads.SetValue(PanCardView.CardsView.ItemTemplateProperty, CreateRecomItemTemplate());
            var indicators = new PanCardView.Controls.IndicatorsControl();
            indicators.SetValue(PanCardView.Controls.IndicatorsControl.ToFadeDurationProperty, 1500);
            ads.Children.Add(indicators);
            adsFrame.Content = ads;
            header.Children.Add(adsFrame);
            Top.Children.Add(header);

            // Notice ticker
            var noticeFrame = new Frame
            {
                HasShadow = false,
                IsVisible = false,
                IsClippedToBounds = true,
                CornerRadius = 6,
                BackgroundColor = Color.FromHex("#66C4AEFF"),
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                Margin = new Thickness(10, 10, 10, 0)
            };
            var noticeLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 30,
                IsClippedToBounds = true
            };
            noticeLayout.Children.Add(new Image
            {
                HeightRequest = 20,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(6, 0),
                Source = "laba.png",
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFit
            });
            noticeLayout.Children.Add(new BoxView
            {
                WidthRequest = 1,
                HeightRequest = 16,
                Margin = new Thickness(0, 0, 6, 0),
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.FromHex("#B4A8E5"),
                Opacity = 0.4
            });
            labNotice = new Label
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.FromHex("#6845F9"),
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = "",
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(2),
                FontSize = 14
            };
            AddTapHandler(labNotice, Gomy_Tapped);
            noticeLayout.Children.Add(labNotice);
            noticeFrame.Content = noticeLayout;
            Top.Children.Add(noticeFrame);

            // Popular rooms
            var popularTitle = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(6, 0, 0, 10)
            };
            popularTitle.Children.Add(CreateSectionTitle("人气"));
            Top.Children.Add(popularTitle);

            lobbyslayouttop = new FlexLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Direction = FlexDirection.Row,
                Wrap = FlexWrap.NoWrap,
                Margin = new Thickness(12, 0, 12, 8)
            };
            FlexLayout.SetBasis(lobbyslayouttop, new FlexBasis(1f, true));
            BindableLayout.SetItemTemplate(lobbyslayouttop, CreateLobbyItemTemplate());
            Top.Children.Add(lobbyslayouttop);

            // Recommended rooms
            var recommendSection = new StackLayout { Spacing = 0 };
            var recommendHeader = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 30
            };
            AddTapHandler(recommendHeader, ChatRoom_Tapped, "热门");
            var recommendTitle = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(6, 0, 0, 0)
            };
            recommendTitle.Children.Add(CreateSectionTitle("推荐"));
            recommendHeader.Children.Add(recommendTitle);
            recommendSection.Children.Add(recommendHeader);

            lobbyslayouthot = new StackLayout
            {
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            BindableLayout.SetItemTemplate(lobbyslayouthot, CreateLobbyItemTemplate());
            recommendSection.Children.Add(lobbyslayouthot);
            Top.Children.Add(recommendSection);

            // Game match and chat room entries
            var entries = new FlexLayout
            {
                IsVisible = false,
                Direction = FlexDirection.Row,
                Margin = new Thickness(0, 4, 0, 6),
                Wrap = FlexWrap.NoWrap,
                Padding = new Thickness(12, 4, 12, 0),
                JustifyContent = FlexJustify.SpaceBetween,
                HeightRequest = 76,
                IsClippedToBounds = true
            };
            imgenjoy = new Image
            {
                Source = "GameMatch.png",
                HeightRequest = 76,
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.Fill
            };
            entries.Children.Add(CreateEntryCard(imgenjoy, GameMatch_Tap));
            entries.Children.Add(CreateEntryCard(new Image
            {
                Source = "chat_room.png",
                HeightRequest = 76,
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.Fill
            }, ChatRoom_Tapped));
            Top.Children.Add(entries);

            layoutGamesList = new FlexLayout
            {
                IsVisible = false,
                BackgroundColor = Color.White,
                Direction = FlexDirection.Row,
                Wrap = FlexWrap.NoWrap,
                Padding = new Thickness(12, 10, 12, 0),
                Margin = new Thickness(0, 0, 0, 4)
            };
            FlexLayout.SetBasis(layoutGamesList, new FlexBasis(1f, true));
            layoutGamesList.SetBinding(BindableLayout.ItemsSourceProperty, "Games");
            BindableLayout.SetItemTemplate(layoutGamesList, CreateHomeUserDataTemplate());
            Top.Children.Add(layoutGamesList);

            // Match lists
            Bottom = new StackLayout
            {
                Padding = new Thickness(12, 0, 12, 0),
                BackgroundColor = Color.White,
                Margin = new Thickness(0, 0, 0, 0),
                IsVisible = false
            };

            ItemsListView_0 = new RefreshView { IsVisible = false };
            var hotMatchLayout = new FlexLayout
            {
                Wrap = FlexWrap.Wrap,
                Direction = FlexDirection.Row,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 0, 0),
                JustifyContent = FlexJustify.SpaceBetween
            };
            var hotMatchStack = new StackLayout { Spacing = 0 };
            var hotMatchContent = new StackLayout { Spacing = 0 };
            var hotMatchHeader = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 30
            };
            AddTapHandler(hotMatchHeader, GameMatch_Tap);
            var hotMatchTitle = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center
            };
            hotMatchTitle.Children.Add(new Image
            {
                Source = "matchIcon.png",
                WidthRequest = 24,
                HeightRequest = 24,
                Aspect = Aspect.AspectFit,
                Margin = new Thickness(6, 0, 10, 0),
                BackgroundColor = Color.Transparent
            });
            hotMatchTitle.Children.Add(new Label
            {
                Text = "热门赛事",
                FontSize = 16,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black,
                Margin = new Thickness(0, 0, 10, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start
            });
            var matchCount = new Label
            {
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, 0, 10, 0),
                TextColor = Color.FromHex("#808080"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start
            };
            matchCount.SetBinding(Label.TextProperty, new Binding("MatchNum", stringFormat: "{0}场比赛正在进行中"));
            hotMatchTitle.Children.Add(matchCount);
            hotMatchHeader.Children.Add(hotMatchTitle);
            hotMatchHeader.Children.Add(new Image
            {
                Source = "backIcon4.png",
                HeightRequest = 24,
                WidthRequest = 24,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Aspect = Aspect.AspectFit,
                BackgroundColor = Color.Transparent
            });
            hotMatchContent.Children.Add(hotMatchHeader);

            var hotMatchIcons = new FlexLayout
            {
                Wrap = FlexWrap.Wrap,
                Direction = FlexDirection.Row,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 0, 0),
                JustifyContent = FlexJustify.SpaceBetween
            };
            hotMatchIcons.SetBinding(BindableLayout.ItemsSourceProperty, "MatchIcons_Hot");
            BindableLayout.SetItemTemplate(hotMatchIcons, CreateMatchItemTemplate());
            hotMatchContent.Children.Add(hotMatchIcons);
            hotMatchStack.Children.Add(hotMatchContent);
            hotMatchLayout.Children.Add(hotMatchStack);
            ItemsListView_0.Content = hotMatchLayout;
            Bottom.Children.Add(ItemsListView_0);

            ItemsListView_1 = new RefreshView { IsVisible = false };
            var matchIconsCj = CreateMatchIconsLayout("MatchIcons_CJ");
            BindableLayout.SetItemTemplate(matchIconsCj, CreateSecondMatchItemTemplate());
            ItemsListView_1.Content = matchIconsCj;
            Bottom.Children.Add(ItemsListView_1);

            ItemsListView_2 = new RefreshView { IsVisible = false };
            var matchIconsWz = CreateMatchIconsLayout("MatchIcons_WZ");
            BindableLayout.SetItemTemplate(matchIconsWz, CreateSecondMatchItemTemplate());
            ItemsListView_2.Content = matchIconsWz;
            Bottom.Children.Add(ItemsListView_2);

            ItemsListView_hot = new RefreshView();
            ItemsListView_hot.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");
            ItemsListView_hot.SetBinding(RefreshView.CommandProperty, "getlobbyCommand");
            ItemsListView_hot.IsVisible = false;
            lobbyslayout = new FlexLayout
            {
                Wrap = FlexWrap.Wrap,
                Direction = FlexDirection.Row,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 0, 10),
                JustifyContent = FlexJustify.SpaceBetween
            };
            BindableLayout.SetItemTemplate(lobbyslayout, CreateLobbyGridItemTemplate());
            ItemsListView_hot.Content = lobbyslayout;
            Bottom.Children.Add(ItemsListView_hot);
            Top.Children.Add(Bottom);

            scrollView.Content = Top;
            rootLayout.Children.Add(scrollView);

            // Overlay button
            var overlayButton = new Button
            {
                IsVisible = false,
                Text = "蒙层",
                TextColor = Color.GreenYellow,
                BackgroundColor = Color.Red,
                WidthRequest = 60,
                HeightRequest = 30
            };
            overlayButton.Clicked += POP_Clicked;
            AbsoluteLayout.SetLayoutFlags(overlayButton, AbsoluteLayoutFlags.None);
            AbsoluteLayout.SetLayoutBounds(overlayButton, new Rectangle(20, 90, 90, 40));
            rootLayout.Children.Add(overlayButton);

            // Login prompt for guests
            viewUnlogin = new ContentView
            {
                IsVisible = false,
                HeightRequest = 48,
                BackgroundColor = Color.FromHex("#BF000000")
            };
            AbsoluteLayout.SetLayoutFlags(viewUnlogin, AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
            AbsoluteLayout.SetLayoutBounds(viewUnlogin, new Rectangle(0, 1, 1, 48));
            var loginBar = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(12, 0),
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 48,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            AddTapHandler(loginBar, LoginB_Tapped);
            loginBar.Children.Add(new Label
            {
                Text = "登录小鲸歌，享受更多乐趣",
                FontSize = 14,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start
            });
            loginBar.Children.Add(new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 72,
                HeightRequest = 28,
                CornerRadius = 14,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = Color.FromHex("#2C9EFF"),
                Content = new Label
                {
                    Text = "立即登录",
                    FontSize = 12,
                    TextColor = Color.White,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                }
            });
            viewUnlogin.Content = loginBar;
            rootLayout.Children.Add(viewUnlogin);

            // Floating search bar
            var floatingSearch = new ContentView
            {
                BackgroundColor = Color.White,
                IsVisible = false
            };
            AbsoluteLayout.SetLayoutFlags(floatingSearch, AbsoluteLayoutFlags.WidthProportional);
            AbsoluteLayout.SetLayoutBounds(floatingSearch, new Rectangle(0, 0, 1, 62));
            var floatingSearchBar = new StackLayout
            {
                HeightRequest = 50,
                Margin = new Thickness(0, 6, 0, 6)
            };
            Label floatingSearchLabel;
            ImageButton floatingClearButton;
            floatingSearchBar.Children.Add(CreateSearchLayout(out floatingSearchLabel, out floatingClearButton));
            floatingSearch.Content = floatingSearchBar;
            rootLayout.Children.Add(floatingSearch);

            // Floating games list
            gameslists = new ContentView
            {
                IsVisible = false,
                BackgroundColor = Color.White
            };
            AbsoluteLayout.SetLayoutFlags(gameslists, AbsoluteLayoutFlags.WidthProportional);
            AbsoluteLayout.SetLayoutBounds(gameslists, new Rectangle(0, 62, 1, 100));
            var gamesListStack = new StackLayout { Spacing = 0 };
            layoutGamesList_top = new FlexLayout
            {
                BackgroundColor = Color.White,
                Direction = FlexDirection.Row,
                Wrap = FlexWrap.NoWrap,
                Padding = new Thickness(12, 10, 12, 0),
                Margin = new Thickness(0, 0, 0, 10)
            };
            layoutGamesList_top.SetBinding(BindableLayout.ItemsSourceProperty, "Games");
            FlexLayout.SetBasis(layoutGamesList_top, new FlexBasis(1f, true));
            BindableLayout.SetItemTemplate(layoutGamesList_top, CreateHomeUserDataTemplate());
            gamesListStack.Children.Add(layoutGamesList_top);
            gameslists.Content = gamesListStack;
            rootLayout.Children.Add(gameslists);

            // Reward badge
            layoutReward = new StackLayout
            {
                IsVisible = false,
                Spacing = 0,
                WidthRequest = 60,
                HeightRequest = 60,
                Margin = new Thickness(0, 0, 10, 0)
            };
            AbsoluteLayout.SetLayoutBounds(layoutReward, new Rectangle(1, 0.9, 60, 60));
            AbsoluteLayout.SetLayoutFlags(layoutReward, AbsoluteLayoutFlags.PositionProportional);
            AddTapHandler(layoutReward, Reward_Tapped);
            layoutReward.Children.Add(new CachedImage
            {
                Source = "https://res.example/voice/image/activity/home_hb.gif",
                CacheDuration = TimeSpan.FromDays(30),
                WidthRequest = 60,
                HeightRequest = 60,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            });
            rootLayout.Children.Add(layoutReward);

            Content = rootLayout;
        }

        /// <summary>
        /// Each call builds a new 50-high bar and returns its label and clear button through the
        /// out parameters. Both copies route taps to the same SearchLabelTaped and
        /// ibtnClear_Clicked handlers.
        /// </summary>
        private AbsoluteLayout CreateSearchLayout(out Label searchLabel, out ImageButton clearButton)
        {
            var layout = new AbsoluteLayout { HeightRequest = 50 };

            var background = new BoxView
            {
                HeightRequest = 34,
                Margin = new Thickness(10, 0, 10, 0),
                BackgroundColor = Color.FromHex("#E7EAF1"),
                CornerRadius = new CornerRadius(17)
            };
            // Height stays absolute at 34 while Y is proportional, so the pill is centred: (50 −
            // 34) × 0.5 = 8.
            AbsoluteLayout.SetLayoutBounds(background, new Rectangle(0, 0.5, 1, 34));
            AbsoluteLayout.SetLayoutFlags(background, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
            layout.Children.Add(background);

            var icon = new Image
            {
                Source = "SearchIcon.png",
                Aspect = Aspect.AspectFit,
                HeightRequest = 17,
                WidthRequest = 17
            };
            AbsoluteLayout.SetLayoutBounds(icon, new Rectangle(0.06, 0.5, 15, 15));
            AbsoluteLayout.SetLayoutFlags(icon, AbsoluteLayoutFlags.PositionProportional);
            layout.Children.Add(icon);

            searchLabel = new Label
            {
                FontSize = 14,
                TextColor = Color.FromHex("#898C94"),
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                Text = "搜索",
                HeightRequest = 40
            };
            // Width is 0.72 of the bar and X is 0.4 of the leftover space. For a 375 bar that
            // gives a width of 270 and x = (375 − 270) × 0.4 = 42.
            AbsoluteLayout.SetLayoutBounds(searchLabel, new Rectangle(0.4, 0.52, 0.72, 16));
            AbsoluteLayout.SetLayoutFlags(searchLabel, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
            AddTapHandler(searchLabel, SearchLabelTaped);
            layout.Children.Add(searchLabel);

            clearButton = new ImageButton
            {
                IsVisible = false,
                WidthRequest = 14,
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFit,
                Source = "clearButton.png"
            };
            clearButton.Clicked += ibtnClear_Clicked;
            AbsoluteLayout.SetLayoutBounds(clearButton, new Rectangle(0.78, 0.5, 17, 17));
            AbsoluteLayout.SetLayoutFlags(clearButton, AbsoluteLayoutFlags.PositionProportional);
            layout.Children.Add(clearButton);

            var topList = new Image
            {
                IsVisible = false,
                BackgroundColor = Color.Transparent,
                Source = "Toplist.png",
                Aspect = Aspect.AspectFit
            };
            // Hidden from the start, but still wired to TopN_Clicked.
            AbsoluteLayout.SetLayoutBounds(topList, new Rectangle(0.98, 0.5, 0.1, 26));
            AbsoluteLayout.SetLayoutFlags(topList, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
            AddTapHandler(topList, TopN_Clicked);
            layout.Children.Add(topList);

            return layout;
        }

        /// <summary>
        /// A basis of 0.25 lets four categories share one row. The name becomes the tap's
        /// CommandParameter, so ChatRoom_Tapped can tell the categories apart.
        /// </summary>
        private StackLayout CreateCategory(string name, string icon)
        {
            var category = new StackLayout { Spacing = 0 };
            FlexLayout.SetBasis(category, new FlexBasis(0.25f, true));
            AddTapHandler(category, ChatRoom_Tapped, name);
            category.Children.Add(new CircleImage
            {
                Source = icon,
                HeightRequest = 46,
                WidthRequest = 46,
                Aspect = Aspect.AspectFit
            });
            category.Children.Add(new Label
            {
                Margin = new Thickness(0, 4, 0, 0),
                Text = name,
                TextColor = Color.White,
                MaxLines = 1,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold
            });
            return category;
        }

        private static Label CreateSectionTitle(string text)
        {
            return new Label
            {
                Text = text,
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black,
                Margin = new Thickness(6, 0, 10, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start
            };
        }

        /// <summary>
        /// With a 0.49 basis, two cards under SpaceBetween leave a 2% gap between them.
        /// </summary>
        private static Frame CreateEntryCard(Image image, EventHandler tapped)
        {
            var card = new Frame
            {
                CornerRadius = 10,
                IsClippedToBounds = true,
                HasShadow = false,
                Padding = new Thickness(0),
                HeightRequest = 76
            };
            FlexLayout.SetBasis(card, new FlexBasis(0.49f, true));
            AddTapHandler(card, tapped);
            card.Content = image;
            return card;
        }

        /// <summary>
        /// Only binds the items source, so the caller must still set the item template.
        /// </summary>
        private static FlexLayout CreateMatchIconsLayout(string itemsSourcePath)
        {
            var layout = new FlexLayout
            {
                Wrap = FlexWrap.Wrap,
                Direction = FlexDirection.Row,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 0, 10),
                JustifyContent = FlexJustify.SpaceBetween
            };
            layout.SetBinding(BindableLayout.ItemsSourceProperty, itemsSourcePath);
            return layout;
        }

        /// <summary>
        /// Each call adds another recognizer, so registering the same view twice fires the handler
        /// twice. commandParameter defaults to null when a handler doesn't need a source.
        /// </summary>
        private static void AddTapHandler(View view, EventHandler handler, object commandParameter = null)
        {
            var tap = new TapGestureRecognizer { CommandParameter = commandParameter };
            tap.Tapped += handler;
            view.GestureRecognizers.Add(tap);
        }
    }
}
