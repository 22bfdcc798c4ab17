/*
 * Shows a single video post: the author's nickname and avatar, the post text, and the post's
 * video, which starts playing. The data comes from userDynamic, which the caller sets before the
 * page appears. If dynamic_id is positive, that data is reloaded from the local database instead.
 * Follow, follow-state and praise actions are handed to the shared view model's commands. Reward
 * and comment actions open popups that receive the current post. MessagingCenter results are
 * turned into toast messages.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;

using Plugins.Toast;
using Rg.Plugins.Popup.Extensions;

using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using FFImageLoading.Transformations;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FoundVideosNewPage : ContentPage
    {
        /// <summary>
        /// Serves as the BindingContext; the page copies user fields into it before running its
        /// commands.
        /// </summary>
        private FoundePopViewModel _viewModel;
        /// <summary>
        /// Must be non-null when the page appears, because OnAppearing reads its fields before
        /// checking dynamic_id.
        /// </summary>
        public Models.UserDynamicData userDynamic { get; set; }

        /// <summary>
        /// Zero keeps the passed-in userDynamic; any positive value makes OnAppearing replace it
        /// with the record loaded by this id.
        /// </summary>
        public long dynamic_id = 0;

        public FoundVideosNewPage()
        {
            InitializeComponent();

         
            // The bar is hidden, so TopBarBack is the page's own way back.
            NavigationPage.SetHasNavigationBar(this, false);

            BindingContext = _viewModel = new FoundePopViewModel();

        }
        private void OnPlayPauseButtonClicked(object sender, EventArgs e)
        {
         
        }
        private void TopBarBack(object sender, EventArgs e)
        {
            // 回上一页
            Navigation.PopAsync();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
          


            // Unsubscribing first keeps repeated OnAppearing calls from stacking handlers and
            // showing the same toast several times.
            MessagingCenter.Unsubscribe<FoundVideosNewPage, string>(this, "praiseres");
            MessagingCenter.Subscribe<FoundVideosNewPage, string>(this, "praiseres", (sender, arg) => {
                // Any argument other than "delsuccess" shows the praise toast.
                if (arg == "delsuccess")
                {
                    CrossToastPopUp.Current.ShowToastMessage("DELETE SUCCESS");
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("PRAISE SUCCESS");
                }
            });



            MessagingCenter.Unsubscribe<FoundVideosNewPage, string>(this, "setresult");
            MessagingCenter.Subscribe<FoundVideosNewPage, string>(this, "setresult", (sender, arg) => {
                // Three outcomes: "success", "cancelsuccess", and any other value, which shows the
                // failure toast.
                if (arg == "success")
                {

                    CrossToastPopUp.Current.ShowToastMessage("加关注成功");

                }
                else if(arg == "cancelsuccess")
                {
                    CrossToastPopUp.Current.ShowToastMessage("取消关注成功");
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage("关注失败");
                }

            });

            MessagingCenter.Unsubscribe<FoundVideosNewPage, string>(this, "setfocus");
            MessagingCenter.Subscribe<FoundVideosNewPage, string>(this, "setfocus", (sender, arg) => {
                

            });

            MessagingCenter.Unsubscribe<FoundVideosNewPage, bool>(this, "isFocused");
            MessagingCenter.Subscribe<FoundVideosNewPage, bool>(this, "isFocused", (sender, arg) => {

              
            });


            _viewModel.sexuality = userDynamic.sexuality;
            _viewModel.age = userDynamic.age;
            _viewModel.vip_level = userDynamic.vip_level;
            // The view model fields are copied again after the reload, so they match the database
            // record rather than the passed-in data.
            if(dynamic_id > 0)
            {
               
                SqlDB dB = new SqlDB();
                DynamicDB d1 = dB.GetFoundSubByDynamicID(dynamic_id);
                userDynamic = new FoundService().DynamicDBToDynamicData(d1);

                _viewModel.sexuality = userDynamic.sexuality;
                _viewModel.age = userDynamic.age;
                _viewModel.vip_level = userDynamic.vip_level;
              
            }
            lbNickname.Text = userDynamic.nick_name;
          
            // new Uri throws if avatar_url is null or not an absolute URI.
            imgbtnHeader.Source = ImageSource.FromUri(new Uri(userDynamic.avatar_url));
           
            lbDynamicTxt.Text = userDynamic.dynamic_txt;

            string[] root_url = null;
            // video_url holds a JSON string array. Only an array of exactly one item plays, for
            // example ["v.mp4"]; an empty array, several items, or JSON null leave the player
            // without a source.
            root_url = JsonConvert.DeserializeObject<string[]>(userDynamic.video_url);
            if (root_url != null &&  root_url.Length == 1)
            {
                videoPlayer.Source = FormsVideoLibrary.VideoSource.FromUri(root_url[0]);
                videoPlayer.Play();
            }

            _viewModel.user_id = userDynamic.user_id;
            // user_id is written first so the follow-state query runs for this post's author.
            _viewModel.IsFocusedCommand.Execute(null);
        }

       
        private void Avatar_Tapped(object sender, EventArgs e)
        {

            // The pop and the push are not awaited; the profile page takes this page's place in
            // the stack.
            Navigation.PopAsync();

            // 转到个人资料页
            Navigation.PushAsync(new AboutMePage(userDynamic.user_id));
        }

       
        private void BtnFocus_Clicked(object sender, EventArgs e)
        {
            _viewModel.user_id = userDynamic.user_id;
            // As in OnAppearing, the author's id is set on the view model before its command runs.
            _viewModel.SetFocusCommand.Execute(null);
        }
      

        private void RewardPop(object sender, EventArgs e)
        {



            RewardPopPage rpg = new RewardPopPage();
            // The reward popup receives the whole post object.
            rpg.userDynamic = userDynamic;
            Navigation.PushPopupAsync(rpg);
        }

        private void CommentPop(object sender, EventArgs e)
        {

          


            FoundePopPage rpg = new FoundePopPage();
            rpg.dynamic_id = userDynamic.dynamic_id;
            rpg.userDynamic = userDynamic;
            Navigation.PushPopupAsync(rpg);
        }

        private void PraisePop(object sender, EventArgs e)
        {
            // The praise targets this post's dynamic_id, which is copied into the view model
            // before the command runs.
            _viewModel.dynamic_id = userDynamic.dynamic_id;
            _viewModel.SavePraiseCommand.Execute(null);
          
        }
    }
}
