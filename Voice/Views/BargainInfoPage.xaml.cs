/*
 * Shows a web page tied to an order. Each time the page appears, it runs the view model's coupon
 * command for that order, then points the hybrid web view at a promo page whose query carries the
 * order id and the stored user name. Page start and end are reported through the ICommonTools
 * service.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;


using Voice.Controls;
using Voice.Models;
using Voice.ViewModels;
using Voice.Services;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BargainInfoPage : ContentPage
    {
		private BargainViewModel _viewModel;
		public string Order_ID="";
		public BargainInfoPage (string order_id)
		{
			InitializeComponent ();
			Order_ID= order_id;
			BindingContext = _viewModel = new BargainViewModel();
			// The web view starts blank; Bargain sets the real address as Source once the coupon
			// command finishes.
			hybridWebView.Uri="";
		}
		protected override void OnAppearing()
        {
            base.OnAppearing();
			// This call is not awaited, so OnAppearing returns before the web view is set, and the
			// fetch runs again on every appearance.
			Bargain();
			DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
		}
		protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
		}

		private void TopBarBack(object sender, EventArgs e)
		{
        }
         private async void Bargain()
        {
			// ConfigureAwait(true) resumes on the captured context, so the web view below is
			// updated on the UI thread.
			await _viewModel.ExecuteGetCouponCommand(Order_ID).ConfigureAwait(true);
            // uid stays empty when no user record or only an empty name is stored, so the mobile
            // parameter is sent blank.
            string uid="";

             SqlDB DB = new SqlDB();
            UserInfoDB item = DB.GetUserInfo();
            if(item!=null)
            {
                if(item.user_name!=null&&item.user_name.Length>=1)
                {
                    uid = item.user_name;
                }
            }
			hybridWebView.Source = "https://res.bargain-host.example/app/html5/promo/appredpacketN.html?order_id="+Order_ID+"&mobile="+uid;

        }
	}
}
