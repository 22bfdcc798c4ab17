using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    /// <summary>
    /// Home tab: banners, the game tabs (推荐, the user's liked games, 更多), recommended users per
    /// tab (one list per tab index 0-4, paged by 8), the lobby lists per category, the match icons
    /// and the notice text.
    /// </summary>
    public class HomeViewModel : BaseViewModel
    {
        public BaseService DataStore;
        public int rtype = 1;
        public int HB_ID = 0;
        private readonly int[] PageIndexRecommend = new int[5];

        private int pubSelected_index;
        public int PubSelected_index { get { return pubSelected_index; } set { SetProperty(ref pubSelected_index, value); } }

        public ObservableCollection<HobbyData> Games { get; set; } = new ObservableCollection<HobbyData>();
        public ObservableCollection<RecomDetail> Recoms { get; set; } = new ObservableCollection<RecomDetail>();
        public ObservableCollection<MessageBody> MarqueeSource { get; set; } = new ObservableCollection<MessageBody>();
        public ObservableCollection<UserInfoData> UsersRecommend_0 { get; set; } = new ObservableCollection<UserInfoData>();
        public ObservableCollection<UserInfoData> UsersRecommend_1 { get; set; } = new ObservableCollection<UserInfoData>();
        public ObservableCollection<UserInfoData> UsersRecommend_2 { get; set; } = new ObservableCollection<UserInfoData>();
        public ObservableCollection<UserInfoData> UsersRecommend_3 { get; set; } = new ObservableCollection<UserInfoData>();
        public ObservableCollection<UserInfoData> UsersRecommend_4 { get; set; } = new ObservableCollection<UserInfoData>();

        private List<MatchIconItem> matchIcons_Hot = new List<MatchIconItem>(), matchIcons_CJ = new List<MatchIconItem>(), matchIcons_WZ = new List<MatchIconItem>();
        public List<MatchIconItem> MatchIcons_Hot { get { return matchIcons_Hot; } set { SetProperty(ref matchIcons_Hot, value); } }
        public List<MatchIconItem> MatchIcons_CJ { get { return matchIcons_CJ; } set { SetProperty(ref matchIcons_CJ, value); } }
        public List<MatchIconItem> MatchIcons_WZ { get { return matchIcons_WZ; } set { SetProperty(ref matchIcons_WZ, value); } }
        private int matchNum;
        public int MatchNum { get { return matchNum; } set { SetProperty(ref matchNum, value); } }

        private bool isRefreshing;
        public bool IsRefreshing { get { return isRefreshing; } set { SetProperty(ref isRefreshing, value); } }

        /// <summary>
        /// Keyed by category name, as the page reads them.
        /// </summary>
        public Dictionary<string, List<LobbysDataItem>> LobbyList = new Dictionary<string, List<LobbysDataItem>>();
        public Dictionary<string, int> LobbyListCount = new Dictionary<string, int>();

        public Command GetHobbyCommand { get; set; }
        public Command getMatchIconsCommand { get; set; }
        public Command RecomCommand { get; set; }
        public Command TxtDescCommand { get; set; }
        public Command GetRecommendCommand { get; set; }
        public Command ItemsListViewLoadMoreCommand { get; set; }
        public Command RefreshGamesData { get; set; }
        public Command SetMarqueeCommand { get; set; }
        public Command outlobbyCommand { get; set; }
        public Command getlobbyCommand { get; set; }

        // Desktop home page (ViewsWPF/HomePage): the signed-in user's profile and data, the unread
        // badge, and the fans / followed / visitors tabs, which run through FansViewModel and
        // FootprintViewModel.
        UserInfoData userinfo;
        public UserInfoData Userinfo { get { return userinfo; } set { SetProperty(ref userinfo, value); } }
        UserDataData userData;
        public UserDataData UserData { get { return userData; } set { SetProperty(ref userData, value); } }
        string countValue = string.Empty;
        public string CountValue { get { return countValue; } set { SetProperty(ref countValue, value); } }
        public int PageSize { get; set; } = 8;
        /// <summary>Set by the desktop home page; run after Userinfo is loaded.</summary>
        public Action SetAutographToolTip;
        public Command GetUserCommand { get; set; }
        public Command GetUserDataCommand { get; set; }
        public FansViewModel Fans { get; } = new FansViewModel();
        public FootprintViewModel Footprint { get; } = new FootprintViewModel();
        public ObservableCollection<UserVisitData> MyFans => Fans.MyFans;
        public ObservableCollection<UserVisitData> MyFocus => Fans.MyFocus;
        public ObservableCollection<UserVisitData> MyVisitors => Footprint.MyVisitors;
        public Command GetFansCommand => Fans.GetFansCommand;
        public Command GetFocusCommand => Fans.GetFocusCommand;
        public Command GetVisitorCommand => Footprint.GetVisitorCommand;
        public int PageIndex_Visit { get { return Fans.PageIndex_Visit; } set { Fans.PageIndex_Visit = value; } }

        public HomeViewModel()
        {
            Title = "首页";
            DataStore = new BaseService();
            GetHobbyCommand = new Command(async (arg) => await ExecuteGetHobbyCommand(arg is int limit ? limit : 5));
            getMatchIconsCommand = new Command(async () => await ExecuteGetMatchIconsCommand());
            RecomCommand = new Command(async () => await ExecuteGetRecomCommand());
            TxtDescCommand = new Command(async () => await ExecuteTxtDescCommand());
            GetRecommendCommand = new Command(async (arg) => await ExecuteLoadRecommendCommand(arg));
            ItemsListViewLoadMoreCommand = new Command(async () => await ExecuteLoadMoreCommand());
            RefreshGamesData = new Command(() => OnPropertyChanged(nameof(Games)));
            SetMarqueeCommand = new Command((arg) =>
            {
                if (arg is Message mes && mes.Content != null)
                    Device.BeginInvokeOnMainThread(() => MarqueeSource.Add(mes.Content));
            });
            outlobbyCommand = new Command(async (arg) => await ExecuteOutLobbyCommand(arg));
            getlobbyCommand = new Command(async () =>
            {
                IsRefreshing = true;
                await ExecuteLoadLobbyListCommand(new Dictionary<string, string> { { "is_hot", "1" }, { "pageindex", "0" }, { "pagesize", "24" }, { "category", "热门" } });
                IsRefreshing = false;
            });
            GetUserCommand = new Command(async () =>
            {
                try
                {
                    Userinfo = await new UserService().GetUserInfoAsync(true);
                    if (Userinfo != null)
                        SetAutographToolTip?.Invoke();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            });
            GetUserDataCommand = new Command(async () =>
            {
                try
                {
                    UserData = await new UserService().GetUserDataAsync(true);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            });
        }

        /// <summary>
        /// The tabs: 推荐 (all games), the user's most liked games, and 更多 (hb_id -1, the game
        /// picker). The 推荐 list is loaded with them.
        /// </summary>
        async Task ExecuteGetHobbyCommand(int limit)
        {
            try
            {
                var hobbys = await DataStore.GetLikeHobbyAsync(limit, true);
                var games = new List<HobbyData> { new HobbyData { hb_id = "0", hb_name = "推荐" } };
                if (hobbys != null)
                    games.AddRange(hobbys.Take(limit));
                games.Add(new HobbyData { hb_id = "-1", hb_name = "更多" });
                Games.Clear();
                for (int i = 0; i < games.Count; i++)
                {
                    games[i].index = i;
                    Games.Add(games[i]);
                }
                if (UsersRecommend_0.Count == 0)
                    await ExecuteLoadRecommendCommand(new Dictionary<string, int> { { "pageindex", 0 }, { "hb_id", 0 }, { "rcmd_type", 1 }, { "index", 0 } });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        async Task ExecuteGetMatchIconsCommand()
        {
            try
            {
                var icons = (await DataStore.GetMatchoIcons())?.ToList();
                if (icons == null)
                    return;
                MatchIcons_Hot = icons.Count > 0 ? icons[0].data ?? new List<MatchIconItem>() : new List<MatchIconItem>();
                MatchIcons_CJ = icons.Count > 1 ? icons[1].data ?? new List<MatchIconItem>() : new List<MatchIconItem>();
                MatchIcons_WZ = icons.Count > 2 ? icons[2].data ?? new List<MatchIconItem>() : new List<MatchIconItem>();
                MatchNum = MatchIcons_Hot.Sum(m => int.TryParse(m.num, out var n) ? n : 0);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        async Task ExecuteGetRecomCommand()
        {
            try
            {
                var res = await DataStore.GetRecomAsync(rtype, true);
                Recoms.Clear();
                foreach (var item in res)
                    Recoms.Add(item);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        async Task ExecuteTxtDescCommand()
        {
            try
            {
                var text = await new UserService().TxtDescAsync(1);
                MessagingCenter.Send(this, "txtdesc", text ?? "");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        ObservableCollection<UserInfoData> RecommendList(int index)
        {
            switch (index)
            {
                case 0: return UsersRecommend_0;
                case 1: return UsersRecommend_1;
                case 2: return UsersRecommend_2;
                case 3: return UsersRecommend_3;
                case 4: return UsersRecommend_4;
                default: return null;
            }
        }

        /// <summary>
        /// paras is a Dictionary&lt;string, int&gt; with hb_id, rcmd_type, index (the tab) and
        /// pageindex; the page of the tab's list is appended.
        /// </summary>
        async Task ExecuteLoadRecommendCommand(object paras)
        {
            if (!(paras is Dictionary<string, int> values))
                return;
            values.TryGetValue("hb_id", out int hb_id);
            values.TryGetValue("index", out int index);
            values.TryGetValue("pageindex", out int pageindex);
            if (!values.TryGetValue("rcmd_type", out int rcmd_type))
                rcmd_type = 1;
            var list = RecommendList(index);
            if (list == null)
                return;
            IsBusy = true;
            try
            {
                var items = await new UserService().GetHomeRecommendAsync(hb_id, pageindex, rcmd_type, true, PageSize);
                if (items != null && items.code == 1 && items.data != null)
                {
                    if (pageindex == 0)
                        list.Clear();
                    foreach (var item in items.data)
                        list.Add(item);
                    PageIndexRecommend[index] = pageindex + 1;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        async Task ExecuteLoadMoreCommand()
        {
            if (IsBusy)
                return;
            var index = PubSelected_index;
            if (index < 0 || index >= PageIndexRecommend.Length)
                return;
            await ExecuteLoadRecommendCommand(new Dictionary<string, int> { { "pageindex", PageIndexRecommend[index] }, { "hb_id", HB_ID }, { "rcmd_type", 1 }, { "index", index } });
        }

        /// <summary>
        /// arg holds is_hot, pageindex, pagesize and category as text; the rooms are kept under the
        /// category in LobbyList.
        /// </summary>
        public async Task<bool> ExecuteLoadLobbyListCommand(Dictionary<string, string> values)
        {
            try
            {
                values.TryGetValue("is_hot", out string is_hot);
                values.TryGetValue("pageindex", out string pageindex);
                values.TryGetValue("pagesize", out string pagesize);
                values.TryGetValue("category", out string category);
                var lobbys = await new LobbyService().getLobbys(int.Parse(is_hot), category, int.Parse(pageindex), int.Parse(pagesize));
                if (lobbys != null && lobbys.code == 1)
                {
                    LobbyListCount[category] = lobbys.count;
                    LobbyList[category] = lobbys.data ?? new List<LobbysDataItem>();
                    return true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return false;
        }

        async Task ExecuteOutLobbyCommand(object paras)
        {
            try
            {
                var values = (Dictionary<string, int>)paras;
                values.TryGetValue("user_id", out int user_id);
                values.TryGetValue("lobby_id", out int lobby_id);
                if (await new LobbyService().OutLobbyQueueAsync(lobby_id, user_id, true))
                {
                    Helpers.Settings.HasLobbyRoom = 0;
                    Helpers.Settings.HasLobbyRoomQueue = false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
    }
}
