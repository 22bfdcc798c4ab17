/*
 * Handles the lobby page's chat input, emoji tabs, volume popups and the queued overlay animations
 * shown over the room. Gift messages go through GiftShowMessage into two queues: a banner queue
 * (giftShowingFloatArr, guarded by isShowingFloat) and a full-screen queue (giftShowingArr,
 * guarded by isShowing). Both are shown in platform windows through IWPF. Each queue moves on only
 * when a finish callback removes the shown item and shows the new head, and the full-screen queue
 * also has a timer watchdog. Entry messages feed a similar pair: an in-page frame rotated by a
 * 3-second timer and an effect window advanced by EffectShowWindowFinished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net;
using Acr.UserDialogs;
using Voice;
using Voice.Models;
using Voice.CustomCells;
using Voice.Helpers;
using Voice.Views;
using Xamarin.Forms;
using System.Net.WebSockets;

namespace Voice.ViewsWPF
{
    public partial class LobbyPage : ContentPage
    {


        /// <summary>
        /// Hides the gift and emoji panels so the chat entry is the only open input, then gives it
        /// focus.
        /// </summary>
        private void initChatView()
        {
            LobbyGiftFrameP.IsVisible = false;
            LobbyEmojiView.IsVisible = false;
            ChatEntry.Focus();
        }
        /// <summary>
        /// Locks the send and emoji buttons and starts a one-second timer; time starts at 2, so the
        /// first tick lowers it to 1 and keeps going, and the second tick reaches 0, restores the
        /// controls and returns false to stop the timer, about two seconds in all.
        /// </summary>
        public void DisableChat()
        {
            int time = 2;
            btnChat.IsEnabled = false;
            btnChat.Text = "过于频繁";
            btnEmoji.IsEnabled = false;
            Device.StartTimer(new TimeSpan(0, 0, 1), () =>
            {
                time--;
                if (time <= 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        btnEmoji.IsEnabled = true;
                        ChatEntry.IsEnabled = true;
                        btnChat.IsEnabled = true;
                        btnChat.Text = "发送";
                        ChatEntry.Focus();
                    });
                    return false;
                }

                return true;
            });
        }

        /// <summary>
        /// First of four emoji tab handlers that differ only in which panel they reveal. The sender
        /// must be a StackLayout whose parent is a StackLayout, or a cast yields null and the loop
        /// throws. Every sibling tab is reset to the unselected colour before the sender is
        /// highlighted, so exactly one tab looks selected, and exactly one of the four panels is
        /// left visible.
        /// </summary>
        private void Emoji_Inter(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            foreach (var child in ((sender as Xamarin.Forms.StackLayout).Parent as Xamarin.Forms.StackLayout).Children)
            {
                child.BackgroundColor = Xamarin.Forms.Color.FromHex("#202024");
            }
            (sender as StackLayout).BackgroundColor = Xamarin.Forms.Color.FromHex("#2b2c30");
            emoji_custom_inter.IsVisible = true;
            emoji_apple.IsVisible = false;
            emoji_custom.IsVisible = false;
            emoji_custom_bee.IsVisible = false;
        }

        /// <summary>
        /// Same pattern as Emoji_Inter, leaving only emoji_apple visible.
        /// </summary>
        private void Emoji_Apple(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            foreach (var child in ((sender as Xamarin.Forms.StackLayout).Parent as Xamarin.Forms.StackLayout).Children)
            {
                child.BackgroundColor = Xamarin.Forms.Color.FromHex("#202024");
            }
            (sender as StackLayout).BackgroundColor = Xamarin.Forms.Color.FromHex("#2b2c30");
            emoji_custom_inter.IsVisible = false;
            emoji_apple.IsVisible = true;
            emoji_custom.IsVisible = false;
            emoji_custom_bee.IsVisible = false;
        }

        /// <summary>
        /// Same pattern as Emoji_Inter, leaving only emoji_custom visible.
        /// </summary>
        private void Emoji_Custom(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            foreach (var child in ((sender as  Xamarin.Forms.StackLayout).Parent as Xamarin.Forms.StackLayout).Children)
            {
                child.BackgroundColor = Xamarin.Forms.Color.FromHex("#202024");
            }
            (sender as StackLayout).BackgroundColor = Xamarin.Forms.Color.FromHex("#2b2c30");
            emoji_custom_inter.IsVisible = false;
            emoji_apple.IsVisible = false;
            emoji_custom.IsVisible = true;
            emoji_custom_bee.IsVisible = false;
        }

        /// <summary>
        /// Same pattern as Emoji_Inter, leaving only emoji_custom_bee visible.
        /// </summary>
        private void Emoji_Custom_Bee(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            foreach (var child in ((sender as Xamarin.Forms.StackLayout).Parent as Xamarin.Forms.StackLayout).Children)
            {
                child.BackgroundColor = Xamarin.Forms.Color.FromHex("#202024");
            }
            (sender as StackLayout).BackgroundColor = Xamarin.Forms.Color.FromHex("#2b2c30");
            emoji_custom_inter.IsVisible = false;
            emoji_apple.IsVisible = false;
            emoji_custom.IsVisible = false;
            emoji_custom_bee.IsVisible = true;
        }

        /// <summary>
        /// Restarts the heartbeat ticket, then closes OnMCView.
        /// </summary>
        void TapGestureRecognizer_Tapped_5(System.Object sender, System.EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            OnMCView.IsVisible = false;
        }
        /// <summary>
        /// Closes the gift frame as soon as it loses focus, after restarting the heartbeat ticket.
        /// </summary>
        void LobbyGiftFrame_Unfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            LobbyGiftFrame.IsVisible = false;
        }

        private void ChatEntry_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void btnSendGifsOne_Clicked(object sender, EventArgs e)
        {
          
        }
        public void SetFirstRechargeButton(bool isShow)
        {
         
        }
      
        /// <summary>
        /// Runs for every touch action type, since args.Type is not checked. The sender's parent
        /// must be a FlexLayout whose children are all StackLayouts; any other child makes the cast
        /// null and the assignment throws. Clearing all siblings first leaves a single tinted item.
        /// </summary>
        private void TouchEffect_TouchAction(object sender, Voice.Controls.Touch.TouchActionEventArgs args)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            foreach (var child in ((sender as Xamarin.Forms.StackLayout).Parent as Xamarin.Forms.FlexLayout).Children)
            {
                (child as StackLayout).BackgroundColor = Xamarin.Forms.Color.Transparent;
            }
            (sender as StackLayout).BackgroundColor = Xamarin.Forms.Color.FromHex("#38E7EAF0");
        }


        /// <summary>
        /// Builds a new Command on every read of the property. GiftShowMessage contains no await,
        /// so executing the command queues the gift synchronously.
        /// </summary>
        private System.Windows.Input.ICommand GiftShowMessageCommand
        {
            get
            {
                return new Xamarin.Forms.Command<MessageData>(async (MessageData arg) =>
                {
                    await GiftShowMessage(arg);
                });
            }
        }
        /// <summary>
        /// Routes an incoming gift message. A Message_extra of "showfloat" or "showfloat_only" adds
        /// it to the banner queue. Banners from another room, and every "showfloat_only" message,
        /// stop there. Other messages, including those with no Message_extra, go on to the
        /// full-screen queue.
        /// </summary>
        private async Task GiftShowMessage(MessageData arg)
        {
            if (arg.Message_extra != null)
            {

                if (arg.Message_extra.Equals("showfloat") || arg.Message_extra.Equals("showfloat_only"))
                {

                    // The item is appended before the idle check, so when the queue is idle the
                    // new item is both the head and the one shown. GiftShowFloatFinished later
                    // removes it by the same object.
                    giftShowingFloatArr.Add(arg);
                    if (!isShowingFloat)
                    {
                        GiftSHowMessageFloat(arg);

                    }


                    // Lobby_ID + "" turns the numeric id into a string to compare with Room; a
                    // gift from another room appears only as a banner.
                    if (arg.Room != Lobby_ID + "")
                    {
                        return;
                    }
                    if (arg.Message_extra.Equals("showfloat_only"))
                    {
                        return;
                    }


                }
            }
            // The full-screen path needs a non-empty Content.Extra as its animation source.
            if (arg != null && arg.Content != null && arg.Content.Extra != null && arg.Content.Extra.Length > 0)
            {
                // Drops the message if an entry with the same Extra is already queued or showing.
                // This keeps the URL lookup in GiftShowMessageFinished one-to-one: two entries
                // with equal Extra could not be told apart there.
                if ((arg != null) && (giftShowingArr.Count > 0) && (giftShowingArr.Where(m => m.Content.Extra == arg.Content.Extra).Count() > 0))
                {
                    return;
                }
                // Queued in every case, but shown at once only when idle; otherwise
                // CheckGiftAndContinueShowing reaches it after the earlier items.
                giftShowingArr.Add(arg);
                if (!isShowing)
                {
                    GiftShowMessage2(arg);
                }
            }
        }
        /// <summary>
        /// True while the watchdog timer in ReIniGiftShowingStatus is alive, so repeated calls only
        /// reset the counter instead of stacking timers.
        /// </summary>
        bool isShowingTimerRunning = false;
        /// <summary>
        /// Watchdog for the full-screen queue in case the finish callback never arrives. Every call
        /// resets the counter to 0, but a new timer starts only when isShowing is false and no
        /// timer is running, so one timer keeps running while animations chain. The counter grows
        /// by 2001 per 2-second tick and the check runs before the add, so with no reset it fires
        /// on the 9th tick (8 × 2001 = 16008 &gt; 15000), about 18 seconds in. It then drops the
        /// head item and moves to the next.
        /// </summary>
        async Task ReIniGiftShowingStatus()
        {
            iShowingStatusTime = 0;

            if (isShowing == true || isShowingTimerRunning)
            {
                return;
            }
            isShowingTimerRunning = true;
            Device.StartTimer(new TimeSpan(0, 0, 0, 0, 2000), () =>
            {
                if (iShowingStatusTime > 15000)
                {
                    if (giftShowingArr != null && giftShowingArr.Count > 0)
                    {
                        // Drops the head, which is the item GiftShowMessage2 was showing: either
                        // the head passed by CheckGiftAndContinueShowing or the sole item added
                        // while idle.
                        giftShowingArr.Remove(giftShowingArr.FirstOrDefault());
                    }
                    isShowing = false;
                    isShowingTimerRunning = false;
                    // Both flags are cleared first, so when this leads back to GiftShowMessage2,
                    // its ReIniGiftShowingStatus call can start a fresh watchdog for the next
                    // item.
                    CheckGiftAndContinueShowing();

                    return false;
                }

                iShowingStatusTime = iShowingStatusTime + 2001;
                Console.WriteLine($"------ReIniGiftShowingStatus time:{iShowingStatusTime}---------");

                return true;
            });
        }
        /// <summary>
        /// Shows one full-screen gift in a platform window; callers do not await it, and its body
        /// has no await. While the lobby window is minimized and inactive, the whole queue is
        /// discarded instead of replayed later.
        /// </summary>
        async Task GiftShowMessage2(MessageData arg)
        {


            if (!LobbyPageWindowStateHelper.IsActive && LobbyPageWindowStateHelper.IsMinimized)
            {
                giftShowingArr.Clear();
                isShowing = false;
                return;
            }

            // An item with an empty Content.Content is not shown and isShowing is left as it was.
            if (arg.Content.Content.Length > 0)
            {
                // Called before isShowing is set because ReIniGiftShowingStatus returns early when
                // isShowing is true; in the reverse order a fresh show would get no watchdog
                // unless one were already running.
                ReIniGiftShowingStatus();
                isShowing = true;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Prefers Gift_extra_PC when non-empty, else Extra; the finish and error paths
                    // test both fields, so either choice maps back to the item.
                    string gift_url = arg.Content.Gift_extra_PC.Length > 0 ? arg.Content.Gift_extra_PC : arg.Content.Extra;
                    try
                    {
                        // The source is URL-encoded into the query, and GiftShowMessageFinished
                        // decodes what follows the '='. For example, a source a/b.json becomes
                        // source=a%2Fb.json and decodes back to a/b.json; an '=' inside the source
                        // is encoded as %3D, so it does not break the later split.
                        DependencyService.Get<IWPF>().ShowGiftWindow(Settings.ResUrl + "/gift/json/index.html?source=" + WebUtility.UrlEncode(gift_url), 0, 680, 680, this.Title, 0, 0, 0, "");
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("--------show gift error :" + arg.Content.Extra);

                        // When the window fails to open, the item is found by the same URL test
                        // and removed so the queue is not stuck on it.
                        var tmp = giftShowingArr.Where(m => (m.Content.Extra == gift_url || m.Content.Gift_extra_PC == gift_url)).FirstOrDefault();
                        if (tmp != null)
                        {
                            giftShowingArr.Remove(tmp);
                        }
                        CheckGiftAndContinueShowing();
                    }

                    return;


                });
            }
        }
        /// <summary>
        /// Receives the finished window's URL. Split('=') must give exactly two parts: one raw '='
        /// before the encoded source. Any other '=' in the URL gives more parts, and the callback
        /// is ignored without advancing the queue. The item is matched after decoding, against
        /// either Extra or Gift_extra_PC.
        /// </summary>
        private void GiftShowMessageFinished(string arg)
        {
            if (!string.IsNullOrEmpty(arg) && arg.Contains("/gift/json/index.html?source="))
            {
                string[] arr = arg.Split('=');
                if (arr.Length == 2)
                {
                    var tmp = giftShowingArr.Where(m => (m.Content.Extra == WebUtility.UrlDecode(arr[1]) || m.Content.Gift_extra_PC == WebUtility.UrlDecode(arr[1]))).FirstOrDefault();
                    if (tmp != null)
                    {
                        giftShowingArr.Remove(tmp);
                    }
                    // Runs whether or not an item matched.
                    CheckGiftAndContinueShowing();
                }
            }
        }
        /// <summary>
        /// Shared continuation for the finish callback, the error path and the watchdog: shows the
        /// head, or marks the full-screen queue idle when it is empty.
        /// </summary>
        void CheckGiftAndContinueShowing()
        {
            if (giftShowingArr.Count > 0)
            {
                GiftShowMessage2(giftShowingArr.FirstOrDefault());
            }
            else
            {
                isShowing = false;
            }
        }

        void UserGift_Clicked(System.Object sender, System.EventArgs e)
        {
           
        }

        void Room_Clicked(System.Object sender, System.EventArgs e)
        {
        
        }

        void ToUserGift_Clicked(System.Object sender, System.EventArgs e)
        {
        }
        /// <summary>
        /// Builds the floatgift.html query from the escaped gift text, the Link as icon and a
        /// random background. It passes the MessageData itself to ShowGiftFloatWindow, so
        /// GiftShowFloatFinished gets the same object back and can remove it from the banner queue.
        /// </summary>
        void GiftSHowMessageFloat(MessageData item = null)
        {

            isShowingFloat = true;

            Device.BeginInvokeOnMainThread(() =>
            {
                string user_icon = item.Content.Link;
                // Random.Next excludes its upper bound, so rgd is 1 or 2.
                var rgd = new System.Random().Next(1, 3);
                string bg_img = "https://res.example/voice/image/giftbg" + rgd.ToString() + ".png";
                string gift_msg = item.Content.Content;

                // Null text or icon is escaped as an empty string instead of throwing.
                DependencyService.Get<IWPF>().ShowGiftFloatWindow(Settings.ResUrl + "/gift/json/floatgift.html?gifttext=" + Uri.EscapeDataString(gift_msg ?? "") + "&gift=" + Uri.EscapeDataString(user_icon ?? "") + "&giftbg=" + Uri.EscapeDataString(bg_img), item, 1002, 90, this.Title, 1, 100, 0);

            });

        }
        /// <summary>
        /// arg is the MessageData handed to ShowGiftFloatWindow. After removing it, the new head is
        /// shown, or isShowingFloat is cleared when the queue is empty. A null arg changes nothing.
        /// </summary>
        void GiftShowFloatFinished(object arg)
        {
            if (arg != null)
            {
                MessageData new_item = (MessageData)arg;
                giftShowingFloatArr.Remove(new_item);
                if (giftShowingFloatArr.Count > 0)
                {

                    GiftSHowMessageFloat(giftShowingFloatArr.FirstOrDefault());

                    return;
                }
                isShowingFloat = false;
            }
        }
         
        /// <summary>
        /// Opens the room of a clicked banner. Clicks that Helper.IsFastClick(400) flags are
        /// ignored. Room goes through Int32.Parse, so a non-numeric value throws. Rooms at or below
        /// 0, and the room already held in HasLobbyRoom, are ignored. The rest take one of three
        /// paths: a confirm dialog, closing this lobby first, or opening directly.
        /// </summary>
        void GiftShowFloatClick(object arg)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            if (arg != null)
            {
                MessageData Item = (MessageData)arg;
                if (Int32.Parse(Item.Room) <= 0)
                {
                    return;
                }
                if (Settings.HasLobbyRoom > 0 && Settings.HasLobbyRoom == Int32.Parse(Item.Room))
                {
                    return;
                }

                // Asks first when HasLobbyRoomQueue is set and a different room is held; the room
                // opens only if the user answers yes.
                if (Settings.HasLobbyRoomQueue && Settings.HasLobbyRoom > 0 && Settings.HasLobbyRoom != Int32.Parse(Item.Room))
                {
                    AlertPopPage page1 = new AlertPopPage("MSG_CONFIRM", "", "你当前正在麦上/队列中，是否进入" + Item.Room_name + "的房间");
                    // On a yes answer it runs the same close-then-open or direct-open sequence as
                    // below; any exception there is swallowed.
                    page1.Result += async (object sender1, bool answer) =>
                    {
                        if (answer)
                        {
                            try
                            {
                                if (Settings.HasLobbyRoomName.Length > 0)
                                {
                                    DependencyService.Get<IWPF>().Close(this.Title, this, true, true);
                                    // The new lobby opens only after a 500 ms delay. The
                                    // continuation may run off the UI thread, so the window work
                                    // is posted back to the main thread.
                                    Task.Delay(TimeSpan.FromMilliseconds(500)).ContinueWith(t =>
                                    {
                                        Device.BeginInvokeOnMainThread(async () =>
                                        {
                                            LobbysDataItem new_lobby = new LobbysDataItem();
                                            new_lobby.lobby_id = Int32.Parse(Item.Room);
                                            new_lobby.lobby_name = Item.Room_name;

                                            DependencyService.Get<IWPF>().SetWindowTitle("聊天室-" + new_lobby.lobby_name, true);

                                            // These shared window flags are set just before each
                                            // OpenWindows call in this method.
                                            WindowsParameter.IsWinLeft = true;
                                            WindowsParameter.WinFlags = WinFlagsEnum.LobbyPage;

                                            DependencyService.Get<IWPF>().OpenWindows(new LobbyPage(new_lobby), 1002, 682, 0, 1, 0, -1, -1, false, "-1", true, false, false);
                                        });

                                    });
                                }
                                else
                                {
                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        LobbysDataItem new_lobby = new LobbysDataItem();
                                        new_lobby.lobby_id = Int32.Parse(Item.Room);
                                        new_lobby.lobby_name = Item.Room_name;

                                        DependencyService.Get<IWPF>().SetWindowTitle("聊天室-" + new_lobby.lobby_name, true);

                                        WindowsParameter.IsWinLeft = true;
                                        WindowsParameter.WinFlags = WinFlagsEnum.LobbyPage;
                                        DependencyService.Get<IWPF>().OpenWindows(new LobbyPage(new_lobby), 1002, 682, 0, 1, 0, -1, -1, false, "-1", true, false, false);

                                    });
                                }
                            }
                            catch
                            {

                            }
                        }
                    };
                    // The modal is pushed without awaiting, and the method returns so the branches
                    // below do not also open the room.
                    Navigation.PushModalAsync(page1);
                    return;
                }
                // A non-empty HasLobbyRoomName means a lobby is open, so this window is closed
                // before the delayed open.
                if (Settings.HasLobbyRoomName.Length > 0)
                {
                    DependencyService.Get<IWPF>().Close(this.Title, this, true, true);
                    Task.Delay(TimeSpan.FromMilliseconds(500)).ContinueWith(t =>
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            LobbysDataItem new_lobby = new LobbysDataItem();
                            new_lobby.lobby_id = Int32.Parse(Item.Room);
                            new_lobby.lobby_name = Item.Room_name;

                            DependencyService.Get<IWPF>().SetWindowTitle("聊天室-" + new_lobby.lobby_name, true);

                            WindowsParameter.IsWinLeft = true;
                            WindowsParameter.WinFlags = WinFlagsEnum.LobbyPage;

                            DependencyService.Get<IWPF>().OpenWindows(new LobbyPage(new_lobby), 1002, 682, 0, 1, 0, -1, -1, false, "-1", true, false, false);
                        });

                    });
                    return;
                }
                // No lobby is held, so the new one opens at once on the main thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    LobbysDataItem new_lobby = new LobbysDataItem();
                    new_lobby.lobby_id = Int32.Parse(Item.Room);
                    new_lobby.lobby_name = Item.Room_name;

                    DependencyService.Get<IWPF>().SetWindowTitle("聊天室-" + new_lobby.lobby_name, true);

                    WindowsParameter.IsWinLeft = true;
                    WindowsParameter.WinFlags = WinFlagsEnum.LobbyPage;
                    DependencyService.Get<IWPF>().OpenWindows(new LobbyPage(new_lobby), 1002, 682, 0, 1, 0, -1, -1, false, "-1", true, false, false);

                });

            }
        }

        /// <summary>
        /// Same pattern as GiftShowMessageCommand, wrapping the entry message handler.
        /// </summary>
        private System.Windows.Input.ICommand EnterShowMessageCommand
        {
            get
            {
                return new Xamarin.Forms.Command<MessageData>(async (MessageData arg) =>
                {
                    await EnterShowAnimationEffectMessage(arg);
                });
            }
        }
        /// <summary>
        /// Feeds one entry message into two queues: the in-page frame queue gets the original item,
        /// and the effect-window queue gets a copy. The frame animation is queued even when there
        /// is no effect.
        /// </summary>
        private async Task EnterShowAnimationEffectMessage(MessageData arg)
        {
            if (arg != null && arg.Content != null)
            {
                //EnterAnimation
                enterAnimationArr.Add(arg);
                if (!isEnterShowing)
                {
                    EnterSHowAnimation(arg);
                }
                // The copy lets the frame item keep its .png path while the effect item uses the
                // .json path, which EffectShowWindowFinished later matches on.
                MessageData newItem = new MessageData();
                newItem.Copy(arg);
                newItem.Enter_frame = newItem.Enter_frame.Replace(".png", ".json");
                //EnterEffect
                if (string.IsNullOrEmpty(newItem.Enter_frame))
                {
                    // An empty Enter_frame means no effect window; only the frame animation queued
                    // above runs.
                    return;
                }
                enterEffectArr.Add(newItem);
                if (!isEffectShowing)
                {
                    EnterShowEffect(newItem);
                }
            }
        }
        /// <summary>
        /// The flag is set before posting to the main thread, so a second entry arriving in between
        /// is queued instead of starting a parallel animation.
        /// </summary>
        void EnterSHowAnimation(MessageData item = null)
        {

            isEnterShowing = true;

            Device.BeginInvokeOnMainThread(() =>
            {
                showEnterFrameFloat(item);

            });

        }
        /// <summary>
        /// Adds an EnterFrameViewCell to layoutEnterFrame, then a one-shot 3-second timer removes
        /// the item, clears the layout and shows the next item. Each entry gets 3 seconds, so three
        /// queued entries play in about 9 seconds.
        /// </summary>
        async void showEnterFrameFloat(MessageData item)
        {

            if (null != item)
            {
                EnterFrameViewCell ViewCell = new EnterFrameViewCell(item);
                layoutEnterFrame.Children.Add(ViewCell);

                Device.StartTimer(new TimeSpan(0, 0, 0, 0, 3000), () =>
                {

                    enterAnimationArr.Remove(item);
                    // Clear empties all of layoutEnterFrame, not just this cell, so only one entry
                    // frame is ever on screen.
                    layoutEnterFrame.Children.Clear();

                    if (enterAnimationArr.Count > 0)
                    {
                        EnterSHowAnimation(enterAnimationArr.FirstOrDefault());

                    }
                    else
                    {
                        isEnterShowing = false;
                    }

                    return false;
                });
            }

        }
        private async void OnTranslate(object sender, EventArgs e)
        {
        }
        void Dashagn_Click(System.Object sender, System.EventArgs e)
        {
           
        }

        /// <summary>
        /// Opens the effect window with the URL-encoded .json path. Data with an empty Enter_frame
        /// does nothing and leaves isEffectShowing unchanged.
        /// </summary>
        void EnterShowEffect(MessageData data)
        {
            if (data != null && !string.IsNullOrEmpty(data.Enter_frame))
            {
                isEffectShowing = true;
                string effectJson = data.Enter_frame;
                Device.BeginInvokeOnMainThread(() =>
                {
                    DependencyService.Get<IWPF>().ShowEnterEffectWindow(Settings.ResUrl + "/gift/json/entereffect.html?source=" + WebUtility.UrlEncode(effectJson), 0, 680, 680, this.Title, 0, 0, 0, "_EFFECT");

                });
            }
        }

        /// <summary>
        /// Uses the same two-part '=' split as GiftShowMessageFinished and matches the decoded
        /// source against Enter_frame. It contains no await, so it runs synchronously. A matched or
        /// unmatched callback both advance to the head or clear isEffectShowing.
        /// </summary>
        async Task EffectShowWindowFinished(string arg)
        {
            if (!string.IsNullOrEmpty(arg) && arg.Contains("/gift/json/entereffect.html?source="))
            {
                string[] arr = arg.Split('=');
                if (arr.Length == 2)
                {
                    var tmp = enterEffectArr.Where(m => (m.Enter_frame == WebUtility.UrlDecode(arr[1]))).FirstOrDefault();
                    if (tmp != null)
                    {
                        enterEffectArr.Remove(tmp);
                    }
                    if (enterEffectArr.Count > 0)
                    {
                        EnterShowEffect(enterEffectArr.FirstOrDefault());
                    }
                    else
                    {
                        isEffectShowing = false;
                    }
                }
            }
        }

        /// <summary>
        /// Posts to the main thread, so it can be called from non-UI threads.
        /// </summary>
        public void ShowGiftBubbleLayout(bool isSHowing)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                layoutgiftsBubbleFrame.IsVisible = isSHowing;
            });
        }

        private void PanGestureRecognizer_PanUpdated(object sender, PanUpdatedEventArgs e)
        {
         
        }
        public bool isBool = false;
        /// <summary>
        /// Keeps the last press state in tType across events: Pressed sets it, and Exited or
        /// Cancelled reset it. While it is Pressed, each Moved event lowers the BoxView's layout Y
        /// by 0.01, so ten moves lower Y by 0.1.
        /// </summary>
        private void TouchEf(object sender, Voice.Controls.Touch.TouchActionEventArgs args)
        {


            if (args.Type == Voice.Controls.Touch.TouchActionType.Pressed)
            {
                tType = Voice.Controls.Touch.TouchActionType.Pressed;
            }

            if (args.Type == Voice.Controls.Touch.TouchActionType.Exited || args.Type == Voice.Controls.Touch.TouchActionType.Cancelled)
            {
                tType = Voice.Controls.Touch.TouchActionType.Cancelled;
            }

            if (args.Type == Voice.Controls.Touch.TouchActionType.Moved)
            {
                if (tType == Voice.Controls.Touch.TouchActionType.Pressed)
                {
                    var winLocation = AbsoluteLayout.GetLayoutBounds(sender as BoxView);
                    winLocation.Y -= 0.01;
                    AbsoluteLayout.SetLayoutBounds(sender as BoxView, winLocation);
                }

            }

        }

        /// <summary>
        /// Toggles the lyvoice popup and hides lbvoice in both cases, so at most one volume popup
        /// is open. Opening loads the stored mute volume into the view model first.
        /// AudioMuteCommand runs on every tap, whether the popup opens or closes.
        /// </summary>
        private void AudioMuteButton_Tapped(object sender, EventArgs e)
        {
            if (lyvoice.IsVisible)
            {
                lyvoice.IsVisible = false;
                lbvoice.IsVisible = false;
            }
            else
            {
                lbvoice.IsVisible = false;
                lyvoice.IsVisible = true;
                viewModel.AppAudioMuteVolumn = Settings.AppAgoraAudioMuteVolumn;
            }

            viewModel.AudioMuteCommand.Execute(null);
        }
        /// <summary>
        /// Mirror of AudioMuteButton_Tapped for lbvoice and the speaker volume; SpeakerCommand runs
        /// on every tap.
        /// </summary>
        private void SpeakerButton_Tapped(object sender, EventArgs e)
        {
            if (lbvoice.IsVisible)
            {
                lyvoice.IsVisible = false;
                lbvoice.IsVisible = false;
            }
            else
            {
                lyvoice.IsVisible = false;
                lbvoice.IsVisible = true;
                viewModel.AppSpeakerVolumn = Settings.AppAgoraSpeakerVolumn;
            }

            viewModel.SpeakerCommand.Execute(null);
        }

        /// <summary>
        /// Executes with a null parameter; the new value in e is not passed on.
        /// </summary>
        private void speakerSlider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            viewModel.SpeakerChangeVolumnCommand.Execute(null);
        }

        /// <summary>
        /// Same as speakerSlider_ValueChanged, for the audio mute volume command.
        /// </summary>
        private void audioMuteSlider_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            viewModel.AudioMuteChangeVolumnCommand.Execute(null);
        }

        private void TapGestureRecognizer_Tapped_6(object sender, EventArgs e)
        {
            lbvoice.IsVisible = false;
        }

        private void TapGestureRecognizer_Tapped_7(object sender, EventArgs e)
        {
            lyvoice.IsVisible = false;
        }

        /// <summary>
        /// Hovering the speaker control opens lbvoice and sets isV, but only when it was closed.
        /// </summary>
        private void TouchEffect_TouchAction_1(object sender, Voice.Controls.Touch.TouchActionEventArgs args)
        {
            if (args.Type == Voice.Controls.Touch.TouchActionType.Entered)
            {
                if (!lbvoice.IsVisible)
                {
                    lbvoice.IsVisible = true;
                    isV = true;
                }

            }
        }

        /// <summary>
        /// Of the three cases, only Exited changes state, closing lbvoice when the pointer leaves.
        /// </summary>
        private void TouchEffect_TouchAction_2(object sender, Voice.Controls.Touch.TouchActionEventArgs args)
        {
            if (args.Type == Voice.Controls.Touch.TouchActionType.Entered && lbvoice.IsVisible)
            {
                lbvoice.IsVisible = true;
            }
            if (args.Type == Voice.Controls.Touch.TouchActionType.Pressed && lbvoice.IsVisible)
            {
                lbvoice.IsVisible = true;
            }
            if (args.Type == Voice.Controls.Touch.TouchActionType.Exited && lbvoice.IsVisible)
            {
                lbvoice.IsVisible = false;
            }
        }

        /// <summary>
        /// Hover counterpart for lyvoice; unlike the speaker handler it does not set isV.
        /// </summary>
        private void TouchEffect_TouchAction_3(object sender, Voice.Controls.Touch.TouchActionEventArgs args)
        {
            if (args.Type == Voice.Controls.Touch.TouchActionType.Entered)
            {
                if (!lyvoice.IsVisible)
                {
                    lyvoice.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Mirror of TouchEffect_TouchAction_2 for lyvoice; only Exited changes state.
        /// </summary>
        private void TouchEffect_TouchAction_4(object sender, Voice.Controls.Touch.TouchActionEventArgs args)
        {
            if (args.Type == Voice.Controls.Touch.TouchActionType.Entered && lyvoice.IsVisible)
            {
                lyvoice.IsVisible = true;
            }
            if (args.Type == Voice.Controls.Touch.TouchActionType.Pressed && lyvoice.IsVisible)
            {
                lyvoice.IsVisible = true;
            }
            if (args.Type == Voice.Controls.Touch.TouchActionType.Exited&& lyvoice.IsVisible)
            {
                lyvoice.IsVisible = false;
            }
        }

        /// <summary>
        /// Pushes the heartbeat alert without awaiting it.
        /// </summary>
        public void HeartBeatShowAlertMessage(AlertPopPage page)
        {
            Navigation.PushModalAsync(page);
        }
        /// <summary>
        /// Pops whichever modal is on top, without awaiting, so it closes the heartbeat alert only
        /// when that alert is the top modal.
        /// </summary>
        public void HeartBeatCloseAlertMessage()
        {
            Navigation.PopModalAsync();
        }

        private void PK_Tapped(object sender, EventArgs e)
        {
            // Opens the PK list page in its own 422-wide window, using the same OpenWindows call
            // shape as the lobby windows.
            DependencyService.Get<IWPF>().OpenWindows(new LobbyPKListPage(), 422, 682, 0, 3, 0, -1, -1,false,"-1",true, false, false);
        }
    }
}
