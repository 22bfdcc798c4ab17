/*
 * Shows a list of pushed order messages in a desktop window and drives an OrderPushViewModel that
 * it creates with itself as owner, so the view model can call back into public methods such as
 * ScrollTo, EndRefreshing, SetListViewIsGrouping and CancelCheckBoxSelected. Multi-select is kept
 * in two flags, CheckBoxVisibility and CanDelete, whose setters both relabel the top bar through
 * SwitchButton; MoreButton steps from entering selection, to select-all, to delete according to
 * those flags. Grabbing an order disables the tapped button, starts a countdown, subscribes once
 * on MessagingCenter for the view model's reply keyed by room id, and only then asks the view
 * model to grab. OnAppearing subscribes to order pushes and OnDisappearing removes them, so pushes
 * reach the list only while the page is shown.
 */
using DLToolkit.Forms.Controls;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class OrderPushPage : ContentPage
    {
        /// <summary>
        /// Also the BindingContext; the same instance receives every command this page issues.
        /// </summary>
        private readonly OrderPushViewModel ViewModel;
        private bool _CheckBoxVisibility = false;
        /// <summary>
        /// Assigning runs the view model's SetCheckBoxVisibilityCommand and SwitchButton even when
        /// the value is unchanged.
        /// </summary>
        public bool CheckBoxVisibility
        {
            get { return _CheckBoxVisibility; }
            set { _CheckBoxVisibility = value;
                ViewModel.SetCheckBoxVisibilityCommand.Execute(value);
                SwitchButton();
            }
        }
        private bool _CanDelete = false;
        /// <summary>
        /// Only relabels the buttons; it is normally driven by CheckedReference becoming positive
        /// or zero.
        /// </summary>
        public bool CanDelete
        {
            get { return _CanDelete; }
            set { _CanDelete = value;
                SwitchButton();
            }
        }
        private bool EndLoaded;
        /// <summary>
        /// Gates pull-to-refresh: cleared when a refresh starts and restored ten seconds later, so
        /// pulls inside that window only stop the spinner.
        /// </summary>
        bool CanRefreshing;
        public OrderPushPage()
        {
            CanRefreshing = true;
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            // Passing this lets the view model call this page's public methods.
            BindingContext = ViewModel = new OrderPushViewModel(this);
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PopAsync();
            });
        }
        public void ToLogin()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PushAsync(new Views.LoginBPage());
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
        void OrderPushListView_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            // Passes the row index from the event, not the tapped item, to the view model.
            ViewModel.OrderPushMessageSelectedCommand.Execute(e.ItemIndex);
        }
        void OrderPushListView_ItemAppearing(System.Object sender, Xamarin.Forms.ItemVisibilityEventArgs e)
        {
        }

        /// <summary>
        /// Example: first click with selection off turns it on; with nothing checked the next click
        /// checks everything; once any box is checked CanDelete is true and the click deletes and
        /// clears CanDelete.
        /// </summary>
        private void MoreButton_Clicked(object sender, EventArgs e)
        {
            if (CheckBoxVisibility)
            {
                if (CanDelete)
                {
                    ViewModel.DeleteCheckBoxSelectedCommand.Execute(null);
                    // Inside this branch CanDelete is true, so the toggle always sets it to false.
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
        /// The back button and the cancel button are always shown opposite to each other; the
        /// MoreButton label is chosen from the same two flags.
        /// </summary>
        void SwitchButton()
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
            CancelButton.IsVisible = !TopbarBack.IsVisible;
        }
        public void EndLoading()
        {
            EndLoaded = true;
        }
        private void OrderPushListView_Refreshing(object sender, EventArgs e)
        {
            if (CanRefreshing)
            {
                // Acts only while the list itself reports a refresh in progress.
                if (OrderPushListView.IsRefreshing)
                {
                    CanRefreshing = false;
                    // 加载数据中
                    ViewModel.LoadLatestMessageCommand.Execute(null);
                    // 1000 * 10 ms is the ten-second lockout; the continuation runs off the main
                    // thread and only resets the flag.
                    Task.Delay(1000 * 10).ContinueWith((t) =>
                    {
                        CanRefreshing = true;
                    });
                }
            }
            else
            {
                // During the lockout the refresh is ended at once so the spinner does not stay
                // visible.
                EndRefreshing();
            }
        }
        public void EndRefreshing()
        {
            // The null-conditional lets this run even when the list control is not set.
            OrderPushListView?.EndRefresh();
        }
        /// <summary>
        /// Context-menu delete: marks this row checked, then runs the same command the multi-select
        /// delete button uses.
        /// </summary>
        void OnDelete(object sender, EventArgs e)
        {
            var mi = ((MenuItem)sender);
            var message =(OrderPushMessageViewModel)mi.CommandParameter;
            if(message!=null)
            {
                message.IsChecked = true;
                ViewModel.DeleteCheckBoxSelectedCommand.Execute(null);
            }
        }
        /// <summary>
        /// Running count of checked boxes, +1 per check and -1 per uncheck; e.g. check two and
        /// uncheck one gives 1, so CanDelete stays true, and unchecking the other gives 0.
        /// </summary>
        private int CheckedReference;
        private void ICheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            CheckedReference += e.Value ? 1 : -1;
            CanDelete = CheckedReference > 0;
        }

        private void CancelButton_Clicked(object sender, EventArgs e)
        {
            CancelCheckBoxSelected();
        }
        /// <summary>
        /// Chained assignment sets CanDelete first, then CheckBoxVisibility, each running
        /// SwitchButton, all on the main thread.
        /// </summary>
        public void CancelCheckBoxSelected()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                SetTopBarVisible(false);
                CheckBoxVisibility = CanDelete = false;
            });
        }
        /// <summary>
        /// Defaults to the first item; does nothing when ItemsSource is not an IList or is empty.
        /// </summary>
        public void ScrollTo(object Model = null)
        {
            if (OrderPushListView.ItemsSource is System.Collections.IList list && list.Count > 0)
            {
                if (Model == null)
                {
                    Model = list[0];
                }
                // Waits 100 ms, then scrolls on the main thread without animation, placing the
                // item at the end of the view.
                Task.Delay(100).ContinueWith((o) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        OrderPushListView.ScrollTo(Model, ScrollToPosition.End, false);
                    });
                });
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Loads stored messages before requesting the latest ones.
            ViewModel.LoadMessageCommand.Execute(null);
            ViewModel.LoadLatestMessageCommand.Execute(null);
            // Live pushes are appended through ReceiveLatestMessageCommand; update notices go to
            // HandleHiddenMessageCommand.
            MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_ORDER_PUSH, (sender, arg) =>
            {
                ViewModel.ReceiveLatestMessageCommand.Execute(arg);
            });
            MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_UPDATE_ORDER_PUSH_LATEST, (sender, arg) =>
            {
                ViewModel.HandleHiddenMessageCommand.Execute(arg);
            });
            // Fires once, 100 ms after appearing, because the callback returns false.
            Device.StartTimer(TimeSpan.FromMilliseconds(100), () => 
            {
                ViewModel.ClearOrderPushMessageStatusCommand.Execute(null);
                PrivateChatRtnSummaryList.getIntance().RemovePrivateChatInfo(3);
                // Broadcasts 3 to the user list while shown; OnDisappearing sends -3 for the same
                // channel.
                MessagingCenter.Send(new MessageService(), "WPFChatPageToUserListChange", 3);
                return false;
            });
        }

        public void SetListViewIsGrouping(bool IsGroupingEnabled)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                OrderPushListView.IsGroupingEnabled = IsGroupingEnabled;
            });
        }
        /// <summary>
        /// Removes both subscriptions made in OnAppearing, so each appearance holds one
        /// subscription per key.
        /// </summary>
        protected override void OnDisappearing()
        {
            ViewModel.ClearOrderPushMessageStatusCommand.Execute(null);
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_ORDER_PUSH);
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_UPDATE_ORDER_PUSH_LATEST);
            MessagingCenter.Send(new MessageService(), "WPFChatPageToUserListChange", -3);
            base.OnDisappearing();
        }

        private void CreateOrder_Clicked(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            // Drops the tap when Helper.IsFastClick(400) reports it as a repeat.
            if (Helper.IsFastClick(400))
                return;
            // Checked in order enjoy room, system room, lobby; only the first positive setting is
            // reported, and the button stays enabled.
            if (Settings.HasEnjoyRoom > 0)
            {
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "您已经尊享房间内，无法接单"));
                return;
            }
            if (Settings.HasSystemRoom > 0)
            {
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "您正在系统推荐房间，无法接单"));
                return;
            }
            if (Settings.HasLobbyRoom > 0)
            {
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "您正在聊天室内，无法接单"));
                return;
            }
            // Disabled only once the grab goes ahead, so a refused tap leaves the button usable;
            // the countdown below re-enables it unless a reply comes first.
            btn.IsEnabled = false;
            // The reply handlers cancel this token to stop the countdown.
            var tokenSource = new CancellationTokenSource();
            CancellationToken token = tokenSource.Token;
            ManualResetEvent isPauseEvent = new ManualResetEvent(true);
            // The task runs ShowReduceTime on the thread pool; the token given to the constructor
            // only stops the task from starting if already cancelled.
            Task t = new Task(async () =>
            {
                await this.ShowReduceTime(token, btn, 5);
            }, token);
            t.Start();
            btn.Text = "抢单中...";
            // The button's CommandParameter must be an OrderPushMessageViewModel for this cast.
            OrderPushMessageViewModel MessageViewModel = (OrderPushMessageViewModel)btn.CommandParameter;
            UserSystemMessageData msgdata = MessageViewModel.MessageData;
            if (msgdata != null)
            {
                // Extra carries the room id as an integer string; it keys both the reply
                // subscription and the grab request.
                int room_id = int.Parse(msgdata.Content.Extra);
                // Only these two content types send a request; for any other the countdown alone
                // re-enables the button.
                if (msgdata.Content.Type == "BODY_TYPE_ACCOMPANY_SYSTEM_ORDER")//系统订单
                {
                    try
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // Subscribes on the main thread for one reply under this order's room
                            // key and then unsubscribes at the start of the handler, so each click
                            // receives exactly its own result, even while another grab is pending.
                            // The subscription is queued, so a reply sent synchronously by
                            // RobSystemOrderCommand could arrive before it exists.
                            MessagingCenter.Unsubscribe<OrderPushViewModel, int>(this, "ROB_SYSTEM_ORDER" + room_id);
                            MessagingCenter.Subscribe<OrderPushViewModel, int>(this, "ROB_SYSTEM_ORDER" + room_id, async (sender1, arg) =>
                            {
                                MessagingCenter.Unsubscribe<OrderPushViewModel, int>(this, "ROB_SYSTEM_ORDER" + room_id);
                                // Marks the message as handled whatever the outcome, before the
                                // result command refreshes its row.
                                msgdata.Execute = 1;
                                // A positive reply means success; both outcomes cancel the
                                // countdown, which then returns without re-enabling the button.
                                if (arg > 0)
                                {
                                    msgdata.Execute_result = "抢单成功";
                                    tokenSource.Cancel();

                                    //发送消息给对应的房主
                                    DateTime dt = System.DateTime.Now.ToLocalTime();
                                    MessageData NewMessage = new MessageData();
                                    NewMessage.User_id = ViewModel.MyId;
                                    NewMessage.Room = MessageService.GetMessageRoom(ViewModel.MyId,room_id);
                                    NewMessage.To_user_id = room_id;
                                    NewMessage.Msg_type = MessageService.MESSAGE_TYPE_CHAT;
                                    NewMessage.Content = new MessageBody() { Content = "我已经成功接单" };
                                    // Create_time is Unix seconds, routed through a string into
                                    // int.
                                    NewMessage.Create_time = int.Parse(Helper.GetUnixTimeFromDateTime(dt).ToString());
                                    UserNameAvatar User = await ViewModel.GetUserNameAvatar(NewMessage.User_id);
                                    // With no user or an empty name the title is only the
                                    // private-chat suffix.
                                    string Title = User==null?"":string.IsNullOrEmpty(User.name) ? "" : User.name;
                                    Title += "- 私聊";
                                    var wnd = new ChatPage(NewMessage, null, true);
                                    // Opens the chat page in a 652 by 682 window through the
                                    // platform IWPF service.
                                    DependencyService.Get<IWPF>().OpenWindows(wnd, 652, 682, 0, 1, 0, -1, -1, false, "-1", true, false, false);
                                    DependencyService.Get<IWPF>().SetWindowTitle(Title,true);
                                }
                                else
                                {
                                    msgdata.Execute_result = "没有抢到";
                                    tokenSource.Cancel();
                                }
                                ViewModel.ExecuteOrderPushMessageResultCommand.Execute(MessageViewModel);
                            });
                        });
                        ViewModel.RobSystemOrderCommand.Execute(room_id);
                    }
                    catch (Exception)
                    {

                    }
                }
                else if (msgdata.Content.Type == "BODY_TYPE_ACCOMPANY")
                {
                    try
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // Same one-shot subscribe/unsubscribe pattern as the system-order
                            // branch, but under a separate message key (again one per room).
                            MessagingCenter.Unsubscribe<OrderPushViewModel, int>(this, "ROB_ORDER" + room_id);
                            MessagingCenter.Subscribe<OrderPushViewModel, int>(this, "ROB_ORDER" + room_id, (sender1, arg) =>
                            {
                                MessagingCenter.Unsubscribe<OrderPushViewModel, int>(this, "ROB_ORDER" + room_id);
                                msgdata.Execute = 1;
                                if (arg > 0)
                                {
                                    msgdata.Execute_result = "抢单成功";
                                    tokenSource.Cancel();
                                    // Opens the room for the id returned in the reply, not the
                                    // request's room_id, as the "god" user type in a 1002 by 682
                                    // window.
                                    BossOrdersPage newPage = new BossOrdersPage();
                                    newPage.room_id = arg;
                                    newPage.Room_User_Type = "god";
                                    var wnd = newPage;
                                    DependencyService.Get<IWPF>().OpenWindows(wnd, 1002, 682, 0, 1, 0, -1, -1, false, "-1", true, false, false);
                                }
                                else
                                {
                                    msgdata.Execute_result = "没有抢到";
                                    tokenSource.Cancel();
                                }
                                ViewModel.ExecuteOrderPushMessageResultCommand.Execute(MessageViewModel);
                            });
                        });
                        // Sent after the subscription is queued; the reply arrives under
                        // "ROB_ORDER" plus the room id.
                        ViewModel.RobOrderCommand.Execute(room_id);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Loops while seconds stays at or above zero, decrementing once per one-second sleep, so 5
        /// gives six passes before the button is re-enabled; cancellation seen at the top of a pass
        /// returns without re-enabling.
        /// </summary>
        async Task ShowReduceTime(CancellationToken token, Button btn, int seconds)
        {
            for (int i = 0; i <= seconds; seconds--)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }
                if (seconds < 0)
                {
                    break;
                }
                Device.BeginInvokeOnMainThread(() =>
                {
                    btn.Text = seconds.ToString();
                });
                Thread.Sleep(1000);
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                btn.IsEnabled = true;
            });
        }
        #region 点击关闭窗口的操作
        /// <summary>
        /// Close and Mini identify the window to IWPF by this page's Title.
        /// </summary>
        void BtnClose(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Close(Title, this);
        }
        void BtnMin(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Mini(Title, this);
        }
        /// <summary>
        /// Each read returns a new Command that forwards its parameter to MenuItemDelete.
        /// </summary>
        public Command MenuItemDeleteCommand {
            get {
                return new Command<OrderPushMessageViewModel>(async (arg) =>
                {
                    await MenuItemDelete(arg);
                });
            }
        }
        /// <summary>
        /// Shows a confirm popup; on confirmation marks the row checked and runs the multi-select
        /// delete on the thread pool.
        /// </summary>
        public async Task MenuItemDelete(object arg)
        {
            try
            {
                var answer = new AlertPopPage("MSG_CONFIRM", "", "确定要删除该订单吗?");

                // The handler is attached before the popup is pushed so the answer is not missed.
                answer.Result += (sender1, answer1) =>
                {
                    if (answer1)
                    {
                        OrderPushPage InfoPage = this;
                        var message = (OrderPushMessageViewModel)arg;
                        if (InfoPage != null)
                        {
                            message.IsChecked = true;
                            Task.Run(async () =>
                            {
                                InfoPage.ViewModel.DeleteCheckBoxSelectedCommand.Execute(null);
                            });

                        }
                    }
                };
                Navigation.PushModalAsync(answer);
            }
            catch (Exception)
            {
            }
        }
        public Command MenuItemSelectValidCommand {
            get {
                return new Command<OrderPushMessageViewModel>(async (arg) =>
                {
                    await MenuItemSelectValid(arg);
                });
            }
        }

        /// <summary>
        /// Enters selection mode with the top bar shown, then runs SetCheckBoxVisibilityCommand
        /// again with null after the setter already ran it with true.
        /// </summary>
        public async Task MenuItemSelectValid(object arg)
        {
            try
            {
                OrderPushPage InfoPage = this;
                var message = (OrderPushMessageViewModel)arg;
                if (InfoPage != null)
                {
                    InfoPage.SetTopBarVisible(true);
                    InfoPage.CanDelete = false;
                    InfoPage.CheckBoxVisibility = true;
                    InfoPage.ViewModel.SetCheckBoxVisibilityCommand.Execute(null);
                }
            }
            catch (Exception)
            {
            }
        }
        public Command MenuItemSelectedAllCommand {
            get {
                return new Command<OrderPushMessageViewModel>(async (arg) =>
                {
                    await MenuItemSelectedAll(arg);
                });
            }
        }
        /// <summary>
        /// Enters selection mode, then after 100 ms checks every message in every group on the main
        /// thread.
        /// </summary>
        public async Task MenuItemSelectedAll(object arg)
        {
            try
            {
                OrderPushPage InfoPage = this;
                var message = (OrderPushMessageViewModel)arg;
                if (InfoPage != null)
                {
                    InfoPage.SetTopBarVisible(true);
                    InfoPage.CanDelete = false;
                    InfoPage.CheckBoxVisibility = true;
                    Task.Delay(100).ContinueWith((t) => Device.BeginInvokeOnMainThread(() => {
                        foreach (var group in InfoPage.ViewModel.OrderPushListGroup)
                        {
                            foreach (var groupMessage in group)
                            {
                                groupMessage.IsChecked = true;
                            }
                        }
                    }));
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
        /// <summary>
        /// The list is 570 high with the top bar and 630 without; e.g. 700 is clamped to 570 when
        /// showing, while hiding restores 630 only when the height is exactly 570.
        /// </summary>
        public void SetTopBarVisible(bool isVisible)
        {
            if (isVisible)
            {
                TopBar.IsVisible = true;
                if (OrderPushListView.HeightRequest > 570)
                {
                    OrderPushListView.HeightRequest = 570;
                }
            }
            else
            {
                if (OrderPushListView.HeightRequest == 570)
                {
                    OrderPushListView.HeightRequest = 630;
                }
                TopBar.IsVisible = false;
            }
        }
    }
}
