/*
 * Code-behind for a voice lobby page, partial with the rest of the class. It turns taps, menu
 * choices and incoming gift messages into viewModel commands, popups and navigation, and most
 * handlers first restart the lobby heartbeat ticket. The text of the control button doubles as a
 * mode flag: while it reads "控麦中", seat taps mute or unmute seats instead of opening users. Gift
 * animations go through a queue: GiftShowMessage adds to giftShowingArr, GiftSHowMessage2 plays
 * one and sets isShowing, and ReIniGiftShowingStatus runs a watchdog timer that clears the view
 * and calls CheckGiftAndContinueShowing once a play runs too long.
 */
using Aliyun.OSS;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Plugins.Toast;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Agora;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Voice.Views.MCPopPage;

namespace Voice.Views
{
    public partial class LobbyPage : ContentPage
    {
        /// <summary>
        /// Opens the "more" action sheet and carries out the chosen entry. The current user counts
        /// as host when CsInfo.user_id equals UserData.user_id, and only the host sees the two
        /// extra hard-coded entries. Share, leave and report are matched against the localized
        /// strings after either branch.
        /// </summary>
        async void MoreClicked(object sender, EventArgs e)
        {
            // A true result from Helper.IsFastClick(1000) drops the tap before any popup or
            // heartbeat work.
            if (Helper.IsFastClick(1000))
            {
                return;
            }


            TranslateExtension i18l = new TranslateExtension();
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();

            // DisplayActionSheet returns the chosen button text, so every branch below compares
            // against the same literals or localized values it was given.
            string action = "";
            if (viewModel.CsInfo != null && viewModel.UserData != null && viewModel.CsInfo.user_id == viewModel.UserData.user_id)
            {
                action = await this.DisplayActionSheet(i18l.GetValue("More"),
                    i18l.GetValue("Cancle"), null, "下麦", "公告", i18l.GetValue("Share"),
                    i18l.GetValue("LeaveRoom"), i18l.GetValue("ReportRoom"));
                if (action == "下麦")
                {
                    // The server leave request takes user_id plus is_kick = 0; leaveHome builds
                    // the same shape for leaveLobbyCommand.
                    Dictionary<string, int> dicleave = new Dictionary<string, int>();
                    dicleave.Add("user_id", this.viewModel.UserData.user_id);
                    dicleave.Add("is_kick", 0);
                    viewModel.outlobbyCommand.Execute(dicleave);

                    // After stepping off the mic the control button goes back to its idle text and
                    // colour, and the host and seat stacks go back to full opacity. This undoes
                    // the dimming that the "控麦中" mode applies in play_BindingContextChanged and
                    // the boss tap handler.
                    control.Text = "控麦";
                    control.BackgroundColor = Color.FromHex("36c67d");
                    boss.Opacity = 1;
                    foreach (View obj in play.Children)
                    {
                        // The cast assumes every child of play is a StackLayout.
                        StackLayout stack = (StackLayout)obj;
                        stack.Opacity = 1;
                    }
                }
                if (action == "公告")
                {
                    // The notice popup gets the lobby id and this page's BindingContext, so it
                    // works on the same view model.
                    await Navigation.PushPopupAsync(new MCPopPage(MCPopPage.LobbyPopType.NOTICE, viewModel.Lobby.lobby_id, BindingContext));
                }
            }
            else
            {
                action = await this.DisplayActionSheet(i18l.GetValue("More"),
                    i18l.GetValue("Cancle"), null, i18l.GetValue("Share"), i18l.GetValue("LeaveRoom"), i18l.GetValue("ReportRoom"));
                // This branch compares against a fixed string, not i18l.GetValue("ReportRoom").
                if (action == "举报房间")
                {
                    var popupPage = new ChatReportPage();
                    popupPage.user_id = viewModel.UserData.user_id;
                    // report_type 2 is what this page sends for a room report; the user_id passed
                    // is the current user's.
                    popupPage.report_type = 2;
                    this.Navigation.PushAsync(popupPage);
                }
            }
            if (action == i18l.GetValue("Share"))
            {
                var Dialogs = Acr.UserDialogs.UserDialogs.Instance;
                // A clear-mask loading indicator stays up only while the screenshot bytes are
                // captured, and is hidden before the share popup opens.
                Dialogs.ShowLoading(null, maskType: Acr.UserDialogs.MaskType.Clear);

                string screenShotPathURL = "";
                byte[] screenData = await Helper.GetCurrentScreenShotBytes();
                string url = "https://www.voicechat.example";
                string title = "【聊天室】" + viewModel.Lobby.lobby_name;
                string content = "快来和小姐姐一起玩>>";
                ShareFriendHelper.ShareFriendType shareType = ShareFriendHelper.ShareFriendType.LobbyPage;

                Dialogs.HideLoading();

                SharePopPage sharePopup = new SharePopPage
                {
                    ShareTitle = title,
                    ShareContent = content,
                    ShareMediaImageUrl = "https://res.voicechat.example/app/lobbyroom.png",
                    ScreenShotPathURL = screenShotPathURL,
                    ScreenShotBytes = screenData,
                    Dlink = url,
                    UID = viewModel.Lobby.lobby_id.ToString(),
                    ShareType = shareType
                };
                // When the share popup reports a result, the floating button is hidden whatever
                // the bool says.
                sharePopup.ShareResult += (object sender1, bool e1) =>
                {
                    MainTabbedPage.ShowFloatButton(false);
                };
                Navigation.PushPopupAsync(sharePopup, true);
            }
            if (action == i18l.GetValue("LeaveRoom"))
            {
                // The host gets a confirmation first, and nothing happens if they cancel. Other
                // users leave at once. Either way leaveHome runs before the page is popped.
                if (viewModel.CsInfo != null && viewModel.UserData != null && viewModel.CsInfo.user_id == viewModel.UserData.user_id)
                {
                    bool answer = await DisplayAlert("", "您是本房间主持人,您确定要关闭房间吗?", "确定", "取消");
                    if (answer)
                    {
                        leaveHome();
                        await this.Navigation.PopAsync();
                    }
                }
                else
                {
                    leaveHome();
                    await this.Navigation.PopAsync();
                }
            }
        }

        /// <summary>
        /// Leaves the lobby and undoes its global side effects. It stops listening for reconnection
        /// messages, restores the platform status bar style, clears the room flags in Settings,
        /// sends the leave command and closes the heartbeat timer. MoreClicked and Kicked call it
        /// before popping the page.
        /// </summary>
        public void leaveHome()
        {
            MessagingCenter.Unsubscribe<MessageService, int>(this, "RECONNECTION_STATUS_HOME");
            // On Android the status bar is switched to the dark theme, and on iOS the navigation
            // bar turns white with the light theme. Both run on the main thread because they touch
            // native UI. TopBarBack repeats the same block.
            if (Device.RuntimePlatform == "Android")
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var mainPage = Application.Current.MainPage;
                    DependencyService.Get<IStatusBarStyleManager>().SetDarkTheme();
                });
            }
            if (Device.RuntimePlatform == "iOS")
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var navigation = Application.Current.MainPage as NavigationPage;
                    IStatusBarStyleManager statusBarStyle = DependencyService.Get<IStatusBarStyleManager>();
                    navigation.BarBackgroundColor = Color.White;
                    statusBarStyle.SetLightTheme();
                });
            }

            // Any exception here is swallowed, including a null UserData. A failure part way
            // through leaves the steps after it undone, including closing the heartbeat timer.
            try
            {
                Settings.HasSystemRoom = 0;
                Settings.HasEnjoyRoom = 0;
                Settings.HasLobbyRoom = 0;
                Settings.IsMicMute = false;
                Settings.HasLobbyRoomQueue = false;
                Dictionary<string, int> dic = new Dictionary<string, int>();
                dic.Add("user_id", this.viewModel.UserData.user_id);
                dic.Add("is_kick", 0);
                viewModel.leaveLobbyCommand.Execute(dic);
                //停止心跳
                LobbyHeartBeatHelper.Instant().HeartBeatTimerClose();
            }
            catch (Exception e)
            {

            }
        }

        //移除
        public void Kicked()
        {
            // Kicked clears state through leaveHome, pops both a modal and the page itself, then
            // shows the removal alert; none of these calls is awaited.
            leaveHome();

            Navigation.PopModalAsync();
            Navigation.PopAsync();

            DisplayAlert("", "您已被移除该房间了", "确定");
        }

        /// <summary>
        /// The top-bar back button only restores the status bar, shows the floating button again
        /// and pops without animation. It does not call leaveHome, so the Settings room flags, the
        /// heartbeat and the server-side membership are left as they are.
        /// </summary>
        public void TopBarBack(object sender, EventArgs e)
        {
            if (Helper.IsFastClick())
            {
                return;
            }
            if (Device.RuntimePlatform == "Android")
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var mainPage = Application.Current.MainPage;
                    DependencyService.Get<IStatusBarStyleManager>().SetDarkTheme();
                });
            }
            if (Device.RuntimePlatform == "iOS")
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var navigation = Application.Current.MainPage as NavigationPage;
                    IStatusBarStyleManager statusBarStyle = DependencyService.Get<IStatusBarStyleManager>();
                    navigation.BarBackgroundColor = Color.White;
                    statusBarStyle.SetLightTheme();
                });
            }

            MainTabbedPage.ShowFloatButton(true);
            Navigation.PopAsync(false);
        }

        public async void ToLogin()
        {
            await Navigation.PushAsync(new LoginBPage());
        }

        /// <summary>
        /// Scrolls the chat list to its last message after a 150 ms delay and trims old messages.
        /// iScrollCount counts pending scrolls: a call returns at once while more than 2 are
        /// queued, so at most 3 are waiting at any moment. Each queued scroll lowers the count
        /// again once it has run on the main thread.
        /// </summary>
        public void ScrollTo()
        {
            if (iScrollCount > 2)
            {
                return;
            }

            iScrollCount += 1;
            Task.Delay(150).ContinueWith(t =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (viewModel.ChatMessages != null && viewModel.ChatMessages.Count > 0)
                    {
                        try
                        {
                            // objScrollToLock serializes the trim and the scroll so two pending
                            // calls can't interleave their RemoveAt loops.
                            lock (objScrollToLock)
                            {
                                // Trimming keeps the list short. With 105 messages, k = 105 - 90 =
                                // 15, so the 15 oldest are removed from the front and 90 remain.
                                // Nothing is removed at 100 or fewer.
                                if (viewModel.ChatMessages.Count > 100)
                                {
                                    int k = viewModel.ChatMessages.Count - 90;
                                    for (int i = 0; i < k; i++)
                                    {
                                        viewModel.ChatMessages.RemoveAt(0);
                                    }
                                }
                                LobbyChatMessageViewModel viewModelForThread = (LobbyChatMessageViewModel)viewModel.ChatMessages.LastOrDefault();
                                if (viewModelForThread != null)
                                {
                                    // Scrolling runs without animation to ScrollToPosition.End of
                                    // the last item that is left after trimming.
                                    MessagesListView.ScrollTo(viewModelForThread, ScrollToPosition.End, false);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Exceptions from trimming or scrolling are only logged, and the
                            // counter below is still lowered.
                            System.Console.WriteLine("-----------ScrollTo ex:" + e.Message.ToString() + "---------------------");
                        }
                    }
                    iScrollCount -= 1;
                });
            });
        }

        /// <summary>
        /// Clears both wait lists on the main thread. If any popup on the Rg popup stack has the
        /// title "队列", it pops the topmost popup with animation. The type argument is not read.
        /// </summary>
        public void CloseQueue(int type)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    viewModel.Waits.Clear();
                    viewModel.LobbyBossQueueNoSeat.Clear();

                    var stack = PopupNavigation.Instance.PopupStack;
                    if (stack != null && stack.Count > 0)
                    {
                        var queuepopup = stack.FirstOrDefault(p => p.Title.Equals("队列"));
                        if (queuepopup != null)
                        {
                            PopupNavigation.Instance.PopAsync(true);
                        }
                    }
                }
                catch (Exception e)
                {

                }
            });
        }

        /// <summary>
        /// Stops the list's pull-to-refresh spinner. It is marshalled to the main thread because
        /// callers may run on a background thread.
        /// </summary>
        public void EndRefreshing()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                MessagesListView.EndRefresh();
            });
        }

        /// <summary>
        /// After this, MessagesListView_Refreshing stops loading older messages and only ends the
        /// spinner.
        /// </summary>
        public void EndRefreshed()
        {
            CanRefreshing = false;
        }

        /// <summary>
        /// Handles a tap on the host seat. If a host is seated (cs.user_id &gt; 0), the tap
        /// parameter goes to OnUserTabpped. If the seat is empty, only a user whose id appears in
        /// lobby_owner can open the CSUPMIC popup.
        /// </summary>
        void TapGestureRecognizer_CS(object sender, EventArgs e)
        {
            if (Helper.IsFastClick())
            {
                return;
            }
            if (viewModel.Lobby == null || viewModel.Lobby.cs == null)
            {
                return;
            }
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            if (viewModel.Lobby.cs.user_id > 0)
            {
                var model = ((TappedEventArgs)e).Parameter;
                viewModel.OnUserTabpped(model);
            }
            else
            {
                if (viewModel.UserData == null)
                {
                    return;
                }
                // lobby_owner is searched for the id followed by a comma. For user 12, "12,"
                // matches the owner list "12,34,". The comma stops a plain substring hit, though
                // "112,34," would still match.
                if (viewModel.Lobby.lobby_owner.Contains(viewModel.UserData.user_id.ToString() + ","))
                {
                    Navigation.PushPopupAsync(new MCPopPage(MCPopPage.LobbyPopType.CSUPMIC, viewModel.Lobby.lobby_id, BindingContext), true);
                }
            }
        }

        /// <summary>
        /// Pull-to-refresh loads older messages only while CanRefreshing is true; otherwise it just
        /// ends the spinner so the list does not stay in its refreshing state.
        /// </summary>
        void MessagesListView_Refreshing(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            if (CanRefreshing)
            {
                viewModel.LoadMessageCommand.Execute(null);
            }
            else
            {
                EndRefreshing();
            }
        }
        /// <summary>
        /// Handles a tap on a seat. In "控麦中" mode, a tap on a seat whose RelativeLayout TabIndex is
        /// above 1000 toggles that user's mute; TabIndex is read as the user id here. Otherwise the
        /// tap parameter decides: a value above 1000 opens that user, and a value of 1000 or less,
        /// or none, goes to Microphone_Clicked.
        /// </summary>
        void TapGestureRecognizer_Tapped_Boss(object sender, EventArgs e)
        {
            if (Helper.IsFastClick())
            {
                return;
            }
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            if (control.Text == "控麦中" && ((RelativeLayout)sender).TabIndex > 1000)
            {
                //改变音频
                int micFlag = 1;
                // The visual tree is read by position. The sender's parent's second child is a
                // StackLayout whose first child is the mute image. If that layout changes, these
                // casts throw.
                StackLayout stacktemp = ((StackLayout)((StackLayout)((RelativeLayout)sender).Parent).Children[1]);
                CachedImage imgtemp = (CachedImage)stacktemp.Children[0];
                // A visible image means the seat is muted now. The tap unmutes: full opacity,
                // image hidden, MuteType 0. Otherwise it mutes: opacity 0.4, image shown, MuteType
                // 1.
                if (imgtemp.IsVisible)
                {
                    ((StackLayout)((RelativeLayout)sender).Parent.Parent).Opacity = 1;
                    imgtemp.IsVisible = false;
                    micFlag = 0;
                }
                else
                {
                    ((StackLayout)((RelativeLayout)sender).Parent.Parent).Opacity = 0.4;
                    imgtemp.IsVisible = true;
                    micFlag = 1;
                }

                // setAudioMuteCommand receives the seat user's id, user_type 1 and the new mute
                // flag.
                Dictionary<string, int> dic = new Dictionary<string, int>();
                dic.Add("user_id", ((RelativeLayout)sender).TabIndex);
                dic.Add("user_type", 1);
                dic.Add("MuteType", micFlag);
                viewModel.setAudioMuteCommand.Execute(dic);
            }
            else
            {
                var model = ((TappedEventArgs)e).Parameter;
                if (model != null)
                {
                    // int.Parse expects the parameter's text to be an integer.
                    if ((int.Parse(model.ToString()) > 1000))
                    {
                        viewModel.OnUserTabpped(model);
                    }
                    else
                    {
                        Microphone_Clicked(sender, e);
                    }
                }
                else
                {
                    Microphone_Clicked(sender, e);
                }
            }
        }

        /// <summary>
        /// In "控麦中" mode, every stack in play is set to opacity 0.4. The TabIndex and image test
        /// inside the loop still runs its casts, so each child must match that
        /// AbsoluteLayout/Grid/Image shape. Outside that mode, a TappedEventArgs parameter goes to
        /// OnUserTabpped.
        /// </summary>
        private void play_BindingContextChanged(object sender, EventArgs e)
        {
            if (Helper.IsFastClick())
            {
                return;
            }
            if (control.Text == "控麦中")
            {
                foreach (View obj in play.Children)
                {
                    StackLayout tempStack = (StackLayout)obj;
                    if (tempStack.TabIndex >= 1000 && ((Image)(((Grid)((AbsoluteLayout)(tempStack.Children[0])).Children[1]).Children[0])).IsVisible)
                    {
                        tempStack.Opacity = 0.4;
                    }
                    else
                    {
                        tempStack.Opacity = 0.4;
                    }
                }
            }
            else if (e is TappedEventArgs tappedArgs)
            {
                var model = tappedArgs.Parameter;
                viewModel.OnUserTabpped(model);
            }
        }

        /// <summary>
        /// Sends one gift to everyone present: each seated user except the sender, plus the host
        /// when one is seated and is not the sender. When Settings.IsAkeygifts is true it sends at
        /// once. Otherwise an AlertPopPage asks first, and on confirmation the same list is built
        /// and sent.
        /// </summary>
        private void OneGifs_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(200))
            {
                return;
            }
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            try
            {
                if (Settings.IsAkeygifts == true)
                {
                    IList<int> toUserList = new List<int>();
                    // Orders is copied into an array before the loop, so the loop runs over a
                    // snapshot of the seats.
                    SeatLobby[] orders = new SeatLobby[viewModel.Orders.Count];
                    viewModel.Orders.CopyTo(orders, 0);
                    foreach (SeatLobby item in orders)
                    {
                        if(item.user.user_id != viewModel.UserData.user_id)
                        {
                            toUserList.Add(item.user.user_id);
                        }
                    }
                    if (viewModel.CsInfo != null && viewModel.CsInfo.user_id > 0 && viewModel.CsInfo.user_id != viewModel.UserData.user_id)
                    {
                        toUserList.Add(viewModel.CsInfo.user_id);
                    }
                    // Recipients go out as a comma-joined id list. With seat users 5 and 8 and
                    // host 3, to_users is "5,8,3". All values are passed as strings.
                    var stoUsers = string.Join(",", toUserList);
                    var dic = new Dictionary<string, string>();
                    dic.Add("to_users", stoUsers);
                    dic.Add("product_id", "49");
                    dic.Add("product_count", "1");
                    dic.Add("room_id", viewModel.Lobby.lobby_id.ToString());
                    dic.Add("send_type", "2");
                    dic.Add("send_user_type", "2");
                    // A new LobbyGiftsPopViewModel is created only to run its SendGiftsCommand.
                    LobbyGiftsPopViewModel viewModel1 = new LobbyGiftsPopViewModel();
                    viewModel1.SendGiftsCommand.Execute(dic);
                }
                else
                {
                    AlertPopPage otherPopPage = new AlertPopPage("Akeygifts_OK", null);
                    otherPopPage.Result += (object sender1, bool answer) =>
                    {
                        if (answer)
                        {
                            IList<int> toUserList = new List<int>();
                            SeatLobby[] orders = new SeatLobby[viewModel.Orders.Count];
                            viewModel.Orders.CopyTo(orders, 0);
                            foreach (SeatLobby item in orders)
                            {
                                if (item.user.user_id != viewModel.UserData.user_id)
                                {
                                    toUserList.Add(item.user.user_id);
                                }
                            }
                            if (viewModel.CsInfo != null && viewModel.CsInfo.user_id > 0 && viewModel.CsInfo.user_id != viewModel.UserData.user_id)
                            {
                                toUserList.Add(viewModel.CsInfo.user_id);
                            }
                            // Only the confirmation path stops when the list is empty; it shows an
                            // alert and sends nothing.
                            if (toUserList.Count == 0)
                            {
                                DisplayAlert("", "没有可以赠送的人", "确定");
                                return;
                            }

                            var stoUsers = string.Join(",", toUserList);
                            var dic = new Dictionary<string, string>();
                            dic.Add("to_users", stoUsers);
                            dic.Add("product_id", "49");
                            dic.Add("product_count", "1");
                            dic.Add("room_id", viewModel.Lobby.lobby_id.ToString());
                            dic.Add("send_type", "2");
                            dic.Add("send_user_type", "2");
                            LobbyGiftsPopViewModel viewModel1 = new LobbyGiftsPopViewModel();
                            viewModel1.SendGiftsCommand.Execute(dic);
                        }
                    };

                    Navigation.PushPopupAsync(otherPopPage, true);
                }

            }
            catch (Exception e1)
            {
                // Exceptions from building or sending, such as a seat with a null user, are only
                // logged.
                Console.WriteLine("ex:" + e1.Message.ToString());
            }
        }


        /// <summary>
        /// Opens the emoji popup with false and sends any non-null message it returns through
        /// SendCommand. Emoji_Clicked is the same handler but passes true.
        /// </summary>
        void MyEmoji_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(500))
            {
                return;
            }
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            TextEmojiPopPage otherPopPage = new TextEmojiPopPage(false);
            otherPopPage.message += (object sender1, MessageBody message) =>
            {
                if (message != null)
                {
                    viewModel.SendCommand.Execute(message);
                }
            };
            Navigation.PushPopupAsync(otherPopPage, true);
        }

        void Emoji_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(500))
            {
                return;
            }
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            TextEmojiPopPage otherPopPage = new TextEmojiPopPage(true);
            otherPopPage.message += (object sender1, MessageBody message) =>
            {
                if (message != null)
                {
                    viewModel.SendCommand.Execute(message);
                }
            };
            Navigation.PushPopupAsync(otherPopPage, true);
        }

        /// <summary>
        /// Shows a short toast telling the user that messages are being sent too often.
        /// </summary>
        public void DisableChat()
        {
            CrossToastPopUp.Current.ShowToastMessage("发言过于频繁", Plugins.Toast.Abstractions.ToastLength.Short);
        }

        /// <summary>
        /// Clearing SelectedItem on both tap and selection keeps chat rows from staying
        /// highlighted.
        /// </summary>
        void MessagesListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
        }

        void MessagesListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
        }

        /// <summary>
        /// A new Command is built on every read, so callers subscribe to separate instances that
        /// all go to GiftShowMessage.
        /// </summary>
        ICommand GiftShowMessageCommand
        {
            get
            {
                return new Command<MessageData>(async (MessageData arg) =>
                {
                    await GiftShowMessage(arg);
                });
            }
        }
        /// <summary>
        /// Queues an incoming gift message for display. Messages tagged showfloat or showfloat_only
        /// are copied into the float queue and start the float display if it is idle. Messages from
        /// another room stop there, and so do showfloat_only ones. Messages that reach the full
        /// animation path are queued by their Content.Extra, and one whose Extra is already queued
        /// is dropped.
        /// </summary>
        async Task GiftShowMessage(MessageData arg)
        {
            if (arg.Message_extra != null)
            {
                if (arg.Message_extra.Equals("showfloat") || arg.Message_extra.Equals("showfloat_only"))
                {
                    // A copy is queued, so later changes to arg do not alter the float entry.
                    var newtemp = new MessageData();
                    newtemp.Copy(arg);
                    giftShowingFloatArr.Add(newtemp);
                    if (!isShowingFloat)
                        GiftSHowMessageFloat(newtemp);

                    if (arg.Room != (this.Lobby_ID.ToString() ?? ""))
                    {
                        return;
                    }

                    //仅全局播放动画
                    if (arg.Message_extra.Equals("showfloat_only"))
                    {
                        return;
                    }
                }
            }

            if (arg != null && arg.Content != null && arg.Content.Extra != null && arg.Content.Extra.Length > 0)
            {
                if (giftShowingArr.Count > 0)
                {
                    // An Extra already in giftShowingArr is dropped instead of being queued twice.
                    int irepeated = giftShowingArr.Where(m => m.Content.Extra == arg.Content.Extra).Count();
                    if (irepeated > 0)
                    {
                        return;
                    }
                }
                giftShowingArr.Add(arg);
                // If an animation is already running, the message just waits in giftShowingArr for
                // CheckGiftAndContinueShowing.
                if (!isShowing)
                    GiftSHowMessage2(arg);
            }
        }

        /// <summary>
        /// Generation number for the watchdog timers in ReIniGiftShowingStatus. Each new timer
        /// bumps it, and older timers see the mismatch and stop.
        /// </summary>
        private int giftStatusTimerId;

        /// <summary>
        /// Starts the watchdog for the animation being shown. Every call resets the elapsed counter
        /// to 0. A new timer starts only when isShowing is false, which GiftSHowMessage2 ensures by
        /// calling this before setting the flag, so later calls during a play just extend the
        /// deadline.
        /// </summary>
        async Task ReIniGiftShowingStatus()
        {
            iShowingStatusTime = 0;
            if (isShowing)
            {
                return;
            }

            int timerId = ++giftStatusTimerId;
            Device.StartTimer(TimeSpan.FromMilliseconds(2000), () =>
            {
                // A newer timer replaces this one.
                if (timerId != giftStatusTimerId)
                {
                    return false;
                }
                // If the app is not active, the timer stops and its counter is reset, so no
                // clearing happens in the background.
                if (!Helper.CurrentAppStatus)
                {
                    iShowingStatusTime = 0;
                    return false;
                }

                //复位
                if (iShowingStatusTime > 14000)
                {
                    if (animationView != null)
                    {
                        // Entries whose Extra equals the current Animation are removed before the
                        // view is released, so the stuck gift is not replayed.
                        giftShowingArr.RemoveAll(m => m.Content.Extra == animationView.Animation);
                        animationView.Animation = null;
                        animationView.OnFinish -= this.OnFinish_Tapped;
                        animationView.OnClick -= this.animationView_OnClick;
                        animationView = null;
                        try
                        {
                            // layoutshow may only change on the main thread, so the clear is run
                            // directly or marshalled depending on the calling thread.
                            if (Xamarin.Essentials.MainThread.IsMainThread)
                            {
                                layoutshow.Children.Clear();
                            }
                            else
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    layoutshow.Children.Clear();
                                });
                            }
                        }
                        catch (Exception exx)
                        {
                            System.Console.WriteLine("ex error:" + exx.Message.ToString());
                        }
                    }
                    isShowing = false;
                    CheckGiftAndContinueShowing();
                    iShowingStatusTime = 0;
                    playgift.IsVisible = false;
                    return false;
                }
                iShowingStatusTime = iShowingStatusTime + 2001;
                System.Console.WriteLine(string.Format("------ReIniGiftShowingStatus time:{0}---------", iShowingStatusTime));
                return true;
            });
        }

        /// <summary>
        /// Plays one gift animation. It returns at once while the app is inactive. Otherwise it
        /// starts the watchdog, sets isShowing, and on the main thread reuses or creates
        /// animationView and loads item.Content.Extra into layoutshow.
        /// </summary>
        private void GiftSHowMessage2(MessageData item = null)
        {
            if (!Helper.CurrentAppStatus)
            {
                return;
            }

            // ReIniGiftShowingStatus is called before isShowing is set because it only starts a
            // timer while isShowing is false.
            ReIniGiftShowingStatus();
            isShowing = true;
            Device.BeginInvokeOnMainThread(() =>
            {
                if (animationView == null)
                {
                    animationView = new AnimationView();
                }
                else
                {
                    // If the reused view already holds the same animation, nothing new is loaded.
                    // isShowing stays true until OnFinish or the watchdog clears it.
                    if (animationView != null && animationView.Animation == item.Content.Extra)
                    {
                        return;
                    }
                }

                try
                {
                    layoutshow.Children.Clear();
                    animationView.Speed = 1;
                    animationView.InputTransparent = true;
                    animationView.IsPlaying = true;
                    animationView.VerticalOptions = LayoutOptions.FillAndExpand;
                    animationView.HorizontalOptions = LayoutOptions.FillAndExpand;
                    animationView.Animation = item.Content.Extra;
                    // Each handler is removed before it is added, so reusing the same view never
                    // attaches it twice.
                    animationView.OnFinish -= this.OnFinish_Tapped;
                    animationView.OnFinish += this.OnFinish_Tapped;
                    animationView.OnClick -= this.animationView_OnClick;
                    animationView.OnClick += this.animationView_OnClick;
                    animationView.Play();

                    // A 10-high input-transparent spacer follows the animation, and both ignore
                    // input, except that the animation's OnClick handler is still attached.
                    StackLayout blank = new StackLayout();
                    blank.HeightRequest = 10;
                    blank.HorizontalOptions = LayoutOptions.FillAndExpand;
                    blank.InputTransparent = true;

                    layoutshow.Children.Add(animationView);
                    layoutshow.Children.Add(blank);
                    playgift.IsVisible = true;
                }
                catch (Exception exx)
                {
                    System.Console.WriteLine("--------show gift error :" + item.Content.Extra);
                    // On failure the queued entry is removed whether it matches by Extra or by
                    // Gift_extra_PC. The queue then moves on, so one bad animation does not block
                    // the ones after it.
                    var temp = giftShowingArr.Where(m => m.Content.Extra == item.Content.Extra || m.Content.Gift_extra_PC == item.Content.Extra).FirstOrDefault();
                    if (temp != null)
                    {
                        giftShowingArr.Remove(temp);
                    }
                    CheckGiftAndContinueShowing();
                }
            });
        }
    }
}
