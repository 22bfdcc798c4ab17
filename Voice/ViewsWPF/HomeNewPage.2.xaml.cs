/*
 * Builds the home page in code: a search row, an ad carousel, a notice bar, two order tiles and
 * game tabs above two lists, all inside one scroll view.
 */
using System.Timers;
using ImageCircle.Forms.Plugin.Abstractions;
using PanCardView;
using PanCardView.Controls;
using PanCardView.Models;
using Plugin.AudioRecorder;
using Voice.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeNewPage : ContentPage
    {
        private StackLayout Top;
        private MyEntry lb_Idname;
        private PanCardView.CarouselView ads;
        private Button Float_Home;
        private FlexLayout layoutGamesList;
        private StackLayout game01;
        private StackLayout game02;
        private StackLayout Bottom;
        /// <summary>
        /// Game1 and Game2 bind the same ListViewSource path; only Game1 starts visible, matching
        /// the visible indicator bar under game01.
        /// </summary>
        private ListView Game1;
        private ListView Game2;

        public HomeNewPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The carousel and lists bind by path, so they stay empty until a BindingContext exposing
        /// CarouselViewSource and ListViewSource is set; this method sets none.
        /// </summary>
        private void InitializeComponent()
        {
            Shell.SetNavBarIsVisible(this, false);
            Shell.SetTabBarIsVisible(this, false);

            var pageBackground = Color.FromRgb(244, 246, 250);
            var textColor = Color.FromRgb(20, 20, 24);
            var indicatorColor = Color.FromRgb(44, 158, 255);
            var proportionalXYWidth = AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional;

            // Search bar
            var searchBackground = new BoxView
            {
                HeightRequest = 34,
                Margin = new Thickness(10, 0, 10, 0),
                BackgroundColor = Color.FromRgb(231, 234, 241),
                CornerRadius = new CornerRadius(17)
            };
            AbsoluteLayout.SetLayoutBounds(searchBackground, new Rectangle(0, 0.5, 0.89, 34));
            AbsoluteLayout.SetLayoutFlags(searchBackground, proportionalXYWidth);

            var searchIcon = new Image
            {
                Source = "Assets/SearchIcon.png",
                Aspect = Aspect.AspectFit,
                HeightRequest = 17,
                WidthRequest = 17
            };
            AbsoluteLayout.SetLayoutBounds(searchIcon, new Rectangle(0.05, 0.5, 17, 17));
            AbsoluteLayout.SetLayoutFlags(searchIcon, AbsoluteLayoutFlags.PositionProportional);

            lb_Idname = new MyEntry
            {
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                Placeholder = "搜索品类、游戏名称、昵称、ID",
                HeightRequest = 40,
                ReturnType = ReturnType.Search
            };
            AbsoluteLayout.SetLayoutBounds(lb_Idname, new Rectangle(0.4, 0.52, 0.72, 16));
            AbsoluteLayout.SetLayoutFlags(lb_Idname, proportionalXYWidth);

            var clearButton = new ImageButton
            {
                IsVisible = false,
                WidthRequest = 14,
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFit,
                Source = "Assets/clearButton.png"
            };
            AbsoluteLayout.SetLayoutBounds(clearButton, new Rectangle(0.78, 0.5, 17, 17));
            AbsoluteLayout.SetLayoutFlags(clearButton, AbsoluteLayoutFlags.PositionProportional);

            var topListImage = new Image
            {
                BackgroundColor = Color.Transparent,
                Source = "Assets/Toplist.png",
                Aspect = Aspect.AspectFit
            };
            AbsoluteLayout.SetLayoutBounds(topListImage, new Rectangle(0.99, 0.5, 0.1, 26));
            AbsoluteLayout.SetLayoutFlags(topListImage, proportionalXYWidth);
            var topListTap = new TapGestureRecognizer();
            topListTap.Tapped += TopN_Clicked;
            topListImage.GestureRecognizers.Add(topListTap);

            var searchLayout = new AbsoluteLayout { HeightRequest = 50 };
            searchLayout.Children.Add(searchBackground);
            searchLayout.Children.Add(searchIcon);
            searchLayout.Children.Add(lb_Idname);
            searchLayout.Children.Add(clearButton);
            searchLayout.Children.Add(topListImage);

            var searchRow = new StackLayout
            {
                HeightRequest = 50,
                Margin = new Thickness(0, 6, 0, 6)
            };
            searchRow.Children.Add(searchLayout);

            // Ad carousel
            ads = new PanCardView.CarouselView
            {
                Margin = new Thickness(10, 0, 10, 0),
                HeightRequest = 150,
                SlideShowDuration = 3500,
                ItemTemplate = new DataTemplate(new CarouselItemTemplate { root = this }.LoadDataTemplate)
            };
            ads.SetBinding(CardsView.ItemsSourceProperty, "CarouselViewSource");
            ads.Children.Add(new IndicatorsControl { ToFadeDuration = 1500 });

            var voiceButton = new Button
            {
                IsVisible = false,
                Text = "语音",
                HeightRequest = 40,
                BackgroundColor = Color.Pink
            };

            // Notice bar
            var noticeIcon = new Image
            {
                HeightRequest = 20,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(6, 0),
                Source = "Assets/laba.png",
                BackgroundColor = Color.Transparent,
                Aspect = Aspect.AspectFit
            };

            var noticeSeparator = new BoxView
            {
                WidthRequest = 1,
                HeightRequest = 16,
                Margin = new Thickness(6, 0),
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.FromRgb(180, 168, 229),
                Opacity = 0.4
            };

            var noticeTitle = new Label
            {
                Text = "恭喜",
                FontSize = 14,
                Margin = new Thickness(0, 0, 6, 0),
                TextColor = textColor,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            var noticeText = new Label
            {
                Text = "星河VIP登记达到了9！！！",
                FontSize = 14,
                TextColor = Color.FromRgb(104, 69, 249),
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            var noticeLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 30,
                Spacing = 0,
                IsClippedToBounds = true
            };
            noticeLayout.Children.Add(noticeIcon);
            noticeLayout.Children.Add(noticeSeparator);
            noticeLayout.Children.Add(noticeTitle);
            noticeLayout.Children.Add(noticeText);

            var noticeFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                CornerRadius = 6,
                BackgroundColor = Color.FromRgba(196, 174, 255, 102),
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                Margin = new Thickness(10, 16, 10, 0),
                Content = noticeLayout
            };

            // Order entries
            var enjoyOrderFrame = new Frame
            {
                CornerRadius = 10,
                IsClippedToBounds = true,
                HasShadow = false,
                Padding = new Thickness(0),
                HeightRequest = 90,
                Content = new Image
                {
                    Source = "Assets/enjoy_order.png",
                    HeightRequest = 90,
                    BackgroundColor = Color.Transparent,
                    Aspect = Aspect.Fill
                }
            };
            FlexLayout.SetBasis(enjoyOrderFrame, new FlexBasis(0.49f, true));
            var enjoyOrderTap = new TapGestureRecognizer();
            enjoyOrderTap.Tapped += Enjoy_Orders;
            enjoyOrderFrame.GestureRecognizers.Add(enjoyOrderTap);

            var systemOrderFrame = new Frame
            {
                CornerRadius = 10,
                IsClippedToBounds = true,
                HasShadow = false,
                Padding = new Thickness(0),
                HeightRequest = 90,
                Content = new Image
                {
                    Source = "Assets/stm_rec.png",
                    HeightRequest = 90,
                    BackgroundColor = Color.Transparent,
                    Aspect = Aspect.Fill
                }
            };
            FlexLayout.SetBasis(systemOrderFrame, new FlexBasis(0.49f, true));
            var systemOrderTap = new TapGestureRecognizer();
            systemOrderTap.Tapped += System_Order;
            systemOrderFrame.GestureRecognizers.Add(systemOrderTap);

            var ordersLayout = new FlexLayout
            {
                Direction = FlexDirection.Row,
                Margin = new Thickness(0, 4, 0, 6),
                Wrap = FlexWrap.NoWrap,
                Padding = new Thickness(10, 4, 10, 0),
                JustifyContent = FlexJustify.SpaceBetween,
                HeightRequest = 90,
                IsClippedToBounds = true
            };
            ordersLayout.Children.Add(enjoyOrderFrame);
            ordersLayout.Children.Add(systemOrderFrame);

            Float_Home = new Button
            {
                Text = "浮窗房间-示意",
                IsVisible = false
            };
            Float_Home.Clicked += Float_Home_Clicked;

            // Game tabs
            game01 = new StackLayout { Spacing = 4 };
            FlexLayout.SetBasis(game01, new FlexBasis(0.1666f, true));
            var game01Tap = new TapGestureRecognizer();
            game01Tap.Tapped += TAB1;
            game01.GestureRecognizers.Add(game01Tap);
            game01.Children.Add(new CircleImage
            {
                HeightRequest = 46,
                WidthRequest = 46,
                Source = "Assets/cb_icon.png",
                Aspect = Aspect.AspectFit
            });
            game01.Children.Add(new Label
            {
                Margin = new Thickness(0, 4, 0, 0),
                Text = "绝地求生",
                TextColor = textColor,
                MaxLines = 1,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 12
            });
            game01.Children.Add(new BoxView
            {
                IsVisible = true,
                HeightRequest = 4,
                WidthRequest = 20,
                CornerRadius = new CornerRadius(2),
                Margin = new Thickness(0, 4, 0, 0),
                BackgroundColor = indicatorColor,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Center
            });

            game02 = new StackLayout { Spacing = 4 };
            FlexLayout.SetBasis(game02, new FlexBasis(0.1666f, true));
            var game02Tap = new TapGestureRecognizer();
            game02Tap.Tapped += TAB2;
            game02.GestureRecognizers.Add(game02Tap);
            game02.Children.Add(new CircleImage
            {
                HeightRequest = 46,
                WidthRequest = 46,
                Source = "Assets/cb_icon.png",
                Aspect = Aspect.AspectFit
            });
            game02.Children.Add(new Label
            {
                Margin = new Thickness(0, 4, 0, 0),
                Text = "王者荣耀",
                TextColor = textColor,
                MaxLines = 1,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 12
            });
            game02.Children.Add(new BoxView
            {
                IsVisible = false,
                HeightRequest = 4,
                WidthRequest = 20,
                CornerRadius = new CornerRadius(2),
                Margin = new Thickness(0, 4, 0, 0),
                BackgroundColor = indicatorColor,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Center
            });

            var moreGames = new StackLayout { Spacing = 4 };
            FlexLayout.SetBasis(moreGames, new FlexBasis(0.1666f, true));
            moreGames.Children.Add(new CircleImage
            {
                HeightRequest = 46,
                WidthRequest = 46,
                Source = "Assets/cb_icon.png",
                Aspect = Aspect.AspectFit
            });
            moreGames.Children.Add(new Label
            {
                Margin = new Thickness(0, 4, 0, 0),
                Text = "更多",
                TextColor = textColor,
                MaxLines = 1,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 12
            });

            layoutGamesList = new FlexLayout
            {
                Direction = FlexDirection.Row,
                Wrap = FlexWrap.NoWrap,
                Padding = new Thickness(10, 10, 10, 0),
                Margin = new Thickness(0, 0, 0, 10)
            };
            FlexLayout.SetBasis(layoutGamesList, new FlexBasis(1f, true));
            layoutGamesList.Children.Add(game01);
            layoutGamesList.Children.Add(game02);
            layoutGamesList.Children.Add(moreGames);

            Top = new StackLayout
            {
                BackgroundColor = Color.White,
                Spacing = 0
            };
            Top.Children.Add(searchRow);
            Top.Children.Add(ads);
            Top.Children.Add(voiceButton);
            Top.Children.Add(noticeFrame);
            Top.Children.Add(ordersLayout);
            Top.Children.Add(Float_Home);
            Top.Children.Add(layoutGamesList);

            // Lists
            Game1 = new ListView
            {
                IsVisible = true,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                RowHeight = 110,
                SelectionMode = ListViewSelectionMode.None,
                IsPullToRefreshEnabled = true,
                ItemTemplate = new DataTemplate(new Game1ItemTemplate { root = this }.LoadDataTemplate)
            };
            Game1.SetBinding(ListView.ItemsSourceProperty, "ListViewSource");

            Game2 = new ListView
            {
                IsVisible = false,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                RowHeight = 110,
                SelectionMode = ListViewSelectionMode.None,
                IsPullToRefreshEnabled = true,
                ItemTemplate = new DataTemplate(new Game2ItemTemplate { root = this }.LoadDataTemplate)
            };
            Game2.SetBinding(ListView.ItemsSourceProperty, "ListViewSource");

            Bottom = new StackLayout
            {
                Padding = new Thickness(10, 0, 10, 0),
                BackgroundColor = Color.White,
                Margin = new Thickness(0, 10, 0, 0)
            };
            Bottom.Children.Add(Game1);
            Bottom.Children.Add(Game2);

            var contentLayout = new StackLayout
            {
                BackgroundColor = pageBackground,
                Spacing = 0
            };
            contentLayout.Children.Add(Top);
            contentLayout.Children.Add(Bottom);

            var scrollView = new ScrollView
            {
                BackgroundColor = pageBackground,
                Content = contentLayout
            };

            var rootLayout = new StackLayout { Spacing = 0 };
            rootLayout.Children.Add(scrollView);

            Content = rootLayout;
        }
    }
}
