/*
 * Code-behind for a referral page bound to a PullNewUserViewModel. The constructor creates the
 * view model and starts loading statistics and the user list, and scrolling near the bottom
 * requests more users. Exchange and claim actions run view-model commands, and their results come
 * back as integer codes over MessagingCenter, which the page turns into toasts or a confirmation
 * popup. Those subscriptions exist only between OnAppearing and OnDisappearing, which also bracket
 * the page tracking calls.
 */
using Plugins.Toast;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using Voice.Helpers;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PullNewUserPage : ContentPage
    {
        /// <summary>
        /// Kept as a field so the event handlers can run its commands and read UserData.
        /// </summary>
        PullNewUserViewModel viewModel;
        public PullNewUserPage()
        { 
            InitializeComponent();
            BindingContext = viewModel = new PullNewUserViewModel();

            // Both loads run once per page instance, not on every appearance.
            viewModel.LoadUsersStatCommand.Execute(null);
            viewModel.LoadUsersCommand.Execute(null);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Removing first keeps a second OnAppearing from adding a duplicate handler that would
            // show each result twice.
            MessagingCenter.Unsubscribe<PullNewUserViewModel, int>(this, "ExChanegMoney");
            MessagingCenter.Subscribe<PullNewUserViewModel, int>(this, "ExChanegMoney", (sender, arg) =>
            {
                // The message may arrive off the UI thread, so the toast and popup work is moved
                // to the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Code 1 opens a confirmation popup; -7, -8, -9 and -1 each get a fixed toast,
                    // and any other code gets the generic failure text with the code appended,
                    // e.g. -3 shows it ending in "(-3)".
                    switch (arg)
                    {
                        case 1:
                            Dictionary<string, string> disAlert = new Dictionary<string, string>();

                            disAlert.Add("Title", "恭喜您兑换成功");
                            disAlert.Add("Message", "24小时内到账,可在我的钱包中查收");

                            Navigation.PushPopupAsync(new AlertPopPage("GET_CONFIRM", disAlert));
                            break;
                        case -7:
                            CrossToastPopUp.Current.ShowToastMessage("手慢啦!今日奖池已抢光,请明日再试");
                            break;
                        case -8:
                            CrossToastPopUp.Current.ShowToastMessage("可兑换金额需要大于20元");
                            break;
                        case -9:
                            CrossToastPopUp.Current.ShowToastMessage("每天最多可以兑换1次,请明日再来");
                            break;
                        case -1:
                            CrossToastPopUp.Current.ShowToastMessage("兑换失败,请重新尝试");
                            break;   
                        default:
                            CrossToastPopUp.Current.ShowToastMessage("兑换失败,请重新尝试(" + arg.ToString() + ")");
                            break;
                    }
                });
            });

            MessagingCenter.Unsubscribe<PullNewUserViewModel, int>(this, "ReceiveMoney");
            MessagingCenter.Subscribe<PullNewUserViewModel, int>(this, "ReceiveMoney", (sender, arg) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Only 1 counts as success; every other value shows the failure toast.
                    if (arg == 1)
                    {
                        CrossToastPopUp.Current.ShowToastMessage("领取成功");
                    }
                    else
                    {
                        CrossToastPopUp.Current.ShowToastMessage("领取失败，请重新尝试");
                    }
                });
            });

            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Dropping both subscriptions here means results sent while the page is hidden are not
            // shown.
            MessagingCenter.Unsubscribe<PullNewUserViewModel, int>(this, "ExChanegMoney");
            MessagingCenter.Unsubscribe<PullNewUserViewModel, int>(this, "ReceiveMoney");

            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }

        private async void Share_Tapped(object sender, EventArgs e)
        {
            var dialog = UserDialogs.Instance;
            // The loading mask is hidden again before the share popup is pushed.
            dialog.ShowLoading(null, MaskType.Black);

            MainTabbedPage.ShowFloatButton(false);
            var screenShotFilePathURL = "https://www.share-site.example";
            MainTabbedPage.ShowFloatButton(true);
            var dShareLink = "https://www.share-site.example";

            var strShareTitle = "[有人@我]一个人游戏太无聊？百变声线小姐姐陪你玩游戏！";
            var strShareContent = "高颜值小哥哥小姐姐等你一起来玩。注册就送160元现金红包";

            var shareType = ShareFriendHelper.ShareFriendType.PullNewUserPage;
            var strShareMediaImageUrl = ShareFriendHelper.GetShareMediaImageUrl(ShareFriendHelper.ShareFriendType.PullNewUserPage);
            dialog.HideLoading();

            SharePopPage sharePopPage = new SharePopPage
            {
                ShareTitle = strShareTitle,
                ShareContent = strShareContent,

                ShareMediaImageUrl = strShareMediaImageUrl,

                ScreenShotPathURL = screenShotFilePathURL,
                Dlink = dShareLink,

                UID = viewModel.UserData.user_id.ToString(),
                ShareType = shareType
            };

            Navigation.PushPopupAsync(sharePopPage);
        }

        private void Regulation_Tapped(object sender, EventArgs e)
        {
            // Taps for which Helper.IsFastClick(800) reports true are ignored, which blocks
            // repeated opens from quick double taps.
            if (Helper.IsFastClick(800)){ return; }
            Navigation.PushModalAsync(new PulltheNewRegulationPage());
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(800)){ return; }
            // Buttons without a CommandParameter do nothing; the parameter is passed unchanged to
            // the claim command.
            if (((Button)sender).CommandParameter == null){ return; }
            viewModel.ReceivePromotionCommand.Execute(((Button)sender).CommandParameter);
        }

        private void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            var contentSizeForScroll = sender as ScrollView;
            // ContentSize.Height minus Height is the largest scroll offset. With content 2000 and
            // view 800, the limit is 1200, so any ScrollY of 1190 or more loads another page. This
            // check can fire on several scroll events while the view stays near the bottom.
            if (contentSizeForScroll.ContentSize.Height - contentSizeForScroll.Height <= e.ScrollY + 10)
            {
                viewModel.LoadUsersCommand.Execute(null);
            }
        }

        private void ExChange_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(800)){ return; }
            // Its result code comes back through the ExChanegMoney message that OnAppearing
            // handles.
            viewModel.ExchangeUserMoneyCommand.Execute(null);
        }
    }
}
