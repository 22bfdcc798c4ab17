/*
 * Backs the top-up screen. It holds the purchase tiers, loads the user's account, creates charge
 * orders, verifies in-app purchase receipts, checks payment status and loads withdrawal tips.
 * Charge results are published through MessagingCenter under "CHARGE_REQUEST_RESULT", while a
 * successful receipt check refreshes the account by executing userCommand. The tier list is fixed
 * at construction by platform: two tiers on iOS and six elsewhere. IWantTitleModel is the record
 * that holds each tier.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Voice.ViewModels
{
    public class TopUpPageViewModel : BaseViewModel
    {

        public UserService DataStore;
        public BillService BillDataStore;
        private UserDataData _user;

        public List<IWantTitleModel> iWantTitle;
        /// <summary>
        /// Result of the most recent ExecuteGetPayStatusCommand. It keeps its previous value when
        /// the status call throws.
        /// </summary>
        public bool Pay_Success;
        private IWantTitleModel defaultWantTitle;
        


        /// <summary>
        /// 充值
        /// </summary>
        public Command chargeCommand { get; set; }
        public UserDataData User {
            get
            {
                return _user;
            }
            set {
                SetProperty(ref _user, value);
            }
        }
        public Command userCommand { get; set; }

        public Command verifyIAPCommand { get; set; }


        public List<IWantTitleModel> IWantTitle
        {
            get
            {
                return iWantTitle;
            }
            set
            {
                SetProperty(ref iWantTitle, value);
            }
        }

        public IWantTitleModel DefaultWantTitle
        {
            get => defaultWantTitle;
            set => SetProperty(ref defaultWantTitle, value);
        }
        public Command GetPayStatusCommand { get; set; }
        public Command WithdrawDescCommand { get; set; }

        public string Tips
        {
            get
            {
                return tips;
            }
            set
            {
                SetProperty(ref tips, value);
            }
        }
        /// <summary>
        /// Backing field for Tips. Only assignments made through Tips go through SetProperty.
        /// </summary>
        public string tips = "";

        public TopUpPageViewModel()
        {
            DataStore = new UserService();
            BillDataStore = new BillService();
            User = new UserDataData();
            chargeCommand = new Command<object>(async (arg) => await ExecuteChargeCommand(arg));
            userCommand = new Command(async () => await ExecuteGetUserDataCommand());
            verifyIAPCommand = new Command<object>(async (arg) => await ExecuteVerifyIAPCommand(arg));
            GetPayStatusCommand = new Command<object>(async (order_id) => await ExecuteGetPayStatusCommand(order_id));

            // The argument is read through ToString and int.Parse, so the page must pass a value
            // whose text is an integer, such as 1 or "1".
            WithdrawDescCommand = new Command<object>(async (type) => await GetWithdrawDescCommand(int.Parse(type.ToString())));

            IWantTitle = new List<IWantTitleModel>();

            // iOS gets two tiers and other platforms get six. The image, Money and Show strings
            // are fixed here. ExecuteGetUserDataCommand later sets DefaultWantTitle to the first
            // entry.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                IWantTitle.Add(new IWantTitleModel { Image = "jbIcon.png", Money = "4.20", Show = "6" });
                IWantTitle.Add(new IWantTitleModel { Image = "jbIcon.png", Money = "21.00", Show = "30" });
            }
            else
            {
                IWantTitle.Add(new IWantTitleModel { Image = "jbIcon.png", Money = "10.00", Show = "10" });
                IWantTitle.Add(new IWantTitleModel { Image = "jbIcon.png", Money = "30.00", Show = "30" });
                IWantTitle.Add(new IWantTitleModel { Image = "jbIcon.png", Money = "50.00", Show = "50" });
                IWantTitle.Add(new IWantTitleModel { Image = "jbIcon.png", Money = "100.00", Show = "100" });
                IWantTitle.Add(new IWantTitleModel { Image = "jbIcon.png", Money = "200.00", Show = "200" });
                IWantTitle.Add(new IWantTitleModel { Image = "jbIcon.png", Money = "500.00", Show = "500" });
            }
        }



        private async Task ExecuteChargeCommand(object paras)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                decimal product_count = 1;
                decimal credit_type = 2;

                // The argument must be a Dictionary<string, decimal> with "product_count" and
                // "credit_type" keys. Any other type fails the cast, which is logged, and nothing
                // is published.
                var dic = (Dictionary<string, decimal>)paras;
                dic.TryGetValue("product_count", out product_count);
                dic.TryGetValue("credit_type", out credit_type);

                
                // credit_type goes through ToString and int.Parse, so a whole value such as 2
                // becomes the int 2.
                var responseResult = await BillDataStore.createChargeAsync(product_count,int.Parse(credit_type.ToString()),false);
              
                
                // Subscribers receive the Pay response only when the charge request finished
                // without an exception.
                MessagingCenter.Send<TopUpPageViewModel, Pay>(this, "CHARGE_REQUEST_RESULT", responseResult);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());

            }
            finally
            {
                IsBusy = false;
            }

        }
        /// <summary>
        /// 获取账户信息
        /// </summary>
        /// <returns></returns>
        private async Task ExecuteGetUserDataCommand()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                var user= await DataStore.GetUserDataAsync(true);
                if (user != null)
                {
                    // Setting null first makes the next assignment differ from the stored value.
                    // This way a SetProperty that skips equal values still raises a change, even
                    // when the service returns the same object.
                    User = null;
                    User = user;
                }
                // This runs whether or not user was null. The constructor always adds tiers to
                // IWantTitle, so index 0 exists unless the list has since been replaced.
                DefaultWantTitle = IWantTitle[0];
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
                IsBusy = false;

            }
            finally
            {
                IsBusy = false;
            }

        }


        private async Task<bool> ExecuteVerifyIAPCommand(object paras)
        {
            try
            {
                string batch_order_id = "";
                string product_key = "";
                string receipt_data = "";

                // Expects a Dictionary<string, string>. A missing key sets its variable to null,
                // because TryGetValue writes the default value to its out parameter when the key
                // is absent.
                var dic = (Dictionary<string, string>)paras;
                dic.TryGetValue("batch_order_id", out batch_order_id);
                dic.TryGetValue("product_key", out product_key);
                dic.TryGetValue("receipt_data", out receipt_data);
                
                var result = await BillDataStore.verifyIAPAsync(batch_order_id, product_key, receipt_data,true);
                // A code of 1 counts as success and reloads the account through userCommand. Any
                // other code, or an exception, yields false.
                if (result.code == 1)
                {
                    userCommand.Execute(null);
                    return true;
                }
                else
                {
                    return false;                    
                }
            }
            catch (Exception)
            {
            }
            return false;

        }

        private async Task<bool> ExecuteGetPayStatusCommand(object order_id)
        {
            try
            {
                // order_id is converted with ToString, so both numeric and string ids are
                // accepted.
                Pay_Success = await BillDataStore.getPayStatus(order_id.ToString());
                return Pay_Success;
            }
            catch (Exception)
            {
                return false;
            }            
        }

        async Task GetWithdrawDescCommand(int type)
        {
            IsBusy = true;
            try
            {
                // Tips is replaced with the service text for this type. On failure it keeps its
                // previous value.
                Tips = await DataStore.WithdrawDescAsync(type,true);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);

            }
            finally
            {
                IsBusy = false;
            }
        }

    }
    /// <summary>
    /// Holds one purchase tier: an image file name plus the Money and Show strings, taken as they
    /// stand from the constructor.
    /// </summary>
    public class IWantTitleModel
    {
        public string Image { get; set; }
        public string Money { get; set; }
        public string Show { get; set; }
    }


}
