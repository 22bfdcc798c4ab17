/*
 * Loads pages of recommended users into UsersRecommend_0, keeping the next page to request in
 * PageIndexRecommend_0, and exposes IsRefreshBusy for refresh state. GetRecommendCommand takes a
 * Dictionary<string, int> parameter whose hb_id and rcmd_type choose what is fetched. The page
 * number comes from the stored counter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class GameSortViewModel:BaseViewModel
    {
        public BaseService DataStore;
        private HobbyData hobby;
        private ObservableCollection<UserInfoData> usersrecommend_0;
        public int PageIndexRecommend_0 = 0;
        public int rcmd_type = 1;
        public int HB_ID = 1;

        public HobbyData Hobby { get { return hobby; } set { SetProperty(ref hobby, value); } }

        public ObservableCollection<UserInfoData> UsersRecommend_0 { get { return usersrecommend_0; } set { SetProperty(ref usersrecommend_0, value); } }

        public Command GetHobbyCommand { get; set; }
        public Command GetRecommendCommand { get; set; }

        public GameSortViewModel()
        {
            UsersRecommend_0 = new ObservableCollection<UserInfoData>();
            GetHobbyCommand = new Command(async () => await ExecuteGetHobbyDataCommand());
            GetRecommendCommand = new Command(async (arg) => await ExecuteLoadRecommendCommand(arg));            
        }        

        async Task ExecuteGetHobbyDataCommand()
        {
            try
            {
                var hobby = await new BaseService().GetHobbyAsync(5, true);
                if (hobby!=null)
                {
                    foreach (var h in hobby)
                    {
                    }
                }
            }
            catch (System.Exception)
            {               
            }
        }

        bool isRefreshBusy;
        public bool IsRefreshBusy
        {
            get => isRefreshBusy;
            set => SetProperty(ref isRefreshBusy, value);
        }
        /// <summary>
        /// Returns at once while IsBusy is set, so overlapping calls do not request the same page
        /// and append it twice.
        /// </summary>
        async Task ExecuteLoadRecommendCommand(object paras)
        {
            // 进入下一页。                                   
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                int index = 0;
                int hb_id = 0;
                // This local hides the rcmd_type field; the field is not read in this method.
                int rcmd_type = 1;
                var pageIndex = 0;
                // A parameter that is not a Dictionary<string, int> throws here, and null throws
                // on the next line. In either case the catch and finally run and nothing is
                // loaded.
                Dictionary<string, int> parasN = (Dictionary<string, int>)paras;
                // TryGetValue writes 0 when a key is missing and overwrites the initial values, so
                // a dictionary without "rcmd_type" sends rcmd_type 0, not 1.
                parasN.TryGetValue("hb_id", out hb_id);
                parasN.TryGetValue("rcmd_type", out rcmd_type);
                parasN.TryGetValue("index", out index);
                
                pageIndex = PageIndexRecommend_0;


                RecommendRoot items = await new UserService().GetHomeRecommendAsync(hb_id, pageIndex, rcmd_type, true, 8);

                if (items != null)
                {
                    if (items.code == 1)
                    {
                        foreach (var item in items.data)
                        {
                            UsersRecommend_0.Add(item);
                        }
                        // The counter moves on only when the response has code 1, so after a null
                        // or failed response the same page is requested again. For example, two
                        // good loads request pages 0 and 1 and leave the counter at 2.
                        PageIndexRecommend_0 = PageIndexRecommend_0 + 1;
                    }
                }

            }
            catch (Exception ex)
            {
                IsRefreshBusy = false;
            }
            finally
            {
                IsBusy = false;
                // Cleared on every outcome, including the exception path.
                IsRefreshBusy = false;
            }


        }
    }
}
