/*
 * Runs the room page opened for an order: it binds a SystemOrderViewModel, keeps the order
 * parameters, and handles voice playback, chat, gifts, emoji and leaving. The constructor stores
 * the parameters and saves them as JSON in settings. OnAppearing loads the room queue, subscribes
 * through the view model, and subscribes to MessagingCenter notices and gift results;
 * OnDisappearing removes those subscriptions. The play button starts or stops a loop that walks
 * viewModel.Seats and plays each seated user's hobby voice while animating that seat. Back
 * navigation stores the room id in settings and pops to the root page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using NavigationPage = Xamarin.Forms.NavigationPage;
using Application = Xamarin.Forms.Application;
using ListView = Xamarin.Forms.ListView;
using Voice.Models;
using Voice.Services;
using System;
using System.Collections;
using Newtonsoft.Json;
using Voice.ViewModels;
using Plugin.AudioRecorder;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Plugins.Toast;
using System.Threading;
using Acr.UserDialogs;
using Microsoft.AspNetCore.SignalR.Client;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SystemOrdersPage : ContentPage
    {
        /// <summary>
        /// Created in the constructor with this page passed in, and also set as the BindingContext.
        /// </summary>
        public SystemOrderViewModel viewModel;

        /// <summary>
        /// Replaced by the dictionary passed to the constructor; BtnRefresh_Clicked adds a
        /// "Refresh" entry to it before resending.
        /// </summary>
        private Dictionary<string, string> orderPara = new Dictionary<string, string>();

        AudioPlayer player;
        /// <summary>
        /// Holds item.index of the last seat whose voice was played; seat indexes count from 1, so
        /// index 3 maps to SeatList child 2.
        /// </summary>
        int play_index;
        bool is_in_home = true;
        /// <summary>
        /// BtnPlay_Clicked cancels this source to stop playback; OnVoicePause reads the separate
        /// token field, not this source.
        /// </summary>
        CancellationTokenSource tokenSource = new CancellationTokenSource();
        CancellationToken token;
        /// <summary>
        /// Created signalled, so WaitOne in OnVoicePause passes straight through unless the event
        /// is reset.
        /// </summary>
        private ManualResetEvent resetEvent = new ManualResetEvent(true);
        /// <summary>
        /// Once EndRefreshed clears this, pulling the message list only closes the refresh
        /// indicator and loads nothing.
        /// </summary>
        bool CanRefreshing = true;
        public Command VoicePauseCommand { get; }

        /// <summary>
        /// Set to true by BtnPlay_Clicked before playback starts and back to false when
        /// OnVoicePause finishes or sees cancellation.
        /// </summary>
        public bool IsVoicePause { get; set; }

        async Task OnVoicePause()
        {
            // BtnPlay_Clicked sets IsVoicePause to true before calling, so playback proceeds.
            if (!IsVoicePause) {
                return;
            }

            // Seats are taken in list order, and each one with a voice is played in turn.
            var SeatList = viewModel.Seats;
            resetEvent.WaitOne();
            foreach (var item in SeatList)
            {
                Device.BeginInvokeOnMainThread(() => {
                    // Hides every seat animation before handling the next seat, so only the seat
                    // now playing stays animated.
                    foreach (var layout in this.SeatList.Children.OfType<AbsoluteLayout>())
                    {
                        // A seat laid out as an AbsoluteLayout holds an AbsoluteLayout with the
                        // AnimationView at index 0; the XAML's seat template (a MyContentView) has
                        // no animation and is skipped.
                        var abLayout = (AbsoluteLayout)layout.Children[0];
                        var av = (AnimationView)abLayout.Children[0];
                        av.IsVisible = false;
                        av.IsPlaying = false;
                        av.Loop = false;
                    }
                });
                // Checked once per seat before it plays; on cancellation the button text and
                // colour are restored, the recorder is stopped and the loop exits.
                if (token.IsCancellationRequested)
                {
                    Device.BeginInvokeOnMainThread(() => {
                        btnPlay.Text = "播放声音";
                        btnPlay.BackgroundColor = Color.FromHex("#36c67d");
                        var recorder = DependencyService.Get<IPcRecorder>();
                        recorder.Stop();
                        IsVoicePause = false;
                    });
                    return;
                }
               
                // Seats with no user or an empty hobby_voice are skipped and keep their animation
                // hidden.
                if (item.user != null && item.user.hobby_voice.Length > 0)
                {
                    // Speakers is cleared before each voice.
                    viewModel.Speakers.Clear();
                    play_index = item.index;
                    // The cast gives null for any child that is not an AbsoluteLayout, and that
                    // seat then plays with no animation.
                    var layout = this.SeatList.Children[play_index - 1] as AbsoluteLayout;
                    if (layout != null) {

                        Device.BeginInvokeOnMainThread(() => {
                            var abLayout = (AbsoluteLayout)layout.Children[0];
                            var av = (AnimationView)abLayout.Children[0];
                            av.IsVisible = true;
                            av.IsPlaying = true;
                            av.Loop = true;
                        });
                    }
                    player.Play(item.user.hobby_voice);
                }
            }
            // When the last seat played has index 8, play_index goes back to 0.
            if (play_index == 8)
            {
                play_index = 0;
            }
            IsVoicePause = false;
        }

        async void MoreClicked(System.Object sender, System.EventArgs e)
        {
            if (Helpers.Helper.IsFastClick()) { return; }

            TranslateExtension i18l = new TranslateExtension();
            // Offers one option beside cancel; cancelling returns the cancel text, which does not
            // match, so nothing happens.
            var action = await DisplayActionSheet(i18l.GetValue("More"), i18l.GetValue("Cancle"), null, new string[] { i18l.GetValue("LeaveRoom") });
            if (action == i18l.GetValue("LeaveRoom"))
            {
                
                    // leaveHome catches its own exceptions, so the pop to root below still runs if
                    // leaving fails.
                    leaveHome();
                
                await Navigation.PopToRootAsync();
            }
        }
        public void leaveHome()
        {
            try
            {
                // Clears every saved room flag and the mic setting before asking the view model to
                // leave, so the app no longer treats the user as being in any room.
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

        public SystemOrdersPage(Dictionary<string,string> _orderPara,bool is_new=false)
        {
            InitializeComponent();
            #region 状态栏
            // Each BeginInvokeOnMainThread call queues its work in order, so these platform blocks
            // run before the shared block below.
            if (Device.RuntimePlatform== "iOS")
            {
                Device.BeginInvokeOnMainThread(() => {
                    NavigationPage navPage = (Application.Current.MainPage as NavigationPage);
                    var top = Xamarin.Forms.DependencyService.Get<IStatusBarStyleManager>();
                    navPage.BarBackgroundColor = Color.White;
                    top.SetDarkTheme();
                });
            }
            if (Device.RuntimePlatform == "Android")
            {
                Device.BeginInvokeOnMainThread(() => {
                    NavigationPage navPage = (Application.Current.MainPage as NavigationPage);
                    var top = Xamarin.Forms.DependencyService.Get<IStatusBarStyleManager>();
                    navPage.BarBackgroundColor = Color.White;
                    top.SetLightTheme();
                });
            }
          

            NavigationPage.SetHasNavigationBar(this, false);

            // Queued on every platform after the blocks above, so SetDarkTheme is the last theme
            // call made here.
            Device.BeginInvokeOnMainThread(() => {
                NavigationPage navPage = (Application.Current.MainPage as NavigationPage);
                var top = Xamarin.Forms.DependencyService.Get<IStatusBarStyleManager>();
                navPage.BarBackgroundColor = Color.White;
                top.SetDarkTheme();
            });
            #endregion

            BindingContext = viewModel = new SystemOrderViewModel(null, this);
            this.On<iOS>().SetUseSafeArea(true);

            orderPara = _orderPara;
            player = new AudioPlayer();
            // Saves the order parameters as JSON in settings, taken from the passed dictionary.
            Helpers.Settings.HasSystemRoomPara = JsonConvert.SerializeObject(orderPara);
            // A new order starts with an empty chat history.
            if (is_new) { viewModel.ClearChatMessages(); }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.getRoomQueueCommand.Execute(false);
            // Passes the user's own id as both arguments.
            viewModel.Subcriber(viewModel.UserData.user_id, viewModel.UserData.user_id);
           
            var page = Navigation.NavigationStack.FirstOrDefault(p => p.Title == "填写需求");  //根据标题查找页面:

            if (page != null)
            {
                // Removes the page with that title from the stack, so leaving this room never
                // returns to it.
                Navigation.RemovePage(page);
            }

            MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_NOTICE, (MessageService sender, MessageData arg) => { viewModel.SetMarqueeCommand.Execute(arg); });

            // Unsubscribing first keeps repeated OnAppearing calls from adding a second handler.
            MessagingCenter.Unsubscribe<LobbyGiftsPopViewModel, int>(this, "SENDGIFT_SUCCESS");
            MessagingCenter.Subscribe<LobbyGiftsPopViewModel, int>(this, "SENDGIFT_SUCCESS", async (sender1, arg) => {

                // A value of 1 shows the success alert; any other value shows the prompt to top
                // up.
                if (arg == 1)
                {
                    await DisplayAlert("", "赠送成功", "确定");
                }
                else
                {
                    await DisplayAlert("", "您的小鱼干不足，请先充值", "确定");
                }

            });

            // The float button stays hidden while the room is shown; the back handlers show it
            // again when a room id is set.
            MainTabbedPage.ShowFloatButton(false);
            DependencyService.Get<ICommonTools>().UmengOnPageStart(this.GetType().ToString());

        }

        protected override void OnDisappearing()
        {
            is_in_home = false;
            base.OnDisappearing();

            // Undoes each subscription made in OnAppearing, using the same ids and message keys.
            viewModel.Unsubcriber(viewModel.UserData.user_id, viewModel.UserData.user_id);

            MessagingCenter.Unsubscribe<LobbyGiftsPopViewModel, int>(this, "SENDGIFT_SUCCESS");

            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_NOTICE);
          
            DependencyService.Get<ICommonTools>().UmengOnPageEnd(this.GetType().ToString());

        }
        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            if (Helpers.Helper.IsFastClick()) { return; }
            // Expects e to be TappedEventArgs; the gesture's CommandParameter arrives as the user
            // id.
            var userId = ((TappedEventArgs)e).Parameter;

            viewModel.OnUserTabpped(userId);
        }

        public void MsgScroll(System.Object sender, ScrolledEventArgs e)
        {
        }

        void BtnOneOrder_Clicked(System.Object sender, System.EventArgs e)
        {
            if (Helpers.Helper.IsFastClick()) { return; }
            PopupPage bossOrderPopPage = new BossPayPopPage(this.BindingContext);
            Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, bossOrderPopPage);
            return;
        }
        protected override bool OnBackButtonPressed()
        {
            // Returns true on every path, including the fast-click path, so the system back action
            // never pops this page itself.
            if (Helpers.Helper.IsFastClick()) { return true; }
            // Saves the current room id before leaving; the float button is shown only for a
            // positive id.
            Helpers.Settings.HasSystemRoom = viewModel.Room.room_id;
            if (viewModel.Room.room_id > 0)
            {
                MainTabbedPage.ShowFloatButton(true);
            }
            Navigation.PopToRootAsync(false);
            return true;
        }

        public void TopBarBack(System.Object sender, System.EventArgs e)
        {
            if (Helpers.Helper.IsFastClick()) { return; }
            if (Device.RuntimePlatform == "iOS")
            {
                Device.BeginInvokeOnMainThread(() => {
                    var page = Application.Current.MainPage;
                    var top = Xamarin.Forms.DependencyService.Get<IStatusBarStyleManager>();
                    top.SetDarkTheme();
                });
            }
            // After the iOS blocks, the shared block below runs on every platform, so
            // SetLightTheme is the last theme call queued.
            if (Device.RuntimePlatform == "iOS")
            {
                Device.BeginInvokeOnMainThread(() => {
                    NavigationPage navPage = (Application.Current.MainPage as NavigationPage);
                    var top = Xamarin.Forms.DependencyService.Get<IStatusBarStyleManager>();
                    navPage.BarBackgroundColor = Color.White;
                    top.SetLightTheme();
                });
            }


            Device.BeginInvokeOnMainThread(() => {
                NavigationPage navPage = (Application.Current.MainPage as NavigationPage);
                var top = Xamarin.Forms.DependencyService.Get<IStatusBarStyleManager>();
                navPage.BarBackgroundColor = Color.White;
                top.SetLightTheme();
            });
            Helpers.Settings.HasSystemRoom = viewModel.Room.room_id;
            if (viewModel.Room.room_id > 0)
            {
                MainTabbedPage.ShowFloatButton(true);
            }
            Navigation.PopToRootAsync(false);
        }

        async void BtnRefresh_Clicked(System.Object sender, System.EventArgs e)
        {
            IsEnabled = false;
            // Dictionary.Add throws on a duplicate key, so removing first lets repeated refreshes
            // set "Refresh" to "true".
            orderPara.Remove("Refresh");
            orderPara.Add("Refresh","true");
            viewModel.sendSystemOrderAsyncCommand.Execute(orderPara);
            // The toast shows as soon as Execute returns, whatever the command later does.
            Plugins.Toast.CrossToastPopUp.Current.ShowToastSuccess("需要重新发送成功");
            IsEnabled = true;

        }

        void BtnPlay_Clicked(System.Object sender, System.EventArgs e)
        {
            if (Helpers.Helper.IsFastClick()) { return; }



            // While playing, this pauses the player and cancels tokenSource; otherwise it marks
            // playback requested and starts OnVoicePause without awaiting it.
            if (IsVoicePause)
            {
                btnPlay.Text = "播放声音";
                btnPlay.BackgroundColor = Color.FromHex("#36c67d");
                player.Pause();
                tokenSource.Cancel();
            }
            else
            {
                btnPlay.Text = "暂停播放";
                btnPlay.BackgroundColor = Color.FromHex("#e2442b");
                IsVoicePause = true;
                OnVoicePause();
            }
        }
        public async void ToLogin()
        {
            await Navigation.PushAsync(new LoginBPage());
        }
        #region 滚动
        public void ScrollTo(object Model=null)
        {
            // Does nothing when ItemsSource is null or not an IList, or when it has no items.
            var foods = (MessagesListView.ItemsSource as IList);
            if (foods != null && foods.Count > 0)
            {
                if (Model == null)
                {
                    // With no model given, scrolls to the last message.
                    Model = foods[foods.Count - 1];
                }
                // Waits 100 ms, then scrolls on the main thread.
                Task.Delay(100).ContinueWith(t => Device.BeginInvokeOnMainThread(() => { 
                MessagesListView.ScrollTo(Model, position: ScrollToPosition.End, animated: false);
                }));
            }
        }
        #endregion
        /// <summary>
        /// Clearing the selection leaves no row highlighted and lets the same row be tapped again.
        /// </summary>
        void MessagesListView_ItemSelected(System.Object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        void MessagesListView_Refreshing(System.Object sender, System.EventArgs e)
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
            // Posted to the main thread, so EndRefreshing can be called from any thread.
            Device.BeginInvokeOnMainThread(() => {
                MessagesListView.EndRefresh();
            });
        }

        public void EndRefreshed()
        {
            CanRefreshing = false;
        }
        public  async void GiftClicked(System.Object sender, System.EventArgs e)
        {
            if (Helpers.Helper.IsFastClick()) { return; }
            // Keeps the page disabled until the popup push completes.
            IsEnabled = false;
            // Passes the view model's orders and the room id; the second argument is null.
            PopupPage lobbyGiftsPopPage = new LobbyGiftsPopPage(viewModel.Orders, null, viewModel.Room.room_id);
            await Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, lobbyGiftsPopPage);
            IsEnabled = true;
        }
        void TapGestureRecognizer_Boss_Tapped(System.Object sender, System.EventArgs e)
        {
            if (Helpers.Helper.IsFastClick()) { return; }
            var userId = ((TappedEventArgs)e).Parameter;
            
            viewModel.OnUserTabpped(userId);
        }

        void MyEmoji_Tapped(System.Object sender, System.EventArgs e)
        {

            if (Helpers.Helper.IsFastClick()) { return; }
            // Opens the emoji popup with false; Emoji_Clicked does the same with true. In both, a
            // non-null message is sent as text through SendCommand.
            PopupPage emojiPopPage = new TextEmojiPopPage(false);
            ((TextEmojiPopPage)emojiPopPage).message += async (sender1, message) =>
            {
                if (message != null)
                {
                    viewModel.SendCommand.Execute(message.Content);
                }
            };
            Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, emojiPopPage);
        }

        void Emoji_Clicked(System.Object sender, System.EventArgs e)
        {

            if (Helpers.Helper.IsFastClick()) { return; }
            PopupPage emojiPopPage = new TextEmojiPopPage(true);
            ((TextEmojiPopPage)emojiPopPage).message += async (sender1, message) =>
            {
                if (message != null)
                {
                    viewModel.SendCommand.Execute(message.Content);
                }
            };
            Rg.Plugins.Popup.Extensions.NavigationExtension.PushPopupAsync(Navigation, emojiPopPage);
        }
    }
}
