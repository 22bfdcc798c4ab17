/*
 * Runs the chat screen for one match group. The constructor builds a MatchChatViewModel for the
 * group and starts its init command. OnAppearing shows a loading dialog, removes chat pages for
 * other groups from the navigation stack, and wires handlers. After a short delay it subscribes to
 * MessagingCenter chat and command messages, forwards them to view-model commands, and loads
 * history once. OnDisappearing removes those subscriptions and stops any playing audio.
 * Keyboard-height events, the emoji panel and typed text all resize scrollView from the same
 * height fields; sent text is masked for blocked words before it reaches SendCommand.
 */
using Acr.UserDialogs;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using Newtonsoft.Json;
using Plugin.AudioRecorder;
using Refractored.XamForms.PullToRefresh;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Voice.Controls;
using Voice.Helpers;
using Voice.Interface;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Agora.Full.Forms;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace Voice.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]

	public partial class MatchChatPage : ContentPage
    {
        private readonly Message RawMessage;
        /// <summary>
        /// Set from UserDialogs.Instance on each appearance and used only for the first-appearance
        /// loading indicator.
        /// </summary>
        private IUserDialogs Dialogs;
        /// <summary>
        /// Also serves as the BindingContext, and is passed unchanged to MatchChatDetailPage, so
        /// both pages share one view model.
        /// </summary>
        public MatchChatViewModel viewModel;
        /// <summary>
        /// library and check are built lazily by CheckWordIni and then reused for every message
        /// this page sends.
        /// </summary>
        public WordsLibrary library;
        public ContentCheck check;
        public ICommand SelectedImagesCommand;
        public int PageIndex;
        public int PageSize = 5;
        /// <summary>
        /// Only the first appearance shows the loading dialog; the flag is cleared at the end of
        /// the delayed block in OnAppearing.
        /// </summary>
        bool isFirst = true;
        /// <summary>
        /// Makes loadHistoryMessage run once per page instance, even though OnAppearing runs again
        /// when returning from pages such as MatchChatDetailPage.
        /// </summary>
        bool isHadOnappearLoadOver = false;
        bool CanRefreshing = true;
        int VoiceAudioTiming;
        bool IsVoiceAudioStop = true;
        MatchGroupChatMessageViewModel cellData;

        public string gameID { get; set; }
        /// <summary>
        /// OnAppearing compares this against other MatchChatPage instances on the stack and removes
        /// any whose groupID differs.
        /// </summary>
        public string groupID { get; set; }

        /// <summary>
        /// Runs the parameterless constructor first. chaHeight = 156 is the amount every scrollView
        /// sizing formula below subtracts from the page height.
        /// </summary>
        public MatchChatPage(string _gameID,string _groupID) : this()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            chaHeight = 156;
            gameID = _gameID;
            groupID = _groupID;
            // The view model gets this page and the group id, and is bound before
            // initMatchGroupChatCommand runs, so bindings see whatever that command sets.
            BindingContext = viewModel = new MatchChatViewModel(this,groupID);
            On<iOS>().SetUseSafeArea(true);
            viewModel.initMatchGroupChatCommand.Execute(null);
        }

        /// <summary>
        /// The order of work is: optional loading dialog, lobby init, a delayed setup block, stack
        /// pruning, then re-registration of the record-button handlers.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            Dialogs = UserDialogs.Instance;

            if (isFirst)
                Dialogs.ShowLoading();
            viewModel.initLobbyCommand.Execute(null);

            // The rest of the appearing setup runs 250 ms later on the main thread, so
            // the loading dialog shown above stays up until that block calls HideLoading; isFirst
            // is only cleared at its end, so a quick second appearance can show loading again.
            Task.Delay(250).ContinueWith((t) => Device.BeginInvokeOnMainThread(() =>
            {
                viewModel.PageAppearingInitCommand.Execute(null);

                ChatEntry.KeyBoardReturnKeyAction += ChatEntry_KeyBoardReturnKeyAction;

                // Removing before adding leaves exactly one ImagePickerCancel registration from
                // this page on the static Helper.CallBack, however often the page appears.
                Voice.Helpers.Helper.CallBack -= ImagePickerCancel;

                Voice.Helpers.Helper.CallBack += ImagePickerCancel;
                viewModel.UserNameAvatarDictionary.Clear();

                // A MessagingCenter subscriber that subscribes twice receives each message twice,
                // so both subscriptions are dropped before being added again on every appearance.
                MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_ORDER_CHAT);
                MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_COMMAND);

                MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_ORDER_CHAT, (sender, arg) =>
                {
                    // Plain chat messages go to ReceiveLatestMessageCommand; command messages take
                    // a separate path through ReceiveCommandMessageCommand.
                    viewModel.ReceiveLatestMessageCommand.Execute(arg);
                });

                MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_COMMAND, (sender, arg) =>
                {
                    viewModel.ReceiveCommandMessageCommand.Execute(arg);
                });

                MessagingCenter.Unsubscribe<MessageService, bool>(this, "PlayComplete");

                // Raised by MessageService when audio playback finishes. It is replaced on every
                // appearance, so only one AnimationPlayComplete call happens per message.
                MessagingCenter.Subscribe<MessageService, bool>(this, "PlayComplete", (sender, arg) =>
                {
                    AnimationPlayComplete();

                });

                // Both calls reach the same shared instance. The -= before += keeps one
                // KeyboardHeightChange registration, and OnDisappearing removes it again.
                var v1 = KeyBoardHelperAction.getIntance();
                v1.KeyboardHeight -= KeyboardHeightChange;
                var v2 = KeyBoardHelperAction.getIntance();
                v2.KeyboardHeight += KeyboardHeightChange;

                // Heights saved in Settings by earlier KeyboardHeightChange calls seed the fields,
                // so the first resize on this page can use a known keyboard height.
                nowKeyboardHight = Settings.KeyBoardHeight;
                nowKeyboardHightOffset = Settings.KeyBoardHeightOffset;

                //---记录本页高度
                nowContentHeight = (int)this.Content.Bounds.Height;

                // Base list height without keyboard or panels. For example, content height 800
                // minus chaHeight 156 gives 644.
                scrollView.HeightRequest = nowContentHeight - chaHeight;

                Console.WriteLine("----------chat page: OnAppearing end:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:FFF") + "--------------------");

                if (!isHadOnappearLoadOver)
                {
                    loadHistoryMessage();
                    isHadOnappearLoadOver = true;
                }

                viewModel.getBlackListCommand.Execute(null);
                // HideLoading runs on every appearance, including ones where isFirst was already
                // false and no dialog was shown.
                Dialogs.HideLoading();

                isFirst = false;
            }));

            // Only MatchChatPage entries for a different group are removed. The removal is queued
            // with BeginInvokeOnMainThread, so the stack is not changed while this loop is still
            // enumerating it.
            foreach (Page page in Navigation.NavigationStack)
            {
                if (page is MatchChatPage)
                {
                    if (((MatchChatPage)page).groupID != groupID)
                    {

                        Device.BeginInvokeOnMainThread(() => Navigation.RemovePage(page));


                    }
                }
            }

            // Unsubscribe-then-subscribe keeps a single registration of each record-button handler
            // across repeated appearances.
            btn_Record.ActionCanceled -= EventHandlerSendButtonCancel;
            btn_Record.ActionMoved -= EventHandlerSendButtonMover;
            btn_Record.ActionOutsided -= EventHandlerSendButtonOutside;



            btn_Record.ActionCanceled += EventHandlerSendButtonCancel;
            btn_Record.ActionMoved += EventHandlerSendButtonMover;
            btn_Record.ActionOutsided += EventHandlerSendButtonOutside;
        }

        /// <summary>
        /// Reverses the setup done in OnAppearing: message and keyboard subscriptions,
        /// record-button handlers and, if Animation is playing, audio. After that it unmutes remote
        /// audio and reports the page end.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_ORDER_CHAT);
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_COMMAND);

            KeyBoardHelperAction.getIntance().KeyboardHeight -= KeyboardHeightChange;

            if (Animation != null && Animation.IsPlaying)
            {
                try
                {
                    // iOS and Android stop both playback and recording through
                    // IMediaPlayerService; other platforms only pause player. Exceptions are
                    // logged and swallowed so the rest of the teardown still runs.
                    if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
                    {
                        DependencyService.Get<IMediaPlayerService>().stopPlay();
                        DependencyService.Get<IMediaPlayerService>().stopRecord();
                    }
                    else
                    {
                        player.Pause();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
            }

            btn_Record.ActionCanceled -= EventHandlerSendButtonCancel;
            btn_Record.ActionMoved -= EventHandlerSendButtonMover;
            btn_Record.ActionOutsided -= EventHandlerSendButtonOutside;

            // The null-conditional call skips unmuting when there is no current AgoraService.
            AgoraService.Current?.MuteAllRemoteAudioStreams(false);

            // Reports the page end through ICommonTools, using the page's full type name as the
            // key.
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());
        }

        void EventHandlerSendButtonCancel(object sender, EventArgs e)
        {
        }

        void EventHandlerSendButtonMover(object sender, EventArgs e)
        {

        }

        void EventHandlerSendButtonOutside(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Because the method is async void, callers cannot await the push or observe its
        /// exceptions.
        /// </summary>
        public async void ToLogin()
        {
            await Navigation.PushAsync(new LoginBPage());
        }


        //被踢走用
        public void Kicked()
        {
            // Neither call is awaited, so the alert is requested while the pop is still in
            // progress.
            Navigation.PopAsync();
            DisplayAlert("", "您已被移除该房间了", "确定");
        }

        /// <summary>
        /// is_kick defaults to 0. The leave request carrying user_id and is_kick is issued before
        /// the heartbeat timer is closed and the page is popped.
        /// </summary>
        public void leaveHome(int is_kick=0)
        {
            var dic = new Dictionary<string, int>();
            dic.Add("user_id", viewModel.UserData.user_id);
            dic.Add("is_kick", is_kick);
            viewModel.leaveLobbyCommand.Execute(dic);

            LobbyHeartBeatHelper.Instant().HeartBeatTimerClose();

            Navigation.PopAsync();
        }

        /// <summary>
        /// Values above 20 are treated as an open keyboard height; values of 20 or less are treated
        /// as the closed-state offset and force the keyboard shut. Example: content 800, chaHeight
        /// 156, keyboard 300, offset 10 gives a list height of 800 - 156 - (300 - 10) = 354.
        /// </summary>
        void KeyboardHeightChange(int newKeyboardHight)
        {
            // Handles a keyboard event that arrives before OnAppearing's delayed block has
            // measured the page.
            if (nowContentHeight == 0)
            {
                //---记录本页高度
                nowContentHeight = (int)this.Content.Bounds.Height;
            }


            if (newKeyboardHight > 20)
            {



                // Always keeps the latest open height in Settings, so later pages start from it.
                if (Settings.KeyBoardHeight == 0 || Settings.KeyBoardHeight != newKeyboardHight)
                {
                    Settings.KeyBoardHeight = newKeyboardHight;
                }

                // The first open height applies straight away; after that the list is resized only
                // when the reported height actually changes.
                if (nowKeyboardHight == 0)
                {
                    nowKeyboardHight = newKeyboardHight;
                    scrollView.HeightRequest = nowContentHeight - chaHeight - (nowKeyboardHight - nowKeyboardHightOffset);
                }
                else
                {
                    if (newKeyboardHight > 20 && nowKeyboardHight > 20 && newKeyboardHight != nowKeyboardHight)
                    {
                        nowKeyboardHight = newKeyboardHight;
                        scrollView.HeightRequest = nowContentHeight - chaHeight - (nowKeyboardHight - nowKeyboardHightOffset);
                    }
                }
            }
            else
            {

                // The offset is stored only while it is still 0. A reported 0 therefore leaves it
                // unset, and the next small value is recorded instead.
                if (Settings.KeyBoardHeightOffset == 0)
                {
                    Settings.KeyBoardHeightOffset = newKeyboardHight;
                }

                if (nowKeyboardHightOffset == 0)
                {
                    nowKeyboardHightOffset = newKeyboardHight; //---键盘默认偏移值        
                }
            }


            if (newKeyboardHight <= 20)
            {
                ForceCloseKeyboard();
            }

            // On iOS an open keyboard first hides both panels through initChatView, which restores
            // the base height. The keyboard-adjusted height is then reapplied, the entry is kept
            // open and the list scrolls to the end.
            if (Device.RuntimePlatform == Device.iOS)
            {

                if (newKeyboardHight > 20)
                {
                    initChatView();

                    if (nowKeyboardHight > 0)
                        scrollView.HeightRequest = nowContentHeight - chaHeight - (nowKeyboardHight - nowKeyboardHightOffset);
                    if (details.IsVisible || Emoji_detail.IsVisible)
                        InputUnfocused(null, null);

                    ChatEntry.KeepOpen = true;

                    ScrollTo();
                }
            }
        }

        /// <summary>
        /// Restores the base list height without any keyboard or panel adjustment.
        /// </summary>
        public void iniViewSize()
        {
            scrollView.HeightRequest = nowContentHeight - chaHeight; //---初始化列表高度
        }

        /// <summary>
        /// KeepOpen is cleared first so the entry no longer holds the keyboard. IsEnabled is
        /// toggled off and on before the platform IKeyboardHelper is asked to hide the keyboard.
        /// </summary>
        void ForceCloseKeyboard()
        {
            ChatEntry.KeepOpen = false;
            ChatEntry.IsEnabled = false;
            ChatEntry.IsEnabled = true;
            DependencyService.Get<Voice.Interface.IKeyboardHelper>().HideKeyboard();
        }

        /// <summary>
        /// Shared by the tap handlers and iOS keyboard handling to collapse the detail and emoji
        /// panels and return the list to its base height.
        /// </summary>
        void initChatView()
        {
            details.IsVisible = false;
            Emoji_detail.IsVisible = false;
            scrollView.HeightRequest = nowContentHeight - chaHeight;

        }

        /// <summary>
        /// The int argument is ignored; a return key always goes through the same send path as the
        /// send command.
        /// </summary>
        void ChatEntry_KeyBoardReturnKeyAction(int obj)
        {
            ReturnSendChat();
        }

        /// <summary>
        /// Each read builds a new Command, which calls ReturnSendChat without awaiting it.
        /// </summary>
        public ICommand ReturnSendChatCommand
        {
            get
            {
                return new Command(async () =>
                {
                    ReturnSendChat();
                });
            }
        }


        /// <summary>
        /// Send flow: debounce, empty check, lazy word filter, masked text into OutGoingText,
        /// SendCommand, then clearing the entry. A second press within 1000 ms does not send; it
        /// only calls DisableChat when text is present.
        /// </summary>
        async Task ReturnSendChat()
        {
            string text = ChatEntry.Text;


            if (Helpers.Helper.IsFastClick(1000))
            {
                if (text.Length > 0)
                    DisableChat();
                return;
            }

            // On Android the entry regains focus even when the text then turns out to be blank and
            // nothing is sent.
            if (Device.RuntimePlatform == Device.Android)
            {
                ChatEntry.Focus();
            }

            // Whitespace-only text, such as "   ", trims to length 0 and is not sent.
            if (text.Length == 0 || text.Trim().Length == 0)
            {
                return;
            }

            CheckWordIni();
            var wordstring = check.SensitiveWordsReplace(text, '*');
            viewModel.OutGoingText = wordstring; ;
            viewModel.SendCommand.Execute(null);
            ChatEntry.Text = "";

            if (Device.RuntimePlatform == Device.iOS)
            {
                // The 30 ms wait comes on top of ScrollTo's own 150 ms delay before the list moves
                // to the newest message.
                Task.Delay(30).ContinueWith((t) =>
                {
                    ScrollTo();
                });
            }
        }

        /// <summary>
        /// Settings.BlockWord is read only when library is first built, so later changes to it are
        /// not picked up by this page instance.
        /// </summary>
        void CheckWordIni()
        {
            if (this.library == null)
                this.library = new WordsLibrary(Settings.BlockWord);
            if (check == null)
                check = new ContentCheck(this.library);
        }


        /// <summary>
        /// Taps within 500 ms of the last accepted click are ignored. Otherwise the tap restarts
        /// the lobby heartbeat ticket, collapses the panels, drops input focus and hides any cell
        /// toolbar.
        /// </summary>
        private void MessagesListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (Helpers.Helper.IsFastClick(500))
                return;
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            initChatView();
            InputUnfocused(null, null);
            Console.WriteLine("tap : index:" + e.ItemIndex);

            HideCellToolBar();


        }


        /// <summary>
        /// A one-shot flag: the next Scrolled event that passes the debounce clears it and skips
        /// hiding the cell toolbar.
        /// </summary>
        public bool IsScrollByAutoGetMessage { get; set; }

        /// <summary>
        /// The debounce check comes before the flag check, so a scroll arriving within 500 ms
        /// leaves IsScrollByAutoGetMessage set for a later event.
        /// </summary>
        private void MessagesListView_Scrolled(object sender, ScrolledEventArgs e)
        {
            if (Helpers.Helper.IsFastClick(500))
                return;
            if (IsScrollByAutoGetMessage)
            {
                IsScrollByAutoGetMessage = false;
                return;
            }

            HideCellToolBar();

        }

        /// <summary>
        /// The selection is cleared before the debounce check, so even ignored selections leave no
        /// item selected and the same row can be chosen again.
        /// </summary>
        private void MessagesListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

            (sender as ListView).SelectedItem = null;
            if (Helpers.Helper.IsFastClick(500))
                return;
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            initChatView();
            InputUnfocused(null, null);

            Console.WriteLine("select index:" + e.SelectedItemIndex);
        }

        private void ChatSetting_Clicked(object sender, EventArgs e)
        {
            if (Helpers.Helper.IsFastClick(500))
                return;
        }

        /// <summary>
        /// Stops playing audio the same way OnDisappearing does, then calls leaveHome with is_kick
        /// 0 after 50 ms on the main thread.
        /// </summary>
        private void TopBarBack(object sender, EventArgs e)
        {

            if (Helpers.Helper.IsFastClick(400))
                return;
            if (Animation != null && Animation.IsPlaying)
            {
                try
                {
                    if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
                    {
                        DependencyService.Get<IMediaPlayerService>().stopPlay();
                        DependencyService.Get<IMediaPlayerService>().stopRecord();
                    }
                    else
                    {
                        player.Pause();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
            }

            Task.Delay(50).ContinueWith((t) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    leaveHome();
                });
            });
        }

        /// <summary>
        /// Collapses the panels and drops input focus, with the same 500 ms debounce as the list
        /// handlers.
        /// </summary>
        void SiadanUi_ItemTapped(object sender, EventArgs e)
        {

            if (Helpers.Helper.IsFastClick(500))
                return;
            initChatView();
            InputUnfocused(null, null);

        }

        /// <summary>
        /// Toggles the emoji panel. Opening it shrinks the list by a further 220, so content 800
        /// gives 800 - 156 - 220 = 424. Closing it restores the base height. Either way the list
        /// then scrolls to the end.
        /// </summary>
        private void Emoji_Clicked(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            HideCellToolBar();
            InputUnfocused(null, null);

            if (Emoji_detail.IsVisible)
            {
                 details.IsVisible = false;
                 Emoji_detail.IsVisible = false;
                 More_detail.IsVisible = false;
                 input.IsVisible = true;
                 mTalk.IsVisible = false;
                talk.IsVisible = false;
                 mInput.IsVisible = true;
                scrollView.HeightRequest = nowContentHeight - chaHeight;
            }
            else { 
                details.IsVisible = true;
                Emoji_detail.IsVisible = true;
                More_detail.IsVisible = false;
                input.IsVisible = true;
                mTalk.IsVisible = false;
                talk.IsVisible = false;
                mInput.IsVisible = true;
                scrollView.HeightRequest = nowContentHeight - chaHeight - 220;

            }
            ScrollTo();
        }

        /// <summary>
        /// Does nothing while IsShowingToolBar is true, or when ItemsSource is empty or not an
        /// IList. A null Model means the last item. The scroll is unanimated and runs 150 ms later
        /// on the main thread; on iOS the item list itself is also read only after the delay.
        /// </summary>
        public void ScrollTo(object Model = null, ScrollToPosition startOrEnd = ScrollToPosition.End)
        {

            if (IsShowingToolBar)
                return;

            if (Device.RuntimePlatform == Device.iOS)
            {
                Task.Delay(150).ContinueWith((t) =>
                {
                    var list1 = MessagesListView.ItemsSource as System.Collections.IList;
                    if (list1 != null && list1.Count > 0)
                    {
                        if (Model == null)
                            Model = list1[list1.Count - 1];
                        Device.BeginInvokeOnMainThread(() => MessagesListView.ScrollTo(Model, startOrEnd, false));
                    }
                });
            }
            else
            {


                var list3 = MessagesListView.ItemsSource as System.Collections.IList;
                if (list3 != null && list3.Count > 0)
                {
                    if (Model == null)
                        Model = list3[list3.Count - 1];
                    Task.Delay(150).ContinueWith((t) => Device.BeginInvokeOnMainThread(() => MessagesListView.ScrollTo(Model, startOrEnd, false)));
                }


            }
        }
         
        /// <summary>
        /// MatchChatDetailPage receives this page's view model. The push is not awaited, so the
        /// heartbeat restart runs right after it is requested.
        /// </summary>
        private void MoreClicked(object sender, EventArgs e)
        {

            if (ChatEntry.IsFocused)
            {
                ChatEntry.Unfocus();
            }
            InputUnfocused(null, null);
            Navigation.PushAsync(new MatchChatDetailPage(viewModel));
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
        }

        /// <summary>
        /// Each tab handler resets every sibling's background to #1C1B20 and marks the sender
        /// #2B2A3A, so all siblings must be StackLayouts. Exactly one of the four emoji grids is
        /// left visible; this one shows emoji_custom_inter.
        /// </summary>
        void Emoji_Inter(object sender, EventArgs e)
        {
            foreach (var t in (((StackLayout)((StackLayout)sender).Parent).Children))
            {
                ((StackLayout)t).BackgroundColor = Color.FromHex("#1C1B20");
            }
            ((StackLayout)sender).BackgroundColor = Color.FromHex("#2B2A3A");
            emoji_custom_inter.IsVisible = true;
            emoji_apple.IsVisible = false;
            emoji_custom.IsVisible = false;
            emoji_custom_bee.IsVisible = false;
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
        }
        /// <summary>
        /// Same tab pattern as Emoji_Inter, leaving only emoji_apple visible.
        /// </summary>
        void Emoji_Apple(object sender, EventArgs e)
        {
            foreach (var t in (((StackLayout)((StackLayout)sender).Parent).Children))
            {
                ((StackLayout)t).BackgroundColor = Color.FromHex("#1C1B20");
            }
            ((StackLayout)sender).BackgroundColor = Color.FromHex("#2B2A3A");
            emoji_custom_inter.IsVisible = false;
            emoji_apple.IsVisible = true;
            emoji_custom.IsVisible = false;
            emoji_custom_bee.IsVisible = false;
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
        }
        /// <summary>
        /// Same tab pattern as Emoji_Inter, leaving only emoji_custom visible.
        /// </summary>
        void Emoji_Custom(object sender, EventArgs e)
        {
            foreach (var t in (((StackLayout)((StackLayout)sender).Parent).Children))
            {
                ((StackLayout)t).BackgroundColor = Color.FromHex("#1C1B20");
            }
            ((StackLayout)sender).BackgroundColor = Color.FromHex("#2B2A3A");
            emoji_custom_inter.IsVisible = false;
            emoji_apple.IsVisible = false;
            emoji_custom.IsVisible = true;
            emoji_custom_bee.IsVisible = false;
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
        }

        /// <summary>
        /// Same tab pattern as Emoji_Inter, leaving only emoji_custom_bee visible.
        /// </summary>
        void Emoji_Custom_Bee(object sender, EventArgs e)
        {
            foreach (var t in (((StackLayout)((StackLayout)sender).Parent).Children))
            {
                ((StackLayout)t).BackgroundColor = Color.FromHex("#1C1B20");
            }
            ((StackLayout)sender).BackgroundColor = Color.FromHex("#2B2A3A");
            emoji_custom_inter.IsVisible = false;
            emoji_apple.IsVisible = false;
            emoji_custom.IsVisible = false;
            emoji_custom_bee.IsVisible = true;
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
        }
    }
}
