/*
 * Shows the signed-in user's VIP status page. Profile text and images come from the local SqlDB
 * record, while the VIP level, progress and wallet data arrive later through MessagingCenter
 * messages. OnAppearing starts the view model's frame, wallet and VIP commands, then re-registers
 * handlers that react to VIP data, wallet data and save confirmations. When VIP data arrives,
 * VipNum records the level and fills the progress widgets, and VipPriv swaps in the privilege
 * icons the level has unlocked. Tap handlers open MyVipPopPage modally, passing a string key that
 * picks which panel it shows.
 */
using System;
using FFImageLoading.Transformations;
using Plugins.Toast;
using Refractored.XamForms.PullToRefresh;
using Voice.Models;
using Voice.Resx;
using Voice.Services;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyVipPage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and also used as the BindingContext, so XAML bindings
        /// and the command calls in OnAppearing share one instance.
        /// </summary>
        MyVipWpfViewModel _viewModel;

        /// <summary>
        /// Defaults to 0 and is set only by VipNum, so the tap handlers see 0 until the first
        /// "getvip" message has been handled.
        /// </summary>
        int vip_level;
        /// <summary>
        /// Set from each "getWallet" message; nothing in this class reads it.
        /// </summary>
        int bill_count;

        string cardframeurl = "";
        string headframeurl = "";
        string chatpopframeurl = "";
        string approachframeurl = "";

        public MyVipPage ()
		{
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);

            // The assignment returns the new view model, so one object is both stored in
            // _viewModel and bound to the page.
            BindingContext = _viewModel = new MyVipWpfViewModel();
        }
        /// <summary>
        /// Runs every time the page becomes visible, not just once, so all data is reloaded and
        /// every subscription below is refreshed on each appearance.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
           
            // The results of these commands come back as MessagingCenter messages, which the
            // subscriptions registered further down in this method handle.
            _viewModel.GetFrameCommand.Execute(null);
            _viewModel.GetWalletCommand.Execute(null);
            _viewModel.GetVipCommand.Execute(null);

            // Reads the locally stored user record on each appearance, so header fields reflect
            // whatever was last saved to the database.
            SqlDB userdb = new SqlDB();
            UserInfoDB userinfo = userdb.GetUserInfo();

            lbNickName.Text = userinfo.nick_name;

            // The same head frame and avatar sources go to two controls each; both must be updated
            // together or the two views drift apart.
            imgFrame.Source = userinfo.head_frame;

            userBImg.Source = userinfo.head_frame;

            imgHeader.Source = userinfo.avatar_url;

            ciAvatar.Source = userinfo.avatar_url;

            cordBImg.Source = userinfo.card_frame;

            // Each Unsubscribe before Subscribe keeps exactly one handler per message. Without it,
            // every return to this page would add another handler, and one save would open several
            // alert popups.
            MessagingCenter.Unsubscribe<MyVipWpfViewModel, string>(this, "setpop");
            MessagingCenter.Subscribe<MyVipWpfViewModel, string>(this, "setpop", (sender, arg) =>
            {
                // The sender type in the subscription must match exactly: only "setpop" messages
                // sent with MyVipWpfViewModel as the sender reach this handler.
                Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "聊天气泡保存成功"));
            });

            MessagingCenter.Unsubscribe<MyVipWpfViewModel, string>(this, "setenter");
            MessagingCenter.Subscribe<MyVipWpfViewModel, string>(this, "setenter", (sender, arg) =>
            {
                Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "进场特效保存成功"));
            });

            MessagingCenter.Unsubscribe<MyVipWpfViewModel, string>(this, "setcard");
            MessagingCenter.Subscribe<MyVipWpfViewModel, string>(this, "setcard", (sender, arg) =>
            {
                Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "名片框保存成功"));
            });

            MessagingCenter.Unsubscribe<MyVipWpfViewModel, string>(this, "sethead");
            MessagingCenter.Subscribe<MyVipWpfViewModel, string>(this, "sethead", (sender, arg) =>
            {
                Navigation.PushModalAsync(new AlertPopPage("MSG_CONFIRM", "", "头像框保存成功"));
            });

            // Unlike the other messages, this one is expected from a UserService sender. A
            // "getvip" message sent by the view model itself would not reach this handler.
            MessagingCenter.Unsubscribe<UserService, UserVipData>(this, "getvip");
            MessagingCenter.Subscribe<UserService, UserVipData>(this, "getvip", (sender, arg) =>
            {
                // VipNum runs first and reads vipdata without checking it, so a null payload fails
                // there before VipPriv's null check is reached.
                VipNum(arg);
                VipPriv(arg);
            });

            // Only bill_count is taken from the wallet payload; the other UserDataData fields are
            // ignored here.
            MessagingCenter.Unsubscribe<MyVipWpfViewModel, UserDataData>(this, "getWallet");
            MessagingCenter.Subscribe<MyVipWpfViewModel, UserDataData>(this, "getWallet", (sender, arg) =>
            {
                bill_count = arg.bill_count;
            });
        }
        /// <summary>
        /// Pops this page from the navigation stack; the returned task is not awaited.
        /// </summary>
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
     
        /// <summary>
        /// Each check is independent and uses &gt;=, so icons accumulate. For example, cur_level 7
        /// lights the VIP, nick, card, birthday and quan icons, and leaves kf, month and TQ
        /// unchanged.
        /// </summary>
        public void VipPriv(UserVipData vipdata)
        {
            // A null payload leaves every icon as it is.
            if (vipdata == null)
            {
                return;
            }

            // The method only ever switches icons to their unlocked images and never resets them,
            // so a lower level in a later message does not turn icons back off.
            if (vipdata.cur_level >= 1)
            {
                imgIconVip.Source = "Assets/UserVipIcon2.png";
            }

            if (vipdata.cur_level >= 2)
            {
                imgIconNick.Source = "Assets/ysVipIcon2.png";
            }

            if (vipdata.cur_level >= 3)
            {
                imgIconCard.Source = "Assets/CartVipIcon2.png";
            }

            if (vipdata.cur_level >= 6)
            {
                imgIconBirth.Source = "Assets/BirthdayVipIcon2.png";
            }

            if (vipdata.cur_level >= 7)
            {
                imgIconQuan.Source = "Assets/quanVipIcon2.png";
            }

            if (vipdata.cur_level >= 10)
            {
                imgIconKf.Source = "Assets/kfVipIcon2.png";
            }

            if (vipdata.cur_level >= 12)
            {
                imgIconMonth.Source = "Assets/MonWelfareIcon2.png";
            }

            if (vipdata.cur_level >= 19)
            {
                imgIconTQ.Source = "Assets/PrivilegeIcon2.png";
            }

        }
        /// <summary>
        /// Unlike VipPriv, this matches exact levels. Each listed case sets its own fixed set of
        /// icons, and any level with an empty case or no case at all (such as 4, 13 or 30) changes
        /// nothing.
        /// </summary>
        public void ShowVip(int viplevel)
        {
            switch (viplevel)
            {
                case 0:
                    break;
                case 1:
                    imgIconVip.Source = "Assets/UserVipIcon2.png";
                    break;
                case 2:
                    imgIconVip.Source = "Assets/UserVipIcon2.png";
                    imgIconNick.Source = "Assets/ysVipIcon2.png";
                    break;
                case 3:
                    imgIconVip.Source = "Assets/UserVipIcon2.png";
                    imgIconNick.Source = "Assets/ysVipIcon2.png";
                    imgIconCard.Source = "Assets/CartVipIcon2.png";
                    break;
                case 4:
                    break;
                case 5:
                    break;
                case 6:
                    imgIconVip.Source = "Assets/UserVipIcon2.png";
                    imgIconNick.Source = "Assets/ysVipIcon2.png";
                    imgIconCard.Source = "Assets/CartVipIcon2.png";
                    imgIconBirth.Source = "Assets/BirthdayVipIcon2.png";
                    break;
                case 7:
                    imgIconVip.Source = "Assets/UserVipIcon2.png";
                    imgIconNick.Source = "Assets/ysVipIcon2.png";
                    imgIconCard.Source = "Assets/CartVipIcon2.png";
                    imgIconQuan.Source = "Assets/quanVipIcon2.png";
                    imgIconBirth.Source = "Assets/BirthdayVipIcon2.png";
                    break;
                case 8:
                    break;
                case 9:
                    break;
                case 10:
                    imgIconVip.Source = "Assets/UserVipIcon2.png";
                    imgIconNick.Source = "Assets/ysVipIcon2.png";
                    imgIconCard.Source = "Assets/CartVipIcon2.png";
                    imgIconKf.Source = "Assets/kfVipIcon2.png";
                    imgIconQuan.Source = "Assets/quanVipIcon2.png";
                    imgIconBirth.Source = "Assets/BirthdayVipIcon2.png";
                    break;
                case 11:
                    break;
                case 12:
                    imgIconVip.Source = "Assets/UserVipIcon2.png";
                    imgIconNick.Source = "Assets/ysVipIcon2.png";
                    imgIconCard.Source = "Assets/CartVipIcon2.png";
                    imgIconKf.Source = "Assets/kfVipIcon2.png";
                    imgIconQuan.Source = "Assets/quanVipIcon2.png";
                    imgIconBirth.Source = "Assets/BirthdayVipIcon2.png";
                    imgIconMonth.Source = "Assets/MonWelfareIcon2.png";
                    break;
                case 19:
                    imgIconVip.Source = "Assets/UserVipIcon2.png";
                    imgIconNick.Source = "Assets/ysVipIcon2.png";
                    imgIconCard.Source = "Assets/CartVipIcon2.png";
                    imgIconKf.Source = "Assets/kfVipIcon2.png";
                    imgIconQuan.Source = "Assets/quanVipIcon2.png";
                    imgIconBirth.Source = "Assets/BirthdayVipIcon2.png";
                    imgIconMonth.Source = "Assets/MonWelfareIcon2.png";
                    imgIconTQ.Source = "Assets/PrivilegeIcon2.png";
                    break;
                case 29:
                    imgIconVip.Source = "Assets/UserVipIcon2.png";
                    imgIconNick.Source = "Assets/ysVipIcon2.png";
                    imgIconCard.Source = "Assets/CartVipIcon2.png";
                    imgIconKf.Source = "Assets/kfVipIcon2.png";
                    imgIconQuan.Source = "Assets/quanVipIcon2.png";
                    imgIconBirth.Source = "Assets/BirthdayVipIcon2.png";
                    break;
            }
        }
        /// <summary>
        /// Uses vip_level for the label and the stored field, while VipPriv uses cur_level to
        /// choose icons, so the two can differ if the payload's fields differ.
        /// </summary>
        public void VipNum(UserVipData vipdata)
        {
            this.spVip.Text = "VIP" + vipdata.vip_level.ToString();
            // Stored so the tap handlers can compare against it later.
            vip_level = vipdata.vip_level;

            // progress_bar is used directly as the width of the progress bar below.
            double numstars = (double)vipdata.progress_bar;
            this.spSpend.Text = vipdata.consume_total.ToString();

            this.spNextneed.Text = vipdata.next_level_need.ToString();

            // The bar is placed at x 0, y 0.5 with height 12. Whether these values, and the width
            // from progress_bar, are absolute or proportional depends on vipNums's AbsoluteLayout
            // flags.
            AbsoluteLayout.SetLayoutBounds(vipNums, new Rectangle(0, 0.5, numstars, 12));
        }       

        /// <summary>
        /// Each handler opens MyVipPopPage modally, and the string key passed in selects what that
        /// page shows.
        /// </summary>
        void UserIcon_Tapped(object sender, EventArgs e)
        {
            MyVipPopPage vippopPage = new MyVipPopPage("headframe");
            Navigation.PushModalAsync(vippopPage);
        }

        /// <summary>
        /// Both branches open the same "cardframe" page, so vip_level does not change what the user
        /// sees here.
        /// </summary>
        void UserCard_Tapped(object sender, EventArgs e)
        {
            if (vip_level >= 2)
            {
                MyVipPopPage vippopPage = new MyVipPopPage("cardframe");
                Navigation.PushModalAsync(vippopPage);
            }
            else {
                MyVipPopPage vippopPage = new MyVipPopPage("cardframe");
                Navigation.PushModalAsync(vippopPage);
            }
            
        }
        /// <summary>
        /// As with the card frame, the level check leads to the same "nickcolor" page either way.
        /// </summary>
        void UserNickColor_Tapped(object sender, EventArgs e)
        {
            if (vip_level >= 2) {
                MyVipPopPage vippopPage = new MyVipPopPage("nickcolor");
                Navigation.PushModalAsync(vippopPage);
            }
            else
            {
                MyVipPopPage vippopPage = new MyVipPopPage("nickcolor");
                Navigation.PushModalAsync(vippopPage);
            }
        }
        /// <summary>
        /// Threshold 5 is compared against vip_level from the last "getvip" message; both branches
        /// open "cs".
        /// </summary>
        void UserCs_Tapped(object sender, EventArgs e)
        {
            if (vip_level >= 5)
            {
                MyVipPopPage vippopPage = new MyVipPopPage("cs");
                Navigation.PushModalAsync(vippopPage);
            }
            else {

                MyVipPopPage vippopPage = new MyVipPopPage("cs");
                Navigation.PushModalAsync(vippopPage);
            }
        }
        /// <summary>
        /// Both branches open "discount" whatever the level.
        /// </summary>
        void UserDiscount_Tapped(object sender, EventArgs e)
        {
            if (vip_level >= 5)
            {
                MyVipPopPage vippopPage = new MyVipPopPage("discount");
                Navigation.PushModalAsync(vippopPage);
            }
            else {
                MyVipPopPage vippopPage = new MyVipPopPage("discount");
                Navigation.PushModalAsync(vippopPage);
            }
        }
        /// <summary>
        /// Uses threshold 8, while VipPriv unlocks the birthday icon from level 6; both branches
        /// open "birth".
        /// </summary>
        void UserBirth_Tapped(object sender, EventArgs e)
        {
            if (vip_level >= 8)
            {
                MyVipPopPage vippopPage = new MyVipPopPage("birth");
                Navigation.PushModalAsync(vippopPage);
            }
            else {
                MyVipPopPage vippopPage = new MyVipPopPage("birth");
                Navigation.PushModalAsync(vippopPage);
            }
        }
        /// <summary>
        /// Opens the rules panel without any level check.
        /// </summary>
        void BtnRule_Clicked(object sender, EventArgs e)
        {
            MyVipPopPage vippopPage = new MyVipPopPage("viprule");
            Navigation.PushModalAsync(vippopPage);
        }
        /// <summary>
        /// No level check here; the page is opened with the "month" key for any user.
        /// </summary>
        void UserMonth_Tapped(object sender, EventArgs e)
        {
            MyVipPopPage vippopPage = new MyVipPopPage("month");
            Navigation.PushModalAsync(vippopPage);
        }
        /// <summary>
        /// Opens the "privilege" panel for any level; VipPriv shows the matching icon as unlocked
        /// only from level 19.
        /// </summary>
        void UserPrivilege_Tapped(object sender, EventArgs e)
        {
            MyVipPopPage vippopPage = new MyVipPopPage("privilege");
            Navigation.PushModalAsync(vippopPage);
        }
    }
}
