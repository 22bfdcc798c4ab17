/*
 * Event handlers for the home page partial class: they build the five paged recommendation lists,
 * switch the tabs and sub-tabs, open other pages, and handle logout and closing. Recommendation
 * lists come from CreateLoadMoreList and are filled through the view model's GetRecommendCommand.
 * The list's Name and the index passed in tie it to one of UsersRecommend_0 to UsersRecommend_4.
 * Paging works two ways: View_Scrolled checks a scroll threshold for the recommendation lists, and
 * the ItemAppearing handlers fetch more when the last row of the focus, fans or visitor list
 * appears. Most menu handlers pass a page to IWPF.OpenWindows and then hide popupLoginView.
 */
using System;
using System.Collections.Generic;
using Voice.Controls;
using Voice.Controls.Touch;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Plugins.Toast;
using Rg.Plugins.Popup.Services;
using System.Linq;
using Voice.CustomCellsWPF;
using Xamarin.Agora.Full.Forms;
using FFImageLoading;
using Acr.UserDialogs;
using System.Collections;
using Microsoft.AspNetCore.SignalR.Client;
using System.Net.Http;

namespace Voice.ViewsWPF
{
    [QueryProperty(nameof(User_id), "user_id")]
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Builds one recommendation list for the tab at selected_index; the caller must add it to
        /// the layout, because this method does not.
        /// </summary>
        private LoadMoreListView CreateLoadMoreList(int selected_index)
        {
            LoadMoreListView loadMoreList = new LoadMoreListView();
            // 設定item樣版
            var dt = new DataTemplate(() =>
            {
                UserInfoViewCell cell = new UserInfoViewCell();
                // The "." path binds the whole item object to UserInfoProperty, so each cell
                // receives the item itself rather than one of its properties.
                cell.SetBinding(UserInfoViewCell.UserInfoProperty, ".");
                return cell;
            });
            loadMoreList.ItemTemplate = dt;
            // The pull-to-refresh indicator follows the IsBusy value of the inherited binding
            // context, so it stays visible while the view model reports it is busy.
            loadMoreList.SetBinding(ListView.IsRefreshingProperty, "IsBusy"); // 是否顯示RefreshView    
            // Only indexes 0 to 4 have a collection; any other index leaves ItemsSource unset, and
            // the list shows no rows.
            switch (selected_index)
            {
                case 0: loadMoreList.ItemsSource = viewModel.UsersRecommend_0; break; // 設定item的資料來源        
                case 1: loadMoreList.ItemsSource = viewModel.UsersRecommend_1; break; // 設定item的資料來源     
                case 2: loadMoreList.ItemsSource = viewModel.UsersRecommend_2; break; // 設定item的資料來源     
                case 3: loadMoreList.ItemsSource = viewModel.UsersRecommend_3; break; // 設定item的資料來源     
                case 4: loadMoreList.ItemsSource = viewModel.UsersRecommend_4; break; // 設定item的資料來源     
            }

            loadMoreList.VerticalScrollBarVisibility = ScrollBarVisibility.Never; // 隱藏listview滾動條       
            loadMoreList.IsPullToRefreshEnabled = true; // 下拉列表是否有刷新控件
            // 加载更多
            loadMoreList.SetBinding(LoadMoreListView.LoadMoreCommandProperty, "GetRecommendCommand");
            loadMoreList.SetBinding(LoadMoreListView.CanLoadMoreProperty, "True");
            loadMoreList.SeparatorColor = Color.FromHex("#e7eaf0");
            loadMoreList.CanLoadMore = true;
            loadMoreList.HasUnevenRows = true;
            // View_Scrolled matches this exact string to find the list's collection, so the name
            // format and the index-to-collection mapping must change together in both methods.
            loadMoreList.Name = "ItemsListView_" + selected_index;
            loadMoreList.IsVisible = true;
            loadMoreList.Scrolled += View_Scrolled;

            return loadMoreList;  // 将对象返回
        }
        private void View_Scrolled(object sender, ScrolledEventArgs e)
        {
            // If the sender's name matches none of the five, the count stays 0 and the check below
            // never loads more.
            int LoadMoreCount = 0;
            if (((LoadMoreListView)sender).Name == "ItemsListView_0")
            {
                LoadMoreCount = viewModel.UsersRecommend_0.Count;
            }
            else if (((LoadMoreListView)sender).Name == "ItemsListView_1")
            {
                LoadMoreCount = viewModel.UsersRecommend_1.Count;
            }
            else if (((LoadMoreListView)sender).Name == "ItemsListView_2")
            {
                LoadMoreCount = viewModel.UsersRecommend_2.Count;
            }
            else if (((LoadMoreListView)sender).Name == "ItemsListView_3")
            {
                LoadMoreCount = viewModel.UsersRecommend_3.Count;
            }
            else if (((LoadMoreListView)sender).Name == "ItemsListView_4")
            {
                LoadMoreCount = viewModel.UsersRecommend_4.Count;
            }

            // More is requested only when the loaded count is a whole number of pages. For
            // example, with PageSize 10, a count of 20 can load more, but a count of 25 cannot,
            // because the last page came back short.
            if (LoadMoreCount > 0 && LoadMoreCount % viewModel.PageSize == 0)
            {
                // The threshold is 102 * count - 360. With 20 items, loading starts once ScrollY
                // reaches 2040 - 360 = 1680.
                if (e.ScrollY >= 102 * LoadMoreCount - 350 - 10)
                {
                    viewModel.ItemsListViewLoadMoreCommand.Execute(null);
                }
            }
        }

        /// <summary>
        /// Adds a new recommendation list for the given tab, then asks the view model for the first
        /// page of that hobby's recommendations.
        /// </summary>
        private void loadGames(HobbyData hobby, int selected_index)
        {
            // 加載遊戲資料
            Bottom.Children.Add(CreateLoadMoreList(selected_index));

            // The parameters are keyed by name: page 0, the hobby id, recommendation type 1, and
            // the tab index, which tells the view model which of the five collections to fill.
            Dictionary<string, int> parameters = new Dictionary<string, int>();
            parameters.Add("pageindex", 0);
            // int.Parse throws a FormatException if hb_id is not numeric. At that point the list
            // has already been added, but no request has been sent.
            parameters.Add("hb_id", int.Parse(hobby.hb_id));
            parameters.Add("rcmd_type", 1);
            // The hobby id is also kept on the view model, apart from the parameters passed to the
            // command.
            viewModel.HB_ID = int.Parse(hobby.hb_id);
            parameters.Add("index", selected_index);
            // The list is bound to the collection before this runs, so rows the command adds
            // appear without any further wiring.
            viewModel.GetRecommendCommand.Execute(parameters);

        }



        private void lb_Idname_Focused(object sender, FocusEventArgs e)
        {
            // Focusing the search field opens SearchPage with an empty query. The false argument
            // pushes it without animation.
            Navigation.PushAsync(new SearchPage(""), false);
        }

        private void lb_Idname_Unfocused(object sender, FocusEventArgs e)
        {

        }

        private void ibtnClear_Clicked(object sender, EventArgs e)
        {

        }

        private void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {

            // The games list hides once the scroll offset passes its top edge, and shows again
            // when the user scrolls back above it.
            if (e.ScrollY > layoutGamesList.Y)
            {
                layoutGamesList.IsVisible = false;
            }
            else
            {
                layoutGamesList.IsVisible = true;
            }
        }

        private void layoutGamesList_BindingContextChanged(object sender, EventArgs e)
        {

        }

        private void ChatRoom_Tapped(object sender, EventArgs e)
        {
            // Opens the lobby rooms page through IWPF.OpenWindows; the numeric arguments are
            // passed straight to that service.
            DependencyService.Get<IWPF>().OpenWindows(new LobbyRoomsPage(), 1002, 682, 0, 2, 0, -1, -1, false);
        }

        /// <summary>
        /// Tab headers games_s, info_s and fans_s each need a Label at child 0 and a BoxView at
        /// child 1; otherwise the casts throw. The chosen header gets colour #141418, size 16 and a
        /// visible BoxView; the others get #5f5f6b and size 14.
        /// </summary>
        private void Game_Tapped(object sender, EventArgs e)
        {
            ((BoxView)games_s.Children[1]).IsVisible = true;
            ((BoxView)info_s.Children[1]).IsVisible = false;
            ((BoxView)fans_s.Children[1]).IsVisible = false;
            ((Label)games_s.Children[0]).TextColor = Color.FromHex("#141418");
            ((Label)info_s.Children[0]).TextColor = Color.FromHex("#5f5f6b");
            ((Label)fans_s.Children[0]).TextColor = Color.FromHex("#5f5f6b");
            ((Label)games_s.Children[0]).FontSize = 16;
            ((Label)info_s.Children[0]).FontSize = 14;
            ((Label)fans_s.Children[0]).FontSize = 14;

            // Only the content panel for the chosen tab stays visible.
            games.IsVisible = true;
            info.IsVisible = false;
            fansd.IsVisible = false;

        }
        private void Info_Tapped(object sender, EventArgs e)
        {
            ((BoxView)games_s.Children[1]).IsVisible = false;
            ((BoxView)info_s.Children[1]).IsVisible = true;
            ((BoxView)fans_s.Children[1]).IsVisible = false;
            ((Label)games_s.Children[0]).TextColor = Color.FromHex("#5f5f6b");
            ((Label)info_s.Children[0]).TextColor = Color.FromHex("#141418");
            ((Label)fans_s.Children[0]).TextColor = Color.FromHex("#5f5f6b");

            ((Label)games_s.Children[0]).FontSize = 14;
            ((Label)info_s.Children[0]).FontSize = 16;
            ((Label)fans_s.Children[0]).FontSize = 14;

            games.IsVisible = false;
            info.IsVisible = true;
            fansd.IsVisible = false;

            // The name and avatar cache is emptied before the latest messages are reloaded, so the
            // load starts from an empty dictionary.
            infoViewModel.UserNameAvatarDictionary.Clear();
            infoViewModel.LoadLatestMessageCommand.Execute(null);
        }

        private void Fansd_Tapped(object sender, EventArgs e)
        {
            ((BoxView)games_s.Children[1]).IsVisible = false;
            ((BoxView)info_s.Children[1]).IsVisible = false;
            ((BoxView)fans_s.Children[1]).IsVisible = true;
            ((Label)games_s.Children[0]).TextColor = Color.FromHex("#5f5f6b");
            ((Label)info_s.Children[0]).TextColor = Color.FromHex("#5f5f6b");
            ((Label)fans_s.Children[0]).TextColor = Color.FromHex("#141418");

            ((Label)games_s.Children[0]).FontSize = 14;
            ((Label)info_s.Children[0]).FontSize = 14;
            ((Label)fans_s.Children[0]).FontSize = 16;

            games.IsVisible = false;
            info.IsVisible = false;
            fansd.IsVisible = true;
            // Opening the fans tab fetches fans at once, using whatever paging state the view
            // model already holds.
            viewModel.GetFansCommand.Execute(null);
        }

        /// <summary>
        /// Sub-tab under the fans panel. fans, follower and visit use the same Label and BoxView
        /// pattern, and only the chosen sub-tab's delete view stays visible.
        /// </summary>
        private void Fans_Tapped(object sender, EventArgs e)
        {
            fansDel.IsVisible = true;
            FansText.TextColor = Color.FromHex("#141418");
            ((BoxView)fans.Children[1]).IsVisible = true;
            FollowText.TextColor = Color.FromHex("#97979f");
            VisitText.TextColor = Color.FromHex("#97979f");
            ((BoxView)follower.Children[1]).IsVisible = false;
            ((BoxView)visit.Children[1]).IsVisible = false;
            followerDel.IsVisible = false;
            visitDel.IsVisible = false;
            viewModel.GetFansCommand.Execute(null);
        }

        private void Follower_Tapped(object sender, EventArgs e)
        {
            followerDel.IsVisible = true;
            FollowText.TextColor = Color.FromHex("#141418");
            ((BoxView)follower.Children[1]).IsVisible = true;
            VisitText.TextColor = Color.FromHex("#97979f");
            FansText.TextColor = Color.FromHex("#97979f");
            ((BoxView)fans.Children[1]).IsVisible = false;
            ((BoxView)visit.Children[1]).IsVisible = false;
            fansDel.IsVisible = false;
            visitDel.IsVisible = false;

            // Follower_Tapped, unlike the other sub-tabs, resets PageIndex_Visit to 0 and clears
            // MyFocus before it fetches. The focus list therefore reloads from the first page
            // instead of adding to old rows.
            viewModel.PageIndex_Visit = 0;
            viewModel.MyFocus.Clear();
            viewModel.GetFocusCommand.Execute(null);
        }

        private void Visit_Tapped(object sender, EventArgs e)
        {
            visitDel.IsVisible = true;
            VisitText.TextColor = Color.FromHex("#141418");
            ((BoxView)visit.Children[1]).IsVisible = true;
            FansText.TextColor = Color.FromHex("#97979f");
            FollowText.TextColor = Color.FromHex("#97979f");
            ((BoxView)fans.Children[1]).IsVisible = false;
            ((BoxView)follower.Children[1]).IsVisible = false;
            fansDel.IsVisible = false;
            followerDel.IsVisible = false;

            // Unlike Follower_Tapped, this keeps the existing visitor rows and page state before
            // it fetches.
            viewModel.GetVisitorCommand.Execute(null);
        }
        private void Search_Tapped(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().OpenWindows(new SearchPage(""), 1002, 682, 0, 1, 0, -1, -1, false);
        }
        private void lwFocus_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Asks for the next page when the last row appears and HaveMoreList is still true.
            // With 30 rows, that is when ItemIndex 29 appears.
            var allItems = lwFocus.ItemsSource as IList;
            if (HaveMoreList && e.ItemIndex == (allItems.Count) - 1)
            {
                viewModel.GetFocusCommand.Execute(null);
            }
        }
        private void lwFans_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var allItems = lwFans.ItemsSource as IList;
            if (HaveMoreFansList && e.ItemIndex == (allItems.Count) - 1)
            {
                viewModel.GetFansCommand.Execute(null);
            }
        }
        /// <summary>
        /// Clears the flag that LwVisitors_ItemAppearing checks, so no further visitor pages are
        /// requested until it is set again.
        /// </summary>
        public void EndVisitorLoadingAsync()
        {
            HaveMoreList_visitor = false;

        }
        private void LwVisitors_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var allItems = lwVisitors.ItemsSource as IList;
            if (HaveMoreList_visitor && e.ItemIndex == (allItems.Count) - 1)
            {
                viewModel.GetVisitorCommand.Execute(null);
            }
        }

        /// <summary>
        /// Shows the "more" menu; the menu item handlers below hide it again after opening their
        /// page.
        /// </summary>
        private void More_Tapped(object sender, EventArgs e)
        {
            popupLoginView.IsVisible = true;
        }

        private void Order_Tapped(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().OpenWindows(WPFHelper.InitMain(typeof(OrderCenterPage)), 1002, 682, 0, 1, 0, -1, -1, false);
            popupLoginView.IsVisible = false;
        }
        private void MyWallet_Tapped(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().OpenWindows(WPFHelper.InitMain(typeof(MyWalletPage)), 1002, 682, 0, 1, 0, -1, -1, false);
            popupLoginView.IsVisible = false;
        }

        private void NamingBid_Tapped(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().OpenWindows(WPFHelper.InitMain(typeof(NamingRightPage)), 1002, 682, 0, 1, 0, -1, -1, false);
            popupLoginView.IsVisible = false;
        }
        /// <summary>
        /// Toggles the mypai panel's visibility on each tap.
        /// </summary>
        private void MyPai_Tapped(object sender, EventArgs e)
        {
            if (mypai.IsVisible)
            {
                mypai.IsVisible = false;
            }
            else
            {
                mypai.IsVisible = true;
            }
        }

        /// <summary>
        /// Hides both the menu and the mypai panel together.
        /// </summary>
        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            popupLoginView.IsVisible = false;
            mypai.IsVisible = false;
        }

        /// <summary>
        /// Logs out through UserService with all three flags true, then closes the main window
        /// instead of returning to login.
        /// </summary>
        private void Logout_Tapped(object sender, EventArgs e)
        {
            //登出保留資料
            UserService.Logout(true, true, true);
            DependencyService.Get<IWPF>().MainClose();
        }

        private void Change_Tapped(object sender, EventArgs e)
        {
            //登出保留資料
            UserService.Logout(false, true, true);
            // Same service call with the first flag false, then hands a new login page to
            // IWPF.Logout.
            DependencyService.Get<IWPF>().Logout(new Views.LoginBPage());
        }

        private void MyVip_Tapped(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().OpenWindows(WPFHelper.InitMain(typeof(MyVipPage)), 1002, 682, 0, 1, 0, -1, -1, false);
            popupLoginView.IsVisible = false;
        }
        private void ServiceOrdersReceiving_Tapped(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().OpenWindows(WPFHelper.InitMain(typeof(OrderCenterAcceptPage)), 1002, 682, 0, 1, 0, -1, -1, false);
            popupLoginView.IsVisible = false;
        }
        private void SkillsSpecifications(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().OpenWindows(WPFHelper.InitMain(typeof(MySkillsPage)), 1002, 682, 0, 1, 0, -1, -1, false);
            mypai.IsVisible = false;
            popupLoginView.IsVisible = false;
        }
        private void Setting_Tapped(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().OpenWindows(WPFHelper.InitMain(typeof(SettingPage)), 1002, 682, 0, 1, 0, -1, -1, false);
            popupLoginView.IsVisible = false;
        }

        private void AboutMe_Tapped(object sender, EventArgs e)
        {
            // The user id comes from the tap's CommandParameter; Convert.ToInt32 returns 0 when
            // the parameter is null. The page opens with show_tab 2 and shares this page's view
            // model.
            AboutMePage aboutMe = new AboutMePage(Convert.ToInt32(((TappedEventArgs)e).Parameter))
            {
                show_tab = 2,
                viewModels = viewModel
            };
            DependencyService.Get<IWPF>().OpenWindows(aboutMe, 652, 682, 0, 1, 0, -1, -1, false);
            // The window title is set after the window opens; the title means "My profile".
            DependencyService.Get<IWPF>().SetWindowTitle("我的资料", false);
        }

        private void Avatar_Tapped(object sender, EventArgs e)
        {
            // Opens the profile of the fan or visitor whose avatar was tapped, sharing this page's
            // view model.
            int user_id = Convert.ToInt32(((TappedEventArgs)e).Parameter);
            AboutMePage aboutMe = new AboutMePage(user_id)
            {
                viewModels = viewModel
            };

            DependencyService.Get<IWPF>().OpenWindows(aboutMe, 652, 682, 0, -2, 0, -1, -1, false);
            try
            {
                // First throws InvalidOperationException when no fan has this id, which moves the
                // title lookup on to MyVisitors. If the id is in neither list, the exception from
                // the second lookup is not caught here.
                DependencyService.Get<IWPF>().SetWindowTitle(viewModel.MyFans.Where(c => c.user_id == user_id).First().nick_name + "的资料", true);
            }
            catch
            {
                DependencyService.Get<IWPF>().SetWindowTitle(viewModel.MyVisitors.Where(c => c.user_id == user_id).First().nick_name + "的资料", true);
            }
        }

        private void FocusAvatar_Tapped(object sender, EventArgs e)
        {//我的關注
            int user_id = Convert.ToInt32(((TappedEventArgs)e).Parameter);
            AboutMePage aboutMe = new AboutMePage(user_id)
            {
                viewModels = viewModel
            };

            DependencyService.Get<IWPF>().OpenWindows(aboutMe, 652, 682, 0, -2, 0, -1, -1, false);
            try
            {
                // The id is looked up in MyFocus only; if it is missing, the empty catch leaves
                // the window title unchanged.
                DependencyService.Get<IWPF>().SetWindowTitle(viewModel.MyFocus.Where(c => c.user_id == user_id).First().nick_name + "的资料", true);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Shows a confirmation saying the account has logged in on another client. Yes ends the
        /// session and returns to login; No only hides the main window.
        /// </summary>
        public async void Logout()
        {
            AlertPopPage page = new AlertPopPage("MSG_CONFIRM", "", "您已经在其他客户端登录，请退出或者重新登陆");
            // The Result handler is attached before the popup is pushed, so the answer is always
            // received.
            page.Result += (sender1, answer) =>
            {
                if (answer.Equals(true))
                {
                    // The local database login record and the room flags are cleared before the
                    // sessions end, so no room state carries over to the next login.
                    SqlDB db = new SqlDB();
                    db.Logout();
                    Settings.HasSystemRoom = 0;
                    Settings.HasEnjoyRoom = 0;
                    Settings.HasLobbyRoom = 0;
                    Settings.IsMicMute = false;
                    Settings.HasLobbyRoomQueue = false;
                    // Each Agora service is ended only if its Current instance exists, so a
                    // service that was never started does not throw here.
                    if (AgoraServiceRTM.Current != null)
                    {
                        AgoraServiceRTM.Current.EndSession();
                    }
                    if (AgoraService.Current != null)
                    {
                        AgoraService.Current.EndSession();
                    }

                    // A new login page is handed to IWPF.Logout after all local state has been
                    // reset.
                    DependencyService.Get<IWPF>().Logout(new Views.LoginBPage());
                }
                else
                {
                    // 隱藏主視窗
                    DependencyService.Get<IWPF>().MainHide();
                }
            };
            await Navigation.PushModalAsync(page);
        }

        /// <summary>
        /// Asks whether to close the app, named 小鲸歌 in the prompt. Only a Yes answer logs out and
        /// closes the window.
        /// </summary>
        private async void BtnClose(object sender, EventArgs e)
        {
            AlertPopPage page = new AlertPopPage("MSG_CONFIRM", "", "您是要关闭小鲸歌吗?");
            page.Result += (sender1, answer) =>
            {
                if (answer.Equals(true))
                {
                    // Any exception from the logout or the close is caught and ignored, so a
                    // failed logout does not surface from the popup's Result handler.
                    try
                    {
                        UserService.Logout(false, false, true);
                        DependencyService.Get<IWPF>().MainClose();
                    }
                    catch (Exception)
                    {

                    }
                }
            };
            await Navigation.PushModalAsync(page);
        }
        /// <summary>
        /// The minimise button only hides the main window; the session stays active.
        /// </summary>
        private void BtnMin(object sender, EventArgs e)
        {
            // 隱藏主視窗
            DependencyService.Get<IWPF>().MainHide();
        }

        private void Chat_Tapped(object sender, ItemTappedEventArgs e)
        {

        }

        /// <summary>
        /// Opens InformationPage with its own window arguments, then hides the menu.
        /// </summary>
        private void HobbyPop_Tapped(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().OpenWindows(new InformationPage(), 802, 602, 0, 1, 0, -1, -1, false);
            popupLoginView.IsVisible = false;
        }

        private void Help_Tapped(object sender, EventArgs e)
        {
            // Opens SendOrdersPage with the arguments 1, false and 0, then hides the menu.
            DependencyService.Get<IWPF>().OpenWindows(new SendOrdersPage(1, false, 0), 1002, 682, 0, 1, 0, -1, -1, false);
            popupLoginView.IsVisible = false;
        }

        private async void SignalInit()
        {
           
        }

        private void OnSendSignal(string name, string message)
        {

        }

        public static async void OnDisconnectSignal()
        {
           
        }

        /// <summary>
        /// Closes both menus before opening AboutPage, so neither stays open behind the new window.
        /// </summary>
        private void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            mypai.IsVisible = false;
            popupLoginView.IsVisible = false;
            DependencyService.Get<IWPF>().OpenWindows(new AboutPage(), 802, 602, 0, 1, 2, -1, -1, false);
        }

        /// <summary>
        /// Opening the customer-service order room is blocked while the user is in an exclusive
        /// room, a chat room or a system-recommended room.
        /// </summary>
        private void BossOrdersNull_Tapped(object sender, EventArgs e)
        {
            // The checks run in a fixed order and stop at the first match, so only one message
            // shows even when several flags are set.
            if (Settings.HasEnjoyRoom > 0)
            {
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "您正在尊享房间，无法使用客服接单房间"));
                return;
            }
            if (Settings.HasLobbyRoom > 0)
            {
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "您正在聊天室，无法使用客服接单房间"));
                return;
            }
            if (Settings.HasSystemRoom > 0)
            {
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "您正在系统推荐房间，无法使用客服接单房间"));
                return;
            }

            // Reached only when all three room counters are 0 or lower.
            DependencyService.Get<IWPF>().OpenWindows(new BossOrdersNullPage(), 1002, 682, 0, 1, 0, -1, -1, false);
        }

        private void TouchEffect_TouchAction(object sender, TouchActionEventArgs args)
        {

        }
    }
}
