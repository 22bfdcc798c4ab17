/*
 * Code-behind for a profile page that shows one user, either the signed-in user or someone else,
 * and routes taps to other pages. The user id comes from the constructor or the "user_id" route
 * query. OnAppearing uses it to load the profile through AboutMeViewModel and compares it with the
 * locally stored login to choose the own-profile or visitor layout. The page learns follow results
 * through MessagingCenter messages and updates the follow button from them. The remaining handlers
 * read the tapped item from CommandParameter or TappedEventArgs.Parameter, then push a page or
 * popup built from it.
 */
using DLToolkit.Forms.Controls;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Voice.Views
{
    [QueryProperty(nameof(User_id), "user_id")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutMePage : ContentPage
    {
        /// <summary>
        /// Gets three placeholder items added on each OnAppearing.
        /// </summary>
        public List<AboutMeModel> CarouselViewSource { get; set; } = new List<AboutMeModel>();
        AboutMeViewModel _viewModel;
        /// <summary>
        /// Set to 1 only when the shown profile is the signed-in user's; nothing here sets it back
        /// to 0.
        /// </summary>
        public int isMe;
        /// <summary>
        /// Filled in OnAppearing from the stored login, or 0 when there is none; btnChat_Clicked
        /// passes it to the chat page as the sender.
        /// </summary>
        public int cur_user_id;
        /// <summary>
        /// Id of the profile to show; 0 until the constructor or the route query sets it.
        /// </summary>
        public int _user_id;
        /// <summary>
        /// Write-only target of the "user_id" query: the value is URL-unescaped, then parsed, so
        /// "42" becomes 42 and a non-numeric value throws FormatException.
        /// </summary>
        public string User_id
        {
            set
            {
                _user_id = int.Parse(Uri.UnescapeDataString(value));
            }
        }

        /// <summary>
        /// Hides the navigation bar, unlike the parameterless constructor. A call with no arguments
        /// binds to the parameterless overload, so the default of 0 here only applies when an
        /// argument list is otherwise resolved to this overload.
        /// </summary>
        public AboutMePage(int user_id = 0)
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);



            BindingContext = _viewModel = new AboutMeViewModel();
            _user_id = user_id;
        }

        /// <summary>
        /// Shows the navigation bar and leaves _user_id at 0 until User_id is assigned.
        /// </summary>
        public AboutMePage()
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);



            BindingContext = _viewModel = new AboutMeViewModel();
        }
        /// <summary>
        /// Records a visit only when there is a target and it is not the viewer's own profile, so
        /// (5, 0) and (5, 5) both write nothing. Being async void, its failures never reach
        /// OnAppearing.
        /// </summary>
        public async void InsertLog(int user_id, int to_user_id)
        {
            if (to_user_id != 0)
            {
                if (to_user_id != user_id)
                {
                    UserVisitDB log = new UserVisitDB();
                    log.user_id = user_id;
                    log.to_user_id = to_user_id;
                    log.create_time = Helpers.Helper.GetUnixTimeFromDateTime(DateTime.Now);
                    log.target_type = 1;
                    log.target_value = 0;
                    RelationService rs = new RelationService();
                    await rs.InsertVisitLogAsync(log, true);
                }
            }

        }
        /// <summary>
        /// Runs on every appearance, so it reloads the profile and rebuilds the message
        /// subscriptions each time the page comes back into view.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The id must be on the view model before the commands run, because they load data for
            // whatever user_id it holds.
            _viewModel.user_id = _user_id;
            _viewModel.GetUserCommand.Execute(null);
            _viewModel.GetImageCommand.Execute(null);

            CarouselViewSource.Add(new AboutMeModel { Image = "image02.png" });
            CarouselViewSource.Add(new AboutMeModel { Image = "image02.png" });
            CarouselViewSource.Add(new AboutMeModel { Image = "image02.png" });

            var sqlDb = new SqlDB();
            var user_login_data = sqlDb.GetUserLogin();
            sqlDb.GetUserInfo();
            cur_user_id = user_login_data?.user_id ?? 0;

            // With no stored login and no id set, both values are 0 and the page takes the
            // own-profile branch.
            if (cur_user_id == _user_id)
            {
                slFocusChat.IsVisible = false;
                isMe = 1;
                btnEdit.IsVisible = true;
            }
            else
            {
                btnEdit.IsVisible = false;
                InsertLog(cur_user_id, _user_id);
                _viewModel.IsFocusedCommand.Execute(null);
            }

            // Each subscription is removed before it is added again; without this, repeated
            // appearances would stack handlers and one message would run its handler several
            // times.
            MessagingCenter.Unsubscribe<AboutMePage, string>(this, "praiseres");
            MessagingCenter.Subscribe<AboutMePage, string>(this, "praiseres", (sender, arg) =>
            {
                if (arg == "delsuccess")
                {
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("DELETE SUCCESS");
                }
                else
                {
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("PRAISE SUCCESS");
                }
            });


            MessagingCenter.Unsubscribe<AboutMeViewModel, int>(this, "setfocus");
            // Reply to a follow toggle: 1 marks the button as followed, 2 resets it to the follow
            // label, and any other value only shows a failure toast. Both 1 and 2 show the same
            // success toast.
            MessagingCenter.Subscribe<AboutMeViewModel, int>(this, "setfocus", (sender, arg) =>
            {
                if (arg == 1)//关注
                {
                    btnAddFocus.Text = "已关注";
                    btnAddFocus.BackgroundColor = Color.FromHex("#97979f");
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("FOCUS SUCCESS");
                }
                else if (arg == 2)//取消关注
                {
                    btnAddFocus.Text = "+关注";
                    btnAddFocus.BackgroundColor = Color.FromHex("#6029c3");
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("FOCUS SUCCESS");
                }
                else
                {
                    Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("FOCUS FAILED");
                }
            });

            MessagingCenter.Unsubscribe<AboutMeViewModel, bool>(this, "isFocused");
            // Initial follow state from IsFocusedCommand; only the not-followed case re-enables
            // the button.
            MessagingCenter.Subscribe<AboutMeViewModel, bool>(this, "isFocused", (sender, arg) =>
            {
                if (arg)
                {
                    btnAddFocus.Text = "已关注";
                    btnAddFocus.BackgroundColor = Color.FromHex("#5f5f6b");
                }
                else
                {
                    btnAddFocus.Text = "+关注";
                    btnAddFocus.BackgroundColor = Color.FromHex("#2C9EFF");
                    btnAddFocus.IsEnabled = true;
                }
            });

            MessagingCenter.Unsubscribe<AboutMeViewModel, int>(this, "setfocus_aboutme");
            // Same mapping as "setfocus" but without toasts, and values other than 1 or 2 change
            // nothing.
            MessagingCenter.Subscribe<AboutMeViewModel, int>(this, "setfocus_aboutme", (sender, arg) =>
            {
                if (arg == 1)//关注
                {
                    btnAddFocus.Text = "已关注";
                    btnAddFocus.BackgroundColor = Color.FromHex("#97979f");
                }
                else if (arg == 2)//取消关注
                {
                    btnAddFocus.Text = "+关注";
                    btnAddFocus.BackgroundColor = Color.FromHex("#2C9EFF");
                }
            });
        }
        public void TopBarBack(object sender, EventArgs e)
        {
            Navigation.PopAsync();

        }

        /// <summary>
        /// The three tab handlers share one pattern: in each of info, found and skill, the second
        /// child is shown only for the chosen tab, and only the chosen tab's matching *Del view is
        /// visible.
        /// </summary>
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            InfoDel.IsVisible = true;
            info.Children[1].IsVisible = true;
            found.Children[1].IsVisible = false;
            skill.Children[1].IsVisible = false;
            FoundDel.IsVisible = false;
            SkillDel.IsVisible = false;
        }

        void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            InfoDel.IsVisible = false;
            info.Children[1].IsVisible = false;
            found.Children[1].IsVisible = true;
            skill.Children[1].IsVisible = false;

            FoundDel.IsVisible = true;
            SkillDel.IsVisible = false;

            // Only the found tab loads data when selected.
            _viewModel.SubFoundCommand.Execute(null);

        }

        void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            info.Children[1].IsVisible = false;
            found.Children[1].IsVisible = false;
            skill.Children[1].IsVisible = true;
            InfoDel.IsVisible = false;
            FoundDel.IsVisible = false;
            SkillDel.IsVisible = true;
        }
        private void Player_Tapped(object sender, EventArgs e)
        {

        }

        private void lwHobbys_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
        }


        /// <summary>
        /// Expects the button's CommandParameter to hold a UserHobbyInfoData; any other type throws
        /// InvalidCastException.
        /// </summary>
        private void ImageButton_Clicked(object sender, EventArgs e)
        {
            UserHobbyInfoData user_hobby_data = (UserHobbyInfoData)((ImageButton)sender).CommandParameter;
            SkillsSpecificationsPage skillsSpecificationsPage = new SkillsSpecificationsPage();
            skillsSpecificationsPage.user_id = user_hobby_data.user_id;
            Navigation.PushAsync(skillsSpecificationsPage);
        }
        /// <summary>
        /// Replaces the view model's user_id with the id bound to the button before the command
        /// runs, so SetFocusCommand acts on that id.
        /// </summary>
        private void BtnAddFocus_Clicked(object sender, EventArgs e)
        {
            int user_id = Convert.ToInt32(((Button)sender).CommandParameter);
            _viewModel.user_id = user_id;
            _viewModel.SetFocusCommand.Execute(null);
        }

        private void Naming_Tapped(object sender, EventArgs e)
        {
            // The tap parameter is turned into a string and parsed, so it must be numeric text or
            // a number.
            int user_id = int.Parse(((TappedEventArgs)e).Parameter.ToString());
            Navigation.PushAsync(new NamingSelectPage(user_id));
        }
        private void Image_Tapped(object sender, EventArgs e)
        {
            // The DynamicImage comes from the BindingContext of the image source, not of the Image
            // control.
            ImageSource image = ((Image)sender).Source;
            BrowsePhotosPage browsePhotos = new BrowsePhotosPage();
            browsePhotos.dyImage = (DynamicImage)image.BindingContext;
            Navigation.PushAsync(browsePhotos);
        }
        private void Video_Tapped(object sender, EventArgs e)
        {
            var dynamic_id = Convert.ToInt64(((TappedEventArgs)e).Parameter);
            FoundVideoPage foundVideoPage = new FoundVideoPage();
            foundVideoPage.dynamic_id = dynamic_id;
            Navigation.PushAsync(foundVideoPage);
        }
        /// <summary>
        /// Opens another instance of this page for the tapped user, with the navigation bar hidden.
        /// </summary>
        private void Avatar_Tapped(object sender, EventArgs e)
        {
            var user_id = Convert.ToInt32(((TappedEventArgs)e).Parameter);
            
            Navigation.PushAsync(new AboutMePage(user_id));
        }
        private void RewardPop(object sender, EventArgs e)
        {
            // RewardPop, CommentPop and FoundVideo_Tapped all expect the tap parameter to be a
            // UserDynamicData and cast it directly.
            var userDynamic = (UserDynamicData)((TappedEventArgs)e).Parameter;
            RewardPopPage rewardPopPage = new RewardPopPage();
            rewardPopPage.userDynamic = userDynamic;
            Navigation.PushPopupAsync(rewardPopPage);
        }
        private void CommentPop(object sender, EventArgs e)
        {
            var userDynamic = (UserDynamicData)((TappedEventArgs)e).Parameter;
            FoundePopPage foundePopPage = new FoundePopPage();

            foundePopPage.dynamic_id = userDynamic.dynamic_id;
            foundePopPage.userDynamic = userDynamic;
            Navigation.PushPopupAsync(foundePopPage);
        }
        private void PraisePop(object sender, EventArgs e)
        {
            var userDynamic = (UserDynamicData)((TappedEventArgs)e).Parameter;
        }
        private void FoundVideo_Tapped(object sender, EventArgs e)
        {
            var userDynamic = (UserDynamicData)((TappedEventArgs)e).Parameter;
            FoundVideoPage foundVideoPage = new FoundVideoPage();
            foundVideoPage.userDynamic = userDynamic;
            Navigation.PushAsync(foundVideoPage);
        }
        private void btnChat_Clicked(object sender, EventArgs e)
        {
            // The button must carry the shown user's UserInfoData, which becomes the chat partner.
            var userinfo = (UserInfoData)((Button)sender).CommandParameter;

            ChatPage chatPage = new ChatPage(cur_user_id, userinfo, null);

            Navigation.PushAsync(chatPage);

        }
        private void edit_Clicked(object sender, EventArgs e)
        {
            EditInfoPage editInfoPage = new EditInfoPage();
            Navigation.PushAsync(editInfoPage);
        }

        async void btnFab_Clicked(object sender, EventArgs e)
        {
            await DisplayAlert("FAB Clicked!", "Congrats on creating your FAB!", "Thanks!");
        }
        async void Copy_Tapped(object sender, EventArgs e)
        {
            // Copies the id of the profile being viewed, not the signed-in user's id.
            await Clipboard.SetTextAsync(_user_id.ToString());
            Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("已复制");
        }

        /// <summary>
        /// Builds an order list for ConfirmAnOrderPage. The hobby is added only when it belongs to
        /// the shown profile, and its nick name and avatar then come from the lbNick and lbAvatar
        /// label texts. When the ids differ, an empty list is passed instead.
        /// </summary>
        private void Button_Clicked(object sender, EventArgs e)
        {
            var uhobby = (UserHobbyInfoMeData)((Button)sender).CommandParameter;
            var hobby = TransferData(uhobby);
            ObservableCollection<RoomQueueData> userlist = new ObservableCollection<RoomQueueData>();

            if (hobby.user_id == _user_id)
            {
                hobby.nick_name = lbNick.Text;
                hobby.avatar_url = lbAvatar.Text;
                userlist.Add(hobby);
            }

            if (userlist !=null)
            {
                Navigation.PushAsync(new ConfirmAnOrderPage(userlist, uhobby.hobby_id, null));
            }

            

        }

        /// <summary>
        /// Copies five fields, converting the numeric price to a string; all other RoomQueueData
        /// members keep their defaults.
        /// </summary>
        public RoomQueueData TransferData(UserHobbyInfoMeData uhobby)
        {
            var hobby = new RoomQueueData();
            hobby.user_id = uhobby.user_id;
            hobby.hobby_price = uhobby.hobby_price.ToString();
            hobby.hobby_id = uhobby.hobby_id;
            hobby.hobby_name = uhobby.hobby_name;
            hobby.hobby_unit = uhobby.hobby_unit;
            return hobby;
        }

        private async void more_Tapped(object sender, EventArgs e)
        {
            // Returns early whenever Helper.IsFastClick(400) reports true, so the action sheet is
            // not opened in that case.
            if (Helper.IsFastClick(400))
            {
                return;
            }
            // Cancelling yields the cancel text, and dismissing may yield null; neither matches
            // any of the branches below, so nothing happens.
            string action = await DisplayActionSheet("更多", "取消", null, new string[] {  "举报", "拉黑" });

            if (action == "举报")//举报
            {
                // Report and block both act on the shown profile's _user_id.
                ChatReportPage chatReportPage = new ChatReportPage();
                chatReportPage.user_id = _user_id;
                Navigation.PushAsync(chatReportPage);
            }

            if (action == "分享")//分享
            {
                var Dialogs = Acr.UserDialogs.UserDialogs.Instance;
                Dialogs.ShowLoading(null, Acr.UserDialogs.MaskType.Clear);
                MainTabbedPage.ShowFloatButton(false);
                String screenShotPathURL = "";
                var screenShotBytes = await Helper.GetCurrentScreenShotBytes();
                MainTabbedPage.ShowFloatButton(true);

                string Dlink = "http://www.share-site.example";
                string shareTitle = _viewModel.userInfo.nick_name + "想和你一起打游戏上分";
                string shareContent = "陪你上分陪你玩>>";
                ShareFriendHelper.ShareFriendType shareType = ShareFriendHelper.ShareFriendType.AboutMePage;
                
                Dialogs.HideLoading();

                var sharePopPage = new SharePopPage
                {
                    ShareTitle = shareTitle,
                    ShareContent = shareContent,
                    ShareMediaImageUrl = _viewModel.userInfo.avatar_url,
                    ScreenShotPathURL = screenShotPathURL,
                    ScreenShotBytes = screenShotBytes,
                    Dlink = Dlink,
                    UID = _viewModel.userInfo.user_id.ToString(),
                    ShareType = shareType
                };

                Navigation.PushPopupAsync(sharePopPage);
            }
            if (action == "拉黑")//拉黑
            {
                ChatSettingsPage chatSettingsPage = new ChatSettingsPage();
                chatSettingsPage.user_id = _user_id;
                Navigation.PushAsync(chatSettingsPage);
            }
        }

        /// <summary>
        /// Carousel item holding only an image file name.
        /// </summary>
        public class AboutMeModel
        {
            public string Image { get; set; }
        }
    }
}
