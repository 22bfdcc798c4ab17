/*
 * Lets the user edit their nickname. OnAppearing loads the stored user record, fills the entry and
 * keeps the current name in old_nick, and the text-changed handler enables the save button only
 * for new non-blank text. The save handler checks the text, copies it into the nickname field and
 * the view model, then runs the view model's edit command. The result comes back as a
 * "setresult_nick" MessagingCenter message from UserService, whose handler reads that same
 * nickname field to update the record, show a toast and leave the page on success.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ConstrainedExecution;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugins.Toast;
using Plugins.Toast.Abstractions;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditNickNamePage : ContentPage
    {
        EditInfoItemViewModel viewModel;
        private UserInfoDB udb;
        private string nickname;
        public EditNickNamePage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            // The binding context and viewModel are one instance, so the nickname set on viewModel
            // before running the command is what the command sees.
            BindingContext = viewModel = new EditInfoItemViewModel();

            nickname = "";
            // The block-word setting feeds the library, and the library feeds the checker used
            // when saving.
            library = new WordsLibrary(Settings.BlockWord);
            check = new ContentCheck(library);

            
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            SqlDB sqlDB = new SqlDB();
            udb = sqlDB.GetUserInfo();
            lb_NickName.Text = udb.nick_name;
            old_nick = udb.nick_name;
            // Unsubscribing first stops repeated appearances from stacking handlers, which would
            // show duplicate toasts and pop the page more than once.
            MessagingCenter.Unsubscribe<UserService, string>(this, "setresult_nick");
            MessagingCenter.Subscribe<UserService, string>(this, "setresult_nick", (sender, arg) =>
            {
                if (arg == "success")
                {
                    // nickname still holds the text captured just before the command ran, so the
                    // label and the cached record get the submitted value.
                    lb_NickName.Text = nickname;
                    udb.nick_name = nickname;
                    CrossToastPopUp.Current.ShowToastMessage("昵称保存成功");
                    Navigation.PopAsync();
                }
                else if (arg == "exists")
                {
                    CrossToastPopUp.Current.ShowToastMessage("昵称已存在， 请修改");
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("昵称保存失败");
                }
            });
            // Paired with the page-end call in OnDisappearing, both keyed by the page's type name.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        //页面返回
        public void TopBarBack(Object sender, EventArgs e)
        {

            Navigation.PopAsync();
        }

        private void remClicked(object sender, EventArgs e)
        {
            // Clearing the text raises TextChanged, which disables the save button.
            lb_NickName.Text = null;
        }

        private void MoreButton_Clicked(object sender, EventArgs e)
        {
            // A click that Helper.IsFastClick(400) reports as too soon after the last one is
            // dropped.
            if (Helper.IsFastClick(400))
                return;

            if (lb_NickName.Text == null || lb_NickName.Text.Length == 0)
            {
                CrossToastPopUp.Current.ShowToastMessage("请填写昵称");
                return;
            }

            // The length counts untrimmed text, so "Tom" passes but a nine-character name is
            // rejected.
            if (lb_NickName.Text.Length > 8)
            {
                CrossToastPopUp.Current.ShowToastMessage("昵称长度应为1~8位");
                return;
            }

            List<string> contents = check.FindSensitiveWords(lb_NickName.Text.Trim());

            if (contents != null && contents.Count > 0)
            {
                CrossToastPopUp.Current.ShowToastMessage("包含非法字符");
                return;
            }
            // The untrimmed text is stored, though only the trimmed text was checked for sensitive
            // words.
            nickname = lb_NickName.Text;
            viewModel.nickname = lb_NickName.Text;
            viewModel.EditNickNameCommand.Execute(null);
        }

        public WordsLibrary library;
        public ContentCheck check;
        private string old_nick;
        private void lb_NickName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // With old_nick "Tom", typing "Tom " trims to "Tom" and keeps the button disabled,
            // while "Tim" enables it.
            if (lb_NickName.Text != null && lb_NickName.Text.Trim().Length > 0 && old_nick != lb_NickName.Text.Trim())
                moreButton.IsEnabled = true;
            else
                moreButton.IsEnabled = false;
        }
    }
}
