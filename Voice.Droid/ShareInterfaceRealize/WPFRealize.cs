using System.Linq;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.Views;
using Xamarin.Agora.Full.Forms;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(Voice.Droid.ShareInterfaceRealize.WPFRealize))]
namespace Voice.Droid.ShareInterfaceRealize
{
    /// <summary>
    /// The window calls of the pages the phone shares with the desktop, as a phone does them: a
    /// window opened is a page pushed, closed is popped, minimised is popped (the floating button
    /// brings back a room still kept). A window is named by its page's Title; the kept room (on the
    /// desktop a minimised window, here no page) is closed by its name too. The desktop's own
    /// windows (tray, main window, gift and effect windows, updates, auto-run) have no phone
    /// counterpart: those calls do nothing.
    /// </summary>
    class WPFRealize : IWPF
    {
        static INavigation Navigation => Application.Current.MainPage.Navigation;

        static Page Named(string keyName, Page page) =>
            page ?? Navigation.NavigationStack.LastOrDefault(p => p.Title == keyName && p.Title != null);

        public void OpenWindows(Page page, int width, int height, int windowStyle = 0, int windowStartLocation = 1, int resizemode = 0, int top = -1, int left = -1, bool IsChangePage = false, string UniquePageId = "-1", bool isSetTransparent = true, bool IsModalWin = false, bool isOpenExists = false)
        {
            Navigation.PushAsync(page);
        }

        public void Close(string keyName = "", Page page = null, bool IsSingleFormClose = true, bool IsTitleClose = false)
        {
            var closed = Named(keyName, page);
            if (closed == null || !Navigation.NavigationStack.Contains(closed))
            {
                if (Settings.HasLobbyRoom > 0 && keyName == Settings.HasLobbyRoomName)
                    LeaveKeptRoom();
                return;
            }
            if (closed == Navigation.NavigationStack.Last())
                Navigation.PopAsync();
            else
                Navigation.RemovePage(closed);
        }

        public void Mini(string keyName = "", Page page = null, bool IsSingleFormMini = true, bool IsTitleMini = false)
        {
            // A minimised room page keeps its room, as the desktop's minimised window does: once the
            // page has gone, the floating button shows for the room still kept and brings it back.
            if (Named(keyName, page) is Voice.ViewsWPF.LobbyPage lobby)
                lobby.LobbyPageWindowStateHelper.IsMinimized = true;
            Close(keyName, page);
            Device.BeginInvokeOnMainThread(() => MainTabbedPage.ShowFloatButton(true));
        }

        /// <summary>
        /// Leaves the kept room as the phone does when another room is entered from 首页: its voice and
        /// message channels at once (the next room joins its own), then the server.
        /// </summary>
        static void LeaveKeptRoom()
        {
            var lobby_id = Settings.HasLobbyRoom;
            Settings.HasLobbyRoom = 0;
            Settings.HasLobbyRoomName = "";
            Settings.HasLobbyRoomQueue = false;
            Settings.IsMicMute = false;
            AgoraServiceRTM.Current?.LeaveChannel();
            AgoraService.Current?.LeaveChannel();
            MainTabbedPage.ShowFloatButton(false);
            new LobbyService().LeaveLobbyQueueAsync(lobby_id, new SqlDB().GetUserInfo()?.user_id ?? 0);
        }

        public void Hide(string keyName, Page page) => Mini(keyName, page);

        public bool JudgeContentPageOpen(string UniquePageId, string ContentPageName) =>
            Navigation.NavigationStack.Any(p => p.GetType().Name == ContentPageName && p.Title == UniquePageId);

        public void ShowPop(Page page, object sender = null, int PlacementMode = 2, double HorizontalOffset = 0, double VerticalOffset = 0) { }
        public void ClosePop(string name = "") { }
        public void MainHide() { }
        public void MainClose() { }
        public void SetMainWindow(Page page, int width, int height) { }
        public void LoginSuccess(int width = 350, int height = 810, Page page = null) { }
        public void Logout(Page page) { }
        public void ManualUpdateSoftWare() { }
        public void SetRightCornnerMessageWindows(Page page, double width, double height) { }
        public void FlashNotifyIcon(bool status = true, bool isVolumn = true, bool isOrderMessage = false) { }
        public void ShowLoadingWait(Page page, bool IsClose = false) { }
        public void ShowGiftWindow(string url, int loop = 0, double width = 680, double height = 680, string ownerwindowtitle = "", int windowStartLocation = 0, int top = 0, int left = 0, string giftType = "") { }
        public void ShowEnterEffectWindow(string url, int loop = 0, double width = 680, double height = 680, string ownerwindowtitle = "", int windowStartLocation = 0, int top = 0, int left = 0, string giftType = "") { }
        public void ShowGiftFloatWindow(string url, object message = null, double width = 500, double height = 500, string ownerwindowtitle = "", int windowStartLocation = 0, int top = 0, int left = 0) { }
        public void ShowImageZoomBrowseWindow(string url, double width, double height, string ownerwindowtitle = "") { }
        public void CheckUpdate(VerInfoRemote VerInfoRemote, bool IsUpdate = false) { }
        public VerInfoRemote GetLocalVersion() => null;
        public bool SetOrGetIsNormalStartupApplicationAndStartup(int type, string value = "") => false;
        public void SetWindowTitle(string winTitle, bool IsCurrentWin = true) { }
        public bool SetAutoRun(bool AddOrCancel) => false;
        public bool JudgeAppLicationRun() => false;
        public void SetMainWinTitle(string Title) { }
        public void ShowMessageBox(string title, string content) { }
        public void OpenMessageBox() { }
    }
}
