/*
 * Shows the signed-in user's VIP status and opens VIP-perk popups. OnAppearing fills the nickname,
 * head frame and avatar from a local SqlDB read, runs the view model's GetVipCommand and listens
 * for a "getvip" message from UserService that carries UserVipData. Each message drives VipNum for
 * the level labels and progress bar, drives VipPriv for the perk icons, and stores vip_level for
 * the tap handlers. Every tap handler drops fast repeat clicks via Helper.IsFastClick(400) and
 * then pushes a MyVipPopPage built from a string key.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyVipPage : ContentPage
    {
        /// <summary>
        /// Also serves as the BindingContext; OnAppearing executes its GetVipCommand each time the
        /// page is shown.
        /// </summary>
        MyVipViewModel _viewModel;
        /// <summary>
        /// Taken from arg.vip_level in each "getvip" message, and 0 until the first one arrives;
        /// the tap handlers compare it with per-perk thresholds.
        /// </summary>
        int vip_level;
        public MyVipPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            // The chained assignment stores the same view model in the field and as the binding
            // source.
            BindingContext = _viewModel = new MyVipViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // User info is re-read on every appearance, so the header picks up changes made while
            // the page was hidden.
            var mysql = new SqlDB();
            var uinfo = mysql.GetUserInfo();
            lbNickName.Text = uinfo.nick_name;
            imgFrame.Source = uinfo.head_frame;
            ciAvatar.Source = uinfo.avatar_url;
            _viewModel.GetVipCommand.Execute(null);
            // OnAppearing can run many times for one page instance; unsubscribing first keeps a
            // single handler, so VipNum and VipPriv run once per message rather than once per past
            // appearance.
            MessagingCenter.Unsubscribe<UserService, UserVipData>(this, "getvip");
            MessagingCenter.Subscribe<UserService, UserVipData>(this, "getvip", (sender, arg) =>
            {
                VipNum(arg);
                VipPriv(arg);
                // The tap handlers use vip_level, while VipNum and VipPriv work from cur_level in
                // the same message.
                vip_level = arg.vip_level;
            });
            //统计开始
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            //统计
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }

        /// <summary>
        /// Thresholds are cumulative: cur_level 7 swaps the icons for levels 1, 2, 3, 6 and 7 but
        /// leaves those for 10, 12 and 19. Icons are only ever set to their VIP versions here,
        /// never set back.
        /// </summary>
        public void VipPriv(UserVipData vipdata)
        {
            if (vipdata == null)
                return;

            if (vipdata.cur_level >= 1)
                imgIconVip.Source = "UserVipIcon2.png";

            if (vipdata.cur_level >= 2)
                imgIconNick.Source = "ysVipIcon2.png";

            if (vipdata.cur_level >= 3)
                imgIconCard.Source = "CartVipIcon2.png";

            if (vipdata.cur_level >= 6)
                imgIconBirth.Source = "BirthdayVipIcon2.png";

            if (vipdata.cur_level >= 7)
                imgIconQuan.Source = "quanVipIcon2.png";

            if (vipdata.cur_level >= 10)
                imgIconKf.Source = "kfVipIcon2.png";

            if (vipdata.cur_level >= 12)
                imgIconDisc2.Source = "MonWelfareIcon2.png";

            if (vipdata.cur_level >= 19)
                imgIconDisc5.Source = "PrivilegeIcon2.png";
        }

        /// <summary>
        /// Pops this page from the navigation stack without awaiting the transition.
        /// </summary>
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        /// <summary>
        /// Levels below 19 show current and next level plus the remaining amount; level 19 and
        /// above is treated as the top tier.
        /// </summary>
        private async void VipNum(UserVipData vipdata)
        {
            if (vipdata != null)
            {
                if (vipdata.cur_level < 19)
                {
                    // The bar's width comes from progress_bar, and the ball sits 0.01 to its left:
                    // a progress_bar of 0.4 gives a bar width of 0.4 and a ball x of 0.39.
                    double dscale = (double)vipdata.progress_bar;
                    lbCurLevel.Text = "VIP" + vipdata.cur_level.ToString();
                    lbNextLevel.Text = "VIP" + vipdata.next_level.ToString();
                    lbUpNextLevel.Text = "VIP" + vipdata.next_level.ToString();

                    // Remaining amount to the next level, for example next_level_need 500 minus
                    // consume_total 320 shows 180.
                    decimal decBeShortOf = vipdata.next_level_need - vipdata.consume_total;
                    BeShortOf.Text = decBeShortOf.ToString();

                    AbsoluteLayout.SetLayoutBounds(vipNum, new Rectangle(0, 0.5, dscale, 6));
                    AbsoluteLayout.SetLayoutBounds(vipNumBall, new Rectangle((dscale - 0.01), 0.5, 10, 10));
                }
                else
                {
                    // At the top tier the current label is cleared, both next-level labels read
                    // VIP19, the upgrade hint is hidden, and the bar and ball are drawn at full
                    // width.
                    lbCurLevel.Text = "";
                    lbNextLevel.Text = "VIP19";
                    lbUpNextLevel.Text = "VIP19";
                    stkUplevel.IsVisible = false;
                    AbsoluteLayout.SetLayoutBounds(vipNum, new Rectangle(0, 0.5, 1, 6));
                    AbsoluteLayout.SetLayoutBounds(vipNumBall, new Rectangle(1, 0.5, 10, 10));
                }
            }
        }

        void UserIcon_Tapped(object sender, EventArgs e)
        {
            // A tap that Helper.IsFastClick(400) reports as a fast repeat is ignored.
            if (Helper.IsFastClick(400))
            {
                return;
            }

            if (vip_level >= 1)
            {
                // The string key tells MyVipPopPage which perk to present; PushPopupAsync comes
                // from the popup plugin and is not awaited.
                var popPageVip = new MyVipPopPage("headframe");
                Navigation.PushPopupAsync(popPageVip);
            }
            else
            {
                var popPageNV = new MyVipPopPage("headframe");
                Navigation.PushPopupAsync(popPageNV);
            }
        }

        void UserCard_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }

            // The card perk is checked against level 2 here, while VipPriv lights its icon from
            // cur_level 3.
            if (vip_level >= 2)
            {
                var popPageVip = new MyVipPopPage("cardframe");
                Navigation.PushPopupAsync(popPageVip);
            }
            else
            {
                var popPageNV = new MyVipPopPage("cardframe");
                Navigation.PushPopupAsync(popPageNV);
            }
        }

        void UserNickColor_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }

            if (vip_level >= 2)
            {
                var popPageVip = new MyVipPopPage("nickcolor");
                Navigation.PushPopupAsync(popPageVip);
            }
            else
            {
                var popPageNV = new MyVipPopPage("nickcolor");
                Navigation.PushPopupAsync(popPageNV);
            }
        }

        void UserCs_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }

            // The customer-service perk is checked against vip_level 5.
            if (vip_level >= 5)
            {
                var popPageVip = new MyVipPopPage("cs");
                Navigation.PushPopupAsync(popPageVip);
            }
            else
            {
                var popPageNV = new MyVipPopPage("cs");
                Navigation.PushPopupAsync(popPageNV);
            }
        }

        void UserDiscount_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }

            if (vip_level >= 5)
            {
                var popPageVip = new MyVipPopPage("discount");
                Navigation.PushPopupAsync(popPageVip);
            }
            else
            {
                var popPageNV = new MyVipPopPage("discount");
                Navigation.PushPopupAsync(popPageNV);
            }
        }

        void UserBirth_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }

            // The birthday perk is checked against vip_level 8, while VipPriv lights its icon from
            // cur_level 6.
            if (vip_level >= 8)
            {
                var popPageVip = new MyVipPopPage("birth");
                Navigation.PushPopupAsync(popPageVip);
            }
            else
            {
                var popPageNV = new MyVipPopPage("birth");
                Navigation.PushPopupAsync(popPageNV);
            }
        }

        void BtnRule_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }

            // The rules popup opens with no level check.
            var popPage = new MyVipPopPage("viprule");
            Navigation.PushPopupAsync(popPage);
        }

        void UserMonth_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }

            // The monthly-welfare popup opens with no level check.
            var popPage = new MyVipPopPage("month");
            Navigation.PushPopupAsync(popPage);
        }

        void UserPrivilege_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }

            // The privilege popup opens with no level check.
            var popPage = new MyVipPopPage("privilege");
            Navigation.PushPopupAsync(popPage);
        }
    }
}
