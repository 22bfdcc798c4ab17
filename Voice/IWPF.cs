/*
 * Window management contract: opening pages as windows and popups, minimising, hiding and closing
 * them, main-window and login transitions, update checks, gift and effect windows, titles, autorun
 * and message boxes. Most members take optional arguments whose defaults are declared here.
 */
using Xamarin.Forms;

namespace Voice
{
    public interface IWPF
    {
        /// <summary>
        /// Called through IWPF, omitted arguments take the defaults written here, not an
        /// implementation's own, and they are fixed into each call site at compile time, so
        /// changing one needs callers rebuilt.
        /// </summary>
        void OpenWindows(Page page, int width, int height, int windowStyle = 0, int windowStartLocation = 1, int resizemode = 0, int top = -1, int left = -1, bool IsChangePage = false, string UniquePageId = "-1", bool isSetTransparent = true, bool IsModalWin = false, bool isOpenExists = false);

        void ShowPop(Page page, object sender = null, int PlacementMode = 2, double HorizontalOffset = 0, double VerticalOffset = 0);

        void ClosePop(string name = "");

        void Mini(string keyName = "", Page page = null, bool IsSingleFormMini = true, bool IsTitleMini = false);

        void Close(string keyName = "", Page page = null, bool IsSingleFormClose = true, bool IsTitleClose = false);

        void Hide(string keyName, Page page);

        void MainHide();

        void MainClose();

        void SetMainWindow(Page page, int width, int height);

        /// <summary>
        /// Omitting width and height passes 350 and 810.
        /// </summary>
        void LoginSuccess(int width = 350, int height = 810, Page page = null);

        void Logout(Page page);

        void ManualUpdateSoftWare();

        void SetRightCornnerMessageWindows(Page page, double width, double height);

        void FlashNotifyIcon(bool status = true, bool isVolumn = true, bool isOrderMessage = false);

        void ShowLoadingWait(Page page, bool IsClose = false);

        /// <summary>
        /// ShowEnterEffectWindow below has identical parameters and defaults, so a call compiles
        /// against either one unchanged.
        /// </summary>
        void ShowGiftWindow(string url, int loop = 0, double width = 680, double height = 680, string ownerwindowtitle = "", int windowStartLocation = 0, int top = 0, int left = 0, string giftType ="");

        void ShowEnterEffectWindow(string url, int loop = 0, double width = 680, double height = 680, string ownerwindowtitle = "", int windowStartLocation = 0, int top = 0, int left = 0, string giftType = "");

        void ShowGiftFloatWindow(string url, object message = null, double width = 500, double height = 500,  string ownerwindowtitle = "", int windowStartLocation = 0, int top = 0, int left = 0);

        void ShowImageZoomBrowseWindow(string url, double width, double height, string ownerwindowtitle = "");

        /// <summary>
        /// Takes version data from Models; GetLocalVersion returns the same type.
        /// </summary>
        void CheckUpdate(Models.VerInfoRemote VerInfoRemote, bool IsUpdate = false);

        Models.VerInfoRemote GetLocalVersion();

        bool SetOrGetIsNormalStartupApplicationAndStartup(int type, string value = "");

        void SetWindowTitle(string winTitle, bool IsCurrentWin = true);

        bool SetAutoRun(bool AddOrCancel);

        bool JudgeAppLicationRun();

        void SetMainWinTitle(string Title);

        void ShowMessageBox(string title, string content);

        bool JudgeContentPageOpen(string UniquePageId, string ContentPageName);

        void OpenMessageBox();
    }
}
