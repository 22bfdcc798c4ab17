/*
 * Shows a popup that charges for a naming bid. The constructor stores the bid details, then either
 * starts payment at once or opens a top-up window, depending on the credit type. Pay sends the bid
 * fields through the view model's bill command and waits for a "NAMING_PAY_REQUEST_RESULT"
 * message. On success it settles the payment in one of three ways, chosen by the credit type:
 * directly, through Alipay, or through iOS in-app purchase. Each payment handler detaches itself
 * when it fires.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Voice.Models;
using Voice.ViewModels;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NamingPayPage : PopupPage
    {
        private NamingBidViewModel viewModel;

        public string Nick_Name{get; set;}
        public int Naming_User_ID{get; set;}
        public string Naming_Nick_Name{get; set;}
        public int Naming_Type{get; set;}
        public decimal Money{get; set;}
        public int Credit_Type{get; set;}
        public int Anonymous{get; set;}

        public RoomData Room;

        public NamingPayPage(string nick_name = "", int naming_user_id = 0, string naming_nick_name = "", int naming_type = 1, decimal money = 0, int credit_type = 1, int anonymous = 1)
        {
            InitializeComponent();

            viewModel = new NamingBidViewModel();

            Nick_Name = nick_name;
            Naming_User_ID = naming_user_id;
            Naming_Nick_Name = naming_nick_name;
            Naming_Type = naming_type;
            Money = money;
            Credit_Type = credit_type;
            Anonymous = anonymous;
            // Only credit type 1 pays right away; any other value opens the top-up page in its own
            // window and does not call Pay.
            if (Credit_Type == 1)
            {
                Pay();
            }
            else
            {
                DependencyService.Get<IWPF>().OpenWindows(new TopUpPage(), 802, 602, 0, 1, 0, -1, -1, false, "-1", true, false, false);
            }
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAllPopupAsync();
        }

        public void Pay()
        {
            var sqlDB = new SqlDB();
            var user_info = sqlDB.GetUserInfo();

            // Every bid field is sent as a string, so numbers go through ToString here. The view
            // model is what reads these keys.
            Dictionary<string, string> kvData = new Dictionary<string, string>();
            kvData.Add("nick_name", Nick_Name);
            kvData.Add("naming_user_id", Naming_User_ID.ToString());
            kvData.Add("naming_nick_name", Naming_Nick_Name);
            kvData.Add("naming_type", Naming_Type.ToString());
            kvData.Add("money", Money.ToString());
            kvData.Add("credit_type", Credit_Type.ToString());
            kvData.Add("anonymous", Anonymous.ToString());
            
            viewModel.BillCommand.Execute(kvData);
            // The handler unsubscribes as soon as it runs, so each Pay call handles only one
            // result message.
            MessagingCenter.Subscribe<NamingBidViewModel, Pay>(this, "NAMING_PAY_REQUEST_RESULT", (sender1, arg) => {
                MessagingCenter.Unsubscribe<NamingBidViewModel, Pay>(this, "NAMING_PAY_REQUEST_RESULT");
                
                Pay billResult = arg;

                // Code 1 means the bill was accepted, and data holds the payment payload for the
                // chosen channel. Code -32 gets its own alert; every other code gets the generic
                // failure alert.
                if(billResult.code == 1){
                    string payData = billResult.data;
                    switch(Credit_Type.ToString()){
                        // Types 1 and 2 need no outside payment step, so they count as paid as
                        // soon as the bill succeeds.
                        case "1":
                        case "2":
                                PayResult(true);
                            break;
                        case "3"://支付宝
                                IAlipay alipay = DependencyService.Get<IAlipay> ();
                                // The handler is attached before pay starts and removed when the
                                // result arrives.
                                alipay.payResult -= PayResult;
                                alipay.payResult += PayResult;
                                alipay.pay(payData);
                            break;
                        case "5"://IAP内支付
                                // On any other platform, type 5 does nothing after a successful
                                // bill.
                                if (DeviceInfo.Platform == DevicePlatform.iOS)
                                {
                                    IIAP iap = DependencyService.Get<IIAP>();
                                    // Removing before adding keeps a single handler attached even
                                    // when Pay runs again.
                                    iap.OnTransactionStatus -= Iiap_OnTransactionStatus;
                                    iap.OnTransactionStatus += Iiap_OnTransactionStatus;
                                    iap.pay(payData);
                                }
                            break;
                    }
                }else{
                    if(billResult.code == -32){
                        Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "已有更高出价，请重新出价"));
                    }else{
                        Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "支付失败，请重新尝试"));
                    }
                }
            });
        }

        /// <summary>
        /// The argument is the success flag. The Alipay callback and the direct-pay branch both
        /// lead here.
        /// </summary>
        private void PayResult(bool obj)
        {
            IAlipay alipay = DependencyService.Get<IAlipay>();
            if (alipay != null)
                alipay.payResult -= PayResult;
            if (obj)
            {
                var alert = new AlertPopPage("MessageBox_OK", "", "支付成功");
                alert.Result += (object sender1, bool answer) => {
                    if (answer)
                    {
                        // The window is closed only after the user confirms the success alert.
                        DependencyService.Get<IWPF>().Close(Title, this, true, false);
                    }
                };
				// The success alert is pushed through the application's main page, not this
				// popup's own navigation.
				Application.Current.MainPage.Navigation.PushModalAsync(alert);
            }
            else
            {
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "支付失败，请重新尝试"));
            }
        }

        void Iiap_OnTransactionStatus(bool status, string payContent, String receiptData){
            DependencyService.Get<IIAP>().OnTransactionStatus -= Iiap_OnTransactionStatus;
            if(status == true){
                // payContent is JSON that must map onto IAPContent, so the order id and product
                // key come from it.
                var iap_content = JsonConvert.DeserializeObject<IAPContent>(payContent);
                
                //校验IAP交易结果
                if(iap_content.batch_order_id != null && receiptData != null && iap_content.batch_order_id.Length > 0 && receiptData.Length > 0){
                    Dictionary<string, string> kvData = new Dictionary<string, string>();
                    kvData.Add("batch_order_id", iap_content.batch_order_id);
                    kvData.Add("product_key", iap_content.product_key);
                    kvData.Add("receipt_data", receiptData);

                    viewModel.verifyIAPCommand.Execute(kvData);
                }

                // Whenever status is true, the modal is popped and the naming-rights page is
                // shown, whether or not the receipt was sent for checking.
                Navigation.PopModalAsync();
                Navigation.PushAsync(new NamingRightPage());
            }else{
                Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "支付失败，请重新尝试"));
            }
        }

        void Button_Clicked(System.Object sender, System.EventArgs e)
        {
            // The button's CommandParameter must hold an integer credit type, because int.Parse
            // throws on anything else. The new type then picks the branch inside Pay.
            Credit_Type = int.Parse(((Button)sender).CommandParameter.ToString());
            Pay();
        }
    }
}
