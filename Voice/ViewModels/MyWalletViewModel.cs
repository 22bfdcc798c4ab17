/*
 * Backs the wallet screen. The constructor reads the stored user record synchronously from SqlDB,
 * and three commands load the wallet balance, the withdrawal data and the valid coupons. Wallet
 * and withdrawal results are announced through MessagingCenter ("getWallet" with true, and
 * "getwithdraw" with the raw string), while coupons fill the bindable MyCoupons collection and
 * CouponCount.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Resources;
using Xamarin.Forms;

using Voice.Models;
using Voice.Views;
using Voice.Services;

namespace Voice.ViewModels
{
    public class MyWalletViewModel : BaseViewModel
    {
        public UserService DataStore;

        public int coderes;
        public string mobile;
        public string code;

        UserDataData _wallet;

        public String fromOs = "";

        public UserDataData wallet
        {
            get { return _wallet; }
            set { SetProperty(ref _wallet, value); }
        }

        UserInfoDB user;
        public UserInfoDB User
        {
            get { return user; }
            set { SetProperty(ref user, value); }
        }
        public Command GetWalletCommand { get; set; }
        public Command GetRefundCommand { get; set; }

        ObservableCollection<UserCouponData> _MyCoupons;

        public ObservableCollection<UserCouponData> MyCoupons
        {
            get { return _MyCoupons; }
            set { SetProperty(ref _MyCoupons, value); }
        }


        int _CouponCount = 0;

        public int CouponCount
        {
            get { return _CouponCount; }
            set { SetProperty(ref _CouponCount, value); }
        }

        /// <summary>
        /// Passed as the second argument to getValidCoupon. Set it before GetCouponCommand
        /// executes; it defaults to 0.
        /// </summary>
        public int min = 0;
        public Command GetCouponCommand { get; set; }

        public MyWalletViewModel()
        {
            DataStore = new UserService();

            var db = new SqlDB();
            User = db.GetUserInfo();

            GetWalletCommand = new Command(async () => await GetWalletMoneyCommand());
            GetRefundCommand = new Command(async () => await GetUserRefundCommand());

            MyCoupons = new ObservableCollection<UserCouponData>();
            GetCouponCommand = new Command(async () => await GetUserCouponsCommand());
        }

        async Task GetWalletMoneyCommand()
        {

            try
            {
                wallet = await DataStore.GetUserWalletAsync(true);

                // The payload is just true. Subscribers read the data from the wallet property,
                // and they register with MyWalletViewModel as the sender type.
                MessagingCenter.Send(this, "getWallet", true);

            }
            catch (Exception ex)
            {
            }

        }

        async Task GetUserRefundCommand()
        {

            try
            {
                BillService BillDataStore = new BillService();

                string ret_data = await BillDataStore.getUserWithdrawAsync(true);

                MessagingCenter.Send(this, "getwithdraw", ret_data);

            }
            catch (Exception ex)
            {

            }
        }

        async Task GetUserCouponsCommand()
        {
            // IsBusy is set without checking it first, so repeated executions can overlap.
            IsBusy = true;
            try
            {
                
                BillService BillDataStore = new BillService();

                List<UserCouponData> coupons = await BillDataStore.getValidCoupon(0, min, true);
                // Both branches clear the collection, so it mirrors the latest reply, and
                // CouponCount always equals MyCoupons.Count afterwards. A thrown exception leaves
                // the previous coupons untouched.
                if(coupons != null && coupons.Count > 0)
                {
                    MyCoupons.Clear();
                    foreach(UserCouponData item in coupons)
                    {
                        MyCoupons.Add(item);
                    }
                    CouponCount = MyCoupons.Count;

                }
                else
                {
                    MyCoupons.Clear();
                    CouponCount = 0;
                }


            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
        }

    }


}
