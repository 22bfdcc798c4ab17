/*
 * Shows one lobby room and routes its messages. The constructor builds the item templates, creates
 * the LobbyViewModel with this page as its owner, runs its init command, and splits the view
 * model's Orders into the boss and play seat layouts whenever that collection changes. OnAppearing
 * registers MessagingCenter handlers that pass chat, command, notice, gift and entrance messages
 * to view-model commands or to this page's own commands. Some are registered at once and the rest
 * 300 ms later; OnDisappearing unsubscribes the same keys. The button handlers restart the
 * heartbeat ticket, most of them drop taps that come too soon after the last, and they open
 * windows, modal popups or the inline gift and emoji panels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Voice.ViewModels;
using Voice.Views;
using Voice.Models;
using Voice.Helpers;
using Xamarin.Essentials;
using System.Threading.Tasks;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.AudioRecorder;
using Plugin.Permissions.Abstractions;
using Voice.Services;
using System.Runtime.InteropServices.ComTypes;
using Acr.UserDialogs;
using Voice.Controls;
using Voice.Controls.Touch;
using FFImageLoading.Forms;
using static Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ImeFlags;
namespace Voice.ViewsWPF
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LobbyPage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and also set as the BindingContext, so the XAML bindings
        /// and the handlers below share one instance; the handlers read its Orders, Lobby, CsInfo
        /// and UserData.
        /// </summary>
        public LobbyViewModel viewModel;


        /// <summary>
        /// Taken from the data item; it builds the room-specific message keys that OnAppearing and
        /// OnDisappearing must spell identically.
        /// </summary>
        public int Lobby_ID;
        private IList<int> Selected = new List<int>();
        /// <summary>
        /// Built in the constructor from Settings.BlockWord and wrapped by check.
        /// </summary>
        public WordsLibrary library;
        public ContentCheck check;
        /// <summary>
        /// Its IsActive and IsMinimized flags decide whether command messages are handled and
        /// whether detaching the page leaves the room.
        /// </summary>
        public WindowStateHelper LobbyPageWindowStateHelper = new WindowStateHelper();
        int iScrollCount = 0;
        bool CanRefreshing = true;


        LobbyQueueWPFPage LobbyQueueWPFPages;

        private List<MessageData> giftShowingArr= new List<MessageData>();
        private Boolean isShowing = false;
        private int iShowingStatusTime=0 ;
       
        private List<MessageData> giftShowingFloatArr = new List<MessageData>();

        private object giftfloatOjbect = new object();
        private Boolean isShowingFloat = false;


        private Boolean isEnterShowing = false;
        private List<MessageData> enterAnimationArr = new List<MessageData>();
        private List<MessageData> enterEffectArr = new List<MessageData>();
        private  Boolean isEffectShowing = false;

        TouchActionType tType = TouchActionType.Cancelled;
        public bool isV = false;
        public LobbyPage(LobbysDataItem dataItem)
        {
            // A null item returns before InitializeComponent, so the page has no content and
            // viewModel stays null.
            if (dataItem == null) return;
            NavigationPage.SetHasNavigationBar(this, false);
            Title = dataItem.lobby_name;
            InitializeComponent();
            // The boss seats (LobbyPage.BossSeat.cs) and the emoji panels' items (LobbyPage.Templates.cs) are built in code;
            // the keyboard's send key completes the entry, as Enter does on the desktop.
            BindableLayout.SetItemTemplate(boss, new DataTemplate(CreateBossSeatView));
            BindableLayout.SetItemTemplate(emoji_apple, CreateEmojiTemplate());
            BindableLayout.SetItemTemplate(emoji_custom, CreateCustomEmojiTemplate());
            BindableLayout.SetItemTemplate(emoji_custom_bee, CreateCircleEmojiTemplate());
            ChatEntry.KeyBoardReturnKeyAction = key => ((IEntryController)ChatEntry).SendCompleted();
            // The view model is given this page as its owner and is stored in both BindingContext
            // and the field.
            BindingContext = viewModel = new LobbyViewModel(dataItem.lobby_id, dataItem.lobby_name, this);
            // The room's first seats (as many as its bosses) go to the boss seats, the rest to play.
            viewModel.Orders.CollectionChanged += (sender, e) =>
            {
                // Example: with 2 entries in Lobby.boss and 8 orders, orders 0–1 fill the boss
                // seats and 2–7 fill play. With a null Lobby, bossCount is 0 and every order goes
                // to play. Both lists are fresh snapshots, so each change rebuilds both layouts.
                var bossCount = Math.Min(viewModel.Lobby?.boss?.Count ?? 0, viewModel.Orders.Count);
                BindableLayout.SetItemsSource(boss, viewModel.Orders.Take(bossCount).ToList());
                BindableLayout.SetItemsSource(play, viewModel.Orders.Skip(bossCount).ToList());
            };
            Lobby_ID = dataItem.lobby_id;
            // IsFirstEnter is set only when the remembered room differs from this one; reopening
            // the same room leaves it at its default.
            if (Settings.HasLobbyRoom != Lobby_ID)
            {
                viewModel.IsFirstEnter = true;
            }
            // Records this room, so the next opening compares against it.
            Settings.HasLobbyRoom = Lobby_ID;
            Settings.HasLobbyRoomName = Title;

            library = new WordsLibrary(Voice.Helpers.Settings.BlockWord);
            check = new ContentCheck(library);

            viewModel.Lobby_ID = Lobby_ID;
            // Runs after Lobby_ID is copied into the view model; the reconnection handler in
            // OnAppearing reruns the same command.
            viewModel.initLobbyCommand.Execute(null);
        }




        private async Task CheckPermissionsAndStart()
        {
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The floating button (a kept room) is hidden while the room page is open, as the phone's own room page does.
            Views.MainTabbedPage.ShowFloatButton(false);


            // ContinueWith runs this block 300 ms later on a thread-pool thread, so these
            // subscriptions do not exist until then. Calling Unsubscribe before Subscribe on the
            // same key and sender type keeps a repeated OnAppearing from registering a second
            // handler.
            Task.Delay(300).ContinueWith(t =>
            {

                MessagingCenter.Unsubscribe<LobbyViewModel, MessageData>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_" + Lobby_ID.ToString());
                MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_ORDER_CHAT);
                MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_COMMAND);
               

                MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_ORDER_CHAT, (sender, arg) =>
                {
                    viewModel.ReceiveLatestMessageCommand.Execute(arg);
                });

                MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_COMMAND, (sender, arg) =>
                {
                    // Messages are dropped only when the helper reports the window both inactive
                    // and minimised; either flag alone still lets them through.
                    if (LobbyPageWindowStateHelper.IsActive == false && LobbyPageWindowStateHelper.IsMinimized == true) return;
                    viewModel.ReceiveCommandMessageCommand.Execute(arg);
                });


                // The key carries Lobby_ID, so only gift-show messages for this room reach
                // GiftShowMessageCommand.
                MessagingCenter.Subscribe<MessageService, MessageData>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_" + Lobby_ID.ToString(), (sender, arg) =>
                {
                    GiftShowMessageCommand.Execute(arg);
                });
                MessagingCenter.Unsubscribe<MessageService, MessageData>(this, "BODY_TYPE_INROOM_MESSAGE_SHOW_" + Lobby_ID.ToString());
                MessagingCenter.Subscribe<MessageService, MessageData>(this, "BODY_TYPE_INROOM_MESSAGE_SHOW_" + Lobby_ID.ToString(), (sender, arg) =>
                {
                    EnterShowMessageCommand.Execute(arg);
                });


                MessagingCenter.Unsubscribe<MessageService, int>(this, "POPWindow_ALERT_MESSAGE");
                MessagingCenter.Subscribe<MessageService, int>(this, "POPWindow_ALERT_MESSAGE", (sender, arg) =>
                {
                    {
                        // Only codes 6 and 7 open an OK alert, each with its own text; any other
                        // code is ignored. PushModalAsync is not awaited.
                        switch (arg)
                        {
                            case 6:
                                {
                                    
                                    this.Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请选择要赠送的人"));
                                }
                                break;
                            case 7:
                                {
                                    this.Navigation.PushModalAsync(new AlertPopPage("MessageBox_OK", "", "请选择要赠送的礼物"));
                                }
                                break;
                        }
                    }
                });



                MessagingCenter.Unsubscribe<LobbyGiftsPopViewModel, int>(this, "SENDGIFT_SUCCESS");
                MessagingCenter.Subscribe<LobbyGiftsPopViewModel, int>(this, "SENDGIFT_SUCCESS", (sender, arg) =>
                {
                    {
                        // A result of 1 shows nothing. -13 and -10 get OK alerts with their own
                        // text. Any other value gets a confirm dialog, and a yes answer opens the
                        // top-up window.
                        if (arg != 1)
                        {
                            AlertPopPage alert = null;
                            if (arg == -13)
                            {
                                alert = new AlertPopPage("MessageBox_OK", "", "大厅里面没有人可以收到您的礼物");
                            }
                            else if (arg == -10)
                            {
                                alert = new AlertPopPage("MessageBox_OK", "", "礼物数量不足");
                            }
                            else
                            {
                                alert = new AlertPopPage("MSG_CONFIRM", "", "您的小鱼干不足，请先充值");
                                alert.Result += (object sender1, bool answer) =>
                                {
                                    if (answer)
                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            DependencyService.Get<IWPF>().OpenWindows(new TopUpPage(), 602, 602, 0, 1, 0, -1, -1, false, "-1", true, false, false);
                                        });
                                };
                            }
                            this.Navigation.PushModalAsync(alert);
                        }
                    }
                });


                // Like the others, this subscription is preceded by a matching Unsubscribe, and
                // OnDisappearing removes it.
                MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_NOTICE);
                MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_NOTICE, (sender, arg) =>
                {
                    viewModel.SetMarqueeCommand.Execute(arg);
                });
            });

            // These gift-finish, float and effect handlers are registered immediately, not after
            // the delay, so they are in place as soon as the page appears.
            MessagingCenter.Unsubscribe<MessageService, string>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_OVER");
            MessagingCenter.Subscribe<MessageService, string>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_OVER", (sender, arg) =>
            {
                GiftShowMessageFinished(arg);
            });

            MessagingCenter.Unsubscribe<MessageService, string>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_OVER_EFFECT");
            // The handler is async and awaits EffectShowWindowFinished, but the publisher does not
            // wait for it to finish.
            MessagingCenter.Subscribe<MessageService, string>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_OVER_EFFECT", async (sender,arg) =>
            {
                await EffectShowWindowFinished(arg);
            });

            MessagingCenter.Unsubscribe<MessageService, object>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_OVER_FLOAT");
            MessagingCenter.Subscribe<MessageService, object>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_OVER_FLOAT", (sender, arg) =>
            {
                GiftShowFloatFinished(arg);
            });

            MessagingCenter.Unsubscribe<MessageService, object>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_FLOAT_CLICK");
            MessagingCenter.Subscribe<MessageService, object>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_FLOAT_CLICK", (sender, arg) =>
            {
                GiftShowFloatClick(arg);
            });
            
            // Runs on every appearance, including when a popup or page opened over this one
            // closes.
            viewModel.getUserInfoCommand.Execute(null);
           
            MessagingCenter.Unsubscribe<MessageService, int>(this, "RECONNECTION_STATUS_HOME");
            MessagingCenter.Subscribe<MessageService, int>(this, "RECONNECTION_STATUS_HOME", async (sender, arg) =>
            {
                // Status 1 reloads the room only once user data has been loaded; other statuses
                // are ignored.
                if (arg == 1 && viewModel.UserData != null)
                    viewModel.initLobbyCommand.Execute(null);
            });
        }
        /// <summary>
        /// The room is left when the page is closed: on the phone, when it leaves the navigation
        /// stack (关闭, the back key, another room) unless it was minimised, which keeps the room as
        /// the desktop's minimised window does. It disappears under every alert, popup or page
        /// opened over it too, and stays in its room then.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent == null && !LobbyPageWindowStateHelper.IsMinimized)
                leaveHome();
        }
        protected override void OnDisappearing()
        {
            // Because this also fires while an alert, popup or page covers the room, the page
            // receives none of these messages until OnAppearing registers them again.
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_" + Lobby_ID.ToString());
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_ORDER_CHAT);
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_COMMAND);
            MessagingCenter.Unsubscribe<LobbyGiftsPopViewModel, int>(this, "SENDGIFT_SUCCESS");
            MessagingCenter.Unsubscribe<MessageService, int>(this, "POPWindow_ALERT_MESSAGE");
            MessagingCenter.Unsubscribe<MessageService, string>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_OVER");
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, "BODY_TYPE_INROOM_MESSAGE_SHOW_" + Lobby_ID.ToString());
            MessagingCenter.Unsubscribe<MessageService, object>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_OVER_FLOAT");
            MessagingCenter.Unsubscribe<MessageService, object>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_FLOAT_CLICK");
            MessagingCenter.Unsubscribe<MessageService, string>(this, "BODY_TYPE_GIFT_SHOW_MESSAGE_OVER_EFFECT");
            MessagingCenter.Unsubscribe<MessageService, int>(this, "RECONNECTION_STATUS_HOME");
            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_NOTICE);
        }









        private void LobbyTop_Tapped(object sender, EventArgs e)
        {
            // The heartbeat is restarted before the fast-click check, so even a rejected tap
            // restarts it.
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            if (Helper.IsFastClick(400)) return;
            // Opens the room's top page through the IWPF window service for this lobby id.
            DependencyService.Get<IWPF>().OpenWindows(new LobbyTopPage(viewModel.Lobby.lobby_id), 342, 682, 0, 3, 0, -1, -1, false, "-1", true, false, false);
        }

        private void Show_Clicked(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // Mic-control mode is kept only in the button's own text: "控麦" means off, and tapping
            // switches to "控麦中" in red. There is no fast-click check here.
            if (control.Text == "控麦") {
                control.Text = "控麦中";
                control.BackgroundColor = Color.FromHex("e32330");
                // A seat is dimmed to 0.4 when its TabIndex is below 1000 or the first image in
                // its second child Grid is visible; otherwise it is shown at full opacity. These
                // casts require at least one boss seat and the seat layout built by
                // CreateBossSeatView: a StackLayout whose child 1 is a Grid holding a CachedImage
                // first. Only the first boss seat is checked.
                if ((((StackLayout)boss.Children[0]).TabIndex < 1000 || ((CachedImage)((Grid)((StackLayout)boss.Children[0]).Children[1]).Children[0]).IsVisible))
                {
                    ((StackLayout)boss.Children[0]).Opacity = 0.4;
                }
                else
                {
                    ((StackLayout)boss.Children[0]).Opacity = 1;
                }

                // The same dimming rule is applied to every play seat.
                foreach (StackLayout item in play.Children)
                {
                    if (item.TabIndex < 1000 || ((CachedImage)((Grid)item.Children[1]).Children[0]).IsVisible) 
                    {
                        item.Opacity = 0.4;
                    }
                    else
                    {
                        item.Opacity = 1;
                    }
                }
            }
            else
            {
                // Leaving mic-control mode restores the label, the green colour and full opacity
                // on the boss layout, its first seat and every play seat.
                control.Text = "控麦";
                control.BackgroundColor = Color.FromHex("36c67d");
                boss.Opacity = 1;
                ((StackLayout)boss.Children[0]).Opacity = 1;

                foreach (StackLayout item in play.Children)
                {
                    item.Opacity = 1;
                }
            }

        }

        private void Emoji_Clicked(object sender, EventArgs e)
        {
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            if (Helper.IsFastClick(400)) return;
            // The gift panel and any pop opened through the IWPF service are closed first, so
            // opening one of the two panels hides the other.
            LobbyGiftFrameP.IsVisible = false;
            DependencyService.Get<IWPF>().ClosePop("");
            if (LobbyEmojiView.IsVisible == true)
            {
                LobbyEmojiView.IsVisible = false;
            }
            else
            {
                LobbyEmojiView.IsVisible = true;
            }
        }

        private void GiftClicked(object sender, EventArgs e)
        {
            // Unlike the other buttons, the fast-click check comes before the heartbeat restart,
            // so a rejected tap does not restart it.
            if (Helper.IsFastClick(400)) return;

            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            LobbyEmojiView.IsVisible = false;
            if (LobbyGiftFrameP.IsVisible == true)
            {
                LobbyGiftFrameP.IsVisible = false;
                // Closing also takes focus off the panel and closes any pop opened through the
                // IWPF service.
                LobbyGiftFrameP.Unfocus();
                DependencyService.Get<IWPF>().ClosePop("");
            }
            else
            {
                // Each opening builds a new gift popup from the current Orders, CsInfo and lobby
                // id. The frame borrows its Content and BindingContext, so the panel reflects the
                // seats as they are at the moment it opens.
                var pop = new LobbyGiftsPopPage(viewModel.Orders, viewModel.CsInfo, viewModel.Lobby.lobby_id,2);
                LobbyGiftFrame.BindingContext = pop.BindingContext;
                LobbyGiftFrame.Content = pop.Content;
                LobbyGiftFrameP.IsVisible = true;
                LobbyGiftFrameP.Focus();
            }
        }

        private void Microphone_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) return;
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // The popup opens in UPMIC mode and gets this page's BindingContext, which is the view
            // model.
            MCPopPage mCPop = new MCPopPage(MCPopPage.LobbyPopType.UPMIC, Lobby_ID,BindingContext);
            Navigation.PushModalAsync(mCPop);
        }
        
        private void DownMic_Clicked(object sender, EventArgs e)
        {
            if (Helper.IsFastClick(400)) return;
            LobbyHeartBeatHelper.Instant().HeartBeatTicketRestart();
            // The popup opens in DOWNMIC mode with the same view model.
            MCPopPage mCPop = new MCPopPage(MCPopPage.LobbyPopType.DOWNMIC, Lobby_ID,BindingContext);
            Navigation.PushModalAsync(mCPop);

            // Stepping down also resets mic-control mode, exactly as Show_Clicked's off branch
            // does, so the label and seat opacity return to normal.
            control.Text = "控麦";
            control.BackgroundColor = Color.FromHex("36c67d");
            boss.Opacity = 1;
            ((StackLayout)boss.Children[0]).Opacity = 1;

            foreach (StackLayout item in play.Children)
            {
                item.Opacity = 1;
            }

        }

       

       
       

        private void Setting_BindingContextChanged(object sender, EventArgs e)
        {
        }
    }
}
