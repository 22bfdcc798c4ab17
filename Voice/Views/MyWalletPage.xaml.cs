/*
 * Shows the user's wallet and routes taps on it to related pages. The constructor builds the view
 * models and hides or shows controls once. Each time the page appears it runs the view models'
 * load commands and subscribes to MessagingCenter messages that carry results back: wallet data, a
 * withdraw id, ID-verification status and user balance data. Those results are kept in fields that
 * the click handlers read. Every subscription is removed before it is added again and removed once
 * more in OnDisappearing, so repeated appearances never stack duplicate handlers.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.ViewModels;
using Voice.Services;
using Voice.Models;
using Voice.Helpers;
using Voice.Controls;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyWalletPage : ContentPage
	{
        private MyWalletViewModel _viewModel;
        /// <summary>
        /// Supplies the ID-verification status through the getidbase message that
        /// LoadIdentityCommand leads to.
        /// </summary>
        private ApplyBigGodViewModel viewModel;
        private ConfirmAnOrderViewModel couponViewModel;
        public string refundId = "";
        /// <summary>
        /// Stays 0 until a getidbase message arrives, so the withdraw handlers send the user to an
        /// ID page until a nonzero status is received.
        /// </summary>
        public int isBindid;
        public UserDataData udd;
        public decimal totalincome;

        ToolbarItem toolbarItem = new ToolbarItem();//退款

        public MyWalletPage()
		{
			InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);

            BindingContext = _viewModel = new MyWalletViewModel();

            viewModel = new ApplyBigGodViewModel();


            couponViewModel = new ConfirmAnOrderViewModel();

            // Hidden here and shown only by the getWallet handler, so a page instance whose
            // balance never reaches the threshold keeps the button hidden.
            btnWithdraw.IsVisible = false;

            // Checked once when the page is built, so a later change to the user or to
            // Settings.VerStatus does not add or remove the refund item on this instance.
            if (_viewModel.User != null && Settings.VerStatus)
            {
                toolbarItem.Text = "退款";
                toolbarItem.Clicked += Refund_Clicked;
                ToolbarItems.Add(toolbarItem);
              
                layoutbalance.IsVisible = true; //显示余额
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // These commands start the loads whose results come back through the messages
            // subscribed below.
            _viewModel.GetWalletCommand.Execute(null);

            _viewModel.GetRefundCommand.Execute(null);
            viewModel.LoadIdentityCommand.Execute(null);
            _viewModel.min = 500;
            _viewModel.GetCouponCommand.Execute(null);


            MessagingCenter.Unsubscribe<MyWalletViewModel, bool>(this, "getWallet");
            MessagingCenter.Subscribe<MyWalletViewModel, bool>(this, "getWallet", (sender, arg) => {

                if (_viewModel.wallet != null) {
                    var balance = _viewModel.wallet.balance_income;
                    // The withdraw button appears only at 100 or more, for example 100 shows it
                    // and 99.5 does not; nothing here hides it again afterwards.
                    if (_viewModel.wallet.balance_income >= 100) {
                        btnWithdraw.IsVisible = true;
                    }
                }
            });

            MessagingCenter.Unsubscribe<MyWalletViewModel, string>(this, "getwithdraw");
            MessagingCenter.Subscribe<MyWalletViewModel, string>(this, "getwithdraw", (sender, arg) => {
                // Only stored here; Refund_Clicked reads it.
                refundId = arg;
            });
            //获取实名状态
            MessagingCenter.Unsubscribe<ApplyBigGodViewModel, int>(this, "getidbase");
            MessagingCenter.Subscribe<ApplyBigGodViewModel, int>(this, "getidbase", (sender, arg) =>
            {
                isBindid = arg;
            });

            MessagingCenter.Unsubscribe<UserService, UserDataData>(this, "getdata");
            MessagingCenter.Subscribe<UserService, UserDataData>(this, "getdata", (sender, arg) =>
            {
                udd = arg;
                // The label shows the sum of ordinary income and match battle balance, so 30 and
                // 20.5 display as 50.5.
                totalincome = udd.balance_income + udd.match_battle_balance;
                lbBalance.Text = totalincome.ToString();
            });

            MessagingCenter.Unsubscribe<MyWalletViewModel, bool>(this, "CanWithdraw");
            MessagingCenter.Subscribe<MyWalletViewModel, bool>(this, "CanWithdraw", (sender, arg) =>
            {

            });

            // Paired with UmengOnPageEnd in OnDisappearing, and both use the page's type name so
            // start and end refer to the same page.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString()); //统计页面
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            // Pops without animation.
            Navigation.PopAsync(false);
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Mirrors the subscriptions made in OnAppearing, so a page that is hidden no longer
            // reacts to these messages.
            MessagingCenter.Unsubscribe<MyWalletViewModel, bool>(this, "getWallet");
            MessagingCenter.Unsubscribe<MyWalletViewModel, string>(this, "getwithdraw");
            MessagingCenter.Unsubscribe<ApplyBigGodViewModel, int>(this, "getidbase");
            MessagingCenter.Unsubscribe<UserService, UserDataData>(this, "getdata");
            MessagingCenter.Unsubscribe<MyWalletViewModel, bool>(this, "CanWithdraw");

            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString()); //统计页面
        }

        private void BillAll_Tapped(object sender, EventArgs e)
        {
            // A tap that comes too soon after the previous one, as judged by
            // Helper.IsFastClick(400), is dropped so the same page is not pushed twice; every
            // handler below uses the same guard.
            if (Helper.IsFastClick(400))
            {
                return;
            }

            Navigation.PushAsync(new BillAllPage());
        }

        private void Earnings_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }

            Navigation.PushAsync(new EarningsPage());
        }

        private void Coupon_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }

            Navigation.PushAsync(new CouponPage());
        }

        private void BtnCharge_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }

            Navigation.PushAsync(new TopUpPage());
        }

        /// <summary>
        /// Handles the refund toolbar item, which the constructor adds only for a logged-in user
        /// when Settings.VerStatus is set.
        /// </summary>
        private void Refund_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }

            if (string.IsNullOrEmpty(refundId))
            {
                Navigation.PushAsync(new Voice.ViewsWPF.RefundPage());
            }
            else
            {
                Navigation.PushAsync(new Voice.ViewsWPF.RefundPage());
            }

            
        }
        private void btnWithdraw_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            // An isBindid of 0 leads to IDAuthPage here, while the two match handlers below send
            // the same case to BindIDPage.
            if (isBindid == 0)
            {
                Navigation.PushAsync(new IDAuthPage());
            }
            else
            {
                Navigation.PushAsync(new MatchWithdrawDepositBattlePage());
            }
        }

        private void btnGameMatchWithdraw_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            if (isBindid == 0)
            {
                Navigation.PushAsync(new BindIDPage());
            }
            else
            {
                Navigation.PushAsync(new MatchWithdrawDepositBattlePage());
            }
        }
        private void btnGameMatchEXChange_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            if (isBindid == 0)
            {
                Navigation.PushAsync(new BindIDPage());
            }
            else
            {
                // Exchange opens MatchWithdrawDepositPage, while both withdraw buttons open
                // MatchWithdrawDepositBattlePage.
                Navigation.PushAsync(new MatchWithdrawDepositPage());
            }
        }

        private void gameMatchEarnings_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }

            Navigation.PushAsync(new MatchEarningsPage());
        }
    }
}
