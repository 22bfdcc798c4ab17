/*
 * Runs app start-up and ties app-wide state together. The constructor sets the version flag,
 * restores a saved login from SqlDB and expires it after 30 days, rebinds push, and registers
 * MessagingCenter handlers. Those handlers drive login and bind flows to BindPhonePage,
 * InformationPage or MainTabbedPage. Lifecycle overrides toggle the floating button, media and
 * speaker. RTMInit and VoiceInit start the Agora messaging and voice sessions and store them in
 * RTM and VoiceCall. A connection-state reason of 8 calls ReConnection, which ends both sessions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Agora.Full.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Settings;
using Plugins.Toast;
using Plugins.Toast.Abstractions;
using Voice.Helpers;
using Voice.Models;
using Voice.Services;
using Voice.ViewModels;
using Voice.Views;
using Xamarin.Essentials;
using static Voice.ViewModels.InfoViewModel;

namespace Voice
{
    // For Xamarin.Forms.Application
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        /// <summary>
        /// Static backend base address shared across the app; it is not read anywhere in this
        /// class.
        /// </summary>
        public static string ApiBackendUrl = "http://api.voicechat.example/";
        /// <summary>The backend that BaseService.GetInit switches to when the server answers status 1.</summary>
        public static string SwitchedApiBackendUrl = "https://voice2.jalrotia.example";
        /// <summary>The map place-search service (FoundService.GetPlaceByBaiduAsync).</summary>
        public static string MapApiUrl = "https://api.map.baidu.com/";
        /// <summary>The bank-card lookup service (BillService.GetBank).</summary>
        public static string BankCardInfoUrl = "https://ccdcapi.alipay.com/validateAndCacheCardInfo.json";
        public static double ScreenWidth;
        public static double ScreenHeight;
        /// <summary>
        /// Set true in OnSleep and false in OnResume, so other code can tell whether the app is in
        /// the background.
        /// </summary>
        public static bool IsBackground = false;
        /// <summary>The messaging session once RTMInit has started it; null before.</summary>
        public IAgoraRTMService RTM { get; private set; }
        /// <summary>The voice session once VoiceInit has started it; null before.</summary>
        public IAgoraService VoiceCall { get; private set; }

        public App(Voice.Models.VerInfoRemote VerInfoRemote)
        {
           
        }

        /// <summary>
        /// myKeyEventPublish is stored in a static field and so replaces any earlier value.
        /// channel_id and ver_number must both be given (non-empty and positive) for the remote
        /// SettingModel init to start. Otherwise VerStatus is forced true.
        /// </summary>
        public App(MyKeyEventPublish myKeyEventPublish = null, string channel_id = "", int ver_number = 0)
        {
            // VerStatus starts false and turns true only from a fixed calendar day onward. A parse
            // failure is swallowed and leaves it false.
            Settings.VerStatus = false;
            try
            {
                if (int.Parse(DateTime.Now.ToString("yyyyMMdd")) >= 20210302)
                {
                    Settings.VerStatus = true;
                }
            }
            catch (Exception ex)
            {

            }
            if (channel_id.Length > 0 && ver_number > 0)
            {
                SettingModel settingModel = new SettingModel(channel_id, ver_number);
                settingModel.GetInitCommandAsync();
            }
            else
            {
                Settings.VerStatus = true;
            }

            InitializeComponent();

            MyKeyEventPublish.myKeyEventPublish = myKeyEventPublish;
            App.Current.UserAppTheme = OSAppTheme.Light;

            SqlDB db = new SqlDB();
            UserLoginDB userLoginDB = db.GetUserLogin();
            UserInfoDB userInfoDB = db.GetUserInfo();
            // MainPage must be a NavigationPage before the restore block, because the PushAsync
            // calls below go through Application.Current.MainPage.Navigation.
            MainPage = new NavigationPage(new MainTabbedPage());
            bool sessionExpired = false;
            // The restore block runs only with a token longer than 10 characters and both stored
            // rows present.
            if ((Settings.AccessToken.Length > 10 && userLoginDB != null && userInfoDB != null))
            {
                UserLoginStateRecorde userLoginStateRecorde = db.GetUserLoginStateRecordeTable(c => c.ID == userInfoDB.user_id);
                if (userLoginStateRecorde != null && !string.IsNullOrEmpty(userLoginStateRecorde.LoginTime))
                {
                    // An unparseable LoginTime makes Convert.ToDateTime throw out of the
                    // constructor. The null/empty check above keeps the empty case out.
                    double LoginTimeSpanDay = Helper.DateDiff(Convert.ToDateTime(userLoginStateRecorde.LoginTime), DateTime.Now);
                    // A DateDiff of 29 keeps the session and refreshes the record; 30 or more
                    // expires it.
                    if (LoginTimeSpanDay < 30)
                    {
                        db.SetUserLoginStateRecordeTable(null, c => c.ID == userInfoDB.user_id, false, true);
                    }
                    else
                    {
                        // Expiry clears auto-login and saves the record. DestoryXGPush then reads
                        // the login row before db.Logout runs. sessionExpired stops the token from
                        // being reinstated further down.
                        userLoginStateRecorde.IsAutoLoginApp = false;
                        sessionExpired = true;
                        db.SetUserLoginStateRecordeTable(userLoginStateRecorde, c => c.ID == userInfoDB.user_id, true, true);
                        DestoryXGPush();
                        db.Logout();
                        UserService.Logout(false, true, true);
                    }
                }
                // These checks run after the expiry branch too. An expired user with no user_name
                // still gets BindPhonePage pushed.
                if(userInfoDB.user_name == null || string.IsNullOrEmpty(userInfoDB.user_name))
                {
                    Application.Current.MainPage.Navigation.PushAsync(new BindPhonePage());
                }
                else if (userInfoDB.nick_name == null || string.IsNullOrEmpty(userInfoDB.nick_name))
                {
                    Application.Current.MainPage.Navigation.PushAsync(new InformationPage());
                }

            }
            // This runs whether or not the restore block ran, unless the saved login expired
            // above. A non-blank stored token then overwrites Settings.AccessToken and rebinds push.
            if (!sessionExpired && userLoginDB != null && !string.IsNullOrWhiteSpace(userLoginDB.token))
            {
                Settings.AccessToken = userLoginDB.token;
                SetupXGPush();
            }
            // Each handler below is unsubscribed before it is subscribed. A second call on the
            // same App instance therefore does not register the handler twice.
            LoginAndRegSubscribe();

            AppStatus();
        }

        /// <summary>
        /// Only a false argument does anything. Every account record whose LoginState is true is
        /// set to false and written back by its ID. A true argument leaves the table untouched.
        /// </summary>
        public void JudgeAppLicationRunMethod(bool JudgeAppLicationRun)
        {
            SqlDB db = new SqlDB();
            if (!JudgeAppLicationRun)
            {
                List<UserLoginStateRecorde> userLoginStateRecoredeList = db.GetAllAccount().Where(c => c.LoginState == true).ToList();
                foreach (UserLoginStateRecorde itembacth in userLoginStateRecoredeList)
                {
                    itembacth.LoginState = false;
                    db.SetUserLoginStateRecordeTable(itembacth, c => c.ID == itembacth.ID, true, false);
                }
            }
        }

        /// <summary>
        /// Unbinds the push account only when the stored login row has a non-blank xgtoken. Any
        /// exception, including a missing IXGPushService, is swallowed, so callers never see a
        /// failure.
        /// </summary>
        public static void DestoryXGPush()
        {
            try
            {
                SqlDB db = new SqlDB();
                UserLoginDB userLoginDB = db.GetUserLogin();
                if (userLoginDB != null && !string.IsNullOrWhiteSpace(userLoginDB.xgtoken))
                {
                    DependencyService.Get<IXGPushService>().UnbindAccount(userLoginDB.xgtoken);
                }
            }
            catch (Exception ex)
            {

            }

        }

        //退出登录方法
        public void Logout()
        {
            // Push is unbound while the login row still exists. Then the local login is cleared,
            // room and mic flags are reset, and MainPage is replaced, dropping the whole
            // navigation stack.
            DestoryXGPush();
            SqlDB db = new SqlDB();
            db.Logout();
            Settings.HasSystemRoom = 0;
            Settings.HasEnjoyRoom = 0;
            Settings.HasLobbyRoom = 0;
            Settings.IsMicMute = false;
            Settings.HasLobbyRoomQueue = false;
            Application.Current.MainPage = new NavigationPage(new LoginBPage());
        }

        //存储当前数量s
        public static int Count { set; get; }

        //程序进入到前台
        protected override void OnStart()
        {
            // Stored as a tick-count string so each start or resume gets a new marker. The
            // sound/vibrate counter and clipboard-check flag are reset with it.
            Settings.AppStartAndResumeTimeTicket = DateTime.Now.Ticks.ToString();
            Settings.AppStartAndResumePlaySoundAndVibrateCount = 0;
            Settings.OpenPageHadCheckClipboard = false;
            ShareLaunchAppToPage.currentLaunch.CheckAndLaunchToTargetPage();
            // The floating button is hidden, then shown again after 20 ms from a task
            // continuation. This code does not marshal that continuation to the UI thread.
            MainTabbedPage.ShowFloatButton(false);
            Task.Delay(20).ContinueWith((t) =>
            {
                MainTabbedPage.ShowFloatButton(true);
            });
            Helper.SetSwitchAppGiftShowingStatus(true);
            // The lobby heartbeat restarts only while a lobby room is recorded (HasLobbyRoom > 0).
            if(Settings.HasLobbyRoom > 0)
                LobbyHeartBeatHelper.Instant().HeartBeatInit(null, null);
        }
        //程序进入到后台
        protected override void OnSleep()
        {
            try
            {
                // Stops media, and moves the info-page state from OnAppearing to OnAppearingSleep
                // so OnResume knows to notify that page. Errors here are only logged.
                MainTabbedPage.ShowFloatButton(false);
                DependencyService.Get<IMediaPlayerService>().stopPlay();
                DependencyService.Get<IMediaPlayerService>().stopRecord();
                if (IsInfoPageShow == InfoPageShowType.OnAppearing)
                {
                    IsInfoPageShow = InfoPageShowType.OnAppearingSleep;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("------onSleep---MOBILE----" + ex.Message.ToString());
            }
            // These lines sit outside the try, so they run even if stopping media throws.
            App.IsBackground = true;
            if (AgoraService.Current != null)
            {
                AgoraService.Current.SetSpeakerEnabled(true);
            }
            // Gift showing is switched off only on Android, but OnResume switches it back on for
            // every platform.
            if(Device.OS == TargetPlatform.Android)
                Helper.SetSwitchAppGiftShowingStatus(false);
        }
        //程序恢复进入前台
        protected override void OnResume()
        {
            Settings.OpenPageHadCheckClipboard = false;
            ShareLaunchAppToPage.currentLaunch.CheckAndLaunchToTargetPage();
            // Only a page recorded as visible at sleep time is restored to OnAppearing and sent
            // the "APPOnResume" message.
            if (IsInfoPageShow == InfoPageShowType.OnAppearingSleep)
            {
                IsInfoPageShow = InfoPageShowType.OnAppearing;
                MessagingCenter.Send(new MessageService(), "APPOnResume", "OnResume");
            }
            MainTabbedPage.ShowFloatButton(false);
            Task.Delay(20).ContinueWith((t) =>
            {
                // Unlike OnStart, the button comes back according to the saved showing status
                // instead of unconditionally.
                MainTabbedPage.ShowFloatButtonByShowingStatus();
            });
            App.IsBackground = false;
            if (AgoraService.Current != null)
            {
                AgoraService.Current.SetSpeakerEnabled(true);
            }
            Helper.SetSwitchAppGiftShowingStatus(true);
        }

        /// <summary>
        /// Init and BindAccount run only when the stored login has a non-blank xgtoken. Errors are
        /// swallowed, as in DestoryXGPush.
        /// </summary>
        public static void SetupXGPush()
        {
            try
            {
                SqlDB db = new SqlDB();
                var udb = db.GetUserLogin();
                if (udb != null && !string.IsNullOrWhiteSpace(udb.xgtoken))
                {
                    Console.WriteLine("--------------------------------------->>>>>>" + udb.xgtoken);
                    var xgp = DependencyService.Get<IXGPushService>();
                    xgp.Init();
                    xgp.BindAccount(udb.xgtoken);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Does nothing when AgoraServiceRTM.Current is null. The token stays null on Android and
        /// is an empty string on other platforms.
        /// </summary>
        public static void RTMInit(UserInfoDB userinfo)
        {
            String token = null;
            if (DeviceInfo.Platform != DevicePlatform.Android)
            {
                token = "";
            }
            if (AgoraServiceRTM.Current != null)
            {
                // Handlers are cleared by name, then removed and re-added. Repeated calls
                // therefore leave a single copy of each of this class's handlers.
                Helper.ClearAllEvents(AgoraServiceRTM.Current, "onMessageReceivedFromPeer");
                Helper.ClearAllEvents(AgoraServiceRTM.Current, "onSendMessageResult");
                Helper.ClearAllEvents(AgoraServiceRTM.Current, "Current_OnConnectionStateChanged");
                AgoraServiceRTM.Current.onMessageReceivedFromPeer -= onMessageReceivedFromPeer;
                AgoraServiceRTM.Current.onSendMessageResult -= onSendMessageResult;
                AgoraServiceRTM.Current.OnConnectionStateChanged -= Current_OnConnectionStateChanged;
                AgoraServiceRTM.Current.onMessageReceivedFromPeer += onMessageReceivedFromPeer;
                AgoraServiceRTM.Current.onSendMessageResult += onSendMessageResult;
                AgoraServiceRTM.Current.OnConnectionStateChanged += Current_OnConnectionStateChanged;
                if (Current is App app)
                    app.RTM = AgoraServiceRTM.Current;
                // The session starts 2000 ms later. user_id is cast to uint unchecked, so a
                // negative id such as -1 would become 4294967295.
                Task.Delay(2000).ContinueWith((t) =>
                {
                    AgoraServiceRTM.Current.StartSession(token, (uint)userinfo.user_id, "YOUR_AGORA_APP_ID", Xamarin.Agora.Full.Forms.RTMAgoraProfile.LivecastChinaDevelopment);
                });
            }
        }

        /// <summary>
        /// Starts the voice session only when AgoraService.Current exists, using the same
        /// null-on-Android token rule as RTMInit. It then turns the speaker on and records the
        /// service in VoiceCall.
        /// </summary>
        public static void VoiceInit(UserInfoDB userinfo)
        {
            if (AgoraService.Current != null)
            {
                String voicetoken = null;
                if (DeviceInfo.Platform != DevicePlatform.Android)
                {
                    voicetoken = "";
                }
                AgoraService.Current.StartSession(voicetoken, "0",
                    (uint)userinfo.user_id, "YOUR_AGORA_APP_ID",
                    VideoAgoraProfile.LivecastChinaDevelopment, false, true, 1);
                AgoraService.Current.SetSpeakerEnabled(true);
                if (Current is App app)
                    app.VoiceCall = AgoraService.Current;
            }
        }

        /// <summary>
        /// The message is handed to MessageService on the thread pool. servertime goes through
        /// int.Parse, so a value above 2147483647 throws inside the unawaited task and is not seen
        /// by the caller.
        /// </summary>
        static void onMessageReceivedFromPeer(uint arg1, string arg2, uint servertime)
        {
            Task.Run(async () =>
            {
                await new MessageService().ReceiveMessage(arg2, int.Parse(servertime.ToString()));
            });

        }

        /// <summary>
        /// Only reason code 8 triggers ReConnection. The state argument and all other reasons are
        /// ignored.
        /// </summary>
        static void Current_OnConnectionStateChanged(int state, int reason)
        {
            if (reason == 8)
            {
                ReConnection();
            }
        }

        static void onSendMessageResult(uint arg1, int arg2)
        {

        }

        private void LoginAndRegSubscribe()
        {
            MessagingCenter.Unsubscribe<MessageService, int>(this, "RECONNECTION_STATUS");
            // For arg 1, the messaging and voice sessions restart only for a stored user with a
            // user_name. Pages showing an enjoy or lobby room are told 2 s later via
            // "RECONNECTION_STATUS_HOME".
            MessagingCenter.Subscribe<MessageService, int>(this, "RECONNECTION_STATUS", async(sender, arg) =>
            {
                if (arg == 1)
                {
                    SqlDB db = new SqlDB();
                    UserInfoDB userinfo = db.GetUserInfo();
                    if (userinfo != null)
                    {
                        if (userinfo.user_name != null && userinfo.user_name != "")
                        {
                            RTMInit(userinfo);
                            VoiceInit(userinfo);
                            if (Settings.HasEnjoyRoom > 0 || Settings.HasLobbyRoom > 0)
                            {
                                Task.Delay(2000).ContinueWith((t) =>
                                {
                                    MessagingCenter.Send<MessageService, int>(new MessageService(), "RECONNECTION_STATUS_HOME", 1);
                                });
                            }
                        }
                    }
                }
            });
            MessagingCenter.Unsubscribe<UserService, int>(this, "register_apple");
            MessagingCenter.Subscribe<UserService, int>(this, "register_apple", (sender, arg) =>
            {
                // -999 goes straight to the phone-bind flow (type 5) without reading the database.
                // Other values read the stored user, which must exist.
                if (arg == -999)
                {
                    Settings.GeetestBindPhoneType = 5;
                    Helper.BindPhoneOneLoginRegisterAndRequestTokenStar();
                    return;
                }
                SqlDB db = new SqlDB();
                UserInfoDB userinfo = db.GetUserInfo();
                if (userinfo.user_name == null || userinfo.user_name.Length == 0)
                {
                    Settings.GeetestBindPhoneType = 5;
                    Helper.BindPhoneOneLoginRegisterAndRequestTokenStar();
                }
                else if (userinfo.nick_name == null || userinfo.nick_name.Length == 0)
                {
                    // PopModalAsync is not awaited, so the push or page replacement starts while
                    // the modal is still closing.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (Application.Current.MainPage.Navigation.ModalStack.Count > 0)
                            Application.Current.MainPage.Navigation.PopModalAsync();
                        Application.Current.MainPage.Navigation.PushAsync(new InformationPage());
                    });

                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (Application.Current.MainPage.Navigation.ModalStack.Count > 0)
                            Application.Current.MainPage.Navigation.PopModalAsync();
                        Application.Current.MainPage = new NavigationPage(new MainTabbedPage());
                    });
                }
            });
            MessagingCenter.Unsubscribe<LoginBPage, string>(this, "weixin");
            MessagingCenter.Subscribe<LoginBPage, string>(this, "weixin", (sender, arg) =>
            {
                // "gobind" starts phone binding with type 2. "gomain" opens InformationPage when
                // nick_name is empty, without closing a modal. Otherwise it closes any modal and
                // replaces MainPage. Other values do nothing.
                if (arg == "gobind")
                {
                    Settings.GeetestBindPhoneType = 2;
                    Helper.BindPhoneOneLoginRegisterAndRequestTokenStar();
                }
                else if (arg == "gomain")
                {
                    SqlDB db = new SqlDB();
                    UserInfoDB userinfo = db.GetUserInfo();
                    if (userinfo.nick_name == null || userinfo.nick_name.Length == 0)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Application.Current.MainPage.Navigation.PushAsync(new InformationPage());
                        });

                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (Application.Current.MainPage.Navigation.ModalStack.Count > 0)
                                Application.Current.MainPage.Navigation.PopModalAsync();
                            Application.Current.MainPage = new NavigationPage(new MainTabbedPage());
                        });
                    }
                }
            });
            MessagingCenter.Unsubscribe<UserService, string>(this, "qq");
            MessagingCenter.Subscribe<UserService, string>(this, "qq", (sender, arg) =>
            {
                // Phone binding here uses type 3; the rest mirrors the "weixin" handler.
                if (arg == "gobind")
                {
                    Settings.GeetestBindPhoneType = 3;
                    Helper.BindPhoneOneLoginRegisterAndRequestTokenStar();
                }
                else if (arg == "gomain")
                {
                    SqlDB db = new SqlDB();
                    UserInfoDB userinfo = db.GetUserInfo();
                    if (userinfo.nick_name == null || userinfo.nick_name.Length == 0)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            InformationPage personalInfoMationEditeDataPage = new InformationPage();
                            Application.Current.MainPage.Navigation.PushAsync(personalInfoMationEditeDataPage);
                        });
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Application.Current.MainPage = new NavigationPage(new MainTabbedPage());
                        });
                    }
                }
                // Queued for every arg, after any main-thread work from the branches above, so a
                // modal left open is closed last.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (Application.Current.MainPage.Navigation.ModalStack.Count > 0)
                        Application.Current.MainPage.Navigation.PopModalAsync();
                });

            });

            MessagingCenter.Unsubscribe<UserService, string>(this, "login");
            MessagingCenter.Subscribe<UserService, string>(this, "login", (sender, arg) =>
            {
                // Only "success", "-15" and "-12" are handled. The two negative codes show fixed
                // toast messages, and any other value is ignored.
                if (arg == "success")
                {
                    SqlDB db = new SqlDB();
                    UserInfoDB udb = db.GetUserInfo();
                    if (udb.nick_name == null || udb.nick_name.Length == 0)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (Application.Current.MainPage.Navigation.ModalStack.Count > 0)
                                Application.Current.MainPage.Navigation.PopModalAsync();
                            Application.Current.MainPage.Navigation.PushAsync(new InformationPage());
                        });

                    }

                    else
                    {
                        // An existing record gets auto-login only if the last LoginTime is under
                        // 30 days old. A null LoginTime converts to DateTime.MinValue. A missing
                        // record is created with remember-password and auto-login on. Either way
                        // LoginState is set and the account name recorded before the main tabs
                        // open.
                        UserLoginStateRecorde userLoginStateRecorde = db.GetUserLoginStateRecordeTable(c => c.ID == udb.user_id);
                        if (userLoginStateRecorde != null)
                        {
                            double LoginTimeSpanDay = Helper.DateDiff(Convert.ToDateTime(userLoginStateRecorde.LoginTime), DateTime.Now);
                            if (LoginTimeSpanDay >= 30)
                            {
                                userLoginStateRecorde.IsAutoLoginApp = false;
                            }
                            else
                            {
                                userLoginStateRecorde.IsAutoLoginApp = true;
                            }
                            userLoginStateRecorde.LoginState = true;
                            userLoginStateRecorde.LoginAccount = udb.user_name;
                            db.SetUserLoginStateRecordeTable(userLoginStateRecorde, c => c.ID == udb.user_id, true, true);
                        }
                        else
                        {
                            userLoginStateRecorde = new UserLoginStateRecorde();
                            userLoginStateRecorde.IsRememberPwd = true;
                            userLoginStateRecorde.ID = udb.user_id;
                            userLoginStateRecorde.IsAutoLoginApp = true;
                            userLoginStateRecorde.LoginState = true;
                            userLoginStateRecorde.LoginAccount = udb.user_name;
                            db.SetUserLoginStateRecordeTable(userLoginStateRecorde, c => c.ID == udb.user_id, true, true);
                        }
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Application.Current.MainPage = new NavigationPage(new MainTabbedPage());
                        });
                    }
                }
                else if (arg == "-15")
                {
                    CrossToastPopUp.Current.ShowToastMessage("密码错误", ToastLength.Short);
                }
                else if (arg == "-12")
                {
                    CrossToastPopUp.Current.ShowToastMessage("账号不存在", ToastLength.Short);
                }
            });

            MessagingCenter.Unsubscribe<UserService, string>(this, "setbind");
            MessagingCenter.Subscribe<UserService, string>(this, "setbind", (sender, arg) =>
            {
                // Navigation here runs on whatever thread sent the message, with no
                // BeginInvokeOnMainThread. Any other arg is shown as the toast text itself.
                if (arg == "success")
                {
                    SqlDB db = new SqlDB();
                    UserInfoDB userinfo = db.GetUserInfo();
                    if (userinfo.nick_name == null || userinfo.nick_name.Length == 0)
                    {
                        InformationPage personalInfoMationEditeDataPage = new InformationPage();
                        Application.Current.MainPage.Navigation.PushAsync(personalInfoMationEditeDataPage);
                    }
                    else
                    {
                        Application.Current.MainPage = new NavigationPage(new MainTabbedPage());
                    }
                }
                else
                {
                    CrossToastPopUp.Current.ShowToastMessage(arg, ToastLength.Short);
                }
            });

            MessagingCenter.Unsubscribe<MessageService, MessageData>(this, MessageService.MESSAGE_HIDDEN + ":BODY_TYPE_SYSYTEM_LOGIN_NOTIFICATION");
            MessagingCenter.Subscribe<MessageService, MessageData>(this, MessageService.MESSAGE_HIDDEN + ":BODY_TYPE_SYSYTEM_LOGIN_NOTIFICATION", (sender, arg) =>
            {
            });

		    MessagingCenter.Unsubscribe<MessageService, string>(this, "WeChatCode");
            // A null code is ignored. Binding runs only when WeiXinLoginType is "bind" and the
            // code is longer than 10 characters. A 10-character code in bind mode therefore falls
            // through to the login command.
            MessagingCenter.Subscribe<MessageService, string>(this, "WeChatCode", (sender, arg) => {
                if (arg == null)
                {
                    return;
                }
                CommonViewModel commonViewModel = new CommonViewModel { wecode = arg };
                if (Settings.WeiXinLoginType == "bind" && arg.Length>10)
                {
                    commonViewModel.WeChatBindCommand.Execute(null);
                }
                else
                {
                    commonViewModel.WeChatCommand.Execute(null);
                }
            });

            MessagingCenter.Unsubscribe<MessageService, string>(this, "QQCode");
            MessagingCenter.Subscribe<MessageService, string>(this, "QQCode", (sender, arg) => {
                // The modal close is queued before the command runs. The arg.Length check is
                // reached only in "bind" mode, so a null code otherwise goes to QQCommand.
                Device.BeginInvokeOnMainThread(() => {
                    if (Application.Current.MainPage.Navigation.ModalStack.Count > 0)
                        Application.Current.MainPage.Navigation.PopModalAsync();
                });
                CommonViewModel commonViewModel = new CommonViewModel { qqcode = arg };
                if ( Settings.QQLoginType == "bind" && arg.Length > 10)
                {
                    commonViewModel.QQBindCommand.Execute(null);
                }
                else
                {
                    commonViewModel.QQCommand.Execute(null);
                }
            });
        }

        private void AppStatus()
        {
            // Only "KILL" acts: it unbinds push, then logs out through UserService. "BACKGROUND"
            // and other values are ignored.
            MessagingCenter.Subscribe<MessageService, string>(this, "APPSTATUS", (sender, arg) => {
                switch (arg)
                {
                    case "KILL":
                        DestoryXGPush();
                        UserService.Logout(false, true, true);
                        break;
                    case "BACKGROUND":
                        break;

                    default:
                        break;
                }

            });
        }

        public static void ReConnection()
        {
            // Each shutdown step has its own catch, so a failing EndSession does not stop
            // LeaveChannel.
            try
            {
                if (AgoraServiceRTM.Current != null)
                {
                    AgoraServiceRTM.Current.EndSession();
                }
            }
            catch
            {

            }
            try
            {
                if (AgoraService.Current != null)
                {
                    AgoraService.Current.LeaveChannel();
                }
            }
            catch
            {

            }
            Task.Delay(2000).ContinueWith((t) =>
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("Text", "检测到您的账号在其他设备登录");
                dic.Add("Time", "0");
                dic.Add("Htrue", "reconnection");
            });

        }
    }
}
