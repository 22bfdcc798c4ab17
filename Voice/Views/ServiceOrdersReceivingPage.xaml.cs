/*
 * Xamarin.Forms page that binds its view to one OrderCenterViewModel, reloads that model's bills
 * each time it appears, pairs Umeng page-start and page-end calls with its visibility, and pushes
 * a details page when an order is tapped.
 */
using System;
using Voice.ViewModels;
using Voice.Models;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugins.Toast;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using NavigationPage = Xamarin.Forms.NavigationPage;


namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServiceOrdersReceivingPage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and set as the BindingContext, so each reload updates
        /// the same bound instance.
        /// </summary>
        OrderCenterViewModel viewModel;
        public ServiceOrdersReceivingPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);
            // Set bindings
            BindingContext = viewModel = new OrderCenterViewModel();
        }
        #region 返回上一页
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        #endregion

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, including a return from the details page, so the bills are
            // fetched again each time.
            viewModel.LoadGodBillsCommand.Execute(null);

            // Umeng pageStart统计
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Umeng pageEnd统计
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }

        #region 跳转项目详情
        private void order_Tapped(object sender, EventArgs e)
        {
            // The details page gets no argument, so the tapped item is not passed to it.
            Navigation.PushAsync(new ServiceOrdersDetailsPage());
        }
        #endregion

        private void LwMyGodBills_ItemAppearing(object sender, ItemVisibilityEventArgs e) { }
    }
}
