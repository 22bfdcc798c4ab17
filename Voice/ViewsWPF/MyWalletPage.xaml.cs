/*
 * Code-behind for a wallet page that shows three collapsible sections: money, earnings and quan.
 * Each section is a container whose HeightRequest is the header view's height plus the height of
 * whichever detail panel is open. Tap handlers toggle those panels and keep the heights in step.
 * Several handlers build another page, adopt its BindingContext and Content into a host view, and
 * apply the Content after a short delay on the main thread. The view model is created once and
 * shared by all handlers; the wallet is loaded once, and coupons are reloaded on every appearance.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.ViewModels;
using Voice.Helpers;
using Voice.Models;
using System.Threading.Tasks;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyWalletPage : ContentPage
	{
        MyWalletViewModel _viewModel;

        public MyWalletPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            // The same instance becomes the binding source and the field, so later command calls
            // act on the data the XAML is bound to.
            BindingContext = _viewModel = new MyWalletViewModel();
            _viewModel.GetWalletCommand.Execute(null);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // min is assigned before GetCouponCommand runs, so any read of it during that run sees
            // 500.
            _viewModel.min = 500;
            _viewModel.GetCouponCommand.Execute(null);
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        /// <summary>
        /// Toggles the bill list inside the money section; opening it hides moneyDetail and
        /// refundDetail, so only one money panel is ever open.
        /// </summary>
        private void BillAll_Tapped (object sender, EventArgs e)
        {
            if (earningsListDetail.IsVisible)
            {
                earningsListDetail.IsVisible = false;
                money.HeightRequest = moneyView.HeightRequest;
            }
            else
            {
                BillAllPage page = new BillAllPage();
                // The binding context is taken over at once, but the content is only attached
                // after the delay.
                earn_content.BindingContext = page.BindingContext;
                // ContinueWith runs on a thread-pool thread, so every UI change below is
                // marshalled back with BeginInvokeOnMainThread; touching the views directly here
                // would be off the UI thread.
                Task.Delay(200).ContinueWith((t) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        earn_content.Content = page.Content;
                        earn_content.IsVisible = true;
                        moneyDetail.IsVisible = false;
                        earningsListDetail.IsVisible = true;
                        refundDetail.IsVisible = false;
                        // Example: with a 100-high header and a 300-high list panel, money is
                        // requested at 400.
                        money.HeightRequest = earningsListDetail.HeightRequest + moneyView.HeightRequest;
                    });
                });
            }
        }

        private void EarningsOff_Tapped(object sender, EventArgs e)
        {
            earningsDetail.IsVisible = false;
            earnings.HeightRequest = earningsView.HeightRequest;
        }

        /// <summary>
        /// Same toggle pattern as BillAll_Tapped for the earnings section, where earningsDetail and
        /// withdrawDetail are the panels that exclude each other.
        /// </summary>
        private void Earnings_Tapped(object sender, EventArgs e)
        {
            if (earningsDetail.IsVisible)
            {
                earningsDetail.IsVisible = false;
                earnings.HeightRequest = earningsView.HeightRequest;
            }
            else
            {
                EarningsPage page = new EarningsPage();
                withdraw_content.BindingContext = page.BindingContext;
                Task.Delay(200).ContinueWith((t) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        withdraw_content.Content = page.Content;
                        withdraw_content.IsVisible = true;
                        earningsDetail.IsVisible = true;
                        withdrawDetail.IsVisible = false;
                        earnings.HeightRequest = earningsDetail.HeightRequest + earningsView.HeightRequest;
                    });
                });
            }
        }

        /// <summary>
        /// Only toggles quanDetail's visibility and height; unlike quanlist_Tapped it never loads
        /// content into quan_content.
        /// </summary>
        private void Coupon_Tapped(object sender, EventArgs e)
        {
            if (quanDetail.IsVisible)
            {
                quanDetail.IsVisible = false;
                quan.HeightRequest = quanView.HeightRequest;
            }
            else
            {
                quanDetail.IsVisible = true;
                quan.HeightRequest = quanDetail.HeightRequest + quanView.HeightRequest;
            }          
        }

        private void Money_Tapped(object sender, EventArgs e)
        {
            moneyDetail.IsVisible = false;
            money.HeightRequest = moneyView.HeightRequest;
        }

        /// <summary>
        /// Unlike the other loaders, the top-up content is attached synchronously, and iniPage is
        /// called only after its content and binding context are in place.
        /// </summary>
        private void BtnCharge_Clicked(object sender, EventArgs e)
        {
            if (moneyDetail.IsVisible)
            {
                moneyDetail.IsVisible = false;
                money.HeightRequest = moneyView.HeightRequest;
            }
            else
            {
                TopUpPage page = new TopUpPage();
                topup_content.Content = page.Content;
                topup_content.BindingContext = page.BindingContext;
                topup_content.IsVisible = true;
                page.iniPage();

                moneyDetail.IsVisible = true;
                earningsListDetail.IsVisible = false;
                refundDetail.IsVisible = false;
                // moneyDetail is now the only open money panel, so the section height counts its
                // height alone plus the header.
                money.HeightRequest = moneyDetail.HeightRequest + moneyView.HeightRequest;
            }
        }

        private void Refund_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new RefundPage());
        }

        private void Quan_Tapped(object sender, EventArgs e)
        {
            quanDetail.IsVisible = false;
            quan.HeightRequest = quanView.HeightRequest;
        }

        /// <summary>
        /// Toggles quanDetail; when opening, it first fills quan_content from a new CouponPage,
        /// using the same deferred main-thread update as the other loaders.
        /// </summary>
        private void quanlist_Tapped(object sender, EventArgs e)
        {
            if (quanDetail.IsVisible)
            {
                quanDetail.IsVisible = false;
                quan.HeightRequest = quanView.HeightRequest;
            }
            else
            {
                Views.CouponPage page = new Views.CouponPage();
                quan_content.BindingContext = page.BindingContext;
                Task.Delay(200).ContinueWith((t) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        quan_content.Content = page.Content;
                        quan_content.IsVisible = true;
                        quanDetail.IsVisible = true;
                        quan.HeightRequest = quanDetail.HeightRequest + quanView.HeightRequest;
                    });
                });
            }            
        }

        private void DetailOff_Tapped(object sender, EventArgs e)
        {
            earningsListDetail.IsVisible = false;
            money.HeightRequest = moneyView.HeightRequest;
        }

        /// <summary>
        /// Opens the refund panel and closes both other money panels, or collapses the section back
        /// to its header height if the panel is already open.
        /// </summary>
        private void Refund_Tapped(object sender, EventArgs e)
        {
            if (refundDetail.IsVisible)
            {
                refundDetail.IsVisible = false;
                money.HeightRequest = moneyView.HeightRequest;
            }
            else
            {
                refundDetail.IsVisible = true;
                earningsListDetail.IsVisible = false;
                moneyDetail.IsVisible = false;
                money.HeightRequest = refundDetail.HeightRequest + moneyView.HeightRequest;
            }
        }

        private void RefundOff_Tapped(object sender, EventArgs e)
        {
            refundDetail.IsVisible = false;
            money.HeightRequest = moneyView.HeightRequest;
        }
	
        /// <summary>
        /// Mirrors Refund_Tapped for the earnings section: opening withdrawDetail hides
        /// earningsDetail and sizes the section to withdrawDetail plus the header.
        /// </summary>
        private void btnWithdraw_Clicked(object sender, EventArgs e)
        {
            if (withdrawDetail.IsVisible)
            {
                withdrawDetail.IsVisible = false;
                earnings.HeightRequest = earningsView.HeightRequest;
            }
            else
            {
                withdrawDetail.IsVisible = true;
                earningsDetail.IsVisible = false;
                earnings.HeightRequest = withdrawDetail.HeightRequest + earningsView.HeightRequest;
            }
        }

        private void WithdrawOff_Tapped(object sender, EventArgs e)
        {
            withdrawDetail.IsVisible = false;
            earnings.HeightRequest = earningsView.HeightRequest;
        }

        /// <summary>
        /// Both window buttons pass this page to the platform service resolved through
        /// DependencyService, together with the same title string and flags.
        /// </summary>
        private void BtnClose(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Close("我的设置", this, true, false);
        }

        private void BtnMin(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Mini("我的设置", this, true, false);
        }
    }
}
