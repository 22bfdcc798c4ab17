using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    /// <summary>
    /// 确认订单: the games to order (DefaultHobby is the one of Hobby_ID) and the signed-in
    /// user's coupons that an order of min coins can use.
    /// </summary>
    public class ConfirmAnOrderViewModel : BaseViewModel
    {
        public BillService DataStore;
        public int Hobby_ID = 1;
        public int min;
        public UserInfoDB User { get; set; }

        public ObservableCollection<HobbyData> Hobbys { get; set; } = new ObservableCollection<HobbyData>();
        private HobbyData _DefaultHobby;
        public HobbyData DefaultHobby { get { return _DefaultHobby; } set { SetProperty(ref _DefaultHobby, value); } }
        public ObservableCollection<UserCouponData> MyCoupons { get; set; } = new ObservableCollection<UserCouponData>();
        private UserCouponData _UserDefaultCoupon;
        public UserCouponData UserDefaultCoupon { get { return _UserDefaultCoupon; } set { SetProperty(ref _UserDefaultCoupon, value); } }

        public Command GetHobbyCommand { get; set; }
        public Command GetCouponCommand { get; set; }
        // The buyer's balance, shown by the desktop one-click order page (ViewsWPF/OneOrderPage).
        private UserDataData _wallet;
        public UserDataData wallet { get { return _wallet; } set { SetProperty(ref _wallet, value); } }
        public Command GetWalletCommand => new Command(async () =>
        {
            try
            {
                wallet = await new UserService().GetUserWalletAsync(true);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        });

        public ConfirmAnOrderViewModel()
        {
            DataStore = new BillService();
            User = new SqlDB().GetUserInfo() ?? new UserInfoDB();
            GetHobbyCommand = new Command(async () => await GetHobbys());
            GetCouponCommand = new Command(async () => await GetCoupons());
        }

        async Task GetHobbys()
        {
            try
            {
                var hobbys = await new BaseService().GetHobbyAsync(200, true);
                Hobbys.Clear();
                foreach (var item in hobbys)
                    Hobbys.Add(item);
                DefaultHobby = Hobbys.FirstOrDefault(h => h.hb_id == Hobby_ID.ToString()) ?? Hobbys.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        async Task GetCoupons()
        {
            try
            {
                var coupons = await DataStore.getValidCoupon(0, min, true);
                MyCoupons.Clear();
                foreach (var item in coupons)
                    MyCoupons.Add(item);
                UserDefaultCoupon = null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
    }
}
