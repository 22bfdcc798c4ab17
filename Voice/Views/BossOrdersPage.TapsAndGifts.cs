/*
 * Event handlers for a room page where a boss orders from seated users, plus a queue that plays
 * gift animations one at a time. The mic-control mode is stored only in the text of the `control`
 * button. While that mode is on, taps on seats or on the boss toggle a mute icon and send
 * `setAudioMuteCommand`. Otherwise taps go to `OnUserTabpped`. Gift messages are queued in
 * `giftShowingArr`, keyed by `Content.Extra`, and played in one `animationView` inside
 * `layoutshow`; `isShowing` marks playback, and the queue advances on finish, on the watchdog
 * timeout or after a play error. The queue is dropped when the app goes inactive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Plugin.FilePicker.Abstractions;
using Rg.Plugins.Popup.Extensions;
using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static FFImageLoading.Forms.CachedImage;

namespace Voice.Views
{
    public partial class BossOrdersPage : ContentPage
    {
        /// <summary>
        /// Switches mic-control mode on or off by comparing the button text with its idle label.
        /// Entering the mode dims the boss and every seat to 0.4 opacity, and leaving it restores
        /// them to 1. Every child of `optional` and `play` is cast to `AbsoluteLayout`, so any
        /// other child type throws `InvalidCastException`.
        /// </summary>
        void Show_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) { return; }
            if (control.Text == "控麦")
            {
                control.Text = "控麦中";
                control.BackgroundColor = Color.FromHex("e32330");
                boss.Opacity = 0.4;
                foreach (View seatView in optional.Children)
                {
                    AbsoluteLayout seat = (AbsoluteLayout)seatView;
                    seat.Opacity = 0.4;
                }
                foreach (View seatView in play.Children)
                {
                    AbsoluteLayout seat = (AbsoluteLayout)seatView;
                    seat.Opacity = 0.4;
                }

            }
            else
            {
                control.Text = "控麦";
                control.BackgroundColor = Color.FromHex("36c67d");
                boss.Opacity = 1;
                optional.Opacity = 1;

                foreach (View seatView in play.Children)
                {
                    AbsoluteLayout seat = (AbsoluteLayout)seatView;
                    seat.Opacity = 1;
                }
                foreach (View seatView in optional.Children)
                {
                    AbsoluteLayout seat = (AbsoluteLayout)seatView;
                    seat.Opacity = 1;
                }
            }
        }
        /// <summary>
        /// Handles a tap on a seat. In mic-control mode, the visibility of the seat's mute icon is
        /// the mute state, and each tap flips it. A hidden icon becomes shown and sends `MuteType`
        /// 1, and a shown icon becomes hidden and sends `MuteType` 0. The tapped layout's second
        /// child must be a `Grid` whose first child is that icon.
        /// </summary>
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) { return; }
            if (control.Text == "控麦中")
            {

                var MuteType = 1;
                Layout tappedsender = (Layout)sender;
                Grid iconGrid = (Grid)tappedsender.Children[1];
                
                Image seatMuteIcon = (Image)iconGrid.Children[0];
                if (seatMuteIcon.IsVisible)
                {
                    tappedsender.Opacity = 1;
                    seatMuteIcon.IsVisible = false;
                    MuteType = 0;
                }
                else
                {
                    tappedsender.Opacity = 0.4;
                    seatMuteIcon.IsVisible = true;
                    MuteType = 1;
                }

                // The gesture parameter must be a numeric user id, because `int.Parse` throws
                // `FormatException` on anything else. `user_type` 2 marks a seated user, while the
                // boss handler sends 1.
                Dictionary<string, int> dic = new Dictionary<string, int>();
                dic.Add("user_id", int.Parse(((TappedEventArgs)e).Parameter.ToString()));
                dic.Add("user_type", 2);
                dic.Add("MuteType", MuteType);
                viewModel.setAudioMuteCommand.Execute(dic);
            }
            else
            {
                // Outside mic-control mode the raw parameter is forwarded unparsed, so it may stay
                // a string here.
                var user_id = ((TappedEventArgs)e).Parameter;
                viewModel.OnUserTabpped(user_id);
            }
        }

        /// <summary>
        /// Boss counterpart of the seat tap handler. Here the mute icon is found by the name
        /// "muteIcon" on the tapped view's parent, and that parent is what gets dimmed. The mute
        /// toggle and payload match the seat case, except that `user_type` is 1.
        /// </summary>
        void TapGestureRecognizer_Boss_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) { return; }

            if (control.Text == "控麦中")
            {
                var MuteType = 1;
                Layout tappedsender = (Layout)sender;

                Layout item = (Layout)tappedsender.Parent;

                var Image = (Image)item.FindByName("muteIcon");
                if (Image.IsVisible)
                {
                    item.Opacity = 1;
                    Image.IsVisible = false;
                    MuteType = 0;
                }
                else
                {
                    item.Opacity = 0.4;
                    Image.IsVisible = true;
                    MuteType = 1;
                }

                Dictionary<string, int> dic = new Dictionary<string, int>();
                dic.Add("user_id", int.Parse(((TappedEventArgs)e).Parameter.ToString()));
                dic.Add("user_type", 1);
                dic.Add("MuteType", MuteType);
                viewModel.setAudioMuteCommand.Execute(dic);
            }
            else
            {
                var user_id = ((TappedEventArgs)e).Parameter;
                viewModel.OnUserTabpped(user_id);
            }
        }

        /// <summary>
        /// Before opening the gift popup, the boss is made to appear exactly once in `Orders`, as
        /// the last entry with role 2. Any existing entry with the boss's user id is removed first,
        /// and a fresh one is appended. When `BossInfo` is null, `Orders` is passed unchanged. The
        /// push is not awaited.
        /// </summary>
        void GiftClicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) { return; }

            if (viewModel.BossInfo != null)
            {
                
                var boss = new RoomQueueData
                {
                    user_id = viewModel.BossInfo.user_id,
                    nick_name = viewModel.BossInfo.nick_name,
                    avatar_url = viewModel.BossInfo.avatar_url,
                    role = 2
                };

                // Only the first matching entry is removed. If the list already held the boss
                // twice, one old entry remains.
                var t = viewModel.Orders.FirstOrDefault(p => p.user_id == viewModel.BossInfo.user_id);
                if (t != null)
                {
                    viewModel.Orders.Remove(t);
                }

                viewModel.Orders.Add(boss);
            }

            LobbyGiftsPopPage open_lp = new LobbyGiftsPopPage(viewModel.Orders,viewModel.CsInfo,viewModel.Room.room_id, 0);
            Navigation.PushPopupAsync(open_lp);
        }
        void BtnAllInSeat_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) { return; }
            // Passes `false` to `inSeatCommand`. What that value means is decided in the view
            // model.
            viewModel.inSeatCommand.Execute(false);
        }
        void BtnCsOrder_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) { return; }
            SendOrdersPage msgPage = new SendOrdersPage(0,true,viewModel.Room.room_id);
            Navigation.PushAsync(msgPage);
        }

        void QueueClicked_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) { return; }

            // The queue page is declared only under ViewsWPF (a ContentPage whose first parameter
            // is the desktop BossOrdersPage, which it does not use).
            var page = new ViewsWPF.QueuePopPage(null, BindingContext);
            Navigation.PushAsync(page);
        }
        /// <summary>
        /// Shows an action sheet built from translated labels. It then branches by comparing the
        /// returned text with the same translations. Cancelling returns the cancel label or null,
        /// which matches none of the branches, so nothing happens.
        /// </summary>
        async void MoreClicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) { return; }

            var i18l = new TranslateExtension();
           
            string action = await DisplayActionSheet(i18l.GetValue("More"), i18l.GetValue("Cancle"), null, i18l.GetValue("Share"), i18l.GetValue("LeaveRoom"), i18l.GetValue("ReportRoom"));
            if (action == i18l.GetValue("LeaveRoom"))
            {

                var confirmed = true;
                // If the current user is also the room's customer-service user, the prompt warns
                // that the room will be closed. Other users get a prompt about leaving the room.
                // `leaveHome` runs before the pop to root, and only when the user confirms.
                if (viewModel.CsInfo != null && viewModel.UserData != null && viewModel.CsInfo.user_id == viewModel.UserData.user_id)
                {
                    confirmed = await DisplayAlert("", "您是本房间客服,您确定要关闭房间吗?", "确定", "取消");
                }
               else
                {
                    confirmed = await DisplayAlert("", "离开后将无法回到此房间，您确定要离开吗？", "确定", "取消");

                }
                if (confirmed)
                {
                    leaveHome();
                    await Navigation.PopToRootAsync();
                }
            }
            else if (action == i18l.GetValue("Share"))
            {
                // The loading indicator covers only the screenshot capture. It is hidden before
                // the share popup opens. `ScreenShotPathURL` stays empty, so the popup receives
                // the image only as bytes.
                Dialogs.ShowLoading(null, MaskType.Clear);
                var ScreenShotPathURL = "";
                var ScreenShotBytes = await Helper.GetCurrentScreenShotBytes();
                var dlink = "https://www.chatroom-app.example";
                var stitle = "【尊享点单】" + viewModel.UserData.nick_name + "的尊贵房间";
                var scont = "小鲸歌点单厅，享受尊贵服务>>";
                var type = ShareFriendHelper.ShareFriendType.BossOrdersPage;

                Dialogs.HideLoading();
                SharePopPage openSha = new SharePopPage
                {
                    ShareTitle = stitle,
                    ShareContent = scont,
                    ShareMediaImageUrl = "https://res.chatroom-app.example/app/enjoyroom.png",
                    ScreenShotPathURL = ScreenShotPathURL,
                    ScreenShotBytes = ScreenShotBytes,
                    Dlink = dlink,
                    UID = viewModel.Room.room_id.ToString(),
                    ShareType = type
                };

                // Whatever share result is reported, the floating button is hidden.
                openSha.ShareResult += (object sender1, bool e1) =>
                {
                    MainTabbedPage.ShowFloatButton(false);
                };

                Navigation.PushPopupAsync(openSha);
                //启动分享页面           
            }
            else if (action == i18l.GetValue("ReportRoom"))
            {
                // Opens a report of type 2 for the current user's id.
                var page = new ChatReportPage();
                page.user_id = viewModel.UserData.user_id;
                page.report_type = 2;
                Navigation.PushAsync(page);
            }
        }

        /// <summary>
        /// Always returns `true`, so the platform never handles the back press itself. This holds
        /// even when the press is throttled as a fast click, in which case back is simply
        /// swallowed. The floating button is shown only when the room id is positive, and
        /// navigation then pops to the root.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {

            if (Helper.IsFastClick(400)) { return true; }
            if (viewModel.CsInfo != null)
            {
                var id = viewModel.CsInfo.user_id;
            }

            if (viewModel.Room.room_id > 0)
            {
                MainTabbedPage.ShowFloatButton(true);
            }

            Navigation.PopToRootAsync();
            
            return true;
        }

        void TopBarBack(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) { return; }
            // On iOS, two actions are queued on the main thread in order: first the dark
            // status-bar style, then a white bar with the light style. The light style therefore
            // ends up applied. The second action casts `MainPage` to `NavigationPage`, so a
            // different main page type would leave `mainPage` null.
            if (Device.RuntimePlatform == "iOS")
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var mainPage = Application.Current.MainPage;

                    var iosStyle = DependencyService.Get<IStatusBarStyleManager>();
                    iosStyle.SetDarkTheme();
                });
            }
            if (Device.RuntimePlatform == "iOS")
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var mainPage = Application.Current.MainPage as NavigationPage;

                    var iosStyle = DependencyService.Get<IStatusBarStyleManager>();
                    mainPage.BarBackgroundColor = Color.White;
                    iosStyle.SetLightTheme();
                });
            }
            if (viewModel.CsInfo != null)
            {
                var id = viewModel.CsInfo.user_id;
            }

            // After the status-bar changes are queued, this follows the same exit path as the
            // hardware back button.
            if (viewModel.Room.room_id > 0)
            {
                MainTabbedPage.ShowFloatButton(true);
            }

            Navigation.PopToRootAsync();
        }
        /// <summary>
        /// Opens the emoji popup with `true`, and `MyEmoji_Tapped` opens it with `false`. Each
        /// opening subscribes a handler to a new popup instance. Null messages from the popup are
        /// dropped, and any other message goes through `SendCommand`.
        /// </summary>
        void Emoji_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) { return; }

            TextEmojiPopPage open_lp = new TextEmojiPopPage(true); 
            open_lp.message += (object sender1, MessageBody message) =>
            {
                if (message != null)
                {
                    viewModel.SendCommand.Execute(message);
                }
            };
            Navigation.PushPopupAsync(open_lp);
        }
        void MyEmoji_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) { return; }
            TextEmojiPopPage open_lp = new TextEmojiPopPage(false);
            open_lp.message += (object sender1, MessageBody message) =>
            {
                if (message != null)
                {
                    viewModel.SendCommand.Execute(message);
                }
            };
            Navigation.PushPopupAsync(open_lp);
        }
        /// <summary>
        /// Sends one fixed product to everyone in the room except the current user. When
        /// `Settings.IsAkeygifts` is set the gift is sent at once; otherwise a confirmation popup
        /// runs the same logic when answered yes. For example, if `Orders` holds users 5 and 7, the
        /// current user is 7, customer service is 9 and the boss is 5, then `to_users` becomes
        /// "5,9".
        /// </summary>
        void OneGifs_Tapped(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) { return; }
            if (Settings.IsAkeygifts)
            {
                IList<int> list = new List<int>();
                foreach (var p in viewModel.Orders)
                {
                    if (p.user_id != viewModel.UserData.user_id)
                    {
                        list.Add(p.user_id);
                    }
                }

                // Customer service is added when set, has a positive id and is not the current
                // user.
                if (viewModel.CsInfo != null && viewModel.CsInfo.user_id > 0 && viewModel.CsInfo.user_id != viewModel.UserData.user_id)
                {
                    list.Add(viewModel.CsInfo.user_id);
                }

                // The boss is added only if not already in `Orders`, because `GiftClicked` may
                // have appended it there.
                if (viewModel.BossInfo != null && viewModel.BossInfo.user_id > 0 && viewModel.BossInfo.user_id != viewModel.UserData.user_id)
                {
                    var inl = viewModel.Orders.FirstOrDefault(p => p.user_id == viewModel.BossInfo.user_id);
                    if (inl == null)
                    {
                        list.Add(viewModel.BossInfo.user_id);
                    }

                }

                // With no recipients, an alert is shown and nothing is sent. The alert is not
                // awaited.
                if (list.Count == 0)
                {
                    DisplayAlert("", "没有可以赠送的人", "确定");
                    return;
                }


                // The server parameters are all strings. Recipient ids are comma-joined in list
                // order, and a new `LobbyGiftsPopViewModel` is created for each send.
                var to_userss = string.Join(",", list);
                var paras = new Dictionary<string, string>
                {
                    { "to_users", to_userss },
                    { "product_id", "47" },
                    { "product_count", "1" },
                    { "room_id", viewModel.Room.room_id.ToString() },
                    { "send_type", "0" },
                    { "send_user_type", "2" }
                };
                var vmodel = new LobbyGiftsPopViewModel();
                vmodel.SendGiftsCommand.Execute(paras);
            }
            else
            {
                // The popup is keyed "Akeygifts_OK". The code here does not change
                // `Settings.IsAkeygifts`, so this path runs the gift logic only after a yes.
                var popPage = new AlertPopPage("Akeygifts_OK", null);
                popPage.Result += (object sender1, bool answer) =>
                {
                    if (answer)
                    {
                        IList<int> list = new List<int>();
                        foreach (var p in viewModel.Orders)
                        {
                            if (p.user_id != viewModel.UserData.user_id)
                            {
                                list.Add(p.user_id);
                            }
                        }

                        if (viewModel.CsInfo != null && viewModel.CsInfo.user_id > 0 && viewModel.CsInfo.user_id != viewModel.UserData.user_id)
                        {
                            list.Add(viewModel.CsInfo.user_id);
                        }

                        if (viewModel.BossInfo != null && viewModel.BossInfo.user_id > 0 && viewModel.BossInfo.user_id != viewModel.UserData.user_id)
                        {
                            var inl = viewModel.Orders.FirstOrDefault(p => p.user_id == viewModel.BossInfo.user_id);
                            if (inl == null)
                            {
                                list.Add(viewModel.BossInfo.user_id);
                            }
                            
                        }

                        if (list.Count == 0)
                        {
                            DisplayAlert("", "没有可以赠送的人", "确定");
                            return;
                        }


                        var to_userss = string.Join(",", list);
                        var paras = new Dictionary<string, string>
                        {
                            { "to_users", to_userss },
                            { "product_id", "47" },
                            { "product_count", "1" },
                            { "room_id", viewModel.Room.room_id.ToString() },
                            { "send_type", "0" },
                            { "send_user_type", "2" }
                        };
                        var vmodel = new LobbyGiftsPopViewModel();
                        vmodel.SendGiftsCommand.Execute(paras);
                    }
                };
                Navigation.PushPopupAsync(popPage);
            }
        }
        void UserGift_Clicked(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Slides `giftbox` to X = -800 over 11 seconds at constant speed. It then jumps to X =
        /// 800, so the next run starts off the right edge. The method does nothing while
        /// `_isAnimate` is true.
        /// </summary>
        async void OnTranslate(object sender, EventArgs e)
        {
            if (_isAnimate)
            {
                return;
            }
            await giftbox.TranslateTo(
            -800,
            0,
            11000,
            Easing.Linear);
            giftbox.TranslationX = 800;
        }
        /// <summary>
        /// Shows the room-entry banner and slides it to X = 120 in 300 ms. The slide is not
        /// awaited. The timer returns `false`, so it fires once, after 1500 ms. It starts a 100 ms
        /// fade and at the same moment moves the banner to X = 800, off screen, ready for the next
        /// entry.
        /// </summary>
        void EnteredRoom(object sender, EventArgs e)
        {
            inroom.Opacity = 1;
            inroom.TranslateTo(
                        120,
            0,
            300,
            Easing.Linear);

            Device.StartTimer(TimeSpan.FromMilliseconds(1500), () =>
            {
                inroom.FadeTo(0, 100, Easing.Linear);
                inroom.TranslationX = 800;
                return false;
            });
        }

        void Room_Clicked(object sender, EventArgs e)
        {
        }

        void ToUserGift_Clicked(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Runs when the current gift animation finishes. Under `GiftShoingFinishLock`, queue
        /// entries matching the playing animation are removed, the view's handlers are detached,
        /// and the view is closed and dropped. Playback then moves on to the queue's head, or
        /// `isShowing` is cleared when the queue is empty. When called off the main thread, the
        /// teardown is queued before the next gift's setup, so the next gift builds a fresh
        /// `AnimationView`.
        /// </summary>
        void OnFinish_Tapped(object sender, EventArgs e)
        {
            lock (GiftShoingFinishLock)
            {
                
                if (animationView != null)
                {
                    if (giftShowingArr != null && giftShowingArr.Count > 0)
                    {
                        // This must run while `Animation` still holds the current value. After the
                        // next lines set it to null, the match would remove nothing. Every queued
                        // duplicate with the same `Extra` is removed, not only the first.
                        giftShowingArr.RemoveAll(m => m.Content.Extra == animationView.Animation);
                    }

                    animationView.Animation = null;
                    animationView.OnFinish -= OnFinish_Tapped;
                    animationView.OnClick -= animationView_OnClick;
                    try
                    {
                        if (MainThread.IsMainThread)
                        {
                            layoutshow.Children.Clear();
                            // Checked again because the field may already have been cleared by the
                            // time this runs.
                            if (animationView != null)
                            {
                                animationView.Close();
                                animationView = null;
                            }
                        }
                        else
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                layoutshow.Children.Clear();
                                if (animationView != null)
                                {
                                    animationView.Close();
                                    animationView = null;
                                }

                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine("ex error:" + ex.Message.ToString());
                    }
                }

                if (MainThread.IsMainThread)
                {
                    playgift.IsVisible = false;
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() => playgift.IsVisible = false);
                }

                if (giftShowingArr.Count > 0)
                {
                    GiftSHowMessage2(giftShowingArr.FirstOrDefault());
                }
                else
                {
                    isShowing = false;
                }
            }
        }


        /// <summary>
        /// A tap on the animation dismisses it early, using a 500 ms throttle. The teardown matches
        /// the finish handler, but `isShowing` is then cleared without playing the next queued
        /// gift. The queue resumes on the next `GiftShowMessage` call or when the watchdog times
        /// out.
        /// </summary>
        private void animationView_OnClick(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(500)) { return; }
            lock (GiftShoingFinishLock)
            {
                if (animationView != null)
                {
                    if (giftShowingArr != null && giftShowingArr.Count > 0)
                    {
                        giftShowingArr.RemoveAll(m => m.Content.Extra == animationView.Animation);
                    }

                    animationView.Animation = null;
                    animationView.OnFinish -= OnFinish_Tapped;
                    animationView.OnClick -= animationView_OnClick;
                    try
                    {
                        if (MainThread.IsMainThread)
                        {
                            layoutshow.Children.Clear();
                            if (animationView != null)
                            {
                                animationView.Close();
                                animationView = null;
                            }
                        }
                        else
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                layoutshow.Children.Clear();
                                if (animationView != null)
                                {
                                    animationView.Close();
                                    animationView = null;
                                }
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine("ex error:" + ex.Message.ToString());
                    }
                }
                playgift.IsVisible = false;
                isShowing = false;
            }

        }
        /// <summary>
        /// The expression-bodied property builds a new `Command` on every read. Each execution
        /// awaits `GiftShowMessage` with its `MessageData` argument.
        /// </summary>
        private ICommand GiftShowMessageCommand => new Command<MessageData>(async (MessageData arg) =>
        {
            await GiftShowMessage(arg);

        });

        /// <summary>
        /// Queues a gift only when it carries a non-empty `Content.Extra`. A gift whose `Extra` is
        /// already queued is ignored, which also covers the one now playing, because entries leave
        /// the queue only after they finish. If nothing is showing, this message is played directly
        /// instead of the queue head.
        /// </summary>
        private async Task GiftShowMessage(MessageData arg)
        {

            if (arg != null && arg.Content!=null && arg.Content.Extra!=null && arg.Content.Extra.Length > 0)
            {
                if (giftShowingArr.Count > 0)
                {
                    if (giftShowingArr.Where(m => m.Content.Extra == arg.Content.Extra).Count() > 0)
                    {
                        return;
                    }
                }
                giftShowingArr.Add(arg);

                if (!isShowing)
                {

                    GiftSHowMessage2(arg);
                }
            }
        }

        /// <summary>
        /// Set while the watchdog timer is running, so that at most one timer ticks at a time.
        /// </summary>
        private bool giftWatchdogRunning;

        /// <summary>
        /// Resets the elapsed counter and, when idle, starts a 2-second watchdog. It stops quietly
        /// if the app is no longer active. The counter grows by 2001 on each tick: 2001, 4002 and
        /// so on, reaching 14007 on the seventh tick. The eighth tick, about 16 seconds in, sees
        /// more than 14000 and tears the animation down. Because every new gift resets the counter,
        /// only a single gift that stalls that long is cut off.
        /// </summary>
        private async Task ReIniGiftShowingStatus()
        {
            this.iShowingStatusTime = 0;
            // When called from GiftSHowMessage2 the flag is still false from the previous run, so
            // a timer is started here unless one is still running; a call while already showing
            // only resets the counter.
            if(isShowing || giftWatchdogRunning)
            {
                return;
            }
            giftWatchdogRunning = true;
            Device.StartTimer(TimeSpan.FromMilliseconds(2000), () =>
            {
                if (!Helper.CurrentAppStatus)
                {
                    this.iShowingStatusTime = 0;
                    giftWatchdogRunning = false;
                    return false;
                }
                if (iShowingStatusTime > 1000*14)
                {
                    // Stuck-animation teardown. Matching queue entries are removed before
                    // `Animation` is cleared, for the same reason as in the finish handler. The
                    // flags are then cleared, and `CheckGiftAndContinueShowing` starts the next
                    // gift if one is queued.
                    if (animationView != null)
                    {
                        giftShowingArr.RemoveAll(m => m.Content.Extra == animationView.Animation);
                        animationView.Animation = null;
                        animationView.OnFinish -= OnFinish_Tapped;
                        animationView.OnClick -= animationView_OnClick;
                        animationView = null;
                        try
                        {
                            if (MainThread.IsMainThread)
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
                        catch (Exception ex)
                        {
                            System.Console.WriteLine("ex error:" + ex.Message.ToString());
                        }
                    }

                    this.isShowing = false;
                    giftWatchdogRunning = false;
                    CheckGiftAndContinueShowing();
                    this.iShowingStatusTime = 0;
                    playgift.IsVisible = false;
                    return false;
                }
                else
                {
                    iShowingStatusTime += 2001;
                    System.Console.WriteLine($"------ReIniGiftShowingStatus time:{iShowingStatusTime}---------");
                }
                return true;
            });
        }

        /// <summary>
        /// Plays the given gift. The item must be non-null with non-null `Content`, because
        /// `item.Content.Extra` is read without a check. While the app is inactive it returns at
        /// once and leaves the queue untouched. The watchdog is reset before `isShowing` is set,
        /// because the reset skips starting a timer once the flag is true.
        /// </summary>
        private void GiftSHowMessage2(MessageData item=null)
        {
            if (!Helper.CurrentAppStatus)
            {
                return;
            }

            ReIniGiftShowingStatus();
            isShowing = true;
            Device.BeginInvokeOnMainThread(() => {
                // A new view is created only when none exists. If the existing view already plays
                // this same animation, setup is skipped so the gift is not restarted.
                if (animationView == null)
                {
                    animationView = new AnimationView();
                }
                else if(animationView != null)
                {
                    if (animationView.Animation == item.Content.Extra)
                    {
                        return;
                    }
                }
                
                try
                {
                    layoutshow.Children.Clear();
                    animationView.Speed = 1f;
                    animationView.InputTransparent = true;
                    animationView.IsPlaying = true;
                    animationView.VerticalOptions = LayoutOptions.FillAndExpand;
                    animationView.HorizontalOptions = LayoutOptions.FillAndExpand;
                    animationView.Animation = item.Content.Extra;
                    // The handlers are removed before being added so that a reused view never
                    // holds two subscriptions. Two subscriptions would run the finish logic twice
                    // per gift.
                    animationView.OnFinish -= OnFinish_Tapped;
                    animationView.OnFinish += OnFinish_Tapped;
                    animationView.OnClick -= animationView_OnClick;
                    animationView.OnClick += animationView_OnClick;
                    animationView.Play();
                    // A 10-unit, input-transparent spacer is placed below the animation in
                    // `layoutshow`.
                    StackLayout spacer = new StackLayout();
                    spacer.HeightRequest = 10;
                    spacer.HorizontalOptions = LayoutOptions.FillAndExpand;
                    spacer.InputTransparent = true;
                    layoutshow.Children.Add(animationView);
                    layoutshow.Children.Add(spacer);
                    playgift.IsVisible = true;
                }
                catch (Exception sdf)
                {
                    System.Console.WriteLine("--------show gift error :" + item.Content.Extra);
                    // On failure, the entry is removed by `Extra` or by `Gift_extra_PC`, and the
                    // queue moves on. Without this, `CheckGiftAndContinueShowing` would pick the
                    // same failing head again.
                    var it = giftShowingArr.Where(m => m.Content.Extra == item.Content.Extra || m.Content.Gift_extra_PC == item.Content.Extra).FirstOrDefault();
                    if(it != null)
                    {
                        giftShowingArr.Remove(it);
                    }
                    CheckGiftAndContinueShowing();
                }
            });
        }

        /// <summary>
        /// Runs on an app status change, and acts only when the app becomes inactive. It hides the
        /// gift bubble, detaches and drops the animation view, empties the queue, clears the
        /// display and marks playback idle. Gifts received before this point are not replayed on
        /// resume.
        /// </summary>
        private void AppResumeSwithStatus(bool appStatus)
        {
            if (!appStatus)
            {
                try
                {
                    viewModel.IsShowGiftBubbleLayoutShow = false;
                    if (animationView != null)
                    {
                        animationView.Animation = null;
                        animationView.OnFinish -= OnFinish_Tapped;
                        animationView.OnClick -= animationView_OnClick;
                        animationView = null;
                    }

                    giftShowingArr.Clear();
                    if (MainThread.IsMainThread)
                    {
                        layoutshow.Children.Clear();
                        playgift.IsVisible = false;
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            layoutshow.Children.Clear();
                            playgift.IsVisible = false;
                        });
                    }
                    isShowing = false;
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine("ex error:" + ex.Message.ToString());
                }
            }

        }

        /// <summary>
        /// Plays the head of the queue, or marks playback idle when the queue is empty. The head
        /// stays in the queue until finish, timeout or error removes it.
        /// </summary>
        private void CheckGiftAndContinueShowing()
        {
            if (giftShowingArr.Count > 0)
            {
                GiftSHowMessage2(giftShowingArr.FirstOrDefault());
            }
            else
            {
                isShowing = false;
            }
        }
    }
}
