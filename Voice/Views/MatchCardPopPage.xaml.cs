/*
 * Shows a popup profile card for one user and wires its follow, chat, report, mute, kick and
 * blacklist actions. The constructor builds a MatchCardViewModel for the user, copies lobby
 * context from a MatchChatViewModel when one is passed, checks the stored login to decide whether
 * the card is the viewer's own, and subscribes to view-model messages that restyle the follow
 * button. The tap handlers either run view-model commands or close the popup and navigate.
 * Subscriptions made in the constructor are removed in OnDisappearing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MatchCardPopPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        MatchCardViewModel viewModel;
        public int UserID { get; set; }
        /// <summary>
        /// Filled from the locally stored login record; stays 0 when none exists, which makes the
        /// chat handlers return early.
        /// </summary>
        public int cur_user_id;
        public int IsMe;
        /// <summary>
        /// Set only when the caller passes a MatchChatViewModel; otherwise it stays null, and the
        /// mute, kick and blacklist handlers rely on it.
        /// </summary>
        object RoomViewModel;

        public MatchCardPopPage(int userID,object roomViewModel)
        {
            InitializeComponent();
            UserID = userID;
            BindingContext = viewModel = new MatchCardViewModel(userID);
            // Room context marks the card as the viewer's own, grants admin actions to the lobby
            // owner, and passes the lobby id to the view model.
            if (roomViewModel is MatchChatViewModel)
            {
                RoomViewModel = roomViewModel;
                if ((roomViewModel as MatchChatViewModel).UserData.user_id == userID)
                {
                    viewModel.IsMe = 1;
                }
                if ((roomViewModel as MatchChatViewModel).User_Type == UserType.LobbyOwner)
                {
                    viewModel.isAdmin = true;
                }
                viewModel.Lobby_ID = (roomViewModel as MatchChatViewModel).Lobby.lobby_id;
            }
            // Loads the profile before the login check below, so the fetch does not depend on the
            // IsMe result.
            viewModel.GetUserCommand.Execute(null);
            SqlDB sql = new SqlDB();
            UserLoginDB user  = sql.GetUserLogin();
            UserInfoDB userinfo = sql.GetUserInfo();
            if (user != null)
            {
                cur_user_id = user.user_id;
            }
            
            // A second own-card check against the stored login, so a card opened outside a room is
            // still recognised; other users get the follow button and a query of the current
            // follow state.
            if (user != null && user.user_id == UserID)
            {
                viewModel.IsMe = 1;
                btnAddFocusBG.IsVisible = false;
            }
            else
            {
                btnAddFocusBG.IsVisible = true;
                viewModel.IsFocusedCommand.Execute(null);
            }
            // Unsubscribing first keeps a repeated subscription by this page from adding a second
            // handler for the same message.
            MessagingCenter.Unsubscribe<MatchCardViewModel, bool>(this, "isFocused");
            MessagingCenter.Subscribe<MatchCardViewModel, bool>(this, "isFocused", (sender, arg) => {   
                // "isFocused" sends a bool, while "setfocus_aboutme" below sends an int where only
                // 1 counts as followed; both apply the same two button styles.
                if (arg == true)
                {
                    btnAddFocus.Text = "已关注";
                    btnAddFocus.TextColor = Color.FromHex("#AEAEB2");
                    btnAddFocusBG.BackgroundColor = Color.FromHex("#F2F2F7");
                }
                else
                {
                    btnAddFocus.Text = "+关注";
                    btnAddFocus.TextColor = Color.White;
                    btnAddFocusBG.BackgroundColor = Color.FromHex("#AF52F5");
                    // Only the unfollowed style re-enables the button; the followed style leaves
                    // IsEnabled as it was.
                    btnAddFocus.IsEnabled = true;
                }
            });
            MessagingCenter.Unsubscribe<MatchCardViewModel,int>(this, "setfocus_aboutme");
            MessagingCenter.Subscribe<MatchCardViewModel, int>(this, "setfocus_aboutme", (sender, arg) => {
                if (arg==1)
                {
                    btnAddFocus.Text = "已关注";
                    btnAddFocus.TextColor = Color.FromHex("#AEAEB2");
                    btnAddFocusBG.BackgroundColor = Color.FromHex("#F2F2F7");
                }
                else
                {
                    btnAddFocus.Text = "+关注";
                    btnAddFocus.TextColor = Color.White;
                    btnAddFocusBG.BackgroundColor = Color.FromHex("#AF52F5");
                    btnAddFocus.IsEnabled = true;
                }
            });
            MessagingCenter.Unsubscribe<MatchCardViewModel, string>(this, "error_info");
            // The message text is ignored; a fixed toast is shown and the popup is closed.
            MessagingCenter.Subscribe<MatchCardViewModel, string>(this, "error_info", (sender, arg) => {
                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("未找到用户信息");
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Refreshes the blacklist state each time the card appears, not just once at
            // construction.
            viewModel.IsBlackCommand.Execute(null);
            DependencyService.Get<ICommonTools>().UmengOnPageStart(GetType().ToString());
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Mirrors the three subscriptions made in the constructor.
            MessagingCenter.Unsubscribe<MatchCardViewModel, string>(this, "error_info");
            MessagingCenter.Unsubscribe<MatchCardViewModel, int>(this, "setfocus_aboutme");
            MessagingCenter.Unsubscribe<MatchCardViewModel,bool>(this,"isFocused");
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(GetType().ToString());
        }

        private void ReportPage_Tapped(object sender, EventArgs e)
        {
            // Pushes the report page for this user, then closes the card.
            Navigation.PushAsync(new ChatReportPage
            {
                user_id = UserID,
            });
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        private void BtnAddFocus_Clicked(object sender, EventArgs e)
        {
            viewModel.SetFocusCommand.Execute(null);
        }

        private void btnChat_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick())
            {
                return;
            }
            // The tapped element's parameter carries the target user's data.
            UserInfoData userInfoData = (UserInfoData)(e as TappedEventArgs).Parameter;
            // Returns when the stored user id is below 1000 (including 0 when no login exists) or
            // no user data came with the tap.
            if (cur_user_id < 1000 || userInfoData == null)
            {
                return;
            }
            // Closes the popup first, then opens a chat from the viewer to the tapped user.
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            Navigation.PushAsync(new ChatPage(cur_user_id, userInfoData, null));
        }

        private void RewardPop(object sender, EventArgs e)
        {
            if (Helper.IsFastClick())
            {
                return;
            }
            // Follows the same steps as btnChat_Clicked and opens the same chat page.
            UserInfoData userInfoData = (UserInfoData)(e as TappedEventArgs).Parameter;
            if (cur_user_id < 1000 || userInfoData == null)
            {
                return;
            }
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
            Navigation.PushAsync(new ChatPage(cur_user_id, userInfoData, null));
        }

        

        private void NoSpeaking_Tapped(object sender, EventArgs e)
        {
            // Passes the room view model and target user to the mute popup.
            Navigation.PushPopupAsync(new MatchChatStopPopPage(RoomViewModel,UserID));
        }

        private void KickOut_Tapped(object sender, EventArgs e)
        {
            // The lobby's leave command receives the target user id and is_kick set to 1.
            Dictionary<string, int> user = new Dictionary<string, int>();
            user.Add("user_id", UserID);
            user.Add("is_kick", 1);
            (RoomViewModel as MatchChatViewModel).leaveLobbyCommand.Execute(user);
        }

        private void BlackSwitch_Tapped(object sender, EventArgs e)
        {
            viewModel.user_id = viewModel.userInfo.user_id;
            // Requests the opposite of the current state; for example, isBlack true sends ison 0.
            viewModel.ison = viewModel.isBlack ? 0 : 1;
            viewModel.EditBlackSwitchCommand.Execute(null);
            // Refetches the room's blacklist one second later on a continuation, so the switch
            // request is issued before the list is reloaded.
            Task.Delay(1000).ContinueWith(t => {
                (RoomViewModel as MatchChatViewModel).getBlackListCommand.Execute(null);
            });          
        }
    }
}
