using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    /// <summary>
    /// The signed-in user's coupons, appended page by page; a short page tells the page that
    /// there is no more to load.
    /// </summary>
    public class CouponViewModel : BaseViewModel
    {
        public BillService DataStore;
        public CouponPage page;
        public int type = 0;
        public int PageIndex = 0;
        public int PageSize = 10;
        public ObservableCollection<UserCouponData> MyCoupons { get; set; } = new ObservableCollection<UserCouponData>();
        public Command GetCouponCommand { get; set; }

        public CouponViewModel()
        {
            Title = "优惠券";
            DataStore = new BillService();
            GetCouponCommand = new Command(async () => await GetCoupons());
        }

        async Task GetCoupons()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                var coupons = await DataStore.getUserCoupon(type, PageIndex, PageSize, true);
                foreach (var item in coupons)
                    MyCoupons.Add(item);
                if (coupons.Count > 0)
                    PageIndex++;
                if (coupons.Count < PageSize && page != null)
                    page.HaveMoreList = false;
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
    }
}
