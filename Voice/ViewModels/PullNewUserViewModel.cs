using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    /// <summary>
    /// 拉新: the users the signed-in user invited (paged), the reward totals, claiming the reward
    /// for one invited user ("ReceiveMoney") and exchanging the total ("ExChanegMoney").
    /// </summary>
    public class PullNewUserViewModel : BaseViewModel
    {
        public UserService DataStore;
        public int PageIndex = 0;
        public int PageSize = 10;
        public UserInfoDB UserData { get; set; }

        private Promotion.PromotionStatItem _PromotionStatInfo = new Promotion.PromotionStatItem();
        public Promotion.PromotionStatItem PromotionStatInfo
        {
            get { return _PromotionStatInfo; }
            set { SetProperty(ref _PromotionStatInfo, value); }
        }
        public ObservableCollection<Promotion.PromotionItem> UsersPromotions { get; set; } = new ObservableCollection<Promotion.PromotionItem>();

        public Command LoadUsersStatCommand { get; set; }
        public Command LoadUsersCommand { get; set; }
        public Command ReceivePromotionCommand { get; set; }
        public Command ExchangeUserMoneyCommand { get; set; }

        public PullNewUserViewModel()
        {
            DataStore = new UserService();
            UserData = new SqlDB().GetUserInfo() ?? new UserInfoDB();
            LoadUsersStatCommand = new Command(async () => await LoadUsersStat());
            LoadUsersCommand = new Command(async () => await LoadUsers());
            ReceivePromotionCommand = new Command(async (arg) => await ReceivePromotion(arg as Promotion.PromotionItem));
            ExchangeUserMoneyCommand = new Command(async () => await ExchangeUserMoney());
        }

        async Task LoadUsersStat()
        {
            try
            {
                var stat = await DataStore.GetPullNewUsersStat(true);
                if (stat != null && stat.code == 1 && stat.data != null)
                    PromotionStatInfo = stat.data;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        async Task LoadUsers()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                var users = await DataStore.GetPullNewUsers(PageIndex, PageSize, true);
                if (users != null && users.code == 1 && users.data != null && users.data.Count > 0)
                {
                    foreach (var item in users.data)
                        UsersPromotions.Add(item);
                    PageIndex++;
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

        async Task ReceivePromotion(Promotion.PromotionItem item)
        {
            if (item == null)
                return;
            var code = -1;
            try
            {
                var result = await DataStore.ReceivePromotion(item.to_user_id, true);
                code = result?.code ?? -1;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            MessagingCenter.Send(this, "ReceiveMoney", code);
            if (code == 1)
                await Reload();
        }

        async Task ExchangeUserMoney()
        {
            var code = -1;
            try
            {
                code = await DataStore.ExchangeUserPromotionMoney(true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            MessagingCenter.Send(this, "ExChanegMoney", code);
            if (code == 1)
                await LoadUsersStat();
        }

        async Task Reload()
        {
            PageIndex = 0;
            Device.BeginInvokeOnMainThread(() => UsersPromotions.Clear());
            await LoadUsersStat();
            await LoadUsers();
        }
    }
}
