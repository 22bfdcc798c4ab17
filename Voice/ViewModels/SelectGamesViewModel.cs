/*
 * Backs a game-selection screen. It fetches hobbies from BaseService and groups them by hb_type
 * into Games, submits the chosen hb_id through UserService, and pages home recommendations for a
 * hobby into UsersRecommend_0. The three commands share IsBusy, so while one runs the others
 * return at once. Recommendations are appended, PageIndexRecommend_0 advances after each
 * successful page, and ItemCount mirrors the list size.
 */
using DLToolkit.Forms.Controls;
using Plugin.Calendars;
using Refractored.XamForms.PullToRefresh;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class SelectGamesViewModel : BaseViewModel
    {
        /// <summary>
        /// Used only for the hobby list; the other commands create their own UserService.
        /// </summary>
        public BaseService DataStore;

        public ObservableCollection<HobbyData> Hobbys { get; set; } = new ObservableCollection<HobbyData>();

        public Command GetHobbyCommand { get; set; }
        public Command CheckHobbyCommand { get; set; }

        public Command GetRecommendCommand { get; set; }

        private ObservableCollection<UserInfoData> usersrecommend_0;

        /// <summary>
        /// Next page to request; starts at 0 and is incremented only after a reply with code 1.
        /// </summary>
        public int PageIndexRecommend_0;

        public ObservableCollection<UserInfoData> UsersRecommend_0
        {
            get { return usersrecommend_0; }
            set { SetProperty(ref usersrecommend_0, value); }
        }

        private IGrouping<string,HobbyData>[] games;
        
        /// <summary>
        /// 分类后的游戏
        /// </summary>
        public IGrouping<string,HobbyData>[] Games
        {
            get => games;
            set => SetProperty(ref games, value);
        }

        /// <summary>
        /// 选择的ID
        /// </summary>
        public int hb_id ;

        /// <summary>
        /// 1：正常状态的推荐；2: 与正常推荐对立的
        /// </summary>
        public int rcmd_type = 1;
        
        /// <summary>
        /// hb_id有效才发生查询，1表示下一个推荐；2 表示结束
        /// </summary>
        public int HB_ID = 1;

        public SelectGamesViewModel()
        {
            DataStore = new BaseService();
            UsersRecommend_0 = new ObservableCollection<UserInfoData>();
            CheckHobbyCommand = new Command(async () => await ExecuteCheckHobbyDataCommand());
            GetHobbyCommand = new Command(async () => await ExecuteGetHobbyDataCommand());
            GetRecommendCommand =
                new Command<object>(async (object arg) => await ExecuteLoadRecommendCommand(arg));
        }
        
        async Task ExecuteGetHobbyDataCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                var trend = await DataStore.GetHobbyAsync(200, true);
                if (trend != null)
                {
                    // Each group's Key is an hb_type value; groups keep the order in which their
                    // first member appears in the service result, as LINQ grouping preserves it.
                    var gamesLists =
                        from HobbyData m in trend
                        group m by m.hb_type into g
                        select g;

                    Games = gamesLists.ToArray();
                }
            }
            catch (Exception e)
            {
                // The error is logged here so that it does not leave the command handler.
                System.Diagnostics.Debug.WriteLine(e);
            }
            finally
            {
                IsBusy = false;
            }
        }
        
        /// <summary>
        /// Sends the current value of the public hb_id field; any result of the call is discarded.
        /// </summary>
        async Task ExecuteCheckHobbyDataCommand()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                var userService = new UserService();
                await userService.CheckAuditAsync(hb_id, true);
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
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
        
        private int itemCount;
        /// <summary>
        /// Set after each appended page so bindings receive a property change carrying the new
        /// total.
        /// </summary>
        public int ItemCount
        {
            get =>itemCount;
            set => SetProperty(ref itemCount, value);
        }
        
        /// <summary>
        /// 展示推荐页面
        /// </summary>
        async Task ExecuteLoadRecommendCommand(object paras)
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                // These locals share names with the hb_id and rcmd_type fields and hide them, so
                // this command uses only the values taken from paras.
                int pageIndex = 0;
                int hb_id = 0;
                int rcmd_type = 1;
                int index = 0;

                // paras must be a Dictionary<string,int>; TryGetValue sets a missing key's value
                // to 0, so a missing rcmd_type is sent as 0 rather than the 1 assigned above.
                var dic = (Dictionary<string, int>)paras;

                dic.TryGetValue("hb_id", out hb_id);
                dic.TryGetValue("rcmd_type", out rcmd_type);
                dic.TryGetValue("index", out index);

                pageIndex = PageIndexRecommend_0;



                // Requests 8 items per page; for example, after two successful calls the third
                // asks for page 2.
                var recommendRoot = await new UserService().GetHomeRecommendAsync(hb_id,
                    pageIndex, rcmd_type, true, pagesize: 8);
                // A null reply or a code other than 1 adds nothing and keeps the page index, so
                // the next call asks for the same page again.
                if (recommendRoot != null && recommendRoot.code == 1)
                {
                    foreach (var recommend in recommendRoot.data)
                    {
                        UsersRecommend_0.Add(recommend);
                    }
                    ItemCount = UsersRecommend_0.Count;
                    
                    PageIndexRecommend_0++;
                }
            }
            catch (Exception)
            {
                IsRefreshBusy = false;
            }
            finally
            {
                // IsRefreshBusy is cleared here as well as in catch, so refresh state ends
                // whatever the outcome.
                IsBusy = false;
                IsRefreshBusy = false;

            }
        }

        
        public class HobbyGame
        {
            public string Type { get; set; }
            public List<HobbyData> Games { get; set; }
        }
    }


}
