/*
 * Shows lobby rooms grouped by category. Each category gets its own four-column FlowListView,
 * built on its first selection and afterwards only shown or hidden inside slayout. OnAppearing
 * loads the categories through the view model and picks a starting one, and Category_Tapped
 * recolours the tab labels and picks another. Both go through GetLobbys, which tags each grid with
 * an MD5 hex digest of the category name and loads the first page only when no grid with that tag
 * exists yet. Tapping a lobby checks several room flags in Settings, then asks the IWPF dependency
 * service to open a LobbyPage window, first closing a previously named lobby window where one is
 * recorded.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using DLToolkit.Forms.Controls;
using Voice.CustomCellsWPF;
using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyRoomsPage : ContentPage
    {
        /// <summary>
        /// Also the page's BindingContext, so code-behind calls and XAML bindings share one view
        /// model instance.
        /// </summary>
        public LobbyRoomsViewModel viewModel;
        /// <summary>
        /// Set by the opener together with defaultCategory: the first appearing shows that category
        /// instead of the first one.
        /// </summary>
        public bool FirstLoad;
        /// <summary>
        /// Category name used on the first appearing. When it is null or empty, the first loaded
        /// category is used instead.
        /// </summary>
        public string defaultCategory;

        public LobbyRoomsPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new LobbyRoomsViewModel();
        }

        /// <summary>
        /// Runs on every appearing, so categories are requested again each time, while grids that
        /// already exist are reused by GetLobbys rather than fetched again.
        /// </summary>
        protected override async void OnAppearing()
        {
            var success = await viewModel.ExecuteLoadLobbyCategoryCommand();
            if (success && FirstLoad && !string.IsNullOrEmpty(defaultCategory))
            {
                // Cleared before use so that later appearings fall through to the first-category
                // branch below.
                FirstLoad = false;
                GetLobbys(defaultCategory, 0, 0);
                return;
            }
            // An empty category list, or a failed load, leaves every grid as it was and selects
            // nothing.
            if (success && viewModel.LobbysCategory.Count>0)
            {
                GetLobbys(viewModel.LobbysCategory[0], 0, 0);
            }
        }

        /// <summary>
        /// 按分类获取大厅列表
        /// </summary>
        private async void GetLobbys(string category,int is_hot = 0, int pageindex = 0)
        {
            // For category "music" the tag is "flowListView_" followed by 32 lowercase hex
            // characters. Equal names always give equal tags, which is what lets an existing grid
            // be found again.
            var flowListViewTag = "flowListView_" + GenerateMD5(category);
            bool isExist = false;
            // Every child of slayout is cast to FlowListView, so the layout must hold only the
            // grids this method adds. Any other child would throw InvalidCastException here.
            foreach (FlowListView flowListView in slayout.Children)
            {
                if (flowListView.StyleId.Equals(flowListViewTag))
                {
                    flowListView.IsVisible = true;
                    isExist = true;
                }
                else
                {
                    flowListView.IsVisible = false;
                }

            }

            // Set whether or not the grid already existed, so it follows the category now on
            // screen.
            viewModel.CurrentLobbyCategory = category;

            // Only the first selection of a category sends a request. Later selections just toggle
            // visibility above, so is_hot and pageindex matter only that first time.
            if (!isExist)
            {
                var dic = new Dictionary<string, string>();
                dic.Add("is_hot", is_hot.ToString());
                dic.Add("pageindex", pageindex.ToString());
                // Each request asks for 24 items, which fill six rows of the four-column grid.
                dic.Add("pagesize", "24");
                dic.Add("category", category);

                var success = await viewModel.ExecuteLoadLobbyListCommand(dic);

                // A second request for the same category may finish after the first one has
                // already added its grid, so it adds nothing.
                if (success && !viewModel.CurrentLobbyPageIndex.ContainsKey(category))
                {
                    // Recording the page index marks the category as built, and the check above
                    // reads that mark.
                    viewModel.CurrentLobbyPageIndex.Add(category, pageindex);
                    //获取大厅列表
                    List<LobbysDataItem> lobbyList = new List<LobbysDataItem>();
                    // If the category has no entry, TryGetValue sets lobbyList to null and
                    // lobbyListCount to 0, so the grid starts empty.
                    viewModel.LobbyList.TryGetValue(category, out lobbyList);

                    var lobbyListCount = 0;
                    viewModel.LobbyListCount.TryGetValue(category, out lobbyListCount);

                    // FlowTotalRecords takes the server's count for this category, and infinite
                    // loading hands further pages to viewModel.LoadingCommand while
                    // LobbyRoomsLoading shows as the placeholder.
                    FlowListView flowListView = new FlowListView()
                    {
                        StyleId = flowListViewTag,
                        FlowColumnCount = 4,
                        SeparatorVisibility = SeparatorVisibility.None,
                        FlowTappedBackgroundColor = Color.Transparent,
                        VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                        HasUnevenRows = true,
                        FlowLoadingTemplate = new DataTemplate(() => { return new LobbyRoomsLoading(); }),
                        FlowColumnTemplate = new DataTemplate(() => { return new LobbyRoomsColumn(); }),
                        FlowIsLoadingInfinite = true,
                        FlowTotalRecords = lobbyListCount,
                        FlowLoadingCommand = viewModel.LoadingCommand,
                        FlowItemTappedCommand = new Command((param) =>
                        {
                            // Taps that Helper.IsFastClick(800) reports as too quick are ignored.
                            if (Helper.IsFastClick(800))
                            {
                                return;
                            }

                            // A positive HasCSRoom, HasEnjoyRoom or HasSystemRoom flag each blocks
                            // entry with its own message box, checked in that order, and the first
                            // match ends the handler.
                            if (Settings.HasCSRoom > 0)
                            {
                                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "您正在客服队列，无法使用聊天室"));
                                return;
                            }

                            if (Settings.HasEnjoyRoom > 0)
                            {
                                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "您正在尊享房间，无法使用聊天室"));
                                return;
                            }

                            if (Settings.HasSystemRoom > 0)
                            {
                                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "您正在系统推荐房间，无法使用聊天室"));
                                return;
                            }

                            //重复进入直接显示大厅
                            if (Settings.HasLobbyRoom == ((LobbysDataItem)param).lobby_id)
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    WindowsParameter.IsWinLeft = true;
                                    WindowsParameter.WinFlags = WinFlagsEnum.LobbyPage;
                                    if (!(DependencyService.Get<IWPF>()).JudgeContentPageOpen(((LobbysDataItem)param).lobby_name, typeof(LobbyPage).Name))
                                    {
                                        (DependencyService.Get<IWPF>()).OpenWindows(new LobbyPage(((LobbysDataItem)param)), 1002, 682, 0, 1, 0, -1, -1, false, ((LobbysDataItem)param).lobby_name, true, false,false);
                                    }
                                });
                                return;
                            }

                            //是否保留队列选择是否进入大厅
                            if (Settings.HasLobbyRoomQueue && (Settings.HasLobbyRoom > 0 && Settings.HasLobbyRoom != ((LobbysDataItem)param).lobby_id))
                            {
                                AlertPopPage alertPopPage = new AlertPopPage("MSG_CONFIRM", "", $"你当前正在麦上/队列中，是否进入{((LobbysDataItem)param).lobby_name}的房间");

                                // A negative answer does nothing. The switch runs only inside this
                                // handler, after the modal dialog reports its answer.
                                alertPopPage.Result += (sender1, answer) =>
                                {
                                    if (answer)
                                    {
                                        try
                                        {
                                            // With a lobby window name recorded, that window is
                                            // closed first and the new LobbyPage opens on the main
                                            // thread after a 500 ms delay, without checking
                                            // whether one is already open.
                                            if(Settings.HasLobbyRoomName.Length>0)
                                            {
                                                //关闭大厅姓名
                                                DependencyService.Get<IWPF>().Close(Settings.HasLobbyRoomName, null, true, true);
                                                
                                                Task.Delay(500).ContinueWith(t =>
                                                {
                                                    Device.BeginInvokeOnMainThread(() =>
                                                    {
                                                        WindowsParameter.IsWinLeft = true;
                                                        WindowsParameter.WinFlags = WinFlagsEnum.LobbyPage;
                                                        (DependencyService.Get<IWPF>()).OpenWindows(new LobbyPage(((LobbysDataItem)param)), 1002, 682, 0, 1, 0, -1, -1, false, ((LobbysDataItem)param).lobby_name, true, false,false);
                                                    });
                                                });
                                            }
                                            else
                                            {
                                                // With no recorded name, nothing is closed and the
                                                // window opens only if one with this lobby name is
                                                // not already open.
                                                Device.BeginInvokeOnMainThread(() =>
                                                {
                                                    WindowsParameter.IsWinLeft = true;
                                                    WindowsParameter.WinFlags = WinFlagsEnum.LobbyPage;
                                                    if (!(DependencyService.Get<IWPF>()).JudgeContentPageOpen(((LobbysDataItem)param).lobby_name, typeof(LobbyPage).Name))
                                                    {
                                                        (DependencyService.Get<IWPF>()).OpenWindows(new LobbyPage(((LobbysDataItem)param)), 1002, 682, 0, 1, 0, -1, -1, false, ((LobbysDataItem)param).lobby_name, true, false,false);
                                                    }
                                                });
                                            }
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                    }
                                };

                                Navigation.PushModalAsync(alertPopPage);
                            }
                            else
                            {
                                // Same close-then-open-after-500-ms sequence as the confirmed
                                // path, with no prompt.
                                if (Settings.HasLobbyRoomName.Length > 0)
                                {
                                    //关闭大厅姓名
                                    DependencyService.Get<IWPF>().Close(Settings.HasLobbyRoomName, null, true, true);

                                    Task.Delay(500).ContinueWith(t =>
                                    {
                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            WindowsParameter.IsWinLeft = true;
                                            WindowsParameter.WinFlags = WinFlagsEnum.LobbyPage;
                                            (DependencyService.Get<IWPF>()).OpenWindows(new LobbyPage(((LobbysDataItem)param)), 1002, 682, 0, 1, 0, -1, -1, false, ((LobbysDataItem)param).lobby_name, true, false, false);
                                        });
                                    });
                                }
                                else
                                {
                                    // Opens only if no window with this lobby name and page type
                                    // is already open.
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        if (!(DependencyService.Get<IWPF>()).JudgeContentPageOpen(((LobbysDataItem)param).lobby_name, typeof(LobbyPage).Name))
                                        {
                                            DependencyService.Get<IWPF>().OpenWindows(new LobbyPage(((LobbysDataItem)param)), 1002, 682, 0, 1, 0, -1, -1, false, ((LobbysDataItem)param).lobby_name, true, false, false);
                                        }
                                    });
                                }
                            }



                        })
                    };
                    // The grid is added to slayout only after a successful first load, so a failed
                    // request leaves no tag behind and the next selection retries.
                    flowListView.FlowItemsSource = lobbyList;
                    slayout.Children.Add(flowListView);
                }
            }
        }

        private void Category_Tapped(object sender, EventArgs e)
        {
            // The tap gesture's parameter carries the category name. A missing parameter would
            // make ToString throw.
            var cate = ((TappedEventArgs)e).Parameter.ToString();

            // Every tab is reset to grey and then the tapped one is turned orange. Each tab must
            // be a StackLayout whose first child is its Label.
            foreach (StackLayout item in slayoutCategory.Children)
            {
                ((Label)item.Children[0]).TextColor = Color.FromHex("969799");
            }

            ((Label)((StackLayout)sender).Children[0]).TextColor = Color.FromHex("ff5a00");

            GetLobbys(cate, 0, 0);
        }

        /// <summary>
        /// Hashes the bytes that Encoding.Default gives for the text and writes each of the 16
        /// digest bytes as two lowercase hex digits, giving 32 characters. It is used only to build
        /// grid tags, so any category text maps to an id of fixed form.
        /// </summary>
        private string GenerateMD5(string txt)
        {
            using (MD5 mi = MD5.Create())
            {
                byte[] buffer = Encoding.Default.GetBytes(txt);
                byte[] newBuffer = mi.ComputeHash(buffer);
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < newBuffer.Length; i++)
                {
                    sb.Append(newBuffer[i].ToString("x2"));
                }
                return sb.ToString();
            }
        }

        //最小化
        private void TapGestureRecognizer_Min(object sender, EventArgs e)
        {
            // Passes the page Title so the host can find the window this page lives in.
            DependencyService.Get<IWPF>().Mini(Title, this, true, false);
        }

        //关闭按钮
        private void TapGestureRecognizer_Close(object sender, EventArgs e)
        {
            // Closes the window by the page Title, the same key the minimise call uses.
            DependencyService.Get<IWPF>().Close(Title, this, true, false);
        }
    }
}
