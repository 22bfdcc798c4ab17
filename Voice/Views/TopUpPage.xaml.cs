/*
 * A top-up page where the user picks or types an amount and a payment channel, asks the view model
 * for a charge order, then passes the returned data to a WeChat mini program, the external browser
 * or Apple in-app purchase. Credit_Type, Product_Count and SelectedData are set by the tap and
 * entry handlers, then read by the pay click and again by the result callbacks for Umeng
 * analytics. A click runs chargeCommand and listens once for CHARGE_REQUEST_RESULT, whose handler
 * picks the channel and attaches PayResult or Iiap_OnTransactionStatus. The pay button is disabled
 * when a charge starts and re-enabled by that handler, the payment callbacks or OnAppearing.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Voice.ViewModels;
using Voice.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Voice.Controls;
using Voice.Helpers;
using Plugins.Toast;


namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TopUpPage : ContentPage
    {
        TopUpPageViewModel viewModel;
        /// <summary>
        /// Supplies the translated text for the "no amount selected" toast.
        /// </summary>
        private TranslateExtension i18l = new TranslateExtension();

        /// <summary>
        /// Payment channel code sent as credit_type and switched on when the charge result arrives:
        /// 2 for WeChat (the default), 3 for Alipay, 5 for Apple in-app purchase.
        /// </summary>
        private decimal Credit_Type = 2;
        /// <summary>
        /// 充值金额
        /// </summary>
        private decimal Product_Count = 21;
        /// <summary>
        /// 选中情况
        /// </summary>
        IWantTitleModel SelectedData = new IWantTitleModel();
        SqlDB sqlDB;
        UserInfoDB udb;
        public TopUpPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new TopUpPageViewModel();
            //屏蔽默认的支付定价
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // iOS always pays through in-app purchase because BtnCharge_Clicked forces type 5,
                // so the channel chooser is hidden there; the tips panel shows only when
                // Settings.VerStatus is true.
                layCreditType.IsVisible = false;
                if (Settings.VerStatus)
                {
                    laytips.IsVisible = true;
                }

            }

            else {
                layCreditType.IsVisible = true;
            }
            sqlDB = new SqlDB();
            // udb is read later only for user_id in the analytics payloads.
            udb = sqlDB.GetUserInfo();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs each time the page appears, so user data and the description requested with
            // argument 4 are reloaded after returning from another page or app.
            viewModel.userCommand.Execute(null);
            viewModel.WithdrawDescCommand.Execute(4);
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());

            // Resets a button that a previous charge may have left disabled with the "paying"
            // text.
            Device.BeginInvokeOnMainThread(() =>
            {
                btnCharge.Text = "支付";
                btnCharge.IsEnabled = true;
            });



        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        private void Pay_Tapped(object sender, EventArgs e)
        {
            // The tap parameter must be "alipay" or "wechat"; any other value leaves Credit_Type
            // and the check icons unchanged.
            string pay_type = ((TappedEventArgs)e).Parameter.ToString();
            //支付宝
            if (pay_type.Equals("alipay"))
            {
                WechatSelectIcon.IsVisible = false;
                PaySelectIcon.IsVisible = true;
                PayUncheckIcon.IsVisible = false;
                WechatUncheckIcon.IsVisible = true;
                Credit_Type = 3;
            }
            //微信
            else if (pay_type.Equals("wechat"))
            {
                WechatSelectIcon.IsVisible = true;
                PaySelectIcon.IsVisible = false;
                WechatUncheckIcon.IsVisible = false;
                PayUncheckIcon.IsVisible = true;
                Credit_Type = 2;
            }

        }

        private void BillAll_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new BillAllPage());
        }
        /// <summary>
        /// 点击支付
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCharge_Clicked(object sender, EventArgs e)
        {
            // SelectedData starts as a non-null instance, so this stops the charge only after a
            // tap handler has stored null.
            if (SelectedData == null)
            {
                CrossToastPopUp.Current.ShowToastMessage(i18l.GetValue("SelectedChargeAmmount"));
                return;
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                btnCharge.Text = "支付中,请稍后...";
                btnCharge.IsEnabled = false;
            });
            string Item = "小鲸歌";

            Dictionary<string, decimal> keyValuePairs = new Dictionary<string, decimal>();
            keyValuePairs.Add("product_count", Product_Count);
            //iOS屏蔽支付选择，固定请求apple支付
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // The field itself is overwritten, so on iOS later analytics also report
                // credit_type 5.
                Credit_Type = 5;
            }
            keyValuePairs.Add("credit_type", Credit_Type);
            viewModel.chargeCommand.Execute(keyValuePairs);

            // Removing any earlier subscription first means repeated clicks leave at most one
            // handler, and the handler removes itself, so it processes a single result.
            MessagingCenter.Unsubscribe<TopUpPageViewModel, Pay>(this, "CHARGE_REQUEST_RESULT");
            MessagingCenter.Subscribe<TopUpPageViewModel, Pay>(this, "CHARGE_REQUEST_RESULT", (sender1, arg) =>
            {
                MessagingCenter.Unsubscribe<TopUpPageViewModel, Pay>(this, "CHARGE_REQUEST_RESULT");
                Pay pays = arg;
                if (pays.code == 1)
                {
                    string data = pays.data;
                    // A decimal holding 2, 3 or 5 with no fractional digits formats as "2", "3" or
                    // "5", which are the only cases handled; other codes do nothing.
                    switch (Credit_Type.ToString())
                    {
                        case "2":
                            //微信支付
                            PayLaunchMini mini = JsonConvert.DeserializeObject<PayLaunchMini>(data);
                            
                            IWechat wechat = DependencyService.Get<IWechat>();
                            // Detaching before attaching keeps PayResult attached exactly once,
                            // even if an earlier charge left it subscribed.
                            wechat.payResult -= PayResult;
                            wechat.payResult += PayResult;
                            wechat.WXLaunchMini(mini.miniprogramType, mini.appid, mini.ghid, mini.path);
                            break;
                        case "3":
                            //支付宝支付
                            var result = Browser.OpenAsync(data, BrowserLaunchMode.External);
                            break;
                        case "5":
                            //苹果内购
                            if (DeviceInfo.Platform == DevicePlatform.iOS)
                            {
                                IIAP iap = DependencyService.Get<IIAP>();
                                iap.pay(data);
                                // Same detach-then-attach pattern as for WeChat, so one IAP status
                                // event reaches Iiap_OnTransactionStatus once.
                                iap.OnTransactionStatus -= Iiap_OnTransactionStatus;
                                iap.OnTransactionStatus += Iiap_OnTransactionStatus;
                            }
                            break;
                    }

                    // Re-enables the button but leaves the "paying" text until PayResult, the IAP
                    // callback or OnAppearing restores it.
                    btnCharge.IsEnabled = true;

                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("支付失败，请重新尝试");
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        btnCharge.Text = "支付";
                        btnCharge.IsEnabled = true;
                    });

                }
            }, null);

            //友盟统计
            try
            {
                // Records the payment submission; any exception while building or sending the
                // event is swallowed, so tracking cannot interrupt the charge already sent.
                Dictionary<string, string> keyValuePair = new Dictionary<string, string>();
                keyValuePair.Add("userid", udb.user_id.ToString());
                keyValuePair.Add("credit_type", Credit_Type.ToString());
                keyValuePair.Add("amount", Product_Count.ToString());
                keyValuePair.Add("item", Item);
                DependencyService.Get<ICommonTools>().UmengTrack("__submit_payment", keyValuePair);
            }
            catch (Exception)
            {
            }

        }

        private void PayResult(bool obj)
        {
            // Detaches itself so that one WeChat result is handled per subscription made in the
            // charge handler.
            DependencyService.Get<IWechat>().payResult -= PayResult;
            if (obj)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    CrossToastPopUp.Current.ShowToastSuccess("支付成功");
                    btnCharge.Text = "支付";
                    btnCharge.IsEnabled = true;
                });
                // Reloads user data after success, presumably so the new balance shows; the finish
                // event uses the Credit_Type and Product_Count current at callback time.
                viewModel.userCommand.Execute(null);
                string Item = "小鲸歌";
                Dictionary<string, string> keyValuePair = new Dictionary<string, string>();
                keyValuePair.Add("userid", udb.user_id.ToString());
                keyValuePair.Add("credit_type", Credit_Type.ToString());
                keyValuePair.Add("amount", Product_Count.ToString());
                keyValuePair.Add("item", Item);
                DependencyService.Get<ICommonTools>().UmengTrack("__finish_payment", keyValuePair);
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    CrossToastPopUp.Current.ShowToastError("支付失败，请重新尝试");
                    btnCharge.Text = "支付";
                    btnCharge.IsEnabled = true;
                });

            }
            
        }
        /// <summary>
        /// ios - 内购
        /// </summary>
        private void Iiap_OnTransactionStatus(bool status, string payContent, string receiptData)
        {
            // Restores the button to the selected option's Show label rather than "支付", and
            // re-enables it whatever the status.
            if (SelectedData!=null)
            {
                btnCharge.Text = SelectedData.Show;
            }
            btnCharge.IsEnabled = true;
            if (status)
            {
                IAPContent cc = JsonConvert.DeserializeObject<IAPContent>(payContent);
                // Success is shown and the receipt sent for verification only when both the order
                // id and the receipt are non-empty; a true status with either missing shows
                // nothing.
                if (cc.batch_order_id != null && receiptData != null && cc.batch_order_id.Length > 0 && receiptData.Length > 0)
                {

                    CrossToastPopUp.Current.ShowToastSuccess("支付成功");
                    Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
                    keyValuePairs.Add("batch_order_id", cc.batch_order_id);
                    keyValuePairs.Add("product_key", cc.product_key);
                    keyValuePairs.Add("receipt_data", receiptData);
                    viewModel.verifyIAPCommand.Execute(keyValuePairs);
                    string Item = "小鲸歌";
                    Dictionary<string, string> keyValuePair = new Dictionary<string, string>();
                    keyValuePair.Add("userid", udb.user_id.ToString());
                    keyValuePair.Add("credit_type", Credit_Type.ToString());
                    keyValuePair.Add("amount", Product_Count.ToString());
                    keyValuePair.Add("item", Item);
                    DependencyService.Get<ICommonTools>().UmengTrack("__finish_payment", keyValuePair);


                }
            }
            else
            {
                CrossToastPopUp.Current.ShowToastError("支付失败，请重新尝试");
            }
        }

        private void MyEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.NewTextValue))
            {
                string changedText = e.NewTextValue;
                // Non-numeric text is ignored; values of zero or below are clamped to
                // 1, so "-5" charges 1.
                if (!decimal.TryParse(changedText, out var convert))
                {
                    return;
                }
                if (convert <= 0)
                {
                    convert = 1;
                    
                }
                // The button shows the typed amount, for example "12.5" sets both the text and
                // Product_Count to 12.5; empty text keeps the previous amount.
                btnCharge.Text = convert.ToString();
                Product_Count = convert;
            }

        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The tapped AbsoluteLayout sits in a FlexLayout whose every child is an
            // AbsoluteLayout with a Button first; all of them are reset to the grey outline before
            // the tapped one gets the blue highlight.
            foreach (AbsoluteLayout a in ((FlexLayout)((AbsoluteLayout)sender).Parent).Children)
            {
                ((Button)a.Children[0]).BackgroundColor = Color.Transparent;
                ((Button)a.Children[0]).BorderWidth = 1;
                ((Button)a.Children[0]).BorderColor = Color.FromHex("97979f");
            }
            AbsoluteLayout animal = (AbsoluteLayout)sender;
            ((Button)animal.Children[0]).BackgroundColor = Color.FromHex("1A2C9EFF");
            ((Button)animal.Children[0]).BorderWidth = 1;
            ((Button)animal.Children[0]).BorderColor = Color.FromHex("2C9EFF");
            SelectedData = (IWantTitleModel)((TappedEventArgs)e).Parameter;
            btnCharge.Text = "支付";
            // Money must be decimal text, since decimal.Parse throws otherwise; "30" gives a
            // charge amount of 30.
            Product_Count = decimal.Parse(SelectedData.Money);
            btnCharge.IsEnabled = true;
        }

        private void ITitle_SelectionChanged(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// When the option list is bound, the third option (index 2) is preselected with the same
        /// styling as a tap, and its data is taken from viewModel.IWantTitle[2], which must line up
        /// with that child.
        /// </summary>
        private void ITitle_BindingContextChanged(object sender, EventArgs e)
        {
            IList<View> absoluteLayout = ((FlexLayout)sender).Children;
            foreach (AbsoluteLayout a in absoluteLayout)
            {
                if (absoluteLayout.IndexOf(a) == 2)
                {
                    ((Button)a.Children[0]).BackgroundColor = Color.FromHex("1A2C9EFF");
                    ((Button)a.Children[0]).BorderWidth = 1;
                    ((Button)a.Children[0]).BorderColor = Color.FromHex("2C9EFF");
                    SelectedData = viewModel.IWantTitle[2];
                    btnCharge.Text = "支付";
                    Product_Count = decimal.Parse(SelectedData.Money);
                }
            }
            //增加支付按钮可用
            _ = System.Threading.Tasks.Task.Delay(1000).ContinueWith(t => {
                Device.BeginInvokeOnMainThread(() =>
                {
                    btnCharge.IsEnabled = true;
                    btnCharge.TextColor = Color.White;
                });
            });
           
        }
    }
}
