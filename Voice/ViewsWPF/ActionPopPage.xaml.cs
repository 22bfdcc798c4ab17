/*
 * Shows a modal popup for the voice-room order flow in one of six alert modes, revealing the Frame
 * whose name matches the chosen mode and wiring that mode's behaviour in the constructor.
 * Countdown modes run ShowReduceTime on a background task. It updates a label each second and,
 * once the count passes zero, disables the order button and fires ReduceTimeEndAction. Results
 * from elsewhere arrive through MessagingCenter subscriptions, each removed by its own callback on
 * first delivery; they close this popup and open a BossOrdersPage window through the IWPF
 * dependency service. The StopTimer flag ends the countdown loop, and the static Is_In_Queue flag
 * keeps the queue-number poll alive.
 */
using Rg.Plugins.Popup.Pages;
using System;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Voice.ViewsWPF
{

    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActionPopPage : PopupPage
    {
        /// <summary>
        /// Room the alert refers to; copied into the fresh view models the button handlers create,
        /// and used for the boss window and the cancel message in appointment mode. BusyAlert
        /// leaves it at zero and sets only the view model's copy.
        /// </summary>
        public int Room_ID;
        /// <summary>
        /// View model bound to the page; the click handlers build their own instances instead, so
        /// only the constructor's commands and the bindings use this one.
        /// </summary>
        BossOrderNullPageViewModel viewModel;
        /// <summary>
        /// Each member name must equal the x:Name of a Frame in the page's XAML, because the
        /// constructor finds the frame by the enum value's text. TimeAlert has no case in the
        /// switch, so it only shows its frame.
        /// </summary>
        public enum ActionPopType
        {
            NewOrderAlert,
            NewGodOrderAlert,
            TimeAlert,
            QueueAlert,
            BusyAlert,
            EnjoyAppointCSBossWaitAlert
        }
        /// <summary>
        /// Static, so every instance shares it; the QueueAlert poll keeps running while it stays
        /// true, even after the page has closed.
        /// </summary>
        public static Boolean Is_In_Queue = false;
        /// <summary>
        /// Written on the UI thread by OnDisappearing and the appointment cancel, read by the
        /// countdown loop on its background task; once true, the loop exits at its next check and
        /// AppointCSTimeEnd does nothing.
        /// </summary>
        Boolean StopTimer = false;

        /// <summary>
        /// Called with true when a countdown runs out; only the appointment mode attaches a handler
        /// (AppointCSTimeEnd).
        /// </summary>
        Action<bool> ReduceTimeEndAction;
        /// <summary>
        /// Builds no view model and does not call InitializeComponent, so no XAML content is loaded
        /// and the named elements the handlers use are not set.
        /// </summary>
        public ActionPopPage()
        {

        }
        /// <summary>
        /// room_id defaults to 0 and is stored only by the modes that need it.
        /// </summary>
        public ActionPopPage(ActionPopType actiontype, int room_id = 0)
        {
            InitializeComponent();
            viewModel = new BossOrderNullPageViewModel();
            this.BindingContext = viewModel;
            // Any exception here, such as a missing or non-Frame element for the mode name, is
            // swallowed, and the rest of that mode's setup is skipped.
            try
            {
                ((Frame)this.FindByName(actiontype.ToString())).IsVisible = true;
                switch (actiontype)
                {
                    case ActionPopType.NewOrderAlert:
                        Room_ID = room_id;
                        // The countdown blocks its thread with Thread.Sleep, so it runs on a pool
                        // thread rather than the UI thread; the task is not awaited.
                        Task.Run(async () =>
                        {
                            await ShowReduceTime(NewOrderAlert_Timer, 10);
                        });
                        // Unsubscribing first keeps a single handler for this page even if the
                        // subscription is made again.
                        MessagingCenter.Unsubscribe<BossOrderNullPageViewModel, int>(this, "CSINROOM_SUCCESS");
                        // No source filter is given, so the message from the fresh view model
                        // built in CSInOrder_Clicked reaches this handler. A positive arg is the
                        // room to enter; zero or less means the boss has left.
                        MessagingCenter.Subscribe<BossOrderNullPageViewModel, int>(this, "CSINROOM_SUCCESS", (sender, arg) =>
                        {
                            MessagingCenter.Unsubscribe<BossOrderNullPageViewModel, int>(this, "CSINROOM_SUCCESS");
                            if (arg > 0)
                            {
                                Navigation.PopModalAsync();
                                //服务请求结果后，如果没有异常，结束loading
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    DependencyService.Get<IWPF>().Close("客服等待房间");
                                });
                                // Opens the order window as the cs user for the room id carried in
                                // the message, not for Room_ID.
                                BossOrdersPage boss = new BossOrdersPage();
                                boss.room_id = arg;
                                boss.Room_User_Type = "cs";
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    DependencyService.Get<IWPF>().OpenWindows(boss, 1002, 682, 0, 1, 0, -1, -1, false, "-1");
                                });
                           }
                            else
                            {
                                AlertPopPage alertPopPage = new AlertPopPage("MessageBox_OK", "", "没有接到单,老板已经离开了");
                                // After the user answers, the popup closes and csInCSQueueommand
                                // runs with true.
                                alertPopPage.Result += (sender1, answer) =>
                                {
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        Navigation.PopModalAsync();
                                    });
                                    viewModel.csInCSQueueommand.Execute(true);

                                };
                                Navigation.PushModalAsync(alertPopPage);
                            }
                            // Runs after either branch, so the grab button cannot be pressed
                            // again.
                            CSInOrder.IsEnabled = false;
                        });
                        break;
                    case ActionPopType.NewGodOrderAlert:
                        Room_ID = room_id;
                        Task.Run(async () =>
                        {
                            // Same countdown with 30 seconds; no result subscription is made here,
                            // because GodInOrder_Clicked makes it on click.
                            await ShowReduceTime(GodNewOrderAlert_Timer, 30);
                        });
                        break;
                    case ActionPopType.QueueAlert:
                        Room_ID = room_id;
                        viewModel.Room_ID = Room_ID;
                        //判断排队状态
                        viewModel.bossInQueueommand.Execute(false);
                        // Set before the poll starts; the poll callback returns this flag, and
                        // Device.StartTimer stops repeating once it returns false.
                        Is_In_Queue = true;
                        Voice.Helpers.Settings.HasEnjoyRoomQueue = true;
                        // Every 10 seconds asks the view model for the current queue number.
                        Xamarin.Forms.Device.StartTimer(TimeSpan.FromMilliseconds(10000), () =>
                        {
                            if (Is_In_Queue)
                            {
                                viewModel.bossQueueNumberCommand.Execute(null);
                            }
                            return Is_In_Queue;
                        });

                        break;
                    case ActionPopType.BusyAlert:
                        // Only the view model's room id is set, and one queue-number request is
                        // made with no polling.
                        viewModel.Room_ID = room_id;
                        viewModel.bossQueueNumberCommand.Execute(null);
                        break;
                    case ActionPopType.EnjoyAppointCSBossWaitAlert:
                        Room_ID = room_id;
                        Task.Run(async () =>
                        {
                            await ShowReduceTime(FindCSCreateOrderAlert_Timer, 60);
                        });
                        // Removing before adding keeps one copy of AppointCSTimeEnd in the
                        // delegate, so a timeout runs the cancel once.
                        ReduceTimeEndAction -= AppointCSTimeEnd;
                        ReduceTimeEndAction += AppointCSTimeEnd;
                        // The key is built from MessageService constants plus a suffix and must
                        // match exactly in the subscribe and in both unsubscribes.
                        MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_HIDDEN + ":" + MessageService.BODY_TYPE_ENJOY_APPOINT_CS + "_CSResult");
                        MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_HIDDEN + ":" + MessageService.BODY_TYPE_ENJOY_APPOINT_CS + "_CSResult", (sender, arg) =>
                        {
                            // Removed on first delivery, so a message whose content is neither "1"
                            // nor "0" is dropped and no later result arrives.
                            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_HIDDEN + ":" + MessageService.BODY_TYPE_ENJOY_APPOINT_CS + "_CSResult");
                            if (arg.Content.Content == "1")//客服接单,进入老板接单窗口
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    //关闭弹出框
                                    Navigation.PopModalAsync();
                                    // Here the window opens as boss for the stored Room_ID.
                                    BossOrdersPage boss = new BossOrdersPage();
                                    boss.room_id = Room_ID;
                                    boss.Room_User_Type = "boss";
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        DependencyService.Get<IWPF>().OpenWindows(boss, 1002, 682, 0, 1, 0, -1, -1, false, "-1");
                                    });
                                });
                            }
                            else if (arg.Content.Content == "0")//全屏消息：1分钟没有客服，弹出框
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    //关闭当前大厅，重新载入
                                    Voice.Helpers.Settings.HasEnjoyRoom = 0;
                                    Navigation.PopModalAsync();
                                });
                            }
                        });
                        break;
                }
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// count stays 0, so the end test reduces to seconds &lt; 0. With seconds 10, the label is
        /// updated each second counting down to 0; on the pass where seconds is -1, the button is
        /// disabled and greyed, the cancel button hidden and ReduceTimeEndAction(true) called,
        /// roughly 11 seconds in all. There is no await, so it runs synchronously on its caller's
        /// thread.
        /// </summary>
        async Task ShowReduceTime(Object obj,int seconds)
        {
            int count = 0;
            SoundAndVibrateService.WPFPlayFile(2);
            // Setting StopTimer ends the loop without running the end step.
            while (!StopTimer)
            {

                if (count > seconds || seconds < 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        CSInOrder.IsEnabled = false;
                        CSInOrder.BackgroundColor = Color.FromHex("#97979f");
                        CSInOrder_Cancel.IsVisible = false;
                    });
                    if (ReduceTimeEndAction != null)
                    {
                        // Invoked on this background thread, not on the UI thread.
                        ReduceTimeEndAction(true);
                    }
                    break;
                }
                Device.BeginInvokeOnMainThread(() =>
                {
                    ((Label)obj).Text = (seconds).ToString();
                });
                System.Threading.Thread.Sleep(1000);
                --seconds;
            }

        }
        protected override void OnDisappearing()
        {
            // Stops any countdown on this page at its next check.
            StopTimer = true;
            base.OnDisappearing();
        }
        /// <summary>
        /// 关闭排队结果
        /// </summary>
        private async void CancelClick(object sender, System.EventArgs e)
        {
            //快速按多次事件
            if (Helper.IsFastClick())
            {
                return;
            }
            // A fresh view model carries the room id for the leave-queue command.
            BossOrderNullPageViewModel viewModel = new BossOrderNullPageViewModel
            {
                Room_ID = Room_ID
            };
            viewModel.bossOutQueueommand.Execute(false);
            //退出列队
            MessagingCenter.Send(new RoomService(), "BOSS_LOGOUT_QUEUE");
            await Navigation.PopModalAsync();
        }
        private void CloseButton(Object sender, EventArgs e)
        {
            //快速按多次事件
            if (Helper.IsFastClick())
            {
                return;
            }
            // Announces leaving the cs queue before the popup closes.
            MessagingCenter.Send(new RoomService(), "CS_LOGOUT_QUEUE");
            
            Navigation.PopModalAsync();


        }
        /// <summary>
        /// 客服接单
        /// </summary>
        private void CSInOrder_Clicked(object sender, System.EventArgs e)
        {
            //快速按多次事件
            if (Helper.IsFastClick())
            {
                return;
            }
            CSInOrder.IsEnabled = false;
            CSInOrder.Text = "抢单中.....";
            BossOrderNullPageViewModel viewModel = new BossOrderNullPageViewModel
            {
                Room_ID=Room_ID
            };
            // The outcome arrives as CSINROOM_SUCCESS and is handled by the subscription made in
            // the NewOrderAlert constructor.
            viewModel.csInRoomCommand.Execute(false);
            
        }
        private void CSInOrder_Cancel_Clicked(object sender, System.EventArgs e)
        {
            //快速按多次事件
            if (Helper.IsFastClick())
            {
                return;
            }
            Navigation.PopModalAsync();
            MessagingCenter.Send(new RoomService(), "CS_LOGOUT_QUEUE");
        }
        /// <summary>
        /// 大神接单
        /// </summary>
        private void GodInOrder_Clicked(object sender, System.EventArgs e)
        {
            //快速按多次事件
            if (Helper.IsFastClick())
            {
                return;
            }
            BossOrderNullPageViewModel viewModel = new BossOrderNullPageViewModel
            {
                Room_ID = Room_ID
            };
            viewModel.godInRoomQueueommand.Execute(false);
            // Subscribed after the command runs; the handler removes itself on first delivery and
            // opens the window as god for the room id in the message.
            MessagingCenter.Subscribe<BossOrderNullPageViewModel, int>(this, "GODINROOM_SUCCESS", (sender1, arg) =>
            {
                MessagingCenter.Unsubscribe<BossOrderNullPageViewModel, int>(this, "GODINROOM_SUCCESS");

                // Closes this pop-up before the god order window opens.
                Navigation.PopModalAsync();

                BossOrdersPage boss = new BossOrdersPage();
                boss.room_id = arg;
                boss.Room_User_Type = "god";
                DependencyService.Get<IWPF>().OpenWindows(boss, 1002, 682, 0, 1, 0, -1, -1, false, "-1");
            });

        }
        /// <summary>
        /// 继续排队
        /// </summary>
        private async void btnContinue(object sender, System.EventArgs e)
        {
            //快速按多次事件
            if (Helper.IsFastClick())
            {
                return;
            }
            BossOrderNullPageViewModel viewModel = new BossOrderNullPageViewModel
            {
                Room_ID = Room_ID
            };
            viewModel.bossInQueueommand.Execute(false);
            // The new QueueAlert popup is pushed over this one, and its constructor sets
            // Is_In_Queue and starts the queue-number poll.
            ActionPopPage action = new ActionPopPage(ActionPopType.QueueAlert, Room_ID);
            Navigation.PushModalAsync(action);
        }
        /// <summary>
        /// 系统推荐
        /// </summary>
        private async void btnSystemOrder(object sender, System.EventArgs e)
        {
            //快速按多次事件
            if (Helper.IsFastClick())
            {
                return;
            }
            //退出列队
            MessagingCenter.Send(new RoomService(), "BOSS_LOGOUT_QUEUE");
            // Awaited, so this popup is gone before the next window opens.
            await Navigation.PopModalAsync();
            // A positive HasSystemRoom means HasSystemRoomPara is read as a JSON object of string
            // pairs and passed to SystemOrdersPage; otherwise a SendOrdersPage opens with
            // NavPage.System.
            if (Voice.Helpers.Settings.HasSystemRoom > 0)
            {
                System.Collections.Generic.Dictionary<string, string> shareParams = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(Voice.Helpers.Settings.HasSystemRoomPara);
                DependencyService.Get<IWPF>().OpenWindows(new SystemOrdersPage(shareParams, false), 1002, 682, 0, 1, 0, -1, -1, false, "-1");
            }
            else {
                DependencyService.Get<IWPF>().OpenWindows(new SendOrdersPage(NavPage.System, false), 1002, 682, 0, 1, 0, -1, -1, false, "-1");
            }
        }
        private void AppointCSTimeEnd(Boolean isEnd)
        {
            // Skips the cancel when the wait was already stopped by closing the page or by the
            // cancel button.
            if (StopTimer)
            {
                return;
            }
            // Reuses the cancel handler with null arguments, so its IsFastClick(2000) guard
            // applies to this call too.
            FindCSCreateOrderAlert_Cancel_Clicked(null, null);
        }
        private void FindCSCreateOrderAlert_Cancel_Clicked(object sender, System.EventArgs e)
        {
            //快速按多次事件
            if (Helper.IsFastClick(2000))
            {
                return;
            }
            // Clears the stored appointment room state, then stops the countdown and detaches the
            // timeout handler, so the handler cannot run the cancel a second time.
            Voice.Helpers.Settings.HasEnjoyRoom = 0;
            StopTimer = true;
            ReduceTimeEndAction -= AppointCSTimeEnd;
            //通知全屏消息取消等待
            MessagingCenter.Send(new MessageService(), "AppointCS_BOSS_Cancel", Room_ID);
            // Drops the result subscription, so a late result cannot open a window after the
            // cancel.
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_HIDDEN + ":" + MessageService.BODY_TYPE_ENJOY_APPOINT_CS + "_CSResult");
            // Marshalled to the UI thread because the timeout path calls this handler from the
            // countdown's background thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PopModalAsync();
            });
        }

    }
}
