/*
 * Handles the taps and clicks on a voice lobby page: seat mute control, going on and off the mic,
 * the chat box, emoji, gifts, the queue window, notices and leaving or closing the room. Almost
 * every handler first drops repeat taps through Helper.IsFastClick(400) and restarts the
 * LobbyHeartBeatHelper ticket, then either changes the view directly or runs a command on the
 * shared viewModel. Visual state doubles as page state: control.Text says whether mic-control mode
 * is on, a seat's TabIndex holds the seated user id (above 1000 means a real user), and
 * labQueue.TabIndex marks whether the queue window is open. Leaving goes through leaveHome, which
 * clears the persisted room settings, sends the leave command and stops the heartbeat timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using Xamarin.Forms;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Voice.Services;
using Rg.Plugins.Popup.Pages;
using Acr.UserDialogs;
using Voice.ViewModels;
using Voice.Helpers;
using Voice.Models;
using Xamarin.Forms.Xaml;
using System.Threading;

namespace Voice.ViewsWPF
{
    public partial class LobbyPage : ContentPage
    {
        /// <summary>
        /// 控麦启动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Returns at once when Helper.IsFastClick(400) reports a repeat tap, so one tap never
            // runs the handler twice.
            if (Helper.IsFastClick(400)) return;

            // Each user action restarts the heartbeat ticket; most handlers below do the same.
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();

            // Mute toggling only happens in control mode (button text "控麦中") and only on a seat
            // whose TabIndex, the seated user id, is above 1000. For example, TabIndex 1005 in
            // control mode toggles mute, while TabIndex 3 falls through to the tap-parameter logic
            // below.
            if (control.Text == "控麦中" && ((StackLayout)sender).TabIndex > 1000)
            {
                int MuteType = 1;
                // The first child of the Grid at Children[1] is the mute icon, and its visibility
                // is the seat's mute state. If it is visible the seat is unmuted: opacity goes
                // back to 1, the icon is hidden and MuteType becomes 0. Otherwise the seat is
                // dimmed to 0.4, the icon is shown and MuteType is 1.
                if (((FFImageLoading.Forms.CachedImage)((Grid)((StackLayout)sender).Children[1]).Children[0]).IsVisible)
                {
                    ((StackLayout)sender).Opacity = 1;
                    ((FFImageLoading.Forms.CachedImage)((Grid)((StackLayout)sender).Children[1]).Children[0]).IsVisible = false;
                    MuteType = 0;
                }
                else
                {
                    ((StackLayout)sender).Opacity = 0.4;
                    ((FFImageLoading.Forms.CachedImage)((Grid)((StackLayout)sender).Children[1]).Children[0]).IsVisible = true;
                    MuteType = 1;
                }
                // The payload carries the seat user id, user_type 2 for these seats (the boss seat
                // handler sends 1) and the new MuteType.
                Dictionary<string, int> keyValuePairs = new Dictionary<string, int>();
                keyValuePairs.Add("user_id", ((StackLayout)sender).TabIndex);
                keyValuePairs.Add("user_type", 2);
                keyValuePairs.Add("MuteType", MuteType);
                viewModel.setAudioMuteCommand.Execute(keyValuePairs);
                return;
            }

            // A null parameter, or one that parses to 1000 or less, means the seat is empty.
            // int.Parse throws if the parameter is not numeric.
            var parameter = ((TappedEventArgs)e).Parameter;
            if (parameter == null || (parameter != null && int.Parse(parameter.ToString()) <= 1000))
            {
                // Only a viewModel.User_Type of 0 opens the go-on-mic popup; any other type does
                // nothing on an empty seat.
                if (viewModel.User_Type == 0)
                {
                    Play_Tapped(sender, e);
                }
            }
            else
            {
                // An occupied seat opens the user card popup for the parsed user id.
                PopupNavigation.Instance.PushAsync(new CardPopPage(int.Parse(parameter.ToString()), viewModel), true);
            }
        }

        /// <summary>
        /// 锁屏禁言
        /// </summary>
        private void Nobtn_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) return;

            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // The button text is the state: "锁屏禁言" switches to "禁言中" and sends 0 to
            // setChatEnableCommand; any other text restores the original text and colour,
            // re-enables ChatEntry and sends 1.
            if (Nobtn.Text.Equals("锁屏禁言"))
            {
                Nobtn.BackgroundColor = Color.FromHex("22134b");
                Nobtn.Text = "禁言中";
                viewModel.setChatEnableCommand.Execute(0);
            }
            else
            {
                Nobtn.BackgroundColor = Color.FromHex("FFC582");
                Nobtn.Text = "锁屏禁言";
                ChatEntry.IsEnabled = true;
                viewModel.setChatEnableCommand.Execute(1);
            }
        }

        async void MoreClicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) return;
            TranslateExtension i18l = new TranslateExtension();
            string action;
            // The current user counts as host when CsInfo and UserData are both set and their user
            // ids match; only then does the sheet also offer "下麦" and "公告".
            if (viewModel.CsInfo != null && viewModel.UserData != null && viewModel.CsInfo.user_id == viewModel.UserData.user_id)
            {
                action = await DisplayActionSheet(
                    i18l.GetValue("More"),
                    i18l.GetValue("Cancle"), null,
                    new string[]{"下麦", "公告", i18l.GetValue("Share"), i18l.GetValue("LeaveRoom"),
                    i18l.GetValue("ReportRoom")});

                // Stepping down sends outlobbyCommand with is_kick 0, puts the control button back
                // to its "控麦" text and colour, and clears the dimming on the boss seat and on
                // every seat in play.
                if (action == "下麦")
                {
                    Dictionary<string, int> keyValuePairs = new Dictionary<string, int>();
                    keyValuePairs.Add("user_id", viewModel.UserData.user_id);
                    keyValuePairs.Add("is_kick", 0);
                    viewModel.outlobbyCommand.Execute(keyValuePairs);
                    control.Text = "控麦";
                    control.BackgroundColor = Color.FromHex("36c67d");
                    boss.Opacity = 1;
                    ((StackLayout)boss.Children[0]).Opacity = 1;

                    foreach (StackLayout item in play.Children)
                    {
                        item.Opacity = 1;
                    }
                }

                if (action == "公告")
                {
                    // Opens the notice popup for this lobby, sharing the page's BindingContext.
                    await this.Navigation.PushModalAsync(new MCPopPage(MCPopPage.LobbyPopType.NOTICE, viewModel.Lobby.lobby_id, this.BindingContext));
                }
            }
            else
            {
                action = await DisplayActionSheet(
                    i18l.GetValue("More"),
                    i18l.GetValue("Cancle"), null,
                    new string[]{i18l.GetValue("Share"), i18l.GetValue("LeaveRoom"),
                    i18l.GetValue("ReportRoom")});
            }

            // LeaveRoom is matched against the localized text, so the comparison uses the same
            // i18l lookup as the sheet. This branch runs for both the host and the other sheet.
            if (action == i18l.GetValue("LeaveRoom"))
            {
                if (viewModel.CsInfo != null && viewModel.UserData != null && viewModel.CsInfo.user_id == viewModel.UserData.user_id)
                {
                    // A host leaving is told the room will close and must confirm; cancelling
                    // leaves everything as it was.
                    bool comfirm = await DisplayAlert("", "您是本房间主持人,您确定要关闭房间吗?", "确定", "取消");

                    if (comfirm)
                    {
                        // Room state is reset through leaveHome before the page is popped, in both
                        // the host and the non-host path.
                        leaveHome();
                        await Navigation.PopAsync();
                    }
                }
                else
                {
                    leaveHome();
                    await Navigation.PopAsync();
                }
            }
        }
        /// <summary>
        /// 离开房间 重置
        /// </summary>
        public void leaveHome()
        {
            // The reconnection message is unsubscribed first, so reconnect status no longer
            // reaches this page after leaving.
            MessagingCenter.Unsubscribe<MessageService, int>(this, "RECONNECTION_STATUS_HOME");

            // Any exception in the steps below is caught and ignored, and the steps after the one
            // that failed are skipped.
            try
            {
                // Clears the persisted room flags, name, mic mute and queue state so the app no
                // longer records the user as being in a room.
                Settings.HasSystemRoom = 0;
                Settings.HasEnjoyRoom = 0;
                Settings.HasLobbyRoom = 0;
                Settings.HasLobbyRoomName = "";
                Settings.IsMicMute = false;
                Settings.HasLobbyRoomQueue = false;
                Dictionary<string, int> keyValuePairs = new Dictionary<string, int>();
                keyValuePairs.Add("user_id", viewModel.UserData.user_id);
                keyValuePairs.Add("is_kick", 0);
                // The leave command is sent before the heartbeat timer is closed.
                viewModel.leaveLobbyCommand.Execute(keyValuePairs);
                LobbyHeartBeatHelper.Instant().HeartBeatTimerClose();

                // Empties the pending gift and entrance animation lists so none of them play after
                // leaving.
                giftShowingFloatArr.Clear();
                enterAnimationArr.Clear();
                enterEffectArr.Clear();
                giftShowingArr.Clear();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 其他地方登录被踢出房间
        /// </summary>
        public void Kicked()
        {
            // Shows the removal notice as a modal on the application's main page, then resets the
            // room through leaveHome and closes this page's window by its Title.
            AlertPopPage AlertPage = new AlertPopPage("MessageBox_OK", "", "您已被移除该房间了");
            Application.Current.MainPage.Navigation.PushModalAsync(AlertPage);
            leaveHome();
            DependencyService.Get<IWPF>().Close(this.Title, this, true,false);
        }

        public void TopBarBack(object sender, EventArgs e)
        {
            // Only pops the page; it does not call leaveHome.
            this.Navigation.PopAsync();
        }

        public async void ToLogin()
        {

        }

        /// <summary>
        /// //消息滚动到底部
        /// </summary>
        public void ScrollTo()
        {
            // At most three delayed scrolls are pending at once; the counter drops once each has
            // run, whether the list was empty or the scroll threw.
            if (iScrollCount > 2) return;
            iScrollCount += 1;

            // Waits 150 ms and then runs on the main thread, because it changes ChatMessages and
            // scrolls MessagesListView.
            Task.Delay(150).ContinueWith(t =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (viewModel.ChatMessages != null && viewModel.ChatMessages.Count > 0)
                    {
                        try
                        {
                            lock (objScrollToLock)
                            {
                                // Keeps the list bounded: once there are more than 100 messages,
                                // the oldest are removed until 70 remain. For example, 130
                                // messages gives iCount 60, and after 60 removals from the front
                                // 70 are left.
                                if (viewModel.ChatMessages.Count > 100)
                                {
                                    int iCount = viewModel.ChatMessages.Count - 70;
                                    for (int i = 0; i < iCount; i++)
                                    {
                                        viewModel.ChatMessages.RemoveAt(0);
                                    }
                                }
                                var lastItem = viewModel.ChatMessages.LastOrDefault();
                                if (lastItem != null)
                                {
                                    // Scrolls to the newest message with no animation.
                                    MessagesListView.ScrollTo(lastItem, ScrollToPosition.End, false);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed trim or scroll is only written to the console.
                            System.Console.WriteLine("-----------ScrollTo ex:" + ex.Message.ToString() + "---------------------");
                        }
                    }
                    iScrollCount -= 1;
                    Thread.Sleep(3);
                });
            });
        }
        /// <summary>
        /// 取消排麦包括RES_8016
        /// </summary>
        /// <param name="type"></param>
        public void CloseQueue(int type)
        {
            // Runs on the main thread. It empties both queue lists, closes the window titled "队列"
            // and resets labQueue.TabIndex to 0, so the next QueueClicked opens the queue window
            // again.
            Device.BeginInvokeOnMainThread(() =>
            {
                viewModel.Waits.Clear();
                viewModel.LobbyBossQueueNoSeat.Clear();
                DependencyService.Get<IWPF>().Close("队列", null, true,true);
                labQueue.TabIndex = 0;
            });
        }
        /// <summary>
        /// 刷新MSG_397
        /// </summary>
        public void EndRefreshing()
        {
            // Marshals EndRefresh to the main thread so it can be called from off the UI thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                MessagesListView.EndRefresh();
            });
        }
        /// <summary>
        /// 不能刷新MSG_399
        /// </summary>
        public void EndRefreshed()
        {
            // After this, MessagesListView_Refreshing stops loading and ends each pull-to-refresh
            // at once.
            CanRefreshing = false;
        }
        /// <summary>
        /// 只有房主有权限
        /// </summary>
        private void TapGestureRecognizer_CS(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) return;

            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // When the host seat is taken (cs.user_id above 0), a tap can only open the user card,
            // for a parameter above 1000, and it always returns here.
            if (viewModel.Lobby.cs.user_id > 0)
            {
                var parameter = ((TappedEventArgs)e).Parameter;
                if (parameter == null || (parameter != null && int.Parse(parameter.ToString()) <= 1000))
                {
                }
                else
                {
                    PopupNavigation.Instance.PushAsync(new CardPopPage(int.Parse(parameter.ToString()), viewModel), true);
                }
                
                return;
            }

            // lobby_owner is a comma-terminated id list matched by substring, so "12,34," contains
            // "34,". Only a matching user gets the host go-on-mic popup.
            if (viewModel.Lobby.lobby_owner.Contains(viewModel.UserData.user_id + ","))
            {
                Navigation.PushModalAsync(new MCPopPage(MCPopPage.LobbyPopType.CSUPMIC, viewModel.Lobby.lobby_id, this.BindingContext));
            }
        }
        
        private void MessagesListView_Refreshing(object sender, EventArgs e)
        {
            // Loads older messages while refreshing is still allowed; otherwise it ends the
            // refresh indicator right away.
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
        /// 控麦启动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TapGestureRecognizer_Tapped_Boss(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) return;

            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();

            // Same mute toggle as the seat handler, but it dims or restores the whole boss
            // container and its first child, and it sends user_type 1.
            if (control.Text == "控麦中" && ((StackLayout)sender).TabIndex > 1000)
            {
                int MuteType = 1;
                if (((FFImageLoading.Forms.CachedImage)((Grid)((StackLayout)sender).Children[1]).Children[0]).IsVisible)
                {
                    boss.Opacity = 1;
                    ((StackLayout)boss.Children[0]).Opacity = 1;
                    ((FFImageLoading.Forms.CachedImage)((Grid)((StackLayout)sender).Children[1]).Children[0]).IsVisible = false;
                    MuteType = 0;
                }
                else
                {
                    boss.Opacity = 0.4;
                    ((StackLayout)boss.Children[0]).Opacity = 0.4;
                    ((FFImageLoading.Forms.CachedImage)((Grid)((StackLayout)sender).Children[1]).Children[0]).IsVisible = true;
                    MuteType = 1;
                }
                Dictionary<string, int> keyValuePairs = new Dictionary<string, int>();
                keyValuePairs.Add("user_id", ((StackLayout)sender).TabIndex);
                keyValuePairs.Add("user_type", 1);
                keyValuePairs.Add("MuteType", MuteType);
                viewModel.setAudioMuteCommand.Execute(keyValuePairs);
                return;
            }

            var parameter = ((TappedEventArgs)e).Parameter;
            if (parameter == null || (parameter != null && int.Parse(parameter.ToString()) <= 1000))
            {
                if (viewModel.User_Type ==0)
                {
                    // An empty boss seat opens the go-on-mic popup through Boss_Tapped, again only
                    // when User_Type is 0.
                    Boss_Tapped(sender, e);
                }
            }
            else
            {
                PopupNavigation.Instance.PushAsync(new CardPopPage(int.Parse(parameter.ToString()), viewModel), true);
            }
        }
        
        private void play_BindingContextChanged(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) return;

            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // In control mode every seat in play is set to opacity 0.4 and the handler returns.
            // Otherwise the tap parameter is passed to viewModel.OnUserTabpped. Both paths cast e
            // to TappedEventArgs.
            if (control.Text == "控麦中")
            {
                foreach (StackLayout item in play.Children)
                {
                    if (item.TabIndex < 1000 || ((FFImageLoading.Forms.CachedImage)((Grid)((AbsoluteLayout)item.Children[0]).Children[1]).Children[0]).IsVisible)
                    {
                        item.Opacity = 0.4;
                    }
                    else
                    {
                        item.Opacity = 0.4;
                    }
                }
                return;
            }

            var parameter = ((TappedEventArgs)e).Parameter;
            viewModel.OnUserTabpped(parameter);
        }
        /// <summary>
        /// 送出礼物
        /// </summary>
        private void sendGift()
        {
            // Does nothing when Selected is null or empty. Recipient ids are joined with commas,
            // so Selected [5, 9] becomes "5,9".
            if (Selected != null && Selected.Count > 0)
            {
                string toUsers = String.Join(",", Selected);
                Dictionary<string, string> cmd = new Dictionary<string, string>();
                cmd.Add("to_users", toUsers);
                cmd.Add("product_id", "49");
                cmd.Add("product_count", "1");
                cmd.Add("room_id", viewModel.Lobby.lobby_id.ToString());
                cmd.Add("send_type", "2");
                cmd.Add("send_user_type", "2");
                // The gift is sent through a new LobbyGiftsPopViewModel instance instead of the
                // page's viewModel, with a fixed product, count of 1 and this lobby's id.
                new LobbyGiftsPopViewModel().SendGiftsCommand.Execute(cmd);
            }
        }

        /// <summary>
        /// 送出所有人
        /// </summary>
        private void OneGifs_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) return;

            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();

            // Selected is rebuilt on every tap from everyone seated except the current user, and
            // then the host if one is set and is not the current user.
            Selected.Clear();

            

            foreach (SeatLobby item in viewModel.Orders)
            {
                if (item.user.user_id != viewModel.UserData.user_id)
                {
                    Selected.Add(item.user.user_id);
                }
            }
            if (viewModel.CsInfo != null && viewModel.CsInfo.user_id > 0 && viewModel.CsInfo.user_id != viewModel.UserData.user_id)
            {
                Selected.Add(viewModel.CsInfo.user_id);
            }
            // When no one is left, it shows an alert and sends nothing.
            if (Selected.Count == 0)
            {
                this.Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "没有可以赠送的人"));
                return;
            }

            // With Settings.IsAkeygifts set the gift goes out at once. Otherwise a confirmation
            // popup is shown, and only a true Result sends it.
            if (Settings.IsAkeygifts)
            {
                sendGift();
            }
            else
            {
                AlertPopPage AlertPage = new AlertPopPage("Akeygifts_OK", "", "给座位上所有人赠送礼物");
                AlertPage.Result += (object sender1, bool answer) =>
                {
                    if (answer)
                    {
                        sendGift();
                    }
                };
                this.Navigation.PushModalAsync(AlertPage);
            }
        }
        /// <summary>
        /// 队列查看
        /// </summary>
        private void QueueClicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) return;
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            
            // The queue page is created once and reused for every later open and close.
            if (LobbyQueueWPFPages == null)
                LobbyQueueWPFPages = new LobbyQueueWPFPage(viewModel, -1);
               

            // labQueue.TabIndex tracks the window: 0 means closed, so it opens a 342 by 682 window
            // and sets 1; any other value closes the window and resets it to 0.
            if (labQueue.TabIndex == 0)
            {
                labQueue.TabIndex = 1;
                // The window placement parameters are set before OpenWindows is called.
                WindowsParameter.IsWinLeft = false;
                WindowsParameter.WinFlags = WinFlagsEnum.LobbyPage;
                DependencyService.Get<IWPF>().OpenWindows(LobbyQueueWPFPages, 342, 682, 0, 3, 0, -1, -1, false, "-1", true, false, false);
            }
            else
            {
                DependencyService.Get<IWPF>().Close(LobbyQueueWPFPages.Title,  LobbyQueueWPFPages, false,false);
                labQueue.TabIndex = 0;
            }
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            // Toggles the gift frame; hiding it also calls ClosePop with an empty string.
            if (LobbyGiftFrameP.IsVisible)
            {
                DependencyService.Get<IWPF>().ClosePop("");
                LobbyGiftFrameP.IsVisible = false;
            }
            else
            {
                LobbyGiftFrameP.IsVisible = true;
            }
        }

        private void BtnCharge_Clicked(object sender, EventArgs e)
        {
        }
        private void MC_Cliked(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // Shows or hides the mic options view.
            if (OnMCView.IsVisible)
            {
                OnMCView.IsVisible = false;
            }
            else
            {
                OnMCView.IsVisible = true;
            }
        }

        private void TapGestureRecognizer_Tapped_LobbyGiftFrame(object sender, EventArgs e)
        {
            DependencyService.Get<IWPF>().ClosePop("");
        }


        private void MC_Tapped(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // Resets both role labels to grey, opens the host go-on-mic popup for Lobby_ID and
            // hides the mic options view.
            bosstext.TextColor = Color.FromHex("#969799");
            playtext.TextColor = Color.FromHex("#969799");
            MCPopPage MCPage = new MCPopPage(MCPopPage.LobbyPopType.CSUPMIC, Lobby_ID, this.BindingContext);
            this.Navigation.PushModalAsync(MCPage);
            OnMCView.IsVisible = false;
        }
        private void Boss_Tapped(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            bosstext.TextColor = Color.FromHex("#969799");
            playtext.TextColor = Color.FromHex("#969799");
            // Opens the go-on-mic popup with User_Type 0; Play_Tapped does the same with User_Type
            // 1.
            MCPopPage MCPage = new MCPopPage(MCPopPage.LobbyPopType.UPMIC, Lobby_ID, this.BindingContext);
            MCPage.User_Type = 0;
            this.Navigation.PushModalAsync(MCPage);
            OnMCView.IsVisible = false;
        }
        private void Play_Tapped(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            bosstext.TextColor = Color.FromHex("#969799");
            playtext.TextColor = Color.FromHex("#969799");
            MCPopPage MCPage = new MCPopPage(MCPopPage.LobbyPopType.UPMIC, Lobby_ID, this.BindingContext);
            MCPage.User_Type = 1;
            this.Navigation.PushModalAsync(MCPage);
            OnMCView.IsVisible = false;

        }
        private void Fenxiang_Tapped(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // Shows or hides the share view.
            if (share.IsVisible)
            {
                share.IsVisible = false;
            }
            else
            {
                share.IsVisible = true;
            }
        }
        private void Share_Tapped(object sender, EventArgs e)
        {
           
        }
        private void Impeach_Tapped(object sender, EventArgs e)
        {
        }

        private void TapGestureRecognizer_Min(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) return;
            // Minimises this page's window by its Title.
            DependencyService.Get<IWPF>().Mini(Title, this, true, false);
        }

        private async void TapGestureRecognizer_Close(object sender, EventArgs e)
        {
            // Closes the window only when the confirmation answer is true; this path does not call
            // leaveHome.
            AlertPopPage AlertPage = new AlertPopPage("MSG_CONFIRM","", "您将退出该聊天室，您确认要关闭吗？");
            AlertPage.Result += (object sender1, bool answer) =>
            {
                if (answer)
                {
                    DependencyService.Get<IWPF>().Close(Title, this, true, false);
                }
            };

            await this.Navigation.PushModalAsync(AlertPage);
        }

        private void AnimationView_OnFinish(object sender, EventArgs e)
        {
        }
        private void TapGestureRecognizer_Tapped_Notice(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // A "new" parameter submits the lobby's current notice text with the user's id. Any
            // other parameter opens the notice popup.
            if (((TappedEventArgs)e).Parameter != null && ((TappedEventArgs)e).Parameter.Equals("new"))
            {
                Dictionary<string, string> cmd = new Dictionary<string, string>();
                cmd.Add("user_id", viewModel.UserData.user_id.ToString());
                cmd.Add("notice", viewModel.Lobby.notice);
                viewModel.ExecuteNoticeAddCommand(cmd);
            }
            else
            {
                Navigation.PushModalAsync((new MCPopPage(MCPopPage.LobbyPopType.NOTICE, viewModel.Lobby.lobby_id, this.BindingContext)));
            }
        }

        private void PayLaba_Clicked(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // Only shows a confirmation popup keyed "PAYLABA_CONFIRM"; nothing is bought in this
            // handler.
            Navigation.PushModalAsync(new AlertPopPage("PAYLABA_CONFIRM", "", "购买喇叭"));
        }

        private void UseLaba_Clicked(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // Only shows a popup keyed "BUY_CONFIRM" with a not-enough-speakers message.
            Navigation.PushModalAsync(new AlertPopPage("BUY_CONFIRM", "", "当前喇叭数量不足"));
        }

        private void TapGestureRecognizer_Tapped_3(object sender, EventArgs e)
        {
        }

        private void laba_Tapped(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // Opens a 500 by 550 window showing a NoticePage for a fixed address.
            DependencyService.Get<IWPF>().OpenWindows(new NoticePage("https://res.notices.example/app/notice/202011/20201121.htm"), 500, 550, 0, 1, 0, -1, -1, false, "-1", false, true, false);
        }

        private void TapGestureRecognizer_Tapped_4(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            
            // Tab highlight: every sibling under the tapped item's parent gets the dark
            // background, then the tapped item gets the lighter one.
            foreach (StackLayout item in ((StackLayout)((StackLayout)sender).Parent).Children)
            {
                item.BackgroundColor = Color.FromHex("#202024");
            }

            ((StackLayout)sender).BackgroundColor = Color.FromHex("#2b2c30");
        }
        private void Emoji_Tapped(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // Appends the emoji text to the text from GetTextBefore, hides the emoji panel and
            // focuses ChatEntry again for more typing.
            ChatEntry.Text = ChatEntry.GetTextBefore() + ((TappedEventArgs)e).Parameter.ToString();
            LobbyEmojiView.IsVisible = false;
            ChatEntry.Focus();
        }

        private void Emoji_Custom_Tapped(object sender, EventArgs e)
        {
            try
            {
                LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
                // A null Parameter throws on ToString; the catch below swallows it and nothing is
                // sent.
                string ImageUrl = ((TappedEventArgs)e).Parameter.ToString();
                if (ImageUrl != null)
                {
                    // The image address is put in both Link and Gift_extra, with placeholder text
                    // as the content.
                    MessageBody body = new MessageBody
                    {
                        Type = MessageService.BODY_TYPE_CUSTOMEMOJI_MESSAGE,
                        Content = "[图片]",
                        Link = ImageUrl ?? "",
                        Gift_extra = ImageUrl ?? "",
                    };
                    // Sends at once and never touches ChatEntry.
                    viewModel.SendCommand.Execute(body);
                    LobbyEmojiView.IsVisible = false;
                }
            }
            catch (Exception ex)
            {

            }
           
        }
        private void Emoji_Number_Tapped(object sender, EventArgs e)
        {
            try
            {
                LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
                string ImageUrl = ((TappedEventArgs)e).Parameter.ToString();
                if (ImageUrl != null)
                {
                    // Same as the custom emoji message but with the number emoji type, and only
                    // Link is set.
                    MessageBody body = new MessageBody
                    {
                        Type = MessageService.BODY_TYPE_NUMBEREMOJI_MESSAGE,
                        Content = "[数字图片]",
                        Link = ImageUrl ?? "",
                    };
                    viewModel.SendCommand.Execute(body);
                    LobbyEmojiView.IsVisible = false;
                }
            }
            catch (Exception ex)
            {

            }

        }
        private void ChatEntry_Completed(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            if (ChatEntry.Text != null && ChatEntry.Text.Length > 0)
            {
                // Sensitive words are found in the trimmed text; if any are found, each is
                // replaced with '*' in the entry text.
                var SensitiveWordsHave = check.FindSensitiveWords(ChatEntry.Text.Trim());
                if (SensitiveWordsHave != null && SensitiveWordsHave.Count > 0)
                    ChatEntry.Text = check.SensitiveWordsReplace(ChatEntry.Text, '*');

                // Stores the trimmed text as OutGoingText and calls initChatView; this handler
                // does not run SendCommand.
                viewModel.OutGoingText = ChatEntry.Text.Trim();
                initChatView();
            }
        }

        private void ChatEntry_Click(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // GetTextBefore is checked for null before it is invoked, and its result must be
            // non-empty before anything is sent.
            if (ChatEntry.GetTextBefore != null && ChatEntry.GetTextBefore() != null && ChatEntry.GetTextBefore().Length >0)
            {
                var SensitiveWordsHave = check.FindSensitiveWords(ChatEntry.GetTextBefore().Trim());
                if (SensitiveWordsHave != null && SensitiveWordsHave.Count > 0)
                    ChatEntry.Text = check.SensitiveWordsReplace(ChatEntry.GetTextBefore(), '*');
                viewModel.OutGoingText = ChatEntry.GetTextBefore().Trim();
                // Sends with a null parameter, so the command uses the OutGoingText set just
                // above, and then initChatView runs.
                viewModel.SendCommand.Execute(null);
                initChatView();
            }
        }
    }
}
