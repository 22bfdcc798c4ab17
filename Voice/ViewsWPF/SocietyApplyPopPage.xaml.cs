/*
 * A popup page where the user joins a guild using an SMS verification code sent to their stored
 * phone number. The constructor creates the SocietyViewModel, runs UserIndexCommand and hides the
 * join controls. While the page is shown, it listens for "hasguild" and "joinres" messages from
 * the view model and stops listening when it disappears. The get-code button sends the code and
 * runs a 60-second countdown on the button. The join button passes the code and invite_id to
 * JoinGuildCommand, and the result comes back through "joinres".
 */
using System;
using System.Threading.Tasks;

using Rg.Plugins.Popup.Pages;

using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SocietyApplyPopPage : PopupPage
    {
        SocietyViewModel _viewModel;
        public int invite_id = 0;//邀请人ID
        public int guild_id = 0;
        /// <summary>
        /// The full, unmasked user_name from the local database, used as the mobile number when
        /// requesting a code. It stays null if no stored user is found.
        /// </summary>
        public string userPhone;
        /// <summary>
        /// Invoked with false when the user closes the popup with the off button.
        /// </summary>
        public EventHandler<bool> ActionBack;
        public SocietyApplyPopPage() 
        {
            InitializeComponent ();
            BindingContext = _viewModel = new SocietyViewModel();

            _viewModel.UserIndexCommand.Execute(null);
            
            // The join controls stay hidden until a "hasguild" message reports that the user has
            // no guild.
            stk_join.IsVisible = false;
            btnJoinGuild.IsVisible = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Unsubscribing first stops repeated OnAppearing calls from registering the same
            // handler twice.
            MessagingCenter.Unsubscribe<SocietyViewModel, bool>(this, "joinres");
            MessagingCenter.Subscribe<SocietyViewModel, bool>(this, "joinres", (sender, arg) =>
            {
                if (arg == true)
                {
                    stk_join.IsVisible = false;
                    btnJoinGuild.IsVisible = false;
                    // On success, the popup closes, the SocietyPage window opens through the IWPF
                    // service, and a confirmation alert is shown.
                    Navigation.PopModalAsync();

                    var timer = DependencyService.Get<IWPF>();
                    timer.OpenWindows(WPFHelper.InitMain(typeof(SocietyPage)), 1002, 682, 0, 1, 0, -1, -1, false, "-1", true, false, false);

                    Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "您加入公会成功"));
                }
                else
                {
                    Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "加入公会失败"));
                }
            });

            MessagingCenter.Unsubscribe<SocietyViewModel, bool>(this, "hasguild");
            MessagingCenter.Subscribe<SocietyViewModel, bool>(this, "hasguild", (sender, arg) =>
            {
                // If the user already has a guild, the join form stays hidden and the guild is
                // loaded instead. Otherwise the form is shown and the invite for invite_id is
                // requested.
                if (arg == true)
                {
                    stk_join.IsVisible = false;
                    btnJoinGuild.IsVisible = false;
                    _viewModel.UserGuidCommand.Execute(null);
                }
                else
                {
                    stk_join.IsVisible = true;
                    btnJoinGuild.IsVisible = true;

                    _viewModel.invite_id = invite_id;
                    _viewModel.GuildInviteCommand.Execute(null);
                }
            });
                MessagingCenter.Unsubscribe<SocietyViewModel, GuildData>(this, "guildinfo");
            MessagingCenter.Subscribe<SocietyViewModel, GuildData>(this, "guildinfo", (sender, arg) =>
            {

            });

            SqlDB sqlDB = new SqlDB();
            var udat = sqlDB.GetUserInfo();
            if (udat != null)
            {
                if (udat.user_name.Length > 0)
                {
                    // The label shows a masked copy of the number, while userPhone keeps the
                    // original.
                    lb_mobile.Text = Helper.StrReplaceByStars(udat.user_name, 4, 7, "****");
                    userPhone = udat.user_name;
                }
            }
        }
        
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<SocietyViewModel, bool>(this, "joinres");
            MessagingCenter.Unsubscribe<SocietyViewModel, bool>(this, "hasguild");
            MessagingCenter.Unsubscribe<SocietyViewModel, GuildData>(this, "guildinfo");
        }

        private bool _counting;

        private void btn_getcode_Clicked(object sender, EventArgs e)
        {
            // A click is ignored if Helper.IsFastClick(400) reports a rapid repeat or if a
            // countdown is still running.
            if (Helper.IsFastClick(400) || _counting) return;
            _counting = true;
           
            _viewModel.mobile = userPhone;
            _viewModel.SendCommand.Execute(null);
            // The countdown runs on a background task. Each pass waits one second and then shows
            // the remaining seconds, so the button reads 60 after the first second and 2 after the
            // fifty-ninth.
            Task.Run(async() => {       //启动一个任务
                int i = 60;
                while (i >= 1)     //循环60次
                {
                    var res = await WaitOneSecondAsync(i);
                    var displayint = res;
                    // The button can only be changed on the main thread, so the updates are queued
                    // there from the background task.
                    Device.BeginInvokeOnMainThread(() => {
                        if (displayint >= 1)
                        {
                            btn_GetCode.IsVisible = true;
                            btn_GetCode.Text = "剩余" + displayint.ToString() + "秒";
                        }

                        // On the last pass (i = 1), the text set just above is replaced at once,
                        // so the button returns to its normal label instead of showing 1.
                        if (displayint == 1)
                        {
                            btn_GetCode.Text = "获取验证码";
                        }
                    });
                    int integer = i;
                    i = integer - 1;
                }
                _counting = false;
            });
         
        }

        /// <summary>
        /// Returns its argument unchanged after a one-second delay, so the loop gets back the value
        /// it should display.
        /// </summary>
        public async Task<int> WaitOneSecondAsync(int i)
        {
            await Task.Delay(TimeSpan.FromMilliseconds(1000));
            return i;
        }

        private void btnJoinGuild_Clicked(object sender, EventArgs e)
        {
            // The code must be exactly 4 characters after trimming. Any other input is ignored
            // without a message.
            if (string.IsNullOrEmpty(lbCode.Text?.Trim()) || lbCode.Text.Trim().Length != 4)
            {
                return;
            }

           
            _viewModel.code = lbCode.Text.Trim();

            _viewModel.invite_id = invite_id;

            _viewModel.JoinGuildCommand.Execute(null);

        }
        private void btnComplete_Clicked(object sender, EventArgs e)
        {
              Navigation.PopModalAsync();
        }

        private void OffButton_Clicked(object sender, EventArgs e)
        {
            
            Navigation.PopModalAsync();

         
            if (ActionBack != null)
            {
                ActionBack(this, false);
            }

        }

    }
}
