/*
 * Shows one of several modal popups over the current page, chosen by ActionPopType, and drives
 * what follows. The constructor reveals the Frame whose name matches the enum member, then starts
 * the work for that type: a countdown on a label, joining or polling a queue through
 * BossOrderNullPageViewModel commands, or waiting for a MessagingCenter result that decides which
 * page to push. Button handlers run view-model commands, send queue-clearing messages and close
 * the popup. State is shared through StopTimer, which ends the countdown, the static Is_In_Queue,
 * which ends polling, and Settings values.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Voice.ViewModels;
using Voice.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Extensions;
using Voice.Services;
using Voice.Models;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;

namespace Voice.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ActionPopPage : Rg.Plugins.Popup.Pages.PopupPage
	{
        /// <summary>
        /// Copied into viewModel.Room_ID right before each command that uses it.
        /// </summary>
        public int Room_ID = 0;


        /// <summary>
        /// Each member's name must match a Frame name in the page, because the constructor looks
        /// the frame up with ToString(); TimeAlert has no case in the switch, so it only shows its
        /// frame.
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
        /// Static, so every popup instance shares it; the polling timers keep running while it is
        /// true and stop at their next tick once OnDisappearing or CancelClick clears it.
        /// </summary>
        public static Boolean Is_In_Queue = false;

        Voice.ViewModels.BossOrderNullPageViewModel viewModel;
        /// <summary>
        /// Set by OnDisappearing or the appoint-CS cancel; ShowReduceTime checks it once per second
        /// and returns without running its end steps, and AppointCSTimeEnd ignores a late call.
        /// </summary>
        bool StopTimer = false;
        /// <summary>
        /// Raised when a countdown finishes; only the EnjoyAppointCSBossWaitAlert case attaches a
        /// handler, so for the other types it stays null.
        /// </summary>
        Action<bool> ReduceTimeEndAction;
        public ActionPopPage(ActionPopType actiontype, int room_id = 0)
		{
			InitializeComponent();

            this.BindingContext = viewModel = new BossOrderNullPageViewModel();

            // If no Frame with the enum's name exists, the cast of null throws, the empty catch
            // swallows it, and none of the setup below runs.
            try
            {
                ((Frame)this.FindByName(actiontype.ToString())).IsVisible = true;
                switch (actiontype)
                {
                    case ActionPopType.NewOrderAlert:
                        this.CloseWhenBackgroundIsClicked = false;
                        Room_ID = room_id;
                        // Runs the countdown on a background task because ShowReduceTime sleeps
                        // between ticks; starting from 10, the label shows 10, 9, ... 0, eleven
                        // updates about a second apart.
                        Task.Run(async () =>
                        {
                            await ShowReduceTime(NewOrderAlert_Timer, 10);
                        });
                        // Unsubscribing first stops a second subscription by this page from
                        // running the handler twice; the handler also removes itself, so only the
                        // first CSINROOM_SUCCESS result is acted on.
                        MessagingCenter.Unsubscribe<BossOrderNullPageViewModel, int>(this, "CSINROOM_SUCCESS");
                        MessagingCenter.Subscribe<BossOrderNullPageViewModel, int>(this, "CSINROOM_SUCCESS", (sender, arg) =>
                        {
                            MessagingCenter.Unsubscribe<BossOrderNullPageViewModel, int>(this, "CSINROOM_SUCCESS");
                            // A positive argument is the room to open in the cs role; zero or
                            // below closes this popup and shows the boss-left alert.
                            if (arg > 0)
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    Navigation.PopAllPopupAsync();

                                    var bossOrdersNullPage1 = new BossOrdersPage(arg, "cs");
                                    Navigation.PushAsync(bossOrdersNullPage1);
                                });
                            }
                            else
                            {
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    await Navigation.PopPopupAsync();
                                    await bossOut();
                                });
                            }
                            CSInOrder.IsEnabled = false;
                        });
                        break;
                    case ActionPopType.NewGodOrderAlert:
                        Room_ID = room_id;
                        Task.Run(async () =>
                        {
                            await ShowReduceTime(GodNewOrderAlert_Timer, 30);
                        });
                        break;
                    case ActionPopType.EnjoyAppointCSBossWaitAlert:
                        Room_ID = room_id;
                        Task.Run(async () =>
                        {
                            await ShowReduceTime(FindCSCreateOrderAlert_Timer, 60);
                        });
                        // Removing before adding leaves exactly one AppointCSTimeEnd on the
                        // delegate, so a timeout cancels only once.
                        ReduceTimeEndAction -= AppointCSTimeEnd;
                        ReduceTimeEndAction += AppointCSTimeEnd;

                        MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_HIDDEN + ":" + MessageService.BODY_TYPE_ENJOY_APPOINT_CS + "_CSResult");
                        MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_HIDDEN + ":" + MessageService.BODY_TYPE_ENJOY_APPOINT_CS + "_CSResult", (sender, arg) =>
                        {
                            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_HIDDEN + ":" + MessageService.BODY_TYPE_ENJOY_APPOINT_CS + "_CSResult");
                            // Content "1" opens the boss order page for this room; "0" clears
                            // Settings.HasEnjoyRoom and closes all popups; any other value does
                            // nothing, and the subscription is already gone.
                            if (arg.Content.Content == "1")
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    Navigation.PopAllPopupAsync();

                                    var bossOrdersNullPage1 = new BossOrdersPage(Room_ID, "boss");
                                    Navigation.PushAsync(bossOrdersNullPage1);
                                });

                            }
                            else
                            if (arg.Content.Content == "0")
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    Settings.HasEnjoyRoom = 0;
                                    Navigation.PopAllPopupAsync();
                                });
                            }
                        });
                        break;
                    case ActionPopType.QueueAlert:
                        this.CloseWhenBackgroundIsClicked = false;
                        Room_ID = room_id;
                        // The queue join uses the room id copied here; afterwards the boss is
                        // marked as queued both in the static flag, which drives polling, and in
                        // Settings.
                        viewModel.Room_ID = Room_ID;
                        viewModel.bossInQueueommand.Execute(false);
                        Is_In_Queue = true;
                        Settings.HasEnjoyRoomQueue = true;
                        //轮训
                        Device.StartTimer(TimeSpan.FromMilliseconds(10000), () =>
                        {
                            // Every 10 seconds this refreshes the queue number; returning
                            // Is_In_Queue makes Device.StartTimer repeat while queued and stop
                            // once the flag is cleared.
                            if (Is_In_Queue)
                            {
                                viewModel.bossQueueNumberCommand.Execute(null);
                            }
                            return Is_In_Queue;
                        });
                        break;
                    case ActionPopType.BusyAlert:
                        Room_ID = room_id;
                        // Fetches the queue number once, with no polling.
                        viewModel.bossQueueNumberCommand.Execute(null);
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        async Task bossOut()
        {
            // Whichever button is tapped, the block below runs.
            var result = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("", "没有接到单,老板已经离开了", "确定", "取消");
            if (result || !result)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // When a BossOrdersNullPage is already on the stack, Settings.HasCSRoom is
                    // cleared and the stack returns to the root before a new
                    // BossOrdersNullPage(true) is pushed.
                    if (Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.FirstOrDefault(p => typeof(BossOrdersNullPage).IsInstanceOfType(p)) != null)
                    {
                        Settings.HasCSRoom = 0;
                        Xamarin.Forms.Application.Current.MainPage.Navigation.PopToRootAsync();
                    }
                    Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new BossOrdersNullPage(true));
                });
            }
        }

        /// <summary>
        /// Counts down to 0 on the Label passed as obj, updating it on the main thread; with 30 the
        /// label shows 30 through 0 and the loop exits when seconds reaches -1. It then disables
        /// and greys CSInOrder, hides CSInOrder_Cancel and raises ReduceTimeEndAction. If StopTimer
        /// is set, it returns at once and skips those end steps.
        /// </summary>
        private async Task ShowReduceTime(Object obj, int seconds)
        {
            while (true)
            {
                if (StopTimer)
                {
                        return;
                    
                }
                if (seconds < 0)
                {
                    break;
                }
                Device.BeginInvokeOnMainThread(() =>
                {
                    ((Label)obj).Text = seconds.ToString();
                });
				// Blocks the calling thread for a second; every caller starts this inside
				// Task.Run, so the UI thread is not held.
				Thread.Sleep(1000);
                seconds--;
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                this.CSInOrder.IsEnabled = false;
                this.CSInOrder.BackgroundColor = Color.FromHex("#97979f");
                this.CSInOrder_Cancel.IsVisible = false;
            });
            if (ReduceTimeEndAction!=null)
            {
                ReduceTimeEndAction(true);
            }

        }

        /// <summary>
        /// Leaving the popup stops both polling and any countdown; because Is_In_Queue is static,
        /// this also stops polling started by another instance.
        /// </summary>
        protected override void OnDisappearing()
        {

            Is_In_Queue = false;
            StopTimer = true;
            base.OnDisappearing();

        }

        /// <summary>
        /// Leaves the boss queue, sends BOSS_LOGOUT_QUEUE so the home page drops its queue, clears
        /// both queued flags, then closes this popup.
        /// </summary>
        private async void CancelClick(object sender, EventArgs e)
        {
            viewModel.Room_ID = Room_ID;
            viewModel.bossOutQueueommand.Execute(false);

            //清除主页列队
            MessagingCenter.Send<RoomService>(new RoomService(), "BOSS_LOGOUT_QUEUE");
            Device.BeginInvokeOnMainThread(() =>
            {
                Is_In_Queue = false;
                Settings.HasEnjoyRoomQueue = false;
            });
            await Navigation.PopPopupAsync();
        }

        private void CloseButton(object sender, EventArgs e)
        {
            // IsFastClick(400) drops a repeat tap; the other handlers use the same guard.
            if (Helper.IsFastClick(400))
            {
                return;
            }
            //清除主页列队
            MessagingCenter.Send<RoomService>(new RoomService(), "CS_LOGOUT_QUEUE");
            Navigation.PopAllPopupAsync();
        }

        private void CSInOrder_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            // Disabled at once so the grab is not sent twice; the CSINROOM_SUCCESS handler set up
            // in the constructor decides what happens next.
            CSInOrder.IsEnabled = false;
            CSInOrder.Text = "抢单中...";
            viewModel.Room_ID = Room_ID;
            viewModel.csInRoomCommand.Execute(false);
        }

        private void CSInOrder_Cancel_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            viewModel.csOutCSQueueommand.Execute(1);
            //清除主页运营排队
            MessagingCenter.Send<RoomService>(new RoomService(), "CS_LOGOUT_QUEUE");
            Navigation.PopPopupAsync();
        }

        private void GodInOrder_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            viewModel.Room_ID = Room_ID;
            viewModel.godInRoomQueueommand.Execute(false);

            // The subscription is added after the command runs; the handler removes itself and,
            // for a positive room id, closes all popups and opens the order page in the god role.
            MessagingCenter.Subscribe<BossOrderNullPageViewModel, int>(this, "GODINROOM_SUCCESS", (sender1, arg) =>
            {
                MessagingCenter.Unsubscribe<BossOrderNullPageViewModel, int>(this, "GODINROOM_SUCCESS");
                if (int.Parse(arg.ToString()) > 0)
                {
                    Navigation.PopAllPopupAsync();

                    var bossOrdersNullPage1 = new BossOrdersPage(arg, "god");
                    Navigation.PushAsync(bossOrdersNullPage1);
                }
            });
        }

        private async void btnContinue(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            // Closes this popup first, then rejoins the queue and starts the same 10-second
            // polling as the QueueAlert case, which stops when Is_In_Queue turns false.
            await Navigation.PopPopupAsync();
            viewModel.Room_ID = Room_ID;
            viewModel.bossInQueueommand.Execute(false);
            Is_In_Queue = true;
            Settings.HasEnjoyRoomQueue = true;
            //轮训
            Device.StartTimer(TimeSpan.FromMilliseconds(10000), () =>
            {
                if (Is_In_Queue)
                {
                    viewModel.bossQueueNumberCommand.Execute(null);
                }
                System.Console.WriteLine("<---bossQueueNumberCommand----->");
                return Is_In_Queue;
            });
        }

        private async void btnSystemOrder(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            MessagingCenter.Send<RoomService>(new RoomService(), "BOSS_LOGOUT_QUEUE");

            //如果已经有系统推荐记录继续打开该页面
            if (Settings.HasSystemRoom > 0)
            {
                // A saved system recommendation reopens with its parameters, stored in
                // Settings.HasSystemRoomPara as a JSON string-to-string dictionary; otherwise the
                // game selection page opens.
                Dictionary<String, String> paras = JsonConvert.DeserializeObject<Dictionary<String, String>>(Settings.HasSystemRoomPara);

                Navigation.PushAsync(new SystemOrdersPage(paras, false));
            }
            else
            {
                Navigation.PushAsync(new SelectGamesPage());
            }

            // The page titled "尊享下单" is removed after the next page is pushed, so going back skips
            // it.
            var root = Navigation.NavigationStack.FirstOrDefault(p => p.Title != null && p.Title.Equals("尊享下单"));
            if (root != null)
            {
                Navigation.RemovePage(root);
            }

            //remove pop
            PopupNavigation.Instance.RemovePageAsync(this);

        }

        /// <summary>
        /// Timeout handler for the appoint-CS wait: it does nothing if the popup has already
        /// stopped, and otherwise takes the same path as the cancel button, with null arguments.
        /// </summary>
        private void AppointCSTimeEnd(bool isEnd)
        {
            if (StopTimer)
            {
                return;
            }
            FindCSCreateOrderAlert_Cancel_Clicked(null, null);
        }
        /// <summary>
        /// Clears Settings.HasEnjoyRoom, stops the countdown, detaches the timeout handler, sends
        /// AppointCS_BOSS_Cancel with the room id, and drops the result subscription so a late
        /// answer is ignored. The popup is closed on the main thread, directly when already there
        /// and by posting otherwise, because the timeout path arrives from the countdown's
        /// background task.
        /// </summary>
        private void FindCSCreateOrderAlert_Cancel_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400))
            {
                return;
            }
            Settings.HasEnjoyRoom = 0;
            StopTimer = true;
            ReduceTimeEndAction -= AppointCSTimeEnd;
            MessagingCenter.Send<MessageService, int>(new MessageService(), "AppointCS_BOSS_Cancel", Room_ID);

            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_HIDDEN + ":" + MessageService.BODY_TYPE_ENJOY_APPOINT_CS + "_CSResult");
            if(MainThread.IsMainThread)
            {
                Navigation.PopPopupAsync();
            }
            else
            {
                Device.BeginInvokeOnMainThread(() => {
                    Navigation.PopPopupAsync();
                });
            }
        }
    }
}
