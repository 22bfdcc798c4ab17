/*
 * Shows which phone number, WeChat account and QQ account are linked to the signed-in user. Each
 * time the page appears it runs the view model's EditGetWxCommand and subscribes to three
 * MessagingCenter messages. It unsubscribes from them again when it disappears. The WeChat and QQ
 * labels are filled when a UserService sends "getbase_bindaccount". The phone label is read from
 * the local SqlDB.
 */
using System;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Voice.ViewsWPF;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.Helpers;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BindAccountPage : ContentPage
    {
        public SqlDB sqldb;
        /// <summary>
        /// Not cleared between appearances, so a value from an earlier visit stays if no login is
        /// found later.
        /// </summary>
        public UserInfoDB userinfo;
        EditInfoItemViewModel viewModel;

        public BindAccountPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            // The same instance serves as the binding context and as the source of the commands
            // run below.
            BindingContext = viewModel = new EditInfoItemViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();


            viewModel.EditGetWxCommand.Execute(null);

            // Removing the subscription before adding it keeps repeated appearances from
            // registering the handler twice, which would run it once per registration.
            MessagingCenter.Unsubscribe<UserService, UserBaseData>(this, "getbase_bindaccount");
            MessagingCenter.Subscribe<UserService, UserBaseData>(this, "getbase_bindaccount", (sender, arg) => {
                if (arg != null)
                {
                    // A WeChat nickname counts as linked when it is non-empty;
                    // null or empty shows "未绑定". QQ accepts any non-empty nickname.
                    lbWeixin.Text = (arg.wx_nick_name != null && arg.wx_nick_name.Length >= 1) ? arg.wx_nick_name : "未绑定";
                    lbQQ.Text = (arg.qq_nick_name != null && arg.qq_nick_name.Length >= 1) ? arg.qq_nick_name : "未绑定";
                }
            });

            MessagingCenter.Unsubscribe<BindAccountPage, string>(this, "weixinbind");
            // Only messages sent with BindAccountPage as the sender type reach this handler; the
            // payload is ignored.
            MessagingCenter.Subscribe<BindAccountPage, string>(this, "weixinbind", (sender, arg) => {
                viewModel.EditGetWxCommand.Execute(null);
            });

            MessagingCenter.Unsubscribe<BindAccountPage, string>(this, "qqbind");
            MessagingCenter.Subscribe<BindAccountPage, string>(this, "qqbind", async (sender, arg) => {
                // Only "success" shows the "绑定成功" popup; it also triggers
                // a refresh of the linked names.
                if (arg == "success")
                {
                    viewModel.EditGetWxCommand.Execute(null);
                    await Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "绑定成功"));
                }
                else
                {
                    viewModel.EditGetWxCommand.Execute(null);
                }
            });


            // A new SqlDB is created on every appearance.
            sqldb = new SqlDB();
            if (sqldb.GetUserLogin() != null)
            {
                userinfo = sqldb.GetUserInfo();
            }

            // More than 9 characters is required: an 11-digit number is masked, while a shorter or
            // missing name shows "NOT_BIND".
            if (userinfo != null && userinfo.user_name != null && userinfo.user_name.Length > 9)
            {
                lbMobile.Text = StringReplaceUtil.mobileReplaceWithStar(userinfo.user_name);
            }
            else
            {
                lbMobile.Text = "NOT_BIND";
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Without these calls, messages arriving while the page is hidden would still update
            // its labels.
            MessagingCenter.Unsubscribe<UserService, UserBaseData>(this, "getbase_bindaccount");
            MessagingCenter.Unsubscribe<BindAccountPage, string>(this, "weixinbind");
            MessagingCenter.Unsubscribe<BindAccountPage, string>(this, "qqbind");
        }

        //返回
        public void TopBarBack(Object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void BindPhone_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new UpdateBindPhonePage());
        }

        private void BindWeixin_Tapped(object sender, EventArgs e)
        {
            // Only sets the login-type flag; nothing else in this handler starts the WeChat flow.
            Settings.WeiXinLoginType = "bind";
        }

        private void BindQQ_Tapped(object sender, EventArgs e)
        {
            Settings.QQLoginType = "bind";
        }
    }
}
