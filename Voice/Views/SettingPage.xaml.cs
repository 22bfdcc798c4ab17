/*
 * Shows whether an identity card is bound and how large the cache is, and routes taps to other
 * settings pages. Each time the page appears, it runs the view model's fetch command and
 * re-subscribes to UserService's "getbasebind" message, which updates the binding label and the
 * stored name and card. It also reads the cache size through DependencyService and starts Umeng
 * page tracking, which OnDisappearing ends. Logout pops pages before calling UserService.Logout.
 */
using System;
using System.Collections.Generic;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingPage : ContentPage
    {
        private EditInfoItemViewModel viewModel;
        /// <summary>
        /// Set to 1 when the last "getbasebind" message reported a bound card, otherwise 0; it
        /// stays 0 until a message arrives.
        /// </summary>
        private int isBindId;
        public string idname;
        public string idcard;
        public SettingPage()
        {
            this.idname = "";
            this.idcard = "";
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new EditInfoItemViewModel();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.EditGetWxCommand.Execute(null);
            // Unsubscribing first keeps repeated appearances from stacking duplicate handlers for
            // the same message.
            MessagingCenter.Unsubscribe<UserService, Models.UserBaseData>(this, "getbasebind");
            MessagingCenter.Subscribe<UserService, Models.UserBaseData>(this, "getbasebind", (sender, arg) =>
            {
                // A null message leaves the label and the stored fields unchanged.
                if (arg != null)
                {
                    if (arg.isbindcard == 1)
                    {
                        lbIdcard.Text = "已绑定";
                        isBindId = 1;
                        idname = arg.identityname;
                        idcard = arg.identitycard;
                    }
                    else
                    {
                        // idname and idcard keep any earlier values in this branch.
                        lbIdcard.Text = "未绑定";
                        isBindId = 0;
                    }
                }
            });

            // This is refreshed on every appearance, so the label reflects cache changes made
            // while other pages were shown.
            LbCacheSize.Text = DependencyService.Get<ICacheUtil>().getTotalCacheSize();

            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Uses the same type-name key as UmengOnPageStart so the start and end calls pair up.
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        private void BindAccount_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new BindAccountPage());
        }
        private async void BindID_Tapped(object sender, EventArgs e)
        {
            if (isBindId == 0)
            {
                await Navigation.PushAsync(new IDAuthSavePage());
            }
            else
            {
                await Navigation.PushAsync(new IDAuthSavePage());
            }
        }
        private void Password_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new PasswordChangePage());
        }
        private void Logout_Tapped(object sender, EventArgs e)
        {
            IReadOnlyList<Xamarin.Forms.Page> tmplist = Navigation.NavigationStack;
            // Calls PopAsync once per stack entry without awaiting, then logs out.
            for (int i = 0; i < tmplist.Count; i++)
            {
                Navigation.PopAsync();
            }
            UserService.Logout(true, true, true);
        }
        private void MsgAlert_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SetMessagePage());
        }
        private void Blacklist_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SetBlacklistPage());
        }
        private void SetPrivacyPage(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SetPrivacyPage());
        }
        private void ClearCache(object sender, EventArgs e)
        {
            DependencyService.Get<ICacheUtil>().ClearCache();
            // The size is read again after clearing so the label shows what remains.
            LbCacheSize.Text = DependencyService.Get<ICacheUtil>().getTotalCacheSize();
        }
        private void AdolescentModel_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new AdolescentModelPage());
        }
    }
}
