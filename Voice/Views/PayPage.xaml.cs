/*
 * A popup page that lets the user pick a payment method for an order and then carries out that
 * payment. The constructor stores the order details it is given; Button_Clicked sends them through
 * the view model's bill command and waits for one "PAY_REQUEST_RESULT" message. A successful
 * balance payment moves the user to the order center. An Alipay payment hands the returned sign to
 * the IAlipay service and finishes in PayResult. A failed balance payment sends the user to top
 * up.
 */
using System;
using System.Collections.Generic;
using Rg.Plugins.Popup;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Models;
using Plugins.Toast;
using Voice.Helpers;
using Voice.ViewModels;
using Voice.Services;

namespace Voice.Views
{
  /// <summary>
  /// 支付方式页
  /// </summary>
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class PayPage : Rg.Plugins.Popup.Pages.PopupPage
  {
    /// <summary>
    /// Its billCommand sends the payment request, and the view model later publishes the result
    /// through MessagingCenter.
    /// </summary>
    PayPageViewModel viewModel = null;
    /// <summary>
    /// 房间数据
    /// </summary>
    public RoomData Room = null;
    /// <summary>
    /// 陪陪开始时间
    /// </summary>
    public string Start_Time
    {
      set;
      get;
    }

    /// <summary>
    /// 商品ID(新增商品字段)
    /// </summary>
    public int Product_Id { set; get; } = 1;
    /// <summary>
    /// 商品数量
    /// </summary>
    public int Product_Count { set; get; } = 1;
    /// <summary>
    /// 支付方式
    /// </summary>
    public int Credit_Type { set; get; } = 1;
    /// <summary>
    /// 陪陪标识
    /// </summary>
    public string God_Users { set; get; } = "";
    /// <summary>
    /// 订单号
    /// </summary>
    public string Order_id { set; get; }
    /// <summary>
    /// 优惠券
    /// </summary>
    public int Coupon_id { set; get; }

    SqlDB sqlDB;
    UserInfoDB udb;

    /// <summary>
    /// Sends the "paid, waiting for confirmation" notice to God_Users after a balance payment or an
    /// Alipay payment succeeds.
    /// </summary>
    OrderRemindMessage orderRemind = new OrderRemindMessage();

    /// <summary>
    /// 支付选择提示框
    /// </summary>
    public PayPage(RoomData room = null, string start_time = "", int product_id = 1, int product_count = 1, string god_users = "", string order_id = "", int coupon_id = 0)
    {
      InitializeComponent();
      NavigationPage.SetHasNavigationBar(this, true);

      viewModel = new PayPageViewModel();


      Room = room;
      Start_Time = start_time;
      Product_Count = product_count;
      God_Users = god_users;
      Product_Id = product_id;
      Order_id = order_id;
      Coupon_id = coupon_id;
      // The WeChat and Alipay buttons are changed only on other platforms, where WeChat is hidden
      // and Alipay is shown; on iOS they keep their XAML settings.
      if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.iOS)
      {
        btnPaiPai.IsVisible = true;
      }
      else
      {
        btnPaiPai.IsVisible = true;
        btnWX.IsVisible = false;
        btnAlipay.IsVisible = true;
      }

      sqlDB = new SqlDB();
      // The user record is read once here and later gives the userid for the tracking events.
      udb = sqlDB.GetUserInfo();
    }


    /// <summary>
    /// 关闭弹窗
    /// </summary>
    public void TopBarBack(object sender, EventArgs e)
    {
      Navigation.PopPopupAsync(true);
    }

    /// <summary>
    /// 发起支付请求
    /// </summary>
    void Button_Clicked(object sender, EventArgs e)
    {
      // Returns before any request or subscription is made when Helper.IsFastClick(2000) is true.
      if (Helper.IsFastClick(2000))
        return;

      Dictionary<string, string> param = new Dictionary<string, string>();
      // With no room, both room_id and cs_user_id are sent as "0".
      string v_room_id = Room == null ? "0" : Room.room_id.ToString();
      string v_cs_user_id = Room == null ? "0" : Room.cs.user_id.ToString();

      param.Add("room_id", v_room_id);
      param.Add("gods_users", God_Users);
      param.Add("cs_user_id", v_cs_user_id);
      param.Add("product_id", Product_Id.ToString());
      param.Add("product_count", Product_Count.ToString());
      param.Add("start_time", Start_Time);
      // Each button's CommandParameter is the payment method code: "1" for balance, "2" for
      // WeChat, "3" for Alipay.
      param.Add("credit_type", ((Button)sender).CommandParameter.ToString());
      param.Add("order_id", Order_id);
      param.Add("coupon_id", Coupon_id.ToString());

      viewModel.billCommand.Execute(param);
      // The CommandParameter must be numeric text, or int.Parse throws here; Credit_Type is then
      // reported in every tracking event.
      Credit_Type = int.Parse(((Button)sender).CommandParameter.ToString());

      // The handler unsubscribes when its first message arrives, so each click handles one result.
      MessagingCenter.Subscribe<PayPageViewModel, Pay>(this, "PAY_REQUEST_RESULT", (sender1, arg) =>
      {
        MessagingCenter.Unsubscribe<PayPageViewModel, Pay>(this, "PAY_REQUEST_RESULT");
        Pay pay = arg;
        if (pay.code == 1)
        {
          string sign = pay.data;
          // The branch is chosen by the clicked button's code, not by Credit_Type.
          switch (((Button)sender).CommandParameter.ToString())
          {
            case "1":  //余额支付
              CrossToastPopUp.Current.ShowToastMessage("支付成功....");
              orderRemind.SendOrderRemindMessage(God_Users, OrderRemindMessage.PAYOrderStatus.PayWaitConfirm);
              this.Navigation.PushAsync(new OrderCenterPage(1));
              this.Navigation.PopPopupAsync(true);
              // Removes the confirm-order page ("确认订单") from the stack, so going back from the
              // order center skips it.
              foreach (var p in Navigation.NavigationStack)
              {
                if (p.Title == "确认订单")
                {
                  Navigation.RemovePage(p);
                }
              }

              Dictionary<string, string> pp = new Dictionary<string, string>();
              pp.Add("userid", udb.user_id.ToString());
              pp.Add("credit_type", this.Credit_Type.ToString()); //充值类型
              pp.Add("amount", this.Product_Count.ToString()); //充值数量
              pp.Add("item", Product_Id.ToString());  //商品
              DependencyService.Get<ICommonTools>().UmengTrack("__finish_payment", pp);
              break;
            case "2":  //微信支付

              break;
            case "3":  //支付宝支付
              IAlipay alipay = DependencyService.Get<IAlipay>();
              alipay.pay(sign);
              // The handler is removed before it is added, so repeated Alipay attempts attach
              // PayResult only once.
              alipay.payResult -= PayResult;
              alipay.payResult += PayResult;
              break;
            case "5":
              break;
            default:
              break;
          }
        }
        else
        {
          // For a balance payment, any failure code is treated as too little balance: all popups
          // are closed and the top-up page opens.
          if (((Button)sender).CommandParameter.ToString() == "1")
          {
            PopupNavigation.Instance.PopAllAsync(true);
            this.Navigation.PushAsync(new TopUpPage());
            Device.BeginInvokeOnMainThread(() =>
            {
              CrossToastPopUp.Current.ShowToastMessage("小鱼干不足，请先充值", Plugins.Toast.Abstractions.ToastLength.Long);
            });
          }
          else
            CrossToastPopUp.Current.ShowToastMessage("支付失败，请重新尝试");
        }
      });

      // Tracking that the payment was submitted is wrapped so that any exception it raises cannot
      // stop the payment flow.
      try
      {
        Dictionary<string, string> di = new Dictionary<string, string>();
        di.Add("userid", udb.user_id.ToString());
        di.Add("credit_type", this.Credit_Type.ToString()); //充值类型
        di.Add("amount", this.Product_Count.ToString()); //充值数量
        di.Add("item", Product_Id.ToString());  //商品
        DependencyService.Get<ICommonTools>().UmengTrack("__submit_payment", di);
      }
      catch (Exception)
      {

      }

    }

    /// <summary>
    /// Receives the Alipay result. The handler detaches itself first, so a later payment on the
    /// shared service cannot call this page again.
    /// </summary>
    void PayResult(Boolean flag)
    {
      DependencyService.Get<IAlipay>().payResult -= PayResult;
      if (flag)
      {
        CrossToastPopUp.Current.ShowToastSuccess("支付成功");
        orderRemind.SendOrderRemindMessage(God_Users, OrderRemindMessage.PAYOrderStatus.PayWaitConfirm);

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("userid", udb.user_id.ToString());
        param.Add("credit_type", this.Credit_Type.ToString()); //充值类型
        param.Add("amount", this.Product_Count.ToString()); //充值数量
        param.Add("item", Product_Id.ToString());  //商品

        DependencyService.Get<ICommonTools>().UmengTrack("__finish_payment", param);
      }
      else
      {
        //如果优惠券优惠支付，支付失败的话，丢失掉这一中间态过去，
        if (this.Coupon_id != 0)
        {
          Navigation.PopPopupAsync(true);
        }
      }
    }

    void BtnWX_Clicked(object sender, EventArgs e)
    {
      
    }

    protected override void OnAppearing()
    {
      base.OnAppearing();
       // Paired with the page-end call in OnDisappearing, and both use the page's type name, so
       // the two times mark this page's visit.
       DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
    }

    protected override void OnDisappearing()
    {
      base.OnDisappearing();
      DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
    }
  }
}
