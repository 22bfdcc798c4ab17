/*
 * A popup page that submits a naming bid for a room and handles the payment result according to
 * the credit type. The constructor stores the bid fields. Type 1 pays at once without building the
 * XAML. Type 5 leaves Content unbuilt, so OnAppearing closes the popups and opens the top-up page.
 * Any other type builds the chooser UI, whose buttons set the type and call Pay. Pay sends the
 * fields through the view model's BillCommand and listens once for the result message. On success
 * it routes to PayResult directly, to Alipay or to iOS in-app purchase, and those callbacks detach
 * themselves before navigating.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Voice.ViewModels;
using System.Collections.Generic;
using Voice.Models;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Plugins.Toast;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Extensions;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NamingPayPage : PopupPage
    {
        NamingBidViewModel viewModel;
        public string Nick_Name { get; set; } //房间号
        public int Naming_User_ID { get; set; } //冠名人ID
        public string Naming_Nick_Name { get; set; } //冠名人昵称
        public int Naming_Type { get; set; } //冠名类型 1语音房间 
        public decimal Money { get; set; } //竞价金额
        public int Credit_Type { get; set; } //支付类型
        public int Anonymous { get; set; } //是否匿名0否1是
        public RoomData Room;
        /// <summary>
        /// With no arguments, credit_type defaults to 1, so constructing the page immediately calls
        /// Pay with an empty nick name, zero money and anonymous set to 1.
        /// </summary>
        public NamingPayPage(string nick_name="", int naming_user_id = 0, string naming_nick_name = "", int naming_type=1,decimal money=0, int credit_type=1,int anonymous=1)
        {
            viewModel = new NamingBidViewModel();
            this.Nick_Name = nick_name;
            this.Naming_User_ID = naming_user_id;
            this.Naming_Nick_Name = naming_nick_name;
            this.Naming_Type = naming_type;
            this.Money = money;
            this.Credit_Type = credit_type;
            this.Anonymous = anonymous;
            // Only the final branch calls InitializeComponent, so for types 1 and 5 Content stays
            // null; OnAppearing relies on that for type 5.
            if (this.Credit_Type == 1)
            {
                Pay();
            }
            else if(this.Credit_Type == 5)
            {
                // Leaving for top-up waits until the popup is shown; see OnAppearing.
            }
            else
            {
                InitializeComponent();
                NavigationPage.SetHasNavigationBar(this,true);
            }
        }
        //跳返回页面
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAllPopupAsync();
        }

        
        //支付
        public void Pay()
        {
            SqlDB sqlDB = new SqlDB();
            sqlDB.GetUserInfo();
            // Every bid field is sent as a string, and the keys match the names of the properties
            // they come from.
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("nick_name", Nick_Name);
            param.Add("naming_user_id", Naming_User_ID.ToString());
            param.Add("naming_nick_name", Naming_Nick_Name);
            param.Add("naming_type", Naming_Type.ToString());
            param.Add("money", Money.ToString());
            param.Add("credit_type", Credit_Type.ToString());
            param.Add("anonymous", Anonymous.ToString());
            viewModel.BillCommand.Execute(param);
            // The handler removes its own subscription on the first message, so each Pay call
            // handles one result; pressing a chooser button again subscribes afresh.
            MessagingCenter.Subscribe<NamingBidViewModel, Pay>(this, "NAMING_PAY_REQUEST_RESULT", (sender1, arg) => {
                //注销消息中心订阅
                MessagingCenter.Unsubscribe<NamingBidViewModel, Pay>(this, "NAMING_PAY_REQUEST_RESULT");
                Pay post = arg;
                // Code 1 means the bill was accepted, and data carries the payment payload that is
                // handed to Alipay or in-app purchase.
                if (post.code == 1)
                {
                    string data = post.data;
                    // The switch compares the type as a string; type 2 does nothing after success,
                    // and type 5 acts only on iOS.
                    switch (Credit_Type.ToString())
                    {
                        case "1":
                            PayResult(true);
                            break;
                        case "2":
                            break;
                        case "3":
                            IAlipay  ialipay = DependencyService.Get<IAlipay>();
                            // The handler is attached before pay is called and is detached once
                            // the result arrives.
                            ialipay.payResult -= PayResult;
                            // Removing first keeps the handler attached at most once, even if Pay
                            // runs repeatedly for Alipay.
                            ialipay.payResult += PayResult;
                            ialipay.pay(data);
                            break;
                        case "5":
                            if (DeviceInfo.Platform == DevicePlatform.iOS)
                            {
                                IIAP iap = DependencyService.Get<IIAP>();
                                iap.OnTransactionStatus -= Iiap_OnTransactionStatus;
                                iap.OnTransactionStatus += Iiap_OnTransactionStatus;
                                iap.pay(data);
                            }
                            break;

                    }
                }
                else if(post.code == -32)
                {
                    CrossToastPopUp.Current.ShowToastMessage("已有更高出价，请重新出价");
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("支付失败，请重新尝试");
                }
                return;
            });
        }


        //支付回调
        private void PayResult(bool obj)
        {
            // PayResult runs both directly for type 1 and as the Alipay event handler; removing a
            // delegate that is not attached has no effect.
            IAlipay alipay = DependencyService.Get<IAlipay>();
            if (alipay != null)
                alipay.payResult -= PayResult;
            if (obj)
            {
                CrossToastPopUp.Current.ShowToastSuccess("支付成功");
                // The rights page goes onto the main stack first, then all popups are cleared, and
                // only then is the alert popup pushed, so the clear does not remove the alert.
                Navigation.PushAsync(new NamingRightPage());
                Navigation.PopAllPopupAsync();
                Navigation.PushPopupAsync(new BaseAlertPopPage("NamingAlert", ""));
            }
            else
            {
                CrossToastPopUp.Current.ShowToastError("支付失败，请重新尝试");
                Navigation.PopAllPopupAsync();
            }
        }
        private void Iiap_OnTransactionStatus(bool status, string payContent, string receiptData)
        {
            // Detaching here means a later purchase elsewhere will not call back into this page.
            DependencyService.Get<IIAP>().OnTransactionStatus -= Iiap_OnTransactionStatus;
            if (status)
            {
                IAPContent content = JsonConvert.DeserializeObject<IAPContent>(payContent);
                // The receipt is verified only when both the order id and the receipt data are
                // non-empty; either way, the user is still taken to the rights page.
                if (content.batch_order_id != null && receiptData != null && content.batch_order_id.Length>0 && receiptData.Length>0)
                {
                    //验证回单
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("batch_order_id", content.batch_order_id);
                    param.Add("product_key", content.product_key);
                    param.Add("receipt_data", receiptData);
                    viewModel.verifyIAPCommand.Execute(param);
                }

                // Navigation does not wait for verifyIAPCommand to finish.
                Navigation.PopAllPopupAsync();
                Navigation.PushAsync(new NamingRightPage());
            }
            else
            {
                CrossToastPopUp.Current.ShowToastError("支付失败，请重新尝试");
            }
        }

        //充值方式选择
        private void Button_Clicked(object sender, EventArgs e)
        {
            // The button's CommandParameter is set in XAML, for example "3" selects Alipay;
            // int.Parse throws if it is not numeric.
            Credit_Type = int.Parse(((Button)sender).CommandParameter.ToString());
            Pay();
        }

        protected override void OnAppearing()
        {

            base.OnAppearing();
            // Page start and end tracking use the same type name, so they pair up with the call in
            // OnDisappearing.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
            // A null Content identifies the type 5 construction path, because the constructor
            // skipped InitializeComponent there.
            if (this.Credit_Type == 5 && Content == null)
            {
                PopupNavigation.Instance.PopAllAsync();
                Application.Current.MainPage.Navigation.PushAsync(new TopUpPage());
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }
    }
}
