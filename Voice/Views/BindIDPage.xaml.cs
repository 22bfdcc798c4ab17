/*
 * Lets the user enter a name and ID card number and save them, or view them masked and read-only
 * when already bound. OnAppearing sets up the form and subscribes to the "setresult_bingid"
 * message from UserService, and OnDisappearing unsubscribes. The save button checks the input and
 * then runs the view model's EditIdCardCommand. The result comes back later through that message:
 * on success the page refreshes the user info and is replaced by BindIDsucPage, and on failure it
 * shows an alert.
 */
using System;
using Plugins.Toast;
using System.Text.RegularExpressions;
using Acr.UserDialogs;
using Voice.Helpers;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BindIDPage : ContentPage
    {
        private EditInfoItemViewModel viewModel;
        /// <summary>
        /// Read in OnAppearing: a value of 1 shows idname and idcard masked and read-only, and
        /// blocks saving.
        /// </summary>
        public int isBind;
        public string idname = "";
        public string idcard = "";
        public string returnpage = "";
        public BindIDPage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);
            this.BindingContext = this.viewModel = new EditInfoItemViewModel();
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();


            if (isBind == 1)
            {
                lb_Idname.Text = StringReplaceUtil.userNameReplaceWithStar(idname);
                lb_Idname.IsReadOnly = true;
                lb_Idcard.Text = StringReplaceUtil.idCardReplaceWithStar(idcard);
                lb_Idcard.IsReadOnly = true;
                btn_Save.IsEnabled = false;
                lbIDType.TextColor = Color.FromHex("#141418");
            }


            var index = this.Navigation.NavigationStack;
           
            // Unsubscribing first keeps repeated appearances from stacking duplicate handlers for
            // the same message.
            MessagingCenter.Unsubscribe<UserService, string>(this, "setresult_bingid");
            MessagingCenter.Subscribe<UserService, string>(this, "setresult_bingid", (sender, arg) =>
            {
                if (arg == "success")
                {
                    CommonViewModel view = new CommonViewModel();
                    view.UserInfoCommand.Execute(null);
                    
                    this.Navigation.PushAsync(new BindIDsucPage());
                    // The page is pushed first and then removed, so going back from the success
                    // page skips this form.
                    this.Navigation.RemovePage(this);

                }
                else
                    DisplayAlert("setresult", "设置用户身份证失败", "confirm");
            });
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The handler is dropped here, so a result that arrives while the page is hidden is
            // ignored.
            MessagingCenter.Unsubscribe<UserService, string>(this, "setresult_bingid");
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }

        private void Btn_Save_Clicked(object sender, EventArgs e)
        {
            // Accepts exactly 18 characters: 18 digits, or 17 digits followed by a digit, X or x.
            Regex reg = new Regex(@"(^\d{18}$)|(^\d{17}(\d|X|x)$)");
            if (lb_Idname.Text == null|| string.IsNullOrEmpty(lb_Idname.Text))
            {
                CrossToastPopUp.Current.ShowToastMessage( "请填写姓名");
                return;
            }
            // A one-character name is rejected, so a name needs at least 2 characters.
            if (lb_Idname.Text != null &&lb_Idname.Text.Length<2)
            {
                CrossToastPopUp.Current.ShowToastMessage("请填写正确姓名");
                return;
            }
                
            if (lb_Idcard.Text!=null&&reg.IsMatch(lb_Idcard.Text.Trim()))
            {
            
                viewModel.idcard = lb_Idcard.Text;
                viewModel.idname = lb_Idname.Text;
                // The command's outcome is not returned here but arrives through the
                // "setresult_bingid" handler.
                viewModel.EditIdCardCommand.Execute(null);
                return;
            }
                
            else
                DisplayAlert("input", "身份证格式错误", "confirm");
          

        }

        private void lb_Idcard_TextChanged(object sender, TextChangedEventArgs e)
        {
            var length = lb_Idcard.Text.Length;
          


        }
    }
}
