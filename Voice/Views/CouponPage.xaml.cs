/*
 * Shows a coupon list backed by a CouponViewModel, which the constructor creates, binds and asks
 * for a first fetch. Each time the page appears, it hands itself to the view model and reports the
 * visit through the platform tools service. It reports the end of the visit when it disappears.
 * Scrolling to the last item runs the same fetch command again while HaveMoreList is true.
 */
using System;
using System.Collections.Generic;
using Voice.ViewModels;
using Xamarin.Forms;

namespace Voice.Views
{
    public partial class CouponPage : ContentPage
    {
        CouponViewModel _viewModel;

        public CouponPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);

            BindingContext = _viewModel = new CouponViewModel();
            // The first load runs at construction, before OnAppearing sets the view model's page
            // reference.
            _viewModel.GetCouponCommand.Execute(null);
        }

        public void TopBarBack(object sender, EventArgs e)
        {
           this.Navigation.PopAsync();
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();

            _viewModel.page = this;

            // Any exception from tracking is discarded, so appearing still completes.
            try{
                Dictionary<string, string> map = new Dictionary<string, string>();
                map.Add("page", "coupon");
                DependencyService.Get<ICommonTools>().UmengTrack("pay", map);
                DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
            }catch(Exception){
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }

        //专属于此页的参数
        public bool HaveMoreList { get; set; } = true;



        //下滑出现加载更多
        private void lwCoupons_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            System.Collections.IList _list = this.lwCoupons.ItemsSource as System.Collections.IList;

            //是否显示加载更多
			if ((HaveMoreList == true) && (e.ItemIndex == _list.Count - 1))
            {
				// With 20 items, showing index 19 (Count - 1) requests the next batch.
				_viewModel.GetCouponCommand.Execute(null);
            }
        }

    }
}
