/*
 * Lets a user bind a name and ID card number to their account, or shows an existing binding
 * read-only. On appearing, the page runs the view model's fetch command and subscribes to two
 * UserService messages. "getbasebind" reports the account's current binding, and
 * "setresult_bingid" reports the result of a save. A bound account switches the page to its locked
 * state through CommonMethod. Otherwise the typed name and number are checked locally before
 * EditIdCardCommand sends them.
 */
using System;
using System.Text.RegularExpressions;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BindIDPage : ContentPage
    {
        EditInfoItemViewModel viewModel;

        /// <summary>
        /// Set to 1 when the getbasebind data has isbindcard == 1, otherwise 0; only the
        /// getbasebind handler assigns it.
        /// </summary>
        public int isBind;
        public string idname;
        public string idcard;
        public BindIDPage()
        {
            this.idname = "";
            this.idcard = "";
            InitializeComponent();

            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true);


            BindingContext = viewModel = new EditInfoItemViewModel();
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Starts the fetch; the results arrive through the MessagingCenter handlers registered
            // below, not as a return value.
            this.viewModel.EditGetWxCommand.Execute(null);

            // Unsubscribing before subscribing stops repeated appearances from stacking duplicate
            // handlers that would each rerun the update.
            MessagingCenter.Unsubscribe<UserService, UserBaseData>(this, "getbasebind");
            MessagingCenter.Subscribe<UserService, UserBaseData>(this, "getbasebind", (sender, arg) =>
            {
                if (arg != null)
                {
                    if (arg.isbindcard == 1)
                    {
                        this.isBind = 1;
                        this.idname = arg.identityname;
                        this.idcard = arg.identitycard;

                        // Labels show star-masked values, while the raw name and number stay in
                        // idname/idcard for the entry fields set in CommonMethod.
                        lbName.Text = StringReplaceUtil.userNameReplaceWithStar(this.idname);
                        lbCard.Text = StringReplaceUtil.userNameReplaceWithStar(this.idcard);

                        Settings.HasIdenty = true;
                    }
                    else
                    {
                        this.isBind = 0;
                    }

                    if (this.isBind == 1)
                    {
                        CommonMethod();
                    }
                }
            });

            //绑定
            MessagingCenter.Unsubscribe<UserService, string>(this, "setresult_bingid");
            MessagingCenter.Subscribe<UserService, string>(this, "setresult_bingid", (sender, arg) =>
            {
                if (arg == "success")
                {
                    // After a successful save the masked labels are built from the text the user
                    // typed, because nothing re-fetches the stored values.
                    lbName.Text = StringReplaceUtil.userNameReplaceWithStar(this.lb_Idname.Text);
                    lbCard.Text = StringReplaceUtil.userNameReplaceWithStar(this.lb_Idcard.Text);

                    this.editid.IsVisible = false;
                    this.succeedid.IsVisible = true;
                    this.gogod.IsVisible = true;

                    Settings.HasIdenty = true;
                }
                else
                {
                    // Any reply other than "success" shows the failure popup and leaves the form
                    // editable for another attempt.
                    Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "设置用户身份证失败"));
                    return;
                }
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            //绑定
            MessagingCenter.Unsubscribe<UserService, string>(this, "setresult_bingid");
        }

        /// <summary>
        /// Hides the edit panel, shows the success panel and the continue button, and refreshes
        /// account info through a new CommonViewModel. It then makes both fields read-only and
        /// disables the save button, so a bound identity cannot be resubmitted from this page.
        /// </summary>
        public void CommonMethod()
        {
            this.editid.IsVisible = false;
            this.succeedid.IsVisible = true;
            this.gogod.IsVisible = true;

            CommonViewModel view = new CommonViewModel();
            //账户信息
            view.UserInfoCommand.Execute(null);

            this.lb_Idname.Text = this.idname;
            this.lb_Idname.IsReadOnly = true;
            this.lb_Idcard.Text = this.idcard;
            this.lb_Idcard.IsReadOnly = true;
            this.btn_Save.IsEnabled = false;
            this.btn_Save.Text = "已绑定";
            this.btn_Save.TextColor = Color.FromHex("#141418");
            this.btn_Save.BackgroundColor = Color.FromHex("#e7eaf0");
            this.lbIDType.TextColor = Color.FromHex("#141418");
        }


        private void Btn_Save_Clicked(object sender, EventArgs e)
        {
            // Matches exactly 18 characters: either 18 digits, or 17 digits followed by a digit, X
            // or x; a 15-digit number fails.
            Regex Id18 = new Regex(@"(^\d{18}$)|(^\d{17}(\d|X|x)$)");

            if (string.IsNullOrEmpty(this.lb_Idname.Text))
            {
                Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "请填写姓名"));
                return;
            }
            // A one-character name is rejected with the same prompt as an empty one.
            if (this.lb_Idname.Text != null && this.lb_Idname.Text.Length < 2)
            {
                Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "请填写姓名"));
                return;
            }

            // Trimming applies only to the check; the untrimmed text is what gets assigned to the
            // view model and sent.
            if (Id18.IsMatch((this.lb_Idcard.Text ?? "").Trim()))
            {
                viewModel.idcard = this.lb_Idcard.Text;
                viewModel.idname = this.lb_Idname.Text;
                viewModel.EditIdCardCommand.Execute(null);
            }
            else
            {
                Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "身份证格式错误"));
            }
        }

        private void lb_Idcard_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Dropping focus at 18 characters dismisses the keyboard once a full-length number is
            // typed.
            if (this.lb_Idcard.Text.Length == 18)
            {
                this.lb_Idcard.Unfocus();
            }
        }

        private void BtnClose(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Close("我的设置", this, true, false);
        }

        private void BtnMin(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Mini("我的设置", this, true, false);
        }

        private void GoGod_Clicked(object sender, EventArgs e)
        {
            WPFHelper.InitMain(typeof(MySkillsAddPage)).GetOnAppearing();
        }
    }
}
