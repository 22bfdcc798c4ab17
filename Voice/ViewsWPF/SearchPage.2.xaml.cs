/*
 * Code-behind for a search page whose results, paging state and hobby filter live in the
 * SearchViewModel held by the HomeWindow main page, which every handler reaches through
 * Application.Current.MainPage. When a search completes, a mask covers the window, the view
 * model's users are copied into a page-level store and the result list is bound to the view
 * model's total count, loading command and busy flag. The next-page handler branches on the view
 * model's PageNo and either reruns that search handler or loads hot recommendations. Loading
 * recommendations works out a page count at 15 records per page, labels the pager's frames and
 * sets the game section's visibility.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DLToolkit.Forms.Controls;
using Voice.Controls;
using Voice.CustomCellsWPF;
using Voice.Extensions;
using Voice.ViewsWPF.FriendInfoDetails;
using Voice.ViewsWPF.Setting;
using Xamarin.Essentials;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class SearchPage : ContentPage
    {

        /// <summary>
        /// Empty store that the list gets as its item source once a search returns users; until
        /// then nothing is bound from it.
        /// </summary>
        UserStore users = new UserStore();
        public SearchPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        private void BtnClose(object sender, EventArgs e)
        {
            // Closing goes through App.CloseMessage rather than closing the window directly here.
            App.CloseMessage();
        }

        private void BtnMin(object sender, EventArgs e)
        {
            // Minimizing needs the WPF host window, so nothing happens while App.CurrentMain is
            // null.
            if (App.CurrentMain != null)
            {
                App.CurrentMain.WindowState = System.Windows.WindowState.Minimized;
            }
        }

        /// <summary>
        /// The picker choice goes straight into the shared view model; an item that is not a
        /// HobbyModel becomes null through the as cast and clears the hobby filter.
        /// </summary>
        private void Hobby_SelectedIndexChanged(object sender, EventArgs e)
        {
            
                ((HomeWindow)Application.Current.MainPage).SearchViewModel.Hobby = pickerHobby.SelectedItem as HobbyModel ;
        }

        /// <summary>
        /// Runs both when the keyword entry completes and when NextPage_Tapped calls it, so it
        /// reads results already held by the view model rather than fetching them itself.
        /// </summary>
        private async void lb_Idname_Completed(object sender, EventArgs e)
        {
            ShowMask();

            // Dropping focus from the keyword entry first closes its input before the mask and
            // list updates.
            if (lbSearchKeyWord.IsFocused)
            {
                lbSearchKeyWord.Unfocus();
            }
            #region 搜索赋值
            // Both pager rows are hidden because the bound list now drives further loading.
            OnePageNumber.IsVisible = false;
            PageNumber.IsVisible = false;
            // First throws if layout_user holds no FlowListView, so the markup must keep one
            // there.
            FlowListView hblist = layout_user.Children.OfType<FlowListView>().First();
           
            // With zero users the mask has to be hidden before the early return, or the tab bar
            // would stay dimmed and the indicator running.
            if(((HomeWindow)Application.Current.MainPage).SearchViewModel.Users.Count==0)
            {
                await MessageWpf.Show("无搜索结果！请修改搜索条件再次搜索.!", "提示");
                HideMask();
                return;
            }
            // The results replace the page-level store's earlier ones, and that store becomes the
            // list's item source.
            users = new UserStore();
            users.AddRange(((HomeWindow)Application.Current.MainPage).SearchViewModel.Users);
            hblist.FlowItemsSource = users;
            // The total count tells the list how many records exist in all, so it knows when to
            // stop asking for more.
            hblist.SetBinding(FlowListView.FlowTotalRecordsProperty, new Binding
                                {
                                    Source = ((HomeWindow)Application.Current.MainPage).SearchViewModel,
                                    Path = nameof(SearchDetailsViewModel.TotalCount),
                                });

            // The list runs GetSearchCommand on the view model when it wants more rows.
            hblist.SetBinding(FlowListView.FlowLoadingCommandProperty, new Binding
                               {
                                   Source = ((HomeWindow)Application.Current.MainPage).SearchViewModel,
                                   Path = nameof(SearchDetailsViewModel.GetSearchCommand),
                               });

            // Two-way, so the list's loading state and the view model's IsBusy flag stay in step
            // in both directions.
            hblist.SetBinding(FlowListView.FlowIsLoadingInfiniteProperty, new Binding
                    {
                        Source = ((HomeWindow)Application.Current.MainPage).SearchViewModel,
                        Path = nameof(SearchDetailsViewModel.IsBusy),
                        Mode =BindingMode.TwoWay
                    });
            #endregion
            // Reached only after the bindings are set, matching the ShowMask call at the start.
            HideMask();
        }

        private void lbSearchKeyWord_TextChanged(object sender, TextChangedEventArgs e)
        {
        }


        #region Mask遮罩层
        /// <summary>
        /// 显示遮罩层
        /// </summary>
        void ShowMask()
        {

            // ShowMask dims the tab bar to 0.1 opacity, shows the overlay stack and starts the
            // mainMask indicator found through the overlay's parent; HideMask undoes each of these
            // three changes.
            if ((HomeWindow)Application.Current.MainPage != null)
            {
                ((HomeWindow)Application.Current.MainPage).tabbar.Opacity = 0.1;
                ((HomeWindow)Application.Current.MainPage).layoutMaskStack.IsVisible = true;
                ((HomeWindow)Application.Current.MainPage).layoutMaskStack.Parent.FindByName<ActivityIndicator>
                    ("mainMask").IsRunning = true;
            }
        }

        /// <summary>
        /// 关闭遮罩层
        /// </summary>
        void HideMask()
        {
            if ((HomeWindow)Application.Current.MainPage != null)
            {
                ((HomeWindow)Application.Current.MainPage).tabbar.Opacity = 1;
                ((HomeWindow)Application.Current.MainPage).layoutMaskStack.IsVisible = false;
                ((HomeWindow)Application.Current.MainPage).layoutMaskStack.Parent.FindByName<ActivityIndicator>
                    ("mainMask").IsRunning = false;
            }
        }
        #endregion

        private async void Page_Tapped(object sender, EventArgs e)
        {

            // A tap brings back the search section and hides the user results, hot list and
            // empty-result layouts.
            this.layoutSearchContent.Parent.FindByName<StackLayout>("layout_search_game").IsVisible = true;
            this.layoutSearchEmpty.Parent.FindByName<StackLayout>("layout_user").IsVisible = false;
            this.layoutSearchEmpty.Parent.FindByName<StackLayout>("layout_hot").IsVisible = false;
            this.layoutSearchEmpty.Parent.FindByName<StackLayout>("layoutSearchEmpty").IsVisible = false;
        }

        //下一页
        private void NextPage_Tapped(object sender, EventArgs e)
        {
            // PageNo 1 and 6 rerun the search handler. PageNo 10 reruns it only when the view
            // model has a Name, and otherwise shows the empty layout and loads hot
            // recommendations. Any other PageNo does nothing.
            switch (((HomeWindow)Application.Current.MainPage).SearchViewModel.PageNo)
            {
                case 1:
                    //下一页
                    page_size = 2;
                    lb_Idname_Completed(sender, e);
                    break;
                case 6:
                    //下一页
                    page_size = 11;
                    lb_Idname_Completed(sender, e);

                    break;
                case 10:
                    if (string.IsNullOrEmpty(((HomeWindow)Application.Current.MainPage).SearchViewModel.Name) == false)
                    {
                        page_size = 6;
                        //下一页
                        lb_Idname_Completed(sender, e);
                    }
                    else
                    {
                        this.layoutSearchContent.Parent.FindByName<StackLayout>("layoutSearchEmpty").IsVisible = true;
                        //下一页
                        page_size = 11;
                        get_HotRecommends(sender, e);
                    }

                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Set by NextPage_Tapped according to PageNo before it calls the search or recommendation
        /// loader.
        /// </summary>
        int page_size = 0;
        private void UserInfoViewCell_User_Tapped(object sender, ItemTappedEventArgs e)
        {
            // The tapped item is expected to be a UserModel; it is placed on the main window with
            // the flag and visibility set so the detail area can show it, and its id goes into the
            // Shell route's query.
            UserModel selectedModel = e.Item as UserModel;
            App.CurrentMain.FriendDetailAttributesSiteID = selectedModel;
            App.CurrentMain.FriendDetailAttributesSiteI_Can = true;
            App.CurrentMain.FriendDetailAttributesSite_VisibleState = System.Windows.Visibility.Visible;
            var navigationParameters = $"UserInfoPage/AccountPage?selectedModel={selectedModel.id}";

            Shell.Current.GoToAsync(navigationParameters);
        }

        private void UserInfoViewCell_UserA_Tapped(object sender, ItemTappedEventArgs e)
        {
            // Same steps as the plain user tap, wired to a second list cell.
            UserModel selectedModel = e.Item as UserModel;
            App.CurrentMain.FriendDetailAttributesSiteID = selectedModel;
            App.CurrentMain.FriendDetailAttributesSiteI_Can = true;
            App.CurrentMain.FriendDetailAttributesSite_VisibleState = System.Windows.Visibility.Visible;
            var navigationParameters = $"UserInfoPage/AccountPage?selectedModel={selectedModel.id}";

            Shell.Current.GoToAsync(navigationParameters);
        }

        #region 加载热门推荐数据
        /// <summary>
        /// 加载热门推荐数据
        /// </summary>
        private async Task get_HotRecommends(object sender, EventArgs e)
        {
            // The recommendation total is read from AppWPF only after App.GetHotRecommendList has
            // been awaited.
            await App.GetHotRecommendList();

            layout_hot.Parent.FindByName<StackLayout>("layoutSearchEmpty").IsVisible = false;
            // A total of zero or less hides the pager and returns before the hot list is revealed
            // or the game section is adjusted.
            if (AppWPF.TotalRecordsForRecommand <= 0)
            {
                PageNumber.IsVisible = false;
                return;
            }
            else
            {
                double PageSum = 1;
                // Records are paged 15 at a time; for example 45 records divide exactly and give
                // PageSum 3.
                if (AppWPF.TotalRecordsForRecommand % 15 == 0)
                {
                    PageSum = AppWPF.TotalRecordsForRecommand / 15;
                }
                else
                {
                    PageSum = AppWPF.TotalRecordsForRecommand / 15 + 1;
                }

                if (PageSum > 1)
                {
                    PageNumber.IsVisible = true;

                    // For more than five pages the last five frames count down from the total; for
                    // example PageSum 8 labels frames 1 to 5 as 4, 5, 6, 7, 8.
                    if (PageSum > 5)
                    {
                        ((Label)((Frame)PageNumber.Children[5]).Content).Text = PageSum.ToString();
                        PageNumber.Children[5].IsVisible = true;

                        ((Label)((Frame)PageNumber.Children[4]).Content).Text = (PageSum - 1).ToString();
                        PageNumber.Children[4].IsVisible = true;

                        ((Label)((Frame)PageNumber.Children[3]).Content).Text = (PageSum - 2).ToString();
                        PageNumber.Children[3].IsVisible = true;

                        ((Label)((Frame)PageNumber.Children[2]).Content).Text = (PageSum - 3).ToString();
                        PageNumber.Children[2].IsVisible = true;

                        ((Label)((Frame)PageNumber.Children[1]).Content).Text = (PageSum - 4).ToString();
                        PageNumber.Children[1].IsVisible = true;
                    }
                    else
                    {
                        // With two to five pages, frames 2 to 5 are hidden and then shown again up
                        // to the page count; for example PageSum 3 shows frame 2 as "2" and frame
                        // 3 as "3". Frames 0 and 1 are left as they are in this branch.
                        PageNumber.Children[5].IsVisible = false;
                        PageNumber.Children[4].IsVisible = false;
                        PageNumber.Children[3].IsVisible = false;
                        PageNumber.Children[2].IsVisible = false;

                        if (PageSum >= 5)
                        {
                            ((Label)((Frame)PageNumber.Children[5]).Content).Text = "5";
                            PageNumber.Children[5].IsVisible = true;
                        }
                        if (PageSum >= 4)
                        {
                            ((Label)((Frame)PageNumber.Children[4]).Content).Text = "4";
                            PageNumber.Children[4].IsVisible = true;
                        }
                        if (PageSum >= 3)
                        {
                            ((Label)((Frame)PageNumber.Children[3]).Content).Text = "3";
                            PageNumber.Children[3].IsVisible = true;
                        }
                        if (PageSum >= 2)
                        {
                            ((Label)((Frame)PageNumber.Children[2]).Content).Text = "2";
                            PageNumber.Children[2].IsVisible = true;
                        }
                    }
                }
                else
                {
                    // Only one page, so no pager is needed.
                    PageNumber.IsVisible = false;
                }
            }

            // Shows the first FlowListView in layout_hot; First needs one to be present.
            FlowListView layoutSearchUserlist = layout_hot.Children.OfType<FlowListView>().First();
            layoutSearchUserlist.IsVisible = true;

            ScrollView layoutSearchGameScroll = layout_search_game.Children.OfType<ScrollView>().First();
            // PageNo 1 and 10 give the game scroll view a height of 100 and show its section;
            // PageNo 6 collapses it to height 0 and hides both the section and the scroll view;
            // any other value leaves them unchanged.
            switch (((HomeWindow)Application.Current.MainPage).SearchViewModel.PageNo)
            {
                case 1:
                    layoutSearchGameScroll.HeightRequest = 100;
                    layout_search_game.Parent.FindByName<StackLayout>("layout_search_game").IsVisible = true;
                    break;
                case 6:
                    layoutSearchGameScroll.HeightRequest = 0;
                    layout_search_game.Parent.FindByName<StackLayout>("layout_search_game").IsVisible = false;
                    layoutSearchGameScroll.IsVisible = false;
                    break;
                case 10:
                    layoutSearchGameScroll.HeightRequest = 100;
                    layout_search_game.Parent.FindByName<StackLayout>("layout_search_game").IsVisible = true;
                    break;
                default:
                    break;
            }
        }
        #endregion 
}
}
