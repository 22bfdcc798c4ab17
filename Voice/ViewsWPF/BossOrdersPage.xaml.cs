/*
 * Runs the window for a premium order room: the constructor refuses entry when Settings shows the
 * user already in a system-recommended room or a chat room, and otherwise binds a
 * BossOrderViewModel and builds a block-word checker. OnAppearing hands room_id to the view model,
 * starts room initialization and wires MessagingCenter handlers for room state (ready, closed,
 * kicked, logout, created), chat and notice messages and gift results, which OnDisappearing
 * removes again. When ROOM_IS_READY arrives, InitRoomData arranges the header for the user's role
 * and settles room_id, which the gift-show subscriptions are keyed on. leaveHome clears the shared
 * Settings room flags and asks the view model to leave; the close button, the logout message and
 * removal from the navigation stack all lead there.
 */
using Plugin.Settings;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Voice.Controls;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BossOrdersPage : ContentPage
    {
        /// <summary>
        /// Stays null when the constructor refused entry; OnAppearing, OnParentSet and BtnClose
        /// check for that before using it.
        /// </summary>
        public BossOrderViewModel viewModel;

        /// <summary>
        /// Copied into viewModel.Room_ID on each OnAppearing and appended to the gift-show message
        /// names; InitRoomData overwrites it once the room is ready.
        /// </summary>
        public int room_id;

        public string Room_User_Type;

        /// <summary>
        /// Built from Settings.BlockWord and wrapped by check; both are created only when entry is
        /// allowed.
        /// </summary>
        public WordsLibrary library;

        public ContentCheck check;

        /// <summary>
        /// Starts true in the constructor and is switched off by EndRefreshed.
        /// </summary>
        private bool CanRefreshing;

        private bool _isAnimate;




        public BossOrdersPage()
        {
            Room_User_Type = "boss";
            CanRefreshing = true;
            giftShowingArr = new List<MessageData>();
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // The system-room flag is tested before the lobby flag, so a user flagged in both sees
            // only the system-room alert. In either branch no view model is made, so OnAppearing
            // wires no handlers for this page.
            if (Settings.HasSystemRoom > 0)
            {
                AlertPopPage alertPopPage = new AlertPopPage("MessageBox_OK", "", "您正在系统推荐房间，无法使用尊享下单");
                alertPopPage.Result += delegate (object sender1, bool answer)
                {
                    if (answer)
                    {
                        // Only a confirmed alert closes the window; the page itself is passed so
                        // the platform closes this exact window.
                        DependencyService.Get<IWPF>().Close(base.Title, this, true, false);
                    }
                };
                Navigation.PushModalAsync(alertPopPage);
            }
            else if (Settings.HasLobbyRoom > 0)
            {
                AlertPopPage alertPopPage2 = new AlertPopPage("MessageBox_OK", "", "您正在聊天室内，无法使用尊享下单");
                alertPopPage2.Result += delegate (object sender1, bool answer)
                {
                    if (answer)
                    {
                        DependencyService.Get<IWPF>().Close(base.Title, this, true, false);
                    }
                };
                Navigation.PushModalAsync(alertPopPage2);
            }
            else
            {
                // The assignment stores the view model in the field and makes it the binding
                // context in one expression.
                base.BindingContext = (viewModel = new BossOrderViewModel(null, this));
                library = new WordsLibrary(Settings.BlockWord);
                check = new ContentCheck(library);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (viewModel != null)
            {
                // Set before initRoomCommand executes, so the command runs with the current id
                // already in place.
                viewModel.Room_ID = room_id;
                viewModel.initRoomCommand.Execute(null);
                // Each handler is removed before it is added, so the page reappearing after every
                // popup does not stack duplicate handlers for one message.
                MessagingCenter.Unsubscribe<BossOrderViewModel, MessageData>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_" + room_id);
                MessagingCenter.Unsubscribe<LobbyGiftsPopViewModel, int>(this, "SENDGIFT_SUCCESS");
                MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_ORDER_CHAT);
                MessagingCenter.Unsubscribe<RoomService, int>(this, "CSQUEUE_EMPTY_CREATEROOM");
                MessagingCenter.Unsubscribe<RoomService>(this, "BOSS_LOGOUT_QUEUE");
                MessagingCenter.Unsubscribe<BossOrderViewModel>(this, "ROOM_IS_KICKING");
                MessagingCenter.Unsubscribe<RoomService>(this, "CSINQUEUE_NO_CREATEROOM");
                MessagingCenter.Unsubscribe<BossOrderViewModel>(this, "ROOM_IS_READY");
                MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_HIDDEN + ":BODY_TYPE_GIFT_SHOW_MESSAGE_" + room_id);
                MessagingCenter.Unsubscribe<RoomService>(this, "BOSS_LOGOUT_QUEUE");
                MessagingCenter.Unsubscribe<BossOrderViewModel>(this, "ROOM_IS_KICKING");
                MessagingCenter.Unsubscribe<RoomService>(this, "CSQUEUE_EMPTY_CREATEROOM");
                MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_NOTICE);
                MessagingCenter.Subscribe(this, "CSINQUEUE_NO_CREATEROOM", delegate (RoomService sender)
                {
                    AlertPopPage alertPopPage3 = new AlertPopPage("MessageBox_OK", "", "在客服队列不允许享受尊享下单服务？");
                    alertPopPage3.Result += delegate (object sender1, bool answer)
                    {
                        if (answer)
                        {
                            // Alert text: premium ordering is not allowed while in the
                            // customer-service queue; confirming closes the window.
                            DependencyService.Get<IWPF>().Close(base.Title, null, true, true);
                        }
                    };
                    Navigation.PushModalAsync(alertPopPage3);
                });
                MessagingCenter.Subscribe(this, "ROOM_IS_NULL", delegate (BossOrderViewModel sender)
                {
                    // The handler removes itself first, so a closed room is reported once; it
                    // clears HasEnjoyRoom, shows the room-closed alert and closes the window on
                    // the main thread.
                    MessagingCenter.Unsubscribe<BossOrderViewModel>(this, "ROOM_IS_NULL");
                    Settings.HasEnjoyRoom = 0;
                    Device.BeginInvokeOnMainThread(delegate
                    {
                        Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "您访问的房间已关闭"));
                        DependencyService.Get<IWPF>().Close(base.Title, null, true, true);
                    });
                });
                MessagingCenter.Subscribe(this, "ROOM_IS_READY", delegate (BossOrderViewModel sender)
                {
                    // InitRoomData runs before the gift-show subscription so the header and
                    // room_id are set first. The message name uses viewModel.Room.room_id as it is
                    // now, e.g. room 5012 gives "BODY_TYPE_GIFT_SHOW_MESSAGE_5012".
                    InitRoomData();
                    MessagingCenter.Subscribe(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_" + viewModel.Room.room_id, delegate (BossOrderViewModel sender1, MessageData arg)
                    {
                        GiftShowMessageCommand.Execute(arg);
                    });
                });
                MessagingCenter.Subscribe(this, MessageService.MESSAGE_ORDER_CHAT, delegate (MessageService sender, MessageData arg)
                {
                    // Each order-chat message is passed straight to the view model to be appended.
                    viewModel.ReceiveLatestMessageCommand.Execute(arg);
                });
                MessagingCenter.Subscribe(this, "BOSS_LOGOUT_QUEUE", delegate (RoomService sender)
                {
                    // The flag is cleared here and again inside leaveHome, which also sends the
                    // leave request before the window closes.
                    Settings.HasEnjoyRoom = 0;
                    leaveHome();
                    Device.BeginInvokeOnMainThread(delegate
                    {
                        DependencyService.Get<IWPF>().Close(base.Title, null, true, false);
                    });
                });
                MessagingCenter.Subscribe(this, "ROOM_IS_KICKING", delegate (BossOrderViewModel sender)
                {
                    // Unlike logout, a kick does not call leaveHome; it clears HasEnjoyRoom, tells
                    // the user they were kicked by the host and closes.
                    Settings.HasEnjoyRoom = 0;
                    Device.BeginInvokeOnMainThread(delegate
                    {
                        Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "您被管家踢出了房间"));
                        DependencyService.Get<IWPF>().Close(base.Title, null, true, false);
                    });
                });
                MessagingCenter.Subscribe(this, MessageService.MESSAGE_NOTICE, delegate (MessageService sender, MessageData arg)
                {
                    viewModel.SetMarqueeCommand.Execute(arg);
                });
                MessagingCenter.Subscribe(this, "SENDGIFT_SUCCESS", delegate (LobbyGiftsPopViewModel sender1, int arg)
                {
                    // Any result other than 1 raises an alert. For example -13 reports nobody in
                    // the lobby to receive the gift, -10 too few gifts, and any other value, such
                    // as 0, is treated as too little balance.
                    if (arg != 1)
                    {
                        AlertPopPage alertPopPage2 = null;
                        if (arg == -13)
                        {
                            alertPopPage2 = new AlertPopPage("MessageBox_OK", "", "大厅里面没有人可以收到您的礼物");
                        }
                        else if (arg == -10)
                        {
                            alertPopPage2 = new AlertPopPage("MessageBox_OK", "", "礼物数量不足");
                        }
                        else
                        {
                            alertPopPage2 = new AlertPopPage("MSG_CONFIRM", "", "您的小鱼干不足，请先充值");
                            // Only in the balance case does the alert ask for confirmation; a yes
                            // opens TopUpPage in a new 602 by 602 window on the main thread.
                            alertPopPage2.Result += delegate (object sender2, bool answer)
                            {
                                if (answer)
                                {
                                    Device.BeginInvokeOnMainThread(delegate
                                    {
                                        DependencyService.Get<IWPF>().OpenWindows(new TopUpPage(), 602, 602, 0, 1, 0, -1, -1, false, "-1", true, false, false);
                                    });
                                }
                            };
                        }
                        Navigation.PushModalAsync(alertPopPage2);
                    }
                });
                MessagingCenter.Unsubscribe<BossOrderViewModel, int>(this, "ROOM_IS_CREATED");
                MessagingCenter.Subscribe(this, "ROOM_IS_CREATED", delegate (BossOrderViewModel sender, int arg)
                {
                    // Removes itself so the queue alert appears once per subscription; arg is
                    // passed to the QueueAlert popup.
                    MessagingCenter.Unsubscribe<BossOrderViewModel, int>(this, "ROOM_IS_CREATED");
                    Device.BeginInvokeOnMainThread(delegate
                    {
                        ActionPopPage popPage = new ActionPopPage(ActionPopPage.ActionPopType.QueueAlert, arg);
                        base.Navigation.PushModalAsync(popPage);
                    });
                });
                MessagingCenter.Unsubscribe<MessageService, int>(this, "POPWindow_ALERT_MESSAGE");
                MessagingCenter.Subscribe(this, "POPWindow_ALERT_MESSAGE", delegate (MessageService sender, int arg)
                {
                    int num = arg;
                    // Only codes 6 (no recipient chosen) and 7 (no gift chosen) show an alert;
                    // every other code is ignored.
                    if (num == 6)
                    {
                        Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请选择要赠送的人"));
                    }
                    else if (num == 7)
                    {
                        Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请选择要赠送的礼物"));
                    }
                });
                MessagingCenter.Unsubscribe<MessageService, string>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_OVER");
                MessagingCenter.Subscribe(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_OVER", delegate (MessageService sender, string arg)
                {
                    // The string argument identifies which gift show has ended and is forwarded as
                    // is.
                    GiftShowMessageFinished(arg);
                });
            }
        }

        /// <summary>
        /// A page that joined its room sends a leave request and clears the room flags when it
        /// leaves the navigation stack, as BtnClose does before it closes the window; a page refused
        /// entry (viewModel null) leaves the flags of the room the user is still in.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent == null && viewModel != null) { leaveHome(); }
        }

        /// <summary>
        /// The page disappears under every alert or popup opened over it too, and stays in its
        /// room then: only the subscriptions are dropped, and OnAppearing adds them again.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<BossOrderViewModel, MessageData>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_" + room_id);
            MessagingCenter.Unsubscribe<LobbyGiftsPopViewModel, int>(this, "SENDGIFT_SUCCESS");
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_ORDER_CHAT);
            MessagingCenter.Unsubscribe<RoomService, int>(this, "CSQUEUE_EMPTY_CREATEROOM");
            MessagingCenter.Unsubscribe<RoomService>(this, "BOSS_LOGOUT_QUEUE");
            MessagingCenter.Unsubscribe<BossOrderViewModel>(this, "ROOM_IS_KICKING");
            MessagingCenter.Unsubscribe<RoomService>(this, "CSINQUEUE_NO_CREATEROOM");
            MessagingCenter.Unsubscribe<BossOrderViewModel>(this, "ROOM_IS_READY");
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_HIDDEN + ":BODY_TYPE_GIFT_SHOW_MESSAGE_" + room_id);
            MessagingCenter.Unsubscribe<RoomService>(this, "BOSS_LOGOUT_QUEUE");
            MessagingCenter.Unsubscribe<BossOrderViewModel>(this, "ROOM_IS_KICKING");
            MessagingCenter.Unsubscribe<RoomService>(this, "CSQUEUE_EMPTY_CREATEROOM");
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_NOTICE);
            MessagingCenter.Unsubscribe<MessageService, int>(this, "POPWindow_ALERT_MESSAGE");
            MessagingCenter.Unsubscribe<MessageService, string>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_OVER");
        }

        private async void BtnClose(object sender, EventArgs e)
        {
            if (!Helper.IsFastClick(400))
            {
                // The room is left and the window closes only after the user confirms.
                AlertPopPage alertPopPage = new AlertPopPage("MSG_CONFIRM", "", "关闭房间后将不能再次返回,您确认要关闭吗？");
                alertPopPage.Result += delegate (object sender1, bool answer)
                {
                    if (answer)
                    {
                        // A page refused entry has no view model, so it closes without touching
                        // the room flags.
                        if (viewModel != null) { leaveHome(); }
                        DependencyService.Get<IWPF>().Close(base.Title, null, true, true);
                    }
                };
                Navigation.PushModalAsync(alertPopPage);
            }
        }

        private void BtnMin(object sender, EventArgs e)
        {
            // A click that Helper.IsFastClick(400) flags as too quick is ignored.
            if (!Helper.IsFastClick(400))
            {
                DependencyService.Get<IWPF>().Mini(base.Title, null, true, true);
            }
        }

        private void OneOrderClick(object sender, EventArgs e)
        {
            // Dereferences viewModel.Room, so it needs the room loaded; the order page opens in
            // its own 802 by 602 window.
            DependencyService.Get<IWPF>().OpenWindows(new OneOrderPage(viewModel.Orders, viewModel.Room.hb_id, viewModel.Room), 802, 602, 0, 1, 0, -1, -1, false, "-1", true, false, false);
        }

        public void EndRefreshing()
        {
            // The list is touched on the main thread, since callers may run on other threads.
            Device.BeginInvokeOnMainThread(delegate
            {
                MessagesListView.EndRefresh();
            });
        }

        public void ClosePushModelPage()
        {
            Device.BeginInvokeOnMainThread(delegate
            {
                // Queues one PopModalAsync per modal page counted when the loop starts, on the
                // main thread, without awaiting any of them.
                if (Navigation.ModalStack.Count > 0)
                {
                    foreach (Page item in Navigation.ModalStack)
                    {
                        Navigation.PopModalAsync();
                    }
                }
            });
        }

        public void EndRefreshed()
        {
            // Once false, nothing in this class sets it back to true.
            CanRefreshing = false;
        }

        public async void ToLogin()
        {
        }

        public void ScrollTo(object Model = null)
        {
            // Does nothing when the list source is not an IList or is empty.
            IList readOnlyMessages = MessagesListView.ItemsSource as IList;
            if (readOnlyMessages != null && readOnlyMessages.Count > 0)
            {
                if (Model == null)
                {
                    // With no model given, the scroll target is the newest (last) message.
                    Model = readOnlyMessages[readOnlyMessages.Count - 1];
                }
                // The scroll waits 100 ms on a background continuation and then runs on the main
                // thread, aligning the item to the bottom without animation.
                Task.Delay(100).ContinueWith(delegate
                {
                    Device.BeginInvokeOnMainThread(delegate
                    {
                        MessagesListView.ScrollTo(Model, ScrollToPosition.End, animated: false);
                    });
                });
            }
        }

        public void leaveHome()
        {
            try
            {
                // All five flags are reset before the request is built, so a later page's
                // constructor checks pass even if the request below fails.
                Settings.HasSystemRoom = 0;
                Settings.HasEnjoyRoom = 0;
                Settings.HasLobbyRoom = 0;
                Settings.IsMicMute = false;
                Settings.HasLobbyRoomQueue = false;
                // The request carries the current user's id and is_kick 0; any exception, such as
                // a null UserData, is swallowed and the flags stay cleared.
                Dictionary<string, int> request = new Dictionary<string, int>
                {
                    {
                        "user_id",
                        viewModel.UserData.user_id
                    },
                    {
                        "is_kick",
                        0
                    }
                };
                viewModel.leaveRoomCommand.Execute(request);
            }
            catch (Exception)
            {
            }
        }

        private void InitRoomData()
        {
            layout_cs.IsVisible = true;
            layout_boss.IsVisible = true;
            // The order children are added in sets which layout comes first: when the current user
            // is the customer-service member, layout_cs leads, the control button and order
            // controls show and the one-order button is hidden; otherwise layout_boss leads.
            if (viewModel.CsInfo != null && viewModel.CsInfo.user_id == viewModel.UserData.user_id)
            {
                control.IsVisible = true;
                layout_header.Children.Add(layout_cs);
                layout_header.Children.Add(layout_boss);
                control_order.IsVisible = true;
                btnOneOrder.IsVisible = false;
            }
            else
            {
                layout_header.Children.Add(layout_boss);
                layout_header.Children.Add(layout_cs);
            }
            // Checked after the role branch, so the boss sees the one-order button even if the
            // branch above hid it.
            if (viewModel.BossInfo != null && viewModel.BossInfo.user_id == viewModel.UserData.user_id)
            {
                btnOneOrder.IsVisible = true;
            }
            // With no room queue the premium-room flag is cleared.
            if (viewModel.RoomQueue == null)
            {
                Settings.HasEnjoyRoom = 0;
            }
            // Later checks win: the user id is the fallback, a positive Room.room_id replaces it,
            // and a positive Room_ID replaces that. E.g. user 77, room 5012, Room_ID 0 gives 5012;
            // Room_ID 6000 would give 6000.
            room_id = viewModel.UserData.user_id;
            if (viewModel.Room != null && viewModel.Room.room_id > 0)
            {
                room_id = viewModel.Room.room_id;
            }
            if (viewModel.Room_ID > 0)
            {
                room_id = viewModel.Room_ID;
            }
        }

        private void Show_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            // The button's own text holds the state: "控麦" means not controlling, and a click
            // switches to "控麦中" with a red background.
            if (control.Text == "控麦")
            {
                control.Text = "控麦中";
                control.BackgroundColor = Color.FromHex("e32330");
                // A seat whose StackLayout TabIndex is below 1000 or whose mute icon is visible is
                // dimmed to 0.4; otherwise it is shown at full opacity.
                if (((StackLayout)boss.Children[0]).TabIndex < 1000 || ((Image)boss.FindByName("muteIcon")).IsVisible)
                {
                    boss.Opacity = 0.4;
                }
                else
                {
                    boss.Opacity = 1.0;
                }
                // The same rule is applied to every seat in optional and play.
                foreach (View child in optional.Children)
                {
                    if (((StackLayout)child).TabIndex < 1000 || ((Image)optional.FindByName("muteIcon")).IsVisible)
                    {
                        ((StackLayout)child).Opacity = 0.4;
                    }
                    else
                    {
                        ((StackLayout)child).Opacity = 1.0;
                    }
                }
                foreach (View child2 in play.Children)
                {
                    if (((StackLayout)child2).TabIndex < 1000 || ((Image)boss.FindByName("muteIcon")).IsVisible)
                    {
                        ((StackLayout)child2).Opacity = 0.4;
                    }
                    else
                    {
                        ((StackLayout)child2).Opacity = 1.0;
                    }
                }
                return;
            }
            // Leaving control mode restores the green label and sets boss, optional and every seat
            // in play and optional back to full opacity.
            control.Text = "控麦";
            control.BackgroundColor = Color.FromHex("36c67d");
            boss.Opacity = 1.0;
            optional.Opacity = 1.0;
            foreach (View child3 in play.Children)
            {
                ((StackLayout)child3).Opacity = 1.0;
            }
            foreach (View child4 in optional.Children)
            {
                ((StackLayout)child4).Opacity = 1.0;
            }
        }
    }
}
