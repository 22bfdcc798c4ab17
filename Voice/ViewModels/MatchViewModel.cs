/*
 * Backs a match ticket purchase. The constructor loads the stored user from the local SqlDB, and
 * billCommand turns a string dictionary of purchase parameters into a buyTicketAsync call whose
 * result is broadcast as "PAY_MATCH_RESULT".
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Services;
using Voice.Models;
using Voice.Views;

namespace Voice.ViewModels
{
    public class MatchViewModel : BaseViewModel
    {
        UserInfoDB userdata;
        private SqlDB sqlDB;
        public MatchService DataStore;

        public UserInfoDB UserData
        {
            get => userdata;
            set => SetProperty(ref userdata, value);
        }
        public Command billCommand { get; set; }

        public MatchViewModel()
        {

            sqlDB = new SqlDB();
            // The user is read synchronously, once, and nothing in this class refreshes it.
            UserData = sqlDB.GetUserInfo();
            DataStore = new MatchService();
  
            billCommand = new Command(async (arg) => await ExecuteBillCommand(arg));
        }

        async Task ExecuteBillCommand(object paras) {

            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                var product_id = "0";
                var product_count = "1";
                var charge_type = "100";
                var credit_type = "1";

                // A missing key leaves its value null, so int.Parse throws. An argument that is
                // not a Dictionary<string, string> makes tmp null. In either case the catch
                // swallows the exception and no result is sent.
                var tmp = paras as Dictionary<string, string>;
                tmp.TryGetValue("product_id", out product_id);
                tmp.TryGetValue("product_count", out product_count);
                tmp.TryGetValue("charge_type", out charge_type);
                tmp.TryGetValue("credit_type", out credit_type);

                // Example: {product_id "12", product_count "2", charge_type "100", credit_type
                // "1"} calls buyTicketAsync(100, 12, 2, 1), so charge_type comes first.
                var isSuccessPay = await DataStore.buyTicketAsync(int.Parse(charge_type),int.Parse(product_id), int.Parse(product_count), int.Parse(credit_type));
                MessagingCenter.Send(this, "PAY_MATCH_RESULT", isSuccessPay);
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
