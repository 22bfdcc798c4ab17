/*
 * Runs a search screen. Text typed into the entry, or a tapped history keyword, is copied into
 * SearchViewModel, which runs the search, history and recommendation commands. The page itself
 * only clears the view model's lists, resets paging and shows or hides layouts. Results come back
 * through the SEARCH_HAS_CONTENT message, whose argument chooses between the empty view, the user
 * layout and the hobby layout. The subscription is made on every appearance and dropped on
 * disappearance, together with the page start and end analytics calls through ICommonTools.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using Voice.ViewModels;
using Voice.Models;
using Voice.Helpers;
using Rg.Plugins.Popup.Extensions;
using ImageCircle.Forms.Plugin.Abstractions;
using FFImageLoading.Transformations;
using Voice.Interface;
using FFImageLoading;
using FFImageLoading.Work;
using Voice.CustomCells;
using Acr.UserDialogs;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPage : ContentPage
    {
        /// <summary>
        /// View model set as BindingContext; every handler works through its lists, page indexes
        /// and commands.
        /// </summary>
        SearchViewModel viewModel;
        /// <summary>
        /// Starting search text from the constructor; only OnAppearing reads it, to fill the entry.
        /// </summary>
        string Query;
        public SearchPage(string query = "")
        {
            Query = "";
            Query = query;
            InitializeComponent();
            // The same instance is bound and kept in the field, so commands run from this page
            // update what the XAML shows.
            BindingContext = viewModel = new SearchViewModel();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Unsubscribing here stops a hidden page from changing its layouts when the view model
            // sends more results.
            MessagingCenter.Unsubscribe<SearchViewModel,string>(this, "SEARCH_HAS_CONTENT");

            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Query.Length>0)
            {
                lbSearchKeyWord.Text = Query;
            }
            else
            {
                lbSearchKeyWord.Text = "";
            }
            
            // The lists are emptied on every appearance, including a return from a detail page, so
            // earlier results are not kept.
            viewModel.Hobbys.Clear();
            viewModel.Users.Clear();
            viewModel.UsersRecommend.Clear();
            // With no keyword, the page shows history and recommendations instead of results, and
            // hides the user section until a search runs.
            if (lbSearchKeyWord.Text == null || lbSearchKeyWord.Text.Length == 0)
            {
                viewModel.GetKeyWordsCommand.Execute(null);

                Random rd = new Random();
                // The upper bound of Next is exclusive, so Next(1, 2) gives 1 here, while the
                // refresh handler's Next(1, 3) gives 1 or 2.
                viewModel.rcmd_type = rd.Next(1, 2);

                // Starting at page 0 makes the recommend command load from the first page.
                viewModel.PageIndexRecommend = 0;

                viewModel.GetRecommendCommand.Execute(null);


                layout_user.IsVisible = false;
            }
            // 设置消息监听器的作用域参数为this
            MessagingCenter.Unsubscribe<SearchViewModel, string>(this, "SEARCH_HAS_CONTENT");
            // Because the Unsubscribe call comes just before, repeated appearances leave a single
            // handler, so each message changes the layouts only once.
            MessagingCenter.Subscribe<SearchViewModel,string>(this, "SEARCH_HAS_CONTENT", (sender, arg) =>
            {
                // NONE shows the empty view. USER and HOBBY both show the content area and differ
                // only in whether the user section is visible. Any other value shows the content
                // area and leaves layout_user as it was.
                if(arg== "NONE")
                {
                    this.layoutSearchContent.IsVisible = false;
                    this.layoutSearchEmpty.IsVisible = true;

                }
                else
                {
                    this.layoutSearchContent.IsVisible = true;
                    this.layoutSearchEmpty.IsVisible = false;
                    if(arg== "USER")
                    {
                        this.layout_user.IsVisible = true;
                    }
                    if (arg == "HOBBY")
                    {
                        this.layout_user.IsVisible = false;
                    }
                }
               
            });
            
            lbSearchKeyWord.Focus();//强制设置焦点
            // On iOS, focus is asked for a second time after 800 ms. The continuation goes back
            // through BeginInvokeOnMainThread because ContinueWith need not run on the UI thread.
            if (Device.RuntimePlatform == "iOS")
            {
                Task.Delay(800).ContinueWith(t =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        lbSearchKeyWord.Focus();//强制设置焦点
                    });
                });
            }

            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }
        void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            Navigation.PopAsync(false);
        }
        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // The tapped history row's SearchKeyWordDB comes in as the gesture's parameter;
            // history is reloaded only when removal reports success.
            SearchKeyWordDB tag = (SearchKeyWordDB)((TappedEventArgs)e).Parameter;

            if (viewModel.RemoveKeyWord(tag.keyword))
            {
                viewModel.GetKeyWordsCommand.Execute(null);
            }
        }

        /// <summary>
        /// Returns true only for a non-empty string made only of ASCII digits. ASCIIEncoding turns
        /// non-ASCII characters into '?', which fails the 48 to 57 check, so full-width digits such
        /// as "１２" return false.
        /// </summary>
        static bool IsNumeric(string str)
        {
            if (str == null || str.Length == 0)  //验证这个参数是否为空
                return false;                           //是，就返回False
            ASCIIEncoding ascii = new ASCIIEncoding();//new ASCIIEncoding 的实例
            byte[] bytestr = ascii.GetBytes(str);         //把string类型的参数保存到数组里

            foreach (byte c in bytestr)                  //遍历这个数组里的内容
            {
                if (c < 48 || c > 57)                          //判断是否为数字
                {
                    return false;                              //不是，就返回False
                }
            }
            return true;                                        //是，就返回True
        }
        void lb_Idname_Completed(System.Object sender, System.EventArgs e)
        {
            // The keyboard's Completed key starts a new search: paging restarts at 0 and all three
            // lists are cleared before the entry text goes into KeyWordValue, which
            // GetSearchCommand then uses.
            viewModel.PageIndex = 0;
            viewModel.Hobbys.Clear();
            viewModel.Users.Clear();
            viewModel.UsersRecommend.Clear();
            viewModel.KeyWordValue = lbSearchKeyWord.Text;
            
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
            viewModel.GetSearchCommand.Execute(null);

            layout_user.IsVisible = true;
        }
        void TapGestureRecognizer_Tapped_Clear(System.Object sender, System.EventArgs e)
        {
            if (viewModel.RemoveKeyWordAll())
            {
                viewModel.GetKeyWordsCommand.Execute(null);
            }
        }
        void ibtnClear_Clicked(System.Object sender, System.EventArgs e)
        {
            // Only the entry text is cleared; the lists and the view model's KeyWordValue keep
            // their values until the next search.
            this.lbSearchKeyWord.Text = "";
        }
        
        void TapGestureRecognizer_Tapped_Hobby(System.Object sender, System.EventArgs e)
        {
            // IsFastClick and IsLogin both act as gates, and a tap that fails either is dropped.
            // The tapped HobbyData then opens GamesSortPage.
            if(Helper.IsFastClick())
            {
                return;
            }

            if (!Helper.IsLogin())
            {
                return;
            }
            HobbyData hobbydata = (HobbyData)((TappedEventArgs)e).Parameter;

            if (hobbydata != null)
            {
                Navigation.PushAsync(new GamesSortPage(hobbydata));
            }
        }
        void TapGestureRecognizer_Tapped_KeyWord(System.Object sender, System.EventArgs e)
        {
            SearchKeyWordDB keyword = (SearchKeyWordDB)((TappedEventArgs)e).Parameter;
            if (keyword != null)
            {
                // Short all-digit keywords are ignored: "123" returns here, while "12345" or
                // "abc1" run a search.
                if (IsNumeric(keyword.keyword) && keyword.keyword.Length<5)
                {
                    return;
                }
                // Clearing the lists, resetting paging and setting the entry text are queued on
                // the main thread, in the same order as lb_Idname_Completed, before the search
                // command runs.
                Device.BeginInvokeOnMainThread(() => {
                    viewModel.Hobbys.Clear();
                    viewModel.Users.Clear();
                    viewModel.UsersRecommend.Clear();
                    viewModel.PageIndex = 0;
                    lbSearchKeyWord.Text = keyword.keyword;
                    viewModel.KeyWordValue = keyword.keyword;
                    
                    viewModel.GetSearchCommand.Execute(null);

                    layout_user.IsVisible = true;
                });
                
            }
        }

        void UserInfoViewCell_User_Tapped(System.Object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick())
            {
                return;
            }

            if (!Helper.IsLogin())
            {
                return;
            }

            // The sender is cast to UserInfoSearchViewCell, so this handler must be wired to that
            // cell type; only positive user ids lead to AboutMePage.
            UserInfoData v = ((UserInfoSearchViewCell)sender).UserInfo;

            if (v != null)//跳转到详情页
            {
                if (v.user_id > 0)
                {
                    if (v.isgod == 1)
                    {
                        Navigation.PushAsync(new AboutMePage(v.user_id));
                    }
                    else
                    {
                        Navigation.PushAsync(new AboutMePage(v.user_id));
                    }
                }
            }
        }
        void LoadMoreListView_Recommend_Refreshing(System.Object sender, System.EventArgs e)
        {
            Random rd = new Random();
            // Pull-to-refresh picks rcmd_type 1 or 2, restarts recommend paging and empties the
            // list so the command fills it again from the first page.
            viewModel.rcmd_type = rd.Next(1, 3);
            viewModel.PageIndexRecommend = 0;
            viewModel.UsersRecommend.Clear();
            viewModel.GetRecommendCommand.Execute(null);
        }
        void UserInfoViewCell_Tapped(System.Object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick())
            {
                return;
            }

            if (!Helper.IsLogin())
            {
                return;
            }

            // Unlike the search cell handler, this one casts to UserInfoViewCell and opens
            // SkillsSpecificationsPage with the user id.
            UserInfoData v = ((UserInfoViewCell)sender).UserInfo;

            if (v != null)//跳转到详情页
            {
                if (v.user_id > 0)
                {
                    if (v.isgod == 1)
                    {
                        Navigation.PushAsync(new SkillsSpecificationsPage {
                            user_id = v.user_id
                        });
                    }
                    else
                    {
                        Navigation.PushAsync(new SkillsSpecificationsPage
                        {
                            user_id = v.user_id
                        });
                    }
                }
            }
        }
        void lbSearchKeyWord_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {

        }
        
        double scrollY;

        /// <summary>
        /// Any change in vertical offset takes focus away from the entry while the list scrolls.
        /// scrollY remembers the last offset, so events that repeat the same value are skipped.
        /// </summary>
        void LoadMoreListView_Scrolled(System.Object sender, Xamarin.Forms.ScrolledEventArgs e)
        {
            if (this.scrollY != e.ScrollY)
            {
                this.scrollY = e.ScrollY;
                if (this.lbSearchKeyWord.IsFocused)
                {
                    this.lbSearchKeyWord.Unfocus();
                }
            }
        }
    }
}
