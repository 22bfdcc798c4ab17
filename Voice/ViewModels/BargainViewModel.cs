/*
 * Drives a bargain (price-cutting) screen through BarginService. CreateCommand loads an order's
 * bargain data into the bindable BargainInfo. BargainMoneyCommand submits a cut and shows either a
 * success popup or a toast, and ExecuteGetCouponCommand reports whether a coupon was claimed. All
 * three share the inherited IsBusy flag: a call made while another is running returns at once,
 * with null, nothing or false, and never contacts the service. Exceptions are swallowed, and the
 * flag is cleared in finally.
 */
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class BargainViewModel : BaseViewModel
    {
        public BarginService DataStore;
        public BargainViewModel()
        {
            DataStore = new BarginService();
            BargainInfo = new BargainData();
            // Both commands take the order id as their command parameter; the view model keeps no
            // order id of its own.
            CreateCommand = new Command<string>(async (order_id) =>
            {
                await ExecuteCreateCommand(order_id);
            });
            BargainMoneyCommand = new Command<string>(async (order_id) =>
            {                
                await ExecuteBargainMoneyCommand(order_id);
            });
        }
        public Command CreateCommand { get; set; }
        //砍
        public Command BargainMoneyCommand { get; set; }


        private BargainData _bargaininfo;
        public BargainData BargainInfo
        {
            get => _bargaininfo;
            set => SetProperty(ref _bargaininfo, value);
        }
        private async Task ExecuteBargainMoneyCommand(string order_id)
        {
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                var bargaindata = await DataStore.bargainMoney(order_id);

                // A cut is handled only when the response exists, its code is 1 and it carries
                // data; anything else ends without feedback.
                if(bargaindata != null && bargaindata.code == 1 && bargaindata.data != null)
                {
                    // A positive money is the amount cut; zero or negative values reuse the same
                    // field as a status code.
                    if (bargaindata.data.money > 0)
                    {
                        Dictionary<string, string> tradeWhere = new Dictionary<string, string>();
                        tradeWhere.Add("nikc_name", bargaindata.data.nick_name);
                        // Formatted to two decimals, so a cut of 3.5 is passed to the popup as
                        // "3.50".
                        tradeWhere.Add("bargain_money", bargaindata.data.money.ToString("0.00"));
                        tradeWhere.Add("bargain_order_id", bargaindata.data.order_id);
                        Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new AlertPopPage("HagglingSuccess", tradeWhere), true);
                    }
                    else
                    {
                        var code = bargaindata.data.money;
                        // Only -5 and -3 show a short toast; zero and any other negative value
                        // show nothing.
                        if(code == -5)
                            Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("今日砍价次数已用光", Plugins.Toast.Abstractions.ToastLength.Short);
                        else if(code == -3)
                            Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("此单砍价已结束", Plugins.Toast.Abstractions.ToastLength.Short);
                    }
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
        public async Task<BargainData> ExecuteCreateCommand(string order_id)
        {
            if (IsBusy)
                return null;

            IsBusy = true;

            try
            {
                var returnInfo = await DataStore.bargainCreate(order_id);
                // A null result leaves the previous BargainInfo in place, so the method returns
                // the last loaded data; it returns null only when the busy guard trips.
                if (returnInfo != null)
                {
                    BargainInfo = returnInfo;
                }
            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
            return BargainInfo;
        }

        public async Task<bool> ExecuteGetCouponCommand(string order_id)
        {
            if (IsBusy)
                return false;

            IsBusy = true;

            try
            {
                // Returning inside try still runs finally, so IsBusy is cleared before the caller
                // gets the result; the trailing false is reached only after an exception.
                return await DataStore.bargainGetCoupon(order_id);
            }
            catch (Exception ex)
            {

            }
            finally
            {
                IsBusy = false;
            }
            return false;
        }
    }
}
