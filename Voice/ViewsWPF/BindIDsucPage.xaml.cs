/*
 * Shows the bound identity name and ID card number in masked form once an ID card has been bound.
 * Each time the page appears, it runs the view model's ID card command, removes the earlier
 * "绑定身份证" page from the navigation stack, and listens for the "getbase_bindidsuc" message from
 * UserService to fill two labels. It stops listening when the page disappears.
 */
using System;
using System.Linq;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    /// <summary>
    /// 绑定身份证页面成功页面后台代码
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BindIDsucPage : ContentPage
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public BindIDsucPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            // The view model is kept in a field so OnAppearing can run its command.
            BindingContext = viewModel = new EditInfoItemViewModel();
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private EditInfoItemViewModel viewModel;

        protected override void OnAppearing()
        {

            base.OnAppearing();
            viewModel.EditGetIdCardCommand.Execute(null);
            // Only the first page with this title is removed, so going back skips it; if none
            // matches, the stack is unchanged.
            var item = Navigation.NavigationStack.FirstOrDefault(p => p.Title == "绑定身份证");
            if (item != null)
            {
                Navigation.RemovePage(item);
            }
            // Unsubscribing first keeps a second handler from being added when the page appears
            // again.
            MessagingCenter.Unsubscribe<UserService, Voice.Models.UserBaseData>(this, "getbase_bindidsuc");
            MessagingCenter.Subscribe<UserService, Voice.Models.UserBaseData>(this, "getbase_bindidsuc", (sender, arg) =>
            {
                // A null payload leaves the labels as they were.
                if (arg != null)
                {
                    lb_Idname.Text = StringReplaceUtil.userNameReplaceWithStar(arg.identityname);
                    lb_Idcard.Text = StringReplaceUtil.idCardReplaceWithStar(arg.identitycard);
                }
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // After this, messages no longer update the labels while the page is hidden.
            MessagingCenter.Unsubscribe<UserService, Voice.Models.UserBaseData>(this, "getbase_bindidsuc");
        }


    }
}
