/*
 * Shows a visitor list bound to a FootprintViewModel, whose commands do the loading and deleting.
 * Each appearance runs a load, re-registers the "delres" message handler that reports the delete
 * result as a toast, and starts page tracking, which OnDisappearing ends. Reaching the last row
 * asks for more, and tapping a user opens that user's detail page.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections;
using Refractored.XamForms.PullToRefresh;
using Voice.ViewModels;
using Plugins.Toast;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class VisitPage : ContentPage
    {

        FootprintViewModel _viewModel;
		public VisitPage()
		{
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            // One instance serves as both field and binding context, so commands run against the
            // data the list shows.
            BindingContext = _viewModel = new FootprintViewModel();
            
            

        }
		//标题栏返回
		public void TopBarBack(object sender, EventArgs e)
		{
			Navigation.PopAsync();
		}

        public bool HaveMoreList { get; set; } = true;

        protected override void OnAppearing()
        {
            base.OnAppearing();
			_viewModel.GetVisitorCommand.Execute(null);
			// Dropping the old handler first keeps repeated appearances from stacking handlers and
			// showing one toast per stacked copy.
			MessagingCenter.Unsubscribe<VisitPage, string>(this, "delres");
			MessagingCenter.Subscribe<VisitPage, string>(this, "delres", (sender, arg) => {
				if (arg == "success")
				{
					CrossToastPopUp.Current.ShowToastMessage("已清除当前历史");
				}
				else
					CrossToastPopUp.Current.ShowToastMessage("设置技能提交失败");
				
			});
			DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());


		}

        protected override void OnDisappearing()
        {
            
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());

        }



        //滑动刷新------------
        private void LwVisitors_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var items = lwVisitors.ItemsSource as IList;

            // With 20 items, index 19 triggers a fetch; an ItemsSource that is not an IList never
            // does.
            if (HaveMoreList && items != null && e.ItemIndex == items.Count - 1)
            {
                _viewModel.GetVisitorCommand.Execute(null);
            }
        }

      

        

        //点击进入用户的详情页面
        private void AboutMe_Tapped(object sender, EventArgs e)
        {
            // A null parameter converts to 0, and non-numeric text throws.
            int userId = Convert.ToInt32(((TappedEventArgs)e).Parameter);
            Navigation.PushAsync(new AboutMePage(userId));
        }

        private void lwVisitors_ItemTapped(object sender, ItemTappedEventArgs e)
        {

        }

		private void moreButton_Clicked(object sender, EventArgs e)
		{
			_viewModel.DelVisitorCommand.Execute(null);
		}
	}
}
