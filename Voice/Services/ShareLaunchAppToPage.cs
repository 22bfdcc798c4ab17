/*
 * Opens a target page when the app is started from a shared link or from share text copied to the
 * clipboard. The single instance is created lazily and subscribes on first access to the
 * "LaunchToPage" and "ClipboardContent" messages. A pending link target lives in
 * Settings.OpenPageID and Settings.OpenPageUserID, and CheckAndLaunchToTargetPage either consumes
 * it or schedules one clipboard scan. A scan that finds share text clears the clipboard and
 * publishes the text. The text is resolved through UserService and then dispatched by
 * JumpToLaunchPage, which pushes pages on the main thread or sends match URLs through
 * MessagingCenter.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Voice.Helpers;
using Voice.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Voice.Views;
using Voice.ViewModels;
using System.Net;

namespace Voice.Services
{
    public class ShareLaunchAppToPage
    {

        #region 单例模式+操作韩数组

        //单例模式实现
        private static ShareLaunchAppToPage _ShareLaunchAppToPage;

        //获取操作对象
        public static ShareLaunchAppToPage currentLaunch
        {
            get
            {
                // The first access creates the instance and registers its subscriptions. Later
                // accesses return the same object, so the subscriptions are registered only once
                // for it.
                if (_ShareLaunchAppToPage == null)
                {
                    _ShareLaunchAppToPage = new ShareLaunchAppToPage();
                    _ShareLaunchAppToPage.IniSubscribe();
                }
                return _ShareLaunchAppToPage;
            }
        }

        /// <summary>
        /// Reads the locally stored user. Most cases return early unless that user exists and has a
        /// positive user_id.
        /// </summary>
        private SqlDB sqlDB = new SqlDB();

        #endregion


        #region 操作

        //构造器
        public ShareLaunchAppToPage()
        {
        }

        //初始化监听
        private void IniSubscribe()
        {
            // Unsubscribing first leaves at most one handler on this key for this instance if
            // IniSubscribe runs again.
            MessagingCenter.Unsubscribe<MessageService, string>(this, "LaunchToPage");
            MessagingCenter.Subscribe<MessageService, string>(this, "LaunchToPage", async (sender, arg) =>
            {
                // Only the argument "TO" does anything. After about 300 ms the pending Settings
                // target is consumed on a background continuation.
                if (arg == "TO")
                {
                    //应用打开处理
                    Task.Delay(300).ContinueWith(t =>
                    {
                        this.SchemeJumpToLaunchPage();
                    });
                }
            });

            MessagingCenter.Unsubscribe<UserService, string>(this, "ClipboardContent");
            // Publishers send this message from the clipboard scan below, after clearing the
            // Settings target.
            MessagingCenter.Subscribe<UserService, string>(this, "ClipboardContent", async (sender, arg) =>
            {
                //剪切板处理
                if (!string.IsNullOrEmpty(arg) && string.IsNullOrEmpty(Settings.OpenPageID))
                {
                    // The server turns the copied text into a link, a passid and a numeric type. A
                    // null result means there is nothing to open.
                    var clipPage = await new UserService().GetDynamicShareBackContentByCommand(arg, true);
                    if (clipPage == null)
                    {
                        return;
                    }

                    int type = 0;
                    // A non-numeric type leaves 0, which then fails the type > 0 check.
                    int.TryParse(clipPage.type, out type);
                    string page_id = clipPage.link;
                    string suid = clipPage.passid;

                    if (!string.IsNullOrEmpty(page_id) && type > 0)
                    {

                        // The link is honoured only when it equals the ShareFriendType member name
                        // for this type value. An undefined value formats as digits and so never
                        // matches a page name. fromType 2 marks the jump as coming from the
                        // clipboard.
                        if (page_id == ((ShareFriendHelper.ShareFriendType)type).ToString())
                        {
                            JumpToLaunchPage(page_id, suid, 2);
                        }
                    }

                }
            });

        }

        //检查并启动对应的页面
        public void CheckAndLaunchToTargetPage()
        {
            //应用打开入口处理
            if (!string.IsNullOrEmpty(Settings.OpenPageID))
            {
                // When a link target is pending, the clipboard is not scanned on this call.
                SchemeJumpToLaunchPage();
            }
            else
            {
                //处理剪切板
                if (!Settings.OpenPageHadCheckClipboard)
                {
                    // The flag is set before the delayed scan, so repeated calls schedule no
                    // further scan while it stays true.
                    Settings.OpenPageHadCheckClipboard = true;
                    Task.Delay(3000).ContinueWith(t =>
                    {
                        this.ClipBoardJumpPageCheck();
                    });
                }
            }
        }

        //通过Scheme打开的
        private void SchemeJumpToLaunchPage()
        {
            // Both values are read and then cleared before navigating, so one target is consumed
            // only once. Some cases in JumpToLaunchPage write it back when login is needed.
            string suid = Settings.OpenPageUserID;
            string pageID = Settings.OpenPageID;

            Settings.OpenPageID = string.Empty;
            Settings.OpenPageUserID = string.Empty;

            if (!string.IsNullOrEmpty(pageID))
            {
                // The jump is dispatched about 1.5 seconds later on a background continuation.
                Task.Delay(1500).ContinueWith(async t =>
                {
                    this.JumpToLaunchPage(pageID, suid);
                });
            }
        }

        //通过剪切板返回后打开的页面
        private async Task ClipBoardJumpPageCheck()
        {
            Task.Delay(500).ContinueWith(t =>
            {
                // The clipboard is read on the main thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    //目前只解析文本
                    if (!Xamarin.Essentials.Clipboard.HasText)
                        return;

                    var clipBoardText = await Xamarin.Essentials.Clipboard.GetTextAsync();

                    if (!string.IsNullOrEmpty(clipBoardText))
                    {
                        // Only text containing one of these fixed substrings is treated as share
                        // text. Any other clipboard content is left untouched.
                        if ((clipBoardText.IndexOf("pai排") >= 0 || clipBoardText.IndexOf("pai徘") >= 0 || clipBoardText.IndexOf("π徘") >= 0 || clipBoardText.IndexOf("排俳") >= 0) || clipBoardText.IndexOf("彩虹果果") >= 0)
                        {
                            // Emptying the clipboard stops the same text being handled again on a
                            // later scan. Clearing Settings lets the ClipboardContent handler pass
                            // its OpenPageID check.
                            await Xamarin.Essentials.Clipboard.SetTextAsync(string.Empty);

                            Settings.OpenPageID = string.Empty;
                            Settings.OpenPageUserID = string.Empty;
                            MessagingCenter.Send(new UserService(), "ClipboardContent", clipBoardText);

                        }
                    }
                });
            });
        }

        //通过分享的Scheme打开
        private void JumpToLaunchPage(string pageID, string suid, int fromType = 1)
        {
            // The meaning of suid depends on the case: a user id, a match id, a URL-encoded match
            // address, a command argument or a tab index. fromType 1 means a link launch and 2
            // means a clipboard launch.
            switch (pageID)
            {
                case "AboutMePage": //个人主页
                    {
                        // An empty suid gives 0, and nothing is opened.
                        int uid = string.IsNullOrEmpty(suid) ? 0 : Convert.ToInt32(suid);
                        if (uid > 0)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                //打开AboutMe页面
                                Application.Current.MainPage.Navigation.PushAsync(new AboutMePage(uid));
                            });
                        }
                    }
                    break;
                case "MatchInfo"://赛事m页面
                    {
                        var uinfo = this.sqlDB?.GetUserInfo();
                        // Match pages require a stored user with a positive id. Otherwise nothing
                        // happens.
                        if (uinfo == null || uinfo.user_id <= 0) return;

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            int matchId = string.IsNullOrEmpty(suid) ? 0 : int.Parse(suid);
                            if (matchId > 0)
                            {
                                // This first switches to the match tab. After 600 ms it posts the
                                // match address built from the id, so suid "42" yields an address
                                // ending in match_id=42.
                                MessagingCenter.Send(new MessageService(), "JUMPTOPAGE", "MatchPage");
                                string match_url = "https://match.example/matchwebnew/index.html#/pages/component/match-information/match-information?match_id=" + matchId.ToString();
                                Task.Delay(600).ContinueWith(t=> {

                                    MessagingCenter.Send(new MessageService(), "JUMPMATCHPAGE", match_url);
                                });
                            }
                        });
                    }
                    break;
                case "MatchPage"://赛事首页
                    {
                        var uinfo = this.sqlDB?.GetUserInfo();
                        if (uinfo == null || uinfo.user_id <= 0) return;

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // suid is URL-decoded and accepted only when IsMatchSiteUrl approves
                            // the result.
                            string matchUrl = string.IsNullOrEmpty(suid) ? "" : WebUtility.UrlDecode(suid);
                            if (matchUrl.Length > 0 && IsMatchSiteUrl(matchUrl))
                            {
                                MessagingCenter.Send(new MessageService(), "JUMPTOPAGE", "MatchPage");
                                Task.Delay(600).ContinueWith(t => {

                                    MessagingCenter.Send(new MessageService(), "JUMPMATCHPAGE", matchUrl);
                                });
                            }
                        });
                    }
                    break;
                case "MatchPageDuiJue"://赛事匹配哪吒m页面
                    {
                        var uinfo = this.sqlDB?.GetUserInfo();
                        if (uinfo == null || uinfo.user_id <= 0) return;

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            int duijueMatchId = string.IsNullOrEmpty(suid) ? 0 : int.Parse(suid);
                            if (duijueMatchId > 0)
                            {
                                MessagingCenter.Send(new MessageService(), "JUMPTOPAGE", "MatchPage");
                                // Same two-step flow as MatchInfo, but for the challenge
                                // information address.
                                string matchUrl = "https://match.example/matchwebnew/index.html#/pages/component/match-auto/match-challenge/challenge-information?match_id=" + duijueMatchId.ToString() ;
                                Task.Delay(600).ContinueWith(t => {

                                    MessagingCenter.Send(new MessageService(), "JUMPMATCHPAGE", matchUrl);
                                });
                            }
                        });
                    }
                    break;
                case "SkillsSpecificationsPage": //推广收益明细
                    {
                        int uid = string.IsNullOrEmpty(suid) ? 0 : Convert.ToInt32(suid);
                        if (uid > 0)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                var page = new SkillsSpecificationsPage();
                                // The target user id is passed through the page's user_id
                                // property.
                                page.user_id = uid;
                                Application.Current.MainPage.Navigation.PushAsync(page);
                            });
                        }
                    }
                    break;
                case "RewardVideoPage": //观看广告送余额
                    {
                        if (!Helper.IsLogin()) return;
                        //1.是否已经打开页面
                        bool isOpenPage = Application.Current.MainPage.Navigation.NavigationStack.FirstOrDefault() is RewardVideoPage
                            || Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault() is RewardVideoPage;
                        if (isOpenPage) return;

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            RewardVideoPage rewardVideoPage = new RewardVideoPage();
                            Application.Current.MainPage.Navigation.PushAsync(rewardVideoPage);
                        });
                    }
                    break;
                case "BargainPage": //赚金币页面
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            var uinfo = this.sqlDB?.GetUserInfo();
                            // Requires a token longer than 10 characters and a stored user with a
                            // positive id and a user_name longer than 5 characters.
                            if (Settings.AccessToken.Length > 10 && uinfo != null && uinfo.user_id > 0 && !string.IsNullOrEmpty(uinfo.user_name) && uinfo.user_name.Length > 5)
                            {
                                // Only link launches clear the clipboard here, because clipboard
                                // launches already cleared it before publishing.
                                if (fromType == 1 && Xamarin.Essentials.Clipboard.HasText)
                                {
                                    await Xamarin.Essentials.Clipboard.SetTextAsync(string.Empty);
                                    System.Console.WriteLine("1111111---------------------88888888888888888:JumpToLaunchPage2:" + pageID);
                                }
                                BargainViewModel bargainViewModel = new BargainViewModel();
                                // suid is handed unchanged to the bargain command as its
                                // parameter.
                                bargainViewModel.BargainMoneyCommand.Execute(suid);
                            }
                        });
                    }
                    break;
               
                case "ChatPage": //文字会话页面
                    {
                        int uid = string.IsNullOrEmpty(suid) ? 0 : Convert.ToInt32(suid);
                        if (uid <= 0) return;

                        if (!Helper.IsLogin()) return;

                        var udb = this.sqlDB?.GetUserInfo();
                        if (udb == null || udb.user_id <= 0) return;

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // The chat is opened between the stored user's id and the uid taken
                            // from suid.
                            Application.Current.MainPage.Navigation.PushAsync(new Views.ChatPage(udb.user_id, uid));
                        });
                    }
                    break;
                case "NamingRightPage": //鉴权登录页面
                    {
                        int uid = string.IsNullOrEmpty(suid) ? 0 : Convert.ToInt32(suid);
                        if (uid <= 0) return;

                        var udb = this.sqlDB?.GetUserInfo();
                        if (udb == null || udb.user_id <= 0) return;

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Application.Current.MainPage.Navigation.PushAsync(new NamingRightPage());
                        });
                    }
                    break;
                case "BossOrdersPage": //部长尊享下单页面
                    {
                        int uid = string.IsNullOrEmpty(suid) ? 0 : Convert.ToInt32(suid);
                        if (uid <= 0) return;

                        // When not logged in, the target is written back to Settings. A later
                        // CheckAndLaunchToTargetPage call, or a "LaunchToPage" message with "TO",
                        // replays it.
                        if (!Helper.IsLogin())
                        {
                            Settings.OpenPageID = pageID;
                            Settings.OpenPageUserID = suid;
                            return;
                        }

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // The system room is checked before the lobby room. The page opens
                            // only when neither flag is above 0, and otherwise an alert explains
                            // why.
                            if (Settings.HasSystemRoom > 0)
                            {
                                Application.Current.MainPage.DisplayAlert("", "您正在系统推荐房间，无法使用尊享下单", "确定");
                            }

                            else if (Settings.HasLobbyRoom > 0)
                            {
                                Application.Current.MainPage.DisplayAlert("", "您正在聊天室，无法使用尊享下单", "确定");
                            }
                            else
                            {
                                var bossOrdersPage = new BossOrdersPage(uid, "boss");
                                Application.Current.MainPage.Navigation.PushAsync(bossOrdersPage);
                            }
                        });
                    }
                    break;
                case "LobbyPage": //聊天室进房间
                    {
                        int uid = string.IsNullOrEmpty(suid) ? 0 : Convert.ToInt32(suid);
                        if (uid <= 0) return;

                        // Deferred until login in the same way as BossOrdersPage.
                        if (!Helper.IsLogin())
                        {
                            Settings.OpenPageID = pageID;
                            Settings.OpenPageUserID = suid;
                            return;
                        }
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // The system room is checked first, then the enjoy room. Either one
                            // blocks entry to the chat room.
                            if (Settings.HasSystemRoom > 0)
                            {
                                Application.Current.MainPage.DisplayAlert("", "您正在系统推荐房间，无法进入聊天室", "确定");
                            }

                            else if (Settings.HasEnjoyRoom > 0)
                            {
                                Application.Current.MainPage.DisplayAlert("", "您正在尊享房间，无法进入聊天室", "确定");
                            }
                            else
                            {
                                var lobbyPage = new LobbyPage(uid);
                                Application.Current.MainPage.Navigation.PushAsync(lobbyPage);
                            }

                           

                        });
                    }
                    break;
                case "OrderCenterPage": //订单中心
                    {
                        // An empty suid defaults to navigation index 1.
                        int navid = string.IsNullOrEmpty(suid) ? 1 : Convert.ToInt32(suid);
                        var udb = this.sqlDB?.GetUserInfo();
                        if (udb == null || udb.user_id <= 0) return;

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Application.Current.MainPage.Navigation.PushAsync(new OrderCenterPage(navid));
                        });
                    }
                    break;
                case "OrderPushPage": //公会派单
                    {
                        var udb = this.sqlDB?.GetUserInfo();
                        if (udb == null || udb.user_id <= 0) return;

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Application.Current.MainPage.Navigation.PushAsync(new OrderPushPage());
                        });
                    }
                    break;
                case "ApplyPlanPage": //加入公会申请
                    {
                        var udb = this.sqlDB?.GetUserInfo();
                        if (udb == null || udb.user_id <= 0) return;

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Application.Current.MainPage.Navigation.PushAsync(new ApplyPlanPage());
                        });
                    }

                    break;
                // This page id is recognised but opens nothing.
                case "PullNewUserPage":
                    break;
                default:
                    //其他页面打开
                    try
                    {
                        // pageID is used as a type name that Type.GetType must resolve, normally a
                        // namespace-qualified name. Unresolved names and types that are not Page
                        // break without navigating.
                        Type type = Type.GetType(pageID);
                        if (type == null || !typeof(Page).IsAssignableFrom(type)) break;
                        // Needs a parameterless constructor. Any failure in creating the page is
                        // caught, and nothing is pushed.
                        var page = Activator.CreateInstance(type);

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Application.Current.MainPage.Navigation.PushAsync((Page)page);
                        });
                    }
                    catch (Exception)
                    {
                        
                    }
                    break;
            }
        }
        

        //赛事页面地址检查
        private static bool IsMatchSiteUrl(string url)
        {
            // Accepts only absolute https addresses whose host matches the match site host,
            // ignoring case. An http address or a different host returns false.
            return Uri.TryCreate(url, UriKind.Absolute, out Uri uri)
                && uri.Scheme == Uri.UriSchemeHttps
                && string.Equals(uri.Host, "match.example", StringComparison.OrdinalIgnoreCase);
        }

        //离开释放
        public void Dispose()
        {
            // Removes both subscriptions. The cached instance stays in _ShareLaunchAppToPage, so
            // currentLaunch will not register them again.
            MessagingCenter.Unsubscribe<UserService, string>(this, "ClipboardContent");
            MessagingCenter.Unsubscribe<MessageService, string>(this, "LaunchToPage");
        }

        #endregion
    }
}
