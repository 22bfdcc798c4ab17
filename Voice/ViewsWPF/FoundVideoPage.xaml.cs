/*
 * Shows one user's video post and lets the viewer follow the author, praise the post, comment,
 * reward or open the author's profile. Each OnAppearing re-registers MessagingCenter handlers that
 * show toasts and set the focus button, reloads the post from SqlDB when dynamic_id is positive,
 * fills the labels from userDynamic and starts the video. Button handlers copy ids from
 * userDynamic onto the shared FoundePopViewModel before running its commands, or push popups and
 * pages that receive the same post. userDynamic must be set, directly or through dynamic_id,
 * before the page appears.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using Plugins.Toast;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Net.Http;
using System.Net.WebSockets;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Voice.ViewsWPF;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FoundVideoPage : ContentPage
	{
        /// <summary>
        /// The post on display; every handler reads it, so if it is null when the page appears,
        /// OnAppearing fails at the first field access.
        /// </summary>
        public UserDynamicData userDynamic { get; set; }

        private FoundePopViewModel _viewModel;
        /// <summary>
        /// When positive, OnAppearing replaces any caller-set userDynamic with the SqlDB record for
        /// this id; zero or negative keeps the caller's value.
        /// </summary>
        public long dynamic_id;
        public UserService DataStore;
        public FoundVideoPage ()
		{
			InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            // One view model instance is both the binding context and the target of every command
            // run below.
            BindingContext=_viewModel =new FoundePopViewModel();
        }

        public void TopBarBack(object sender, EventArgs e)
        {

            this.Navigation.PopAsync();
        }

  
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Unsubscribing before subscribing keeps repeated appearances from stacking a second
            // handler on the same message.
            MessagingCenter.Unsubscribe<FoundVideoPage, string>(this, "praiseres");
            MessagingCenter.Subscribe<FoundVideoPage, string>(this, "praiseres", (sender, arg) =>
            {
                // Any argument other than "delsuccess" shows the praise-success toast, whatever it
                // says.
                if (arg == "delsuccess")
                {
                    CrossToastPopUp.Current.ShowToastMessage("DELETE SUCCESS");
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("PRAISE SUCCESS");
                }
            });

            MessagingCenter.Unsubscribe<FoundVideoPage, string>(this, "setfocus");
            // A "success" argument fixes the button in the same disabled state that the
            // "isFocused" handler uses; anything else only shows a toast.
            MessagingCenter.Subscribe<FoundVideoPage, string>(this, "setfocus", (sender, arg) =>
            {
               
                if (arg == "success")
                {
                    btnFocus.Text = "已关注";
                    btnFocus.BackgroundColor = Color.FromHex("#5f5f6b");
                    btnFocus.IsEnabled = false;
                    CrossToastPopUp.Current.ShowToastMessage("FOCUS SUCCESS");
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("FOCUS FAILED");
                }
            });

            MessagingCenter.Unsubscribe<FoundVideoPage, bool>(this, "isFocused");
            MessagingCenter.Subscribe<FoundVideoPage, bool>(this, "isFocused", (sender, arg) =>
            {
                
                // Only true changes the button; false leaves its current text, colour and enabled
                // state untouched.
                if (arg)
                {
                    btnFocus.Text = "已关注";
                    btnFocus.BackgroundColor = Color.FromHex("#5f5f6b");
                    btnFocus.IsEnabled = false;
                }
            });

            if (dynamic_id > 0)
            {
                SqlDB db = new SqlDB();
                var foundsubDB = db.GetFoundSubByDynamicID(this.dynamic_id);

                FoundService _foundService = new FoundService();
                userDynamic = _foundService.DynamicDBToDynamicData(foundsubDB);
            }

            lbNickname.Text = userDynamic.nick_name;
            // A sexuality of 0 gets the first symbol and any other value the second; the age comes
            // from birthdate read as Unix time.
            if (userDynamic.sexuality == 0)
            {
                btnSex.Text = "♀" + Voice.Helpers.Helper.GetAgeByBirthdate(Voice.Helpers.Helper.GetDateTimeFromUnixTime(userDynamic.birthdate));
            }
            else
            {
                btnSex.Text = "♂" + Voice.Helpers.Helper.GetAgeByBirthdate(Voice.Helpers.Helper.GetDateTimeFromUnixTime(userDynamic.birthdate));
            }
            btnVip.Text = "V" + userDynamic.vip_level.ToString();
            imgbtnHeader.Source = ImageSource.FromUri(new Uri(userDynamic.avatar_url));

            lbHobbyname.Text = userDynamic.hb_name;
            lbHobbyprice.Text = userDynamic.hb_unit;

            lbDynamicTxt.Text = userDynamic.dynamic_txt;

            string[] imgList;
            // video_url holds a JSON string array; the player starts only when it has exactly one
            // entry, so an empty array, a JSON null or several URLs play nothing.
            imgList = JsonConvert.DeserializeObject<string[]>(userDynamic.video_url);
            if(imgList!=null&& imgList.Length == 1 )
            {
                videoPlayer.Source = FormsVideoLibrary.VideoSource.FromUri(imgList[0]);
                videoPlayer.Play();
            }

            // The post's author id is copied onto the view model before its focus-check command
            // runs.
            _viewModel.user_id = userDynamic.user_id;
            _viewModel.IsFocusedCommand.Execute(null);
        }

        public void RewardPop(object sender, System.EventArgs e)
        {
            RewardPopPage rewardPopPage = new RewardPopPage();
            rewardPopPage.userDynamic = userDynamic;
            Navigation.PushPopupAsync(rewardPopPage, true);
        }


        public void CommentPop(object sender, System.EventArgs e)
        {
            // The popup receives both the post id and the whole post.
            FoundePopPage rewardPopPage = new FoundePopPage();
            rewardPopPage.dynamic_id = userDynamic.dynamic_id;
            rewardPopPage.userDynamic = userDynamic;
            Navigation.PushPopupAsync(rewardPopPage, true);
        }


        private void ImageButton_Clicked(object sender, System.EventArgs e)
        {
            this.Navigation.PushAsync(new AboutMePage(userDynamic.user_id));
        }
        private void OnPlayPauseButtonClicked(object sender, System.EventArgs e)
        {
            // Only the Playing and Paused states toggle; any other status leaves the player and
            // the overlay button unchanged.
            if (videoPlayer.Status == FormsVideoLibrary.VideoStatus.Playing)
            {
                videoPlayer.Pause();
                PlayerButton.IsVisible = true;
            }
            else if (videoPlayer.Status == FormsVideoLibrary.VideoStatus.Paused)
            {
                PlayerButton.IsVisible = false;
                videoPlayer.Play();
            }
        }

        private void AnimationView_OnClick(object sender, System.EventArgs e)
        {
        }

        private void PraisePop(object sender, System.EventArgs e)
        {
            // The post id is set on the view model before its praise command runs.
            _viewModel.dynamic_id = userDynamic.dynamic_id;
            _viewModel.SavePraiseCommand.Execute(null);
        }

        private void BtnFocus_Clicked(object sender, System.EventArgs e)
        {          
            _viewModel.user_id = userDynamic.user_id;
            _viewModel.SetFocusCommand.Execute(null);
        }
        private void Avatar_Tapped(object sender, System.EventArgs e)
        {
            // Popping before pushing swaps this page for the profile, so going back from the
            // profile skips this page.
            this.Navigation.PopAsync();
            this.Navigation.PushAsync(new AboutMePage(userDynamic.user_id));
        }
    }

}
