/*
 * Serves as a launcher screen whose click handlers mostly push a single destination page onto this
 * page's navigation stack; a few instead read or clear locally stored user data through SqlDB or
 * run a view-model command. One handler runs a 60-second countdown on the verification-code
 * button, using a background task that hands every UI change back to the main thread. The page
 * binds to a FoundViewModel created in the constructor and shows a fixed HTML table in the
 * htmltext element.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NaviPage : ContentPage
    {
        /// <summary>
        /// Holds the same instance that is set as BindingContext, so code in this class and XAML
        /// bindings work against one view model.
        /// </summary>
        FoundViewModel viewModel;
        public NaviPage()
        {
            InitializeComponent();

            // Keeps the bar visible so that pages pushed from here show a back control leading
            // back to this launcher.
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new FoundViewModel();

            // A fixed markup string containing a table with a link and coloured text; what is
            // drawn depends on how the htmltext control renders HTML.
            htmltext.Text = "<table width='300px' height='200px' border='0'>" +
                            "<tr><td >和平精英</td><td >&nbsp;</td><td>&nbsp;</td></tr>" +
                            "<tr><td>&nbsp;</td><td><a href='http://www.baidu.com'>我可以点击</a></td><td>订单成功</td></tr>" +
                            "<tr><td>今天10点1*<font color='red'>半小时</font></td><td>&nbsp;</td><td>&nbsp;</td></tr>" +
                            "</table>";
        }
        /// <summary>
        /// Returning false does not consume the press, so Xamarin.Forms runs its default back
        /// handling.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return false;
        }
        protected override void OnDisappearing()
        {

        }
        public void Entry_TextChanged(object sender, EventArgs e)
        {

        }
        public void Button1_Click(object sender, EventArgs e)
        {
            // Not awaited, so the handler returns at once while the push animates. The awaited
            // handlers further down resume only after the push completes. Every push assumes the
            // page is hosted inside a NavigationPage.
            Navigation.PushAsync(new PhoneloginPage());
        }
        void Button2_Click(object sender, EventArgs e)
        {
            // Same destination as Button45_Click.
            Navigation.PushAsync(new LoginBPage());
        }
        public void Button3_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new PasswordChangePage());

        }
        void Button4_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new WeChatQQPage());

        }
        void Button5_Click(object sender, EventArgs e)
        {
            // Takes a new SqlDB for each click, so nothing is cached between clicks.
            SqlDB Sqldb = new SqlDB();
            // Each null check lets the other labels still update when one stored record is
            // missing.
            UserLoginDB userlogin = Sqldb.GetUserLogin();
            if (userlogin != null)
            {
                lb_eg.Text = userlogin.token;
            }
            UserInfoDB userinfo = Sqldb.GetUserInfo();
            if (userinfo != null)
            {
                // Overwritten here, then extended by the loop below. If no user info is stored,
                // the ids are appended to whatever lb_res already showed.
                lb_res.Text = userinfo.birthdate.ToString();
                msg.Text = userinfo.nick_name + " " + userinfo.avatar_url;
            }

            List<UserLoginDB> UserLogin = Sqldb.GetUserLoginAll();
            // Appends one space-separated id per stored login. For example, a birthdate text
            // followed by ids 5 and 7 ends as that text plus " 5 7".
            foreach (UserLoginDB users in UserLogin)
            {
                lb_res.Text = lb_res.Text + " " + users.user_id.ToString();
            }


        }
        void Button6_Click(object sender, EventArgs e)
        {
            // The view model is created only to run its command with a null parameter and is not
            // bound to this page, so any properties it sets stay out of view.
            CommonViewModel CommView = new CommonViewModel();
            CommView.UserInfoCommand.Execute(null);
        }
        void Button7_Click(object sender, EventArgs e)
        {
        }
        async void playOrders_Click(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new playOrdersPage());
        }
        void PhoneLogin_Click(object sender, EventArgs e)
        {

            // The button is disabled before the task starts, so it cannot be pressed again until
            // the countdown resets it.
            btn_GetCode.IsEnabled = false;
            btn_GetCode.TextColor = Color.Gray;
            // Runs on the thread pool so the loop of one-second waits never blocks the UI thread.
            Task.Run(async () =>
            {
                int i = 60;//等待秒数
                while (i >= 1)
                {


                    // Copies the current count into displayint. The queued main-thread callback
                    // may run after i-- below, and reading i there would show the decremented
                    // value.
                    var displayint = await WaitOneSecondAsync(i);

                    // Button properties may only change on the main thread, so each update is
                    // marshalled there.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        btn_GetCode.Text = "剩余" + displayint + "秒";
                        //到这个计数的(xx秒)
                        if (displayint == 1)
                        {
                            btn_GetCode.Text = "获取验证码";
                            btn_GetCode.IsEnabled = true;
                            btn_GetCode.TextColor = Color.White;
                        }

                    });
                    i--;
                }//end while
            });//end task
        }
        /// <summary>
        /// Returns its argument unchanged after roughly one second, which gives the countdown both
        /// its pacing and a per-iteration copy of the count.
        /// </summary>
        public async Task<int> WaitOneSecondAsync(int i)
        {
            await Task.Delay(TimeSpan.FromMilliseconds(1000));
            return i;
        }
        async void PasswordChange_Click(object sender, EventArgs e)
        {

            // Same destination as Button3_Click.
            await Navigation.PushAsync(new PasswordChangePage());
        }
        async void BindPhone_Click(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new BindPhonePage());
        }

        async void UpdateBindPhone_Click(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new UpdateBindPhonePage());
        }
        async public void CardClicked(object sender, EventArgs e)
        {
            // The constructor arguments are passed as fixed values.
            CardPopPage option = new CardPopPage(0,null);
            await Navigation.PushAsync(option);
        }
        void Button_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new BossOrdersNullPage(false));
        }
        async void Button_Clicked_1(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new InformationPage());
        }

        async void Button8_Click(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new EditInfoPage());
        }

        void Button9_Click(object sender, EventArgs e)
        {
            // Wraps EditVoicePage in its own NavigationPage with a red bar and white text, then
            // pushes that wrapper, so the edit page gets its own navigation stack and bar styling.
            Navigation.PushAsync(new NavigationPage(new EditVoicePage()) { BarBackgroundColor = Color.Red, BarTextColor = Color.White });
        }

        void Button10_Click(object sender, EventArgs e)
        {

            Navigation.PushAsync(new BindIDPage());
        }

        void Button11_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new BindIDsucPage());
        }

        void Button12_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new BindAccountPage());


        }
        void Button13_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new ApplyBigGodPage());


        }
        void Button14_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new BigGodVoicePage());


        }
        void Button15_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new BigGodDatumPage());


        }
        void Button16_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new ApplyPlanPage());


        }
        void Button17_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SkillsSpecificationsPage());


        }
        void Button18_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new BillAllPage());
        }
        void Button19_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new EarningsPage());
        }
        void Button20_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new MyDressUpPage());
        }
        void Button21_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new MyWalletPage());
        }
        void Button22_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new FootprintPage());
        }
        void Button23_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new VisitPage());
        }
        void Button24_Click(object sender, EventArgs e)
        {
            // Same destination as Button8_Click.
            Navigation.PushAsync(new EditInfoPage());
        }
        void Button25_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new MyVipPage());
        }
        void Button26_Click(object sender, EventArgs e)
        {
            // The page is opened with a fixed numeric argument.
            Navigation.PushAsync(new AboutMePage(10003));
        }
        void Button27_Click(object sender, EventArgs e)
        {
            // Calls Logout on a fresh SqlDB. This page is neither navigated away from nor
            // refreshed afterwards.
            SqlDB Sqldb = new SqlDB();
            Sqldb.Logout();
        }
        void Button28_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new EditSkillsPage(1));
        }
        void Button_Clicked_2(object sender, EventArgs e)
        {
            Navigation.PushAsync(new NamingRightPage());
        }
        void Button29_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new EditSkillSettingPage(3));
        }
        void Button30_Click(object sender, EventArgs e)
        {

        }
        void Button31_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new FansPage());
        }
        void Button32_Click(object sender, EventArgs e)
        {
            SqlDB Sqldb = new SqlDB();
            // The returned visit log is not kept or shown.
            Sqldb.GetUserVisitLog();
        }

        void Button33_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new FoundFPage());
        }
        void Button34_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new HobbyPopPage());
        }

        void Button35_Click(object sender, EventArgs e)
        {
            // This page type comes from the ViewsWPF namespace rather than Views.
            Navigation.PushAsync(new ViewsWPF.RefundPage());
        }

        void Button36_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new IDAuthenticationPage());
        }

        void Button37_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new TextAccountPage());
        }

        void Button38_Click(object sender, EventArgs e)
        {
            WithdrawDepositSliderPage withdrawpage = new WithdrawDepositSliderPage();
            // orderId is set before the push, so the page already has it when it first appears.
            withdrawpage.orderId = "RF2019110000002";
            Navigation.PushAsync(withdrawpage);
        }

        void Button39_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new WithdrawDepositPage());
        }

        void Button40_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new AccountSelectPage());
        }

        void Button41_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new AddBankCardPage());
        }

        void Button42_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new AddPayPage());
        }

        void Button43_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SetBlacklistPage());
        }

        void Button45_Click(object sender, EventArgs e)
        {
            // Same destination as Button2_Click.
            Navigation.PushAsync(new LoginBPage());
        }
        void Button_Clicked_3(object sender, EventArgs e)
        {
            Navigation.PushAsync(new OrderCenterPage(1));
        }
        void Button50_Click(object sender, EventArgs e)
        {
            Navigation.PushAsync(new AccountManagementPage());
        }
        void Button46_Click(object sender, EventArgs e)
        {

        }
    }
}
