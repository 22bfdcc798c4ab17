/*
 * Drives a top-up page: the user picks a charge amount from tiles or an entry, picks one of two
 * payment methods, requests a charge and then polls for its status. The amount sits in
 * Product_Count and the method code in Credit_Type. Pay sends both to the view model's charge
 * command and handles one "CHARGE_REQUEST_RESULT" message. On success, that message's JSON gives
 * an order id and a code image. PayTimer then polls every six seconds with that id until the view
 * model reports Pay_Success. Clearing Order_Id, on appearing or on switching method, stops the
 * polling at its next tick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TopUpPage : ContentPage
    {
        private TopUpPageViewModel viewModel;
        private TranslateExtension i18l = new TranslateExtension();
        /// <summary>
        /// Method code sent as credit_type. Pay_Tapped sets 6, Wechat_Tapped sets 7, and the switch
        /// in Pay acts only on those two values.
        /// </summary>
        private decimal Credit_Type = 7;//7 微信,6支付宝
        /// <summary>
        /// Amount sent as product_count. It stays 10 until a tile, the preselection or the entry
        /// replaces it.
        /// </summary>
        private decimal Product_Count = 10;
        private IWantTitleModel SelectedData = new IWantTitleModel();
        /// <summary>
        /// Order id of the pending charge. While it is empty, the poll timer does nothing and
        /// stops.
        /// </summary>
        private string Order_Id = "";

        public TopUpPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new TopUpPageViewModel();

            Order_Id = "";
        }
        public void iniPage()
        {
            // Refreshes user data, then highlights the tile whose label reads "100.00" and makes
            // its model the selection.
            viewModel.userCommand.Execute(null);
            foreach (var view in ITitle.Children)
            {
                // Each child of ITitle must be a Frame whose first child is a Label; any other
                // layout throws an invalid cast here.
                Label label = (Label)((Frame)view).Children[0];
                if (label.Text == "100.00")
                {
                    Frame frame = (Frame)view;
                    label.TextColor = Color.White;
                    moneyNum.Text = label.Text;
                    frame.BackgroundColor = Color.FromHex("#aa71ff");
                    frame.BorderColor = Color.FromHex("#aa71ff");
                    // If no model has Money "100.00", SelectedData becomes null and Product_Count
                    // keeps its old value, so Pay later shows the choose-amount alert.
                    SelectedData = viewModel.iWantTitle.Where(m => m.Money == "100.00").FirstOrDefault();
                    if (SelectedData == null)
                    {
                        break;
                    }
                    Product_Count = Convert.ToDecimal(SelectedData.Money);
                    break;
                }
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        protected override void OnAppearing()
        {
            // Clearing the id here ends any polling left from an earlier visit at its next tick.
            Order_Id = "";
            base.OnAppearing();
            iniPage();
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        void Pay_Tapped(object sender, EventArgs e)
        {
            Order_Id = "";
            wechatpay.BorderColor = Color.FromHex("#d1d1d1");
            alipay.BorderColor = Color.FromHex("#ab71fe");
            payment.Text = "支付宝";
            Credit_Type = 6;
        }
        void Wechat_Tapped(object sender, EventArgs e)
        {
            Order_Id = "";
            wechatpay.BorderColor = Color.FromHex("#ab71fe");
            alipay.BorderColor = Color.FromHex("#d1d1d1");
            payment.Text = "微信";
            Credit_Type = 7;
        }
        void BillAll_Clicked(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new BillAllPage());
        }
        void Pay()
        {
            this.PayCodeFrame.IsVisible = true;
            if (SelectedData == null)
            {
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", i18l.GetValue("SelectedChargeAmmount")));
                return;
            }
            Dictionary<string, decimal> value = new Dictionary<string, decimal>
            {
                { "product_count", Product_Count },
                { "credit_type", Credit_Type }
            };
            this.viewModel.chargeCommand.Execute(value);
            // The handler unsubscribes itself on first delivery, so each Pay call reacts to
            // exactly one result message.
            MessagingCenter.Subscribe<TopUpPageViewModel, Pay>(this, "CHARGE_REQUEST_RESULT", delegate (TopUpPageViewModel sender1, Pay arg)
            {
                MessagingCenter.Unsubscribe<TopUpPageViewModel, Pay>(this, "CHARGE_REQUEST_RESULT");
                var result = arg;
                // A code of 1 means the charge was created; any other code shows the failure alert
                // and starts no polling.
                if (result.code == 1)
                {
                    // Reset first so the timer does not stop at once on a success from an earlier
                    // charge.
                    this.viewModel.Pay_Success = false;
                    PayData payData = null;
                    switch (this.Credit_Type)
                    {
                        case 6:
                            // The data string is JSON with order_id and content; content becomes
                            // the image source of the payment code.
                            payData = Newtonsoft.Json.JsonConvert.DeserializeObject<PayData>(result.data);
                            Order_Id = payData.order_id;
                            this.PayCode.Source = payData.content;
                            break;
                        case 7:
                            payData = Newtonsoft.Json.JsonConvert.DeserializeObject<PayData>(result.data);
                            Order_Id = payData.order_id;
                            this.PayCode.Source = payData.content;
                            break;
                        default:
                            break;
                    }
                    PayTimer();
                    return;
                }
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "支付失败，请重新尝试"));
            });
        }

        void PayTimer()
        {
            // The callback runs every six seconds and repeats while it returns true, so polling
            // ends once Pay_Success is true or Order_Id is empty.
            Device.StartTimer(TimeSpan.FromSeconds(6), () =>
            {
                if (Order_Id.Length > 0)
                {
                    viewModel.GetPayStatusCommand.Execute(Order_Id);
                    Console.WriteLine("PayTimer=" + Order_Id);
                    if (viewModel.Pay_Success)
                    {
                        this.laySuccess.IsVisible = true;
                        this.PayCodeFrame.IsVisible = false;
                    }
                    return !viewModel.Pay_Success;
                }
                return false;
            });
        }

        private void MyEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty or non-numeric text is ignored; zero and negative values are
            // raised to 1.
            if (!decimal.TryParse(e.NewTextValue, out decimal num))
            {
                return;
            }
            if (num <= 0)
            {
                num = 1;
            }
            // A typed amount replaces any tile amount but leaves SelectedData as it was, so Pay's
            // null check still depends on a tile choice. For example, "2.5" is kept as 2.5 and
            // "-3" becomes 1.
            Product_Count = num;
        }

        void SelectNum_Tapped(object sender, EventArgs e)
        {
            // Every sibling tile is reset to the unselected colours first, so only the tapped tile
            // ends up highlighted.
            foreach (var view in ((FlexLayout)((Frame)sender).Parent).Children)
            {
                Label label = (Label)((Frame)view).Children[0];
                label.TextColor = Color.FromHex("#141418");
                ((Frame)view).BackgroundColor = Color.White;
                ((Frame)view).BorderColor = Color.FromHex("d1d1d1");
            }
            Frame frame = (Frame)sender;
            Label label2 = (Label)frame.Children[0];
            label2.TextColor = Color.White;
            moneyNum.Text = label2.Text;
            frame.BackgroundColor = Color.FromHex("#aa71ff");
            frame.BorderColor = Color.FromHex("#aa71ff");
            // The tap parameter must be an IWantTitleModel. Its Money string is parsed, so "50.00"
            // gives 50.00, and a non-numeric value throws.
            SelectedData = (IWantTitleModel)((TappedEventArgs)e).Parameter;
            Product_Count = decimal.Parse(SelectedData.Money);
        }

        void ITitle_SelectionChanged(object sender, EventArgs e)
        {

        }

        void ITitle_BindingContextChanged(object sender, EventArgs e)
        {
            var layoutoptions = ((FlexLayout)sender).Children;
            foreach (Frame view in layoutoptions)
            {
                // Only the tile at index 4 is restyled as unselected, and the selection falls back
                // to the first model, or to null if the list is empty.
                if (layoutoptions.IndexOf(view) == 4)
                {
                    Label label = (Label)view.Children[0];
                    label.TextColor = Color.FromHex("#141418");
                    view.BackgroundColor = Color.White;
                    view.BorderColor = Color.FromHex("d1d1d1");
                    SelectedData = viewModel.IWantTitle.FirstOrDefault();
                }
            }
        }

        private void TapGestureRecognizer_Close(object sender, EventArgs e)
        {
            // Closing goes through the IWPF dependency service, which is passed this page and its
            // Title.
            DependencyService.Get<IWPF>().Close(Title, this, true, false);
        }

        private void btnPay(object sender, EventArgs e)
        {
            laySuccess.IsVisible = false;
        }

        private void PayClicked(object sender, EventArgs e)
        {
            Pay(); 
        }

        private void PayCodeFrame_Tapped(object sender, EventArgs e)
        {
            // This hides the code and clears its image without clearing Order_Id, so a running
            // poll continues.
            this.PayCodeFrame.IsVisible = false;
            this.PayCode.Source = null;
        }
    }
}
