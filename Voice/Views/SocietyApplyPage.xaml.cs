/*
 * Lets the signed-in user join a guild through an invite. Each time the page appears it resets the
 * button visibility, passes invite_id to the view model, runs the invite and user lookups, and
 * re-subscribes to view-model messages that replace the join controls with a completion button.
 * The phone number read from the local user database is used for the verification-code request,
 * which starts a 60-second countdown on the code button. Joining requires a four-character code.
 */
using System;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using Plugins.Toast;
using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SocietyApplyPage : ContentPage
    {
        SocietyViewModel _viewModel;
        /// <summary>
        /// Callers must set this before the page appears, because OnAppearing copies it into the
        /// view model.
        /// </summary>
        public int invite_id = 0;
        public int guild_id = 0;
        public string userPhone;
        /// <summary>
        /// Set when a code request starts and cleared on the main thread once the countdown loop
        /// ends, so taps during the countdown are ignored.
        /// </summary>
        private bool _countingDown = false;
        public SocietyApplyPage()
        {
            InitializeComponent();
            BindingContext = _viewModel = new SocietyViewModel();
            // The join controls stay hidden until OnAppearing shows them.
            btnComplete.IsVisible = false;
            stk_join.IsVisible = false;
            btnJoinGuild.IsVisible = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            stk_join.IsVisible = true;
            btnJoinGuild.IsVisible = true;
            btnComplete.IsVisible = false;
            _viewModel.invite_id = invite_id;
            _viewModel.GuildInviteCommand.Execute(null);
            _viewModel.UserIndexCommand.Execute(null);
            // Unsubscribing first keeps one handler per message when the page reappears; otherwise
            // each visit would add another callback.
            MessagingCenter.Unsubscribe<SocietyViewModel, bool>(this, "joinres");
            MessagingCenter.Subscribe<SocietyViewModel, bool>(this, "joinres", (sender, arg) =>
            {
                // Only a true result switches to the completion state; false leaves the join form
                // visible.
                if(arg == true)
                {
                    CrossToastPopUp.Current.ShowToastMessage("您加入公会成功");
                    stk_join.IsVisible = false;
                    btnJoinGuild.IsVisible = false;
                    btnComplete.IsVisible = true;
                }
            });
            MessagingCenter.Unsubscribe<SocietyViewModel, bool>(this, "hasguild");
            MessagingCenter.Subscribe<SocietyViewModel, bool>(this, "hasguild", (sender, arg) =>
            {
                if (arg == true)
                {
                    stk_join.IsVisible = false;
                    btnJoinGuild.IsVisible = false;
                    btnComplete.IsVisible = true;
                    _viewModel.UserGuidCommand.Execute(null);
                }
            });
            MessagingCenter.Unsubscribe<SocietyViewModel, GuildData>(this, "guildinfo");
            MessagingCenter.Subscribe<SocietyViewModel, GuildData>(this, "guildinfo", (sender, arg) =>
            {
            });

            SqlDB sqlDB = new SqlDB();
            UserInfoDB model = sqlDB.GetUserInfo();
            // The labels and userPhone are filled only when a stored user has a non-empty
            // user_name; otherwise userPhone stays null.
            if (model != null && model.user_name.Length > 0)
            {
                lb_mobile.Text = Helper.StrReplaceByStars(model.user_name, 4, 7, "****");
                lb_nickName.Text = model.nick_name;
                imgAvatar.Source = model.avatar_url;
                userPhone = model.user_name;
            }

            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        private void btn_getcode_Clicked(object sender, EventArgs e)
        {
            // IsFastClick(400) drops rapid repeat taps, and _countingDown blocks a new request
            // while a countdown is running.
            if (Helper.IsFastClick(400) || _countingDown)
            {
                return;
            }
            _viewModel.mobile = userPhone;
            _countingDown = true;
            _viewModel.SendCommand.Execute(null);
            // The loop runs off the UI thread and waits about a second per step. The label shows
            // 剩余60秒 down to 剩余2秒; at i = 1 the same dispatch sets 剩余1秒 and then overwrites it with
            // 获取验证码.
            Task.Run(async () =>
            {
                for (int i = 60; i >= 1; i--)
                {
                    int displayint = await WaitOneSecondAsync(i);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (displayint >= 1)
                        {
                            btn_GetCode.IsVisible = true;
                            btn_GetCode.Text = "剩余" + displayint + "秒";
                        }
                        if (displayint == 1)
                        {
                            btn_GetCode.Text = "获取验证码";
                        }
                    });
                }
                // The flag is cleared about sixty seconds after the tap, which re-enables the
                // button handler.
                Device.BeginInvokeOnMainThread(() => _countingDown = false);
            });
        }
        /// <summary>
        /// 模拟异步任务
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public async Task<int> WaitOneSecondAsync(int i)
        {
            await Task.Delay(TimeSpan.FromMilliseconds(1000));
            return i;
        }

        private void btnJoinGuild_Clicked(object sender, EventArgs e)
        {
            // Example: " 1234 " trims to "1234" and passes, while "123" or an empty entry returns
            // without sending a request.
            if (String.IsNullOrEmpty(lbCode.Text?.Trim())|| lbCode.Text.Trim().Length!=4)
            {
                return;
            }
            _viewModel.code = lbCode.Text.Trim();
            // invite_id is copied again so the view model holds the page's current value for the
            // join call.
            _viewModel.invite_id = invite_id;
            _viewModel.JoinGuildCommand.Execute(null);
        }

        private void btnComplete_Clicked(object sender, EventArgs e)
        {
            // The pop is not awaited, so the handler returns before navigation completes.
            Navigation.PopAsync();
        }
    }
}
