/*
 * Runs a chat room page for a system-recommended order and hosts it in its own window through the
 * IWPF dependency service. The constructor binds a new SystemOrderViewModel, saves the order
 * parameters to settings and starts a 5-second room-queue poll. The poll keeps running only while
 * is_in_home is true, and OnAppearing and OnDisappearing set that flag and subscribe or
 * unsubscribe the MessagingCenter handlers. BtnPlay_Clicked starts or cancels OnVoicePause on a
 * worker thread, and that method steps through the seats and plays each one's voice clip. The
 * remaining handlers toggle the chat, emoji and gift panels, and leaveHome clears the room flags
 * whenever the room is left.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using Voice.ViewModels;
using Voice.Models;
using Voice.Services;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Extensions;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Linq;
using System.Threading;
using Plugin.AudioRecorder;

namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SystemOrdersPage : ContentPage
    {
        /// <summary>
        /// Assigned only by the parameterized constructor, and that same instance becomes the
        /// page's BindingContext.
        /// </summary>
        public SystemOrderViewModel viewModel;
        AudioPlayer player;
        /// <summary>
        /// One-based index of the seat being played. Child play_index - 1 of SeatList is the
        /// matching seat view.
        /// </summary>
        int play_index;
        /// <summary>
        /// Copied from tokenSource each time playback starts. OnVoicePause checks it once per seat.
        /// </summary>
        CancellationToken token;
        public Command VoicePauseCommand { get; }
        /// <summary>
        /// True while a playback pass is running. BtnPlay_Clicked reads it to choose between
        /// cancelling and starting.
        /// </summary>
        public bool IsVoicePause { get; set; }
        /// <summary>
        /// Makes the GetTitle handler set the window title only once per page instance.
        /// </summary>
        bool IsFirst;

        /// <summary>
        /// Flipping the flag first means a call that finds a pass already running only clears it
        /// and returns. Otherwise the method walks viewModel.Seats in order. For each seat it hides
        /// every seat animation, stops if cancelled, and plays the seat's voice clip when the seat
        /// has one.
        /// </summary>
        async Task OnVoicePause()
        {
            IsVoicePause = !IsVoicePause;
            if (!IsVoicePause)
            {
                return;
            }
            var SeatList = viewModel.Seats;
            // resetEvent is created signaled and nothing here resets it, so this call does not
            // block.
            resetEvent.WaitOne();
            foreach (var item in SeatList)
            {
                // The loop runs on a Task.Run thread, so seat views are changed only on the main
                // thread. Each SeatList child must be a StackLayout whose second child is an
                // AbsoluteLayout holding the AnimationView first, or the casts throw.
                Device.BeginInvokeOnMainThread(() =>
                {
                    foreach (var iitem in this.SeatList.Children)
                    {
                        var layout = (StackLayout)iitem;
                        var ai = (AnimationView)((AbsoluteLayout)layout.Children[1]).Children[0];
                        ai.IsVisible = false;
                        ai.IsPlaying = false;
                        ai.Loop = false;
                    }
                });
                // Cancellation is checked before each seat, so a pause takes effect at the next
                // seat boundary. The button reset and the recorder stop run on the main thread.
                if (token.IsCancellationRequested)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        btnPlay.Text = "播放声音";
                        btnPlay.BackgroundColor = Color.FromHex("#36c67d");
                        DependencyService.Get<IPcRecorder>().Stop();
                        IsVoicePause = false;
                    });
                    return;
                }
                // Seats with no user or an empty hobby_voice are skipped without touching
                // play_index.
                if (item.user != null && item.user.hobby_voice.Length > 0)
                {
                    viewModel.Speakers.Clear();
                    play_index = item.index;
                    // Seat indexes are one-based. For example, seat index 3 maps to
                    // SeatList.Children[2].
                    StackLayout layout = (StackLayout)this.SeatList.Children[play_index - 1];
                    if (layout != null)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            var ai = (AnimationView)((AbsoluteLayout)layout.Children[1]).Children[0];
                            ai.IsVisible = true;
                            ai.IsPlaying = true;
                            ai.Loop = true;
                        });
                    }
                    DependencyService.Get<IPcRecorder>().PlayFile<SystemOrdersPage>(item.user.hobby_voice);
                }
            }
            // After the loop, play_index holds the last seat that had a clip. A value of 8 is
            // wrapped back to 0.
            if (play_index == 8)
            {
                play_index = 0;
            }
            IsVoicePause = false;
        }

        /// <summary>
        /// The chosen button text is compared with the translated LeaveRoom label. Cancel returns
        /// its own label and does nothing.
        /// </summary>
        async void MoreClicked(object sender, EventArgs e)
        {
            var i18l = new TranslateExtension();

            string result = await DisplayActionSheet(i18l.GetValue("More"), i18l.GetValue("Cancle"), null, i18l.GetValue("LeaveRoom"));
            if (result == i18l.GetValue("LeaveRoom"))
            {
                leaveHome();

                await Navigation.PopToRootAsync();
            }
        }

        /// <summary>
        /// Clears every room flag in settings and then asks the view model to leave with the
        /// current user id. Any exception is swallowed so the caller can still navigate away or
        /// close the window.
        /// </summary>
        public void leaveHome()
        {
            try
            {
                Helpers.Settings.HasSystemRoom = 0;
                Helpers.Settings.HasEnjoyRoom = 0;
                Helpers.Settings.HasLobbyRoom = 0;

                Helpers.Settings.IsMicMute = false;
                Helpers.Settings.HasLobbyRoomQueue = false;
                viewModel.leaveRoomCommand.Execute(viewModel.UserData.user_id);
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Request parameters for sendSystemOrderAsyncCommand. The constructor replaces this
        /// dictionary with the caller's own instance, so BtnRefresh_Clicked edits the caller's
        /// dictionary.
        /// </summary>
        Dictionary<string, string> orderPara = new Dictionary<string, string>();
        /// <summary>
        /// Returned by the queue timer callback. Once OnDisappearing sets it false, the timer stops
        /// at its next tick.
        /// </summary>
        bool is_in_home = true;

        /// <summary>
        /// Replaced with a fresh source on each playback start, because a cancelled source cannot
        /// be reused.
        /// </summary>
        CancellationTokenSource tokenSource = new CancellationTokenSource();
        ManualResetEvent resetEvent = new ManualResetEvent(true);
        /// <summary>
        /// Set false by EndRefreshed. After that, pull-to-refresh only closes the spinner.
        /// </summary>
        bool CanRefreshing = true;
        /// <summary>
        /// The view model is created with this page, so it exists before the settings write and the
        /// timer start that follow.
        /// </summary>
        public SystemOrdersPage(Dictionary<string, string> _orderPara, bool is_new = false)
        {
            InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, true);
            this.BindingContext = viewModel = new SystemOrderViewModel(null, this);
         On<iOS>().SetUseSafeArea(true);
            this.orderPara = _orderPara;
            player = new AudioPlayer();
            // Stores the order parameters as JSON in settings.
            Helpers.Settings.HasSystemRoomPara = JsonConvert.SerializeObject(this.orderPara);

            if (is_new)
            {
                viewModel.ClearChatMessages();
            }

            StartQueueTimer();
        }

        /// <summary>
        /// Prevents OnAppearing from scheduling a second timer while the first is still repeating.
        /// </summary>
        bool queueTimerRunning;

        /// <summary>
        /// Device.StartTimer repeats while the callback returns true. For example, if the page
        /// disappears at 2 s and reappears at 4 s, the tick at 5 s still sees is_in_home true and
        /// keeps the single timer alive.
        /// </summary>
        private void StartQueueTimer()
        {
            queueTimerRunning = true;
            Device.StartTimer(TimeSpan.FromMilliseconds(5000), () => {
                if (is_in_home)
                {
                    Device.BeginInvokeOnMainThread(() => {
                        viewModel.getRoomQueueCommand.Execute(false);
                    });
                }
                System.Console.WriteLine("<---1111getRoomQueueCommand1111----->");
                // Recorded before returning so OnAppearing knows whether the timer will fire
                // again.
                queueTimerRunning = is_in_home;
                return is_in_home;
            });
        }

        /// <summary>
        /// Only loads the XAML. viewModel stays null with this constructor.
        /// </summary>
        public SystemOrdersPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Restarts polling if it stopped, fetches the queue immediately and subscribes through the
        /// view model.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            is_in_home = true;
            if (!queueTimerRunning)
            {
                StartQueueTimer();
            }

            this.viewModel.getRoomQueueCommand.Execute(false);
            this.viewModel.Subcriber(viewModel.UserData.user_id, viewModel.UserData.user_id);
            // Removes any existing subscriptions before adding them below, so appearing again does
            // not register duplicate handlers.
            MessagingCenter.Unsubscribe<MessageService, MessageData>
    (this, MessageService.MESSAGE_NOTICE);
            // 取消订阅
            MessagingCenter.Unsubscribe<LobbyGiftsPopViewModel, int>(this, "SENDGIFT_SUCCESS");

            // Sets the window title from the boss's nick name the first time the view model posts
            // GetTitle.
            MessagingCenter.Subscribe<SystemOrderViewModel, SystemOrderViewModel >(this, "GetTitle", (SystemOrderViewModel sender1, SystemOrderViewModel arg) =>
            {
               
                if (!IsFirst)
                {
                    DependencyService.Get<IWPF>().SetWindowTitle("系统推荐-" + viewModel.BossInfo.nick_name + "的房间", true);
                    IsFirst = true;
                }

            });

            // Drops the page with that title from the navigation stack, so going back skips it.
            var page = Navigation.NavigationStack.FirstOrDefault(p => p.Title == "填写需求");
            if (page != null)
            {
                Navigation.RemovePage(page);
            }

            // Each notice is passed to the view model's marquee command.
            MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_NOTICE, (MessageService sender, MessageData arg) =>
            {
                viewModel.SetMarqueeCommand.Execute(arg);
            });
            // 接收发出的消息
            MessagingCenter.Subscribe<LobbyGiftsPopViewModel, int >(this, "SENDGIFT_SUCCESS", (LobbyGiftsPopViewModel sender1, int arg) =>
            {
                // A result of 1 shows nothing. -13 shows a single OK alert, and any other value
                // asks to top up. Answering yes opens TopUpPage in a 602 by 602 window.
                if (arg != 1)
                {
                    AlertPopPage alertPop = null; if (arg == -13)
                    {
                        alertPop = new AlertPopPage("MessageBox_OK", "", "大厅里面没有人可以收到您的礼物");
                    }
                    else
                    {
                        alertPop = new AlertPopPage("MSG_CONFIRM", "", "您的小鱼干不足，请先充值");
                        alertPop.Result += (object sender2, bool answer) =>
                        {
                            if (answer)
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    DependencyService.Get<IWPF>().OpenWindows(new TopUpPage(), 602, 602, 0, 1, 0, -1, -1, false, "-1", true, false, false);
                                });
                            }
                        };
                    }

                    // Not awaited, so the handler returns before the alert is shown.
                    Navigation.PushModalAsync(alertPop);
                }
            });
        }

        /// <summary>
        /// Leaving the navigation stack leaves the room and resets the room flags, as BtnClose does
        /// before it closes the window. The page disappears under every alert or popup opened over
        /// it too, and stays in its room then.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent == null) leaveHome();
        }

        /// <summary>
        /// The flag is cleared first so the next timer tick stops polling. The subscriptions are
        /// then removed until OnAppearing runs again.
        /// </summary>
        protected override void OnDisappearing()
        {
            is_in_home = false;
            base.OnDisappearing();
            this.viewModel.Unsubcriber(viewModel.UserData.user_id, viewModel.UserData.user_id);
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_NOTICE);
            // 取消订阅
            MessagingCenter.Unsubscribe<LobbyGiftsPopViewModel, int>(this, "SENDGIFT_SUCCESS");
        }

        /// <summary>
        /// The tap parameter is parsed as an integer. Only ids above 1000 open a CardPopPage with
        /// the shared view model.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var id = ((TappedEventArgs)e).Parameter;
            if (id != null && (int.Parse(id.ToString()) > 1000))
            {
                PopupNavigation.Instance.PushAsync(new CardPopPage(int.Parse(id.ToString()), viewModel));
            }
        }

        public void MsgScroll(object sender, ScrolledEventArgs e)
        {
        }

        /// <summary>
        /// The popup gets this page's BindingContext, which is the same SystemOrderViewModel.
        /// </summary>
        private void BtnOneOrder_Clicked(object sender, EventArgs e)
        {

            var box = new BossPayPopPage(this.BindingContext);
            Navigation.PushPopupAsync(box);
        }

        public void TopBarBack(object sender, EventArgs e)
        {

            Navigation.PopToRootAsync(false);
        }

        /// <summary>
        /// Marks the parameters as a refresh and resends the order request with them.
        /// </summary>
        async void BtnRefresh_Clicked(object sender, EventArgs e)
        {
            IsEnabled = false;
            // Remove comes before Add because Dictionary.Add throws on an existing key. Remove
            // does nothing when the key is absent.
            orderPara.Remove("Refresh");
            orderPara.Add("Refresh", "true");
            viewModel.sendSystemOrderAsyncCommand.Execute(orderPara);
            Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "刷新成功"));
            IsEnabled = true;
        }

        /// <summary>
        /// With no orders, an alert is shown and nothing plays.
        /// </summary>
        async void BtnPlay_Clicked(object sender, EventArgs e)
        {
            if(viewModel.Orders.Count==0)
            {
                Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "暂无大神无法播放"));
                return;
            }
            // While a pass is running, this pauses the recorder and cancels the token. The loop
            // stops when it reaches the next seat.
            if (IsVoicePause)
            {
                this.btnPlay.Text = "播放声音";
                this.btnPlay.BackgroundColor = Color.FromHex("#36c67d");
                DependencyService.Get<IPcRecorder>().Pause();
                tokenSource.Cancel();
            }
            else
            {
                this.btnPlay.Text = "暂停播放";
                this.btnPlay.BackgroundColor = Color.FromHex("#e2442b");
                tokenSource = new CancellationTokenSource();
                token = tokenSource.Token;
                // The task is given the token, so a cancel that arrives before the task starts
                // means OnVoicePause never runs.
                Task.Run(() => { OnVoicePause(); }, token);
            }
        }

        public async void ToLogin()
        {
        }

        /// <summary>
        /// Scrolls to the given item or, by default, the last one. It does nothing when the list's
        /// source is not a non-empty IList. The 100 ms delay and the main-thread hop let the list
        /// lay out first.
        /// </summary>
        public void ScrollTo(object Model = null)
        {
            var items = this.MessagesListView.ItemsSource as System.Collections.IList;
            if (items != null && items.Count > 0)
            {
                if (Model == null)
                {
                    Model = items[items.Count - 1];
                }
                Task.Delay(100).ContinueWith(t =>
                    Device.BeginInvokeOnMainThread(() =>
                        MessagesListView.ScrollTo(Model, ScrollToPosition.End, false)
                     )
                );
            }
        }

        /// <summary>
        /// Clearing the selection stops rows from staying highlighted and lets the same row be
        /// tapped again.
        /// </summary>
        private void MessagesListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Loads more messages until EndRefreshed blocks further loads.
        /// </summary>
        private void MessagesListView_Refreshing(object sender, EventArgs e)
        {
            if (CanRefreshing)
            {
                viewModel.LoadMessageCommand.Execute(null);
            }
            else
            {
                EndRefreshing();
            }
        }

        public void EndRefreshing()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                this.MessagesListView.EndRefresh();
            });
        }
        public void  EndRefreshed()
        {
            CanRefreshing = false;
        }
        /// <summary>
        /// Toggles the gift frame. Each opening builds a new LobbyGiftsPopPage and moves its
        /// content and binding context into the frame.
        /// </summary>
        public async void GiftClicked(object sender, EventArgs e)
        {
            if (RoomGiftFrame.IsVisible)
            {
                RoomGiftFrame.IsVisible = false;
                RoomGiftFrame.Unfocus();
            }
            else
            {
                var giftsPage = new LobbyGiftsPopPage(viewModel.Orders, null,viewModel.Room.room_id);
                RoomGiftFrame.BindingContext = giftsPage.BindingContext;
                RoomGiftFrame.Content = giftsPage.Content;
                RoomGiftFrame.IsVisible = true;
                RoomGiftFrame.Focus();
            }
        }

        /// <summary>
        /// Only a confirmed answer leaves the room and then closes the window identified by this
        /// page's Title.
        /// </summary>
        async void BtnClose(object sender, EventArgs e)
        {
            AlertPopPage alertPop = new AlertPopPage("MSG_CONFIRM", "", "关闭房间后将不能再次返回,您确认要关闭吗？");
            alertPop.Result += (object sender1, bool answer) =>
            {
                if (answer)
                {
                    leaveHome();
                    DependencyService.Get<IWPF>().Close(this.Title, this);
                }

            };
            Navigation.PushModalAsync(alertPop);
        }

        void BtnMin(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().Mini(this.Title, this);
        }

        void OneOrderClick(object sender, EventArgs e)
        {
            // Opens OneOrderPage in its own 802 by 602 window with the current orders, hb_id and
            // room.
            DependencyService.Get<IWPF>().OpenWindows(new OneOrderPage(viewModel.Orders, viewModel.Room.hb_id, viewModel.Room), 802, 602, 0, 1, 0, -1, -1, false, "-1", true, false, false);
        }

        void Emoji_Clicked(object sender, EventArgs e)
        {

            // Rapid repeat clicks are ignored.
            if (Helpers.Helper.IsFastClick())
            {
                return;
            }
            if (this.RoomEmojiView.IsVisible)
            {
                this.RoomEmojiView.IsVisible = false;
            }

            else
            {
                this.RoomEmojiView.IsVisible = true;
            }
        }

        /// <summary>
        /// A null entry is treated as empty text and surrounding whitespace is trimmed before
        /// sending. The emoji and gift panels are then closed.
        /// </summary>
        private void ChatEntry_Completed(object sender, EventArgs e)
        {
            viewModel.OutGoingText = (ChatEntry.Text ?? "").Trim();
            viewModel.SendCommand.Execute(null);
            initChatView();
        }
        /// <summary>
        /// Hides both panels and returns focus to the chat entry.
        /// </summary>
        private void initChatView()
        {
            this.RoomGiftFrame.IsVisible = false;
            this.RoomEmojiView.IsVisible = false;
            ChatEntry.Focus();
        }
        private void ChatEntry_Click(object sender, EventArgs e)
        {
            viewModel.OutGoingText = (ChatEntry.Text ?? "").Trim();
            viewModel.SendCommand.Execute(null);
            initChatView();
        }

        void TapGestureRecognizer_Tapped_Gift(object sender, System.EventArgs e)
        {
    
            if (this.RoomGiftView.IsVisible)
            {
                this.RoomGiftView.IsVisible = false;
         
            }
            else
            {
                  this.RoomGiftView.IsVisible = true;
            }
        }

        private void TapGestureRecognizer_Tapped_GiftView(object sender, EventArgs e)
        {
            if (this.RoomGiftView.IsVisible)
            {
                this.RoomGiftView.IsVisible = false;
            }
            else
            {
                this.RoomGiftView.IsVisible = true;
            }
        }

        void Emoji_Custom_Tapped(object sender, EventArgs e)
        {
            try
            {
                var text = ((TappedEventArgs)e).Parameter.ToString();
                var mediaFiles = new List<MediaFile>();
                mediaFiles.Add(new MediaFile
                {
                    PreviewPath = null,
                    Path = text,
                    Type = MediaFileType.CustomEmoji
                });
            }
            catch (Exception e1)
            {
            }
        }

        /// <summary>
        /// Each emoji tab handler resets every sibling tab's background, highlights the tapped tab
        /// and shows exactly one of the three emoji panels. The sender and its parent must be
        /// StackLayouts.
        /// </summary>
        void Emoji_Apple(object sender, EventArgs e)
        {
            foreach (var item in ((StackLayout)((StackLayout)sender).Parent).Children)
            {
                item.BackgroundColor = Color.FromHex("#202024");
            }
            ((StackLayout)sender).BackgroundColor = Color.FromHex("#2b2c30");
            this.emoji_apple.IsVisible = true;
            this.emoji_custom.IsVisible = false;
            this.emoji_custom_bee.IsVisible = false;
        }
        void Emoji_Custom(object sender, EventArgs e)
        {
            foreach (var item in ((StackLayout)((StackLayout)sender).Parent).Children)
            {
                item.BackgroundColor = Color.FromHex("#202024");
            }
            ((StackLayout)sender).BackgroundColor = Color.FromHex("#2b2c30");
            this.emoji_apple.IsVisible = false;
            this.emoji_custom.IsVisible = true;
            this.emoji_custom_bee.IsVisible = false;
        }

        void Emoji_Custom_Bee(object sender, EventArgs e)
        {
            foreach (var item in ((StackLayout)((StackLayout)sender).Parent).Children)
            {
                item.BackgroundColor = Color.FromHex("#202024");
            }
            ((StackLayout)sender).BackgroundColor = Color.FromHex("#2b2c30");

            this.emoji_apple.IsVisible = false;
            this.emoji_custom.IsVisible = false;
            this.emoji_custom_bee.IsVisible = true;
        }

        void Emoji_Tapped(object sender, EventArgs e)
        {
            // Appends the tapped emoji's text to the end of the entry.
            ChatEntry.Text += ((TappedEventArgs)e).Parameter.ToString();
            ChatEntry.Focus();
        }

        void Off_Tapped(object sender, EventArgs e)
        {
            this.selectnum.IsVisible = false;
        }

        void TapGestureRecognizer_Tapped_5(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Stores the tapped queue entry as the picker selection, shows its nick name and closes
        /// the list.
        /// </summary>
        void Selected_Tapped(object sender, EventArgs e)
        {

            if (((TappedEventArgs)e).Parameter != null)
            {
                viewModel.PickerSelectedItem = (RoomQueueData)((TappedEventArgs)e).Parameter;
                this.pickertext.Text = viewModel.PickerSelectedItem.nick_name;
                this.selectnum.IsVisible = false;
            }

        }

        void SelectedNum_Tapped(object sender, EventArgs e)
        {
            if (!this.selectnum.IsVisible)
            {
                this.selectnum.IsVisible = true;
            }
            else
            {
                this.selectnum.IsVisible = false;
            }
        }

        /// <summary>
        /// On press, every sibling row is reset and the pressed row is darkened. Every sibling must
        /// be a StackLayout.
        /// </summary>
        private void TouchEffect_TouchAction(object sender, Controls.Touch.TouchActionEventArgs args)
        {
           
            if (args.Type == Controls.Touch.TouchActionType.Pressed)
            {
                foreach (var item in ((StackLayout)((StackLayout)sender).Parent).Children)
                {
                    ((StackLayout)item).BackgroundColor = Color.FromHex("#2F3035");
                }
                ((StackLayout)sender).BackgroundColor = Color.FromHex("#1A1B1E");
            }
         
        }
    }
}
