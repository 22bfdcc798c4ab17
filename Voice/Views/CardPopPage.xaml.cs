/*
 * Shows a popup card for one user in a room and decides which action buttons it offers. The
 * constructor builds a CardPopPageViewModel and sets button visibility by comparing the viewer's
 * id with the card user and with the room's boss and cs ids. OnAppearing then loads follow state,
 * profile and hobbies through the view model. Click handlers pass the card user's id to the room
 * view model's commands, or open chat, profile or order pages, and then close the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Contracts;

using Voice.ViewModels;
using System.Collections.ObjectModel;
using Voice.Models;
using Voice.Helpers;
using Acr.UserDialogs;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CardPopPage : PopupPage
    {
        private CardPopPageViewModel viewModel;

        public int User_ID;
        public int Room_ID;

        /// <summary>
        /// Held as object. Type tests recognise only BossOrderViewModel, SystemOrderViewModel and
        /// LobbyViewModel; any other value leaves the default buttons.
        /// </summary>
        private object RoomViewModel; 

        /// <summary>
        /// Pushes this instance onto the popup stack. Being async void, callers cannot await it.
        /// </summary>
        public async void PopUserCard()
        {
            await Navigation.PushPopupAsync(this);
        }

        public CardPopPage(int user_id, object roomViewModel)
        {
            InitializeComponent();

            User_ID = user_id;

            BindingContext = viewModel = new CardPopPageViewModel();

            // For ids of zero or less, the constructor returns before the buttons are set and
            // before RoomViewModel is stored. The XAML defaults then stay, and the room-type
            // branches in the handlers match nothing.
            if (user_id <= 0) return;

            viewModel.User_ID = user_id;
            // The one-vs-one chat button is hidden when the card shows the viewer's own profile.
            btnOneVsOne.IsVisible = viewModel.MyUserInfo.user_id == this.User_ID ? false : true;
            btnOrder.IsVisible = false;
            btnSelected.IsVisible = false;
            btnKickout.IsVisible = false;

            RoomViewModel = roomViewModel;
            if (RoomViewModel is BossOrderViewModel)
            {
                if (viewModel.MyUserInfo.user_id != this.User_ID)
                {
                    // In a boss order room, the selection button needs all of these: the viewer is
                    // the cs or the boss, the card user is not the cs, fewer than two Selecteds
                    // seats hold a user, and the card user holds none of them. With two occupied
                    // seats it stays hidden.
                    if (viewModel.MyUserInfo.user_id == ((BossOrderViewModel)RoomViewModel).CsInfo.user_id ||
                        viewModel.MyUserInfo.user_id == ((BossOrderViewModel)RoomViewModel).BossInfo.user_id)
                    {
                        if (((BossOrderViewModel)RoomViewModel).CsInfo.user_id != this.User_ID)
                        {
                            IEnumerable<Seat> seat = ((BossOrderViewModel)RoomViewModel).Selecteds.Where(p => p.user != null);
                            if (seat != null && seat.Count() >= 2)
                                btnSelected.IsVisible = false;
                            else if (((BossOrderViewModel)RoomViewModel).Selecteds.Where(p => p.user != null && p.user.user_id == this.User_ID).FirstOrDefault() == null)
                                btnSelected.IsVisible = true;
                            else
                                btnSelected.IsVisible = false;
                        }
                    }
                }

                // Order matters here. The boss check below runs after this one, so a viewer who is
                // both cs and boss still gets the order button back.
                if (viewModel.MyUserInfo.user_id == ((BossOrderViewModel)RoomViewModel).CsInfo.user_id)
                {
                    btnKickout.IsVisible = true;
                    btnOrder.IsVisible = false;
                }

                if (viewModel.MyUserInfo.user_id == ((BossOrderViewModel)RoomViewModel).BossInfo.user_id &&
                    viewModel.MyUserInfo.user_id != this.User_ID)
                {
                    btnOrder.IsVisible = true;
                }

                // A card user who is the boss can never be selected, whatever the earlier checks
                // decided.
                if (((BossOrderViewModel)RoomViewModel).BossInfo.user_id == this.User_ID)
                {
                    btnSelected.IsVisible = false;
                }

                // The room's hb_id is copied so BtnOrder_Clicked can pass it to the confirm page.
                viewModel.HB_ID = ((BossOrderViewModel)RoomViewModel).Room.hb_id;
            }
            else if (RoomViewModel is SystemOrderViewModel)
            {
                
                // In system order rooms, any user other than the viewer can be selected, with no
                // seat count check.
                if (viewModel.MyUserInfo.user_id != this.User_ID)
                {
                    btnSelected.IsVisible = true;
                }

                if (viewModel.MyUserInfo.user_id == ((SystemOrderViewModel)RoomViewModel).BossInfo.user_id &&
                    viewModel.MyUserInfo.user_id != this.User_ID)
                {
                    btnOrder.IsVisible = true;
                }

                viewModel.HB_ID = ((SystemOrderViewModel)RoomViewModel).Room.hb_id;
            }
            else if (RoomViewModel is LobbyViewModel)
            {
                btnSelected.IsVisible = false;
                btnOrder.IsVisible = false;

                // Only a lobby User_Type of 3 shows the out-mic button.
                if (((LobbyViewModel)RoomViewModel).User_Type == 3)
                {
                    btnOutMic.IsVisible = true;
                }
            }
            // Applies to every room type: on one's own card, the reward and follow controls and
            // their separators are hidden.
            if (viewModel.MyUserInfo.user_id == user_id)
            {
                btnReward.IsVisible = false;
                ClickFollow.IsVisible = false;
                bvline3.IsVisible = false;
                bvline4.IsVisible = false;
            }
            if (Settings.VerStatus)
            {
                labbillname.IsVisible = false;
                labbillvalue.IsVisible = false;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            this.viewModel.isUserFocusCommand.Execute(null);
            this.viewModel.getUserInfoCommand.Execute(null);
            this.viewModel.getUserHobbyCommand.Execute(null);
        }
        public void ClickToFollow(object sender, EventArgs e)
        {
            // The label is set from IsFocus as read right after the command runs: 2 restores the
            // follow text, any other value shows the followed text.
            ClickFollow.TextColor =Color.FromRgb(151, 151, 159);
            this.viewModel.setUserFocusCommand.Execute(null);
            if (this.viewModel.IsFocus == 2)
            {
                this.ClickFollow.Text = "+ 关注";
                return;
            }
            this.ClickFollow.Text = "已关注";
        }
        void BtnSelected_Clicked(object sender, System.EventArgs e)
        {
            // Sends the card user's id to the room's selection command. In a lobby, the popup only
            // closes.
            if (RoomViewModel is BossOrderViewModel)
            {
                ((BossOrderViewModel)RoomViewModel).selectedCommand.Execute(this.User_ID);
            }
            else if (RoomViewModel is SystemOrderViewModel)
            {
                ((SystemOrderViewModel)RoomViewModel).selectedCommand.Execute(this.User_ID);
            }
            Navigation.PopPopupAsync();
        }

        void BtnKickout_Clicked(object sender, System.EventArgs e)
        {
            // is_kick 1 marks the leave as a kick. The cast assumes a boss order room, the only
            // place the kickout button is shown.
            var data = new Dictionary<string, int>
            {
                {"user_id", this.User_ID},
                {"is_kick", 1}
            };
            ((BossOrderViewModel)RoomViewModel).leaveRoomCommand.Execute(data);

            Navigation.PopPopupAsync();
        }

        void BtnOneVsOne_Clicked(object sender, System.EventArgs e)
        {
            // Needs both user records, which getUserInfoCommand fills after OnAppearing.
            if (viewModel.MyUserInfo == null || viewModel.UserInfo == null)
            {
                return;
            }

            Navigation.PushAsync(new ChatPage(viewModel.MyUserInfo.user_id, viewModel.UserInfo));

            Navigation.PopPopupAsync();
        }

        void BtnAboutMe_Clicked(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new AboutMePage(User_ID));

            Navigation.PopPopupAsync();
        }

        void BtnOrder_Clicked(object sender, System.EventArgs e)
        {
            // Gathers the card user's entries from the room's order queue. For example, with entry
            // user ids 5, 7 and 5 and a User_ID of 5, two entries are kept.
            ObservableCollection<RoomQueueData> OrdersList = null;
            RoomData Room = null;
            if (RoomViewModel is BossOrderViewModel)
            {
                OrdersList = ((BossOrderViewModel)RoomViewModel).Orders;
                Room = ((BossOrderViewModel)RoomViewModel).Room;
            }
            else if (RoomViewModel is SystemOrderViewModel)
            {
                OrdersList = ((SystemOrderViewModel)RoomViewModel).Orders;
                Room = ((SystemOrderViewModel)RoomViewModel).Room;
            }

            var datalister = new ObservableCollection<RoomQueueData>();

            if (OrdersList.Count > 0)
            {
                foreach (var item in OrdersList)
                {
                    if (item.user_id == User_ID)
                    {
                        datalister.Add(item);
                    }
                }
            }

            if (null != datalister)
            {
                Navigation.PopPopupAsync();

                // The confirm page opens even when no entries matched.
                Navigation.PushAsync(new ConfirmAnOrderPage(datalister,viewModel.HB_ID,Room));
            }
        }

        private void btnOutMic_Clicked(object sender, EventArgs e)
        {
            // The lobby command receives only the user_id key, with no is_kick flag.
            var data = new Dictionary<string, int>
            {
                {"user_id", this.User_ID}
            };

            if (RoomViewModel is LobbyViewModel)
            {
                ((LobbyViewModel)RoomViewModel).outlobbyCommand.Execute(data);
            }

            Navigation.PopPopupAsync();
        }
    }
}
