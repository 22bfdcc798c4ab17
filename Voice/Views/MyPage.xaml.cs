/*
 * Shows the signed-in user's profile screen and acts as a hub that opens the app's other pages.
 * Each time the page appears, it reads the stored user record through SqlDB and fills in the
 * nickname, id, avatar and head frame. It also starts requests on two view models. Their answers
 * arrive later through MessagingCenter messages. The page unsubscribes each message before
 * subscribing again so that one handler per message is active, and it drops three of them in
 * OnDisappearing. The rest of the file is tap handlers that push pages or popups, most of them
 * behind a fast-click check and followed by a tracking call. The fields user_id and bill_count
 * carry loaded values into the pages opened later.
 */
using DLToolkit.Forms.Controls;
using Plugins.Toast;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyPage : ContentPage
    {
        /// <summary>
        /// Set as the page's BindingContext in the constructor. OnAppearing runs its
        /// GetDataCommand, and SkillsSpecifications runs its HasHobbyCommand, whose answer comes
        /// back as the "hashobby" message.
        /// </summary>
        MyViewModel _viewModel;
        /// <summary>
        /// Not bound to the view. The page uses it only to run LoadIdentityCommand, whose result is
        /// read from the "getidbase" message into isIdenty.
        /// </summary>
        ApplyBigGodViewModel applyViewModel;
        int isBindId = 0;

        /// <summary>
        /// Copied from the stored user record in OnAppearing and stays 0 until then. It is passed
        /// to AboutMePage and SkillsSpecificationsPage, and assigned to
        /// SkillsSpecificationsPage.user_id.
        /// </summary>
        public int user_id = 0;
        private UserInfoDB userinfodb;

        /// <summary>
        /// Set from each "getdata" reply and handed to MyDressUpPage when that page opens. It is
        /// still 0 if the user taps before the first reply arrives.
        /// </summary>
        public int bill_count;
        /// <summary>
        /// True only when the "getidbase" message carried 1. Any other value, such as 0 or 2, sets
        /// it to false.
        /// </summary>
        public bool isIdenty;

        public MyPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);

            // The assignment chain makes one instance serve as both the binding context and the
            // field the handlers use to run commands.
            BindingContext = this._viewModel = new MyViewModel();
            applyViewModel = new ApplyBigGodViewModel();

            // Filled once, at construction, from the platform ICommonTools service. It is not
            // refreshed on later appearances.
            lb_umid.Text = DependencyService.Get<ICommonTools>().GetUMID();
        }

        /// <summary>
        /// Runs on every appearance, not just the first, so all the reading and subscribing below
        /// repeats each time the user comes back to this page.
        /// </summary>
        protected override void OnAppearing()
        {

            // On Android only, the status bar takes a light theme while this page shows, and
            // OnDisappearing switches it back to dark. The call is posted to the main thread so
            // the platform work runs on the UI thread.
            if (Device.RuntimePlatform == "Android") 
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var launchmain = Application.Current.MainPage;
                    DependencyService.Get<IStatusBarStyleManager>().SetLightTheme();
                });
            }

            // A new SqlDB is created on each appearance. The "sethead" handler below captures this
            // instance and reads through it again when its message arrives.
            SqlDB sql = new SqlDB();
            userinfodb = sql.GetUserInfo();
            // With no stored user, the method returns before base.OnAppearing and before any
            // subscription or label update. The page then keeps whatever it showed last time, or
            // its XAML defaults.
            if (userinfodb == null)
            {
                return;
            }

            // The title-sponsor and VIP entries are only made visible here, and only when
            // Settings.VerStatus is true. Nothing in this file hides them again.
            if (Settings.VerStatus)
            {
                titlesponsor.IsVisible = true;
                layoutMyVip.IsVisible = true;
                layoutMyVip.IsVisible = true;

                var isGuide = Settings.IsDisplayedGuide_My;
            }


            base.OnAppearing();
            // Starts the identity lookup. The "getidbase" handler is registered after Execute, so
            // only a reply sent after this call returns reaches it.
            applyViewModel.LoadIdentityCommand.Execute(null);


            // Unsubscribing before subscribing keeps a single handler per message even though
            // OnAppearing runs on every return to this page. Without it, each visit would add
            // another callback, and one message would run the handler several times.
            MessagingCenter.Unsubscribe<ApplyBigGodViewModel, int>(this, "getidbase");
            MessagingCenter.Subscribe<ApplyBigGodViewModel, int>(this, "getidbase", (sender, arg) =>
            {
                if (arg == 1)
                {
                    this.isIdenty = true;
                }
                else
                {
                    this.isIdenty = false;
                }
            });
            MessagingCenter.Unsubscribe<MyDressUpViewModel, string>(this, "sethead");
            // Refreshes the head frame after MyDressUpViewModel reports success. The message
            // carries only a result code, so the new frame is read from the database again rather
            // than from the message.
            MessagingCenter.Subscribe<MyDressUpViewModel, string>(this, "sethead", (sender, arg) =>
            {
                if (arg == ReturnResultCode.success.ToString())
                {
                    var dbInfo = sql.GetUserInfo();
                    imgHeadFrame.Source = dbInfo.head_frame;
                }
            });


            // Saved so that later taps can pass the id to other pages.
            user_id = userinfodb.user_id;            
            lbNickname.Text = userinfodb.nick_name;
            lbUserid.Text = userinfodb.user_id.ToString();
            imgAvatar.Source = userinfodb.avatar_url;
            // An empty or null frame hides the image. The else branch shows it again when a frame
            // is set.
            if (string.IsNullOrEmpty(userinfodb.head_frame))
            {
                imgHeadFrame.IsVisible = false;
            }
            else
            {
                imgHeadFrame.Source = userinfodb.head_frame;
                imgHeadFrame.IsVisible = true;
            }

            var tag = userinfodb.iscs;

            try
            {
                // GetDataCommand starts the counts request. UserService answers with the "getdata"
                // message, and its handler fills the fans and focus labels and stores bill_count.
                // Any exception thrown while starting the request or subscribing is swallowed, so
                // the rest of OnAppearing still runs.
                _viewModel.GetDataCommand.Execute(null);
                MessagingCenter.Unsubscribe<Services.UserService, UserDataData>(this, "getdata");
                MessagingCenter.Subscribe<Services.UserService, UserDataData>(this, "getdata", (sender, arg) =>
                {
                    lbFans.Text = arg.fans_count.ToString();
                    lbFocus.Text = arg.focus_count.ToString();
                    bill_count = arg.bill_count;
                });
            }
            catch (Exception e)
            {
                
            }
            
            MessagingCenter.Unsubscribe<MyViewModel, int>(this, "hashobby");
            // Reply to the HasHobbyCommand started in SkillsSpecifications. Here the push happens:
            // 1 opens the skills page for this user_id, and any other value, for example 0, opens
            // the application page.
            MessagingCenter.Subscribe<MyViewModel, int>(this, "hashobby", (sender, arg) =>
            {
                if (arg == 1)
                {
                    this.Navigation.PushAsync(new SkillsSpecificationsPage() { user_id = this.user_id });
                }
                else
                {
                    this.Navigation.PushAsync(new ApplyBigGodPage());
                }

            });
            MessagingCenter.Unsubscribe<Services.UserService, string>(this, "avartar_upload_success");
            // The string sent with the upload message becomes the new avatar source directly,
            // without reading the database.
            MessagingCenter.Subscribe<Services.UserService, string>(this, "avartar_upload_success", (sender, arg) =>
            {
                this.imgAvatar.Source = arg;
            });
        }     
        /// <summary>
        /// Undoes the status-bar change from OnAppearing and removes handlers, so that replies
        /// arriving while another page covers this one do nothing here.
        /// </summary>
        protected override void OnDisappearing()
        {


            if (Device.RuntimePlatform == "Android")
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var launchmain = Application.Current.MainPage;
                    DependencyService.Get<IStatusBarStyleManager>().SetDarkTheme();
                });
            }

            base.OnDisappearing();
            // Only "getdata", "hashobby" and "getidbase" are removed here. The "sethead" and
            // "avartar_upload_success" handlers stay subscribed until the next OnAppearing
            // replaces them.
            MessagingCenter.Unsubscribe<Services.UserService, UserDataData>(this, "getdata");
            MessagingCenter.Unsubscribe<MyViewModel, int>(this, "hashobby");
            MessagingCenter.Unsubscribe<ApplyBigGodViewModel, int>(this, "getidbase");
        }
        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // When Helper.IsFastClick(400) returns true, the handler ends before anything is
            // pushed. The same guard with 400 precedes most navigation handlers below.
            if (Helper.IsFastClick(400))
            {
                return;
            }

            // The push is not awaited, so the tracking block runs while navigation is under way.
            // Any exception from tracking is swallowed and cannot affect the page that was pushed.
            Navigation.PushAsync(new SettingPage());
            try
            {
                // Each handler sends the same event name "mypage" with a single "page" attribute
                // naming the destination, here "settingpage".
                Dictionary<string, string> Attributes = new Dictionary<string, string>();

                Attributes.Add("page", "settingpage");

                DependencyService.Get<ICommonTools>().UmengTrack("mypage", Attributes);
            }
            catch (Exception ex)
            {

            }
        }
        void OrderCenter_Tapped(System.Object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }

            Navigation.PushAsync(new OrderCenterPage(1));
            try
            {
                Dictionary<string, string> Attributes = new Dictionary<string, string>();

                Attributes.Add("page", "ordercenterpage");

                DependencyService.Get<ICommonTools>().UmengTrack("mypage", Attributes);
            }
            catch (Exception ex)
            {

            }
        }
        void ApplyBigGod(object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }

            Navigation.PushAsync(new ApplyBigGodPage());
            try
            {
                Dictionary<string, string> Attributes = new Dictionary<string, string>();

                Attributes.Add("page", "applybiggodpage");

                DependencyService.Get<ICommonTools>().UmengTrack("mypage", Attributes);
            }
            catch (Exception ex)
            {

            }
        }
        void SkillsSpecifications(object sender, System.EventArgs e)
        {
            // This handler has no fast-click guard and pushes nothing itself. The view model's
            // HasHobbyCommand leads to the "hashobby" reply, and the handler registered in
            // OnAppearing performs the push.
            _viewModel.HasHobbyCommand.Execute(null);

            try
            {
                Dictionary<string, string> Attributes = new Dictionary<string, string>();

                Attributes.Add("page", "skillsspecifications");

                DependencyService.Get<ICommonTools>().UmengTrack("mypage", Attributes);
            }
            catch (Exception ex)
            {

            }
        }
        void CsOrder(object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            // The three room checks run in order, and any count above 0 blocks opening the
            // customer-service order room. Because the first matching check returns, only one
            // alert shows. For example, HasEnjoyRoom 0 and HasLobbyRoom 2 shows the chat-room
            // alert and stops.
            if (Settings.HasEnjoyRoom > 0)
            {
                // The alert is not awaited. The return that follows is what prevents the
                // navigation.
                this.DisplayAlert("", "您正在尊享房间，无法使用客服接单房间", "确定");
                return;
            }
            if (Settings.HasLobbyRoom > 0)
            {
                this.DisplayAlert("", "您正在聊天室，无法使用客服接单房间", "确定");
                return;
            }
            if (Settings.HasSystemRoom > 0)
            {
                this.DisplayAlert("", "您正在系统推荐房间，无法使用客服接单房间", "确定");
                return;
            }
            Navigation.PushAsync(new BossOrdersNullPage(false));
            try
            {
                Dictionary<string, string> Attributes = new Dictionary<string, string>();

                Attributes.Add("page", "bossOrdersnullpage");

                DependencyService.Get<ICommonTools>().UmengTrack("mypage", Attributes);
            }
            catch (Exception ex)
            {

            }
        }
        void AbuoutMe_Tapped(object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            // Receives 0 if OnAppearing returned early for lack of a stored user.
            Navigation.PushAsync(new AboutMePage(this.user_id));
        }
        void SkillsSpecifications_Tapped(object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            // Opens the skills page directly, whereas SkillsSpecifications first asks the view
            // model which page to show.
            Navigation.PushAsync(new SkillsSpecificationsPage() { user_id = this.user_id});
        }
        void MyWallet_Tapped(object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            // The second argument requests an animated push.
            Navigation.PushAsync(new MyWalletPage(), true);

            try
            {
                Dictionary<string, string> Attributes = new Dictionary<string, string>();

                Attributes.Add("page", "mywalletpage");

                DependencyService.Get<ICommonTools>().UmengTrack("mypage", Attributes);
            }
            catch (Exception ex)
            {

            }
        }
        void Follower_Tapped(object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }

            Navigation.PushAsync(new FansPage());
            try
            {
                Dictionary<string, string> Attributes = new Dictionary<string, string>();

                Attributes.Add("page", "focuspage");

                DependencyService.Get<ICommonTools>().UmengTrack("mypage", Attributes);
            }
            catch (Exception ex)
            {

            }
        }
        void Fans_Tapped(object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }

            // Follower_Tapped opens FansPage with its default settings and tracks "focuspage".
            // This handler sets fanspage to 1 and tracks "fanspage".
            Navigation.PushAsync(new FansPage() { fanspage = 1 });

            try
            {
                Dictionary<string, string> Attributes = new Dictionary<string, string>();

                Attributes.Add("page", "fanspage");

                DependencyService.Get<ICommonTools>().UmengTrack("mypage", Attributes);
            }
            catch (Exception ex)
            {

            }
        }
        void Visit_Tapped(object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            Navigation.PushAsync(new VisitPage());
            try
            {
                Dictionary<string, string> Attributes = new Dictionary<string, string>();

                Attributes.Add("page", "visitpage");

                DependencyService.Get<ICommonTools>().UmengTrack("mypage", Attributes);
            }
            catch (Exception ex)
            {

            }
        }
        void Footprint_Tapped(object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            Navigation.PushAsync(new FootprintPage());
            try
            {
                Dictionary<string, string> Attributes = new Dictionary<string, string>();

                Attributes.Add("page", "footprintpage");

                DependencyService.Get<ICommonTools>().UmengTrack("mypage", Attributes);
            }
            catch (Exception ex)
            {

            }
        }
        void ServiceOrdersReceiving_Tapped(object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            Navigation.PushAsync(new ServiceOrdersReceivingPage());
            try
            {
                Dictionary<string, string> Attributes = new Dictionary<string, string>();

                Attributes.Add("page", "serviceordersreceivingpage");

                DependencyService.Get<ICommonTools>().UmengTrack("mypage", Attributes);
            }
            catch (Exception ex)
            {

            }
        }
        void TitleSponsor_Tapped(object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            Navigation.PushAsync(new NamingRightPage());
            try
            {
                Dictionary<string, string> Attributes = new Dictionary<string, string>();

                Attributes.Add("page", "namingrightpage");

                DependencyService.Get<ICommonTools>().UmengTrack("mypage", Attributes);
            }
            catch (Exception ex)
            {

            }
        }
        void MyVip_Tapped(object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            Navigation.PushAsync(new MyVipPage());
            try
            {
                Dictionary<string, string> Attributes = new Dictionary<string, string>();

                Attributes.Add("page", "myvippage");

                DependencyService.Get<ICommonTools>().UmengTrack("mypage", Attributes);
            }
            catch (Exception ex)
            {

            }
        }

        void MyDressUp_Tapped(object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            // bill_count is copied in before the push, so the dress-up page sees the value from
            // the latest "getdata" reply.
            var dressupPage = new MyDressUpPage();
            dressupPage.bill_count = bill_count;
            // The Value event lets the dress-up page send back a new head-frame source, which is
            // applied to the image directly without a database read.
            dressupPage.Value += (sender1, e1) =>
            {
                imgHeadFrame.Source = e1;
            };
            Navigation.PushAsync(dressupPage);
            try
            {
                Dictionary<string, string> Attributes = new Dictionary<string, string>();

                Attributes.Add("page", "mydressuppage");

                DependencyService.Get<ICommonTools>().UmengTrack("mypage", Attributes);
            }
            catch (Exception ex)
            {

            }
        }
        void other_Tapped(System.Object sender, System.EventArgs e)
        {

        }
        void HelpChat_Tapped(object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            Navigation.PushAsync(new HelpChat());

            try
            {
                Dictionary<string, string> Attributes = new Dictionary<string, string>();

                Attributes.Add("page", "helpchat");

                DependencyService.Get<ICommonTools>().UmengTrack("mypage", Attributes);
            }
            catch (Exception ex)
            {

            }
        }
        void Help_Tapped(object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            Navigation.PushAsync(new HelpPage());

            try
            {
                Dictionary<string, string> Attributes = new Dictionary<string, string>();

                Attributes.Add("page", "helppage");

                DependencyService.Get<ICommonTools>().UmengTrack("mypage", Attributes);
            }
            catch (Exception ex)
            {

            }
        }
        void Reward_Tapped(System.Object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            Navigation.PushAsync(new RewardVideoPage());

            try
            {
                Dictionary<string, string> Attributes = new Dictionary<string, string>();

                Attributes.Add("page", "rewardvideopage");

                DependencyService.Get<ICommonTools>().UmengTrack("mypage", Attributes);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// This push and the ones in the handlers below it have no IsFastClick check in front of
        /// them.
        /// </summary>
        void Mybackpack_Tapped(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new MyBackpackPage());

            try
            {
                Dictionary<string, string> Attributes = new Dictionary<string, string>();

                Attributes.Add("page", "mybackpackpage");

                DependencyService.Get<ICommonTools>().UmengTrack("mypage", Attributes);
            }
            catch (Exception ex)
            {

            }
        }
        void List_Tapped(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new RewardsPage());
        }
        void Share_Tapped(object sender, System.EventArgs e)
        {
            // Popups go through PushPopupAsync, which shows the page above the current one rather
            // than on the navigation stack. The second argument animates it.
            this.Navigation.PushPopupAsync(new SharePopPage(), true);
        }
        void HagglingSuccess_Tapped(object sender, System.EventArgs e)
        {
            // This handler and the next two open the same AlertPopPage and differ only in the
            // first string they pass.
            this.Navigation.PushPopupAsync(new AlertPopPage("HagglingSuccess", ""), true);
        }
        void ShareAlert_Tapped(object sender, System.EventArgs e)
        {
            this.Navigation.PushPopupAsync(new AlertPopPage("ShareAlert", ""), true);
        }
        void AdolescentModel_Tapped(object sender, System.EventArgs e)
        {
            this.Navigation.PushPopupAsync(new AlertPopPage("AdolescentModel", ""), true);
        }
        void Society_Tapped(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new SocietyPage());


            try
            {
                Dictionary<string, string> Attributes = new Dictionary<string, string>();

                Attributes.Add("page", "societypage");

                DependencyService.Get<ICommonTools>().UmengTrack("mypage", Attributes);
            }
            catch (Exception ex)
            {

            }
        }

        void PullNewUser_Tapped(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new PullNewUserPage());


            try
            {
                Dictionary<string, string> Attributes = new Dictionary<string, string>();

                Attributes.Add("page", "pullnewuserpage");

                DependencyService.Get<ICommonTools>().UmengTrack("mypage", Attributes);
            }
            catch (Exception ex)
            {

            }
        }
        void ClearCache(object sender, System.EventArgs e)
        {
            // Delegates to the platform's ICacheUtil implementation. The page shows no result
            // afterwards.
            DependencyService.Get<ICacheUtil>().ClearCache();
        }

        void Password_Tapped(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new PasswordChangePage());
        }

        void BindAccount_Tapped(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new BindAccountPage());
        }

        void Adolescent_Tapped(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new AdolescentModelPage());
        }

        async void BindID_Tapped(object sender, System.EventArgs e)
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
    }
}
