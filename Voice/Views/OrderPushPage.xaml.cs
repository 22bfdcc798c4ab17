/*
 * Drives the order-push message list: it loads and refreshes messages through OrderPushViewModel,
 * runs a multi-select delete mode, and lets the user grab a pushed order. The view model is built
 * with this page as its argument and is also the binding context. Page events run its commands,
 * and public methods such as EndRefreshing, ScrollTo, CancelCheckBoxSelected and
 * SetListViewIsGrouping do their UI work on the main thread. CheckBoxVisibility and CanDelete
 * together form the selection state, and each change to them restyles the top bar through
 * SwitchButton. While visible, the page listens on MessagingCenter for new and updated push
 * messages. Grabbing an order disables its button, runs a countdown, and waits for a one-shot
 * reply that opens a follow-up page or marks the order as missed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OrderPushPage : ContentPage
    {
        /// <summary>
        /// Created in the constructor with this page as its argument and used as the
        /// BindingContext; list, delete and grab actions all go through its commands.
        /// </summary>
        private readonly OrderPushViewModel ViewModel;
        /// <summary>
        /// Whether the list is in multi-select mode. The setter passes the new value to
        /// SetCheckBoxVisibilityCommand and then restyles the top bar, so assigning the same value
        /// still reruns both.
        /// </summary>
        public bool CheckBoxVisibility
        {
            get
            {
                return _CheckBoxVisibility;
            }
            set
            {
                _CheckBoxVisibility = value;
                ViewModel.SetCheckBoxVisibilityCommand.Execute(value);
                SwitchButton();
            }
        }
        /// <summary>
        /// Set from ICheckBox_CheckedChanged to whether any checkbox is checked; it decides whether
        /// MoreButton offers delete or select-all.
        /// </summary>
        public bool CanDelete
        {
            get
            {
                return _CanDelete;
            }
            set
            {
                _CanDelete = value;
                SwitchButton();
            }
        }
        private bool _CheckBoxVisibility = false;
        private bool _CanDelete = false;
        public OrderPushPage()
        {
            InitializeComponent();
            // The built-in navigation bar is hidden; the page's own top bar with TopbarBack,
            // MoreButton and CancelButton takes its place.
            NavigationPage.SetHasNavigationBar(this, false);

            ViewModel = new OrderPushViewModel(this);
            BindingContext = ViewModel;
        }
        bool EndLoaded = false;
        /// <summary>
        /// Cleared for 10 seconds after each pull-to-refresh load; while it is false, further
        /// refresh gestures are ended at once.
        /// </summary>
        bool CanRefreshing = true;
        public void TopBarBack(object sender, EventArgs e)
        {
            // The read status is cleared first. The pop waits 50 ms on a pool-thread delay and
            // then hops back to the main thread to navigate.
            ViewModel.ClearOrderPushMessageStatusCommand.Execute(null);
            Task.Delay(50).ContinueWith(t =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Navigation.PopAsync();
                });
            });
        }

        public void ToLogin()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushAsync(new LoginBPage());
            });
        }

        public void ToContentPage(string page)
        {
            if (!string.IsNullOrEmpty(page))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                                      
                });
            }
        }

        void OrderPushListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Passes the tapped row's index, not the item itself, to the view model.
            ViewModel.OrderPushMessageSelectedCommand.Execute(e.ItemIndex);
        }

        private void OrderPushListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            
        }

        /// <summary>
        /// Works as a three-way button: outside selection mode it turns that mode on; inside it
        /// with something checked it deletes the checked items and clears CanDelete; inside it with
        /// nothing checked it asks the view model to select all.
        /// </summary>
        void MoreButton_Clicked(object sender, EventArgs e)
        {
            if (CheckBoxVisibility)
            {
                if (CanDelete)
                {
                    ViewModel.DeleteCheckBoxSelectedCommand.Execute(null);
                    CanDelete = !CanDelete;
                }
                else
                {
                    ViewModel.SetCheckBoxSelectAllCommand.Execute(null);
                }
            }
            else
            {
                CheckBoxVisibility = !CheckBoxVisibility;
            }
        }

        /// <summary>
        /// Maps the two flags onto the top bar. Selection mode hides the back button and shows
        /// Cancel, and MoreButton reads 删除 when items are checked or 全选 otherwise. Normal mode
        /// shows the back button and 多选. Cancel's text is made fully transparent while it is
        /// hidden.
        /// </summary>
        private void SwitchButton()
        {
            if (CheckBoxVisibility)
            {
                TopbarBack.IsVisible = false;
                if (CanDelete)
                {
                    MoreButton.Text = "删除";
                }
                else
                {
                    MoreButton.Text = "全选";
                }
            }
            else
            {
                TopbarBack.IsVisible = true;
                MoreButton.Text = "多选";

            }

            CancelButton.IsVisible = !(TopbarBack.IsVisible);
            if (CancelButton.IsVisible)
            {
                CancelButton.TextColor = Color.FromHex("#97979f");
            }
            else
            {
                CancelButton.TextColor = Color.FromHex("#00000000");
            }
        }

        public void EndLoading()
        {
            EndLoaded = true;
        }
        /// <summary>
        /// A load starts only when refreshing is allowed and the list reports IsRefreshing. The 10
        /// s delay turns refreshing back on from a pool thread, and a gesture inside that window
        /// only stops the spinner.
        /// </summary>
        void OrderPushListView_Refreshing(object sender, EventArgs e)
        {
            if (CanRefreshing)
            {
                if (OrderPushListView.IsRefreshing)
                {
                    CanRefreshing = false;
                    ViewModel.LoadLatestMessageCommand.Execute(null);
                    Task.Delay(10000).ContinueWith(t =>
                    {
                        CanRefreshing = true;
                    });
                }
            }
            else
            {
                EndRefreshing();
            }
        }
        public void EndRefreshing()
        {
            OrderPushListView?.EndRefresh();
        }

        void OnDelete(object sender, EventArgs e)
        {
            // The menu item's CommandParameter is the row's item; marking it checked lets the
            // checked-items delete command remove it.
            var cummand = (OrderPushMessageViewModel)((MenuItem)sender).CommandParameter;
            if (cummand != null)
            {
                cummand.IsChecked = true;
                ViewModel.DeleteCheckBoxSelectedCommand.Execute(null);
            }
        }

        void ICheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Counts checked boxes: each check adds one and each uncheck subtracts one, so
            // checking two boxes and unchecking one leaves 1, and CanDelete stays true.
            CheckedReference += e.Value ? 1 : -1;
            CanDelete = CheckedReference > 0;
        }
        void CancelButton_Clicked(object sender, System.EventArgs e)
        {
            CancelCheckBoxSelected();
        }
        public void CancelCheckBoxSelected()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // The assignment runs right to left: CanDelete becomes false first, then
                // CheckBoxVisibility, which also sends false to the view model. Each setter
                // restyles the top bar.
                CheckBoxVisibility = CanDelete = false;
            });
        }

        public void ScrollTo(object Model = null)
        {
            // Does nothing unless ItemsSource is a non-empty IList, and with no model given it
            // scrolls to the first item. After a 100 ms delay the scroll runs on the main thread
            // without animation and places the item at the end of the view.
            if (OrderPushListView.ItemsSource is IList _ == false) return;
            var Count = (OrderPushListView.ItemsSource as IList).Count;
            if (Count <= 0) return;
            if (Model == null) Model = (OrderPushListView.ItemsSource as IList)[0];
            Task.Delay(100).ContinueWith(t =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    OrderPushListView.ScrollTo(Model, ScrollToPosition.End, false);
                });
            });
        }

        /// <summary>
        /// Running count of checked boxes; in this page only ICheckBox_CheckedChanged changes it.
        /// </summary>
        int CheckedReference = 0;
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Loads the stored messages, then asks for the latest ones.
            ViewModel.LoadMessageCommand.Execute(null);
            ViewModel.LoadLatestMessageCommand.Execute(null);

            // New order pushes go to the view model as they arrive, and update messages go to the
            // hidden-message handler. Both subscriptions are keyed to this page and removed in
            // OnDisappearing, so each appearance holds one of each.
            MessagingCenter.Subscribe<Voice.Services.MessageService, MessageData>(this, Voice.Services.MessageService.MESSAGE_ORDER_PUSH, (sender, arg) =>
            {
                ViewModel.ReceiveLatestMessageCommand.Execute(arg);
            });

            MessagingCenter.Subscribe<Voice.Services.MessageService, MessageData>(this, Voice.Services.MessageService.MESSAGE_UPDATE_ORDER_PUSH_LATEST, (sender, arg) =>
            {
                ViewModel.HandleHiddenMessageCommand.Execute(arg);
            });

            // Clears the push status 30 ms later from a pool-thread continuation, not from the
            // main thread.
            Task.Delay(30).ContinueWith(t =>
            {
                ViewModel.ClearOrderPushMessageStatusCommand.Execute(null);               
            });            
            // Reports the page start through ICommonTools with the full type name; OnDisappearing
            // reports the matching end.
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());
        }

        protected override void OnDisappearing()
        {

            MessagingCenter.Unsubscribe<Voice.Services.MessageService, MessageData>(this, Voice.Services.MessageService.MESSAGE_ORDER_PUSH);
            MessagingCenter.Unsubscribe<Voice.Services.MessageService, MessageData>(this, Voice.Services.MessageService.MESSAGE_UPDATE_ORDER_PUSH_LATEST);

            base.OnDisappearing();
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        public void SetListViewIsGrouping(bool IsGroupingEnabled)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                OrderPushListView.IsGroupingEnabled = IsGroupingEnabled;
            });
        }

        /// <summary>
        /// Grabs a pushed order. Once the room checks pass the button is disabled so repeated taps
        /// cannot start more grabs. The countdown re-enables it unless a reply cancels it first.
        /// </summary>
        async void CreateOrder_Clicked(object sender, EventArgs e)
        {
            var btn = (Button)sender;
            // Ignores a tap that Helper.IsFastClick(400) flags as too soon after the previous one.
            if (Voice.Helpers.Helper.IsFastClick(400))
            {
                return;
            }
            // These room checks run before the countdown starts, so a refusal here leaves the
            // button usable with its original text.
            var enjoyData = ((OrderPushMessageViewModel)btn.CommandParameter)?.MessageData;
            // A holder of an enjoy room may still grab an order whose Extra is that same room id.
            // With HasEnjoyRoom 12, an Extra of "12" passes and "15" is refused. Extra is read
            // with int.Parse, so it is expected to be a numeric string.
            if (Settings.HasEnjoyRoom > 0 && (enjoyData == null || int.Parse(enjoyData.Content.Extra) != Settings.HasEnjoyRoom))
            {
                await DisplayAlert("", "您已经在尊享房间内无法再次进行接单", "确定");
                return;
            }
            if (Settings.HasSystemRoom > 0)
            {
                await DisplayAlert("", "您正在系统推荐房间，无法接单", "确定");
                return;
            }
            if (Settings.HasLobbyRoom > 0)
            {
                await DisplayAlert("", "您正在聊天室，无法接单", "确定");
                return;
            }
            btn.IsEnabled = false;
            // The countdown and the reply handlers share this source. Cancelling it stops the
            // countdown before it can re-enable the button, so a grab that got a reply leaves the
            // button disabled.
            var tokenSource = new CancellationTokenSource();
            var token = tokenSource.Token;
            var exitRoomEvent = new ManualResetEvent(true);
            // The countdown is started as a separate task, so its one-second Thread.Sleep steps
            // run off this handler, and its button updates are sent back to the main thread.
            var t2 = new Task(async () => await ShowReduceTime(token, btn), token);
            t2.Start();
            btn.Text = "抢单中...";
            var MessageViewModel = (OrderPushMessageViewModel)(btn.CommandParameter);
            var msgdata = MessageViewModel.MessageData;
            if (msgdata != null)
            {
                // Extra is parsed as the order's room id, which keys the reply subscription and is
                // the argument of the grab command.
                int room_id = int.Parse(msgdata.Content.Extra);
                if (Settings.HasEnjoyRoom > 0 && room_id != Settings.HasEnjoyRoom)
                {
                    await DisplayAlert("", "您已经在尊享房间内无法再次进行接单", "确定");
                    return;
                }
                if (Settings.HasSystemRoom > 0)
                {
                    await DisplayAlert("", "您正在系统推荐房间，无法接单", "确定");
                    return;
                }
                if (Settings.HasLobbyRoom > 0)
                {
                    await DisplayAlert("", "您正在聊天室，无法接单", "确定");
                    return;
                }
                // Only these two content types send a grab request; any other type leaves only the
                // countdown running until it re-enables the button.
                if (msgdata.Content.Type == "BODY_TYPE_ACCOMPANY_SYSTEM_ORDER")
                {
                    try
                    {
                        // This is a one-shot handler under this order's room key. It unsubscribes
                        // itself on its reply so later grabs do not stack handlers, and a grab of
                        // another order while this one waits gets its own reply. It is registered
                        // before the command runs so a fast reply is not missed.
                        MessagingCenter.Unsubscribe<OrderPushViewModel, int>(this, "ROB_SYSTEM_ORDER" + room_id);
                        MessagingCenter.Subscribe<OrderPushViewModel, int>(this, "ROB_SYSTEM_ORDER" + room_id, async (sender1, arg) =>
                        {
                            MessagingCenter.Unsubscribe<OrderPushViewModel, int>(this, "ROB_SYSTEM_ORDER" + room_id);

                            // Execute and Execute_result record the outcome on the message data
                            // before the view model is told about it.
                            msgdata.Execute = 1;
                            if (arg > 0)
                            {
                                //处理
                                msgdata.Execute_result = "抢单成功";
                                tokenSource.Cancel();
                                // On success, a chat message is built from this user to room_id
                                // with Create_time set to the current Unix seconds, and the chat
                                // page opens with it.
                                var dt = DateTime.Now.ToLocalTime();
                                MessageData me = new MessageData();
                                me.User_id = ViewModel.MyId;
                                me.Room = Voice.Services.MessageService.GetMessageRoom(ViewModel.MyId, room_id);
                                me.To_user_id = room_id;
                                me.Msg_type = Voice.Services.MessageService.MESSAGE_TYPE_CHAT;
                                me.Content = new MessageBody() { Content = "我已经成功接单" };
                                me.Create_time = int.Parse(Helper.GetUnixTimeFromDateTime(dt).ToString());
                                await Navigation.PushAsync(new ChatPage(me));
                            }
                            else
                            {
                                msgdata.Execute_result = "没有抢到";
                                btn.Text = "没有抢到";
                                btn.BackgroundColor = Color.Transparent;
                                btn.TextColor = Color.FromHex("#97979f");
                                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("没有抢到", Plugins.Toast.Abstractions.ToastLength.Short);
                                tokenSource.Cancel();
                            }

                            //更改
                            ViewModel.ExecuteOrderPushMessageResultCommand.Execute(MessageViewModel);

                        });
                        // Sent only after subscribing. The reply has to come from an
                        // OrderPushViewModel under the same "ROB_SYSTEM_ORDER" plus room id key.
                        ViewModel.RobSystemOrderCommand.Execute(room_id);
                    }
                    catch (Exception ex)
                    {

                    }
                }
                else if (msgdata.Content.Type == "BODY_TYPE_ACCOMPANY")
                {
                    try
                    {
                        // This has the same one-shot pattern (one key per room) as the system
                        // order. Here a positive arg is the order id passed to BossOrdersPage.
                        MessagingCenter.Unsubscribe<OrderPushViewModel, int>(this, "ROB_ORDER" + room_id);
                        MessagingCenter.Subscribe<OrderPushViewModel, int>(this, "ROB_ORDER" + room_id, async (Sender, arg) =>
                        {
                            MessagingCenter.Unsubscribe<OrderPushViewModel, int>(this, "ROB_ORDER" + room_id);
                            msgdata.Execute = 1;
                            if (arg > 0)
                            {
                                //处理
                                msgdata.Execute_result = "抢单成功";
                                btn.Text = "抢单成功";
                                btn.BackgroundColor = Color.Transparent;
                                btn.TextColor = Color.FromHex("#97979f");
                                tokenSource.Cancel();
                                // BossOrdersPage receives the positive reply value and the "god"
                                // argument.
                                var page = new BossOrdersPage(arg,"god");
                                await Navigation.PushAsync(page);
                            }
                            else
                            {
                                msgdata.Execute_result = "没有抢到";
                                btn.Text = "没有抢到";
                                btn.BackgroundColor = Color.Transparent;
                                btn.TextColor = Color.FromHex("#97979f");
                                Plugins.Toast.CrossToastPopUp.Current.ShowToastMessage("没有抢到", Plugins.Toast.Abstractions.ToastLength.Short);
                                tokenSource.Cancel();
                            }

                            ViewModel.ExecuteOrderPushMessageResultCommand.Execute(MessageViewModel);

                        });
                        // Uses the same order as the system grab: subscribe first, then send the
                        // grab with the room id.
                        ViewModel.RobOrderCommand.Execute(room_id);
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Counts down on the button one step per second, then re-enables the button on the main
        /// thread. The loop ends once seconds drops below zero, so the default of 5 shows 5, 4, 3,
        /// 2, 1, 0 over about six seconds. A cancelled token makes it return without re-enabling
        /// the button.
        /// </summary>
        private async System.Threading.Tasks.Task ShowReduceTime(CancellationToken token, Button btn, int seconds = 5)
        {
            int i = 0;
            while (true)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }
                else if (i > seconds || seconds < 0)
                {
                    break;
                }
                Device.BeginInvokeOnMainThread(() =>
                {
                    btn.Text = seconds.ToString();
                });
                System.Threading.Thread.Sleep(1000);
                seconds--;
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                btn.IsEnabled = true;
            });
        }

        /// <summary>
        /// Builds a new Command on every get; it casts the parameter to OrderPushMessageViewModel
        /// and awaits the confirmed delete.
        /// </summary>
        public Command MenuItemDeleteCommand
        {
            get
            {
                return new Command<OrderPushMessageViewModel>(async (arg) =>
                {
                    await MenuItemDelete(arg);
                });
            }
        }

        /// <summary>
        /// Asks for confirmation first, and the view model's swipe-delete command receives the row
        /// only when 确定 is chosen.
        /// </summary>
        public async Task MenuItemDelete(object arg)
        {
            try
            {
                if (await DisplayAlert("", "确定要删除该订单吗?", "确定", "取消"))
                {
                    ViewModel?.DeleteSwipeViewDeleteCommand.Execute((OrderPushMessageViewModel)arg);
                }
            }
            catch (Exception ex)
            {
            }
        }



        public Command MenuItemSelectValidCommand
        {
            get
            {
                return new Command<OrderPushMessageViewModel>(async (arg) =>
                {
                    await MenuItemSelectValid(arg);
                });
            }
        }

        public async Task MenuItemSelectValid(object arg)
        {
            try
            {
                var model = (OrderPushMessageViewModel)(arg);
                // Turns on selection mode with nothing counted as deletable, so MoreButton reads
                // 全选. The view-model command then runs again with null after the setter has
                // already sent it true.
                CanDelete = false;
                CheckBoxVisibility = true;
                ViewModel.SetCheckBoxVisibilityCommand.Execute(null);
            }
            catch (Exception ex)
            {
            }
        }

        public Command MenuItemSelectedAllCommand
        {
            get
            {
                return new Command<OrderPushMessageViewModel>(async (arg) =>
                {
                    await MenuItemSelectedAll(arg);
                });
            }
        }

        /// <summary>
        /// Selection mode is switched on first. The delay lets the checkboxes become visible before
        /// they are checked on the main thread. Each check then raises CheckedChanged and
        /// increments the counter.
        /// </summary>
        public async Task MenuItemSelectedAll(object arg)
        {
            try
            {
                var model = (OrderPushMessageViewModel)(arg);
                // CanDelete is cleared before selection mode turns on, so the top bar shows
                // select-all until the checks below raise CheckedChanged.
                CanDelete = false;
                CheckBoxVisibility = true;
                Task.Delay(100).ContinueWith(t =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // OrderPushListGroup holds groups of rows, and every row in every group is
                        // checked.
                        foreach (var item1 in ViewModel.OrderPushListGroup)
                        {
                            foreach (var item2 in item1)
                            {
                                item2.IsChecked = true;
                            }
                        }
                    });
                });
            }
            catch (Exception ex)
            {
            }
        }

  }
}
