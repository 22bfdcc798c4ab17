/*
 * Shows the account-binding screen. Each time the page appears it runs the view model's user-index
 * command and re-subscribes to messages that mark WeChat or QQ as bound or trigger a refresh. It
 * also reads the stored login from a local SqlDB to show a masked mobile number, and reports page
 * start and end through the ICommonTools dependency service. Tap handlers open the phone-binding
 * page or a confirmation popup, or set a login type of "bind" when the account is not already
 * bound.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugins.Toast;
using Rg.Plugins.Popup.Extensions;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BindAccountPage : ContentPage
    {
        public SqlDB sqldb;
        public UserInfoDB userinfo;
        readonly EditInfoItemViewModel viewModel;

        public BindAccountPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);


            // One instance serves as BindingContext for the XAML bindings and is also read by the
            // tap handlers through its Isset flags.
            BindingContext = viewModel = new EditInfoItemViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            viewModel.GetUserIndexCommand.Execute(null);

            // OnAppearing runs every time the page comes back into view, so unsubscribing first
            // keeps a single handler per message instead of stacking duplicates that would fire
            // repeatedly.
            MessagingCenter.Unsubscribe<EditInfoItemViewModel, int>(this, "issetweixin");
            MessagingCenter.Subscribe<EditInfoItemViewModel, int>(this, "issetweixin", (sender, arg) =>
            {
                // Only the value 1 changes the label; any other value leaves the earlier text
                // unchanged.
                if (arg == 1)
                {
                    lbWeixin.Text = "已绑定";
                }
            });

            MessagingCenter.Unsubscribe<EditInfoItemViewModel, int>(this, "issetqq");
            MessagingCenter.Subscribe<EditInfoItemViewModel, int>(this, "issetqq", (sender, arg) =>
            {
                if (arg == 1)
                {
                    lbQQ.Text = "已绑定";
                }
            });

            //暂时废弃不用
            MessagingCenter.Unsubscribe<UserService, UserBaseData>(this, "getbasebind");
            MessagingCenter.Subscribe<UserService, UserBaseData>(this, "getbasebind", (sender, arg) =>
            {
            });

            MessagingCenter.Unsubscribe<BindAccountPage, string>(this, "weixinbind");
            // This handler refreshes whatever the argument is, while the qqbind handler refreshes
            // only on "success" and otherwise shows the argument as a toast.
            MessagingCenter.Subscribe<BindAccountPage, string>(this, "weixinbind", (sender, arg) =>
            {
                viewModel.GetUserIndexCommand.Execute(null);

            });

            MessagingCenter.Unsubscribe<BindAccountPage, string>(this, "qqbind");
            MessagingCenter.Subscribe<BindAccountPage, string>(this, "qqbind", (sender, arg) =>
            {
                if (arg == "success")
                {
                    viewModel.GetUserIndexCommand.Execute(null);
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage(arg);
                }


            });

            sqldb = new SqlDB();
            // userinfo is reassigned only when a login exists, so without one it keeps the value
            // from an earlier appearance, or null the first time.
            if (sqldb.GetUserLogin() != null)
            {
                userinfo = sqldb.GetUserInfo();
            }
            // A user_name that is null or has 9 or fewer characters shows "NOT_BIND" instead of
            // going through the masking helper.
            if (userinfo != null && userinfo.user_name != null && userinfo.user_name.Length > 9)
            {
                lbMobile.Text = StringReplaceUtil.mobileReplaceWithStar(userinfo.user_name);
            }
            else
            {
                lbMobile.Text = "NOT_BIND";
            }

            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The type name string matches the one passed to the start call in OnAppearing.
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }


        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void BindPhone_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new UpdateBindPhonePage());
        }

        private void BindWeixin_Tapped(object sender, EventArgs e)
        {
            // When the flag is 1, the tap does nothing.
            if (viewModel.Isset_Weixin == 1)
                return;
            // Only the setting is recorded here; this handler starts no navigation.
            Settings.WeiXinLoginType = "bind";
        }

        private void BindQQ_Tapped(object sender, EventArgs e)
        {
            if (viewModel.Isset_Qq == 1)
                return;
            Settings.QQLoginType = "bind";
        }

        private void CancelID_Tapped(object sender, EventArgs e)
        {
            // Taps that IsFastClick(400) reports as too rapid are dropped, so repeated taps do not
            // push several popups.
            if (Helper.IsFastClick(400))
                return;

            Navigation.PushPopupAsync(new AlertPopPage("Cancal_Confirm", ""), true); 
        }
    }
}
