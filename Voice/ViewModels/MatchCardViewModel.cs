using System;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    /// <summary>
    /// User card in a tournament chat room: the user's profile, follow state ("isFocused",
    /// "setfocus_aboutme") and the signed-in user's block of them (isBlack; ison is the state
    /// asked for). An unknown user sends "error_info".
    /// </summary>
    public class MatchCardViewModel : BaseViewModel
    {
        public UserService DataStore;
        public int user_id;
        public int ison;
        public int Lobby_ID;

        private int _IsMe;
        public int IsMe { get { return _IsMe; } set { SetProperty(ref _IsMe, value); } }
        private bool _isAdmin;
        public bool isAdmin { get { return _isAdmin; } set { SetProperty(ref _isAdmin, value); } }
        private bool _isBlack;
        public bool isBlack { get { return _isBlack; } set { SetProperty(ref _isBlack, value); } }
        private UserInfoData _userInfo = new UserInfoData();
        public UserInfoData userInfo { get { return _userInfo; } set { SetProperty(ref _userInfo, value); } }

        public Command GetUserCommand { get; set; }
        public Command IsFocusedCommand { get; set; }
        public Command SetFocusCommand { get; set; }
        public Command IsBlackCommand { get; set; }
        public Command EditBlackSwitchCommand { get; set; }

        public MatchCardViewModel(int userID)
        {
            user_id = userID;
            DataStore = new UserService();
            GetUserCommand = new Command(async () => await GetUser());
            IsFocusedCommand = new Command(async () => await Run(async () => MessagingCenter.Send(this, "isFocused", await DataStore.IsFocusedAsync(user_id, true))));
            SetFocusCommand = new Command(async () => await Run(async () => MessagingCenter.Send(this, "setfocus_aboutme", await DataStore.SaveUserFocusAsync(user_id, true))));
            IsBlackCommand = new Command(async () => await Run(async () => isBlack = await DataStore.IsBlackListAsync(user_id, true)));
            EditBlackSwitchCommand = new Command(async () => await Run(async () =>
            {
                if (await DataStore.UpdateBlacklistSwitchAsync(user_id, ison, true))
                    isBlack = ison == 1;
            }));
        }

        async Task GetUser()
        {
            UserInfoData info = null;
            try
            {
                info = await DataStore.GetUserInfoByUserIDAsync(user_id, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            if (info == null || info.user_id <= 0)
            {
                MessagingCenter.Send(this, "error_info", "notfound");
                return;
            }
            userInfo = info;
        }

        static async Task Run(Func<Task> action)
        {
            try
            {
                await action();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
    }
}
