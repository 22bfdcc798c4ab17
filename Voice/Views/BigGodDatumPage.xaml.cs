/*
 * Lets the user write a short skill description and an optional invite code, replay the skill's
 * voice sample, and send the filled application to the view model. The constructor sets up two
 * playback-completion paths: the AudioPlayer event and a "PlayComplete" message. Both stop the
 * shared animation. OnAppearing fills the controls from applyData and subscribes to
 * "setresult_goddatum" to act on the submit result. OnDisappearing removes that subscription and
 * stops native playback. Callers must set applyData and hobbyname before the page appears, because
 * OnAppearing reads applyData without a null check.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using Plugin.AudioRecorder;
using Plugins.Toast;
using Plugins.Toast.Abstractions;
using Voice.Services;
using Voice.ViewModels;
using Voice.Models;
using Voice.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BigGodDatumPage : ContentPage
    {
        BigGodDatumViewModel _viewModel;
        public UserApplyAuditData applyData;
        AudioPlayer player;
        public int hobbyid;
        public string hobbyname;
        public string IndividualResume;
        public WordsLibrary library;
        public ContentCheck check;
        /// <summary>
        /// Static, so it is shared by every instance of this page. Player_Tapped sets it to the
        /// looping animation, and either completion handler clears it so a later completion leaves
        /// the view alone.
        /// </summary>
        private static AnimationView Animation;
        public BigGodDatumPage()
        {
            hobbyid = 1;
            IndividualResume = string.Empty;
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = _viewModel = new BigGodDatumViewModel();
            player = new AudioPlayer();
            player.FinishedPlaying += new EventHandler(Finaliza_Player);
            // Removes any earlier subscription for this page before adding one, so the handler is
            // registered once.
            MessagingCenter.Unsubscribe<MessageService, bool>(this, "PlayComplete");
            MessagingCenter.Subscribe<MessageService, bool>(this, "PlayComplete", (sender, arg) =>
            {
                // A false argument skips the toast but still stops the animation from looping.
                if (arg)
                {
                    CrossToastPopUp.Current.ShowToastMessage("播放完成", ToastLength.Short);
                }
                if (Animation != null)
                {
                    Animation.Loop = false;
                    Animation = null;
                }
            });
            this.library = new WordsLibrary(Settings.BlockWord);
            this.check = new ContentCheck(this.library);

        }
        /// <summary>
        /// Runs only for AudioPlayer playback on non-Android/iOS platforms. Unlike the message
        /// handler, it stops the animation and jumps it to its last frame (Progress = 1).
        /// </summary>
        void Finaliza_Player(object sender, EventArgs e)
        {
            CrossToastPopUp.Current.ShowToastMessage("播放完成", ToastLength.Short);
            if (Animation != null)
            {
                Animation.IsPlaying = false;
                Animation.Progress = 1;
                Animation = null;
            }
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            this.IndividualResume = string.Empty;
            Navigation.PopAsync();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            TopBarTitle.Text = hobbyname;
            ibPhoto.Source = applyData.hobby_imgurl;
            tapVoice.CommandParameter = applyData.hobby_voiceurl;
            Helper.GetVoiceDuration(applyData.hobby_voiceurl);
            lbWavLength.Text = applyData.hobby_voice_length.ToString();
            // Unsubscribing first keeps handlers from stacking when the page reappears after a
            // pushed page is popped. OnDisappearing removes the subscription, so results are
            // handled only while this page is shown.
            MessagingCenter.Unsubscribe<UserService, string>(this, "setresult_goddatum");
            MessagingCenter.Subscribe<UserService, string>(this, "setresult_goddatum", (sender, arg) =>
            {
                if (arg == "success")
                {
                    Navigation.PushAsync(new BigGodAuditPage());
                }
                else if (arg == "EXISTS_SKILL_AUDIT")
                {
                    CrossToastPopUp.Current.ShowToastMessage("当前技能已提过，请等待审核", ToastLength.Short);
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("设置失败", ToastLength.Short);
                }
            });
            // Restores a description handed in through IndividualResume. An empty value leaves the
            // editor text unchanged.
            if (this.IndividualResume != string.Empty)
            {
                editInfo.Text = this.IndividualResume;
            }
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (Device.OS == TargetPlatform.Android || Device.OS == TargetPlatform.iOS)
            {
                DependencyService.Get<IMediaPlayerService>().stopPlay();
            }
            MessagingCenter.Unsubscribe<UserService, string>(this, "setresult_goddatum");
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }
        void Next_Clicked(System.Object sender, System.EventArgs e)
        {
            // Drops the tap when Helper.IsFastClick(400) reports a repeated click.
            if (Helper.IsFastClick(400))
            {
                return;
            }
            // Accepts 1 to 50 characters, the same limit EditInfo_TextChanged shows: 50 passes, 51
            // is rejected. The length is measured on the untrimmed text, the sensitive-word check
            // uses trimmed text, and the untrimmed text is what gets stored.
            if (this.editInfo.Text != null && this.editInfo.Text.Length > 0 && this.editInfo.Text.Length < 51)
            {
                try
                {
                    List<string> badLanguageList = this.check.FindSensitiveWords(this.editInfo.Text.Trim());
                    if (badLanguageList != null && badLanguageList.Count > 0)
                    {
                        CrossToastPopUp.Current.ShowToastMessage("包含非法字符", ToastLength.Short);
                        return;
                    }
                    this.applyData.hobby_desc = this.editInfo.Text;
                    var codeint = 0;
                    // A null invite code is treated as "0", and non-integer text leaves codeint at
                    // 0. The catch below shows the invite-code toast for any exception in this
                    // block, not only parsing failures.
                    if (Helper.IsInteger(this.lbInviteCode.Text == null ? "0" : this.lbInviteCode.Text))
                    {
                        codeint = int.Parse(this.lbInviteCode.Text == null ? "0" : this.lbInviteCode.Text);
                    }
                    _viewModel.from_user_id = codeint;
                    _viewModel.applyData = this.applyData;
                    // The outcome arrives later as a "setresult_goddatum" message handled by the
                    // subscription made in OnAppearing.
                    _viewModel.EditGodDescAllCommand.Execute(null);
                }
                catch
                {
                    CrossToastPopUp.Current.ShowToastMessage("邀请码错误", ToastLength.Short);
                }
               
            }
            else
            {
                CrossToastPopUp.Current.ShowToastMessage("请填写简介或者简介超过限制字数", ToastLength.Short);
            }
        }
        void EditInfo_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            var num = this.editInfo.Text.Length;
            this.textNum.Text = num.ToString();
            // Over 50 characters, the counter turns red and btnEditVoice is disabled. Next_Clicked
            // checks the limit again on its own.
            if (num > 50)
            {
                this.textNumOne.TextColor= Color.FromHex("#e2442b");
                this.textNum.TextColor = Color.FromHex("#e2442b");
                this.textNumThree.TextColor = Color.FromHex("#e2442b");
                this.btnEditVoice.IsEnabled = false;
            }
            else
            {
                this.textNumOne.TextColor = Color.FromHex("#97979f");
                this.textNum.TextColor = Color.FromHex("#97979f");
                this.textNumThree.TextColor = Color.FromHex("#97979f");
                this.btnEditVoice.IsEnabled = true;
            }

        }
        void Player_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                // The parameter is the voice URL that OnAppearing stored on tapVoice.
                string path = (((TappedEventArgs)e).Parameter).ToString();
                // The animation starts only when the displayed length is not "0", but playback is
                // attempted either way.
                if (!this.lbWavLength.Text.Trim().Equals("0"))
                {
                    this.animationView.Loop = true;
                    this.animationView.Play();
                    Animation = this.animationView;
                }
                if (Device.OS == TargetPlatform.Android || Device.OS == TargetPlatform.iOS)
                {
                    String content = string.Empty;
                    // Passes MessageService as the type argument, which matches the sender type of
                    // the "PlayComplete" subscription that ends the animation.
                    DependencyService.Get<IMediaPlayerService>().startPlay<MessageService>(path, ref content);
                }
                else
                {
                    // On other platforms, FinishedPlaying on this player calls Finaliza_Player
                    // when playback ends.
                    player.Play(path);
                }
            }
            catch
            {
                // ignored
            }
        }
        void btnEditVoice_Clicked(System.Object sender, System.EventArgs e)
        {
            var page = new BigGodVoicePage();
            page.hobby_id = this.hobbyid;
            page.hobbyname = hobbyname;
            page.applyData = this.applyData;
            // Passes the current editor text, the hobby id, the name and applyData on to the voice
            // page.
            page.IndividualResume = this.editInfo.Text;
            Navigation.PushAsync(page);
        }

    }
}
