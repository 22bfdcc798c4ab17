/*
 * Code-behind for a page that uses a NamingRightViewModel as its binding context and reruns the
 * view model's load commands every time the page appears. Four header taps switch between four
 * detail panels by toggling panel visibility, label color and an indicator image. Item taps read a
 * NamingDataItem or an int from the tap parameter, then either open a window through the IWPF
 * dependency service or push NamingRecordPage onto the navigation stack. Payment taps choose
 * between two panels and highlight one of three bordered options.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Voice.Models;
using Voice.Helpers;
using Voice.ViewModels;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NamingRightPage : ContentPage
    {
        /// <summary>
        /// Assigned once in the constructor, then used by OnAppearing and the tab handlers, which
        /// run its commands.
        /// </summary>
        private NamingRightViewModel viewModel;
        public NamingRightPage()
        {
            this.InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            // The same instance serves as the binding context, so the XAML bindings and the
            // commands run from code-behind share one view model.
            BindingContext = viewModel = new NamingRightViewModel();
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            // The returned task is not awaited, so this handler returns before the pop completes.
            Navigation.PopAsync();
        }

        //每次进入NamingRightPage页面都即刻加载，包括从NamingRECord跳出（新增页面：赛况历史）
        protected override void OnAppearing()
        {
            // These commands run on every appearance, including a return from a pushed page, so
            // the lists reload each time; each command is executed with a null parameter.
            base.OnAppearing();
            //加载我竞价的细竹
            viewModel.LoadMyNamingsCommand.Execute(null);
            //加载我竞价和搁浅的个人个人基本信息
            viewModel.LoadUserInfoCommand.Execute(null);
            //加载我竞价和搁浅的个人竞价历史
            viewModel.LoadBeNamingCommand.Execute(null);
        }

        #region 我的竞价
        /// <summary>
        /// 新的竞价Tap
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NewNaming_Tapped(object sender, EventArgs e)
        {
            // Each tab handler follows one pattern: show its own panel and hide the other three,
            // give its label "#141418" and the others "#97979f", and show Children[1] of the
            // tapped header while hiding it on the other headers. The sender must be a StackLayout
            // with an Image at index 1, or the casts throw.
            newnamingDetail.IsVisible = true; //显示我竞价的对应head按钮背后的详细信息
            newpriceDetail.IsVisible = false; //隐藏
            pricehistoryDetail.IsVisible = false;
            regulationDetail.IsVisible = false;
            newNamingtext.TextColor = Color.FromHex("#141418"); //变更过’我竞价‘为底色白
            newPictext.TextColor = Color.FromHex("#97979f");
            pricehistorytext.TextColor = Color.FromHex("#97979f");
            regulationtext.TextColor = Color.FromHex("#97979f");
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true; //Head中的按钮变更
            ((Image)newprice.Children[1]).IsVisible = false;
            ((Image)pricehistory.Children[1]).IsVisible = false;
            ((Image)regulation.Children[1]).IsVisible = false;
        }

        /// <summary>
        /// 新的现场Tap
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NewPrice_Tapped(object sender, EventArgs e)
        {
            newnamingDetail.IsVisible = false;
            newpriceDetail.IsVisible = true;
            pricehistoryDetail.IsVisible = false;
            regulationDetail.IsVisible = false;
            newNamingtext.TextColor = Color.FromHex("#97979f");
            newPictext.TextColor = Color.FromHex("#141418");
            pricehistorytext.TextColor = Color.FromHex("#97979f");
            regulationtext.TextColor = Color.FromHex("#97979f");
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Image)newNaming.Children[1]).IsVisible = false;
            ((Image)pricehistory.Children[1]).IsVisible = false;
            ((Image)regulation.Children[1]).IsVisible = false;
            // Unlike the first tab, this tab reloads its data on every tap, after the panels are
            // switched.
            viewModel.LoadBeNamingHistoryCommand.Execute(null);
        }
        #endregion
        #region 我的搁浅
        /// <summary>
        /// 竞价历史Tap
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PriceHistory_Tapped(object sender, EventArgs e)
        {
            // Here the load runs before the panel switch, the reverse of the order in
            // NewPrice_Tapped.
            viewModel.LoadMyNammingHistoryCommand.Execute(null); //加载搁浅竞价历史
            newnamingDetail.IsVisible = false;
            newpriceDetail.IsVisible = false;
            pricehistoryDetail.IsVisible = true;
            regulationDetail.IsVisible = false;
            newNamingtext.TextColor = Color.FromHex("#97979f");
            newPictext.TextColor = Color.FromHex("#97979f");
            pricehistorytext.TextColor = Color.FromHex("#141418");
            regulationtext.TextColor = Color.FromHex("#97979f");
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Image)newNaming.Children[1]).IsVisible = false;
            ((Image)newprice.Children[1]).IsVisible = false;
            ((Image)regulation.Children[1]).IsVisible = false;
        }

        /// <summary>
        /// 交易流水Tap
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Regulation_Tapped(object sender, EventArgs e)
        {
            newnamingDetail.IsVisible = false;
            newpriceDetail.IsVisible = false;
            pricehistoryDetail.IsVisible = false;
            regulationDetail.IsVisible = true;
            newNamingtext.TextColor = Color.FromHex("#97979f");
            newPictext.TextColor = Color.FromHex("#97979f");
            pricehistorytext.TextColor = Color.FromHex("#97979f");
            regulationtext.TextColor = Color.FromHex("#141418");
            ((Image)((StackLayout)sender).Children[1]).IsVisible = true;
            ((Image)newNaming.Children[1]).IsVisible = false;
            ((Image)newprice.Children[1]).IsVisible = false;
            ((Image)pricehistory.Children[1]).IsVisible = false;
        }
        #endregion

        #region 详细信息
        /// <summary>
        /// 详细信息弹出页面，将Parameter，data带入下一页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NamingSelect_Tapped(object sender, EventArgs e)
        {
            // The tap parameter must be a NamingDataItem. If it is null, the next line throws a
            // NullReferenceException, and int.Parse throws if naming_user_id is not an integer
            // string.
            var DataItem = ((NamingDataItem)((TappedEventArgs)e).Parameter); //指向’详细信息‘按钮关联的交易
            var user_id = int.Parse(DataItem.naming_user_id); //赋值user_id
            // The parsed id and the constant 1 are passed to the NamingBidPage constructor.
            DependencyService.Get<IWPF>().OpenWindows(new NamingBidPage(user_id, 1), 362, 662); //打开下一窗口
        }
        #endregion

        #region 充值钱包
        private void Wechat_Tapped(object sender, EventArgs e)
        {
            // Wechat_Tapped and Pay_Tapped both show payment and hide paibi. They differ only in
            // which border is highlighted and in the text written to paymenttext.
            payment.IsVisible = true;
            paibi.IsVisible = false;
            wechatpay.BorderColor = Color.FromHex("#ab71fe");  //支付方式根据使用者选择而调整名称以及变色
            alipay.BorderColor = Color.FromHex("#d1d1d1");
            paipay.BorderColor = Color.FromHex("#d1d1d1");
            paymenttext.Text = "微信";
        }
        private void Pay_Tapped(object sender, EventArgs e)
        {
            payment.IsVisible = true;
            paibi.IsVisible = false;
            wechatpay.BorderColor = Color.FromHex("#d1d1d1");
            alipay.BorderColor = Color.FromHex("#ab71fe");
            paipay.BorderColor = Color.FromHex("#d1d1d1");
            paymenttext.Text = "支付宝";
        }
        private void Pai_Tapped(object sender, EventArgs e)
        {
            // This option shows paibi instead and leaves paymenttext holding whatever the previous
            // selection set.
            payment.IsVisible = false;
            paibi.IsVisible = true;
            wechatpay.BorderColor = Color.FromHex("#d1d1d1");
            alipay.BorderColor = Color.FromHex("#d1d1d1");
            paipay.BorderColor = Color.FromHex("#ab71fe");
        }
        private void OFF_Tapped(object sender, EventArgs e)
        {
            // Only the Pay container is hidden; the border colors and the panel choice stay as
            // they were.
            Pay.IsVisible = false;
        }
        #endregion

        private void BtnClose(object sender, EventArgs e)
        {
            // Close and Mini receive the same title string and this page instance.
            DependencyService.Get<IWPF>().Close("我的设置", this);
        }
        private void BtnMin(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Mini("我的设置", this);
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Helper.IsFastClick gates the tap; when it returns true the handler exits, which
            // keeps repeated taps from opening several profile windows.
            if (Helper.IsFastClick()) return;

            // Unlike NamingSelect_Tapped, this handler checks for a null parameter and a
            // non-positive id before opening anything.
            var result = (NamingDataItem)((TappedEventArgs)e).Parameter;

            // Tracing the check: naming_user_id "0" opens no window, while "15" opens
            // AboutMePage(15). A non-numeric value still makes int.Parse throw.
            if (result != null && int.Parse(result.naming_user_id) > 0)
            {
                var target = new AboutMePage(int.Parse(result.naming_user_id));
                DependencyService.Get<IWPF>().OpenWindows(target, 652, 682, 0, 1, 2);
            }

        }

        //"历史竞价"---记录页面对应点击事件
        private void ForRecord_Tapped(object sender, EventArgs e)
        {
            // The parameter must be a boxed int; any other type makes this unboxing cast throw an
            // InvalidCastException.
            int target = (int)((TappedEventArgs)e).Parameter;   
            // Because NamingRecordPage is pushed on top of this page, returning from it triggers
            // OnAppearing again and reloads the data.
            Navigation.PushAsync(new NamingRecordPage(target));  
        }
    }
}
