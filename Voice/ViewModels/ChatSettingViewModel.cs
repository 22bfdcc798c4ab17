using System;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    /// <summary>
    /// 个人资料 card of a chat partner (user_id): the partner's profile and whether the signed-in
    /// user has blocked them (isblack 1/0, also sent as "isblack"); ison turns the block on (1)
    /// or off (0), the outcome goes out as "setisonresult".
    /// </summary>
    public class ChatSettingViewModel : BaseViewModel
    {
        public UserService DataStore;
        public int user_id;
        public int ison;
        private readonly Page page;

        private UserInfoData _userInfo = new UserInfoData();
        public UserInfoData userInfo
        {
            get { return _userInfo; }
            set { SetProperty(ref _userInfo, value); }
        }

        private int _isblack;
        public int isblack
        {
            get { return _isblack; }
            set { SetProperty(ref _isblack, value); }
        }

        public Command GetUserInfoCommand { get; set; }
        public Command IsBlackCommand { get; set; }
        public Command EditBlackSwitchCommand { get; set; }

        public ChatSettingViewModel(Page page = null)
        {
            this.page = page;
            DataStore = new UserService();
            GetUserInfoCommand = new Command(async () => await GetUserInfo());
            IsBlackCommand = new Command(async () => await IsBlack());
            EditBlackSwitchCommand = new Command(async () => await EditBlackSwitch());
        }

        async Task GetUserInfo()
        {
            try
            {
                var info = await DataStore.GetUserInfoByUserIDAsync(user_id, true);
                if (info != null)
                    userInfo = info;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        async Task IsBlack()
        {
            try
            {
                var black = await DataStore.IsBlackListAsync(user_id, true);
                isblack = black ? 1 : 0;
                MessagingCenter.Send(this, "isblack", black);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        async Task EditBlackSwitch()
        {
            // Loading the state sets the switch, which sends the same state back: nothing to do.
            if (ison == isblack)
                return;
            var result = false;
            try
            {
                result = await DataStore.UpdateBlacklistSwitchAsync(user_id, ison, true);
                if (result)
                    isblack = ison;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            MessagingCenter.Send(this, "setisonresult", result ? "success" : "failed");
        }
    }
}
