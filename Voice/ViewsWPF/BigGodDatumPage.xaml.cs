/*
 * Shows a skill application's photo and voice clip, lets the user edit its description and an
 * invite code, and submits it through BigGodDatumViewModel. The caller fills applyData, hobbyname
 * and hobbyid before pushing the page, and the page hands the same applyData on to the view model
 * and to BigGodVoicePage. The submit outcome arrives later as a "setresult_goddatum" message from
 * UserService, which either opens BigGodAuditPage or shows an alert. One AudioPlayer plays the
 * clip on tap and shows an alert when playback ends.
 */
using System;

using System.Timers;
using Xamarin.Forms;

using Plugin.AudioRecorder;
using Xamarin.Forms.Xaml;

using Acr.UserDialogs;
using Xamarin.Forms.Internals;

using Voice.ViewModels;
using Voice.Models;
using Voice.Services;
using Plugin.Settings;
using Voice.Helpers;
using System.Runtime.CompilerServices;
using Plugin.FilePicker;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BigGodDatumPage : ContentPage
    {
        /// <summary>
        /// Doubles as the BindingContext, and Next_Clicked loads from_user_id and applyData into it
        /// just before running the submit command.
        /// </summary>
        BigGodDatumViewModel _viewModel;

        /// <summary>
        /// Stays null until the caller sets it, so OnAppearing and Next_Clicked would throw if it
        /// is missing.
        /// </summary>
        public UserApplyAuditData applyData = null;

        AudioPlayer player = null;

        public int hobbyid = 1;
        public string hobbyname;

        public BigGodDatumPage()
        {

           
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);

            this.BindingContext = _viewModel = new BigGodDatumViewModel();

            // A single player serves every tap, and each finished playback raises Finaliza_Player,
            // which shows one alert.
            player = new AudioPlayer();
            player.FinishedPlaying += Finaliza_Player;

        }

        private void Finaliza_Player(object sender, EventArgs e)
        {

            // Opened modally on top of this page, so the user dismisses it before going on.
            Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "播放完成"));

        }
        public void TopBarBack(object sender, EventArgs e)
        {

            Navigation.PopAsync();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The caller must set applyData and hobbyname before this page appears.
            TopBarTitle.Text = hobbyname;

            //数据绑定,绑定ibPhoto
            ibPhoto.Source = applyData.hobby_imgurl;

            tapVoice.CommandParameter = applyData.hobby_voiceurl;
            Helper.GetVoiceDuration(applyData.hobby_voiceurl);

            lbWavLength.Text =  applyData.hobby_voice_length.ToString();

            // OnAppearing runs again whenever the page comes back into view, for example after
            // re-recording, so the old handler is removed first. Without this, one result would
            // push its page or alert once per visit.
            MessagingCenter.Unsubscribe<UserService, string>(this, "setresult_goddatum");

            // The handler compares the string argument exactly: "success" opens the audit page,
            // "EXISTS_SKILL_AUDIT" gets its own alert, and every other value, including null, gets
            // the generic failure alert.
            MessagingCenter.Subscribe<UserService, string>(this, "setresult_goddatum", (sender, arg) =>
            {

                if (arg == "success")
                {

                    Navigation.PushAsync(new BigGodAuditPage());

                }
                else if (arg == "EXISTS_SKILL_AUDIT")
                {
                    Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "当前技能已提过，请等待审核"));

                }
                else
                {

                    Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "设置失败"));

                }

            });
        
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        // Results that arrive while another page is on top are ignored instead of navigating from
        // this page.
        MessagingCenter.Unsubscribe<UserService, string>(this, "setresult_goddatum");
    }


        /// <summary>
        /// A description passes only at 1 to 50 characters, so null, an empty string and 51 or more
        /// characters all get the same alert.
        /// </summary>
        private void Next_Clicked(object sender, System.EventArgs e)
        {
            //判断editInfo是否填写
            if (editInfo.Text != null && editInfo.Text.Length > 0 && editInfo.Text.Length < 51)
            {
                //这两个是需要存储的

                try
                {
                    applyData.hobby_desc = editInfo.Text;

                    int inviteuserid = 0;

                    // A blank code is sent as 0. Text that fails the integer check also leaves the
                    // id at 0.
                    if (Helper.IsInteger(lbInviteCode.Text == null ? "0" : lbInviteCode.Text))
                    {
                        // If Parse throws, for example on a number too large for int, the catch
                        // below shows the invite-code alert. That catch also takes any exception
                        // from the assignments or the command.
                        inviteuserid = int.Parse(lbInviteCode.Text == null ? "0" : lbInviteCode.Text);
                    }

                    _viewModel.from_user_id = inviteuserid;

                    _viewModel.applyData = applyData;

                    // Only starts the request, and the outcome is handled by the MessagingCenter
                    // subscription set up in OnAppearing.
                    _viewModel.EditGodDescAllCommand.Execute(null);
                }
                catch
                {
                    Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "邀请码错误"));
                }

            }
            else
            {
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请填写简介或者简介超过限制字数"));

                return;
            }




        }




        private void EditInfo_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Counts characters on every edit, so 51 characters turns the labels to the second
            // color and disables btnEditVoice, and deleting one restores both.
            int num = editInfo.Text.Length;

            textNum.Text = num.ToString();

            // The 50 limit matches the "/50)" label and the check in Next_Clicked.
            if (num > 50)
            {
                textNumOne.TextColor = Color.FromHex("#e2442b");
                textNum.TextColor = Color.FromHex("#e2442b");
                textNumThree.TextColor = Color.FromHex("#e2442b");

                btnEditVoice.IsEnabled = false;
            }
            else
            {
                textNumOne.TextColor = Color.FromHex("#97979f");
                textNum.TextColor = Color.FromHex("#97979f");
                textNumThree.TextColor = Color.FromHex("#97979f");

                btnEditVoice.IsEnabled = true;
            }
        }

        private void Player_Tapped(object sender, EventArgs e)
        {
            // The parameter is the voice URL set on tapVoice in OnAppearing.
            string url = ((TappedEventArgs)e).Parameter.ToString();


            player.Play(url);

        }

        private void btnEditVoice_Clicked(object sender, EventArgs e)
        {
            var _bigGodVoicePage = new BigGodVoicePage();
            // hobbyid stays at its default of 1 unless the caller set it.
            _bigGodVoicePage.hobby_id = hobbyid;
            _bigGodVoicePage.hobbyname = hobbyname;
            _bigGodVoicePage.applyData = applyData;

            Navigation.PushAsync(_bigGodVoicePage);
        }
    }
}
