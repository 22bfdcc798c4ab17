/*
 * Runs the lobby page's queued visual effects and a few of its tap handlers. Each effect has a
 * list of pending MessageData and a "showing" flag: the gift animation (giftShowingArr,
 * isShowing), the sliding float gift (giftShowingFloatArr, isShowingFloat), the entry banner
 * (enterAnimationArr, isEnterShowing) and the entry animation (enterEffectArr, isEffectShowing). A
 * show routine starts the head of a list while its flag is false. The matching finish handler
 * removes the finished entry and then either starts the new head or clears the flag. UI changes
 * run directly on the main thread or are posted to it. AppResumeSwithStatus(false) wipes the gift,
 * float and entry-animation queues at once; the other handlers share sharing, PK, notice and leave
 * taps, most of which first restart the lobby heartbeat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;
using Acr.UserDialogs;
using DLToolkit.Forms.Controls;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.AudioRecorder;
using Plugin.Badge.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Settings;
using Rg.Plugins.Popup.Extensions;
using Voice.CustomCells;
using Voice.Helpers;
using Voice.Models;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Agora;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Plugin.Settings.CrossSettings;
namespace Voice.Views
{
	public partial class LobbyPage : ContentPage
    {
        /// <summary>
        /// 当app从后台到前台，切换视图状态，切换前后台时UI显示错误
        /// </summary>
        /// <param name="appStatus"></param>
        private void AppResumeSwithStatus(bool appStatus)
        {
            // Only a false status does anything. It then resets three of the four queues to empty
            // and idle. The entry banner queue (enterAnimationArr) is not touched here.
            if (!appStatus)
            {
                // Any exception during teardown is only written to the console. Whatever reset
                // steps come after the throwing step are skipped.
                try
                {
                    //礼物显示层
                    viewModel.IsShowGiftBubbleLayoutShow = false;
                    // Handlers are detached before the view reference is dropped, so a late
                    // OnFinish or OnClick from this view cannot run the queue logic on already
                    // cleared state.
                    if (animationView != null)
                    {
                        animationView.Animation = null;
                        animationView.OnFinish -= OnFinish_Tapped;
                        animationView.OnClick -= animationView_OnClick;
                        animationView = null;
                    }
                    // The list is cleared synchronously, even when the layout clearing is posted.
                    // A gift queued before the posted work runs is therefore kept, but its view
                    // may still be removed by that pending clear.
                    giftShowingArr.Clear();
                    if (MainThread.IsMainThread)
                    {
                        layoutshow.Children.Clear();
                        playgift.IsVisible = false;
                    }
                    else
                    {
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                        {
                            layoutshow.Children.Clear();
                            playgift.IsVisible = false;
                        });
                    }
                    // With the flag cleared, the next arriving gift starts a fresh animation view
                    // instead of waiting for a finish event that will never come.
                    isShowing = false;

                    //浮窗礼物
                    if (MainThread.IsMainThread)
                    {
                        layoutFloat.Children.Clear();
                        layoutFloat.IsVisible = false;
                    }
                    else
                    {
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                        {
                            layoutFloat.Children.Clear();
                            layoutFloat.IsVisible = false;
                        });
                    }
                    giftShowingFloatArr.Clear();
                    isShowingFloat = false;

                    //进场礼物
                    if (animationEffectView != null)
                    {
                        animationEffectView.Animation = null;
                        animationEffectView.OnFinish -= EffectShowLayoutFinished;
                        animationEffectView.OnClick -= EffectShowLayout_OnClick;
                        animationEffectView = null;
                    }
                    // Unlike the gift view, the entry view is not closed here. It is only unhooked
                    // and released.
                    enterEffectArr.Clear();
                    if (MainThread.IsMainThread)
                    {
                        EnterEffectLayout.Children.Clear();
                        EnterEffectContent.IsVisible = false;
                    }
                    else
                    {
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                        {
                            EnterEffectLayout.Children.Clear();
                            EnterEffectContent.IsVisible = false;
                        });
                    }
                    isEffectShowing = false;


                }
                catch (Exception ex)
                {
                    Console.WriteLine("ex error:" + ex.Message.ToString());
                }
            }
        }

        /// <summary>
        /// The head is shown but not removed. Removal happens in OnFinish_Tapped or
        /// animationView_OnClick, once that head's animation ends.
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


        void OnFinish_Tapped(object sender, EventArgs e)
        {
          
            // GiftShoingFinishLock serialises this handler with animationView_OnClick. This keeps
            // the queue removal and the start of the next gift from interleaving.
            lock (GiftShoingFinishLock)
            {
                      if (animationView != null)
                {
                    // Every queued gift whose Content.Extra equals the finished animation name is
                    // dropped, not just one. For example, with three queued gifts sharing the same
                    // animation, one finish removes all three.
                    giftShowingArr.RemoveAll(m => m.Content.Extra == animationView.Animation);
                    animationView.Animation = null;
                    animationView.OnFinish -= OnFinish_Tapped;
                    animationView.OnClick -= animationView_OnClick;
                    try
                    {
                        if (MainThread.IsMainThread)
                        {
                            layoutshow.Children.Clear();
                            // The second null check matters in the posted branch. By the time the
                            // lambda runs, animationView may already have been nulled or replaced.
                            if (animationView != null)
                            {
                                animationView.Close();
                                animationView = null;
                            }

                        }
                        else
                        {
                            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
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
                        Console.WriteLine("ex error:" + ex.Message.ToString());
                    }
                }

                // Posted to the UI thread like the teardown above when this handler is raised from
                // a background thread.
                if (MainThread.IsMainThread)
                {
                    playgift.IsVisible = false;
                }
                else
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() => playgift.IsVisible = false);
                }

                // When the handler runs on a background thread, the next gift is started
                // synchronously. This happens while the teardown and the playgift hide above may
                // still be queued on the UI thread.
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
        /// A tap does the same teardown as a normal finish. Taps within 500 ms of the previous one,
        /// as judged by Helper.IsFastClick, are ignored.
        /// </summary>
        void animationView_OnClick(object sender, EventArgs e)
        {

            if (Helper.IsFastClick(500)) return;
            lock (GiftShoingFinishLock)
            {
                if (animationView != null)
                {
                    giftShowingArr.RemoveAll(m => m.Content.Extra == animationView.Animation);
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
                            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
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
                        Console.WriteLine("ex error:" + ex.Message.ToString());
                    }
                }
                // This handler does not start the next queued gift. Remaining entries stay in
                // giftShowingArr with isShowing false, and playgift is set directly, not posted.
                playgift.IsVisible = false;
                isShowing = false;
            }
        }

        #region 浮动礼物动画
        //浮动动画
        void GiftSHowMessageFloat(MessageData item = null)
        {
            // The flag is set before any view exists. A second arrival sees the float lane as busy
            // even though the view is only added later on the UI thread.
            isShowingFloat = true;
            // Exceptions from the synchronous part of showGiftFloat are swallowed silently.
            try
            {
                showGiftFloat(item);

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// There is no await in this async void method, so it returns once the UI work is posted.
        /// Exceptions inside the posted lambda are not seen by the try in GiftSHowMessageFloat.
        /// </summary>
        async void showGiftFloat(MessageData item)
        {
            // Only "showfloat" and "showfloat_only" add a view. For any other Message_extra
            // nothing is added, so no TranslationX change will advance this queue.
            if (item != null && item.Message_extra != null && (item.Message_extra.Equals("showfloat") || item.Message_extra.Equals("showfloat_only")))
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    layoutFloat.Children.Clear();
                    layoutFloat.IsVisible = true;
                    var _Floatview = new GiftFloatShow(item, this);
                    // The page listens to the float view's own property changes. This is how it
                    // learns that the slide has ended.
                    _Floatview.PropertyChanged += GiftFloatShow_PropertyChanged;
                    layoutFloat.Children.Add(_Floatview);
                });
            }
        }

        void GiftFloatShow_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("TranslationX"))
            {
                GiftFloatShow viewCell = (GiftFloatShow)sender;
                // The queue advances only when TranslationX equals exactly -800. Any other value,
                // including one beyond it, is ignored.
                if (viewCell.TranslationX == -800)
                {
                    // Remove takes out the first entry equal to the item, so a duplicate of the
                    // same item remains queued.
                    giftShowingFloatArr.Remove(viewCell.Item);
                    layoutFloat.IsVisible = false;

                    if (giftShowingFloatArr.Count > 0)
                    {
                        //继续展示后面数据
                        GiftSHowMessageFloat(giftShowingFloatArr.FirstOrDefault());
                    }
                    else
                    {
                        isShowingFloat = false;
                        layoutFloat.IsVisible = false;
                    }
                }

            }





        }
        #endregion




        #region 进场礼物数据
        /// <summary>
        /// The property builds a new Command on every read. Each EnterShowMessageCommand execution
        /// awaits the whole queueing method.
        /// </summary>
        ICommand EnterShowMessageCommand => new Xamarin.Forms.Command<MessageData>(async (arg) =>
        {
            //增加第一遍n动画 增加第二遍flash，效果特效
            await EnterShowAnimationEffectMessage(arg);
        });
        #endregion


        #region 进场效果展示
        /// <summary>
        /// A single arrival feeds two queues. The original goes to the entry banner queue, and a
        /// copy goes to the entry animation queue. Both run independently with their own flags.
        /// </summary>
        private async Task EnterShowAnimationEffectMessage(MessageData arg)
        {
            if (arg != null && arg.Content != null)
            {
                enterAnimationArr.Add(arg);
                // The arrival is shown immediately only when the banner lane is idle. Otherwise
                // the timer in showEnterFrameFloat reaches it later as the list head.
                if (isEnterShowing == false)
                {
                    EnterSHowMessageFloat(arg);
                }
                //进场效果展示
                var item = new MessageData();
                // The copy lets Enter_frame be rewritten for the animation queue without changing
                // the banner entry that was just queued.
                item.Copy(arg);
                // The frame name is mapped from an image name to an animation file name, for
                // example "car.png" becomes "car.json".
                item.Enter_frame = item.Enter_frame.Replace(".png", ".json");
                if (string.IsNullOrEmpty(item.Enter_frame))
                {
                    return;
                }
                enterEffectArr.Add(item);
                if (isEffectShowing == false)
                {
                    EnterShowEffect(item);
                }

            }
        }

        private void EnterSHowMessageFloat(MessageData item = null)
        {
            isEnterShowing = true;
            // showEnterFrameFloat only posts its work, so the lock on giftfloatOjbect covers the
            // posting, not the view creation or the timer.
            lock (giftfloatOjbect)
            {
                showEnterFrameFloat(item);
            }
        }
        async void showEnterFrameFloat(MessageData item)
        {
            if (item != null)
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    var _Floatview = new EnterFrameViewCell(item);
                    layoutEnterFrame.Children.Add(_Floatview);
                       // This is a one-shot 3000 ms timer: returning false stops it. Each banner
                       // stays on screen for 3 seconds, then gives way to the next.
                       Xamarin.Forms.Device.StartTimer(TimeSpan.FromMilliseconds(3000), () =>
                       {
                           // The shown item is removed by equality, and then the new head is
                           // started. With [A, B] queued, A shows for 3 s, then B for 3 s, and
                           // then the flag clears.
                           enterAnimationArr.Remove(item);
                           layoutEnterFrame.Children.Clear();

                           if (enterAnimationArr.Count > 0)
                           {
                               //继续展示后面数据
                               EnterSHowMessageFloat(enterAnimationArr.FirstOrDefault());
                           }
                           else
                           {
                               isEnterShowing = false;
                           }
                           return false;
                       });
                });

            }
        }
        #endregion

        #region 开炫点击
        /// <summary>
        /// Besides the heartbeat restart, a tap here has no other effect in this handler.
        /// </summary>
        void UserGift_Clicked(object sender, EventArgs e)
        {
            // Due to user click heartbeat restart
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
        }
        #endregion

        #region 炫耀背景点击
        /// <summary>
        /// Like UserGift_Clicked, this tap only restarts the heartbeat.
        /// </summary>
        void Dashagn_Click(object sender, EventArgs e)
        {
            // Due to user click heartbeat restart
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
        }
        #endregion


        #region  进场特效
        void EnterShowEffect(MessageData data)
        {
            Console.WriteLine($"----------------EnterShowEffect-----count:{enterEffectArr.Count()}------------------");
            // An empty Enter_frame gets no effect, and isEffectShowing stays as it was; such an
            // entry is not queued.
            if (data != null && !string.IsNullOrEmpty(data.Enter_frame))
            {
                isEffectShowing = true;
                // An existing view is reused when the previous one was not released. Otherwise a
                // new AnimationView is built for this effect.
                if (animationEffectView == null)
                {
                    animationEffectView = new AnimationView();
                }
                var text = data.Enter_frame;
                animationEffectView.Speed = 1;

                animationEffectView.InputTransparent = true;
                animationEffectView.IsPlaying = true;
                animationEffectView.VerticalOptions = LayoutOptions.FillAndExpand;
                animationEffectView.HorizontalOptions = LayoutOptions.FillAndExpand;
                animationEffectView.Animation = text;

                // Each subscription is removed before it is added, so a reused view never ends up
                // with the finish or click handler attached twice.
                animationEffectView.OnFinish -= EffectShowLayoutFinished;
                animationEffectView.OnFinish += EffectShowLayoutFinished;
                animationEffectView.OnClick -= EffectShowLayout_OnClick;
                animationEffectView.OnClick += EffectShowLayout_OnClick;
                animationEffectView.Play();
                //按照UI 需求增加Layout

                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {

                    // The 10-unit spacer under the animation adds fixed spacing below it. It is
                    // input-transparent like the animation, so taps pass through both.
                    var spLayout = new StackLayout
                    {
                        HeightRequest = 10,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        InputTransparent = true,
                    };
                    // Clearing first ensures the layout holds only this effect's view and spacer,
                    // even if an earlier teardown had not yet run.
                    EnterEffectLayout.Children.Clear();
                    EnterEffectContent.IsVisible = true;
                    EnterEffectLayout.Children.Add(animationEffectView);
                    EnterEffectLayout.Children.Add(spLayout);
                });
            }
        }

        /// <summary>
        /// Reached either when the animation finishes or, through EffectShowLayout_OnClick, when it
        /// is tapped. Either way it ends the current effect and moves the queue on.
        /// </summary>
        void EffectShowLayoutFinished(object sender, System.EventArgs e)
        {
            if (animationEffectView != null)
            {
                // Only the first entry whose Enter_frame matches the playing animation is removed.
                // With [x.json, x.json] queued, one finish leaves one x.json behind, which plays
                // next.
                var enterEffect = enterEffectArr.Where(m => m.Enter_frame == animationEffectView.Animation).FirstOrDefault();
                if (enterEffect != null)
                {
                    enterEffectArr.Remove(enterEffect);
                }
                animationEffectView.Animation = null;
                animationEffectView.OnFinish -= EffectShowLayoutFinished;
                animationEffectView.OnClick -= EffectShowLayout_OnClick;
            }

            try
            {
                // On the UI thread the view is closed and nulled at once. The next EnterShowEffect
                // call below then builds a new AnimationView.
                if (MainThread.IsMainThread)
                {
                    EnterEffectLayout.Children.Clear();
                    EnterEffectContent.IsVisible = false;
                    if (animationEffectView != null)
                    {
                        animationEffectView.Close();
                        animationEffectView = null;
                    }

                }
                else
                {
                    // The finished view is let go of here, so the next effect below starts a view of
                    // its own and the posted teardown closes only the finished one.
                    var finishedView = animationEffectView;
                    animationEffectView = null;
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                    {
                        EnterEffectLayout.Children.Clear();
                        EnterEffectContent.IsVisible = false;
                        if (finishedView != null)
                        {
                            finishedView.Close();
                        }

                    });
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("ex:" + ex.Message.ToString());
            }

            // The next effect may start before a posted teardown runs; that teardown runs first on
            // the UI thread, before the new view is added.
            if (enterEffectArr.Count > 0)
            {
                //继续展示后面数据
                EnterShowEffect(enterEffectArr.FirstOrDefault());
            }
            else
            {
                isEffectShowing = false;
            }

        }

        /// <summary>
        /// A tap skips to the next queued effect, with taps within 500 ms of the previous one
        /// ignored.
        /// </summary>
        void EffectShowLayout_OnClick(object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(500)) return;
            EffectShowLayoutFinished(sender, e);
        }

        #endregion

        #region  连送的gif
        /// <summary>
        /// Visibility is always posted to the UI thread, so callers on any thread can toggle the
        /// combo-gift bubble.
        /// </summary>
        public void ShowGiftBubbleLayout(bool isSHowing)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                layoutgiftsBubbleFrame.IsVisible = isSHowing;


            });
        }
        #endregion

        #region About actions
        /// <summary>
        /// The loading indicator covers only the screenshot capture. It is hidden before the share
        /// popup opens.
        /// </summary>
        async void LobbyShare_Tapped(object sender, System.EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            IUserDialogs Dialogs = UserDialogs.Instance;
            Dialogs.ShowLoading(null, MaskType.Clear);
            // The path stays empty. The screenshot reaches the popup only as ScreenShotBytes.
            string screenShotPathURL = "";
            byte[] bytes = await Helper.GetCurrentScreenShotBytes();
            string dlink = "https://www.lobby.example";
            // The share title is the fixed chat-room tag followed by the lobby name. The content
            // line is a fixed invitation text.
            string title = "【聊天室】" + viewModel.Lobby.lobby_name;
            string content = "快来和小姐姐一起玩>>";
            ShareFriendHelper.ShareFriendType lobbyPage = ShareFriendHelper.ShareFriendType.LobbyPage;
            Dialogs.HideLoading();
            SharePopPage sharePopPage = new SharePopPage()
            {
                ShareTitle = title,
                ShareContent = content,
                ShareMediaImageUrl = "https://res.lobby.example/app/lobbyroom.png",
                ScreenShotPathURL = screenShotPathURL,
                ScreenShotBytes = bytes,
                Dlink = dlink,
                UID = viewModel.Lobby.lobby_id.ToString(),
                ShareType = lobbyPage
            };

            // When the popup reports a share result, the main tab page's floating button is
            // hidden.
            sharePopPage.ShareResult += delegate
            {
                MainTabbedPage.ShowFloatButton(false);
            };
            // The push is not awaited, so the handler returns while the popup is still being
            // shown.
            NavigationExtension.PushPopupAsync(this.Navigation, sharePopPage);
        }

        void PK_Tapped(object sender, System.EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            Navigation.PushPopupAsync(new LobbyPKListPage());
        }

        void LobbyNotice_Tapped(object sender, System.EventArgs e)
        {
            if (Helper.IsFastClick(400)) return;
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // The notice popup receives the lobby id and this page's BindingContext, so it can
            // work with the same view model.
            Navigation.PushPopupAsync(new MCPopPage(MCPopPage.LobbyPopType.NOTICE, viewModel.Lobby.lobby_id, this.BindingContext));
        }

        async void OffClicked(object sender, EventArgs e)
        {
            // The current user counts as host when their user_id equals that of CsInfo. If either
            // object is null, the user leaves without a prompt.
            if (viewModel.CsInfo != null && viewModel.UserData != null && viewModel.CsInfo.user_id == viewModel.UserData.user_id)
            {
                // The host must confirm closing the room. Choosing cancel leaves the page and room
                // untouched.
                if (await DisplayAlert("", "您是本房间主持人,您确定要关闭房间吗?", "确定", "取消"))
                {
                    // leaveHome runs before the page is popped, so leaving the room is started
                    // while the page is still on the navigation stack.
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

        #endregion

    }
}
