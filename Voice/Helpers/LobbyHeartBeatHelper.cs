/*
 * Runs an inactivity check for a lobby room through one shared instance from Instant().
 * HeartBeatInit starts a single repeating two-minute timer, and each tick compares the time since
 * HeartbeatBeginTicket with a twenty-minute limit. Past the limit a confirmation popup is pushed.
 * Confirming restarts the count through HeartBeatTicketRestart. Declining removes the LobbyPage,
 * clears the room entries in Settings, sends the queue-leave request to the server and leaves both
 * Agora channels. The timer ends itself once isTimerClose is set or Settings.HasLobbyRoom is 0.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Xamarin.Forms;
using Xamarin.Agora.Full.Forms;
using Rg.Plugins.Popup.Extensions;

namespace Voice.Helpers
{
    /// <summary>
    /// 小鲸歌房室心跳检查工具
    /// </summary>
    public class LobbyHeartBeatHelper
    {
        static LobbyHeartBeatHelper lobbyHeartBeatHelper;

        /// <summary>
        /// DateTime ticks at which the current twenty-minute window began; reset by HeartBeatInit
        /// and by confirming the popup.
        /// </summary>
        private long HeartbeatBeginTicket = 0;
        /// <summary>
        /// Stop request read by the timer callback on its next tick, so closing takes effect up to
        /// two minutes later.
        /// </summary>
        private bool isTimerClose = false;
        /// <summary>
        /// Keeps a second HeartBeatInit from starting another timer; the callback clears it when it
        /// stops.
        /// </summary>
        private bool isTimerRuning = false;

        public string LobyyTitle = "";

        LobbyPage CurrentLobbyPage;
        /// <summary>
        /// Set while the popup is showing so later ticks don't push a second one; cleared in the
        /// popup's answer handler.
        /// </summary>
        bool IsShowingLobbyHeartBeatAlertMessage = false;

        public static LobbyHeartBeatHelper Instant()
        {
            if (lobbyHeartBeatHelper == null)
            {
                lobbyHeartBeatHelper = new LobbyHeartBeatHelper();
            }

            return lobbyHeartBeatHelper;
        }

        public void HeartBeatTicketRestart()
        {
            HeartbeatBeginTicket = DateTime.Now.Ticks;
        }

        public  void HeartBeatTimerClose()
        {
            isTimerClose = true;
        }

        public async Task HeartBeatInit(string _LobyyTitle = null, LobbyPage _currentLobbyPage = null)
        {
            try
            {
                // Users with vip_level 5 or higher get no check, and setting the close flag also
                // stops a timer already running. A failed lookup is ignored, and the check then
                // starts as it would for any other user.
                UserInfoData Myinfo = await new UserService().GetUserInfoAsync(true);
                if (Myinfo!=null && Myinfo.vip_level >= 5)
                {
                    isTimerClose = true;
                    return;
                }
            }
            catch (Exception)
            {
            }
            

            LobyyTitle = _LobyyTitle;
            CurrentLobbyPage = _currentLobbyPage;


            // The close flag is cleared before the running-timer check, so a re-init within two
            // minutes of HeartBeatTimerClose keeps the existing timer going instead of letting it
            // stop.
            isTimerClose = false;
            HeartbeatBeginTicket = DateTime.Now.Ticks;

            if (isTimerRuning)
            {
                return;
            }

            isTimerRuning = true;



            int HeartbeatCountTimeLenght = 20 * 60 * 1000;

            // Returning false ends Device.StartTimer's repetition. Example: init at minute 0 gives
            // ticks at minutes 2, 4 and so on; the tick at minute 20 finds 20 minutes elapsed and
            // calls HeartBeatShowAlertMessage. Later ticks call it again until the count restarts,
            // but the showing flag blocks a duplicate popup.
            Device.StartTimer(TimeSpan.FromMilliseconds(2 * 60 * 1000), () => {
                bool isValid = true;
                if (isTimerClose || Settings.HasLobbyRoom == 0)
                {
                    isTimerRuning = false;
                    isTimerClose = true;
                    isValid = false;
                    return isValid;
                }

                if (TimeSpan.FromTicks(DateTime.Now.Ticks - HeartbeatBeginTicket).TotalMilliseconds >= HeartbeatCountTimeLenght)
                {
                    HeartBeatShowAlertMessage();

                }
                return isValid;
            });
        }

        async void HeartBeatShowAlertMessage()
        {

            if (IsShowingLobbyHeartBeatAlertMessage)
            {
                return;
            }

            // If the room is already gone when the popup would show, the timer is stopped instead.
            if (Settings.HasLobbyRoom == 0)
            {
                HeartBeatTimerClose();
                return;
            }

            Dictionary<string, string> PageProperty = new Dictionary<string, string>();
            PageProperty.Add("Text", "您还在小鲸歌吗？(");
            PageProperty.Add("Time", "30");

            //show pop 
            var page = new AlertPopPage("LobbyHeartBeatConfirm", PageProperty);
            // True means the user stays: the count restarts, and if no LobbyPage is on the
            // navigation stack the floating button is shown again. False leaves the room.
            page.HeartBeatCheckEvent += delegate (object sender, bool e)
            {
                if (e)
                {
                    //continue Lobby
                    HeartBeatTicketRestart();
                    //revert float button if user in mytabbedpage
                    var popps = Application.Current.MainPage.Navigation.NavigationStack;
                    if (popps != null && popps.Count > 0)
                    {
                        var isResert = true;
                        foreach (var pp in popps)
                        {
                            if (pp is LobbyPage)
                            {
                                isResert = false;
                                break;
                            }
                        }
                        if (isResert)
                        {
                            MainTabbedPage.ShowFloatButton(true);
                        }
                    }


                }
                else
                {
                    LeaveLobbyByHeartBeat();
                }

                IsShowingLobbyHeartBeatAlertMessage = false;
            };

            IsShowingLobbyHeartBeatAlertMessage = true;

            // The navigation calls run on the main thread. Open modal pages and popups are
            // dismissed before the confirmation popup is pushed.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (Application.Current.MainPage.Navigation.ModalStack.Count > 0)
                    Application.Current.MainPage.Navigation.PopModalAsync();

                if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
                    Application.Current.MainPage.Navigation.PopAllPopupAsync();

                Application.Current.MainPage.Navigation.PushPopupAsync(page);
			});

        }


        async void LeaveLobbyByHeartBeat()
        {
            // Closing the timer first stops further ticks while the leave steps run.
            HeartBeatTimerClose();

            if (Application.Current.MainPage.Navigation.NavigationStack.Count > 0)
            {
                try
                {
                    foreach (Page item in Application.Current.MainPage.Navigation.NavigationStack)
                    {
                        if (item is LobbyPage)
                        {
                            Application.Current.MainPage.Navigation.RemovePage(item);
                            // Only the first LobbyPage is removed, and break ends the enumeration
                            // right after the stack changes.
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("ex:" + ex.Message.ToString());
                }
            }

            MainTabbedPage.ShowFloatButton(false);

            LeaveLobbyByHeartBeatToServer();
		}

        async Task LeaveLobbyByHeartBeatToServer()
        {
            // The room id is read before the settings are cleared because the server call below
            // still needs it.
            int roomId = Settings.HasLobbyRoom;
            Settings.HasSystemRoom = 0;
            Settings.HasEnjoyRoom = 0;
            Settings.HasLobbyRoom = 0;
            Settings.HasLobbyRoomName = "";
            Settings.IsMicMute = false;
            Settings.HasLobbyRoomQueue = false;
            if (roomId >= 0)
            {
                int user_id = 0;
                int is_kick = 0;
                SqlDB sqldb = new SqlDB();
                // The user id comes from the locally stored user record.
                user_id = sqldb.GetUserInfo().user_id;

                try
                {
                    // is_kick is passed as 0 and stays 0, so OnEndSession below runs whether or
                    // not this request succeeds; its exceptions are swallowed.
                    var flag = await new LobbyService().LeaveLobbyQueueAsync(roomId, user_id, is_kick);
                    Console.WriteLine($"-----LeaveLobbyQueueAsync:{flag}---------");

                }
                catch { }

                if (is_kick == 0)
                {
                    OnEndSession(null);
                }
            }

        }
        private void OnEndSession(object param)
        {
            // Event handlers on the voice service are detached before LeaveChannel, so events
            // raised while leaving find no listeners. Each service has its own try block, so a
            // failure with one still lets the other leave.
            if (AgoraService.Current != null)
            {
                try
                {
                    Helper.ClearAllEvents(AgoraService.Current, nameof(AgoraService.Current.JoinChannelSuccess));
                    Helper.ClearAllEvents(AgoraService.Current, nameof(AgoraService.Current.OnDisconnected));
                    Helper.ClearAllEvents(AgoraService.Current, nameof(AgoraService.Current.OnNewStream));
                    Helper.ClearAllEvents(AgoraService.Current, nameof(AgoraService.Current.OnInfoUpdate));
                    Helper.ClearAllEvents(AgoraService.Current, nameof(AgoraService.Current.onMuteAudio));
                    Helper.ClearAllEvents(AgoraService.Current, nameof(AgoraService.Current.onEnableVideo));
                    Helper.ClearAllEvents(AgoraService.Current, nameof(AgoraService.Current.OnUserJoinedChannel));

                    Helper.ClearAllEvents(AgoraService.Current, nameof(AgoraService.Current.onStreamMessageReceive));
                    Helper.ClearAllEvents(AgoraService.Current, nameof(AgoraService.Current.onConnectionNetWorkStateChanged));
                    Helper.ClearAllEvents(AgoraService.Current, nameof(AgoraService.Current.onAudioVolumeIndication));
                    AgoraService.Current.LeaveChannel();
                }
                catch (Exception) { }
            }

            // The same steps for the messaging service and its four events.
            if (AgoraServiceRTM.Current != null)
            {
                try
                {
                    Helper.ClearAllEvents(AgoraServiceRTM.Current, nameof(AgoraServiceRTM.Current.onSendChannelMessageResult));
                    Helper.ClearAllEvents(AgoraServiceRTM.Current, nameof(AgoraServiceRTM.Current.JoinChannelSuccess));
                    Helper.ClearAllEvents(AgoraServiceRTM.Current, nameof(AgoraServiceRTM.Current.onMessageReceived));
                    Helper.ClearAllEvents(AgoraServiceRTM.Current, nameof(AgoraServiceRTM.Current.onSendMessageResult));
                    AgoraServiceRTM.Current.LeaveChannel();
                }
                catch (Exception) { }
            }
        }

    }
}
