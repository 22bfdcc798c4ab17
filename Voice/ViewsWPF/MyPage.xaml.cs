/*
 * Shows the signed-in user's profile page and routes taps on its entries to other pages. Each time
 * the page appears it reads the locally stored user record. With no record it pushes the login
 * page. Otherwise it fills the name, id and head frame, runs the view model's data command and
 * listens for the "getdata" message, whose counts fill the labels and bill_count. The user_id and
 * bill_count fields set there are read later by tap handlers, which push pages or open separate
 * windows through the IWPF dependency service; many skip the tap when Helper.IsFastClick returns
 * true.
 */
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyPage : ContentPage
    {
        /// <summary>
        /// Kept alongside BindingContext so OnAppearing can run its GetDataCommand directly.
        /// </summary>
        private MyViewModel _viewModel;
        /// <summary>
        /// Stays 0 until OnAppearing or SkillsSpecifications copies it from the stored record;
        /// AboutMePage and SkillsSpecificationsPage receive whatever value it holds at tap time.
        /// </summary>
        public int user_id;
        private UserInfoDB userinfodb;
        /// <summary>
        /// Set only inside the "getdata" handler, so MyDressUpPage receives 0 if that message has
        /// not arrived yet.
        /// </summary>
        public int bill_count;
        public MyPage()
        {
            InitializeComponent();

            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, true);

            this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            BindingContext = _viewModel = new MyViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Re-read on every appearance so a login or profile change made on another page shows
            // up when returning here.
            SqlDB sqlDB = new SqlDB();
            userinfodb = sqlDB.GetUserInfo();
            if (userinfodb == null)
            {
                // Only the profile fill is skipped; the "hashobby" subscription below is still
                // registered.
                Navigation.PushAsync(new Views.LoginBPage());
            }
            else
            {
                user_id = userinfodb.user_id;
                lbNickname.Text = userinfodb.nick_name;
                lbUserid.Text = userinfodb.user_id.ToString();
                // An empty or null head frame hides the image instead of leaving an old source
                // visible.
                if (string.IsNullOrEmpty(userinfodb.head_frame))
                {
                    imgHeadFrame.IsVisible = false;
                }
                else
                {
                    imgHeadFrame.Source = userinfodb.head_frame;
                    imgHeadFrame.IsVisible = true;
                }
                try
                {
                    // Starts the fetch whose result is delivered as the "getdata" message handled
                    // just below.
                    _viewModel.GetDataCommand.Execute(null);
                    // OnAppearing runs on every return to the page, so the old subscription is
                    // removed first; without this, handlers would accumulate and each message
                    // would update the labels several times.
                    MessagingCenter.Unsubscribe<UserService, UserDataData>(this, "getdata");
                    MessagingCenter.Subscribe<UserService, UserDataData>(this, "getdata", (sender, arg) =>
                    {
                        // Concatenating with "" turns each count into its text form, e.g. 12
                        // becomes "12".
                        lbFans.Text = arg.fans_count + "";
                        lbFocus.Text = arg.focus_count + "";
                        lbVisitor.Text = arg.visitor_count + "";
                        lbVisited.Text = arg.visited_count + "";
                        bill_count = arg.bill_count;
                    });
                }
                catch (Exception)
                {
                }


            }
            // Same unsubscribe-then-subscribe pattern; only messages whose sender is a MyPage
            // match. An argument of 1 opens the skills page for this user, and any other value
            // opens the apply page.
            MessagingCenter.Unsubscribe<MyPage, int>(this, "hashobby");
            MessagingCenter.Subscribe<MyPage, int>(this, "hashobby", (sender, arg) =>
            {
                if (arg == 1)
                {
                    SkillsSpecificationsPage page = new SkillsSpecificationsPage();
                    page.user_id = this.user_id;
                    Navigation.PushAsync(page);
                }
                else
                {
                    Navigation.PushAsync(new ApplyBigGodPage());
                }
            });
            

        }



        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new SettingPage());
        }

        private void OrderCenter_Tapped(object sender, EventArgs e)
        {
            // Opens the order center in its own window instead of pushing it; only the size
            // differs from the about-me window's arguments.
            DependencyService.Get<IWPF>().OpenWindows(new OrderCenterPage(), 858, 682, 0, 1, 0, -1, -1, false, "-1", true, false, false);
        }

        private void ApplyBigGod(object sender, EventArgs e)
        {
            Navigation.PushAsync(new ApplyBigGodPage());
        }

        private void SkillsSpecifications(object sender, EventArgs e)
        {
            SqlDB sqlDB = new SqlDB();
            UserInfoDB userInfoDB = sqlDB.GetUserInfo();
            user_id = userInfoDB.user_id;
            // An isgod value of 0 sends the user to the application page, and any other value
            // opens their skills page with the freshly read id.
            if (userInfoDB.isgod == 0)
            {
                Navigation.PushAsync(new ApplyBigGodPage());
            }
            else
            {
                SkillsSpecificationsPage page = new SkillsSpecificationsPage();
                page.user_id = user_id;
                Navigation.PushAsync(page);
            }
        }

        private void CsOrder(object sender, EventArgs e)
        {
            Navigation.PushAsync(new BossOrdersNullPage());
        }

        private void AbuoutMe_Tapped(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().OpenWindows(new AboutMePage(user_id), 652, 682, 0, 1, 0, -1, -1, false, "-1", true, false, false);
        }

        private void SkillsSpecifications_Tapped(object sender, EventArgs e)
        {
            // Returns early so a rapid second tap does not push a duplicate page.
            if (Helper.IsFastClick())
            {
                return;
            }
            SkillsSpecificationsPage page = new SkillsSpecificationsPage();
            page.user_id = user_id;
            Navigation.PushAsync(page);
        }

        private void MyWallet_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick())
            {
                return;
            }
            DependencyService.Get<IWPF>().OpenWindows(new MyWalletPage(), 858, 682, 0, 1, 0, -1, -1, false, "-1", true, false, false);
        }

        private void Follower_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick())
            {
                return;
            }
            Navigation.PushAsync(new FansPage());
        }

        private void Fans_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick())
            {
                return;
            }
            var page = new FansPage();
            page.fanspage = 1;
            Navigation.PushAsync(page);
        }

        private void Visit_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick())
            {
                return;
            }
            Navigation.PushAsync(new VisitPage());
        }

        private void Footprint_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick())
            {
                return;
            }
            Navigation.PushAsync(new FootprintPage());
        }

        private void ServiceOrdersReceiving_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick())
            {
                return;
            }
            Navigation.PushAsync(new ServiceOrdersReceivingPage());
        }

        private void TitleSponsor_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick())
            {
                return;
            }
            Navigation.PushAsync(new NamingRightPage());
        }

        private void MyVip_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick())
            {
                return;
            }
            Navigation.PushAsync(new MyVipPage());
        }

        private void MyDressUp_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick())
            {
                return;
            }
            MyDressUpPage myDressUp = new MyDressUpPage();
            myDressUp.bill_count = bill_count;
            // When the dress-up page raises Value with a new frame source, the head frame updates
            // at once instead of waiting for the next OnAppearing.
            myDressUp.Value += (sender1, e1) =>
            {
                imgHeadFrame.Source = e1;
                imgHeadFrame.IsVisible = true;
            };
            Navigation.PushAsync(myDressUp);

        }

        private void Other_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new AboutPage());
        }

        private void HelpChat_Tapped(object sender, EventArgs e)
        {
            
        }
        /// <summary>
        /// Pushes the help page directly, with no fast-click check.
        /// </summary>
        private void Help_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new HelpPage());
        }
    }
}
