/*
 * Drives a search window. On appearing it resets the view model's result lists and fills the
 * gender picker, and when no keyword was passed in it loads keyword history and a page of
 * recommended users. Searches start from the keyword entry, a tapped history keyword or the filter
 * pickers. The view model reports back in two ways: the SEARCH_HAS_CONTENT message toggles the
 * result and empty layouts, and the IsNull delegate either steps back a page or calls RenderColor
 * to redraw the pager. viewModel.IsSearchRecommendPage decides whether pager taps act on
 * recommendations (PageIndexRecommend) or on search results (PageIndex).
 */
using System;
using System.Collections.Generic;
using System.Text;
using Voice.CustomCells;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPage : ContentPage
    {
        /// <summary>
        /// The single view model, created in the constructor and set as BindingContext; every
        /// handler reads and writes its page indexes, collections and commands.
        /// </summary>
        SearchViewModel viewModel;

        /// <summary>
        /// Keyword passed to the constructor; when it is empty the entry regains focus on text
        /// changes and OnAppearing loads history and recommendations, otherwise OnAppearing only
        /// fills the search box.
        /// </summary>
        string Query = "";

        int TotalCount;

        public SearchPage(string query = "")
        {
            Query = query;
            InitializeComponent();
            BindingContext = viewModel = new SearchViewModel();
            // Keeps the content inside the iOS safe area; this platform setting has no effect
            // elsewhere.
            On<iOS>().SetUseSafeArea(true);
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removes the handler added in OnAppearing; because OnAppearing subscribes again on
            // every appearance, leaving it would stack handlers that all react to one message.
            MessagingCenter.Unsubscribe<SearchViewModel, string>(this, "SEARCH_HAS_CONTENT");
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.GetHobbyCommand.Execute(null);
            // Entries carry Id 1, 0 and 2; Id 2 means no gender filter, since lb_Idname_Completed
            // sends no Sex key for it and applies filters only when index 2 is not selected.
            pickerSexuality.ItemsSource = new SexClass[]
            {
                new SexClass { Name = "男神",Id=1},
                new SexClass { Name = "女神",Id=0},
                new SexClass { Name = "性别不限",Id=2}
            };
            pickerSexuality.ItemDisplayBinding = new Binding("Name");
            // Selecting index 2 on every appearance resets any earlier gender choice to the
            // unfiltered entry.
            pickerSexuality.SelectedIndex = 2;
            pickerSexuality.SelectedItem = pickerSexuality.ItemsSource[2] as SexClass;

            if (Query.Length > 0)
            {
                lbSearchKeyWord.Text = Query;
            }
            else
            {
                lbSearchKeyWord.Text = "";
            }
            // Clearing the three collections drops results from a previous visit before anything
            // new is fetched.
            viewModel.Hobbys.Clear();
            viewModel.Users.Clear();
            viewModel.UsersRecommend.Clear();
            if (lbSearchKeyWord.Text == null || lbSearchKeyWord.Text.Length == 0)
            {
                viewModel.GetKeyWordsCommand.Execute(null);
                //获取推荐
                Random rnd = new Random();
                // Random.Next excludes its upper bound, so Next(1, 2) returns 1 here, while the
                // refresh and pager handlers use Next(1, 3) to pick 1 or 2.
                viewModel.rcmd_type = rnd.Next(1, 2);
                viewModel.PageIndexRecommend = 0;
                viewModel.GetRecommendCommand.Execute(null);
                layout_hot.IsVisible = true;
                layout_search_game.IsVisible = false;
                layout_user.IsVisible = false;
            }

            // Argument "NONE" swaps the content layout for the empty layout; "USER" or "HOBBY"
            // shows the content layout with only the matching list; any other value shows content
            // without changing which list is visible.
            MessagingCenter.Subscribe<SearchViewModel, string>(this, "SEARCH_HAS_CONTENT", (sender, arg) => {
                if (Query.Length == 0)
                {
                    lbSearchKeyWord.Focus();
                }
                if (arg == "NONE")
                {
                    layoutSearchContent.IsVisible = false;
                    layoutSearchEmpty.IsVisible = true;
                }
                else
                {
                    layoutSearchContent.IsVisible = true;
                    layoutSearchEmpty.IsVisible = false;
                    if (arg == "USER")
                    {
                        layout_user.IsVisible = true;
                        layout_search_game.IsVisible = false;
                    }
                    if (arg == "HOBBY")
                    {
                        layout_user.IsVisible = false;
                        layout_search_game.IsVisible = true;
                    }
                }                
            });

            // Hands the view model the IsNull method so it can call back into the page after a
            // fetch; it is reassigned on every appearance.
            viewModel.IsNull = IsNull;
        }


        void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            Navigation.PopAsync(false);
        }

        void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // The tap parameter is the history record bound to the item; the keyword list reloads
            // only when RemoveKeyWord returns true.
            SearchKeyWordDB model = (SearchKeyWordDB)((TappedEventArgs)e).Parameter;
            if (viewModel.RemoveKeyWord(model.keyword))
            {
                viewModel.GetKeyWordsCommand.Execute(null);
            }
        }

        /// <summary>
        /// True only for a non-empty string of ASCII digits. ASCIIEncoding turns non-ASCII
        /// characters into '?' (63), which falls outside 48–57, so such input gives false; e.g.
        /// "0123" is true, "12a" and "" are false.
        /// </summary>
        static bool IsNumeric(string str)
        {
            if (str == null || str.Length == 0)
                return false;
            ASCIIEncoding ascii = new ASCIIEncoding();
            byte[] bytestr = ascii.GetBytes(str);
            foreach (byte c in bytestr)
            {
                if (c < 48 || c > 57)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Searches for the entry text. Blank text does nothing, and an all-digit keyword shorter
        /// than five characters is ignored: "1234" returns, "12345" searches. The digit check uses
        /// untrimmed text, so " 123" is not numeric and is searched.
        /// </summary>
        void lb_Idname_Completed(object sender, System.EventArgs e)
        {
            // PageIndex goes back to the first page even when the method returns early below.
            viewModel.PageIndex = 0;
            if (lbSearchKeyWord.Text.Trim().Length == 0)
            {
                return;
            }

            if (IsNumeric(lbSearchKeyWord.Text) && lbSearchKeyWord.Text.Length < 5)
            {
                return;
            }


            viewModel.Hobbys.Clear();
            viewModel.Users.Clear();
            viewModel.UsersRecommend.Clear();

            viewModel.KeyWordValue = lbSearchKeyWord.Text;
            // Filters are sent only when a hobby or price range past the first entry, or a gender
            // other than index 2, is chosen; otherwise the search command gets null.
            if (pickerHobby.SelectedIndex > 0 || pickerMoneyList.SelectedIndex > 0 || pickerSexuality.SelectedIndex != 2)
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // Each key is added only for a picker with a selected item, so a chosen hobby with
                // no price range sends only Hbid and possibly Sex; the range bounds travel as
                // strings.
                if ((HbSearchRange)pickerMoneyList.SelectedItem != null)
                {
                    var val = (HbSearchRange)pickerMoneyList.SelectedItem;
                    dic.Add("SerarchRange_Max", val.max.ToString());
                    dic.Add("SerarchRange_Min", val.min.ToString());
                }
                if ((HobbyData)pickerHobby.SelectedItem != null)
                {
                    dic.Add("Hbid", ((HobbyData)pickerHobby.SelectedItem).hb_id);
                }
                // Sex carries the entry's Id, 1 or 0; Id 2 leaves the key out.
                if (((SexClass)pickerSexuality.SelectedItem).Id != 2)
                {
                    dic.Add("Sex", ((SexClass)pickerSexuality.SelectedItem).Id.ToString());
                }

                viewModel.GetSearchCommand.Execute(dic);
            }
            else
            {
                viewModel.GetSearchCommand.Execute(null);
            }
            // Both result layouts are shown and the hot layout hidden; a later SEARCH_HAS_CONTENT
            // message can narrow this to one list.
            layout_hot.IsVisible = false;
            layout_search_game.IsVisible = true;
            layout_user.IsVisible = true;
        }

        void TapGestureRecognizer_Tapped_Clear(System.Object sender, System.EventArgs e)
        {
            //清楚历史记录
            if (viewModel.RemoveKeyWordAll())
            {
                // Reloads history only when RemoveKeyWordAll returns true.
                viewModel.GetKeyWordsCommand.Execute(null);
            }
        }

        void ibtnClear_Clicked(System.Object sender, System.EventArgs e)
        {
            // Only empties the entry; results and layouts stay as they are.
            lbSearchKeyWord.Text = "";
        }

        void TapGestureRecognizer_Tapped_Hobby(System.Object sender, System.EventArgs e)
        {
            // A non-null hobby opens SelectGamesPage for it in a separate window through IWPF.
            HobbyData model = (HobbyData)((TappedEventArgs)e).Parameter;
            if (model != null)
            {
                SelectGamesPage page = new SelectGamesPage();
                page.HobbyData = model;

                DependencyService.Get<IWPF>().OpenWindows(page, 1000, 680,0, 1, 0, -1, -1, false, "-1");
            }
        }

        void TapGestureRecognizer_Tapped_KeyWord(System.Object sender, System.EventArgs e)
        {
            // Searches a tapped history keyword with the same short-numeric rule as
            // lb_Idname_Completed, but always without picker filters.
            SearchKeyWordDB model = (SearchKeyWordDB)((TappedEventArgs)e).Parameter;
            if (model != null)
            {
                if (IsNumeric(model.keyword) && model.keyword.Length < 5)
                {
                    return;
                }
                viewModel.Hobbys.Clear();
                viewModel.Users.Clear();
                viewModel.UsersRecommend.Clear();
                viewModel.PageIndex = 0;
                lbSearchKeyWord.Text = model.keyword;
                viewModel.KeyWordValue = model.keyword;
                viewModel.GetSearchCommand.Execute(null);
                layout_hot.IsVisible = false;
                layout_search_game.IsVisible = true;
                layout_user.IsVisible = true;
            }
        }
        void UserInfoViewCell_User_Tapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            // FlowListView exposes the item through FlowLastTappedItem, not the event args; items
            // with user_id 0 or less are ignored, and both isgod branches open AboutMePage.
            var model = (UserInfoData)((DLToolkit.Forms.Controls.FlowListView)sender).FlowLastTappedItem;
            if (model != null && model.user_id > 0)
            {
                if (model.isgod == 1)
                {
                    DependencyService.Get<IWPF>().OpenWindows(new AboutMePage(model.user_id), 652, 682, 0, 1, 0, -1, -1, false, "-1");
                }
                else
                {
                    DependencyService.Get<IWPF>().OpenWindows(new AboutMePage(model.user_id), 652, 682, 0, 1, 0, -1, -1, false, "-1");
                }
            }
        }
        void UserInfoViewCell_UserA_Tapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            // Same lookup as above; both branches open SkillsSpecificationsPage for the user.
            var model = (UserInfoData)((DLToolkit.Forms.Controls.FlowListView)sender).FlowLastTappedItem;
            if (model != null && model.user_id > 0)
            {
                if (model.isgod == 1)
                {
                    DependencyService.Get<IWPF>().OpenWindows(new SkillsSpecificationsPage { user_id = model.user_id }, 652, 682, 0, 1, 0, -1, -1, false, "-1");
                }
                else
                {
                    DependencyService.Get<IWPF>().OpenWindows(new SkillsSpecificationsPage { user_id = model.user_id }, 652, 682, 0, 1, 0, -1, -1, false, "-1");
                }
            }
        }

        /// <summary>
        /// Pull-to-refresh on recommendations: picks type 1 or 2 at random, returns to the first
        /// page and refetches into a cleared collection.
        /// </summary>
        void LoadMoreListView_Recommend_Refreshing(System.Object sender, System.EventArgs e)
        {
            Random rnd = new Random();
            //1  推荐访问过的人
            //2  推荐在线的人
            viewModel.rcmd_type = rnd.Next(1, 3);
            viewModel.PageIndexRecommend = 0;
            viewModel.UsersRecommend.Clear();
            viewModel.GetRecommendCommand.Execute(null);
        }

        void UserInfoViewCell_Tapped(System.Object sender, System.EventArgs e)
        {
            // Here isgod picks the page: 1 opens SkillsSpecificationsPage, any other value
            // AboutMePage.
            var model = ((UserInfoViewCell)sender).UserInfo;
            if (model != null && model.user_id > 0)
            {
                if (model.isgod == 1)
                {
                    DependencyService.Get<IWPF>().OpenWindows(new SkillsSpecificationsPage { user_id = model.user_id }, 652, 682, 0, 1, 0, -1, -1, false, "-1");
                }
                else
                {
                    DependencyService.Get<IWPF>().OpenWindows(new AboutMePage(model.user_id), 652, 682, 0, 1, 0, -1, -1, false, "-1");
                }
            }
        }

        void lbSearchKeyWord_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
           
            // Keeps focus in the entry while typing on pages opened without a keyword.
            if (Query.Length == 0)
            {
                lbSearchKeyWord.Focus();
            }
        }


        void Hobby_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            Xamarin.Forms.Picker picker = (Xamarin.Forms.Picker)sender;
            // Index 0 is skipped, matching the SelectedIndex > 0 test in lb_Idname_Completed. Each
            // selection appends another range with min and max 0 to the hobby's own
            // hb_search_range list, then makes that list the price picker's source.
            if (picker.SelectedItem != null && picker.SelectedIndex > 0)
            {
                ((HobbyData)picker.SelectedItem).hb_search_range.Add(new HbSearchRange { range_name = "价格", min = 0, max = 0 });
                pickerMoneyList.ItemsSource = ((HobbyData)picker.SelectedItem).hb_search_range;
                pickerMoneyList.ItemDisplayBinding = new Binding("range_name");
            }
        }

        void BtnClose(System.Object sender, System.EventArgs e)
        {
            // Passes the page and its Title to the IWPF service to close the window; BtnMin does
            // the same to minimise it.
            DependencyService.Get<IWPF>().Close(this.Title, this,true);
        }
        void BtnMin(System.Object sender, System.EventArgs e)
        {
            DependencyService.Get<IWPF>().Mini(this.Title, this,true);
        }

        void TapGestureRecognizer_Tapped_1(System.Object sender, System.EventArgs e)
        {
        }


        /// <summary>
        /// Pager handler. The first child Label's text picks the action: a number sets the page
        /// index to that number minus one (tapping "3" loads index 2); either of the two caption
        /// texts steps back one page and does nothing on index 0. Any other text makes int.Parse
        /// throw.
        /// </summary>
        void Page_Tapped(System.Object sender, System.EventArgs e)
        {
            // This flag chooses whether the tap drives the recommendation index and command or the
            // search-result ones.
            if (viewModel.IsSearchRecommendPage)
            {
                bool IsSelect = false;

                var content = ((Label)((Frame)sender).Children[0]).Text;
                if (content != "上一页" && content != "下一页")
                {
                    viewModel.PageIndexRecommend = int.Parse(content.Trim()) - 1;
                    IsSelect = true;
                }
                Random rnd = new Random();
                //1  推荐访问过的人
                //2  推荐在线的人
                viewModel.rcmd_type = rnd.Next(1, 3);

                if (!IsSelect)
                {
                    if (viewModel.PageIndexRecommend >= 0)
                    {
                        if (viewModel.PageIndexRecommend != 0)
                        {
                            viewModel.PageIndexRecommend--;
                        }
                        else
                        {
                            // Already on the first page, so nothing is cleared or fetched.
                            return;
                        }
                        viewModel.UsersRecommend.Clear();
                        viewModel.GetRecommendCommand.Execute(null);
                    }
                }
                else
                {
                    viewModel.UsersRecommend.Clear();
                    viewModel.GetRecommendCommand.Execute(null);
                }
            }
            else
            {
                bool IsSelect = false;

                var content = ((Label)((Frame)sender).Children[0]).Text;
                if (content != "上一页" && content != "下一页")
                {
                    viewModel.PageIndex = int.Parse(content.Trim()) - 1;
                    IsSelect = true;
                }
                Random rnd = new Random();
                //1  推荐访问过的人
                //2  推荐在线的人
                viewModel.rcmd_type = rnd.Next(1, 3);

                if (!IsSelect)
                {
                    if (viewModel.PageIndex >= 0)
                    {
                        if (viewModel.PageIndex != 0)
                        {
                            viewModel.PageIndex--;
                        }
                        else
                        {
                            return;
                        }
                        viewModel.Users.Clear();
                        viewModel.GetSearchCommand.Execute(null);
                    }
                }
                else
                {
                    viewModel.Users.Clear();
                    viewModel.GetSearchCommand.Execute(null);
                }
            }
        }

        /// <summary>
        /// Replaces the touched image's source with a fixed asset on every touch action.
        /// </summary>
        void TouchEffect_TouchAction(object sender, Controls.Touch.TouchActionEventArgs args)
        {
            ((Image)sender).Source = "Assets/Lobby_yc.png";
        }

        /// <summary>
        /// Callback from the view model. True steps the active page index back by one and fetches
        /// again; false redraws the matching pager with the current index and page count. In search
        /// mode it also hides or shows the user layout.
        /// </summary>
        public void IsNull(bool IsNull)
        {
            if (viewModel.IsSearchRecommendPage)
            {
                if (IsNull)
                {
                    viewModel.PageIndexRecommend--;
                    //服务器端页数限制
                    Random rnd = new Random();
                    //1  推荐访问过的人
                    //2  推荐在线的人
                    viewModel.rcmd_type = rnd.Next(1, 3);
                    viewModel.GetRecommendCommand.Execute(null);
                }
                else
                {
                    // PageNumber is the recommendation pager; OnePageNumber is the search-result
                    // pager.
                    RenderColor(viewModel.PageIndexRecommend, viewModel.GetSearchRecommendPageCount, PageNumber);
                }
            }
            else
            {
                if (IsNull)
                {
                    viewModel.PageIndex--;

                    viewModel.GetSearchCommand.Execute(null);

                    layout_user.IsVisible = false;
                }
                else
                {
                    //显示
                    layout_user.IsVisible = true;
                    RenderColor(viewModel.PageIndex, viewModel.GetSearchPageCount, OnePageNumber);
                }
            }
        }

        /// <summary>
        /// Advances one page with no upper bound check here; the list is cleared first so the fetch
        /// holds only the new page, and rcmd_type changes only in recommendation mode.
        /// </summary>
        void NextPage_Tapped(System.Object sender, System.EventArgs e)
        {
            Random rnd = new Random();
            if (viewModel.IsSearchRecommendPage)
            {
                //1  推荐访问过的人
                //2  推荐在线的人
                viewModel.rcmd_type = rnd.Next(1, 3);
                viewModel.UsersRecommend.Clear();
                viewModel.PageIndexRecommend++;
                viewModel.GetRecommendCommand.Execute(null);
            }
            else
            {
                viewModel.Users.Clear();
                viewModel.PageIndex++;
                viewModel.GetSearchCommand.Execute(null); 
            }
        }

        /// <summary>
        /// Every child must be a Frame wrapping a Label: children 0 and 6 are the step controls and
        /// 1–5 the page numbers. Numbers are relabelled only when CurrPageIndex is the first (index
        /// % 5 == 0) or last (index % 5 == 4) slot of a group of five; otherwise labels keep their
        /// text and only colours change.
        /// </summary>
        public void RenderColor(int CurrPageIndex,int TotalCount,StackLayout StackLayout)
        {
            var childrens = StackLayout.Children;
            int i = 0;
            int iStart = 0;
            int iEnd = 0;

            // Entering a group from below. CurrPageIndex 5 with TotalCount 7 gives iStart 6 and
            // iEnd 7, so the slots show 6 and 7 and the other three are hidden; with TotalCount
            // 20, iEnd is 10 and the slots show 6 to 10.
            if (CurrPageIndex % 5 == 0)
            {
                iStart = CurrPageIndex + 1;
                if (TotalCount - CurrPageIndex > 5)
                {
                    iEnd = 5 + CurrPageIndex; ;
                }
                else
                {
                    // This reduces to TotalCount.
                    iEnd = TotalCount - CurrPageIndex + CurrPageIndex;
                }
            }

            // Entering a group from above: stepping back to index 4 gives iStart 1 and iEnd 5,
            // labels 1 to 5.
            if (CurrPageIndex % 5 == 4)
            {
                iStart = CurrPageIndex - 3;
                iEnd = CurrPageIndex + 1;
            }


            bool isCompare = false;
            // iStart is still 0 when neither case matched, which turns relabelling off.
            if (iStart!=0)
            {
                isCompare = true;
            }            

            foreach (Frame FrameChild in childrens)
            {
                // Skips the two control frames; iStart advances once per numbered slot.
                if (isCompare == true && i != 0 && i != 6)
                {
                    if (iEnd !=0 && iStart>iEnd)
                    {
                        FrameChild.IsVisible = false;
                    }
                    else
                    {
                        FrameChild.IsVisible = true;
                        ((Label)FrameChild.Children[0]).Text = iStart.ToString();
                    }
                    iStart++;
                }

                // Highlights the frame whose label equals the one-based current page; control
                // captions never match a number.
                if (((Label)FrameChild.Children[0]).Text.Equals((CurrPageIndex + 1).ToString()))
                {
                    FrameChild.BorderColor = Color.FromHex("#847bf8");
                    FrameChild.BackgroundColor = Color.FromHex("#847bf8");
                    ((Label)FrameChild.Children[0]).TextColor = Color.White;
                }
                else
                {
                    FrameChild.BackgroundColor = Color.White;
                    FrameChild.BorderColor = Color.FromHex("#d7d7d7");
                    ((Label)FrameChild.Children[0]).TextColor = Color.FromHex("#87868e");
                }

                // Hides child 6 on the last page and child 0 on the first; TotalCount 0 leaves
                // both visible. Both checks run on every pass with the same result.
                if (TotalCount != 0 && CurrPageIndex + 1 >= TotalCount)
                {
                    ((Frame)childrens[6]).IsVisible = false;
                }
                else
                {
                   ((Frame)childrens[6]).IsVisible = true;
                }

                if (TotalCount != 0 && CurrPageIndex + 1 == 1)
                {
                    ((Frame)childrens[0]).IsVisible = false;
                }
                else
                {
                    ((Frame)childrens[0]).IsVisible = true;
                }
                i++;
            }
        }
    }
}
