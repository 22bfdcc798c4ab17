/*
 * Builds a bill request from a string dictionary and sends it through BillService, then publishes
 * the result as "PAY_REQUEST_RESULT". Any bad input, such as a wrong argument type, unparsable
 * numbers or an unparsable start time, ends in the swallowed exception, and no message is sent.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class PayPageViewModel : BaseViewModel
    {
        public HobbyData Hobby { get; set; } = new HobbyData();
        public BillService DataStore;
        public Command billCommand { get; set; }
        public PayPageViewModel()
        {
            DataStore = new BillService();
            billCommand = new Command(async arg => await ExecuteBillCommand(arg));
        }
        /// <summary>
        /// The argument must be a Dictionary&lt;string, string&gt;; the numeric fields must parse
        /// as int, and start_time must be date text.
        /// </summary>
        async Task ExecuteBillCommand(object paras)
        {
            if (IsBusy)
                return;
            IsBusy = true;

            try
            {
                string room_id = "0",gods_users = "",cs_user_id="0",product_id="0", product_count = "0", start_time = "0", 
                    credit_type = "0", order_id="", coupon_id="";
                Dictionary<string, string> parameters = (Dictionary<string, string>)paras;
                parameters.TryGetValue("room_id", out room_id);
                parameters.TryGetValue("gods_users", out gods_users);
                parameters.TryGetValue("cs_user_id", out cs_user_id);
                parameters.TryGetValue("product_id", out product_id);
                parameters.TryGetValue("product_count", out product_count);
                parameters.TryGetValue("start_time", out start_time);
                parameters.TryGetValue("credit_type", out credit_type);
                parameters.TryGetValue("order_id", out order_id);
                parameters.TryGetValue("coupon_id", out coupon_id);
                // Converts the date text to Unix time and sends it as a string.
                start_time = Voice.Helpers.Helper.GetUnixTimeFromDateTime(System.DateTime.Parse(start_time)).ToString();
                // A bill is created only when gods_users or order_id is non-empty. Otherwise
                // nothing is published and the caller hears nothing back.
                if(gods_users.Length>0 || order_id.Length > 0)
                {
                    var _pay = await DataStore.createBillAsync(int.Parse(room_id), gods_users, int.Parse(cs_user_id), int.Parse(product_id), 
                        int.Parse(product_count), start_time, int.Parse(credit_type), order_id, coupon_id, false);
                    MessagingCenter.Send<PayPageViewModel, Pay>(this, "PAY_REQUEST_RESULT", _pay);
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }

        }
    }
}
