/*
 * Runs a home page with two feeds, articles shown in `cards` and matches in `dataListView`, both
 * fed by one `HomeViewModel`. `init` creates the view model, turns both pull-to-refresh spinners
 * on and awaits `Verify` behind a loading overlay. Refresh handlers call the view model's "First"
 * fetch on a background task; the threshold handlers advance a page counter and fetch more. Both
 * paths then go through `addData` or `addData_Match`, which rebuild the tag tabs from
 * `viewModel.Tags` and copy `Articles0` or `Matchs0` into the bound collections on the main
 * thread. `OnAppearing` sizes the header for the platform and screen, and the template factories
 * build item views in code whose taps open article or match details.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using ImageCircle.Forms.Plugin.Abstractions;
using PanCardView;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Voice.Common;
using Voice.CustomCells;
using Voice.CustomControl;
using Voice.Helpers;
using Voice.Models.Home;
using Voice.Models.User;
using Voice.Services;
using Voice.Views.Competition;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Swapped for a new instance by `addData` and `OnAppearing` rather than edited in place,
        /// so the page raises `OnPropertyChanged("TabViewItems")` after each swap to make bindings
        /// pick up the new collection.
        /// </summary>
        public ObservableCollection<ArticleTabViewModel> TabViewItems { get; set; }
        /// <summary>
        /// Works like `TabViewItems` but for the match tabs, and only `addData_Match` replaces it.
        /// </summary>
        public ObservableCollection<ArticleTabViewModel> TabViewItems_Match { get; set; }
        /// <summary>
        /// Every handler uses this shared view model. `init` assigns it before its first await, so
        /// it is already set when the constructor returns.
        /// </summary>
        HomeViewModel viewModel;
        public bool isRefreshing_match = false;

        public HomePage()
        {
            InitializeComponent();
            // `init` is not awaited, so the constructor returns while `Verify` is still pending
            // and both spinners are already showing.
            init();
            NavigationPage.SetHasNavigationBar(this, false);
        }

        async void init()
        {
            viewModel = new HomeViewModel();

            // These spinners stay on until `Article_Refreshing` and `Match_Refreshing` switch them
            // off in their main-thread callbacks.
            article_pullToReresh.IsRefreshing = true;
            match_pullToReresh.IsRefreshing = true;
            this.ifResume = false;

            // `ShowLD` and `CloseLD` form a pair, and the finally block closes the overlay even
            // when `Verify` throws.
            CommonFunctionService.ShowLD();
            try
            {
                var result = await viewModel.Verify();
            }
            catch (Exception)
            {
            }
            finally
            {
                CommonFunctionService.CloseLD();
            }
        }


        #region 文章处理
        /// <summary>
        /// Calls `GetArticlesFirst`, then `addData` rebuilds the tabs and cards. The reset below is
        /// posted from the same background thread after `addData`'s dispatch, so it lands on the
        /// rebuilt card source.
        /// </summary>
        public void Article_Refreshing(object sender, EventArgs e)
        {
            // The fetch runs off the UI thread and the spinner is only switched off inside
            // BeginInvokeOnMainThread, which runs whether or not GetArticlesFirst throws.
            Task.Run(async () =>
            {
                try
                {
                    var result = await viewModel.GetArticlesFirst();
                    this.addData();
                }
                catch (Exception)
                {
                }

                // cards.Position and the tab Index are set through the same main-thread
                // dispatch used for the spinner.
                Device.BeginInvokeOnMainThread(() =>
                {
                    cards.Position = 0;
                    system_message_tabview.Index = 0;
                    article_pullToReresh.IsRefreshing = false;
                });
            });


        }

        // data bottom append
        private void ListView_RemainingItemsThresholdReached(object sender, EventArgs e)
        {
            // The counter is advanced on the UI thread before the background fetch starts, for
            // example from 1 to 2, so anything `GetArticles` reads from it sees the new value.
            // `addData` then resets the tab index to 0 and reassigns `cards.ItemsSource`.
            viewModel.ArticlesIndex = viewModel.ArticlesIndex + 1;
            Task.Run(async () =>
            {
                await viewModel.GetArticles();
                this.addData();
            });
        }

        // 文章推送
        private void addData()
        {
            // A fresh collection is built off the UI thread and handed to the binding only inside
            // the dispatch. A leading tab with `tagId` 0 comes before one tab per tag, so three
            // tags give four items.
            ObservableCollection<ArticleTabViewModel> tmp = new ObservableCollection<ArticleTabViewModel>();
            tmp.Add(new ArticleTabViewModel { Title = "全部", tagId = 0 });
            foreach (ArticleTag item in viewModel.Tags)
            {
                tmp.Add(new ArticleTabViewModel { Title = item.title, tagId = item.id });
            }

            Device.BeginInvokeOnMainThread(() =>
            {

                system_message_tabview.Index = 0;
                TabViewItems = tmp;
                OnPropertyChanged("TabViewItems");

                // The bound `Articles` collection is reused rather than replaced. It is cleared
                // and refilled so that its contents always mirror `Articles0` exactly after each
                // fetch.
                viewModel.Articles.Clear();
                foreach (Article item in viewModel.Articles0)
                {
                    viewModel.Articles.Add(item);
                }
                cards.ItemsSource = viewModel.Articles;
            });
        }
        #endregion


        #region 比赛信息选项卡切换
        protected override void OnAppearing()
        {
            // `TabViewItems` is null only before the first `addData` runs. This fallback gives the
            // tab view a single tab with `tagId` 0.
            if (TabViewItems == null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    TabViewItems = new ObservableCollection<ArticleTabViewModel> {
                        new ArticleTabViewModel { Title = "全部", tagId = 0}
                    };

                });
            }
            OnPropertyChanged("TabViewItems");
            // In device-independent units, a display taller than 800 is treated as a tall-screen
            // iPhone that needs the taller 68 header with a fixed 20 top margin.
            bool isIPhoneX = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density > 800;
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                title_header.HeightRequest = 48;
                // The 48 high header takes the same fixed 10 top margin as on a short screen below.
                title_header.Margin = new Thickness(0, 10, 0, 0);
            }
            else
            {
                if (isIPhoneX)
                {
                    title_header.HeightRequest = 68;
                    title_header.Margin = new Thickness(0, 20, 0, 0);
                }
                else
                {
                    title_header.HeightRequest = 48;
                    // On a short iOS screen, the margin is half the display height in device units
                    // when the pixel height is more than twice the page height. For example, 1334
                    // pixels at density 2 with a page height of 600 gives 1334 > 1200, so the top
                    // margin is 1334 / (2 × 2) = 333.5. Otherwise the margin is 10.
                    title_header.Margin = DeviceDisplay.MainDisplayInfo.Height > this.Height * 2 ? new Thickness(0, DeviceDisplay.MainDisplayInfo.Height / (float)(2 * DeviceDisplay.MainDisplayInfo.Density), 0, 0) : new Thickness(0, 10, 0, 0);
                }
            }

            // The header is sized before the base call, and this runs on every appearance, not
            // only the first.
            base.OnAppearing();
        }
        #endregion


        void CollectionView_Focused(System.Object sender, Voice.Controls.FocusedChangedEventArgs e)
        {
            try
            {
                // When no card is focused, `cards.Focused` is null. The resulting exception is
                // caught below, so nothing is logged.
                Console.WriteLine(cards.Focused.ArticleId);
            }
            catch (Exception ex)
            {

            }
        }

        #region 比赛推送处理
        /// <summary>
        /// Mirrors `Article_Refreshing` for matches. `GetMatchsFirst` is not wrapped in try, so if
        /// it throws, the task ends faulted and neither `addData_Match` nor the spinner reset runs.
        /// </summary>
        public void Match_Refreshing(object sender, EventArgs e)
        {
            Task.Run(async () =>
            {
                var result = await viewModel.GetMatchsFirst();
                this.addData_Match();

                Device.BeginInvokeOnMainThread(() =>
                {
                    match_tabview.Index = 0;
                    match_pullToReresh.IsRefreshing = false;
                    // After the tab index goes back to 0, the list scrolls back to its first item.
                    dataListView.ScrollTo(0);
                });
            });
        }

        // 比赛信息推送
        private void addData_Match()
        {
            ObservableCollection<ArticleTabViewModel> tmp = new ObservableCollection<ArticleTabViewModel>();
            tmp.Add(new ArticleTabViewModel { Title = "全部", tagId = 0 });
            // Match tabs are built from the same `viewModel.Tags` list as the article tabs, with
            // the same leading tab with `tagId` 0.
            foreach (ArticleTag item in viewModel.Tags)
            {
                tmp.Add(new ArticleTabViewModel { Title = item.title, tagId = item.id });
            }

            Device.BeginInvokeOnMainThread(() =>
            {

                match_tabview.Index = 0;
                TabViewItems_Match = tmp;
                OnPropertyChanged("TabViewItems_Match");

                // `Matchs` is cleared and refilled in place from `Matchs0`. Unlike the article
                // path, no `ItemsSource` is reassigned, so the list depends on the collection's
                // change notifications.
                viewModel.Matchs.Clear();
                foreach (Match item in viewModel.Matchs0)
                {
                    viewModel.Matchs.Add(item);
                }
            });
        }

        // data bottom append
        private void Match_RemainingItemsThresholdReached(object sender, EventArgs e)
        {
            // As with articles, the counter moves up by one before the background `GetMatchs`
            // call. `addData_Match` then resets the tabs and refills `Matchs`.
            viewModel.MatchsIndex = viewModel.MatchsIndex + 1;
            Task.Run(async () =>
            {
                await viewModel.GetMatchs();
                this.addData_Match();
            });
        }

        /// <summary>
        /// Casts the tapped view's `BindingContext` to `MatchTest`, shows a toast, and opens
        /// details for its `MatchInfo`. A null or differently typed context throws inside the try,
        /// and the catch shows a toast instead.
        /// </summary>
        public void TapGestureRecognizer_Tapped_Match(object sender, EventArgs e)
        {
            try
            {
                // The tapped item arrives through the view's BindingContext, which is the whole
                // item the match template is bound to.
                MatchTest data = (MatchTest)((View)sender).BindingContext;

                if (data != null)
                {
                    MyUIAlert.toast(data.SignUpCancelTime);
                }
                else
                {
                    MyUIAlert.toast("fuck" + ((View)sender).ClassId);
                }

                ObservableCollection<Match> list = new ObservableCollection<Match>();
                list.Add(data.MatchInfo);

                Match info = data.MatchInfo;
                // Navigation happens only for a real id. For example, null, "0" and "" are all
                // skipped, while "15" opens the page.
                if (info.id != null && info.id != "0" && info.id != "")
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        MatchDetailsPage matchDetailsPage = new MatchDetailsPage(info);
                        // The details page is pushed without animation onto the navigation stack
                        // of `Application.Current.MainPage`, not onto this page's own
                        // `Navigation`.
                        Application.Current.MainPage.Navigation.PushAsync(matchDetailsPage, false);
                    });
                }
            }
            catch (Exception ea)
            {
                MyUIAlert.toast("fuck400");
            }
        }
        #endregion

        /// <summary>
        /// Reads the article id from `ClassId` and passes it to `OpenArticleDetail` on a background
        /// task. The catch covers only the cast and the `ClassId` read, and failures inside
        /// `OpenArticleDetail` stay in that task.
        /// </summary>
        public void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The article id is read from the view's ClassId, which the entry template binds
                // to the item's hb_id.
                string ArticleId = ((View)sender).ClassId;

                Task.Run(async () =>
                {
                    await viewModel.OpenArticleDetail(ArticleId);
                });
            }
            catch (Exception ex)
            {
                MyUIAlert.toast("fuck300");
            }
        }

        bool ifResume = false;

        #region 列表模板
        // 标签小图标
        DataTemplate CreateTagIconTemplate()
        {
            // The 20 by 20 image sits in a frame whose corner radius of 10 is half its size, so
            // clipping shows it as a circle. The "." binding makes each item itself the image
            // source.
            return new DataTemplate(() =>
            {
                CachedImage image = new CachedImage
                {
                    HeightRequest = 20,
                    WidthRequest = 20,
                    Aspect = Aspect.AspectFill
                };
                image.SetBinding(CachedImage.SourceProperty, ".");

                return new Frame
                {
                    HasShadow = false,
                    Padding = new Thickness(0),
                    CornerRadius = 10,
                    Margin = new Thickness(0, 0, 4, 0),
                    IsClippedToBounds = true,
                    HeightRequest = 20,
                    WidthRequest = 20,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    Content = image
                };
            });
        }

        // 分类入口
        DataTemplate CreateCategoryItemTemplate()
        {
            return new DataTemplate(() =>
            {
                StackLayout layout = new StackLayout
                {
                    Spacing = 4,
                    BackgroundColor = Color.White
                };
                // A relative basis of 0.1666 gives each entry about one sixth of the row width.
                FlexLayout.SetBasis(layout, new FlexBasis(0.1666f, true));

                TapGestureRecognizer tap = new TapGestureRecognizer();
                tap.Tapped += TapGestureRecognizer_Tapped;
                // The tap handler does not read this parameter. It uses `ClassId`, which is bound
                // to `hb_id` two lines below.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                layout.GestureRecognizers.Add(tap);
                layout.SetBinding(Element.ClassIdProperty, "hb_id");

                CachedImage icon = new CachedImage
                {
                    BackgroundColor = Color.Transparent,
                    DownsampleToViewSize = true,
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 46,
                    WidthRequest = 46
                };
                AbsoluteLayout.SetLayoutFlags(icon, AbsoluteLayoutFlags.XProportional);
                icon.SetBinding(CachedImage.SourceProperty, "hb_icon");
                // `CircleTransformation` crops the 46 by 46 icon to a circle when the image loads.
                icon.Transformations.Add(new CircleTransformation());
                layout.Children.Add(icon);

                Label name = new Label
                {
                    Margin = new Thickness(0, 4, 0, 0),
                    TextColor = Color.FromHex("#141418"),
                    MaxLines = 1,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 12
                };
                name.SetBinding(Label.TextProperty, "hb_name");
                layout.Children.Add(name);

                BoxView indicator = new BoxView
                {
                    IsVisible = false,
                    HeightRequest = 4,
                    WidthRequest = 20,
                    CornerRadius = new CornerRadius(2),
                    Margin = new Thickness(0, 4, 0, 0),
                    BackgroundColor = Color.FromHex("#2C9EFF"),
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.Center
                };
                // The indicator stays hidden until the item's `index` value matches "0", and then
                // this trigger makes it visible.
                DataTrigger selectedTrigger = new DataTrigger(typeof(BoxView))
                {
                    Binding = new Binding("index"),
                    Value = "0"
                };
                selectedTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
                indicator.Triggers.Add(selectedTrigger);
                layout.Children.Add(indicator);

                return layout;
            });
        }

        // 比赛列表项
        DataTemplate CreateMatchItemTemplate()
        {
            return new DataTemplate(() =>
            {
                StackLayout layout = new StackLayout
                {
                    Spacing = 0,
                    Margin = new Thickness(4, 0, 4, 10)
                };
                // A relative basis of 1 makes each match item take the full row width, so there is
                // one item per row.
                FlexLayout.SetBasis(layout, new FlexBasis(1f, true));

                TapGestureRecognizer tap = new TapGestureRecognizer();
                // `TapGestureRecognizer_Tapped_Match` reads the layout's `BindingContext`, so the
                // items bound to this template must be `MatchTest` objects or the cast falls into
                // its catch.
                tap.Tapped += TapGestureRecognizer_Tapped_Match;
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                layout.GestureRecognizers.Add(tap);

                CachedImage image = new CachedImage
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = 90,
                    Aspect = Aspect.AspectFill
                };
                image.SetBinding(CachedImage.SourceProperty, "icon");

                // The grey background shows wherever the 90-high `AspectFill` image does not cover
                // the frame, and the corner radius of 6 is clipped onto the image.
                Frame frame = new Frame
                {
                    HasShadow = false,
                    CornerRadius = 6,
                    BackgroundColor = Color.FromHex("#E3E4E8"),
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = 90,
                    IsClippedToBounds = true,
                    Content = image
                };
                layout.Children.Add(frame);

                return layout;
            });
        }
        #endregion
    }

    /// <summary>
    /// Setting `Articles` goes through `SetValue` with `RefreshList` as the change callback.
    /// `RefreshList` looks for a `CollectionView` named "articles" and returns early when `Content`
    /// is null or has no such view.
    /// </summary>
    public class ArticleTabView : TabViewItem
    {
        ObservableCollection<Article> articles;
        public ObservableCollection<Article> Articles
        {
            get => articles;
            set => SetValue(ref articles, value, onChanged: RefreshList);
        }
        void RefreshList(object sender, EventArgs e)
        {
            var collection_view = Content?.FindByName<CollectionView>("articles");
            if (collection_view is null)
                return;
        }
    }

    /// <summary>
    /// Setting `MatchsByTag` goes through `SetValue` with `RefreshList` as the change callback.
    /// `RefreshList` looks for a `ListView` named "matchs" and returns early when none is found.
    /// </summary>
    public class MatchTabView : TabViewItem
    {
        ObservableCollection<Match> matchs;
        public ObservableCollection<Match> MatchsByTag
        {
            get => matchs;
            set => SetValue(ref matchs, value, onChanged: RefreshList);
        }
        void RefreshList(object sender, EventArgs e)
        {
            var flow_list_view = Content?.FindByName<ListView>("matchs");
            if (flow_list_view is null)
                return;
        }
    }
}
