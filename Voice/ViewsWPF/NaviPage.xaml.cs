/*
 * Serves as a launcher page that opens many other pages and shows local user data. The constructor
 * shows the navigation bar, binds a new FoundViewModel and fills the htmltext control with a
 * sample HTML table. Most click handlers push a new page onto the current navigation stack. A few
 * handlers instead read or clear records through SqlDB and write the results into the lb_eg,
 * lb_res and msg labels. PhoneLogin_Click runs a 60-step countdown on btn_GetCode in a background
 * task that relies on WaitOneSecondAsync for its pacing and marshals each text change to the main
 * thread.
 */
using System;
using System.Threading.Tasks;
using Voice.Controls;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NaviPage : ContentPage
    {


        /// <summary>
        /// Holds the same FoundViewModel instance that the constructor assigns to BindingContext,
        /// so code and bindings share one object.
        /// </summary>
        private Voice.ViewModels.FoundViewModel viewModel;
        public NaviPage()
        {
            // InitializeComponent must run first, because it creates the named controls such as
            // htmltext that the constructor uses below.
            InitializeComponent();
            // Has an effect only while the page is hosted inside a NavigationPage; otherwise there
            // is no bar to show.
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = viewModel = new Voice.ViewModels.FoundViewModel();

            // The markup is assigned as a raw string. How it is rendered depends on the htmltext
            // control.
            htmltext.Text = "<table width='300px' height='200px' border='0'><tr><td >和平精英</td><td >&nbsp;</td><td>&nbsp;</td></tr><tr><td>&nbsp;</td><td><a href='http://www.baidu.com'>我可以点击</a></td><td>订单成功</td></tr><tr><td>今天10点1*<font color='red'>半小时</font></td><td>&nbsp;</td><td>&nbsp;</td></tr></table>";
        }

        /// <summary>
        /// Returning false leaves the back press unhandled, so Xamarin.Forms carries out its
        /// default back navigation.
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
            
            // PushAsync is started without being awaited, so the handler returns before the page
            // transition finishes. Most handlers below follow the same pattern.
            Navigation.PushAsync(new Views.PhoneloginPage());

        }



        void Button2_Click(object sender, System.EventArgs e)
        {

        }



        public void Button3_Click(object sender, EventArgs e)
        {

            Navigation.PushAsync(new Views.PasswordChangePage());

        }

        void Button4_Click(object sender, System.EventArgs e)
        {

            Navigation.PushAsync(new WeChatQQPage());

        }

         void Button5_Click(object sender, System.EventArgs e)
        {
            // Creates a new SqlDB for each click and reads the stored login record, the user
            // profile and all login records in turn.
            var sqldb = new SqlDB();
            var sinfo =  sqldb.GetUserLogin();
            if(sinfo!=null)
            {
                lb_eg.Text = sinfo.token;
            }
            // If no profile is found, lb_res keeps whatever text it already had, and the user ids
            // below are appended to it.
            var user = sqldb.GetUserInfo();
            if(user !=null)
            {
                lb_res.Text = user.birthdate.ToString();
                msg.Text = user.nick_name + " "+user.avatar_url;
            }

           // Appends each stored login's user_id after a space. For example, a birthdate text
           // followed by ids 5 and 7 reads as the date, then " 5 7". Repeated clicks reset lb_res
           // only when a profile exists.
           var l = sqldb.GetUserLoginAll();
            foreach (var item in l)
            {
                lb_res.Text += " "+item.user_id.ToString();
            }

        }

        void Button6_Click(object sender, System.EventArgs e)
        {
            // The view model is created locally and not kept. The command runs with a null
            // parameter, and any state it sets ends up on this short-lived object, not on the
            // page's BindingContext.
            var d = new CommonViewModel();
            d.UserInfoCommand.Execute(null);

        }


        void Button7_Click(object sender, System.EventArgs e)
        {
        }

        async void PasswordChange_Click(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new Views.PasswordChangePage());
        }

        async void playOrders_Click(object sender, System.EventArgs e)
        {

            var page = new playOrdersPage();
            await Navigation.PushAsync(page);

        }

        void PhoneLogin_Click(object sender, System.EventArgs e)
        {
           
                // The button is disabled and greyed before the countdown starts. It is re-enabled
                // only by the final step inside the loop.
                btn_GetCode.IsEnabled = false;
                btn_GetCode.TextColor = Color.Gray;

                // Task.Run moves the loop off the UI thread so the delays do not block the page.
                // For that reason, every control change inside it goes through
                // BeginInvokeOnMainThread.
                Task.Run(async () =>
                {
                    // Counts down from 60 to 1, waiting about one second per step, so the
                    // countdown lasts about 60 seconds.
                    int i = 60;
                    while (i >= 1)
                    {
                        // WaitOneSecondAsync returns i unchanged after its delay, so displayint
                        // equals the current step. For example, the first pass shows 60 and the
                        // last pass shows 1.
                        int result = await WaitOneSecondAsync(i);
                        // Copies the result into a fresh local for each pass, so the queued UI
                        // action uses that step's number even if it runs after the loop has moved
                        // on.
                        int displayint = result;

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // 需要主线程执行的代码
                            // 也可以是UI更新
                            btn_GetCode.Text = "剩余" + displayint.ToString() + "秒";
                            // On the step showing 1, the countdown text is immediately replaced by
                            // the original label, and the button is restored with white text.
                            if(displayint==1)
                            {
                                btn_GetCode.Text = "获取验证码";
                                btn_GetCode.IsEnabled = true;
                                btn_GetCode.TextColor = Color.White;
                            }
                        });

                        // These two assignments together reduce i by one, which ends the loop
                        // after the step with i equal to 1.
                        result = i;
                        i = result - 1;
                    }

                });

        }


        /// <summary>
        /// Waits 1000 milliseconds and hands back its argument. The countdown uses it both as a
        /// pause and as the source of the displayed number.
        /// </summary>
        public async Task<int> WaitOneSecondAsync(int i)
        {
            await Task.Delay(TimeSpan.FromMilliseconds(1000));
            return i;
        }

        

        async void BindPhone_Click(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new BindPhonePage());
        }

        async void UpdateBindPhone_Click(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new UpdateBindPhonePage());
        }

        public async void CardClicked(object sender, System.EventArgs e)
        {
            // Opens CardPopPage with the arguments 0 and null.
            var page = new CardPopPage(0,null);
            await Navigation.PushAsync(page);
        }



        void Button_Clicked(object sender, System.EventArgs e)
        {
           Navigation.PushAsync(new BossOrdersNullPage());
            
        }

        async void Button_Clicked_1(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new InformationPage());
        }

        async void Button8_Click(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new EditInfoPage());
        }

        void Button9_Click(object sender, System.EventArgs e)
        {
            // Wraps EditVoicePage in its own NavigationPage with a red bar and white bar text, and
            // pushes that wrapper onto the current stack.
            Navigation.PushAsync(new NavigationPage(new EditVoicePage()) { BarBackgroundColor = Color.Red, BarTextColor = Color.White });
        }

        void Button10_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new BindIDPage());

        }

        void Button11_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new BindIDsucPage());
        }

        void Button12_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new BindAccountPage());

        }

        void Button13_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new ApplyBigGodPage());
        }

        void Button14_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new BigGodVoicePage());
        }

        void Button15_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new BigGodDatumPage());
        }

        void Button16_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new ApplyPlanPage());
        }

        void Button17_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new SkillsSpecificationsPage());
        }

        void Button18_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new BillAllPage());
        }

        void Button19_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new EarningsPage());
        }

        void Button20_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new MyDressUpPage());
        }

        void Button21_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new MyWalletPage());
        }


        void Button22_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new FootprintPage());
        }

        void Button23_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new VisitPage());
        }

        void Button24_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new EditInfoPage());
        }

        void Button25_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new MyVipPage());
        }

        void Button26_Click(object sender, System.EventArgs e)
        {

            // Passes a fixed numeric argument to the AboutMePage constructor.
            Navigation.PushAsync(new AboutMePage(10003));
        }

        void Button27_Click(object sender, System.EventArgs e)
        {
            var s = new SqlDB();
            // Calls Logout on a new SqlDB. The page does not navigate or refresh afterwards, so
            // the labels keep their earlier values.
            s.Logout();


        }

        void Button28_Click(object sender, System.EventArgs e)
        {
            // The SkillType value passed here selects the editing mode that EditSkillsPage
            // receives.
            Navigation.PushAsync(new EditSkillsPage(SkillType.SkillShare));
        }

        void Button_Clicked_2(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new NamingRightPage());
        }

        void Button29_Click(object sender, System.EventArgs e)
        {
            // Passes a different SkillType member to a different settings page.
            Navigation.PushAsync(new EditSkillSettingPage(SkillType.TestClient));
        }

        void Button30_Click(object sender, System.EventArgs e)
        {

        }

        void Button31_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new FansPage());
        }

        void Button32_Click(object sender, System.EventArgs e)
        {
            var s = new SqlDB();
            // The value returned by GetUserVisitLog is discarded, so this click only performs the
            // read.
            s.GetUserVisitLog();
        }

        void Button33_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new FoundFPage());
        }

        void Button34_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new Views.HobbyPopPage());
        }

        void Button35_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new RefundPage());
        }

        void Button36_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new IDAuthenticationPage());
        }

        void Button37_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new TextAccountPage());
        }

        void Button38_Click(object sender, System.EventArgs e)
        {
            // A fixed order number is handed to the next page through its orderId property.
            var orderNo = "RF2019110000002";
            Navigation.PushAsync(new WithdrawDepositSliderPage() { orderId = orderNo });
        }

        void Button39_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new WithdrawDepositPage());
        }

        void Button40_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new AccountSelectPage());
        }

        void Button41_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new Views.AddBankCardPage());
        }

        void Button42_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new AddPayPage());

        }

        void Button43_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new SetBlacklistPage());
        }


        void Button_Clicked_50(object sender, System.EventArgs e)
        {
            // Pushes MainPage onto the existing stack instead of replacing the stack, so back
            // navigation can return to this page.
            Navigation.PushAsync(new MainPage());
        }

        void Button45_Click(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new Views.LoginBPage());
        }

       

        void Button_Clicked_3(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new OrderCenterPage());

        }

    }
}
