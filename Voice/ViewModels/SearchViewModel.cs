/*
 * Backs a user search screen with three data sources: keyword history kept in a local SqlDB,
 * server searches through UserService that fill Users and Hobbys page by page, and a
 * recommendation list. Search and recommendation rows are appended, and PageIndex and
 * PageIndexRecommend advance only after a non-empty page on iOS or Android. Nothing in this class
 * clears Users or UsersRecommend or resets the page indexes. Outcomes reach the page through the
 * IsNull callback, the SEARCH_HAS_CONTENT message and IsSearchRecommendPage, which records which
 * list was requested last.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using PanCardView.Extensions;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    /**
     * @Description: 搜索
     */
    public class SearchViewModel : BaseViewModel
    {
        /// <summary>
        /// After each call the page counts are read back from this same UserService, so it must be
        /// the instance that made the request.
        /// </summary>
        public UserService DataStore;

        private List<SearchKeyWordDB> keywords;
        public SqlDB sqlDB;

        private ObservableCollection<UserInfoData> users;
        private ObservableCollection<HobbyData> hobbys;


        private int users_count;
        public int PageIndex;
        public int PageIndexRecommend;

        /// <summary>
        /// Copied from DataStore after a non-empty result; each stays 0 until then.
        /// </summary>
        public int GetSearchRecommendPageCount = 0;
        public int GetSearchPageCount = 0;

        private ObservableCollection<UserInfoData> usersrecommend;
        /// <summary>
        /// Optional callback, given true when a request returns no rows and false when it returns
        /// some; it is null-checked before each call.
        /// </summary>
        public Action<bool> IsNull;

        /// <summary>
        /// 历史搜索词
        /// </summary>
        public List<SearchKeyWordDB> KeyWords
        {
            get { return keywords; }
            set { SetProperty(ref keywords, value); }
        }

        public Command GetKeyWordsCommand { get; set; }
        /// <summary>
        /// 搜索
        /// </summary>
        public Command GetSearchCommand { get; set; }

        /// <summary>
        /// 查询出的结果
        /// </summary>
        public ObservableCollection<UserInfoData> Users
        {
            get { return users; }
            set { SetProperty(ref users, value); }
        }

        /// <summary>
        /// 查询出的结果
        /// </summary>
        public ObservableCollection<HobbyData> Hobbys
        {
            get { return hobbys; }
            set { SetProperty(ref hobbys, value); }
        }

        /// <summary>
        /// 记录数(当前登录)
        /// </summary>
        public int Users_Count
        {
            get { return users_count; }
            set { SetProperty(ref users_count, value); }
        }

        /// <summary>
        /// 这你可能感兴趣
        /// </summary>
        public Command GetRecommendCommand { get; set; }

        /// <summary>
        /// 推荐出的结果
        /// </summary>
        public ObservableCollection<UserInfoData> UsersRecommend
        {
            get { return usersrecommend; }
            set { SetProperty(ref usersrecommend, value); }
        }

        /// <summary>
        /// 刷新状态
        /// </summary>
        private bool isRefreshBusy;

        public bool IsRefreshBusy
        {
            get => isRefreshBusy;
            set => SetProperty(ref isRefreshBusy, value);
        }

        private LoadMoreStatus loadMoreListViewLoadingStatus;

        public LoadMoreStatus LoadMoreListViewLoadingStatus
        {
            get => loadMoreListViewLoadingStatus;
            set => SetProperty(ref loadMoreListViewLoadingStatus, value);
        }


        /// <summary>
        /// 查询内容
        /// </summary>
        public string KeyWordValue = "";

        /// <summary>
        /// Set false when a search starts and true when recommendations load, so it records which
        /// kind of request ran last.
        /// </summary>
        public bool IsSearchRecommendPage = true;
        
        /// <summary>
        /// 1：正常状态的推荐；2: 推荐的性别跟我相反
        /// </summary>
        public int rcmd_type =  1;

        /// <summary>
        /// Filled only by ExecuteGetHobbyDataCommandAsync and never cleared in this class, so each
        /// run appends another placeholder and another copy of the list.
        /// </summary>
        public ObservableCollection<HobbyData> HobbysALL { get; set; } = new ObservableCollection<HobbyData>();
        public Command GetHobbyCommand { get; set; }

        public SearchViewModel()
        {
            //获取历史记录
            GetKeyWordsCommand = new Command(async () => await ExecuteGetKeyWordsCommand());

            //正常需要直接查询搜索
            GetSearchCommand =
                new Command<object>(async (object arg) => await ExecuteLoadSearchCommand(arg));

            //获取首页适合你
            GetRecommendCommand = new Command(async () => await ExecuteLoadRecommendCommand());

            GetHobbyCommand  = new Command(async () => await ExecuteGetHobbyDataCommandAsync());
            
            
            DataStore = new UserService();
            sqlDB = new SqlDB();
            KeyWords = new List<SearchKeyWordDB>();
            Users = new ObservableCollection<UserInfoData>();
            Hobbys = new ObservableCollection<HobbyData>();
            UsersRecommend = new ObservableCollection<UserInfoData>();
        }

        /// <summary>
        /// Always returns true; a failure inside the SqlDB call surfaces as an exception, not as
        /// false.
        /// </summary>
        public bool RemoveKeyWord(string keyword)
        {
            sqlDB.RemoveKeyWord(keyword);
            return true;
        }

        public bool RemoveKeyWordAll()
        {
            sqlDB.RemoveKeyWordAll();
            return true;
        }

        /// <summary>
        /// 执行查询
        /// </summary>
        async Task ExecuteLoadSearchCommand(object arg)
        {
            // Set before the busy check, so even a call that is ignored because another command is
            // running switches the page out of recommendation mode.
            IsSearchRecommendPage = false;
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                string name = this.KeyWordValue;

                // Defaults used when arg is null: Hbid 0, both range bounds -1 and Sex 2.
                string Hbid = "0";
                string SerarchRange_Min = "-1";
                string SerarchRange_Max = "-1";
                string Sex = "2";

                if (arg != null)
                {
                    var dic = (Dictionary<string, string>)arg;
                    dic.TryGetValue("Hbid", out Hbid);
                    dic.TryGetValue("Sex", out Sex);
                    dic.TryGetValue("SerarchRange_Max", out SerarchRange_Max);
                    dic.TryGetValue("SerarchRange_Min", out SerarchRange_Min);

                    // TryGetValue writes null into the out variable when a key is absent, so these
                    // lines restore the defaults. For example, a dictionary holding only Hbid
                    // leaves Sex at 2 and both range bounds at -1.
                    SerarchRange_Min = SerarchRange_Min == null ? "-1" : SerarchRange_Min;
                    SerarchRange_Max = SerarchRange_Max == null ? "-1" : SerarchRange_Max;
                    Sex = Sex == null ? "2" : Sex;
                }

                // An empty keyword skips both the history insert and the request, so no
                // SEARCH_HAS_CONTENT message is sent.
                if (name.Length > 0)
                {
                    // The keyword is stored in history before the request, so it is kept even if
                    // the search fails.
                    sqlDB.InsertKeyWord(name);


                    var search = await DataStore.SearchAsync(name
                        , int.Parse(Hbid)
                        , int.Parse(SerarchRange_Min)
                        , int.Parse(SerarchRange_Max)
                        , int.Parse(Sex)
                        , PageIndex    
                        ,true);
                    if (search != null)
                    {
                        var users = search.users.datas;
                        var hobby = search.hobby;
                        if (users != null && users.Count > 0)
                        {
                            // totalrecords arrives as text and is parsed; Users_Count takes the
                            // server's total, not the number of rows loaded so far.
                            Users_Count = int.Parse(search.users.totalrecords);
                            GetSearchPageCount = DataStore.GetSearchPageCount;

                            IsNull?.Invoke(false);

                            foreach (var user in users)
                            {
                                Users.Add(user);
                            }


                            // Only mobile platforms advance the page, so on any other platform the
                            // next call fetches the same page again.
                            if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
                            {
                                PageIndex++;
                            }
                        }
                        else
                        {
                            IsNull?.Invoke(true);
                        }
                        // Hobby matches replace the previous ones, unlike Users, which accumulate;
                        // an empty hobby result leaves the old hobbies in place.
                        if (hobby != null && hobby.Count > 0)
                        {
                            Hobbys.Clear();
                            foreach (var h in hobby)
                            {
                                Hobbys.Add(h);
                            }
                        }
                    }

                    // The message reflects the collections as they stand after this call,
                    // including rows from earlier pages. For example, Users holding 3 rows and
                    // Hobbys none sends USER.
                    if (Users.Count > 0 && Hobbys.Count > 0)
                    {
                        MessagingCenter.Send<SearchViewModel, string>(this, "SEARCH_HAS_CONTENT", "ALL");
                    }
                    else if (Users.Count > 0)
                    {
                        MessagingCenter.Send<SearchViewModel, string>(this, "SEARCH_HAS_CONTENT", "USER");
                    }
                    else if (Hobbys.Count > 0)
                    {
                        MessagingCenter.Send<SearchViewModel, string>(this, "SEARCH_HAS_CONTENT", "Hobby");
                    }
                    else
                    {
                        MessagingCenter.Send<SearchViewModel, string>(this, "SEARCH_HAS_CONTENT", "NONE");
                    }
                }
            }
            catch (Exception) { }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Replaces KeyWords with a new list from SqlDB, which raises a property change; an error
        /// leaves the previous list in place.
        /// </summary>
        async Task ExecuteGetKeyWordsCommand()
        {
            try
            {
                KeyWords = sqlDB.GetKeyWords();
            }
            catch (Exception) { }

        }

        /// <summary>
        /// Uses IsRefreshBusy instead of IsBusy, so a running search does not block it, and nothing
        /// here stops two overlapping calls.
        /// </summary>
        async Task ExecuteLoadRecommendCommand()
        {
            IsRefreshBusy = true;

            try
            {
                IsSearchRecommendPage = true;
                
            

                var recommends = await DataStore.GetSearchRecommendAsync(PageIndexRecommend,rcmd_type);

                // An empty or null page sets StatusNoData and reports IsNull(true), while earlier
                // recommendations stay in UsersRecommend.
                if (recommends != null && CardViewExtensions.Count(recommends) > 0)
                {
                    Console.WriteLine($"-----LoadRecommendCommand:old:{UsersRecommend.Count}" +
                                      $"-search page:{PageIndexRecommend}" +
                                      $"; add:{CardViewExtensions.Count(recommends)}--");


                    GetSearchRecommendPageCount = DataStore.GetSearchRecommendPageCount;
                    IsNull?.Invoke(false);
                    LoadMoreListViewLoadingStatus = LoadMoreStatus.StatusHasData;
                    
                    foreach (var recommend in recommends)
                    {
                        UsersRecommend.Add(recommend);
                    }
                        
                        

                    // As with search, the recommendation page advances only on Android and iOS.
                    if (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS)
                    {
                        PageIndexRecommend++;
                    }
                }
                else
                {
                    LoadMoreListViewLoadingStatus = LoadMoreStatus.StatusNoData;
                    IsNull?.Invoke(true);
                }


                IsRefreshBusy = false;
            }
            catch (Exception)
            {
                IsRefreshBusy = false;
            }
            finally
            {
                IsRefreshBusy = false;
            }
        }
        

        public async Task ExecuteGetHobbyDataCommandAsync()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                var trend = await new BaseService().GetHobbyAsync(200);
                if (trend != null)
                {
                    // The placeholder is added only when the service returns a list, so it always
                    // comes before the fetched hobbies.
                    HobbysALL.Add(new HobbyData(){hb_name = "--游戏--"});
                    foreach (var kv in trend)
                    {
                        HobbysALL.Add(kv);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
