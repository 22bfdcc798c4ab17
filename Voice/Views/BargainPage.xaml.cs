/*
 * Shows the bargain share page for one order inside a hybrid web view. Each time the page appears,
 * it asks the view model to create the bargain for the stored order id. It then loads one of two
 * web pages, depending on whether the bargain is new, and listens for a "share" message from that
 * page. The message opens a share popup built from the view model's bargain info and the order id.
 * Page start and end are reported through ICommonTools.
 */
using System;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Extensions;
using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BargainPage : ContentPage
    {
        private BargainViewModel _viewModel;
        /// <summary>
        /// Empty by default; the constructor sets it, and it feeds the create call, the web page
        /// query string and the popup UID.
        /// </summary>
        public String Order_ID = "";
        public BargainPage(String order_id)
        {
            InitializeComponent();
            Order_ID = order_id;
            BindingContext = _viewModel = new BargainViewModel();
            hybridWebView.Uri = "";
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so the create request and the action registration repeat
            // whenever the page comes back.
            BargainCreate();
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }
        //创建砍价单
        async void BargainCreate()
        {
            var bargain = await _viewModel.ExecuteCreateCommand(Order_ID);
            // An is_new of 1 loads the share page with no order id; any other value loads the
            // red-packet page with the id appended, so order A1 gives ?order_id=A1.
            if (bargain.is_new == 1)
            {
                hybridWebView.Source = "https://res.bargainshare.example/app/html5/dubayy/appkykshare.html";
                hybridWebView.RegisterAction(data =>
                {
                    // Trimming lets " share " match too; any other message is ignored.
                    if (data.Trim().Equals("share"))
                    {
                        Share();
                    }
                });
            }
            else
            {
                hybridWebView.Source = "https://res.bargainshare.example/app/html5/dubayy/appredpacket.html?order_id=" + Order_ID;
                hybridWebView.RegisterAction(data =>
                {
                    if (data.Trim().Equals("share"))
                    {
                        Share();
                    }
                });
            }
        }
        async void Share()
        {
            IUserDialogs userDialogs = UserDialogs.Instance;
            userDialogs.ShowLoading(maskType: MaskType.Black);
            // optimum_index is inserted into the title, so a value of 3 makes the title name the
            // 3rd person.
            var title = string.Format("第{0}个领取的人红包最大！还能帮好友砍价！", _viewModel.BargainInfo.optimum_index);
            var content = "点击帮好友砍一刀，还能领取大红包";
            var picPath = "https://www.sharelink.example";
            var dlink = "https://www.sharelink.example";
            var type = ShareFriendHelper.ShareFriendType.BargainPage;
            string Img = "https://res.bargainshare.example/app/Bargain.png";
            Console.WriteLine("----------------------------");
            userDialogs.HideLoading();


            var popup1 = new SharePopPage
            {
                ShareTitle = title,
                ShareContent = content,
                ShareMediaImageUrl = Img,
                ScreenShotPathURL = picPath,
                Dlink = dlink,
                UID = Order_ID,
                ShareType = type
            };
            popup1.ShareResult += (sender1, e1) =>
            {
            };
            // The push is not awaited, so Share returns once the popup is queued.
            this.Navigation.PushPopupAsync(popup1);
        }
        private void TopBarBack(object sender, EventArgs e)
        {
        }
    }
}
