/*
 * Drives a rewarded-video screen. On construction it reads the stored user record from the local
 * SqlDB store and creates a RewardService. Two commands then ask the server which ad type to show
 * and report an ad click. Both update AdType only when the server returns a positive value, so a
 * zero or negative reply keeps the previous type, which starts at 1.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class RewardVideoViewModel : BaseViewModel
    {
        private UserInfoDB userdata;

        public RewardService DataStore;

        private SqlDB sqlDB;
        public Command getConifg { get; set; }
        public Command clickReward { get; set; }

        public UserInfoDB UserData
        {
            get { return userdata; }
            set { SetProperty(ref userdata, value); }
        }

        private RewardVideoPage infoPage;

        /// <summary>
        /// 广告类型
        /// </summary>
        public int AdType = 1;

        /// <summary>
        /// page must be a RewardVideoPage or null; any other object makes the cast throw.
        /// </summary>
        public RewardVideoViewModel(string title = null, object page = null)
        {
            Title = title;
            infoPage = (RewardVideoPage) page;
            sqlDB = new SqlDB();
            UserData = sqlDB.GetUserInfo();
            DataStore = new RewardService();

            getConifg = new Command(async () => ExecuteGetConfigCommand());
            clickReward = new Command<object>(async (obj) => ExecuteClickRewardCommand(obj));

        }

        /// <summary>
        /// 拉取配置最新配置，返回当前需要的广告类型
        /// </summary>
        async Task ExecuteGetConfigCommand()
        {
            if (IsBusy)
                return;
            
            IsBusy = true;

            try
            {
                // For example, a reply of 2 sets AdType to 2, while a reply of 0 leaves it as it
                // was.
                int adType = await DataStore.getConfig();
                if (adType > 0)
                {
                    AdType = adType;
                }
            }
            catch (Exception)
            {
                IsBusy = false;
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// 上报当前点击查看奖励广告点击了，服务端需要记录事件
        /// </summary>
        async Task ExecuteClickRewardCommand(object paras)
        {
            if (IsBusy)
                return;
            
            IsBusy = true;

            try
            {
                string type = "1";
                string transId = "";
                // paras must be a Dictionary<string,string>; type is parsed as an int, and
                // trans_id is passed on as text.
                var dicPara = (Dictionary<string, string>)paras;
                dicPara.TryGetValue("type",out type);
                dicPara.TryGetValue("trans_id",out transId);
                
                // Reporting a click also returns an ad type, so a click report can switch AdType
                // for the next ad.
                int adType = await DataStore.clickReward(int.Parse(type),transId);
                if (adType > 0)
                {
                    AdType = adType;
                }
            }
            catch (Exception)
            {
                IsBusy = false;
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
