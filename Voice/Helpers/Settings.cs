using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Voice.Helpers
{
    /// <summary>
    /// The app's settings, kept on the device through Plugin.Settings (CrossSettings.Current);
    /// each property reads and writes one value under its own name.
    /// </summary>
    public static class Settings
    {
        private static ISettings AppSettings => CrossSettings.Current;

        static string GetString(string key, string defaultValue = "") => AppSettings.GetValueOrDefault(key, defaultValue);
        static void SetString(string key, string value) => AppSettings.AddOrUpdateValue(key, value ?? string.Empty);
        static int GetInt(string key, int defaultValue = 0) => AppSettings.GetValueOrDefault(key, defaultValue);
        static void SetInt(string key, int value) => AppSettings.AddOrUpdateValue(key, value);
        static bool GetBool(string key, bool defaultValue = false) => AppSettings.GetValueOrDefault(key, defaultValue);
        static void SetBool(string key, bool value) => AppSettings.AddOrUpdateValue(key, value);

        #region Login
        /// <summary>Token sent as the Basic authorization of every backend request.</summary>
        public static string AccessToken { get => GetString(nameof(AccessToken)); set => SetString(nameof(AccessToken), value); }
        public static int LoginUserID { get => GetInt(nameof(LoginUserID)); set => SetInt(nameof(LoginUserID), value); }
        /// <summary>Set at start: true unless the remote settings hold the app in review mode.</summary>
        public static bool VerStatus { get => GetBool(nameof(VerStatus)); set => SetBool(nameof(VerStatus), value); }
        /// <summary>"login" or "bind": what a WeChat authorization result is used for.</summary>
        public static string WeiXinLoginType { get => GetString(nameof(WeiXinLoginType), "login"); set => SetString(nameof(WeiXinLoginType), value); }
        public static string WeiXinUid { get => GetString(nameof(WeiXinUid)); set => SetString(nameof(WeiXinUid), value); }
        /// <summary>"login" or "bind": what a QQ authorization result is used for.</summary>
        public static string QQLoginType { get => GetString(nameof(QQLoginType), "login"); set => SetString(nameof(QQLoginType), value); }
        public static string QQUid { get => GetString(nameof(QQUid)); set => SetString(nameof(QQUid), value); }
        public static string AppleLoginType { get => GetString(nameof(AppleLoginType)); set => SetString(nameof(AppleLoginType), value); }
        public static string AppleUid { get => GetString(nameof(AppleUid)); set => SetString(nameof(AppleUid), value); }
        /// <summary>Which binding a one-click (Geetest) phone login is for.</summary>
        public static int GeetestBindPhoneType { get => GetInt(nameof(GeetestBindPhoneType)); set => SetInt(nameof(GeetestBindPhoneType), value); }
        public static bool HasIdenty { get => GetBool(nameof(HasIdenty)); set => SetBool(nameof(HasIdenty), value); }
        public static bool HasHobby { get => GetBool(nameof(HasHobby)); set => SetBool(nameof(HasHobby), value); }
        public static bool CanFirstCharge { get => GetBool(nameof(CanFirstCharge)); set => SetBool(nameof(CanFirstCharge), value); }
        #endregion

        #region Rooms the user is in (0 = none)
        public static int HasSystemRoom { get => GetInt(nameof(HasSystemRoom)); set => SetInt(nameof(HasSystemRoom), value); }
        /// <summary>JSON of the parameters the system room was opened with.</summary>
        public static string HasSystemRoomPara { get => GetString(nameof(HasSystemRoomPara)); set => SetString(nameof(HasSystemRoomPara), value); }
        public static int HasEnjoyRoom { get => GetInt(nameof(HasEnjoyRoom)); set => SetInt(nameof(HasEnjoyRoom), value); }
        public static bool HasEnjoyRoomQueue { get => GetBool(nameof(HasEnjoyRoomQueue)); set => SetBool(nameof(HasEnjoyRoomQueue), value); }
        public static int HasLobbyRoom { get => GetInt(nameof(HasLobbyRoom)); set => SetInt(nameof(HasLobbyRoom), value); }
        public static string HasLobbyRoomName { get => GetString(nameof(HasLobbyRoomName)); set => SetString(nameof(HasLobbyRoomName), value); }
        public static bool HasLobbyRoomQueue { get => GetBool(nameof(HasLobbyRoomQueue)); set => SetBool(nameof(HasLobbyRoomQueue), value); }
        public static int HasCSRoom { get => GetInt(nameof(HasCSRoom)); set => SetInt(nameof(HasCSRoom), value); }
        public static bool IsMicMute { get => GetBool(nameof(IsMicMute)); set => SetBool(nameof(IsMicMute), value); }
        public static int AppAgoraSpeakerVolumn { get => GetInt(nameof(AppAgoraSpeakerVolumn), 100); set => SetInt(nameof(AppAgoraSpeakerVolumn), value); }
        public static int AppAgoraAudioMuteVolumn { get => GetInt(nameof(AppAgoraAudioMuteVolumn), 100); set => SetInt(nameof(AppAgoraAudioMuteVolumn), value); }
        /// <summary>When set, gifts are sent without asking for a confirmation first.</summary>
        public static bool IsAkeygifts { get => GetBool(nameof(IsAkeygifts)); set => SetBool(nameof(IsAkeygifts), value); }
        #endregion

        #region What has been shown once
        public static bool IsDisplayedAgree { get => GetBool(nameof(IsDisplayedAgree)); set => SetBool(nameof(IsDisplayedAgree), value); }
        public static bool IsDisplayedGuide_Home { get => GetBool(nameof(IsDisplayedGuide_Home)); set => SetBool(nameof(IsDisplayedGuide_Home), value); }
        public static bool IsDisplayedGuide_My { get => GetBool(nameof(IsDisplayedGuide_My)); set => SetBool(nameof(IsDisplayedGuide_My), value); }
        public static bool IsDisplayedHobbyLike { get => GetBool(nameof(IsDisplayedHobbyLike)); set => SetBool(nameof(IsDisplayedHobbyLike), value); }
        /// <summary>"0" until the login coupon has been shown, then "1".</summary>
        public static string IsDIsplayLoginCoupon { get => GetString(nameof(IsDIsplayLoginCoupon), "0"); set => SetString(nameof(IsDIsplayLoginCoupon), value); }
        /// <summary>0 not asked yet, 1 granted, 2 refused.</summary>
        public static int HasLocationPermission { get => GetInt(nameof(HasLocationPermission)); set => SetInt(nameof(HasLocationPermission), value); }
        #endregion

        #region Sound, vibration and message prompts
        public static bool IsPlaySound { get => GetBool(nameof(IsPlaySound), true); set => SetBool(nameof(IsPlaySound), value); }
        public static bool IsPlayVibrate { get => GetBool(nameof(IsPlayVibrate), true); set => SetBool(nameof(IsPlayVibrate), value); }
        public static bool IsPlayOrderSoundVibrate { get => GetBool(nameof(IsPlayOrderSoundVibrate), true); set => SetBool(nameof(IsPlayOrderSoundVibrate), value); }
        public static bool WPFChatMessagePrompting { get => GetBool(nameof(WPFChatMessagePrompting), true); set => SetBool(nameof(WPFChatMessagePrompting), value); }
        public static bool WPFOrderMessagePrompting { get => GetBool(nameof(WPFOrderMessagePrompting), true); set => SetBool(nameof(WPFOrderMessagePrompting), value); }
        /// <summary>Ticks of the last app start or resume, as a string.</summary>
        public static string AppStartAndResumeTimeTicket { get => GetString(nameof(AppStartAndResumeTimeTicket)); set => SetString(nameof(AppStartAndResumeTimeTicket), value); }
        public static int AppStartAndResumePlaySoundAndVibrateCount { get => GetInt(nameof(AppStartAndResumePlaySoundAndVibrateCount)); set => SetInt(nameof(AppStartAndResumePlaySoundAndVibrateCount), value); }
        public static int UnReadMessage { get => GetInt(nameof(UnReadMessage)); set => SetInt(nameof(UnReadMessage), value); }
        #endregion

        #region Screen and keyboard
        public static int KeyBoardHeight { get => GetInt(nameof(KeyBoardHeight)); set => SetInt(nameof(KeyBoardHeight), value); }
        public static int KeyBoardHeightOffset { get => GetInt(nameof(KeyBoardHeightOffset)); set => SetInt(nameof(KeyBoardHeightOffset), value); }
        public static int ScreenBoundHeight { get => GetInt(nameof(ScreenBoundHeight)); set => SetInt(nameof(ScreenBoundHeight), value); }
        #endregion

        #region Pages opened from outside (share links, clipboard)
        public static string OpenPageID { get => GetString(nameof(OpenPageID)); set => SetString(nameof(OpenPageID), value); }
        public static string OpenPageUserID { get => GetString(nameof(OpenPageUserID)); set => SetString(nameof(OpenPageUserID), value); }
        public static bool OpenPageHadCheckClipboard { get => GetBool(nameof(OpenPageHadCheckClipboard)); set => SetBool(nameof(OpenPageHadCheckClipboard), value); }
        public static string ToHobbyName { get => GetString(nameof(ToHobbyName)); set => SetString(nameof(ToHobbyName), value); }
        #endregion

        #region Server-given values
        /// <summary>Base of the gift and effect pages; the backend address unless the server gives another.</summary>
        public static string ResUrl { get => GetString(nameof(ResUrl), App.ApiBackendUrl.TrimEnd('/')); set => SetString(nameof(ResUrl), value); }
        /// <summary>Customer-service page address the server sends at start.</summary>
        public static string HelpCSUrl { get => GetString(nameof(HelpCSUrl)); set => SetString(nameof(HelpCSUrl), value); }
        /// <summary>Banned words, separated by '|' or ','.</summary>
        public static string BlockWord { get => GetString(nameof(BlockWord)); set => SetString(nameof(BlockWord), value); }
        #endregion
    }
}
