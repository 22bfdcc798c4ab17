/*
 * Shows one user's dynamic post with its single video, author details and a follow button, and
 * lets the viewer praise it, follow the author, open reward or comment popups, or go to the
 * author's profile. OnAppearing loads the post: from the local database when dynamic_id is
 * positive, otherwise from the userDynamic object already assigned. It then fills the labels and
 * starts the video. Follow and praise results come back as MessagingCenter messages, which the
 * page turns into toasts and a locked follow button. The view model is the binding context and
 * carries the ids its commands act on.
 */
namespace Voice.Views
{
    using System;

    using Voice.Services;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using System.Net.Http;
    using Xamarin.Essentials;

    using PanCardView;
    using PanCardView.EventArgs;
    using Xamarin.Forms.Internals;
    using Aliyun.OSS;
    using Plugin.Media.Abstractions;
    using Plugin.Media;
    using Newtonsoft.Json;
    using Rg.Plugins.Popup.Extensions;
    using Voice.ViewModels;
    using Voice.Models;
    using Plugins.Toast;


    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FoundVideoPage : ContentPage
    {
        /// <summary>
        /// Created in the constructor and shared by the praise, follow-check and follow commands,
        /// which are given ids through its fields and run with a null parameter.
        /// </summary>
        FoundePopViewModel _viewModel;
        public Models.UserDynamicData userDynamic { get; set; }

        /// <summary>
        /// When positive, OnAppearing reloads userDynamic from the local database and replaces any
        /// value already assigned.
        /// </summary>
        public long dynamic_id;
        public UserService DataStore;
        public FoundVideoPage()
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            BindingContext = _viewModel = new FoundePopViewModel();
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Each subscription is removed before it is added again, so a page that appears
            // several times keeps one handler per message instead of showing repeated toasts.
            MessagingCenter.Unsubscribe<FoundVideoPage, string>(this, "praiseres");
            MessagingCenter.Subscribe<FoundVideoPage, string>(this, "praiseres", (sender, arg) =>
            {
                if (arg=="delsuccess")
                    CrossToastPopUp.Current.ShowToastMessage("DELETE SUCCESS", Plugins.Toast.Abstractions.ToastLength.Short);
                else
                    CrossToastPopUp.Current.ShowToastMessage("PRAISE SUCCESS", Plugins.Toast.Abstractions.ToastLength.Short);
            });

            MessagingCenter.Unsubscribe<FoundePopPage, string>(this, "setresult");
            // This subscription listens for messages sent from the comment popup page, not from
            // this page, and also reports a cancelled follow.
            MessagingCenter.Subscribe<FoundePopPage, string>(this, "setresult", (sender, arg) =>
            {
                if (arg == "success")
                {
                    // A successful follow turns the button grey, sets its followed label and
                    // disables it, so the author cannot be followed twice from this page.
                    btnFocus.Text = "已关注";
                    btnFocus.BackgroundColor = Color.FromHex("#5f5f6b");
                    btnFocus.IsEnabled = false;

                    CrossToastPopUp.Current.ShowToastMessage("加关注成功", Plugins.Toast.Abstractions.ToastLength.Short);
                }
                else if (arg == "cancelsuccess")
                    CrossToastPopUp.Current.ShowToastMessage("取消关注成功", Plugins.Toast.Abstractions.ToastLength.Short);
                else
                    CrossToastPopUp.Current.ShowToastMessage("关注失败", Plugins.Toast.Abstractions.ToastLength.Short);
            });

            MessagingCenter.Unsubscribe<FoundVideoPage, string>(this, "setfocus");
            MessagingCenter.Subscribe<FoundVideoPage, string>(this, "setfocus", (sender, arg) =>
            {
                if (arg == "success")
                {
                    btnFocus.Text = "已关注";
                    btnFocus.BackgroundColor = Color.FromHex("#5f5f6b");
                    btnFocus.IsEnabled = false;
                    
                    CrossToastPopUp.Current.ShowToastMessage("FOCUS SUCCESS", Plugins.Toast.Abstractions.ToastLength.Short);
                }
                else
                    CrossToastPopUp.Current.ShowToastMessage("FOCUS FAILED", Plugins.Toast.Abstractions.ToastLength.Short);
            });
            MessagingCenter.Unsubscribe<FoundVideoPage, bool>(this, "isFocused");
            // Only a true value changes the button, and a false value leaves it as it is.
            MessagingCenter.Subscribe<FoundVideoPage, bool>(this, "isFocused", (sender, arg) =>
            {
                if (arg)
                {
                    btnFocus.Text = "已关注";
                    btnFocus.BackgroundColor = Color.FromHex("#5f5f6b");
                    btnFocus.IsEnabled = false;
                }
            });
            // Either dynamic_id must be positive or userDynamic must be set before the page
            // appears, because every line below reads userDynamic.
            if (dynamic_id>0)
            {
                SqlDB sqldb = new SqlDB();
                Models.DynamicDB dynamic = sqldb.GetFoundSubByDynamicID(dynamic_id);
                userDynamic = new FoundService().DynamicDBToDynamicData(dynamic);
            }
            lbNickname.Text = userDynamic.nick_name;
            // A sexuality of 0 gets the ♀ sign and any other value gets ♂, followed by the age
            // computed from the Unix birthdate, so a value of 1 with an age of 25 shows "♂25".
            if (userDynamic.sexuality == 0)
                btnSex.Text = "♀" + Helpers.Helper.GetAgeByBirthdate(Helpers.Helper.GetDateTimeFromUnixTime(userDynamic.birthdate)).ToString();
            else
                btnSex.Text = "♂" + Helpers.Helper.GetAgeByBirthdate(Helpers.Helper.GetDateTimeFromUnixTime(userDynamic.birthdate)).ToString();
            // The VIP level is shown after a V prefix, so level 3 shows "V3".
            btnVip.Text = "V" + userDynamic.vip_level;
            // An author without an avatar (it is optional at sign-in) shows none; the Uri
            // constructor throws when avatar_url is not an absolute URI.
            imgbtnHeader.Source = string.IsNullOrEmpty(userDynamic.avatar_url) ? null : ImageSource.FromUri(new Uri(userDynamic.avatar_url));
            lbHobbyname.Text = userDynamic.hb_name;
            lbHobbyprice.Text = userDynamic.hb_unit;
            lbDynamicTxt.Text = userDynamic.dynamic_txt;

            // video_url holds a JSON array of URL strings, and the player is loaded and started
            // only when it has exactly one entry.
            string[] videourls = JsonConvert.DeserializeObject<string[]>(userDynamic.video_url);
            if(videourls!=null && videourls.Length == 1)
            {
                videoPlayer.Source = FormsVideoLibrary.VideoSource.FromUri(videourls[0]);
                videoPlayer.Play();
            }

            // The author's id is placed in the view model before the follow check runs, so the
            // check is made against this post's author.
            _viewModel.user_id = userDynamic.user_id;
            _viewModel.IsFocusedCommand.Execute(null);

            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        public void RewardPop(object sender, EventArgs e)
        {
            RewardPopPage rewardPop = new RewardPopPage();
            rewardPop.userDynamic = this.userDynamic;
            Navigation.PushPopupAsync(rewardPop);
        }
        public void CommentPop(object sender, EventArgs e)
        {
            FoundePopPage commentPop = new FoundePopPage();
            commentPop.dynamic_id = userDynamic.dynamic_id;
            commentPop.userDynamic = this.userDynamic;
            Navigation.PushPopupAsync(commentPop);
        }
        void ImageButton_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new AboutMePage(userDynamic.user_id));
        }

        void OnPlayPauseButtonClicked(object sender, EventArgs e)
        {
            // Only the Playing and Paused states toggle, and other states such as loading leave
            // the player and the overlay button unchanged.
            if (videoPlayer.Status == FormsVideoLibrary.VideoStatus.Playing)
            {
                videoPlayer.Pause();
                // The overlay button is shown while the video is paused and hidden again once
                // playback resumes.
                PlayerButton.IsVisible = true;
            }
            else if (videoPlayer.Status == FormsVideoLibrary.VideoStatus.Paused)
            {
                PlayerButton.IsVisible = false;
                videoPlayer.Play();
            }
        }

        private void AnimationView_OnClick(object sender, EventArgs e)
        {
        }
        private void PraisePop(object sender, EventArgs e)
        {
            // The post id is copied into the view model just before the praise command runs,
            // because the command is executed with no parameter.
            _viewModel.dynamic_id = userDynamic.dynamic_id;
            _viewModel.SavePraiseCommand.Execute(null);
        }
        private void BtnFocus_Clicked(object sender, EventArgs e)
        {
            _viewModel.user_id = userDynamic.user_id;
            _viewModel.SetFocusCommand.Execute(null);
        }
        private void Avatar_Tapped(object sender, EventArgs e)
        {
            // The current page is popped before the profile is pushed, so the profile replaces
            // this page on the navigation stack.
            Navigation.PopAsync();
            Navigation.PushAsync(new AboutMePage(userDynamic.user_id));
        }
    }
}
