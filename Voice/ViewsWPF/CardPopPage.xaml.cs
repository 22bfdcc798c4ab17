/*
 * Shows a profile card for one user over a room or lobby and lets the viewer act on that user. The
 * constructor decides which action buttons are visible from three things: the viewer's id, the
 * shown user's id, and which kind of room object the caller passed (BossOrderViewModel,
 * SystemOrderViewModel, LobbyViewModel or LobbyPage). OnAppearing fills the card through its own
 * CardPopPageViewModel. The room object is stored as an object and type-tested again in each click
 * handler, so one handler serves every room kind. Most handlers close all popups, then either run
 * a command on the room's view model with User_ID or open a separate window through the IWPF
 * dependency service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CardPopPage : PopupPage
    {
        /// <summary>
        /// The card's own view model, which is also the BindingContext, so BtnAboutMe_Clicked reads
        /// this same instance back through BindingContext.
        /// </summary>
        CardPopPageViewModel viewModel;
        /// <summary>
        /// Id of the user shown on the card; the click handlers pass it to the room commands.
        /// </summary>
        public int User_ID;
        public int Room_ID;
        /// <summary>
        /// The caller's room object, set only when user_id is above zero. If it matches none of the
        /// tested types, the handlers change no room.
        /// </summary>
        object RoomViewModel;
        /// <summary>
        /// Pushes this page as a modal on the main thread, so it can be called from non-UI
        /// callbacks; the push is not awaited.
        /// </summary>
        public async void PopUserCard()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                Navigation.PushModalAsync(this);
            });
        }
        public CardPopPage(int user_id, object roomViewModel)
        {
            InitializeComponent();

            User_ID = user_id;
            BindingContext = viewModel = new CardPopPageViewModel();

            // A zero or negative id returns before any button rule runs, so the XAML defaults stay
            // and RoomViewModel stays null.
            if (user_id <= 0) return;
            viewModel.User_ID = user_id;

            // The chat button is hidden only when viewers open their own card.
            btnOneVsOne.IsVisible = viewModel.MyUserInfo.user_id == User_ID ? false : true;
            // The role buttons all start hidden. The branches below turn on only those the viewer
            // may use, and a later branch can override an earlier one.
            btnOrder.IsVisible = false;
            btnSelected.IsVisible = false;
            btnKickout.IsVisible = false;
            btnOutMic.IsVisible = false;

            RoomViewModel = roomViewModel;
            // In boss order rooms, only the CS or the boss, looking at someone else, can be
            // offered selection. With two or more slots holding a user, selection is hidden. With
            // one filled slot that holds this user, it is hidden as well.
            if(RoomViewModel is BossOrderViewModel)
            {
                if (viewModel.MyUserInfo.user_id != User_ID)
                {
                    //----管理员显示 选定
                    if (viewModel.MyUserInfo.user_id == ((BossOrderViewModel)RoomViewModel).CsInfo.user_id
                        || viewModel.MyUserInfo.user_id == ((BossOrderViewModel)RoomViewModel).BossInfo.user_id)
                    {
                        //---判断已选定人数
                        var selecteds = ((BossOrderViewModel)RoomViewModel).Selecteds.Where(p => p.user != null);
                        if(selecteds != null && selecteds.Count() >= 2)
                        {
                            btnSelected.IsVisible = false;
                        }
                        //----自己是不是被选定
                        else if (((BossOrderViewModel)RoomViewModel).Selecteds.FirstOrDefault(p => p.user != null && p.user.user_id == User_ID) == null)
                        {
                            btnSelected.IsVisible = true;
                        }
                        else
                        {
                            btnSelected.IsVisible = false;
                        }
                    }
                }

                // Viewer is the room's CS: kick is shown and the order button is forced off.
                if (viewModel.MyUserInfo.user_id == ((BossOrderViewModel)RoomViewModel).CsInfo.user_id)
                {//---1管理
                    btnKickout.IsVisible = true;
                    btnOrder.IsVisible = false;

                    btnKickout.IsVisible = true;
                }
                //---老板自己的弹框
                if (viewModel.MyUserInfo.user_id == ((BossOrderViewModel)RoomViewModel).BossInfo.user_id && viewModel.MyUserInfo.user_id != User_ID && User_ID != ((BossOrderViewModel)RoomViewModel).CsInfo.user_id)
                {//---3抢单区
                    btnOrder.IsVisible = true;
                }
                // On the boss's own card, selection is always hidden, even if the block above
                // turned it on.
                if(((BossOrderViewModel)RoomViewModel).BossInfo.user_id == User_ID)
                {
                    //--老板自己的弹框 就不能选单 抢单
                    btnSelected.IsVisible = false;
                }
                // Keeps the room's hb_id so BtnOrder_Clicked can hand it to ConfirmAnOrderPage.
                viewModel.HB_ID = ((BossOrderViewModel)RoomViewModel).Room.hb_id;
            }
            else if (RoomViewModel is SystemOrderViewModel)
            {
                // In system order rooms, selection is shown on any other user's card, with no role
                // check.
                if (viewModel.MyUserInfo.user_id != User_ID )
                {
                    btnSelected.IsVisible = true;
                }

                // Only the boss, on someone else's card, gets the order button here.
                if (viewModel.MyUserInfo.user_id == ((SystemOrderViewModel)RoomViewModel).BossInfo.user_id && viewModel.MyUserInfo.user_id != User_ID)
                {
                    btnOrder.IsVisible = true;
                }
                viewModel.HB_ID = ((SystemOrderViewModel)RoomViewModel).Room.hb_id;
            }
            else if (RoomViewModel is LobbyViewModel || RoomViewModel is LobbyPage)
            {
                // Lobbies never offer selection or orders. A LobbyViewModel whose User_Type is 3
                // also gets mic removal and kick. A LobbyPage caller gets neither.
                btnSelected.IsVisible = false;
                btnOrder.IsVisible = false;
                if (RoomViewModel is LobbyViewModel lobbyViewModel && lobbyViewModel.User_Type == 3)
                {
                    btnOutMic.IsVisible = true;
                    btnKickout.IsVisible = true;
                }
            }

            // On the viewer's own card, reward and follow are hidden.
            if (viewModel.MyUserInfo.user_id == user_id)
            {
                btnReward.IsVisible = false;
                ClickFollow.IsVisible = false;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs every time the page appears, so follow state, profile and hobbies are reloaded
            // on each showing.
            viewModel.isUserFocusCommand.Execute(null);
            viewModel.getUserInfoCommand.Execute(null);
            viewModel.getUserHobbyCommand.Execute(null);
        }

        //----关注
        public void ClickToFollow(object sender, EventArgs e)
        {
            // Sends the follow request through the card's view model.
            this.viewModel.setUserFocusCommand.Execute(null);
        }

        void BtnSelected_Clicked(System.Object sender, System.EventArgs e)
        {
            // Closes every popup before forwarding User_ID to the matching room's selectedCommand.
            // Lobbies have no selection, so nothing more happens for them.
            PopupNavigation.Instance.PopAllAsync(true);
            if (RoomViewModel is BossOrderViewModel)
            {
                (((BossOrderViewModel)RoomViewModel)).selectedCommand.Execute(User_ID);
            }
            else if (RoomViewModel is SystemOrderViewModel)
            {
                (((SystemOrderViewModel)RoomViewModel)).selectedCommand.Execute(User_ID);
            }
        }

        //---踢出去
        void BtnKickout_Clicked(System.Object sender, System.EventArgs e)
        {
            PopupNavigation.Instance.PopAllAsync(true);
            // The is_kick entry set to 1 marks this as a kick. btnOutMic_Clicked sends the same
            // dictionary without it.
            var dic = new Dictionary<string, int>();
            dic.Add("user_id", User_ID);
            dic.Add("is_kick", 1);
            if (RoomViewModel is BossOrderViewModel)
            {
                //---1--【1】老板区域
                ((BossOrderViewModel)RoomViewModel).leaveRoomCommand.Execute(dic);
            }
            else if (RoomViewModel is SystemOrderViewModel)
            {//---2--【2】 系统区
                ((SystemOrderViewModel)RoomViewModel).leaveRoomCommand.Execute(dic);
            }
            else if (RoomViewModel is LobbyViewModel)
            {
                ((LobbyViewModel)RoomViewModel).leaveLobbyCommand.Execute(dic);
            }
        }

        //---发起聊天
        void BtnOneVsOne_Clicked(System.Object sender, System.EventArgs e)
        {
            PopupNavigation.Instance.PopAllAsync(true);
            // Opens a chat window between the viewer and the loaded UserInfo, then titles that
            // window with the user's nick name.
            DependencyService.Get<IWPF>().OpenWindows(new ChatPage(viewModel.MyUserInfo.user_id, viewModel.UserInfo, null), 652, 682, 0, 1, 0, -1, -1, false, "-1", true, false, false);           
            DependencyService.Get<IWPF>().SetWindowTitle(viewModel.UserInfo.nick_name,true);
        }

        void BtnAboutMe_Clicked(System.Object sender, System.EventArgs e)
        {
            PopupNavigation.Instance.PopAllAsync(true);
            // Opens the profile window for the shown user and titles it with the nick name
            // followed by a fixed suffix.
            DependencyService.Get<IWPF>().OpenWindows(new AboutMePage(User_ID), 652, 682, 0, 1, 0, -1, -1, false, "-1", true, false, false);
            var vm = (CardPopPageViewModel)this.BindingContext;
            DependencyService.Get<IWPF>().SetWindowTitle(vm.UserInfo.nick_name + "的资料", false);
        }
        //---确认抢单的俩条数据
        void BtnOrder_Clicked(System.Object sender, System.EventArgs e)
        {
            // Orders and Room are filled only for the two order room types.
            ObservableCollection<RoomQueueData> Orders = null;
            RoomData Room = null;
            if (RoomViewModel is BossOrderViewModel)
            {
                Orders = ((BossOrderViewModel)RoomViewModel).Orders;
                Room = ((BossOrderViewModel)RoomViewModel).Room;
            }
            else if (RoomViewModel is SystemOrderViewModel)
            {
                Orders = ((SystemOrderViewModel)RoomViewModel).Orders;
                Room = ((SystemOrderViewModel)RoomViewModel).Room;
            }

            var list = new ObservableCollection<RoomQueueData>();
            // Keeps only the queue entries that belong to the shown user. For example, entries
            // with user_ids 5, 7, 5 and User_ID 5 give a list of two.
            if(Orders.Count > 0)
            {
                foreach(var item in Orders)
                {
                    if(item.user_id == User_ID)
                    {
                        list.Add(item);
                    }
                }
            }

            if (list != null)
            {
                // The confirmation window gets the filtered entries, the hb_id saved in the
                // constructor, and the room.
                PopupNavigation.Instance.PopAllAsync(true);
                DependencyService.Get<IWPF>().OpenWindows(new Views.ConfirmAnOrderPage(list, viewModel.HB_ID, Room), 402, 612, 0, 1, 0, -1, -1, false, "-1", true, false, false);
            }
        }
        //---抱下麦
        void btnOutMic_Clicked(System.Object sender, System.EventArgs e)
        {
            // Takes the user off the mic. Order rooms reuse leaveRoomCommand without is_kick,
            // while lobbies use outlobbyCommand instead of leaveLobbyCommand.
            PopupNavigation.Instance.PopAllAsync(true);
            var dic = new Dictionary<string, int>();
            dic.Add("user_id", User_ID);
            if (RoomViewModel is BossOrderViewModel)
            {//---1--【1】老板区域
                ((BossOrderViewModel)RoomViewModel).leaveRoomCommand.Execute(dic);
            }
            else if (RoomViewModel is SystemOrderViewModel)
            {//---2--【2】 系统区
                ((SystemOrderViewModel)RoomViewModel).leaveRoomCommand.Execute(dic);
            }
            else if (RoomViewModel is LobbyViewModel)
            {
                ((LobbyViewModel)RoomViewModel).outlobbyCommand.Execute(dic);
            }
        }
        /// <summary>
        /// A tap on the background pops the modal that PopUserCard pushed.
        /// </summary>
        void PopupPage_BackgroundClicked(System.Object sender, System.EventArgs e)
        {
            Navigation.PopModalAsync();
        }
        
        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
        }
    }
}
