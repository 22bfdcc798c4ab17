/*
 * Shows and saves per-user app settings for a desktop client. On appearing, the page fills its
 * checkboxes from the local settings table and shows the local version. It also runs the view
 * model's command and listens for the "getbase_bindaccount" message to record card-binding state.
 * It stops listening on disappearing. Saving writes the checkboxes back to the settings table, the
 * static Settings and the login-state record, then applies auto-start.
 */
using System;
using Plugin.InputKit.Shared.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Plugin.Media;
using Plugin.Media.Abstractions;

using FFImageLoading.Forms;
using FFImageLoading.Work;
using FFImageLoading.Transformations;
using System.Net.Sockets;

using PanCardView;


using Xamarin.Forms.ImagePicker;



using Color = Xamarin.Forms.Color;

using Environment = System.Environment;
using Voice.Models;
using Voice.Helpers;
using Voice.Services;
using Voice.ViewModels;

using Plugin.Geolocator.Abstractions;
using Plugin.Geolocator;
using Xam.Plugin.TabView;
using Acr.UserDialogs;
using DLToolkit.Forms.Controls;
using Microsoft.AspNetCore.SignalR.Client;
using Xamarin.Forms.PlatformConfiguration;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class SettingPage : ContentPage
    {
        EditInfoItemViewModel viewModel;
        /// <summary>
        /// Becomes 1 only when a received message reports isbindcard == 1, otherwise 0, and stays 0
        /// until a message arrives.
        /// </summary>
        int isBindId = 0;

        public string idname = "";
        public string idcard = "";
        VerInfoRemote VerInfoRemote_;
        SqlDB sql = new SqlDB();
        #region ==方法==
        #region//构造函数
        public SettingPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new EditInfoItemViewModel();

        }
        #endregion

        protected override void OnAppearing()
        {
            base.OnAppearing();
            //读取数据库的设置
            var settingtable = sql.GetSettingTable(sql.GetUserInfo().user_id);
            // If the user has no settings row, the checkboxes keep the values they were created
            // with.
            if (settingtable != null)
            {
                IsAutoLoginApp.IsChecked = settingtable.IsAutoLoginApp;
                IsAutoStartUpApp.IsChecked = settingtable.IsAutoStartUpApp;
                IsCloseMainPage.IsChecked = settingtable.IsCloseMainPage;
                IsNewMessageSoundWarn.IsChecked = settingtable.IsNewMessageSoundWarn;
                IsOrderPush.IsChecked = settingtable.IsOrderPush;
            }

            //获取本地版本号
            try
            {
                VerInfoRemote_ = DependencyService.Get<IWPF>().GetLocalVersion();
                // Only the text before the first '|' is shown. Any exception, such as a null
                // service or version object, is ignored and the label keeps its old text.
                VersionId.Text = VerInfoRemote_.NewVerCode.Split('|')[0];
            }
            catch { }
           

            //获取认证信息
            viewModel.EditGetWxCommand.Execute(null);

            //获取是否正在绑定银行卡
            MessagingCenter.Unsubscribe<UserService, Models.UserBaseData>(this, "getbase_bindaccount");
            // Unsubscribing first keeps a second appearance from registering the handler twice.
            MessagingCenter.Subscribe<UserService, Models.UserBaseData>(this, "getbase_bindaccount", (sender, arg) =>
            {
                // A null message leaves the binding state and the stored identity values as they
                // were.
                if (arg != null)
                {
                    if (arg.isbindcard == 1)
                    {
                        isBindId = 1;
                        idname = arg.identityname;
                        idcard = arg.identitycard;
                    }
                    else
                    {
                        isBindId = 0;
                    }
                }

            });

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Pairs with the subscription in OnAppearing, so the page gets no messages while
            // hidden.
            MessagingCenter.Unsubscribe<UserService, Models.UserBaseData>(this, "getbase_bindaccount");

        }

        #endregion


        public void TopBarBack(object sender, EventArgs e)
        {

            Navigation.PopAsync();
        }

        private void BtnClose(Object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Close("我的设置", this, true, false);
        }

        private void BtnMin(Object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Mini("我的设置", this, true, false);
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            SettingTable s = new SettingTable();
            s.IsAutoLoginApp = IsAutoLoginApp.IsChecked;
            s.IsAutoStartUpApp = IsAutoStartUpApp.IsChecked;
            s.IsCloseMainPage = IsCloseMainPage.IsChecked;
            // The chained assignment puts the checkbox value both in the row and in the static
            // setting, so the two always match after saving.
            Settings.WPFChatMessagePrompting = s.IsNewMessageSoundWarn = IsNewMessageSoundWarn.IsChecked;
            Settings.WPFOrderMessagePrompting = s.IsOrderPush = IsOrderPush.IsChecked;
            // The row is keyed by the current user's id, the same key OnAppearing reads it by.
            s.ID = sql.GetUserInfo().user_id;
            sql.SetSettingTable(s, sql.GetUserInfo().user_id);


            //修改本地数据库用户登录状态。
            UserInfoDB UserInfo = sql.GetUserInfo();
            // If the user has no login-state record, this step is skipped and only the settings
            // row is saved.
            UserLoginStateRecorde userstate = sql.GetUserLoginStateRecordeTable(c => c.ID == UserInfo.user_id);
            if (userstate != null)
            {
                userstate.IsAutoLoginApp = s.IsAutoLoginApp;
                // Remember-password follows auto-login: turning auto-login off also clears it.
                userstate.IsRememberPwd = s.IsAutoLoginApp ? true : false;
                sql.SetUserLoginStateRecordeTable(userstate, c => c.ID == UserInfo.user_id, true, true);
            }
            //设置win开机自启


            DependencyService.Get<IWPF>().SetAutoRun(IsAutoStartUpApp.IsChecked);
            // No exception handling comes before this, so the popup shows only if every save step
            // ran without throwing.
            Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "保存成功！"));
        }

        private void BtnCheckVersion(object sender, EventArgs e)
        {

            try
            {
                //获取本地版本信息
                VerInfoRemote_ = DependencyService.Get<IWPF>().GetLocalVersion();
                VersionId.Text = VerInfoRemote_.NewVerCode.Split('|')[0];
                //版本号对比
                if (VerInfoRemote_.NewVerCode.Split('|')[0].Trim().Equals(VerInfoRemote_.NewVerCode.Split('|')[1].Trim()))
                {
                    Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "已是最新版本"));
                }
                else
                {
                    // When the two parts differ, the platform service's update check handles the
                    // rest.
                    DependencyService.Get<IWPF>().CheckUpdate(null, false);
                }
            }
            catch
            {

            }

        }
    }
}
