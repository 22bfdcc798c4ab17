/*
 * Manages the chat page's input area and its replies to appointment orders. Focus, unfocus and
 * keyboard-height events all resize scrollView from the cached nowContentHeight minus chaHeight.
 * While a keyboard is up, the keyboard height less its recorded offset is also subtracted. Text
 * can be sent from the return key or the send button. Both paths stop on a blacklist row, mask
 * sensitive words and pass the text to ViewModel.SendCommand. Accepting or refusing an appointment
 * request subscribes a one-shot MessagingCenter handler, asks the room service for the room, and
 * posts the resulting room id to that handler.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System.Windows.Input;
using Voice.Models;
using Voice.Helpers;
using System.IO;
using Plugin.Media;
using Acr.UserDialogs;
using Voice.Services;
using Voice.Interface;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Agora.Full.Forms;
using Timer = System.Timers.Timer;
namespace Voice.Views
{
    public partial class ChatPage : ContentPage
    {

        /// <summary>
        /// 输入框聚焦
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void InputFocused(object sender, EventArgs args)
        {
            Console.WriteLine(string.Format("----InputFocused-:nowKeyboardHight--111:{0}:Content.Bounds.Height：{1}; setting.screenHight{2}--", nowKeyboardHight, Content.Bounds.Height, Settings.ScreenBoundHeight));

            // nowContentHeight is captured once, by whichever handler runs first. Every later
            // resize is then measured against the page height taken before any keyboard shrank it.
            // Each entry point repeats this guard because any of them may run first.
            if (nowContentHeight == 0)
            {
                nowContentHeight = (int)Content.Bounds.Height;
            }

            // On Android the layout is adjusted here on focus. On iOS the same work waits in
            // KeyboardHeightChange until a real keyboard height is reported.
            if (Device.RuntimePlatform == Device.Android)
            {

                // initChatView also sets the height without the keyboard. The next statement
                // replaces that value whenever a keyboard height is already known.
                initChatView();

                if (nowKeyboardHight > 0)
                {
                    // Example: content 800, chaHeight 100, keyboard 300, offset 10 gives 800 - 100
                    // - (300 - 10) = 410.
                    scrollView.HeightRequest = nowContentHeight - chaHeight - (nowKeyboardHight - nowKeyboardHightOffset);
                }

                // initChatView has just hidden every panel in this list except Zhan_detail. In
                // practice this branch runs when the Zhan panel is open, closing the keyboard and
                // restoring the full height.
                if (Voice_detail.IsVisible || Image_detail.IsVisible || Phone_detail.IsVisible || Gifts_detail.IsVisible || More_detail.IsVisible || details.IsVisible || Emoji_detail.IsVisible || Zhan_detail.IsVisible)
                {
                    InputUnfocused(null, null);
                }
                // KeepOpen is set after the optional InputUnfocused call, because
                // ForceCloseKeyboard inside it clears the flag.
                ChatEntry.KeepOpen = true;
                ScrollTo(null, ScrollToPosition.End);
            }
        }



        /// <summary>
        /// 输入框失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void InputUnfocused(object sender, EventArgs args)
        {
            // Called with null arguments by many handlers. It closes the keyboard, then gives the
            // message area the full height with no keyboard subtracted.
            ForceCloseKeyboard();
            if (nowContentHeight == 0)
            {
                nowContentHeight = (int)Content.Bounds.Height;
            }

            scrollView.HeightRequest = nowContentHeight - chaHeight;
        }


        /// <summary>
        /// 输入框聚焦 － 解决键盘高度不稳定问题
        /// </summary>
        private void KeyboardHeightChange(int newKeyboardHight)
        {
            if (nowContentHeight == 0)
            {
                nowContentHeight = (int)Content.Bounds.Height;
            }

            // Reports above 20 are treated as a real keyboard height. Reports of 20 or less are
            // kept as an offset value and also act as a close signal further down.
            if (newKeyboardHight > 20)
            {
                // The condition reduces to "differs from the stored value". Settings keeps the
                // latest real height for code outside this page.
                if (Settings.KeyBoardHeight == 0 || Settings.KeyBoardHeight != newKeyboardHight)
                    Settings.KeyBoardHeight = newKeyboardHight;

                // The first real height is applied at once. Later reports re-layout only when the
                // value changes. Example: 280 applies, then 320 applies, then a repeated 320 does
                // nothing.
                if (nowKeyboardHight == 0)
                {
                    nowKeyboardHight = newKeyboardHight;
                    scrollView.HeightRequest = nowContentHeight - chaHeight - (nowKeyboardHight - nowKeyboardHightOffset);
                }
                else if (newKeyboardHight > 20 && nowKeyboardHight > 20 && newKeyboardHight != nowKeyboardHight)
                {
                    nowKeyboardHight = newKeyboardHight;
                    scrollView.HeightRequest = nowContentHeight - chaHeight - (nowKeyboardHight - nowKeyboardHightOffset);
                }

            }

            else
            {
                // Each offset store keeps only the first nonzero small value. Example: reports of
                // 0, then 15, then 10 leave the offset at 15, because 0 leaves the field at zero
                // and 10 arrives once it is set.
                if (Settings.KeyBoardHeightOffset == 0)
                    Settings.KeyBoardHeightOffset = newKeyboardHight;

                if (nowKeyboardHightOffset == 0)
                    nowKeyboardHightOffset = newKeyboardHight;

            }


            // A small report means the keyboard is gone. The entry is released, but scrollView
            // keeps whatever height it had.
            if (newKeyboardHight <= 20)
            {
                ForceCloseKeyboard();
            }

            // This is the iOS counterpart of the Android focus path in InputFocused. It runs only
            // once a real keyboard height arrives, so the subtraction uses the current value.
            if (Device.RuntimePlatform == Device.iOS && newKeyboardHight > 20)
            {

                initChatView();

                if (nowKeyboardHight > 0)
                {
                    scrollView.HeightRequest = nowContentHeight - chaHeight - (nowKeyboardHight - nowKeyboardHightOffset);
                }

                if (Voice_detail.IsVisible || Image_detail.IsVisible || Phone_detail.IsVisible || Gifts_detail.IsVisible || More_detail.IsVisible || details.IsVisible || Emoji_detail.IsVisible)
                {
                    InputUnfocused(null, null);
                }
                ChatEntry.KeepOpen = true;
                ScrollTo(null, ScrollToPosition.End);
            }
        }

        /// <summary>
        /// KeepOpen is cleared first. Disabling and re-enabling the entry makes it give up input
        /// while leaving it usable. The platform IKeyboardHelper from DependencyService then hides
        /// the keyboard.
        /// </summary>
        private void ForceCloseKeyboard()
        {
            ChatEntry.KeepOpen = false;
            ChatEntry.IsEnabled = false;
            ChatEntry.IsEnabled = true;

            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
        }

        /// <summary>
        /// Tab handler for the emoji sets. The sender and every sibling must be StackLayouts,
        /// otherwise the cast yields null and the color assignment throws. All siblings turn white,
        /// the sender is highlighted, and only emoji_custom stays visible.
        /// </summary>
        private void Emoji_Custom(object sender, EventArgs e)
        {
            var itemsS = (sender as StackLayout).Parent as StackLayout;
            foreach (var layout in itemsS.Children)
            {
                var content = layout as StackLayout;
                content.BackgroundColor = Color.White;
            }
            (sender as StackLayout).BackgroundColor = Color.FromHex("#f6f6f9");
            emoji_custom_inter.IsVisible = false;
            emoji_apple.IsVisible = false;
            emoji_custom.IsVisible = true;
            emoji_custom_bee.IsVisible = false;
        }

        private void Emoji_Custom_Tapped(object sender, EventArgs e)
        {


            try
            {
                // The tap parameter carries the emoji file path. It is wrapped as a single
                // CustomEmoji MediaFile with no preview and handed to SendMediaCommand.
                var path = (e as TappedEventArgs).Parameter.ToString();

                IList<MediaFile> src = new List<MediaFile>();

                src.Add(new MediaFile
                {
                    PreviewPath = null,
                    Path = path,
                    Type = MediaFileType.CustomEmoji
                });
                ViewModel.SendMediaCommand.Execute(src);
                
                // On iOS the scroll to the end is delayed briefly so it follows the list update
                // caused by the send.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    Task.Delay(30).ContinueWith((t) =>
                    {
                        ScrollTo(null, ScrollToPosition.End);
                    });
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing tap parameter, shows a short "send failed" toast
                // instead of propagating.
                Toast("发送失败", Plugins.Toast.Abstractions.ToastLength.Short);
            }
        }


        /// <summary>
        /// Opens a new SqlDB on each call and looks up the chat partner's blacklist row. When that
        /// user is blocked, it sends a notice through SendBlackClientCommand and returns true so
        /// the caller aborts its send.
        /// </summary>
        public bool GetBlackListItem() {            
            SqlDB internalDB = new SqlDB();
            bool is_blackList = false;

            var row = internalDB?.GetBlackTable(ViewModel.ToUserData.user_id);

            if (row != null &&  row.IsBlack) {
                is_blackList = true;
                ViewModel.OutGoingText = "拉黑后无法聊天";
                ViewModel.SendBlackClientCommand.Execute(null);
            }

            return is_blackList;
        }
        /// <summary>
        /// A new Command is built each time the property is read. ReturnSendChat's task is not
        /// awaited, so the command returns before the send completes.
        /// </summary>
        public ICommand ReturnSendChatCommand => new Command(async () =>
        {
            ReturnSendChat();
        });

        /// <summary>
        /// 回车发送消息
        /// </summary>

        private async Task ReturnSendChat()
        {
            if (GetBlackListItem())
                return;

            var text = ChatEntry.Text;
            // On Android focus is requested again after the return key, keeping the keyboard up
            // for the next message.
            if (Device.RuntimePlatform == Device.Android)
            {
                ChatEntry.Focus();
            }

            // Empty or whitespace-only text is not sent.
            if (text.Length == 0 || text.Trim().Length == 0)
                return;

            CheckWordIni();  //内容检测
            // Words found by ContentCheck are masked with '*' before the text reaches the view
            // model.
            string checkText = check.SensitiveWordsReplace(text, '*');

            ViewModel.OutGoingText = checkText;
            ViewModel.SendCommand.Execute(null);
            // Clearing the entry fires ChatEntry_TextChanged, which hides the send button again.
            ChatEntry.Text = "";
            if (Device.RuntimePlatform == Device.iOS)
            {
                Task.Delay(30).ContinueWith((t) =>
                {
                    ScrollTo(null, ScrollToPosition.End);
                });
            }
        }
        /// <summary>
        /// The word library and checker are built lazily from Settings.BlockWord and cached in
        /// fields. A later change to Settings.BlockWord is not picked up once they exist.
        /// </summary>
        private void CheckWordIni()
        {
            if (library == null)
            {
                library = new WordsLibrary(Settings.BlockWord);
            }

            if (check == null)
            {
                check = new ContentCheck(library);
            }
        }


        /// <summary>
        /// Send-button path. It matches ReturnSendChat except that it tolerates null text and does
        /// not refocus the entry on Android.
        /// </summary>
        void ChatEntry_Click(object sender, EventArgs e)
        {

            if (GetBlackListItem())
                return;

            var text = ChatEntry.Text;
            if (text == null || text.Trim().Length == 0)
                return;

            CheckWordIni();  //内容检测
            string checkText = check.SensitiveWordsReplace(text, '*');

            ViewModel.OutGoingText = checkText;
            ViewModel.SendCommand.Execute(null);
            ChatEntry.Text = "";
            if (Device.RuntimePlatform == Device.iOS)
            {
                Task.Delay(30).ContinueWith((t) =>
                {
                    ScrollTo(null, ScrollToPosition.End);
                });
            }

        }

        /// <summary>
        /// Closes the bottom panels except Zhan_detail and resets their tab icons to the unselected
        /// images. It then restores the message area to the height used when no keyboard is
        /// showing.
        /// </summary>
        private void initChatView()
        {
            details.IsVisible = false;
            Emoji_detail.IsVisible = false;

            (Voice_Icon.Children[0] as Image).Source = "tabVoiceIcon.png";
            (Image_Icon.Children[0] as Image).Source = "tabPhotoIcon.png";
            (Phone_Icon.Children[0] as Image).Source = "tabCameraIcon.png";
            (Gifts_Icon.Children[0] as Image).Source = "tabGiftsIcon.png";
            (Emoji_Icon.Children[0] as Image).Source = "tabEmojiIcon.png";
            (More_Icon.Children[0] as Image).Source = "tabMoreIcon.png";

            Voice_detail.IsVisible = false;
            Image_detail.IsVisible = false;
            Phone_detail.IsVisible = false;
            Gifts_detail.IsVisible = false;
            More_detail.IsVisible = false;
            scrollView.HeightRequest = nowContentHeight - chaHeight;
        }

        /// <summary>
        /// Same tab logic as Emoji_Custom, but only emoji_custom_bee is left visible.
        /// </summary>
        private void Emoji_Custom_Bee(object sender, EventArgs e)
        {
            var itemsS = (sender as StackLayout).Parent as StackLayout;
            foreach (var layout in itemsS.Children)
            {
                var content = layout as StackLayout;
                content.BackgroundColor = Color.White;
            }
            (sender as StackLayout).BackgroundColor = Color.FromHex("#f6f6f9");
            emoji_custom_inter.IsVisible = false;
            emoji_apple.IsVisible = false;
            emoji_custom.IsVisible = false;
            emoji_custom_bee.IsVisible = true;
        }

        /// <summary>
        /// Focus is requested again after Completed so the entry does not lose it when the return
        /// key is used.
        /// </summary>
        private void ChatEntry_Completed(object sender, EventArgs e)
        {
            ChatEntry.Focus();

        }



        void TapGestureRecognizer_Tapped_1(System.Object sender, System.EventArgs e)
        {
            ChatEntry.Focus();
        }

        private void MessagesListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {

            // When Helper.IsFastClick(500) reports a repeat, the event is ignored. Otherwise
            // tapping a message closes the panels and the keyboard.
            if (Helper.IsFastClick(500)) // 500bm
                return;

            initChatView();
            InputUnfocused(null, null);
        }

        private void MessagesListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

            // Same debounce-and-close behaviour as item taps, since selection can fire alongside
            // or instead of a tap.
            if (Helper.IsFastClick(500)) // 500bm
                return;

            initChatView();
            InputUnfocused(null, null);
        }

        private void MessagesListView_Scrolled(object sender, ScrolledEventArgs e)
        {

        }
        private void SiadanUi_ItemTapped(object sender, EventArgs e)
        {
            // Same debounce-and-close behaviour, applied to this tapped element.
            if (Helper.IsFastClick(500)) // 500bm
                return;

            initChatView();
            InputUnfocused(null, null);
        }
        private void ChatEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The send button is shown or hidden through Opacity. It changes only from exactly 0
            // or exactly 1, so any other opacity set elsewhere is left as is.
            if (ChatEntry.Text != null && ChatEntry.Text.Length > 0)
            {
                if (btnSendMessage.Opacity == 0)
                {
                    btnSendMessage.Opacity = 1;
                }
            }
            else
            {
                if (btnSendMessage.Opacity == 1)
                {
                    btnSendMessage.Opacity = 0;
                }
            }
        }

        public async Task CsRefuseAppointOrderClick(MessageData message)
        {
            // Acts only on appointment-request messages. The room id comes from Content.Extra,
            // with empty meaning 0. Non-numeric text makes Convert.ToInt32 throw.
            if (message != null && message.Content.Link == "Enjoy_AppointCS_BossAsk")
            {
                var Room_ID = string.IsNullOrEmpty(message.Content.Extra) ? 0 : Convert.ToInt32(message.Content.Extra);

                // Unsubscribing before subscribing leaves one handler. The handler removes itself
                // on its first message, so it runs once per click.
                MessagingCenter.Unsubscribe<MessageService, int>(this, "APPOINTCS_CSINROOM_REFUSE_SUCCESS");
                MessagingCenter.Subscribe<MessageService, int>(this, "APPOINTCS_CSINROOM_REFUSE_SUCCESS", (sender2, arg2) =>
                {
                    MessagingCenter.Unsubscribe<MessageService, int>(this, "APPOINTCS_CSINROOM_REFUSE_SUCCESS");
                    // A positive room id means the refusal can proceed. A refuse notice and a
                    // hidden result of "0" go to the requester, and the room queue is left in the
                    // background without waiting.
                    if (arg2 > 0)
                    {
                        orderRemindMessage.SendAppointCSMessage(message.User_id.ToString(), OrderRemindMessage.PAYOrderStatus.Enjoy_AppointCS_CSRefuse);
                        orderRemindMessage.SendAppointCSHiddenCommand(message.User_id.ToString(), MessageService.BODY_TYPE_ENJOY_APPOINT_CS + "_CSResult", "0");
                        Task.Run(async () =>
                        {
                            await roomService.LeaveRoomQueueAsync(Room_ID, message.To_user_id, forceRefresh: true);
                        });

                    }
                    else
                    {
                        // A zero id means the request has timed out or been cancelled, and the
                        // user only gets an OK alert.
                        AlertBox("已超时或老板已取消", "PublicMessageBox_OK");
                    }
                });

                // Every outcome clears Settings.HasCSRoom and posts either the returned room id or
                // 0 to the handler above. This includes a null reply and a non-positive room_id.
                var data = await roomService.CSInRoomAsync(Room_ID, forceRefresh: true);
                if (data != null)
                {
                    if (data.room_id > 0)
                    {
                        MessagingCenter.Send(new MessageService(), "APPOINTCS_CSINROOM_REFUSE_SUCCESS", data.room_id);
                        Settings.HasCSRoom = 0;
                    }
                    else
                    {
                        Settings.HasCSRoom = 0;
                        MessagingCenter.Send(new MessageService(), "APPOINTCS_CSINROOM_REFUSE_SUCCESS", 0);
                    }
                }
                else
                {
                    Settings.HasCSRoom = 0;
                    MessagingCenter.Send(new MessageService(), "APPOINTCS_CSINROOM_REFUSE_SUCCESS", 0);
                }
            }
        }
        public async Task CsAgreeAppointOrderClick(MessageData message)
        {
            if (message == null)
                return;

            // The message is kept in cellMessageData so CsAgreeAppointCSOrderDeal can still reach
            // it after the confirmation popup.
            cellMessageData = message;

            if (message.Content.Link == "Enjoy_AppointCS_BossAsk")
            {
                MessagingCenter.Unsubscribe<MessageService, int>(this, "APPOINTCS_CSINROOM_SUCCESS");
                MessagingCenter.Subscribe<MessageService, int>(this, "APPOINTCS_CSINROOM_SUCCESS", (sender, roomID) =>
                {
                    MessagingCenter.Unsubscribe<MessageService, int>(this, "APPOINTCS_CSINROOM_SUCCESS");

                    if (roomID > 0)
                    {
                        // CellRoom_ID holds the room for BossOrdersPage, which is opened later,
                        // possibly after the popup.
                        CellRoom_ID = roomID;

                        Int32 HasEnjoyRoom = Settings.HasEnjoyRoom;
                        Int32 HasSystemRoom = Settings.HasSystemRoom;
                        Int32 HasLobbyRoom = Settings.HasLobbyRoom;
                        Int32 HasCSRoom = Settings.HasCSRoom;

                        // If any room flag is set, the user must agree to leave that room first.
                        // Removing and re-adding the handler keeps exactly one
                        // HasOtherRoomIDAlertResult attached while the OK/Cancel popup is open.
                        if (HasEnjoyRoom > 0 || HasSystemRoom > 0 || HasLobbyRoom > 0 || HasCSRoom > 0)
                        {
                            OkCancelResultAction -= HasOtherRoomIDAlertResult;
                            OkCancelResultAction += HasOtherRoomIDAlertResult;
                            AlertBox("退出当前房间进行接单", "PublicMessageBox_OKCancel");
                        }
                        else
                        {
                            CsAgreeAppointCSOrderDeal();
                        }
                    }
                    else
                    {
                        // The handler is detached so the OK on this timeout alert cannot start the
                        // room-leaving flow through AlertBox.
                        OkCancelResultAction -= HasOtherRoomIDAlertResult;
                        AlertBox("已超时或老板已取消", "PublicMessageBox_OK");
                    }
                });

                // Room id parsing follows the refuse path: empty Extra gives 0, and non-numeric
                // text throws.
                var Room_ID = string.IsNullOrEmpty(cellMessageData.Content.Extra) ? 0 : Convert.ToInt32(cellMessageData.Content.Extra);

                var data = await roomService.CSInRoomAsync(Room_ID, forceRefresh: true);
                if (data != null)
                {
                    if (data.room_id > 0)
                    {
                        MessagingCenter.Send(new MessageService(), "APPOINTCS_CSINROOM_SUCCESS", data.room_id);
                    }
                    else
                    {
                        MessagingCenter.Send(new MessageService(), "APPOINTCS_CSINROOM_SUCCESS", 0);
                    }
                }
                else
                {
                    MessagingCenter.Send(new MessageService(), "APPOINTCS_CSINROOM_SUCCESS", 0);
                }

            }
        }

        /// <summary>
        /// Detaches itself first, so one popup answer triggers it only once. Cancel stops the flow.
        /// OK leaves the other rooms, shows a loading mask for 1300 ms, then accepts the order.
        /// </summary>
        private async void HasOtherRoomIDAlertResult(bool isContinue)
        {
            OkCancelResultAction -= HasOtherRoomIDAlertResult;

            if (!isContinue)
            {
                return;
            }

            await QuitAllOtherRoomDeal();

            Dialogs.ShowLoading(null, MaskType.Clear);
            Task.Delay(1300).ContinueWith((t) =>
            {
                Dialogs.HideLoading();

                // This runs on the delay's continuation, not the UI thread.
                // CsAgreeAppointCSOrderDeal moves its navigation onto the main thread itself.
                CsAgreeAppointCSOrderDeal();
            });
        }

        /// <summary>
        /// Leaves every room the Settings flags report, in order. The enjoy-room branch clears the
        /// lobby flag before HasLobbyRoom is read, so the lobby branch runs only when no enjoy room
        /// was set.
        /// </summary>
        private async Task QuitAllOtherRoomDeal()
        {
            //退出语音房
            Int32 HasEnjoyRoom = Settings.HasEnjoyRoom;
            if (HasEnjoyRoom > 0)
            {
                Settings.HasSystemRoom = 0;
                Settings.HasEnjoyRoom = 0;
                Settings.HasLobbyRoom = 0;
                Settings.IsMicMute = false;
                Settings.HasLobbyRoomQueue = false;

                // The room queue is left with the current user's id before the audio sessions are
                // torn down.
                await roomService.LeaveRoomQueueAsync(HasEnjoyRoom, ViewModel.UserData.user_id, forceRefresh: true);
                OnEndSession(null);
            }

            Int32 HasSystemRoom = Settings.HasSystemRoom;

            //退出大厅房间
            Int32 HasLobbyRoom = Settings.HasLobbyRoom;
            if (HasLobbyRoom > 0)
            {
                Settings.HasSystemRoom = 0;
                Settings.HasEnjoyRoom = 0;
                Settings.HasLobbyRoom = 0;
                Settings.IsMicMute = false;
                Settings.HasLobbyRoomQueue = false;
                await lobbyService.LeaveLobbyQueueAsync(HasLobbyRoom, ViewModel.UserData.user_id, 0, 0);
                OnEndSession(null);
            }

            //退出接单房间
            Int32 HasCSRoom = Settings.HasCSRoom;
            // A previously joined CS room is left through CSOutQueueAsync, and its flag is cleared
            // after the call returns.
            if (HasCSRoom > 0)
            {
                await roomService.CSOutQueueAsync(0, true);
                Settings.HasCSRoom = 0;
            }
        }
        /// <summary>
        /// Relies on cellMessageData and CellRoom_ID set by CsAgreeAppointOrderClick. It sends a
        /// hidden result of "1", then opens BossOrdersPage for that room on the main thread.
        /// </summary>
        private async Task CsAgreeAppointCSOrderDeal()
        {
            orderRemindMessage.SendAppointCSHiddenCommand(cellMessageData.User_id.ToString(), MessageService.BODY_TYPE_ENJOY_APPOINT_CS + "_CSResult", "1");

            Device.BeginInvokeOnMainThread(() =>
            {
                var pages = new BossOrdersPage(CellRoom_ID, "cs");
                Application.Current.MainPage.Navigation.PushAsync(pages);
            });
        }


        /// <summary>
        /// Each popup answer is forwarded to whatever OkCancelResultAction holds when the user
        /// responds, not when the popup opened. Off the main thread, the push is marshalled through
        /// Device.BeginInvokeOnMainThread.
        /// </summary>
        private void AlertBox(string messagestr, string BoxType = "PublicMessageBox_OK")
        {
            var vpage = new AlertPopPage(BoxType, messagestr);
            vpage.Result += (sender1, e1) =>
            {
                if (OkCancelResultAction != null)
                {
                    OkCancelResultAction.Invoke(e1);
                }
            };

            if (Xamarin.Essentials.MainThread.IsMainThread)
            {

                Application.Current.MainPage.Navigation.PushPopupAsync(vpage);
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {

                    Navigation.PushPopupAsync(vpage);
                });

            }
        }
        /// <summary>
        /// Clears the listed handlers from the Agora engine and messaging instances, then leaves
        /// both channels. The two blocks catch separately, so a failure in one still lets the other
        /// run.
        /// </summary>
        private void OnEndSession(object param)
        {
            if (AgoraService.Current != null)
            {
                try
                {

                    Helper.ClearAllEvents(AgoraService.Current, "JoinChannelSuccess");
                    Helper.ClearAllEvents(AgoraService.Current, "OnDisconnected");
                    Helper.ClearAllEvents(AgoraService.Current, "OnNewStream");
                    Helper.ClearAllEvents(AgoraService.Current, "OnInfoUpdate");
                    Helper.ClearAllEvents(AgoraService.Current, "onMuteAudio");
                    Helper.ClearAllEvents(AgoraService.Current, "onEnableVideo");
                    Helper.ClearAllEvents(AgoraService.Current, "OnUserJoinedChannel");

                    Helper.ClearAllEvents(AgoraService.Current, "onStreamMessageReceive");
                    Helper.ClearAllEvents(AgoraService.Current, "onConnectionNetWorkStateChanged");
                    Helper.ClearAllEvents(AgoraService.Current, "onAudioVolumeIndication");
                    AgoraService.Current.LeaveChannel();

                }
                catch (Exception ee)
                {
                    Console.WriteLine(ee);
                }
            }

            if (AgoraServiceRTM.Current != null)
            {
                try
                {
                    Helper.ClearAllEvents(AgoraServiceRTM.Current, "onSendChannelMessageResult");
                    Helper.ClearAllEvents(AgoraServiceRTM.Current, "JoinChannelSuccess");
                    Helper.ClearAllEvents(AgoraServiceRTM.Current, "onMessageReceived");
                    Helper.ClearAllEvents(AgoraServiceRTM.Current, "onSendMessageResult");
                    AgoraServiceRTM.Current.LeaveChannel();
                }
                catch (Exception ee)
                {
                    Console.WriteLine(ee);
                }
            }
        }

        private void MessagesListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Diagnostic log with a millisecond timestamp for each appearing list item.
            Console.WriteLine("----------chat page: MessagesListView_ItemAppearing9999999:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:FFF") + "--------------------");
        }

        private void Zhan_clicked(object sender, EventArgs e)
        {
            // Closes the keyboard first so the panel height below is not reduced twice.
            InputUnfocused(null, null);
            if (Zhan_detail.IsVisible)
            {
                details.IsVisible = false;
                (Zhan_Icon.Children[0] as Image).Source = "tabBPIcon.png";
                Zhan_detail.IsVisible = false;
                scrollView.HeightRequest = nowContentHeight - chaHeight;
            }
            else
            {
                // Opening the panel loads its gift list with the argument 11. It then shows this
                // panel, hides the others and marks only the Zhan icon as selected.
                ViewModel.LoadGiftsCommand.Execute(11);
                details.IsVisible = true;
                Zhan_detail.IsVisible = true;

                (Voice_Icon.Children[0] as Image).Source = "tabVoiceIcon.png";
                (Image_Icon.Children[0] as Image).Source = "tabPhotoIcon.png";
                (Phone_Icon.Children[0] as Image).Source = "tabCameraIcon.png";
                (Gifts_Icon.Children[0] as Image).Source = "tabGiftsIcon.png";
                (Emoji_Icon.Children[0] as Image).Source = "tabEmojiIcon.png";
                (More_Icon.Children[0] as Image).Source = "tabMoreIcon.png";
                (Zhan_Icon.Children[0] as Image).Source = "tabBPIconS.png";

                Emoji_detail.IsVisible = false;
                Voice_detail.IsVisible = false;
                Image_detail.IsVisible = false;
                Phone_detail.IsVisible = false;
                Gifts_detail.IsVisible = false;
                More_detail.IsVisible = false;

                // The message area gives up a further 220 units to make room for the open panel.
                scrollView.HeightRequest = nowContentHeight - chaHeight - 220;
            }
            ScrollTo(null, ScrollToPosition.End);
        }


        private void SNum_Tapped(object sender, EventArgs e)
        {

            // Toggles slayout's visibility on each tap.
            if (slayout.IsVisible)

            {
                slayout.IsVisible = false;
            }
            else
            {
                slayout.IsVisible = true;
            }
        }
    }




}
