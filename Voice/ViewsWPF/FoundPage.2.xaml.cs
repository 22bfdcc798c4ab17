/*
 * Builds the page's visual tree in code: six item templates and a selector become resources, then
 * a top bar with two tappable tabs and a publish button sits above a pull-to-refresh card feed and
 * a hidden load-more list.
 */
namespace Voice.ViewsWPF
{
    using Xamarin.Forms;
    using FFImageLoading.Forms;
    using Plugin.Settings;
    using Xamarin.Forms.Xaml;
    using FFImageLoading.Transformations;
    using PanCardView;
    using FFImageLoading.Extensions;
    using Plugin.InputKit.Shared.Controls;
    using Plugin.Media.Abstractions;
    using PanCardView.Controls;
    using Xamarin.Forms.Shapes;
    using Voice.Models;
    using Microsoft.AspNetCore.SignalR.Client;
    using Plugin.AudioRecorder;
    using Acr.UserDialogs;
    using Plugin.Media;
    using Refractored.XamForms.PullToRefresh;
    using Plugin.Permissions.Abstractions;
    using Plugin.Settings.Abstractions;

    public partial class FoundPage : ContentPage
    {
        /// <summary>
        /// Bindings such as Founds, Recoms and RefreshCommand resolve against the page's
        /// BindingContext, which this method never sets; the second tab's list starts hidden while
        /// the feed is visible.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            var imageOneV = new DataTemplate(this.LoadImageOneVTemplate);
            resources.Add("image_One_V", imageOneV);
            var imageOneH = new DataTemplate(this.LoadImageOneHTemplate);
            resources.Add("image_One_H", imageOneH);
            var imageTwo = new DataTemplate(this.LoadImageTwoTemplate);
            resources.Add("image_Two", imageTwo);
            var imageThree = new DataTemplate(this.LoadImageThreeTemplate);
            resources.Add("image_Three", imageThree);
            var videoOneV = new DataTemplate(this.LoadVideoOneVTemplate);
            resources.Add("video_One_V", videoOneV);
            var videoOneH = new DataTemplate(this.LoadVideoOneHTemplate);
            resources.Add("video_One_H", videoOneH);
            resources.Add("imageTemplateSelector", new ImageTemplateSelector
            {
                Image_One_V = imageOneV,
                Image_One_H = imageOneH,
                Image_Two = imageTwo,
                Image_Three = imageThree,
                Video_One_V = videoOneV,
                Video_One_H = videoOneH
            });
            this.Resources = resources;

            this.IconImageSource = "FoundTab1.png";
            this.Title = (string)new TranslateExtension { Text = "FoundTab" }.ProvideValue(null);

            this.Main = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.FromRgb(245, 246, 250),
                Spacing = 0
            };

            this.TopBar = new Grid { BackgroundColor = Color.White };
            this.TopBar.RowDefinitions.Add(new RowDefinition { Height = 60 });
            this.TopBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            this.TopBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            this.TopBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var tabs = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 6, 0, 0)
            };
            Grid.SetRow(tabs, 0);
            Grid.SetColumn(tabs, 1);

            var tabItems = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.Center
            };

            this.follower = new StackLayout
            {
                Margin = new Thickness(0, 0, 16, 0),
                WidthRequest = 36,
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 0,
                BackgroundColor = Color.Transparent
            };
            var followerTap = new TapGestureRecognizer();
            followerTap.Tapped += this.Follower_Tapped;
            this.follower.GestureRecognizers.Add(followerTap);
            this.followerText = new Label
            {
                Text = "推荐",
                TextColor = Color.FromRgb(20, 20, 24),
                HeightRequest = 20,
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            this.follower.Children.Add(this.followerText);
            this.follower.Children.Add(new BoxView
            {
                HeightRequest = 4,
                CornerRadius = 2,
                WidthRequest = 20,
                BackgroundColor = Color.FromRgb(20, 20, 24),
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 6, 0, 0)
            });
            tabItems.Children.Add(this.follower);

            this.fans = new StackLayout
            {
                WidthRequest = 36,
                Spacing = 0
            };
            var fansTap = new TapGestureRecognizer();
            fansTap.Tapped += this.Fans_Tapped;
            this.fans.GestureRecognizers.Add(fansTap);
            this.FansText = new Label
            {
                Text = "关注",
                TextColor = Color.FromRgb(151, 151, 159),
                HeightRequest = 20,
                FontSize = 16,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            this.fans.Children.Add(this.FansText);
            this.fans.Children.Add(new BoxView
            {
                HeightRequest = 4,
                CornerRadius = 2,
                WidthRequest = 20,
                IsVisible = false,
                BackgroundColor = Color.FromRgb(20, 20, 24),
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 6, 0, 0)
            });
            tabItems.Children.Add(this.fans);
            tabs.Children.Add(tabItems);
            this.TopBar.Children.Add(tabs);

            var publishButton = new ImageButton
            {
                HeightRequest = 24,
                WidthRequest = 24,
                Source = "Assets/publishIcon.png",
                BackgroundColor = new Color(1, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            publishButton.Clicked += this.Publish;
            Grid.SetRow(publishButton, 0);
            Grid.SetColumn(publishButton, 2);
            this.TopBar.Children.Add(publishButton);
            this.Main.Children.Add(this.TopBar);

            var body = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 0),
                Spacing = 0
            };

            this.pullfollower = new StackLayout();
            var refresh = new RefreshView { RefreshColor = Color.Teal };
            refresh.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");
            refresh.SetBinding(RefreshView.CommandProperty, "RefreshCommand");

            this.followerDel = new ScrollView { IsVisible = true };
            this.followerDel.Scrolled += this.followerDel_Scrolled;

            var followerContent = new StackLayout { Spacing = 0 };

            this.ads = new PanCardView.CarouselView
            {
                HeightRequest = 150,
                BackgroundColor = Color.White
            };
            AbsoluteLayout.SetLayoutBounds(this.ads, new Xamarin.Forms.Rectangle(0, 0, 1, 300));
            AbsoluteLayout.SetLayoutFlags(this.ads, AbsoluteLayoutFlags.YProportional | AbsoluteLayoutFlags.WidthProportional);
            this.ads.SetBinding(CardsView.ItemsSourceProperty, "Recoms");
            this.ads.SetValue(CardsView.SlideShowDurationProperty, 3500);
            this.ads.SetValue(CardsView.ItemTemplateProperty, new DataTemplate(this.LoadAdTemplate));
            var indicators = new IndicatorsControl();
            indicators.SetValue(IndicatorsControl.ToFadeDurationProperty, 1500);
            this.ads.Children.Add(indicators);
            followerContent.Children.Add(this.ads);

            var feed = new StackLayout
            {
                Padding = new Thickness(10, 0, 10, 0),
                Margin = new Thickness(0, 10, 0, 0),
                Spacing = 0
            };
            this.flowLayout = new FlowLayout
            {
                ColumnSpacing = 10,
                RowSpacing = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            this.flowLayout.SetBinding(FlowLayout.ItemsSourceProperty, new Binding("Founds", BindingMode.TwoWay));
            this.flowLayout.SetValue(FlowLayout.ColumnProperty, 2);
            this.flowLayout.SetValue(FlowLayout.ItemTemplateProperty, new DataTemplate(this.LoadFoundTemplate));
            feed.Children.Add(this.flowLayout);
            followerContent.Children.Add(feed);

            this.followerDel.Content = followerContent;
            refresh.Content = this.followerDel;
            this.pullfollower.Children.Add(refresh);
            body.Children.Add(this.pullfollower);

            this.pullfans = new StackLayout();
            this.fansDel = new StackLayout
            {
                IsVisible = false,
                Spacing = 0
            };
            var subFoundList = new LoadMoreListView
            {
                BackgroundColor = Color.White,
                SelectionMode = ListViewSelectionMode.None,
                SeparatorColor = Color.FromRgb(231, 234, 240),
                SeparatorVisibility = SeparatorVisibility.Default,
                HasUnevenRows = true
            };
            subFoundList.SetBinding(LoadMoreListView.LoadMoreCommandProperty, "RefreshSubCommand");
            subFoundList.SetBinding(ListView.ItemsSourceProperty, new Binding("SubFounds", BindingMode.TwoWay));
            subFoundList.SetValue(LoadMoreListView.CanLoadMoreProperty, true);
            subFoundList.ItemTemplate = new DataTemplate(this.LoadSubFoundTemplate);
            this.fansDel.Children.Add(subFoundList);
            this.pullfans.Children.Add(this.fansDel);
            body.Children.Add(this.pullfans);
            this.Main.Children.Add(body);

            this.Content = this.Main;
        }
    }
}
